/*
 * Turns polled buttons, screen taps and UI callbacks into request flags that last one frame. Each
 * Update, it carries out at most one of them. Most Set* methods pass through one shared 0.2 s
 * throttle. _UpdateInput picks the highest-priority flag, makes the matching GameManager,
 * LevelController or WarpMover call, and then clears every flag. A disable counter or an active
 * warp blocks every action except slide switching. It also keeps the follower canvas at camera
 * height, and on Google it toggles GvrViewer VR mode, swapping cameras and mode-specific buttons.
 */
using UnityEngine;
using System.Collections;

public class VRInterface : MonoBehaviour {
    public enum INTERACTION {
        Disable,
        Enable,
        Recenter,
        PrimaryButton,
        Restart,
        SwapUnits,
        SwitchControls,
        SwitchVR,
        SwitchSlide,
        IsRotating,
        Warp,
        IsWarping,
    };
    public enum BUTTON_EVENTS {
        PrimaryButton,
        Restart,
        SwapUnits,
        Recenter,
        SwitchControls,
    };

    /// <summary>
    /// One timer is shared by all throttled presses, so an accepted press of any kind blocks the
    /// others for this long.
    /// </summary>
    private static float m_buttonResetDelay = 0.2f;
    /// <summary>
    /// Each disable adds one and each enable removes one. Input is blocked while the count is above
    /// zero, so two disables need two enables.
    /// </summary>
    private int m_disabledCount = 0;
    private string m_switchLevelName = string.Empty;
    private bool m_primaryButton = false;
    private bool m_restart = false;
    private bool m_swapUnits = false;
    private bool m_recenter = false;
    private bool m_switchControls = false;
    private bool m_switchVR = false;
    private bool m_switchSlide = false;
    private bool m_isRotating = false;
    private bool m_activePoster = false;
    private bool m_activeButton = false;
    private bool m_customize = false;
    private bool m_warp = false;
    private bool m_isWarping = false;
    /// <summary>
    /// Action of the UI button reported by SetButton this frame. Only Restart and SwitchControls
    /// are acted on.
    /// </summary>
    private INTERACTION m_buttoninteraction = INTERACTION.Restart;
    /// <summary>
    /// Starts at -1 so the first press always passes, since Time.time is never negative.
    /// </summary>
    private float m_buttonResetTime = -1;
    [SerializeField] private GameObject[] VRModeButtons = null;
    [SerializeField] private GameObject[] ARModeButtons = null;
    [SerializeField] private GameObject[] AllModeButtons = null;

    [SerializeField] private Camera m_nonVrCamera = null;
    private Camera m_vrCamera = null;
    [SerializeField] private GameObject m_uiCanvas = null;
    [SerializeField] private GameObject m_overlayCanvas = null;
    [SerializeField] private GameObject m_followerCanvas = null;
    [SerializeField] private FollowObject m_vrUiFollower = null;
    /// <summary>
    /// The inspector value is a height. Awake replaces it with the follower canvas's local y minus
    /// that height, for example 2.0 - 1.65 = 0.35. _UpdateCanvasPosition then adds this to the
    /// camera's local y.
    /// </summary>
    [SerializeField] private float m_canvasFloorOffset = 1.65f;

    private static LevelController m_levelController = null;
    private static GameManager m_gameManager = null;

    [HideInInspector]
    public bool Disabled
    {
        get { return m_disabled; }
    }
    public bool m_disabled
    {
        get { return m_disabledCount > 0; }
        set { m_disabledCount = value ? m_disabledCount + 1 : m_disabledCount - 1; }
    }
    [HideInInspector]
    public bool PrimaryButton
    {
        get { return m_primaryButton; }
    }
    [HideInInspector]
    public bool Customize
    {
        get { return m_customize; }
    }
    [HideInInspector]
    public bool IsWarping
    {
        get { return m_isWarping; }
    }

    public Camera NonVrCamera
    {
        get { return m_nonVrCamera; }
    }

