/*
 * Central scene manager, reached as a singleton through Instance(), which other components such as
 * LevelController use to register themselves in its public fields. Awake treats iOS as the Google
 * platform and then finds the camera rig whose root is named "Camera_" plus the platform, storing
 * the camera, rig, ScreenFader and GvrViewer for shared use. Each frame Update keeps Oculus VR
 * rendering tied to headset presence and rebuilds the input flags: a rate-limited PrimaryButton
 * and hold-to-trigger special inputs A, B, X and Y. VrRecenter fades to black, recenters tracking
 * and fades back in, with interaction disabled meanwhile.
 */
using UnityEngine;
using System.Collections;
using Locomotion;
using UnityEngine.VR;
using System.Collections.Generic;

/*
    Managers every component of scene
*/ 
public class GameManager : MonoBehaviour
{
	#region CONTROLLER AND PLATFORMS ENUMS
	/// <summary>
	/// Cardboard takes the Cardboard input branch in _UpdateInputs; Desktop, XbOne and Xbox also
	/// read keyboard shortcuts.
	/// </summary>
	public enum CONTROLLER// Controller definitions
	{
		Xbox, 
		XbOne,
		Touch,
		PS4,
		Desktop,
		Vive,
		Android,
		Cardboard
	};

	/// <summary>
	/// The enum value's name is used in _InitCamera to build the rig root name, e.g. PC looks for a
	/// root called "Camera_PC".
	/// </summary>
	public enum PLATFORM// Platform definition
	{
		Oculus,
		GearVR,
		PSVR,
		Vive,
		Google,
		PC,
		Android,
		iOS
	};
	#endregion

	#region Player Info data
	public bool UpdatePlatform;
    /// <summary>
    /// Awake replaces iOS with Google before the camera is found, so an iOS build uses the
    /// "Camera_Google" rig and the Google input path.
    /// </summary>
    public PLATFORM CurrentPlatform = PLATFORM.PC;
	public CONTROLLER CurrentController = CONTROLLER.Desktop;
	///<summary>
	/// Platform stuff
	///</summary>
	public string GearVRName = "MideRa Showroom";
	public string GoogleName = "MideRa Showroom";
	public string AndroidName = "MideRa Android";
	public string PCName = "MideRa PC";
	public string OculusName = "MideRa Oculus";
	public string iOSName = "MideRa VR Showroom";

	public string GearVRBI = "com.MideRa.MideRa.GearVR";
	public string GoogleBI = "com.MideRa.MideRa.Google";
	public string AndroidBI = "com.MideRa.MideRa.Android";
	public string PCBI = "com.MideRa.MideRa.PC";
	public string OculusBI = "com.MideRa.MideRa.Oculus";
	public string iOSBI = "com.TelraNo.MideRa.iOS";
    public string iOSTeamId = "YOUR_IOS_TEAM_ID";
	#endregion

	#region Private Variables
	/// <summary>
	/// Filled by _InitCamera in Awake or later by UpdateCamera.
	/// </summary>
	[SerializeField] Camera m_cameraObject;
	[SerializeField] Transform m_cameraTransform;
	[SerializeField] Transform m_cameraRoot;
	/// <summary>
	/// Starts true; LevelController.StartAfterTime waits until it is set false through
	/// LevelIsLoading before fading in.
	/// </summary>
	bool m_levelIsLoading = true;

	bool m_isPirate = false;

	[SerializeField] bool m_hideCusorInEditor;

	// Fps print
	[SerializeField] bool m_debugPrintFPS;
	/// <summary>
	/// Smoothed frame time in seconds, used only by _PrintFPS.
	/// </summary>
	float m_deltaTime = 0.0f;
	int m_frameCount = 0;
	/// <summary>
	/// Holds recent frames-per-second samples that _PrintFPS averages.
	/// </summary>
	float[] m_lastFrames = new float[5];
	int m_showFPSEveryNthFrame = 20;

	[SerializeField] public bool StartCardboardInVRMode = false;
	#endregion

	#region Public Properties
	/// <summary>
	/// Static so other classes reach it as GameManager.ScreenFader; set in _InitCamera from the
	/// camera's children.
	/// </summary>
	public static ScreenFader ScreenFader;
	/// <summary>
	/// Only assigned in _InitCamera when the platform is Google.
	/// </summary>
	public static GvrViewer GvrViewer;

	public Camera CameraObject{
		get{ return m_cameraObject; }
	}

	public Transform CameraTransform{
		get{ return m_cameraTransform; }
	}

	public Transform CameraRoot{
		get{ return m_cameraRoot; }
	}

