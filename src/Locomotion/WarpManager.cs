/*
 * Chooses which warp point the player is looking at and marks it active. Every
 * m_measureEveryXFrame frames, Update measures the distance from the camera to each point found
 * under m_warpPointGroup and keeps those within range. It ranks them by horizontal angle from the
 * camera's forward direction, prefers nearer points that are almost as well aligned, and checks
 * the winner with a raycast. _WarpPointAdvance then turns the previous point off and the new one
 * on, and currentActiveWarpPoint holds its index, or -1. The point the GameManager's WarpMover
 * reports as current is excluded from the choice.
 */
using UnityEngine;
using System.Linq;

namespace Locomotion
{
    [RequireComponent(typeof(WarpVisibilityManager))]
    
    public class WarpManager : MonoBehaviour 
    { 
        [SerializeField]
        public WarpMover.MOVEMENT_TYPE InitalNavigationType; 
        
        private static GameManager m_gameManager; 
        private WarpVisibilityManager m_warpVisibilityManager;
    
        /// <summary>
        /// All WarpPoint components under m_warpPointGroup, in GetComponentsInChildren order; every
        /// index in this class refers to this array.
        /// </summary>
        private WarpPoint[] m_warpPoints;
    
        [SerializeField]
        private GameObject m_warpPointGroup;
    
        [SerializeField]
        private WarpPoint[] m_warpPathPoints;
        /// <summary>
        /// Names of m_warpPathPoints, filled in Awake only when that array is not empty.
        /// </summary>
        [HideInInspector]
        public string[] WarpPointPath;
    
        /// <summary>
        /// Layers the obstacle raycast can hit; any hit blocks the selection.
        /// </summary>
        [SerializeField]
        private LayerMask m_visibilityMask; 
    
        /// <summary>
        /// Largest angle, in degrees, at which a point can be chosen. It is also the angle margin
        /// within which a nearer point replaces a better-aligned one.
        /// </summary>
        private int m_maxWarpPointAngle = 30; 
        /// <summary>
        /// Set to 16, the square of c_maxWarpPointDistance, and compared directly with the values
        /// from Utilities.getDistance2d.
        /// </summary>
        private int m_maxWarpPointDistanceSqrd;
        private const int c_maxWarpPointDistance = 4;
    
        /// <summary>
        /// Measurement interval. Update runs when Time.frameCount is a multiple of it, so it must
        /// not be zero.
        /// </summary>
        [SerializeField]
        private int m_measureEveryXFrame = 20;
    
        /// <summary>
        /// Template of 0..n-1, copied into a fresh index array on every measurement because the
        /// sorts reorder that array.
        /// </summary>
        private int[] warpPointSequence;
        /// <summary>
        /// Template filled with veryFar, copied so that out-of-range points start with an angle
        /// that can never pass the 30-degree test.
        /// </summary>
        private float[] warpPointHuge;
        /// <summary>
        /// Sentinel that excludes an entry, since it exceeds both the squared distance limit and
        /// the angle limit.
        /// </summary>
        private static float veryFar = 32767f;
    
        /// <summary>
        /// Index into m_warpPoints of the point last set active, or -1 when none is.
        /// </summary>
        private int currentActiveWarpPoint = -1;
    
        /// <summary>
        /// Height added to the camera position when distances are measured.
        /// </summary>
        private const float c_cameraHeight = 1.6f;
    
        /// <summary>
        /// Last raycast origin and direction, kept so that OnDrawGizmos can draw them.
        /// </summary>
        Vector3 m_cameraPosition = Vector3.zero;
        Vector3 m_warpPointDirection = Vector3.zero;

        public WarpVisibilityManager WarpVisibilityManager()
        {
            return m_warpVisibilityManager;
        }

        public static int MaxWarpPointDistance()
        { 
            return c_maxWarpPointDistance; 
        }
    
        public WarpPoint GetCurrentWarpPoint()
        {
            if ( currentActiveWarpPoint >= 0 )
            {
                return m_warpPoints[currentActiveWarpPoint];
            }
            return null;
        }

        public int GetCurrentWarpPointInt()
        {
            return currentActiveWarpPoint;
        }

        public int GetWarpPointInt( string warpPointName )
        {
            for (int i = 0; i < m_warpPoints.Length; i++ )
            {
                if ( m_warpPoints[i].name == warpPointName )
                {
                    return i;
                }
            }
            return -1;
        }
    
        public int GetWarpPointInt( WarpPoint warpPoint )
        {
            for ( int i =0; i < m_warpPoints.Length; i++)
            {
                if (m_warpPoints[i] == warpPoint)
                {
                    return i;
                }
            }
            return -1;
        }
    
        public WarpPoint GetWarpPoint( string warpPointName )
        {
            foreach (WarpPoint wp in m_warpPoints)
            {
                if ( wp.name == warpPointName )
                {
                    return wp;
                }
            }
            return null;
        }
    