    void Awake()
    {
        m_gameManager = GameManager.Instance();
        m_gameManager.VRInterface = this;
        m_vrCamera = m_gameManager.CameraObject;
        m_canvasFloorOffset = m_followerCanvas.transform.localPosition.y - m_canvasFloorOffset;
        // The non-VR camera must start disabled, because _SwichVRMode is what enables it.
        if ( null != m_nonVrCamera && m_nonVrCamera.enabled )
            Debug.LogError( "Camera Should start as !enabled in scene file.", m_nonVrCamera.transform );
    }

    void Start()
    {
        StartCoroutine(_WaitForLevelLoaded() );
    }

    IEnumerator _WaitForLevelLoaded()
    {
        while (m_gameManager.LevelIsLoading)
            yield return null;

        // Runs once loading has ended. On Google, when the app should not start in VR mode, VR
        // mode is toggled once here.
        if(m_gameManager.CurrentPlatform == GameManager.PLATFORM.Google && !m_gameManager.StartCardboardInVRMode)
        {
            _SwichVRMode();
        }

        _InitButtonsActive();
    }

    void Update()
    {
        if(m_gameManager.CurrentPlatform == GameManager.PLATFORM.Google)
        {
            // Checked before _UpdateInput, so a VR toggle requested by a corner tap runs in the
            // same frame.
            _UpdateGooglePlatformUI();
        }
        if(!m_gameManager.LevelIsLoading)
            _UpdateLoadingDeckUI();
        _UpdateInput();
    }

    void _UpdateInput()
    {
        if ( m_gameManager.PrimaryButton )
        {
            SetPrimaryButton();
        }
        // Special inputs set their flags directly, with no throttle. Only the primary button goes
        // through SetPrimaryButton.
        if ( m_gameManager.SpecialInputA )
        {
            m_restart = true;
        }
        if ( m_gameManager.SpecialInputB )
        {
            m_swapUnits = true;
        }
        if ( m_gameManager.SpecialInputX )
        {
            m_recenter = true;
        }
        if ( m_gameManager.SpecialInputY )
        {
            m_switchControls = true;
        }

        m_customize = false;
        if( m_activeButton && m_primaryButton )
        {            
            switch( m_buttoninteraction )
            {
                case INTERACTION.Restart:
                    m_restart = true;
                    break;
                case INTERACTION.SwitchControls:
                    m_switchControls = true;
                    break;
            }
        }

        // Slide switching comes first and skips the Disabled check. This lets slides advance while
        // SlideSequencer holds interaction disabled.
        if( m_switchSlide )
        {
            m_gameManager.SlideSequencer.SwitchSlide();
        } else
        {
            if( Disabled || m_isWarping )
            {
                // Blocked input is dropped: the flags are cleared below.
            }
            else if( m_recenter )
            {
                // Only the first raised flag in this chain runs. For example, if restart and
                // recenter arrive in the same frame, only the recenter runs and the clearing below
                // drops the restart.
                m_gameManager.VrRecenter();
            }
            else if( m_switchVR )
            {
                _SwichVRMode();
            }
            else if( m_switchControls )
            {
                m_gameManager.WarpMover.SwapMovementType();
            }
            else if( m_restart )
            {
                m_gameManager.LevelController.Restart();
            }
            else if( m_swapUnits )
            {
                m_gameManager.LevelController.SwapScene();
            }
            else if ( m_activePoster && m_primaryButton )
            {
                _SwitchLevel();
            }
            else
            {
                // A warp needs an accepted primary press and is refused while rotating.
                if ( m_warp && !m_isRotating )
                {
                    _ActivateWarpPoint();
                }
            }
        }

        // Every flag lasts one frame, so SetButton and SetPosterActive must be called again each
        // frame to stay in effect. m_switchLevelName is not cleared.
        m_switchSlide = false;
        m_primaryButton = false;
        m_restart = false;
        m_swapUnits = false;
        m_recenter = false;
        m_switchControls = false;
        m_switchVR = false;
        m_activePoster = false;
        m_activeButton = false;
        m_warp = false;
    }