	public bool LevelIsLoading{
		get {return m_levelIsLoading; }
		set { m_levelIsLoading = value; }
	}

	public WarpManager WarpManager;
	public WarpMover WarpMover;
	public LevelLoader LevelLoader;
	public LevelController LevelController;
	public VRInterface VRInterface;
	public MobileLookRotator MobileLookRotator;
	public SlideSequencer SlideSequencer;
	#endregion

	#region Private Static Variables
	static GameManager gameManager = null;
	#endregion

	#region Public Static Functions
	/// <summary>
	/// Caches the first GameManager found; if none exists it logs an error and returns null, and
	/// searches again on the next call.
	/// </summary>
	public static GameManager Instance (){
		if (!gameManager) {
			gameManager = FindObjectOfType (typeof(GameManager)) as GameManager;
			if (!gameManager)
				Debug.LogError ("There needs to be one active GameManager script on a GameObject in your scene..");
		}
		return gameManager;
	}
	#endregion

	#region Public Variables
	/// <summary>
	/// Start may overwrite this with m_nonVRMovementType on Google or Android platforms.
	/// </summary>
	public Locomotion.WarpMover.MOVEMENT_TYPE InitalMovementType = Locomotion.WarpMover.MOVEMENT_TYPE.Beginner;
	[SerializeField] Locomotion.WarpMover.MOVEMENT_TYPE m_nonVRMovementType = Locomotion.WarpMover.MOVEMENT_TYPE.Beginner;
	public string ActiveScene = "Main";
	#endregion

	#region Controllers
	public InputController InputA = new InputController ();
	public InputController InputB = new InputController ();
	public InputController InputX = new InputController ();
	public InputController InputY = new InputController ();

	/// <summary>
	/// All four flags are cleared at the start of every _UpdateInputs call, so each is true only in
	/// the frame it is detected.
	/// </summary>
	bool m_specialInputA = false;
	bool m_specialInputB = false;
	bool m_specialInputX = false;
	bool m_specialInputY = false;
	/// <summary>
	/// -1 means the button is not being held; otherwise it is the time at which the hold counts as
	/// complete.
	/// </summary>
	float m_specialInputATime = -1.0f;
	float m_specialInputBTime = -1.0f;
	float m_specialInputXTime = -1.0f;
	float m_specialInputYTime = -1.0f;
	/// <summary>
	/// Seconds a button must be held before its special input fires.
	/// </summary>
	const float m_specialFunctionDelay = 3.0f;

	bool m_primaryButton = false;
	const float m_primaryButtonResetDelay = 0.2f;
	/// <summary>
	/// PrimaryButton cannot fire again until Time.time passes this value, so presses are at least
	/// 0.2 seconds apart.
	/// </summary>
	float m_primaryButtonResetTime = -1.0f;

	public bool SpecialInputA{
		get { return m_specialInputA; }
	}

	public bool SpecialInputB{
		get { return m_specialInputB; }
	}

	public bool SpecialInputX{
		get { return m_specialInputX; }
	}

	public bool SpecialInputY{
		get { return m_specialInputY; }
	}

	public bool PrimaryButton{
		get { return m_primaryButton; }
	}
	#endregion

	#region Recenter Function
	/// <summary>
	/// Calls made while a recenter is already running are ignored.
	/// </summary>
	public void VrRecenter(){
		if (!m_isRecentering)
			StartCoroutine (_VrRecenter ());
	}

	bool m_isRecentering = false;
	float m_recenterFadeTime = 0.25f;
	IEnumerator _VrRecenter(){
		VRInterface.SetInteraction (VRInterface.INTERACTION.Disable,true);
		m_isRecentering = true;
		if(ScreenFader.CurrentFadeState != ScreenFader.FADE_STATE.FadedOut)
			ScreenFader.fadeOut (m_recenterFadeTime);

		// Waits until the X special input is no longer firing and the fade has reached FadedOut.
		while (m_specialInputX ||
			(ScreenFader.CurrentFadeState == ScreenFader.FADE_STATE.FadingOut ||
			ScreenFader.CurrentFadeState != ScreenFader.FADE_STATE.FadedOut ))
			yield return null;
		// Runs only once the screen is black, so the view change is hidden.
		RecenterInstant ();
		if (MobileLookRotator)
			MobileLookRotator.ResetNonVrCameraRotation (0.0f);

		ScreenFader.fadeIn (m_recenterFadeTime);

		// Wait until fade is done
		yield return new WaitForSeconds (m_recenterFadeTime);
		m_isRecentering = false;
		VRInterface.SetInteraction (VRInterface.INTERACTION.Enable,true);
	}

