/*
 * Holds the state of one warp target: whether it is active, current, warpable, visible and whether
 * it sets the player's facing. SetActive swaps the active and inactive marker objects when visible
 * and plays or cancels an offset move when the active state changes. SetCurrent forwards to every
 * WarpMoveObject on the same GameObject, passing the previous or next point. InitWarpPoint
 * restores the orientation flag saved in Awake and resets the markers to their inactive look.
 */
using UnityEngine;

namespace Locomotion
{
    public class WarpPoint : MonoBehaviour
    {
        [SerializeField]
        private bool m_isActive = false;
        public bool IsActive
        {
            get
            {
                return m_isActive;
            }
            set
            {
                m_isActive = value;
            }
        }
        [SerializeField]
        private bool m_isCurrent = false;
        public bool IsCurrent
        {
            get
            {
                return m_isCurrent;
            }
            set
            {
                m_isCurrent = value;
            }
        }
        public bool HasOrentation = false;  
        [SerializeField]
        private bool m_isWarpable = true;
        public bool IsWarpable{
            get{
                return m_isWarpable;
            }set{
                m_isWarpable = value;
            }
        }

        [SerializeField]
        private MoveObject m_moveObject;
        /// <summary>
        /// Copy of HasOrentation taken in Awake, restored by InitWarpPoint because SetActive may
        /// clear HasOrentation.
        /// </summary>
        private bool m_hadOrentation = false;
        [SerializeField]
        private GameObject m_activeObject;
        [SerializeField]
        private GameObject m_inactiveObject;
        [SerializeField]
        public bool UseWarpMovement = true;
        [SerializeField]
        private bool m_useOrentationOnce = true;
        public bool IsVisible = true;        
        /// <summary>
        /// One flag per object in WarpVisibilityManager's list, applied when the player arrives at
        /// this point.
        /// </summary>
        public bool[] WarpMeshVisibility = new bool[0];

        private WarpMoveObject[] m_warpMoveObjects;


        private void Awake()
        {
            // Hides the renderer on the first child collider's object, leaving the collider itself
            // in place.
            gameObject.GetComponentInChildren<Collider>().gameObject.GetComponent<Renderer>().enabled = false;
            m_warpMoveObjects = GetComponents<WarpMoveObject>();
            m_hadOrentation = HasOrentation;
        }

        /// <summary>
        /// Only records the flag; it takes effect at the next InitWarpPoint or SetActive.
        /// </summary>
        public void SetInvisability(bool visability)
        {
            IsVisible = visability;
        }

        public void InitWarpPoint()
        {
            HasOrentation = m_hadOrentation;
            if (m_moveObject)
            {
                m_moveObject.CancelPlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
            }
            if (m_activeObject)
            {
                m_activeObject.SetActive(false);
            }
            // The active marker is always hidden here, and the inactive marker shows only for
            // visible points.
            if (IsVisible && m_inactiveObject)
            {
                m_inactiveObject.SetActive(true);
            } else if (m_inactiveObject) {
                m_inactiveObject.SetActive(false);
            }
            
        }
        
        

        public void OnDrawGizmos()
        {
            // Gizmos are drawn 1.6 units above the point, with a ray marking the facing when
            // oriented.
            Vector3 position = transform.position + new Vector3(0, 1.6f, 0);
            float length = 0.5f;
            float radius = 0.1f;

            if (HasOrentation)
            {
                Gizmos.color = Color.yellow;
                Vector3 forwardDir = transform.forward * length;
                Gizmos.DrawRay(position, forwardDir);
            }


            Gizmos.color = Color.red;
            Gizmos.DrawSphere(position, radius);
        }


        public void SetActive(bool activeState)
        {
            var wasActive = m_isActive;
            m_isActive = activeState;

            if (IsVisible)
            {
                if (m_activeObject)
                {
                    m_activeObject.SetActive(activeState);
                }
                if (m_inactiveObject)
                {
                    m_inactiveObject.SetActive(!activeState);
                }
            }

            // With m_useOrentationOnce, any SetActive call, true or false, drops the orientation
            // until the next InitWarpPoint.
            if (m_useOrentationOnce)
            {
                HasOrentation = false;
            }

            // The move object reacts only to a change of state, so repeated calls with the same
            // value do not replay it.
            if (activeState && wasActive != m_isActive && m_moveObject)
            {
                m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset, true);
            }
            else if (wasActive != m_isActive && m_moveObject)
            {
                m_moveObject.CancelPlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
            }
        }

        /// <summary>
        /// otherWarpPoint is the previous point when becoming current and the next point when
        /// leaving; without WarpMoveObjects only IsCurrent changes.
        /// </summary>
        public void SetCurrent(bool isCurrent, WarpPoint otherWarpPoint, bool forceInstant)
        {
            IsCurrent = isCurrent;
            if (isCurrent && m_warpMoveObjects.Length > 0)
            {
                for (var i = 0; i < m_warpMoveObjects.Length; i++)
                {
                    m_warpMoveObjects[i].SetActive(otherWarpPoint, forceInstant);

                }
            }
            else if (!isCurrent && m_warpMoveObjects.Length > 0)
            {
                for (var i = 0; i < m_warpMoveObjects.Length; i++)
                {
                    m_warpMoveObjects[i].SetInactive(otherWarpPoint, forceInstant);
                }
            }
        }
    }
}
