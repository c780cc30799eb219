/*
 * Switches which level scenes are enabled and reconnects the player's warp locomotion to the new
 * level. Awake registers this controller with GameManager and takes the initial scene from
 * LevelLoader. Start waits for GameManager to finish loading, fades in, and after startDelay binds
 * the scene's WarpManager. Every swap runs through _SwapScene: it disables interaction, fades out,
 * picks the target scene, enables only that scene among the swappable levels, rebinds warping,
 * then fades in and enables interaction again. m_SwappableLevels and m_IsCycleableLevel are
 * parallel arrays indexed together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/*
    Level controller
        1. Handles starting scenes, and loading needed data from Scene to GameManager such as WarpManager script and level swapping
        2. Each level should contain a WarpManager object at root of scene
        3. Levels are toggleable 
*/ 

public class LevelController : MonoBehaviour
{
    #region Private Variables
	/// <summary>
	/// Seconds between the start of the first fade-in and the warp setup.
	/// </summary>
	[Range(0.1f, 10.0f)] public float startDelay = 2f;
	string m_initalScene;
	[SerializeField] bool m_warpOnStart;
	[SerializeField] bool m_warpOnUnitSwap;

	/// <summary>
	/// Parallel to m_IsCycleableLevel; Awake logs an error when their lengths differ.
	/// </summary>
	[SerializeField] string[] m_SwappableLevels;
	[SerializeField] bool[] m_IsCycleableLevel;

    string m_activeScene;

	[SerializeField]
	float m_unitSwapFadeTime = 0.25f;
    #endregion

	#region Public Properties
	public string InitalScene{
		get {
			return m_initalScene;
		}
	}

	public string ActiveScene{
		get {
			return m_activeScene;
		}
	}

	static GameManager m_gameManager = null;
	#endregion

	#region Unity Functions
	/// <summary>
	/// Needs GameManager.Instance() to return a manager whose LevelLoader field is already set.
	/// </summary>
	void Awake(){
		m_gameManager = GameManager.Instance ();
		m_gameManager.LevelController = this;

		m_activeScene = m_gameManager.LevelLoader.GetInitalActiveScene ();
		m_initalScene = m_activeScene;

		if(m_activeScene == string.Empty)
			Debug.LogError ("m_initalScene not assigned");

		if (m_SwappableLevels.Length != m_IsCycleableLevel.Length)
			Debug.LogError ("m_SwappableLevels.Length != m_IsCycleableLevel",transform);
	}

	void Start () {
		StartCoroutine (StartAfterTime (startDelay));
	}
	#endregion

	#region Private Functions
	IEnumerator StartAfterTime(float timeToWait){
		
		// Polls once per frame until GameManager reports that loading has finished.
		while (m_gameManager.LevelIsLoading) {
			yield return null;
		}
		GameManager.ScreenFader.fadeIn (1.0f);
		yield return new WaitForSeconds (timeToWait);
		FinishLoading ();
	}


	void FinishLoading(){
		// An empty warp point name means no named point is restored; m_warpOnStart decides whether
		// the mover starts at the beginning.
		SetWarpManager (string.Empty, m_warpOnStart);
	}


    #endregion

    #region Public Methods
    /// <summary>
    /// Open the initial scene
    /// </summary>
    public void Restart(){
		// If already in the initial scene, the player is warped to point 0 instead of swapping.
		if (m_activeScene == m_initalScene) {
			Debug.Log ("Is home so warp to start",transform);
			m_gameManager.WarpMover.WarpPlayer (0, true);
		}
		else {
			Debug.Log ("Restart Scene = " + m_initalScene);
			StartCoroutine (_SwapScene (true, m_initalScene));
		}
	}

	/// <summary>
	/// Passes no scene name, so _SwapScene cycles to the next cycleable level.
	/// </summary>
	public void SwapScene(){
		Debug.Log ("Swapping Level");
		StartCoroutine(_SwapScene());
	}

	public void ActivateScene(bool warpToStart, string sceneName){
		// A missing name is only logged; the swap still starts.
		if (System.Array.IndexOf(m_SwappableLevels, sceneName) < 0)
			Debug.LogError ("Failed to Find " + sceneName + " in Array.",transform);
		StartCoroutine (_SwapScene (warpToStart, sceneName));
	}
	#endregion

	#region Cpomponent Coroutines