	/// <summary>
	/// Google uses the GvrViewer found in _InitCamera; every other platform uses InputTracking.
	/// </summary>
	public void RecenterInstant(){
		if (CurrentPlatform == PLATFORM.Google)
			GvrViewer.Recenter ();
		else
			InputTracking.Recenter ();
	}
	#endregion	

	#region Unity Functions
	void Awake () {
        CurrentPlatform = (CurrentPlatform == PLATFORM.iOS) ? PLATFORM.Google : CurrentPlatform;
			
		_InitCamera ();
	}

	void Start () {
		// Starts fully black at once; LevelController fades in after loading ends.
		ScreenFader.fadeOut (0);
		if (CurrentPlatform == PLATFORM.Google) {
			GvrViewer.Instance.Recenter ();
		}

		// For ios app
		if (m_nonVRMovementType != InitalMovementType) {
			if (CurrentPlatform == PLATFORM.Google || CurrentPlatform == PLATFORM.Android)
				InitalMovementType = m_nonVRMovementType;
		}
		Debug.Log ("Move type is " + InitalMovementType);

		if (m_hideCusorInEditor) {
			_LockMouse ();
		}
	}

	void Update(){
		_CheckVrActiveState ();		
		_UpdateInputs ();
		if (m_debugPrintFPS) {
			_PrintFPS ();		
		}
	}

	/// <summary>
	/// Runs on every GUI event, so the cursor stays hidden and locked whatever m_hideCusorInEditor
	/// is set to.
	/// </summary>
	void OnGUI()
	{
		// Hide cursor
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}
	#endregion

	#region Private Functions
	void _UpdateInputs(){
		bool checkSpecialInputs = true;

		m_primaryButton = false; 
		m_specialInputA = false; 
		m_specialInputB = false; 
		m_specialInputX = false; 
		m_specialInputY = false;

		/* CARDBOARD INPUT */
		if (CurrentPlatform == PLATFORM.Google || CurrentController == CONTROLLER.Cardboard) {
			checkSpecialInputs = false;
			if (GvrViewer.Instance.BackButtonPressed) {
				Application.Quit ();
			}


			// While the fader is drawing, only the X hold is read, and the early return leaves
			// PrimaryButton false.
			if (ScreenFader.IsDrawing) {
				m_specialInputX = _GetDelayedButtonPressed (InputX, out m_specialInputXTime, m_specialInputXTime);
				return;
			}


			// The trigger counts only in VR mode and only after the 0.2 second reset time has
			// passed.
			if (GvrViewer.Instance.VRModeEnabled && m_primaryButtonResetTime < Time.time && GvrViewer.Instance.Triggered) {
				m_primaryButton = true;
				m_primaryButtonResetTime = Time.time + m_primaryButtonResetDelay;
			}

		}
		/* NOT CARDBOARD INPUT*/
		// All controllers, not cardboard
		else{
			// only allow to press x
			if (ScreenFader.IsDrawing) {
				m_specialInputX = _GetDelayedButtonPressed (InputX, out m_specialInputXTime, m_specialInputXTime);

				return;
			}

			if (m_primaryButtonResetTime < Time.time) {
				// GetButtonPressed is true only in the frame a button goes down, so holding a
				// button fires PrimaryButton once.
				if (InputA.GetButtonPressed () || InputB.GetButtonPressed () || InputX.GetButtonPressed () || InputY.GetButtonPressed ()) {
					m_primaryButton = true;
					m_primaryButtonResetTime = Time.time + m_primaryButtonResetDelay;
				}
			}
		}

		// Special inputs used for most non vr swapping controllers
		//if NOT cardboard, all other platforms
		if (!m_primaryButton && checkSpecialInputs) {
			m_specialInputA = _GetDelayedButton (InputA, out m_specialInputATime, m_specialInputATime);
			m_specialInputB = _GetDelayedButton (InputB, out m_specialInputBTime, m_specialInputBTime);
			m_specialInputX = _GetDelayedButtonPressed (InputX, out m_specialInputXTime, m_specialInputXTime);
			m_specialInputY = _GetDelayedButton (InputY, out m_specialInputYTime, m_specialInputYTime);

			// Keys r, s, c and n set A, B, X and Y at once with no hold, and Escape quits.
			if (CurrentController == CONTROLLER.Desktop || CurrentController == CONTROLLER.XbOne || CurrentController == CONTROLLER.Xbox) {
				// Get Keyboard inputs too
				if (Input.GetKeyDown ("r"))
					m_specialInputA = true;
				if (Input.GetKeyDown ("s"))
					m_specialInputB = true;
				if (Input.GetKeyDown ("c"))
					m_specialInputX = true;
				if (Input.GetKeyDown ("n"))
					m_specialInputY = true;
				if (Input.GetKeyDown(KeyCode.Escape))
					Application.Quit();
			}
		}
	}