        /// <summary>
        /// No bounds check is done; an index outside m_warpPoints throws.
        /// </summary>
        public WarpPoint GetWarpPoint( int warpPoint )
        {
            return m_warpPoints[ warpPoint ];
        }
    
        public GameObject GetWarpPointGameObject( int warpPoint )
        {
            return m_warpPoints[ warpPoint ].gameObject;
        }
    
    
        void Awake()
        {
            m_gameManager = GameManager.Instance();
            m_gameManager.WarpManager = this;  
            
            m_warpVisibilityManager = GetComponent<WarpVisibilityManager>();

            m_maxWarpPointDistanceSqrd = (int)Mathf.Pow(MaxWarpPointDistance(), 2);

            if (m_warpPathPoints.Length > 0 )
            {
                WarpPointPath = new string[ m_warpPathPoints.Length ];
                for (int i =0; i < m_warpPathPoints.Length; i++)
                {
                    WarpPointPath[i] = m_warpPathPoints[i].name;
                }
            }
        }


        /// <summary>
        /// InitWarpManager rebuilds m_warpPoints before WarpMover.InitWarpMover runs.
        /// </summary>
        void Start()
        {
            InitWarpManager();
            m_gameManager.WarpMover.InitWarpMover( false );
        }


        /// <summary>
        /// Points start hidden when the mover uses Beginner movement, and visible otherwise.
        /// </summary>
        public void InitWarpManager( )
        {
            bool isWarpPointsVisible = true;
            if( m_gameManager.WarpMover.GetMovementType() == WarpMover.MOVEMENT_TYPE.Beginner)
            {
                isWarpPointsVisible = false;
            }

            InitWarpManager(isWarpPointsVisible);
        }

        /// <summary>
        /// Can be called again to rescan m_warpPointGroup. It rebuilds the arrays and
        /// re-initialises every point with the given visibility, which is set before InitWarpPoint
        /// runs.
        /// </summary>
        public void InitWarpManager( bool isWarpPointsVisible )
        {
            m_gameManager.WarpManager = this;

            m_warpPoints = m_warpPointGroup.GetComponentsInChildren<WarpPoint>();
            warpPointSequence = Enumerable.Range(0, m_warpPoints.Length).ToArray();
            warpPointHuge = new float[m_warpPoints.Length];

            for (int i = 0; i < m_warpPoints.Length; i++)
            {
                warpPointHuge[i] = veryFar;
                m_warpPoints[i].IsVisible = isWarpPointsVisible;
                m_warpPoints[i].InitWarpPoint();
            }
        }

        void Update()
        {
            // Example: with the default of 20, selection runs on frames 20, 40, 60 and so on.
            if (Time.frameCount % m_measureEveryXFrame == 0)
            {
                float[] warpPointDistance;
                int[] warpPointNumber;

                _GetWarpPointDistance(out warpPointDistance, out warpPointNumber);
                int warpPoint = _GetWarpPointAngle(warpPointDistance, warpPointNumber);
                _WarpPointAdvance(warpPoint);
            }
        }
    
        // Get WarpPoint Distance from target
        // This function is run at intervals
        void _GetWarpPointDistance(out float [] warpPointDistance, out int[] warpPointNumber)
        {
            // Fills parallel arrays of distance and point index, then sorts both by ascending
            // distance. The point the WarpMover reports as current gets veryFar, so it falls out
            // of range.
            Vector3 targetDistanceOffset = new Vector3(0, c_cameraHeight, 0);
    
            // Copy constant array
            warpPointDistance = new float[m_warpPoints.Length];
            warpPointNumber = new int[ m_warpPoints.Length ];
            // warpPointNumber starts as 0..n-1, so before sorting, warpPointDistance[i] belongs to
            // point i.
            System.Array.Copy(warpPointSequence, warpPointNumber, m_warpPoints.Length);

            int currentWarpPoint = m_gameManager.WarpMover.GetCurrentWarpPointInt();
            for(int i = 0; i < m_warpPoints.Length; i++)
            {
                if( currentWarpPoint == i )
                {
                    warpPointDistance[i] = veryFar;
                }
                else
                {
                    warpPointDistance[i] = Utilities.getDistance2d(m_warpPoints[ warpPointNumber[ i ] ].transform.position, m_gameManager.CameraTransform.position + targetDistanceOffset);
                }
            }
    
            // These sort functions are two times faster (apperently) than using a linq orderby
            System.Array.Sort(warpPointDistance, warpPointNumber);
        }
    
