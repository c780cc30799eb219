/*
 * Moves the player's camera root between warp points held by a warp manager, in one of two
 * movement modes. Beginner mode steps through the manager's ordered WarpPointPath and skips points
 * that are not warpable, while Intermediate mode warps to whatever point the manager reports as
 * current. Every warp ends in _WarpPlayer, which snaps or lerps the camera root, may align its yaw
 * to the point, marks the point current with the previous point passed along, and updates mesh
 * visibility. Swapping modes fades the screen out, flips the mode, reinitialises the warp manager
 * and this mover, then fades back in. Awake must run before InitWarpMover, and Warp does nothing
 * until InitWarpMover has set m_warpManager.
 */
using UnityEngine;
using System.Collections;

namespace Locomotion
{
    public class WarpMover : MonoBehaviour
    {

        [SerializeField]
        private MOVEMENT_TYPE m_movementType = MOVEMENT_TYPE.Intermediate;
        /// <summary>
        /// After the first runtime swap this becomes true, and from then on the manager's initial
        /// navigation type no longer overrides m_movementType in GetMovementType.
        /// </summary>
        private bool m_movementTypeAltered = false;
        [SerializeField]
        private float m_movementTypeScreenFadeTime = 0.1f;
        [SerializeField]
        private string m_warpOnStartPointName = string.Empty;
        public bool WarpOnStart = false;
        [SerializeField]
        private int m_currentWarpPointInt = -1;
        /// <summary>
        /// With distance-based movement these are seconds per unit of distance; otherwise they are
        /// the whole travel time. For example, 0.02 over 10 units gives 0.2 seconds.
        /// </summary>
        [SerializeField]
        private float m_warpMoveTimeVr = 0.02f;
        [SerializeField]
        private float m_warpMoveTimeNonVr = 0.02f;
        [SerializeField]
        private bool m_distanceBasedWarpMove = true;
        /// <summary>
        /// Point the player left most recently; it is passed to the next point's SetCurrent so that
        /// point's move objects receive the point the player came from.
        /// </summary>
        private WarpPoint m_lastWarpPoint;
        /// <summary>
        /// Position in WarpPointPath used only in Beginner mode; a mode swap resets it to 0.
        /// </summary>
        private int currentPathPoint;

        /// <summary>
        /// Static, so all instances share the game manager from the last Awake and the warp manager
        /// from the last InitWarpMover.
        /// </summary>
        private static GameManager m_gameManager;
        private static WarpManager m_warpManager;



        public enum MOVEMENT_TYPE{Unspecified, Beginner, Intermediate};

        /// <summary>
        /// The manager's InitalNavigationType wins over the serialized mode until the first swap,
        /// unless it is Unspecified.
        /// </summary>
        public MOVEMENT_TYPE GetMovementType()
        {
            var movementType = m_movementType;
            if (!m_movementTypeAltered && m_gameManager.WarpManager.InitalNavigationType != MOVEMENT_TYPE.Unspecified)
            {
                movementType = m_gameManager.WarpManager.InitalNavigationType;
            }
            Debug.Log(movementType + ") Warp Manager = " + m_gameManager.WarpManager + " : " + m_gameManager.WarpManager.InitalNavigationType, m_gameManager.WarpManager.transform);
            return movementType;
        }

        public int GetCurrentWarpPointInt()
        {
            return m_currentWarpPointInt;
        }

        /// <summary>
        /// Registers this mover on the game manager so the rest of the game can reach it.
        /// </summary>
        private void Awake()
        {
            m_gameManager = GameManager.Instance();
            m_gameManager.WarpMover = this;
        }

        /// <summary>
        /// Start overwrites the serialized mode with the game manager's initial movement type.
        /// </summary>
        void Start()
        {
            Debug.Log("Setting Move type to " + m_gameManager.InitalMovementType);
            m_movementType = m_gameManager.InitalMovementType;
        }