    void _UpdateGooglePlatformUI()
    {
        if( GvrViewer.Instance.VRModeEnabled )
        {
            // (-1, -1) means no new touch. Only the first touch counts, and only in the frame it
            // begins.
            Vector2 touchPos = new Vector2( -1, -1 );
            if( Input.touchCount > 0 )
            {
                Touch t = Input.GetTouch( 0 );
                if ( t.phase == TouchPhase.Began )
                {
                    touchPos = t.position;
                }
            }
            if( touchPos.x >= 0 && touchPos.y >= 0 )
            {
                // Both axes are compared with Screen.width / 15 in integer pixels, for example 128
                // on a 1920-wide screen. A tap in that bottom-left square requests a VR switch.
                if( touchPos.x < ( Screen.width / 15 ) && touchPos.y < ( Screen.width / 15 ) )
                {
                    SetSwitchVR();
                }
            }
        }
    }

    void _UpdateLoadingDeckUI()
    {
        // The follower canvas is hidden in the LoadingDeck scene. Elsewhere it is shown and its
        // height is updated every frame.
        if( m_gameManager.LevelController.ActiveScene == "LoadingDeck" )
        {
            m_followerCanvas.SetActive( false) ;
        } else
        {
            m_followerCanvas.SetActive( true );
            _UpdateCanvasPosition();
        }
    }

    void _UpdateCanvasPosition()
    {
        Vector3 followerPosition = m_followerCanvas.transform.localPosition;
        followerPosition.y = m_gameManager.CameraTransform.localPosition.y + m_canvasFloorOffset;
        m_followerCanvas.transform.localPosition = followerPosition;
    }

    void _ActivateWarpPoint()
    {
        m_customize = true;
        m_gameManager.WarpMover.Warp();
    }

    void _SwichVRMode()
    {
        // Flips whatever state GvrViewer holds. With a non-VR camera assigned, exactly one of the
        // two cameras stays enabled, and GameManager is given that camera.
        GvrViewer.Instance.VRModeEnabled = !GvrViewer.Instance.VRModeEnabled;
        if ( m_nonVrCamera )
        {
            m_vrCamera.enabled = GvrViewer.Instance.VRModeEnabled;
            m_nonVrCamera.enabled = !GvrViewer.Instance.VRModeEnabled;
            if( GvrViewer.Instance.VRModeEnabled )
                m_gameManager.UpdateCamera( m_vrCamera );
            else
                m_gameManager.UpdateCamera( m_nonVrCamera );
        }

        m_vrUiFollower.InitCameraParent();
        _InitButtonsActive();
    }

    void _SwitchLevel()
    {
        if ( !string.IsNullOrEmpty( m_switchLevelName ) ) {
            m_gameManager.LevelController.ActivateScene( true, m_switchLevelName );
        }
    }

    /// <summary>
    /// With no argument, all-mode buttons are shown and VR or AR buttons follow the mode. With
    /// true, every button is shown. With false, all-mode buttons are hidden while VR and AR buttons
    /// still follow the mode.
    /// </summary>
    void _InitButtonsActive( bool? forceVisibility = null )
    {
        if( null != forceVisibility )
        {
            foreach( GameObject go in AllModeButtons )
            {
                go.SetActive( (bool)forceVisibility );
            }
        } else
        {
            foreach( GameObject go in AllModeButtons )
            {
                go.SetActive( true );
            }
        }

        if( null == forceVisibility )
            forceVisibility = false;

        // Platforms other than Google always count as VR, so their AR buttons stay hidden unless
        // forced.
        bool isVrActive = true;
        if ( m_gameManager.CurrentPlatform == GameManager.PLATFORM.Google )
        {
            isVrActive = GvrViewer.Instance.VRModeEnabled;
        }

        foreach( GameObject go in VRModeButtons )
        {
            go.SetActive( isVrActive || (bool)forceVisibility );
        }
        foreach( GameObject go in ARModeButtons )
        {
            go.SetActive( !isVrActive || (bool)forceVisibility );
        }

    }

