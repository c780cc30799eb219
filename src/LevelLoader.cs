/*
 * Loads a configured list of scenes into the running game and reports progress through the shared
 * GameManager. Start resets the per-scene status and can delay all work. After the delay, Update
 * purges open scenes that are not listed (OnlyNew mode only) a single time, then calls _LoadInit
 * every frame until loading finishes. _LoadInit starts loading coroutines. Once every entry is
 * Loaded while GameManager.LevelIsLoading is true, a timed finish clears both loading flags.
 * ScenesToLoad, IsActiveScene and SetToVisible are indexed in parallel, so the two flag arrays
 * must be at least as long as the name list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Seconds Update waits after Start before doing anything; zero or less skips the wait
    /// entirely.
    /// </summary>
    public float initWaitTime;
    bool initWaitComplete;

    /// <summary>
    /// Extra seconds held after every scene reports Loaded, before LevelIsLoading and
    /// m_sceneInitializing are cleared.
    /// </summary>
    public float finishWaitTime;

    public LOAD_TYPE LoadingMethod;

    public string[] ScenesToLoad;
    public bool[] IsActiveScene;
    public bool[] SetToVisible;

    /// <summary>
    /// Last root visibility set for each scene, all true at Start; it lets _SetSceneEnabled skip
    /// calls that would change nothing.
    /// </summary>
    bool[] m_sceneEnabledState;
    bool m_unusedScenesPurged;

    /// <summary>
    /// Fresh loads entry 0 in Single mode, replacing whatever is open, and the rest additively.
    /// OnlyNew first unloads open scenes whose names are not listed. Overlap loads additively and
    /// unloads nothing.
    /// </summary>
    public enum LOAD_TYPE
    {
        Fresh,
        OnlyNew,
        Overlap
    }

    /// <summary>
    /// One status per ScenesToLoad entry, recreated in Start and in _LoadLevel().
    /// </summary>
    private LEVEL_LOADING_STATUS[] CurrentLevelLoadingStatus;
    enum LEVEL_LOADING_STATUS
    {
        Unloaded,
        Loading,
        Loaded
    }

    static GameManager m_gameManager;

    /// <summary>
    /// Stays true until _FinishLoadingAfterTime ends; while it is true, Update calls _LoadInit
    /// every frame.
    /// </summary>
    bool m_sceneInitializing = true;

    // Use this for initialization
    void Awake()
    {
        m_gameManager = GameManager.Instance();
        m_gameManager.LevelLoader = this;
    }

    void Start()
    {
        m_sceneEnabledState = new bool[ScenesToLoad.Length];
        for (int i = 0; i < m_sceneEnabledState.Length; i++ )
        {
            m_sceneEnabledState[i] = true;
        }

        CurrentLevelLoadingStatus = new LEVEL_LOADING_STATUS[ScenesToLoad.Length];
        for (int i = 0; i < CurrentLevelLoadingStatus.Length; i++)
        {
            CurrentLevelLoadingStatus[i] = LEVEL_LOADING_STATUS.Unloaded;
        }

        if (initWaitTime > 0.0f)
        {
            StartCoroutine(_WaitToInit(initWaitTime));
        }
        else
        {
            initWaitComplete = true;
        }
    }

    IEnumerator _WaitToInit(float initWaitTime)
    {
        yield return new WaitForSeconds(initWaitTime);
        initWaitComplete = true;
    }


    /// <summary>
    /// Returns the name paired with the first true IsActiveScene flag, or an empty string if none
    /// is set.
    /// </summary>
    public string GetInitalActiveScene()
    {
        for (int i = 0; i < IsActiveScene.Length; i++)
        {
            if (IsActiveScene[i])
            {
                return ScenesToLoad[i];
            }
        }

        Debug.Log("No Inital Scene Set to Active");
        return string.Empty;
    }

    /// <summary>
    /// Sets the loading flag that _LoadInit needs before it can finish, and marks every entry
    /// Unloaded again. It does not touch m_sceneInitializing, so entries are only processed while
    /// that flag is still true.
    /// </summary>
    public void _LoadLevel()
    {
        m_gameManager.LevelIsLoading = true;
        CurrentLevelLoadingStatus = new LEVEL_LOADING_STATUS[ScenesToLoad.Length];
        for (int i = 0; i < CurrentLevelLoadingStatus.Length; i++)
        {
            CurrentLevelLoadingStatus[i] = LEVEL_LOADING_STATUS.Unloaded;
        }
    }


    // Update is called once per frame
    void Update()
    {
        // There's a wait at the start so all objectse have a chance to call their start functions.
        // that manage the expressed states of the controlls.
        if ( !initWaitComplete )
        {
            return;
        }

        // Runs once per component, on the first frame after the wait.
        if ( !m_unusedScenesPurged)
        {
            _UnloadUnneededScenes();
            m_unusedScenesPurged = true;
        }

        if (m_sceneInitializing)
        {
            _LoadInit();
        }
    }


    private void _UnloadUnneededScenes()
    {
        bool isNeeded = false;

        // Fresh and Overlap skip the purge completely.
        if (LoadingMethod == LOAD_TYPE.OnlyNew)
        {
            int sceneCount = SceneManager.sceneCount;
            bool[] deleteScenes = new bool[sceneCount];

            int deleteCount = 0;
            for (int i = 0; i < sceneCount; i++)
            {
                for (int sceneListCheck = 0; sceneListCheck < ScenesToLoad.Length; sceneListCheck++)
                {
                    if (SceneManager.GetSceneAt(i) == SceneManager.GetSceneByName(ScenesToLoad[sceneListCheck]))
                    {
                        isNeeded = true;
                    }
                }

                // If it's not needed, mark it to delete
                if (isNeeded)
                {
                    deleteScenes[i] = false;
                }
                else
                {
                    deleteScenes[i] = true;
                    deleteCount++;
                }

                isNeeded = false;
            }

            // If none of the open scenes is listed, nothing is unloaded here. Switching to Fresh
            // makes _LoadLevel load entry 0 in Single mode, which replaces every open scene.
            if (deleteCount == sceneCount)
            {
                Debug.Log("All scenes need to be disguarded so switching to  LOAD_TYPE.Fresh");
                LoadingMethod = LOAD_TYPE.Fresh;
            }
            else
            {
                for (int sceneUnloadNum = 0; sceneUnloadNum < deleteScenes.Length; sceneUnloadNum++)
                {
                    if (deleteScenes[sceneUnloadNum])
                    {
                        Debug.Log(sceneUnloadNum + ") Unloading SceneManager Scene = " +SceneManager.GetSceneAt(sceneUnloadNum).name);
                        // Only scenes flagged above are unloaded. Listed scenes that are already
                        // open stay, and _CheckForLoadedScene later marks them Loaded.
                        SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(sceneUnloadNum));
                    }
                }
            }
        }


    }


    /// <summary>
    /// Walks the list in order on each call. An Unloaded entry whose scene is already open is
    /// marked Loaded. The first other Unloaded entry gets a loading coroutine and the walk stops,
    /// so at most one load starts per frame. Loading entries are skipped, so the next entry can
    /// start on the following frame while earlier ones are still loading.
    /// </summary>
    private void _LoadInit()
    {
        int levelsLoadedCount = 0;

        for (int i = 0; i < ScenesToLoad.Length; i++)
        {
            if (CurrentLevelLoadingStatus[i] == LEVEL_LOADING_STATUS.Unloaded)
            {
                if (_CheckForLoadedScene(i))
                {
                    CurrentLevelLoadingStatus[i] = LEVEL_LOADING_STATUS.Loaded;
                    // This entry is not counted in levelsLoadedCount until the next call, when it
                    // is seen as Loaded.
                    continue;
                }
                // In case application just loaded and Unity still shows a black screen
                // load one level at a time.
                Debug.Log("Loading " + ScenesToLoad[i]);
                StartCoroutine(_LoadLevel(i));

                CurrentLevelLoadingStatus[i] = LEVEL_LOADING_STATUS.Loading;
                break;
            }
            else if (CurrentLevelLoadingStatus[i] == LEVEL_LOADING_STATUS.Loading)
            {
                continue;
            }
            else if (CurrentLevelLoadingStatus[i] == LEVEL_LOADING_STATUS.Loaded)
            {
                levelsLoadedCount++;
            }
        }

        // Example: with three names, the finish starts only on a frame where all three read Loaded
        // and LevelIsLoading is set; otherwise the walk repeats next frame.
        if (levelsLoadedCount == ScenesToLoad.Length && m_gameManager.LevelIsLoading)
        {
            StartCoroutine( _FinishLoadingAfterTime( finishWaitTime ) );
        }
    }


    /// <summary>
    /// Runs once every entry is Loaded. After the wait it clears the GameManager loading flag and
    /// stops the per-frame _LoadInit calls.
    /// </summary>
    IEnumerator _FinishLoadingAfterTime( float timeToWait )
    {
        // Set up level order.
        Debug.Log("All Levels Loaded!");

        // Just to make sure things are in order before
        // dropping the loading splash screen.
        yield return new WaitForSeconds(timeToWait);
        m_gameManager.LevelIsLoading = false;
        m_sceneInitializing = false;
    }


    /// <summary>
    /// Loads one entry. In Fresh mode, entry 0 goes through a synchronous Single-mode load and is
    /// marked Loaded one frame later, without its visibility or active flags being applied. Every
    /// other load is additive and asynchronous and is polled once per frame until done; then root
    /// visibility and, if flagged, the active scene are set.
    /// </summary>
    private IEnumerator _LoadLevel( int sceneToLoad  )
    {

        if ( LoadingMethod == LOAD_TYPE.Fresh && sceneToLoad == 0 )
        {
            SceneManager.LoadScene( ScenesToLoad[ sceneToLoad ], LoadSceneMode.Single );
            yield return null;
            CurrentLevelLoadingStatus[sceneToLoad] = LEVEL_LOADING_STATUS.Loaded;
        }
        else
        {
            AsyncOperation loadingStatus = SceneManager.LoadSceneAsync( ScenesToLoad[ sceneToLoad ], LoadSceneMode.Additive );
            while (!loadingStatus.isDone)
            {
                yield return null;
            }

            Debug.Log("Loading " + ScenesToLoad[ sceneToLoad ] + " complete.");

            CurrentLevelLoadingStatus[sceneToLoad] = LEVEL_LOADING_STATUS.Loaded;

            
            // GetRootGameObjects needs a loaded scene, which is why this waits for isDone.
            _SetSceneEnabled( sceneToLoad, SetToVisible[ sceneToLoad ]  );

            if (IsActiveScene[sceneToLoad])
            {
                _SetSceneActive(sceneToLoad);
            }
        }
    }


    /// <summary>
    /// Makes the scene Unity's active scene and records its name on the GameManager.
    /// </summary>
    private void _SetSceneActive(int sceneNumber)
    {
        string activeName = ScenesToLoad[sceneNumber];
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(activeName));
        m_gameManager.ActiveScene = activeName;
    }


    /// <summary>
    /// Returns true if any open scene has the same name as the entry, so entries that are already
    /// open are not loaded twice.
    /// </summary>
    private bool _CheckForLoadedScene( int sceneIndexToCheckFor )
    {
        for (int sceneLoadedCount = 0; sceneLoadedCount < SceneManager.sceneCount; sceneLoadedCount++)
        {
            Scene mysceneLoaded = SceneManager.GetSceneAt(sceneLoadedCount);
            if (mysceneLoaded.name == ScenesToLoad[sceneIndexToCheckFor])
            {
                Debug.Log("Scene Allready Loaded: " + mysceneLoaded.name + " = " + ScenesToLoad[sceneIndexToCheckFor]);
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Finds the first entry named sceneName, sets the visibility of its root objects and, if
    /// asked, makes it active. An unknown name only logs an error.
    /// </summary>
    public void SetSceneEnabled(string sceneName, bool setSceneActive, bool setRootGOsActive)
    {
        bool foundScene = false;
        for (int i = 0; i < ScenesToLoad.Length; i++)
        {
            if(ScenesToLoad[i] == sceneName )
            {
                _SetSceneEnabled( i, setRootGOsActive );

                if (setSceneActive)
                {
                    _SetSceneActive(i);
                }
                foundScene = true;
                break;
            }
        }

        if ( !foundScene )
        {
            Debug.LogError("Trying to Set " + sceneName + " activity but scene is not in list in scene string array");
        }
    }


    /// <summary>
    /// Shows or hides a scene by toggling each of its root GameObjects. Nothing happens when the
    /// cached state already equals enabled.
    /// </summary>
    private void _SetSceneEnabled( int sceneToShow, bool enabled )
    {
        if (m_sceneEnabledState[sceneToShow] == enabled)
        {
            return;
        }

        Scene myScene = SceneManager.GetSceneByName( ScenesToLoad[sceneToShow] );
        GameObject[] rootGameObjects = myScene.GetRootGameObjects();

        for (int i = 0; i < myScene.rootCount; i++)
        {
            rootGameObjects[i].SetActive( enabled );
        }

        m_sceneEnabledState[sceneToShow] = enabled;
    }
}