        /// <summary>
        /// A true WarpOnStart forces warpToStart once and is then cleared, so later calls warp only
        /// when asked. A warp also needs a non-empty start point name that the manager resolves;
        /// otherwise the current index is reset to -1.
        /// </summary>
        public void InitWarpMover(bool warpToStart)
        {
            m_warpManager = m_gameManager.WarpManager;
            if (WarpOnStart)
            {
                warpToStart = true;
            }
            WarpOnStart = false;
            if (warpToStart && m_warpOnStartPointName != string.Empty)
            {

                var startingWarpPoint = m_warpManager.GetWarpPoint(m_warpOnStartPointName);

                if (null != startingWarpPoint)
                {
                    // Clearing the old point also sets m_lastWarpPoint to null, so the start point
                    // becomes current with no previous point, and the move is always instant.
                    DeavtiveateCurrentWarpPoint();
                    m_currentWarpPointInt = m_warpManager.GetWarpPointInt(m_warpOnStartPointName);
                    _WarpPlayer(m_warpManager.GetWarpPointInt(startingWarpPoint), true);
                }
                else
                {
                    Debug.LogError("Trying to find Starting WarpPoint named " + m_warpOnStartPointName + " but it doesn't exist.");
                    m_currentWarpPointInt = -1;
                }
            }
            else
            {
                m_currentWarpPointInt = -1;
            }
        }

        /// <summary>
        /// Returns without effect until InitWarpMover has set m_warpManager.
        /// </summary>
        public void Warp()
        {
            if (null == m_warpManager)
            {
                return;
            }
            var movementType = GetMovementType();

            if (movementType == MOVEMENT_TYPE.Beginner)
            {
                // The path index advances before the warp and wraps; with a 3-point path, index 2
                // becomes 0.
                currentPathPoint++;
                if (currentPathPoint >= m_gameManager.WarpManager.WarpPointPath.Length)
                {
                    currentPathPoint = 0;
                }
                if (!m_gameManager.WarpManager.GetWarpPoint(m_gameManager.WarpManager.WarpPointPath[currentPathPoint]).IsWarpable)
                {
                    Debug.Log(m_gameManager.WarpManager.WarpPointPath[currentPathPoint] + " is not warpable");
                    // When the chosen path point is not warpable, Warp calls itself to advance
                    // again, but only if some point in the path is warpable; a path with none ends
                    // in an error log instead.
                    var hasWarpableFlag = false;
                    for (var i = 0; i < m_gameManager.WarpManager.WarpPointPath.Length; i++)
                    {
                        Debug.Log(m_gameManager.WarpManager.WarpPointPath[i]);
                        if (m_gameManager.WarpManager.GetWarpPoint(m_gameManager.WarpManager.WarpPointPath[i]).IsWarpable)
                        {
                            hasWarpableFlag = true;
                            break;
                        }
                    }

                    if (hasWarpableFlag)
                    {
                        Warp();
                    }
                    else
                    {
                        Debug.LogError("No Warpable points exist");
                    }
                    return;
                }
            }


            _CheckForWarp(movementType);
        }

        public void SwapMovementType()
        {
            Debug.Log("Swapping Movement Type", transform);
            StartCoroutine(_SwapMovementType());
        }

        /// <summary>
        /// Requests matching the effective mode are ignored. Because a swap toggles between
        /// Beginner and Intermediate, a differing request for either of those ends on that mode.
        /// </summary>
        public void SetMovementType(MOVEMENT_TYPE movementType)
        {
            if (movementType == GetMovementType())
            {
                return;
            }
            Debug.Log("Swapping Movement Type", transform);
            StartCoroutine(_SwapMovementType());
        }

        /// <summary>
        /// Input is disabled and the screen fully faded out before the mode changes, so the
        /// reposition happens unseen; input returns once the fade-in time has passed.
        /// </summary>
        private IEnumerator _SwapMovementType()
        {
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.Disable, true);
            GameManager.ScreenFader.fadeOut(m_movementTypeScreenFadeTime);

            while (GameManager.ScreenFader.CurrentFadeState != ScreenFader.FADE_STATE.FadedOut)
            {
                yield return null;
            }

            _ChangeMovementType();
            GameManager.ScreenFader.fadeIn(m_movementTypeScreenFadeTime);

