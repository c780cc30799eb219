/*
 * Drives a card that reacts when the player looks at it from nearby. Every m_measureEveryXFrame
 * frames it measures distance and horizontal angle from the camera and flips a three-state gaze
 * flag. It then toggles its active and inactive objects, starts or reverses a MoveObject
 * animation, and calls _Activate every frame while gazed. Cards can be limited to listed warp
 * points and are forced off gaze elsewhere. Subclasses override Update, _AdvanceVisibility and
 * _Activate, sharing the gaze state and the move-to-wait latch.
 */
using UnityEngine;

public class ControllerCard : MonoBehaviour {
    protected enum GAZE_STATE{
        Init = 0,
        OnGaze,
        OffGaze
    }

    protected static GameManager m_gameManager;

    [SerializeField]
    private Transform m_origin;

    [SerializeField]
    protected GameObject m_activeObject;
    [SerializeField]
    protected GameObject m_inactiveObject;

    [SerializeField]
    private float m_maxAngle = 30f;
    private float m_maxDistanceSqrd;
    [SerializeField]
    private float m_maxDistance = 4f;

    private Transform m_playerCameraTransform;

    [SerializeField]
    protected MoveObject m_moveObject;
    /// <summary>
    /// Phase seen in the previous frame, used to detect the frame on which the move enters Wait.
    /// </summary>
    private MoveObject.MOVE_PHASES m_lastPhase;
    protected bool m_isGazeStateUpdated;
    /// <summary>
    /// Latched true once the move reaches Wait and cleared by _AdvanceVisibility, so subclasses can
    /// delay hiding until the animation has settled.
    /// </summary>
    protected bool m_isPlayMovedToWait;

    [SerializeField]
    private int m_measureEveryXFrame = 20;

    protected GAZE_STATE currentGazeState = GAZE_STATE.OffGaze;

    [SerializeField]
    private Locomotion.WarpPoint[] m_validWarpPoints;

    protected virtual void Awake() {
        m_gameManager = GameManager.Instance();

        if(null == m_origin){
            m_origin = this.transform;
        }
        if(null == m_moveObject){
            m_moveObject = GetComponent<MoveObject>();
        }

        if(null == m_moveObject){
            Debug.LogError("No Move Object Script Found");
        }
        m_maxDistanceSqrd = m_maxDistance * m_maxDistance;
    }

	protected virtual  void Start () {
        _Init();
	}

    private void _Init(){
        if(m_activeObject){
            m_activeObject.SetActive(false);
        }
        if(m_inactiveObject){
            m_inactiveObject.SetActive(false);
        }

        m_playerCameraTransform = m_gameManager.CameraTransform;
        if(null == m_playerCameraTransform){
            Debug.LogError("No Camera Found");
        }

        currentGazeState = GAZE_STATE.Init;

    }

	// Update is called once per frame
	protected virtual void Update () {
        // Outside the allowed warp points, the card is forced off gaze once and its move is
        // cancelled, and nothing else runs.
        if(!_IsValidWarpPoint()){
            if(currentGazeState != GAZE_STATE.OffGaze){
                _OffGaze();
                m_moveObject.CancelPlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
            }

            return;
        }

        float distance = 0f;
        // Starts far above any sensible max angle, so a card found out of range reads as off gaze.
        float angle = 32767f;

        // Gaze is re-evaluated only on every m_measureEveryXFrame-th frame. With 20, that is
        // frames 0, 20, 40 and so on; the other frames keep the last state.
        if(0 == Time.frameCount % m_measureEveryXFrame){

            distance = _GetDistance(m_gameManager.CameraTransform, m_origin);
        
            // The result is compared with m_maxDistanceSqrd, which is 16 for the default
            // m_maxDistance of 4.
            if(distance <= m_maxDistanceSqrd){
                angle = _GetWarpPointAngle(m_gameManager.CameraTransform,m_origin);
            }

            if(angle <= m_maxAngle && currentGazeState != GAZE_STATE.OnGaze){
                _OnGaze();
            }else if(angle > m_maxAngle && currentGazeState != GAZE_STATE.OffGaze){
                _OffGaze();
            }
        }

        // Until the first measurement sets a gaze state, nothing is shown or moved, because _Init
        // hid both objects.
        if (currentGazeState == GAZE_STATE.Init){
            return;
        }

        // Must run before _AdvanceInteration, so the visibility step sees this frame's latch
        // before clearing it.
        m_isPlayMovedToWait = _AdvancePlayMoveSate();

        _AdvanceInteration();
	}