	// Init the UI once we have an active LevelController
    public void InitCanvas()
    {
        if ( !m_gameManager.LevelController )
            return;
        if ( !m_uiCanvas )
            return;

        _InitButtonsActive();
        // The follower canvas is hidden while the initial scene is active.
        if (m_gameManager.LevelController.ActiveScene == m_gameManager.LevelController.InitalScene)
        {
            m_followerCanvas.SetActive( false );
        } else
        {
            m_followerCanvas.SetActive( true );
        }
    }

	// Destroy the UI canvas.
    public void DestroyCanvas()
    {
        Destroy( m_uiCanvas );
    }

    /// <summary>
    /// Handles only Disable, Enable, IsWarping and IsRotating. Passing enabled as false reverses
    /// Disable or Enable, so SetInteraction(Disable, false) removes one disable, just like
    /// SetInteraction(Enable).
    /// </summary>
    public void SetInteraction( INTERACTION interaction, bool enabled = true )
    {
        switch ( interaction )
        {
            case INTERACTION.Disable:
                m_disabled = enabled;
                break;
            case INTERACTION.Enable:
                m_disabled = !enabled;
                break;
            case INTERACTION.IsWarping:
                m_isWarping = enabled;
                break;
            case INTERACTION.IsRotating:
                m_isRotating = enabled;
                break;
            default:
                Debug.LogError( "Use 'Set' Methods instead", transform );
                break;
        }
    }

    /// <summary>
    /// A press is accepted only once the shared delay has passed, and acceptance restarts the
    /// delay. For example, a restart at 1.00 s blocks a controls switch at 1.10 s.
    /// </summary>
    private bool _CheckButtonTime( ref bool button )
    {
        if ( m_buttonResetTime < Time.time )
        {
            m_buttonResetTime = Time.time + m_buttonResetDelay;
            button = true;
        }
        // Returns the flag as it stands, so it is still true if an earlier press set it this
        // frame.
        return button;
    }

    public void SetRestart()
    {
        _CheckButtonTime( ref m_restart );
        Debug.Log( "Restart = " + m_restart );
    }

    public void SetSwitchControls()
    {
        _CheckButtonTime( ref m_switchControls );
        Debug.Log( "SwitchControls = " + m_switchControls );
    }

    public void SetSwitchVR()
    {
        _CheckButtonTime( ref m_switchVR );
        Debug.Log( "Switch VR = " + m_switchVR );
    }

    public void SetRecenterVR()
    {
        _CheckButtonTime( ref m_recenter );
        Debug.Log( "Recenter VR = " + m_recenter );
    }

    public void SetSwitchSlide()
    {
        // Without a registered SlideSequencer, the request is refused at once and the throttle
        // timer is left untouched.
        m_switchSlide = ( null != m_gameManager.SlideSequencer ) ? _CheckButtonTime( ref m_switchSlide ) : false;
        Debug.Log( "Switch Slide VR = " + m_switchSlide );
    }

    public void SetSwapLevel( string level )
    {
        // Kept across frames and used when a poster is active during a primary press.
        m_switchLevelName = level;
    }

    public void SetButton( INTERACTION interaction )
    {
        m_activeButton = true;
        m_buttoninteraction = interaction;
    }

    public void SetPrimaryButton()
    {
        _CheckButtonTime( ref m_primaryButton );
        m_warp = m_primaryButton;
    }

    public void SetPosterActive()
    {
        m_activePoster = true;
    }

    /// <summary>
    /// Only PrimaryButton is supported. It polls the GameManager button through the throttle and
    /// reports whether a primary press is pending this frame. Any other event logs an error and
    /// returns false.
    /// </summary>
    public bool CheckInput( BUTTON_EVENTS buttonEventToCheck )
    {
        switch ( buttonEventToCheck )
        {
            case BUTTON_EVENTS.PrimaryButton:
                if ( m_gameManager.PrimaryButton ) {
                    SetPrimaryButton();
                }
                return m_primaryButton;
        }

        Debug.LogError( buttonEventToCheck + " in not implemented" );

        return false;
    }
}
