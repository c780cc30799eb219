/*
 * Drives a MoveObject when its WarpPoint gains or loses the active state. The points in
 * m_siblingWarpPoint are treated as one group, so moving between two of them leaves the object
 * where it is. SetActive plays the move toward the offset and SetInactive plays it back; with
 * forceInstant they jump to position 1 or 0 instead.
 */
using UnityEngine;

namespace Locomotion
{
    public class WarpMoveObject : MonoBehaviour
    {
        private WarpPoint m_warpPoint;

        [SerializeField]
        private MoveObject m_moveObject;
        [SerializeField]
        private WarpPoint[] m_siblingWarpPoint = new WarpPoint[ 0 ];

        /// <summary>
        /// Warns when this object's own point is missing from the sibling list, since that list
        /// drives both skip checks.
        /// </summary>
        private void Awake()
        {
            m_warpPoint = GetComponent<WarpPoint>();
            if ( m_warpPoint == null )
            {
                Debug.LogError("No WarpPoint found on game object.");
            }

            // Sanity check to see if lists are setup properly.
            bool isFound = false;
            for ( int i = 0; i < m_siblingWarpPoint.Length; i++ )
            {
                if ( m_siblingWarpPoint[i] == m_warpPoint )
                {
                    isFound = true;
                }
            }

            if ( !isFound )
            {
                Debug.LogWarning("This WarpPoint Should Probably be on Sibling List");
            }
        }

        public void SetActive( WarpPoint previousWarpPoint, bool forceInstant )
        {
            // Check the sibling list instead if previousWarpPoint == this
            for ( int i = 0; i < m_siblingWarpPoint.Length; i++ )
            {
                // Arriving from any listed point, including this one, keeps the object in place.
                if (m_siblingWarpPoint[ i ] == previousWarpPoint )
                {
                    return;
                }
            }


            if ( forceInstant )
            {
                m_moveObject.SetPosition( 1.0f );
            }
            else
            {
                m_moveObject.PlayMove( MoveObject.PLAY_MOVE_DIRECTION.ToOffset, false );
            }
        }


        public void SetInactive ( WarpPoint nextWarpPoint, bool forceInstant )
        {
            for ( int i = 0; i < m_siblingWarpPoint.Length; i++ )
            {
                // Leaving for another listed point keeps the object at its offset. The own point
                // is excluded from the match, so deactivating toward itself still moves the object
                // back.
                if ( m_siblingWarpPoint[ i ] == nextWarpPoint && m_siblingWarpPoint[ i ] != m_warpPoint )
                {
                    return;
                }
            }

            if ( forceInstant )
            {
                m_moveObject.SetPosition( 0.0f );
            }
            else
            {
                m_moveObject.PlayMove( MoveObject.PLAY_MOVE_DIRECTION.FromOffset, false );
            }
        }
    }
}