    protected bool _IsValidWarpPoint(){
        // An empty list means the card works at every warp point.
        if(m_validWarpPoints.Length > 0){
            if(!_CheckForValidWarpPoint()){
                return false;   
            }
        }
        return true;    
    }

    private bool _CheckForValidWarpPoint(){
        
        bool isValid = false;
        foreach(Locomotion.WarpPoint warpPoint in m_validWarpPoints){
            if(m_gameManager.WarpMover.GetCurrentWarpPointInt() == m_gameManager.WarpManager.GetWarpPointInt(warpPoint)){
                isValid = true;
                break;
            }
        }
        return isValid;
    }

    protected void _AdvanceInteration(){
        _AdvanceVisibility();        
        if(m_isGazeStateUpdated){
            _AdvanceMove();                
        }

        if(_IsActive()){
            _Activate();
        }
    }

    protected bool _AdvancePlayMoveSate(){
        // An earlier true is kept, and true is also set on the frame the phase changes into Wait.
        bool returnValue = m_isPlayMovedToWait;

        if(m_lastPhase != MoveObject.MOVE_PHASES.Wait && m_moveObject.CurrentPhase == MoveObject.MOVE_PHASES.Wait){
            returnValue = true;
        }
        m_lastPhase = m_moveObject.CurrentPhase;
        return returnValue;
    }

    protected virtual void _AdvanceVisibility(){
        if(GAZE_STATE.OnGaze == currentGazeState){
            m_activeObject.SetActive(true);
            if(m_inactiveObject){
                m_inactiveObject.SetActive(false);
            }
        }else if(GAZE_STATE.OffGaze == currentGazeState){
            m_activeObject.SetActive(false);
            if(m_inactiveObject){
                m_inactiveObject.SetActive(true);
            }
        }
        m_isPlayMovedToWait = false;
    }

    private void _AdvanceMove(){
        switch(currentGazeState){
            case GAZE_STATE.OnGaze:
                m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset, true);
                break;
            case GAZE_STATE.OffGaze:
                // Off gaze, the move is played back only for PlayHalf loops. Other loop types keep
                // running.
                if(m_moveObject.LoopType == MoveObject.LOOP_TYPES.PlayHalf){
                    m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset, true);
                }
                break;                
        }
        
        // Cleared so the move is started once per gaze change, not restarted every frame.
        m_isGazeStateUpdated = false;
    }

    protected void _OnGaze(){
        currentGazeState = GAZE_STATE.OnGaze;
        m_isGazeStateUpdated = true;
    }

    protected void _OffGaze(){
        currentGazeState = GAZE_STATE.OffGaze;
        m_isGazeStateUpdated = true;
    }

    private bool _IsActive(){
        if(GAZE_STATE.OnGaze == currentGazeState){
            return true;
        }

        return false;
    }

    protected virtual void _Activate(){
        m_gameManager.VRInterface.SetPosterActive();
    }

    private static float _GetDistance(Transform camera, Transform target){
        // The camera position is raised by a fixed 1.6 units on y before the distance is taken.
        Vector3 offset = new Vector3(0f, 1.6f, 0f);
        return Utilities.getDistance2d(target.position,camera.position + offset);
    }

    private static float _GetWarpPointAngle(Transform camera, Transform target){
        Vector3 targetDirection = target.position - camera.position;
        Vector2 forward = new Vector2(camera.forward.x,camera.forward.z);
        Vector2 warpToRoom = new Vector2(targetDirection.x,targetDirection.z);
        float angle = Vector2.Angle(forward, warpToRoom);

        return angle;
    }
}