        // Get how close it is to looking at the target.
        int _GetWarpPointAngle(float [] warpPointDistance, int[] warpPointNumber)
        {
            // Works on the distance-sorted arrays. Points within the squared distance limit get
            // the horizontal angle between the camera's forward direction and the direction to
            // them, 0 to 180 degrees; the rest keep veryFar.
            float[] warpPointAngle = new float[m_warpPoints.Length];
            System.Array.Copy(warpPointHuge, warpPointAngle, m_warpPoints.Length);
            for (int i = 0; i < m_warpPoints.Length; i++)
            {
                if (warpPointDistance[i] <= m_maxWarpPointDistanceSqrd)
                {
                    Vector3 vectorPointPlayer = m_warpPoints[warpPointNumber[i]].transform.position - m_gameManager.CameraTransform.position;
                    // Only x and z are used, so looking up or down does not change the angle.
                    Vector2 vectorPlayerFwrd2 = new Vector2(m_gameManager.CameraTransform.forward.x, m_gameManager.CameraTransform.forward.z);        // Camera Transform Forward
                    Vector2 vectorRigPointPlayer2 = new Vector2(vectorPointPlayer.x, vectorPointPlayer.z);                            // Distance Between Player and Warp Point
                    float angle = Vector2.Angle(vectorPlayerFwrd2, vectorRigPointPlayer2);
                    warpPointAngle[i] = angle;
                }
            }
            // The copy lets the same angle order be applied to warpPointDistance as well as
            // warpPointNumber, so all three arrays end up aligned by ascending angle.
            float[] warpPointAngleCopy = new float[m_warpPoints.Length];
            System.Array.Copy(warpPointAngle, warpPointAngleCopy, m_warpPoints.Length);
    
            System.Array.Sort(warpPointAngle, warpPointNumber);
            System.Array.Sort(warpPointAngleCopy, warpPointDistance);
    
            // Check if very close by targets are lower angles and correct
            bool didCorrect = true;
            // Walks adjacent pairs in angle order. If the next point is nearer and less than 30
            // degrees further round, the current one is discarded with veryFar and the walk moves
            // on; the first pair needing no correction ends it. Example: angles 5 and 20 with
            // distances 9 and 4 discard the point at 5, since 20 - 5 = 15 < 30 and 4 < 9. The loop
            // bound stops before the last pair.
            for ( int i = 0; didCorrect && i < m_warpPoints.Length - 2; i++ )
            {
                didCorrect = false;
                if ( warpPointDistance[i+1] < warpPointDistance[i] && warpPointAngle[i+1] - warpPointAngle[i] < m_maxWarpPointAngle )
                {
                    warpPointAngle[ i ] = veryFar;
                    didCorrect = true;
                }
            }
    
            // Re-sorting the indices puts the best surviving point first.
            System.Array.Sort(warpPointAngle, warpPointNumber);
    
            // If the smallest angle is within range and unobstructed, change the current target
            if (warpPointAngle[0] <= m_maxWarpPointAngle )
            {
                // A blocked line of sight returns -1 rather than trying the next-best point.
                if (_CheckObstacleHit(GetWarpPoint(warpPointNumber[0])) == false)
                {
                    return warpPointNumber[0];
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
    
        // Just something to see what your raycasting
        void OnDrawGizmos()
        {
            // Draws the last obstacle ray and its origin in the editor. m_warpPointDirection is
            // not normalised, so the drawn ray is four times the camera-to-target vector.
            Vector3 start = m_cameraPosition;
            float longLength = 4f;
            float shortLength = 0.1f;
            Gizmos.color = Color.yellow;
            Vector3 direction = m_warpPointDirection * longLength;
            Gizmos.DrawRay(start, direction);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(start, shortLength);
        }
    
        private bool _CheckObstacleHit(WarpPoint lookedAtWarpPoint)
        {
            // Casts a ray from the camera to a spot half a unit above the warp point, limited to
            // that distance and to m_visibilityMask; a hit on anything in between returns true. It
            // also stores the ray for the gizmo.
            Vector3 targetPointUp = lookedAtWarpPoint.transform.position;
            targetPointUp.y += 0.5f;
    
            m_cameraPosition = m_gameManager.CameraTransform.position;
            m_warpPointDirection = targetPointUp - m_gameManager.CameraTransform.position;
    
            // Shootin a Ray
            Ray raylooker = new Ray(m_cameraPosition, m_warpPointDirection);
            RaycastHit hitlooker;
            if (Physics.Raycast(raylooker, out hitlooker, Vector3.Distance(m_cameraPosition, targetPointUp), m_visibilityMask))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    
        void _WarpPointAdvance(int warpPoint)
        {
            // A valid index turns off the previously active point if it differs and turns on the
            // new one; SetActive(true) is repeated on every measurement that picks the same point.
            // An index of -1 turns off the current point, if any, and clears the index.
            if( warpPoint >= 0 )
            {
                if ( currentActiveWarpPoint != warpPoint && currentActiveWarpPoint >= 0)
                {
                    m_warpPoints[ currentActiveWarpPoint ].SetActive( false );
                }

                m_warpPoints[ warpPoint ].SetActive( true );
                currentActiveWarpPoint = warpPoint;
            }
            else if ( currentActiveWarpPoint >= 0 )
            {
                m_warpPoints[ currentActiveWarpPoint ].SetActive( false );
                currentActiveWarpPoint = -1;
            }
        }
    }
}