            yield return new WaitForSeconds(m_movementTypeScreenFadeTime);
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.Enable, true);
        }

        private void _ChangeMovementType()
        {
            // Before the first swap, the effective mode (possibly the manager's) is adopted first,
            // so the toggle starts from the mode the player was actually using.
            if (!m_movementTypeAltered && GetMovementType() != m_movementType)
            {
                m_movementType = GetMovementType();
            }

            if (m_movementType == MOVEMENT_TYPE.Beginner)
            {
                m_movementType = MOVEMENT_TYPE.Intermediate;
                // Switching to Intermediate passes true to InitWarpManager and switching to
                // Beginner passes false; InitWarpMover(true) then warps to the start point and the
                // path restarts at index 0.
                m_gameManager.WarpManager.InitWarpManager(true);

            }
            else if (m_movementType == MOVEMENT_TYPE.Intermediate)
            {
                m_movementType = MOVEMENT_TYPE.Beginner;
                m_gameManager.WarpManager.InitWarpManager(false);
            }
            m_movementTypeAltered = true;

            Debug.Log("Swapping Movement type to " + m_movementType);
            InitWarpMover(true);
            currentPathPoint = 0;
        }

        /// <summary>
        /// Returns early when no point is current; otherwise it instantly clears that point with no
        /// next point and forgets both the index and the last point.
        /// </summary>
        public void DeavtiveateCurrentWarpPoint()
        {
            var currentWarpPointInt = GetCurrentWarpPointInt();
            if (currentWarpPointInt < 0)
            {
                return;
            }
            var currentWarpPoint = m_warpManager.GetWarpPoint(currentWarpPointInt);
            currentWarpPoint.SetCurrent(false, null, true);
            m_lastWarpPoint = null;
            m_currentWarpPointInt = -1;
        }

        /// <summary>
        /// Ignored while a smooth warp is running. The point being left is marked not current, with
        /// the destination passed as its next point, before the player moves.
        /// </summary>
        public void WarpPlayer(int warpPointInt, bool forceInstant)
        {
            if (m_gameManager.VRInterface.IsWarping)
            {
                return;
            }
            if (m_currentWarpPointInt >= 0 && m_currentWarpPointInt != warpPointInt)
            {
                m_lastWarpPoint = m_warpManager.GetWarpPoint(m_currentWarpPointInt);
                m_lastWarpPoint.SetCurrent(false, m_warpManager.GetWarpPoint(warpPointInt), forceInstant);
            }
            _WarpPlayer(warpPointInt, forceInstant);
            m_currentWarpPointInt = warpPointInt;
        }

        private void _CheckForWarp(MOVEMENT_TYPE movementType)
        {
            // Beginner warps are forced instant and target the path point; Intermediate targets
            // the manager's current point and may animate.
            var isForced = movementType == MOVEMENT_TYPE.Beginner;
            int checkingWarpPointInt;
            if (isForced)
            {
                checkingWarpPointInt = m_gameManager.WarpManager.GetWarpPointInt(m_gameManager.WarpManager.WarpPointPath[currentPathPoint]);
            }
            else
            {
                checkingWarpPointInt = m_warpManager.GetCurrentWarpPointInt();
            }
            
            // A negative index means there is no candidate, and points that are not warpable are
            // also skipped.
            if (checkingWarpPointInt < 0)
            {
                return;
            }
            var checkingWarpPoint = isForced ? m_warpManager.GetWarpPoint(checkingWarpPointInt) : m_warpManager.GetCurrentWarpPoint();
            
            if(!checkingWarpPoint.IsWarpable)
            {
                return;
            }

            // Activating New Warp Point
            if (m_currentWarpPointInt != checkingWarpPointInt)
            {
                // Only a real previous point is deactivated and remembered as last; if the
                // candidate is already current, nothing happens at all.
                if (m_currentWarpPointInt >= 0)
                {
                    Debug.Log(m_currentWarpPointInt + ") " + m_warpManager.GetWarpPoint(m_currentWarpPointInt).name + " vs." + checkingWarpPointInt + ") " + m_warpManager.GetWarpPoint(m_currentWarpPointInt).name);
                    var oldWarpPoint = m_warpManager.GetWarpPoint(m_currentWarpPointInt);
                    Debug.Log(m_currentWarpPointInt);
                    Debug.Log(oldWarpPoint.name);
                    Debug.Log(checkingWarpPoint.name);
                    Debug.Log(oldWarpPoint.transform);
                    Debug.Log(m_currentWarpPointInt + ")Setting " + oldWarpPoint.name + " not current. Next Warp Point = " + checkingWarpPoint.name, oldWarpPoint.transform);
                    oldWarpPoint.SetCurrent(false, checkingWarpPoint, isForced);
                    m_lastWarpPoint = oldWarpPoint;
                }
                // The index is updated before the move, so the coroutine runs with the new point
                // already recorded.
                m_currentWarpPointInt = checkingWarpPointInt;
                _WarpPlayer(checkingWarpPointInt, isForced);
            }
        }

        private void _WarpPlayer(int toWarpPoint, bool forceInstant)
        {
            var warpPoint = m_warpManager.GetWarpPoint(toWarpPoint);
            // Snaps when forced, when the point has an orientation, or when the point opts out of
            // warp movement; otherwise the position is lerped over time.
            if (forceInstant || warpPoint.HasOrentation || !warpPoint.UseWarpMovement)
            {
                m_gameManager.CameraRoot.position = warpPoint.transform.position;
            }
            else
            {
                StartCoroutine(_MovePlayerToWarpPoint(warpPoint.transform.position));
            }

            // Only yaw is taken from the point, keeping the camera root's pitch and roll; Beginner
            // mode always aligns, other modes only for oriented points.
            if (warpPoint.HasOrentation || GetMovementType() == WarpMover.MOVEMENT_TYPE.Beginner)
            {

                var fixedRotation = m_gameManager.CameraRoot.eulerAngles;
                fixedRotation.y = warpPoint.transform.eulerAngles.y;
                m_gameManager.CameraRoot.eulerAngles = fixedRotation;
                // Recentering happens only on the Google platform outside VR mode, in Beginner
                // mode, in the initial scene.
                if (m_gameManager.CurrentPlatform == GameManager.PLATFORM.Google && !GvrViewer.Instance.VRModeEnabled && GetMovementType() == WarpMover.MOVEMENT_TYPE.Beginner && m_gameManager.LevelController.ActiveScene == m_gameManager.LevelController.InitalScene)
                {
                    m_gameManager.RecenterInstant();
                }

                if (m_gameManager.MobileLookRotator)
                {
                    m_gameManager.MobileLookRotator.ResetNonVrCameraRotation(0.0f);
                }
            }

            // For smooth moves this runs while the camera is still travelling; the point receives
            // m_lastWarpPoint as the point the player came from.
            warpPoint.SetCurrent(true, m_lastWarpPoint, forceInstant);
            Debug.Log("VisUpdate");
            // Applies the arriving point's own flags to the shared visibility list.
            m_warpManager.WarpVisibilityManager().UpdateVisibility(warpPoint.WarpMeshVisibility);
        }

        /// <summary>
        /// While moving, interaction is disabled and IsWarping is set, which makes WarpPlayer
        /// ignore new requests.
        /// </summary>
        private IEnumerator _MovePlayerToWarpPoint(Vector3 newPosition)
        {
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.Disable, true);
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.IsWarping, true);
            var startTime = Time.time;
            var startPosition = m_gameManager.CameraRoot.position;

            var moveDistance = Vector3.Distance(newPosition, startPosition);

            var moveSpeed = m_gameManager.CurrentPlatform == GameManager.PLATFORM.Google && !GvrViewer.Instance.VRModeEnabled ? m_warpMoveTimeNonVr : m_warpMoveTimeVr;
            // With distance-based movement, 10 units at 0.02 gives 0.2 seconds, and the lerp
            // fraction runs from 0 to 1 over that span.
            var moveTime = m_distanceBasedWarpMove ? moveDistance * moveSpeed : moveSpeed;
            while (Time.time <= startTime + moveTime)
            {
                m_gameManager.CameraRoot.position = Vector3.Lerp(startPosition, newPosition, (Time.time - startTime) / moveTime);
                yield return null; //return so not to freeze the application
            }
            // The last frame may stop short of 1, so the final position is set exactly.
            m_gameManager.CameraRoot.position = newPosition;
            yield return null;
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.Enable, true);
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.IsWarping, false);
        }


    }
}