	void _LockMouse(){
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	void _UpdateUI(){
		VRInterface.InitCanvas ();
	}

	void _PrintFPS (){
		m_frameCount++;

		// Exponential smoothing by 0.1, e.g. a previous 0.020 s and a new 0.030 s frame give 0.021
		// s.
		m_deltaTime += (Time.deltaTime - m_deltaTime) * 0.1f;
		float milliseconds = m_deltaTime * 1000.0f;

		m_lastFrames = Utilities.InsertIntoArray (m_lastFrames, 1.0f / m_deltaTime);
		// Logs once every 20 calls, then restarts the count.
		if (m_frameCount == m_showFPSEveryNthFrame) {
			m_frameCount = 0;
			float avg = Utilities.AverageArray (m_lastFrames);
			Debug.Log ("FPS / Milliseconds = " + avg + " / " + milliseconds);
		}
	}

	void _CheckVrActiveState()
	{
        if (CurrentPlatform == PLATFORM.Oculus)
        {
		// VR rendering is on only while the headset reports a user present, and the app keeps
		// running in the background.
		OVRManager.runInBackground = true;
		VRSettings.enabled = OVRPlugin.userPresent;
        }
	}

	/// <summary>
	/// The caller passes the same field as both the value and the out argument, so the timer
	/// persists between frames. Unlike _GetDelayedButton, it keeps the timer once the hold
	/// completes, so it returns true every frame until the button is released.
	/// </summary>
	static bool _GetDelayedButtonPressed(InputController ic, out float inputTime, float specialInputTime)
	{
		inputTime = specialInputTime;

		if (ic.GetButton ())
		{
			if (inputTime < 0.0f)
			{
				inputTime = Time.time + m_specialFunctionDelay;
				return false;
			}

			// Just pass on if delta time is passed, such as one pres
			if (inputTime < Time.time)
			{
				return true;
			}

			// Otherwise if just waiting for hold, method will ret here
		}
		else 
			inputTime = -1.0f;
		

		return false;
	}

	/// <summary>
	/// Resets the timer to -1 when it fires, so a continuous hold fires once per delay period
	/// instead of every frame.
	/// </summary>
	static bool _GetDelayedButton(InputController ic, out float inputTime, float specialInputTime)
	{
		inputTime = specialInputTime;

		if (ic.GetButton ())
		{
			if (inputTime < 0.0f)
			{
				inputTime = Time.time + m_specialFunctionDelay;

				return false;
			}

			// Just pass on of if delta time is passed, such as one pres
			if (inputTime < Time.time)
			{
				inputTime = -1.0f;
				return true;
			}

			// Otherwise if just waiting for hold, method will ret here
		}
		else 
			inputTime = -1.0f;

		return false;
	}


	/// <summary>
	/// Matches cameras named "Camera" or "CenterEyeAnchor" under a root named "Camera_" plus the
	/// platform. If several match, the last one found wins. The rig is activated and kept across
	/// scene loads.
	/// </summary>
	void _InitCamera(){
		Camera[] cams = FindObjectsOfType<Camera> ();
		foreach (Camera cam in cams) {
			Debug.Log ("Cams = " + cam.transform.root.name + ", Camera_" + CurrentPlatform, cam.transform);
			if (cam.transform.root.name == ("Camera_" + CurrentPlatform)) { // root transform with platform
				if (cam.name == "Camera" || cam.name == "CenterEyeAnchor") { // the camera itself
					m_cameraObject = cam;
					m_cameraTransform = cam.transform;
					m_cameraRoot = cam.transform.root;

					// Should always be part of a rig
					m_cameraRoot.gameObject.SetActive (true);
					DontDestroyOnLoad (m_cameraRoot);

					// Find the screen fader
					ScreenFader = m_cameraObject.gameObject.GetComponentInChildren<ScreenFader>();


					if(CurrentPlatform == PLATFORM.Google)
						GvrViewer = cam.transform.root.GetComponentInChildren<GvrViewer>();

				}
			}
			else
				Debug.Log(cam.transform.root.name + " Not set to Don't Destroy On Load");
		}

		if (null == m_cameraObject)
			Debug.LogError ("No Camera Found Named Camera!");
	}
		
	/// <summary>
	/// Replaces only the camera references; ScreenFader and GvrViewer keep their earlier values.
	/// </summary>
	public void UpdateCamera(Camera camera){
		m_cameraObject = camera;
		m_cameraTransform = camera.transform;
		m_cameraRoot = camera.transform.root;
	}
	#endregion
}