	IEnumerator _SwapScene(bool warpToStart = false, string levelToSetActive = ""){
		m_gameManager.VRInterface.SetInteraction (VRInterface.INTERACTION.Disable, true);
		// Compares against Unity's active scene name; a match re-enables interaction and ends the
		// coroutine.
		if (levelToSetActive == SceneManager.GetActiveScene ().name) {
			m_gameManager.VRInterface.SetInteraction (VRInterface.INTERACTION.Enable, true);
			yield break;
		}

		string currentWarpPointName = string.Empty;

		// Keeps the current warp point's name so a point with the same name can be restored in the
		// new level; otherwise the player starts at the beginning.
		if (!warpToStart && !m_warpOnUnitSwap) {
			int currentWarpPointInt = m_gameManager.WarpMover.GetCurrentWarpPointInt();
			currentWarpPointName = m_gameManager.WarpManager.GetWarpPoint(currentWarpPointInt).name;
		}
		else
			warpToStart = true;

			
		GameManager.ScreenFader.fadeOut (m_unitSwapFadeTime);
		while (GameManager.ScreenFader.CurrentFadeState !=  ScreenFader.FADE_STATE.FadedOut)
			yield return null;


		// Deactivates the current warp point before any scenes are toggled.
		m_gameManager.WarpMover.DeavtiveateCurrentWarpPoint ();
		
		if(string.IsNullOrEmpty(levelToSetActive))
			_SetNextCycleableScene ();
		else
			m_activeScene = levelToSetActive;
		Debug.Log ("Swapping to Level " + m_activeScene,this.transform);

		// Enables the chosen level and disables every other swappable level.
		for(int i= 0; i < m_SwappableLevels.Length; ++i)
		{
			bool activeState;

			if (m_SwappableLevels[i] == m_activeScene)
				activeState = true;
			else
				activeState = false;

			m_gameManager.LevelLoader.SetSceneEnabled(m_SwappableLevels[i],activeState,activeState);
		}
		SetWarpManager (currentWarpPointName, warpToStart);
		yield return new WaitForSeconds (0.5f);

		GameManager.ScreenFader.fadeIn (m_unitSwapFadeTime);
		yield return new WaitForSeconds (m_unitSwapFadeTime);
		m_gameManager.VRInterface.SetInteraction (VRInterface.INTERACTION.Enable, true);
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// With levels A, B, C, cycleable flags true, false, true and A active, index 1 (B) is skipped
	/// and C is chosen. An active scene not in the list is treated as index 0. If no level is
	/// cycleable, the loop wraps back to the start index, so the scene stays the same.
	/// </summary>
	void _SetNextCycleableScene(){
		int activeSceneIndex = 0;

		// Find active scenes index
		for (int i = 0; i < m_SwappableLevels.Length; ++i)
		{
			if (m_SwappableLevels[i] == m_activeScene) {
				activeSceneIndex = i;
				break;
			}
		}

		// Set new active scene
		for (int i = 0; i < m_SwappableLevels.Length; ++i){ 
			activeSceneIndex += 1;

			// reset index if bigger than than length
			if (activeSceneIndex == m_SwappableLevels.Length){ 
				activeSceneIndex = 0;
			}

			// if cycleable level, use, if not try again
			if (m_IsCycleableLevel [activeSceneIndex] == true)
				break;
		}

		m_activeScene = m_SwappableLevels [activeSceneIndex];
	}

	/// <summary>
	/// Takes the root object named "WarpManager" in Unity's active scene; if none is found, the
	/// previous WarpManager reference is kept. A named point is warped to only when warpToStart is
	/// false and the name resolves to an index of 0 or more.
	/// </summary>
	void SetWarpManager(string warpPointToActivate, bool warpToStart){
		Scene scene = SceneManager.GetActiveScene ();
		GameObject[] rootObjects = scene.GetRootGameObjects ();

		foreach (GameObject rootGameObject in rootObjects) {
			if (rootGameObject.name == "WarpManager") {
				m_gameManager.WarpManager = rootGameObject.GetComponent<Locomotion.WarpManager> ();
				break;
			}
		}

		m_gameManager.WarpManager.InitWarpManager ();
		m_gameManager.WarpMover.InitWarpMover (warpToStart);
		int warpPointInt = -1;

		if(warpPointToActivate != string.Empty)
			warpPointInt = m_gameManager.WarpManager.GetWarpPointInt(warpPointToActivate);
		
		if (!warpToStart && warpPointInt >= 0) {
			Debug.Log ("Activating " + m_gameManager.WarpManager.GetWarpPoint (warpPointToActivate).name);
			m_gameManager.WarpMover.WarpPlayer (warpPointInt, true);
		}
	}

	/// <summary>
	/// Reinitialises the mover at its start point behind a full fade-out, then fades back in.
	/// </summary>
	IEnumerator _WarpToStart(){
		GameManager.ScreenFader.fadeOut (m_unitSwapFadeTime);
		while (GameManager.ScreenFader.CurrentFadeState != ScreenFader.FADE_STATE.FadedOut)
			yield return null;


		m_gameManager.WarpMover.InitWarpMover (true);
		GameManager.ScreenFader.fadeIn (m_unitSwapFadeTime);
	}
	#endregion
}
