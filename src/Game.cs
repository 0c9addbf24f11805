/*
 * Runs one level session at a time. Static wrappers find the component on "_GAME_" and forward to
 * instance methods that load a level prefab, start it, and drive respawning, pausing and
 * finishing. Loading goes DoLoadLevel, then LoadLevelCO (unload, asynchronous load, placement,
 * spawn point), then DoStartLevel. Respawning goes DoRespawn, then DoRespawnInstant, then
 * DoContinueRespawn, which a user interface can hold back. The ball's first move and LevelEnd
 * entry arrive as events and set Playing and Finished. Every state change passes through
 * SetGameState, which keeps the prior state for unpausing and for labelling respawns.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour
{
    public delegate void GameEventHandler();
    public static event GameEventHandler GameStartEvent;
    public static event GameEventHandler GameWillFinishEvent;
    public static event GameEventHandler GameFinishEvent;
    public static event GameEventHandler GameStateChangedEvent;
    public static event GameEventHandler WillDieEvent;
    public static event GameEventHandler WillRespawnEvent;

    public delegate void CheckpointEventHandler(int checkPointNumber);
    public static event CheckpointEventHandler CheckpointActivatedEvent;

    /// <summary>
    /// Cached by GetInstance; it stays null until a call finds a Game on "_GAME_".
    /// </summary>
    static Game instance;
    static GameObject parentObject;

    public static GameState gameState = GameState.NoGame;
    public static GameState gameStatePrevious = GameState.NoGame;

    /// <summary>
    /// Requests serviced in LateUpdate: unloadResources on the next LateUpdate,
    /// unloadResourcesLater once the frame counter passes 300.
    /// </summary>
    static bool unloadResources = false;
    static bool unloadResourcesLater = false;
    static int unloadResourcesFrameCounter = 0;
    
    /// <summary>
    /// DoUnloadLevel resets these to -1, empty and Unknown; LoadLevelCO sets the number and takes
    /// the name from the loaded asset.
    /// </summary>
    public static int currentLevelNumber = -1;
    public static string currentLevelName = string.Empty;
    public static GameMode currentGameMode = GameMode.Unknown;

    GameTimeKeeper gameTimeKeeper;

    [HideInInspector]
    bool levelLoading = false;
    /// <summary>
    /// These guard the timer. It starts on the first ball move and stops on the first finish, and
    /// pause or unpause touches it only between those two events; a full restart or an unload
    /// clears both flags.
    /// </summary>
    bool gameStarted = false;
    bool gameFinished = false;

    GameObject levelCurrent = null;
    GameObject levelCurrentStart = null;
    GameObject levelCurrentFinish = null;

    BallBehaviour ball;
    BallGiro ballGiro;
    OrbitCamera orbitCamera;

    public static Game GetInstance()
    {
        if (!instance)
        {
            parentObject = GameObject.Find("_GAME_");

            if (parentObject != null)
            {
                instance = parentObject.GetComponent<Game>(); // We don't care if null
            }
        }
        return instance;
    }

    public static void FireGameStartEvent()
    {
        if (GameStartEvent != null)
            GameStartEvent();
    }

    public static void FireGameWillFinishEvent()
    {
        if (GameWillFinishEvent != null)
            GameWillFinishEvent();
    }

    public static void FireGameFinishEvent()
    {
        if (GameFinishEvent != null)
            GameFinishEvent();
    }

    public static void FireGameStateChangedEvent()
    {
        if (GameStateChangedEvent != null)
            GameStateChangedEvent();
    }

    public static void FireWillDieEvent()
    {
        if (WillDieEvent != null)
            WillDieEvent();
    }

    public static void FireWillRespawnEvent()
    {
        if (WillRespawnEvent != null)
            WillRespawnEvent();
    }

    public static void FireCheckpointActivatedEvent(int checkPointNumber)
    {
        if (CheckpointActivatedEvent != null)
            CheckpointActivatedEvent(checkPointNumber);
    }

    /// <summary>
    /// Every state change goes through here, so gameStatePrevious is always the state just
    /// replaced.
    /// </summary>
    public static void SetGameState(GameState state)
    {
        gameStatePrevious = gameState;
        gameState = state;
        FireGameStateChangedEvent();
    }

    /// <summary>
    /// Returns 0 when there is no Game or when Start has not yet cached the time keeper.
    /// </summary>
    public static float levelTime
    {
        get
        {
            if (GetInstance() != null)
            {
                if (instance.gameTimeKeeper) // Just in case game is in a bad state ...
                {
                    return instance.gameTimeKeeper.GetTimer(2);
                }
                else
                {
                    return 0f;
                }
            }
            else
            {
                return 0f;
            }
        }
    }

    public static void LoadLevel(int levelNumber)
    {
        if (GetInstance() != null)
        {
            string prefabRoot = "LevelPrefabs";
            // Level 7 gives "LevelPrefabs/Level.07/Level.07"; PadLeft only adds zeros, so 123
            // stays "Level.123".
            string levelName = "Level." + levelNumber.ToString().PadLeft(2, '0');
            string combinedPath = prefabRoot + "/" + levelName + "/" + levelName;
            
            instance.DoLoadLevel(combinedPath, levelNumber);
        }
    }

    public static void LoadLevel(string prefabPath, int levelNumber)
    {
        if (GetInstance() != null)
        {
            instance.DoLoadLevel(prefabPath, levelNumber);
        }
    }

    public static void UnloadLevel()
    {
        if (GetInstance() != null)
        {
            instance.DoUnloadLevel();
        }
    }

    public static void ResetLevel()
    {
        if (GetInstance() != null)
        {
            instance.DoResetLevel();
        }
    }

    public static bool IsLevelLoading()
    {
        if (GetInstance() != null)
        {
            return instance.levelLoading;
        }
        else
        {
            return false;
        }
    }

    public static void Respawn(bool restart = false, float delay = 0)
    {
        if (GetInstance() != null)
        {
            instance.DoRespawn(restart, delay);
        }
    }

    public static void CancelRespawn()
    {
        if (GetInstance() != null)
        {
            instance.DoCancelRespawn();
        }
    }

    public static void ContinueRespawn()
    {
        if (GetInstance() != null)
        {
            instance.DoContinueRespawn();
        }
    }

    public static void Pause()
    {
        if (GetInstance() != null)
        {
            instance.DoPause(); // GameState.Paused is default
        }
    }

    public static void Unpause(bool restorePreviousState = true)
    {
        if (GetInstance() != null)
        {
            instance.DoUnpause(restorePreviousState);
        }
    }

    /// <summary>
    /// These properties use instance directly, so GetInstance must already have found a Game and
    /// its Start must have cached the ball.
    /// </summary>
    public static bool touchActive
    {
        get
        {
            return instance.ball.processTouch;
        }
        set
        {
            instance.ball.processTouch = value;
        }
    }

    public static bool dying
    {
        get
        {
            return instance.ball.dying;
        }
        set
        {
            instance.ball.dying = value;
        }
    }

    public static bool ballActive
    {
        get
        {
            return instance.ball.isActive;
        }
    }

    public static bool ballAirborne
    {
        get
        {
            return instance.ball.isAirborne;
        }
    }

    public static void StopBall()
    {
        if (GetInstance() != null)
        {
            instance.ball.StopMovement();
        }
    }

    public static void UnloadResources()
    {
        unloadResources = true;
    }

    public static void UnloadResourcesLater()
    {
        // A repeated call while a request is pending does not restart the count.
        if (unloadResourcesLater)
            return; // Already on the task ...

        unloadResourcesLater = true;
        unloadResourcesFrameCounter = 0;
    }

    // Non-static below ...

    void Awake()
    {
        Application.targetFrameRate = Globals.targetFramerate;
        // With vSyncCount at 0, targetFrameRate takes effect; with vSync on, Unity paces frames to
        // the display instead.
        QualitySettings.vSyncCount = 0;
    }

    void Start()
    {
        gameTimeKeeper = GameTimeKeeper.GetInstance();
        ball = BallBehaviour.GetInstance();
        ballGiro = BallGiro.GetInstance();
        orbitCamera = OrbitCamera.GetInstance();

        // Static events keep these handlers after this object is destroyed, which is why OnDestroy
        // removes the same three.
        BallBehaviour.BallWillDieEvent += OnBallWillDie;
        BallBehaviour.BallFirstMoveEvent += OnGameStart;
        LevelEnd.LevelEndEnterEvent += OnGameFinish;

        if (!Economy.hasInstance) // HACK Faster game start for debug ... Normal flow should start this, after loading level
        {
            Invoke("StartGameForDebug", 0.2f); // Give time for loading asynchronous level assets
        }
    }

    void StartGameForDebug()
    {
        Debug.Log("Starting game for debug ... ");
        DoStartLevel();
        DoRespawn();
    }

    void OnDestroy()
    {
        BallBehaviour.BallWillDieEvent -= OnBallWillDie;
        BallBehaviour.BallFirstMoveEvent -= OnGameStart;
        LevelEnd.LevelEndEnterEvent -= OnGameFinish;
    }

    void LateUpdate()
    {
        if (unloadResourcesLater)
        {
            // The count is in frames, so the delay in seconds depends on the frame rate; the
            // unload starts on the 301st LateUpdate.
            unloadResourcesFrameCounter++;

            if (unloadResourcesFrameCounter > 300)
            {
                StartCoroutine(UnloadResourcesCo());
                unloadResourcesLater = false;
                // Clearing unloadResources here as well folds any immediate request from the same
                // frame into this one unload.
                unloadResources = false;
            }
        }

        if (unloadResources)
        {
            StartCoroutine(UnloadResourcesCo());
            unloadResources = false; // Only do it once per notification (Needs used delayed)
        }
    }

    IEnumerator UnloadResourcesCo()
    {
        // Waits until the current frame has finished rendering, then frees assets nothing
        // references any more.
        yield return new WaitForEndOfFrame();

        Resources.UnloadUnusedAssets();
    }

    void DoResetLevel() // Use when player dies, or when Ball die volume is hit, etc. We restart stuff, but the levels (and personal records, etc)
    {
        // The world reset listeners run before the after-reset listeners, and only then is the
        // spawn point moved back to the level start.
        EventManager.WorldReset();
        EventManager.AfterWorldReset();
        SetSpawnPointToLevelStart();
    }

    void DoUnloadLevel() // Use when exiting game mode
    {
        // With no level loaded this does nothing, which covers the unload LoadLevelCO makes before
        // the first load.
        if (levelCurrent == null)
            return;

        ball.StopMovement();
        ball.SetToNeutralPosition();
        ballGiro.Hide();
        orbitCamera.Enable(false);
        gameTimeKeeper.ResetTimer();
        Destroy(levelCurrent); // DOC Resources are kept in Resources, for faster loading. Gameobjects are destroyed ...
        // When called from LoadLevelCO after an earlier level, this replaces LevelLoading, so the
        // state reads NoGame while the new prefab loads.
        SetGameState(GameState.NoGame);
        currentLevelNumber = -1;
        currentLevelName = string.Empty;
        currentGameMode = GameMode.Unknown;
        levelCurrent = null;
        gameStarted = false;
        gameFinished = false;
    }

    void DoLoadLevel(string prefabPath, int levelNumber = 0)
    {
        levelLoading = true;
        SetGameState(GameState.LevelLoading);
        StartCoroutine(LoadLevelCO(prefabPath, levelNumber));
    }

    void DoStartLevel()
    {
        if (levelCurrent == null) // HACK Faster game start for Debug ... Normal flow should create the Level before starting it!
        {
            Debug.Log("Game -> DoStartLevel : levelCurrent = null, looking for current level ...");
            // Find matches only an object named exactly "LEVEL".
            levelCurrent = GameObject.Find("LEVEL");
            levelCurrentStart = GetStartObject(levelCurrent);
            levelCurrentFinish = GetFinishObject(levelCurrent);
        }

        // With no level found, the state is left as it was and LevelReady is not set.
        if (levelCurrent == null)
        {
            return;
        }

        LevelController lc = levelCurrent.GetComponent<LevelController>();

        if (lc == null)
        {
            Debug.Log("Game -> DoStartLevel : levelController = null, creating LevelController component ...");
            lc = levelCurrent.AddComponent<LevelController>();
        }

        lc.StartLevel();
        SetGameState(GameState.LevelReady);
    }

    IEnumerator LoadLevelCO(string prefabPath, int levelNumber = 0)
    {
        yield return null; // Wait a frame to make sure level preview images got cleared

        DoUnloadLevel();
        ResourceRequest request = Resources.LoadAsync(prefabPath);

        // Yielding the request resumes the coroutine once the asynchronous load finishes; asset is
        // null when nothing exists at the path.
        yield return request;

        if (request.asset != null)
        {
            currentLevelNumber = levelNumber;
            currentLevelName = request.asset.name;
            levelCurrent = Instantiate(request.asset as GameObject);
            levelCurrent.name = "LEVEL " + currentLevelName;
            levelCurrentStart = GetStartObject(levelCurrent);
            levelCurrentFinish = GetFinishObject(levelCurrent);

            if (levelCurrentStart != null && levelCurrentFinish != null)
            {
                // For example, a start at (0,0,0) and a finish at (10,0,20) place the level at
                // (-5,0,-10).
                levelCurrent.transform.position = (levelCurrentStart.transform.position - levelCurrentFinish.transform.position) / 2f;
            }

            SetSpawnPointToLevelStart();
        }
        else
        {
            Debug.Log("ERROR : level " + levelNumber + " prefab not found at path: " + prefabPath);
        }

        yield return null; // Wait a frame to make sure level assets got loaded asynchronously

        // This also runs after a failed load, with levelCurrent null, and levelLoading is cleared
        // either way.
        DoStartLevel();
        orbitCamera.Enable(true);
        levelLoading = false;
    }

    void DoRespawn(bool restart = false, float delay = 0)
    {
        // WillSpawn is set first, so gameStatePrevious keeps the state the respawn began from,
        // which DoRespawnInstant reads.
        SetGameState(GameState.WillSpawn);

        // Only an exact zero respawns within this call; any other delay goes through the
        // coroutine.
        if (delay == 0f)
        {
            DoRespawnInstant(restart);
        }
        else
        {
            StartCoroutine(DoRespawnDelayed(restart, delay));
        }
    }

    IEnumerator DoRespawnDelayed(bool restart = false, float delay = 0)
    {
        if (restart)
        {
            // A restart resets the timer at once, before the wait.
            gameTimeKeeper.ResetTimer();
        }

        // The wait runs in scaled time, so while timeScale is 0 from a pause it does not advance.
        yield return new WaitForSeconds(delay);

        // Any state change during the wait, such as a pause or an unload, drops this respawn.
        if (gameState == GameState.WillSpawn)
        {
            DoRespawnInstant(restart);
        }
    }

    void DoRespawnInstant(bool restart = false)
    {
        bool fullRestart = restart;

        if (!fullRestart)
        {
            if (SpawnPoint.isLevelStart) // If registered checkpoint was level start ...
            {
                fullRestart = true;
            }
        }

        if (fullRestart)
        {
            gameStarted = false;
            gameFinished = false;
            gameTimeKeeper.ResetTimer();
            // DoResetLevel below sets the spawn point again, after the world reset events have
            // run.
            SetSpawnPointToLevelStart();
            DoResetLevel();
        }

        // For example, from LevelReady or NoGame the state becomes SpawningForStart; from Playing
        // with a restart or a level-start checkpoint it becomes SpawningForRestart; from Playing
        // otherwise it becomes SpawningForReset.
        if (gameStatePrevious == GameState.LevelReady || gameStatePrevious == GameState.NoGame)
        {
            SetGameState(GameState.SpawningForStart);
        }
        else if (fullRestart)
        {
            SetGameState(GameState.SpawningForRestart);
        }
        else
        {
            SetGameState(GameState.SpawningForReset);
        }

        orbitCamera.CustomBehaviourWatchSpawnPoint();
        ballGiro.Hide();
        Game.FireWillRespawnEvent();

        // A WillRespawnEvent handler that calls CancelRespawn sets CanceledSpawn before this
        // check; when a UserInterface exists, ContinueRespawn must be called from outside.
        if (UserInterface.GetInstance() == null && gameState != GameState.CanceledSpawn) // Not in developer room
        {
            DoContinueRespawn();
        }
    }

    void DoCancelRespawn()
    {
        // Pausing with CanceledSpawn pushes the Spawning state set by DoRespawnInstant into
        // gameStatePrevious.
        DoPause(GameState.CanceledSpawn);
    }

    void DoContinueRespawn()
    {
        if (gameState == GameState.CanceledSpawn)
        {
            // Unpausing restores that Spawning state, which the check below depends on.
            DoUnpause();
        }

        // The delay returned by Appear is passed on to the ball reset.
        float delay = ballGiro.Appear();
        ball.Reset(delay);
        orbitCamera.CustomBehaviourEndAll();

        if (gameState == GameState.SpawningForStart || gameState == GameState.SpawningForRestart)
        {
            SetGameState(GameState.ReadyToStart);
        }
        else
        {
            SetGameState(GameState.ReadyToContinue); // Includes gameStatePreviou == GameState.CanceledSpawn
        }
    }

    void DoPause(GameState pauseState = GameState.Paused)
    {
        Time.timeScale = 0f;
        // Keeps the physics step proportional to timeScale: 0 while paused, the default when running.
        Time.fixedDeltaTime = Time.timeScale * Globals.fixedFrameTime; // default, by TimeScale 1f

        // The timer runs only between the first ball move and the finish, so it is stopped only in
        // that span.
        if (gameStarted  & !gameFinished)
        {
            gameTimeKeeper.StopTimer();
        }

        EventManager.GameFreeze();
        SetGameState(pauseState);
    }

    void DoUnpause(bool restorePreviousState = true)
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * Globals.fixedFrameTime; // default, by TimeScale 1f

        if (gameStarted  & !gameFinished)
        {
            gameTimeKeeper.StartTimer();
        }

        EventManager.GameUnfreeze();

        // For example, Playing, then Pause gives Paused, then Unpause gives Playing again; with
        // false the state stays on the pause state.
        if (restorePreviousState)
        {
            SetGameState(gameStatePrevious);
        }
    }

    void OnBallWillDie()
    {
        FireWillDieEvent();

        if (!Economy.hasInstance) // HACK Faster game start for debug ... Normal flow should execute these commands by game flow instructions after player screen interaction
        {
            DoRespawn(); // Last invocations of DoRespawn - is not a menu - could be part of level demo, etc
        }
    }
        
    void OnGameStart()
    {
        // Every first move sets Playing, but only the first since the last full restart or unload
        // starts the timer and raises GameStartEvent.
        if (!gameStarted)
        {
            gameStarted = true;
            gameTimeKeeper.StartTimer();
            Game.FireGameStartEvent();
        }

        SetGameState(GameState.Playing);
    }

    void OnGameFinish(GameObject levelEnd) // We don't need this message to broadcast messages per LevelEnd, unless we start having many per level ...
    {
        // Only the first finish since a full restart or unload stops the timer and raises
        // GameWillFinishEvent; the state becomes Finished every time.
        if (!gameFinished)
        {
            gameFinished = true;
            gameTimeKeeper.StopTimer();
            Game.FireGameWillFinishEvent();
        }

        SetGameState(GameState.Finished);
    }

    GameObject GetStartObject(GameObject level)
    {
        if (level == null)
            return null;

        // FindChild searches direct children only, and "Level Start" is preferred over "Level
        // Start Old".
        Transform startTransform = level.transform.FindChild("Level Start");
        if (startTransform == null)
            startTransform = level.transform.FindChild("Level Start Old");

        if (startTransform != null)
            return startTransform.gameObject;

        return null;
    }

    GameObject GetFinishObject(GameObject level)
    {
        if (level == null)
            return null;

        Transform finishTransform = level.transform.FindChild("Level Finish");

        if (finishTransform != null)
            return finishTransform.gameObject;

        return null;
    }

    void SetSpawnPointToLevelStart()
    {
        if (levelCurrentStart == null)
        {
            SpawnPoint.SetPosition(Vector3.zero); // Hack-ish
            SpawnPoint.SetRotation(Quaternion.identity);
        }
        else
        {
            SpawnPoint.SetPosition(levelCurrentStart.transform.TransformPoint(Vector3.up * 0.5415f)); // 0.5415f Old models and prefabs, that don't have "Level Start" adjusted to right height ...!
            // Older start objects are raised 0.75 instead, replacing the position just set;
            // TransformPoint applies the start object's scale, so at scale 2 this becomes 1.5
            // world units.
            if (levelCurrentStart.name == "Level Start Old")
            {
                SpawnPoint.SetPosition(levelCurrentStart.transform.TransformPoint(Vector3.up * 0.75f));
            }
            SpawnPoint.SetRotation(levelCurrentStart.transform.rotation);
        }
    }
}
