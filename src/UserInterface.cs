/*
 * Acts as the scene's single UI controller. A static accessor finds it on the object named "UI",
 * Start subscribes its handlers to Game and Economy events, and OnDestroy removes them. Menu taps
 * open modal dialogs kept on a stack, and one shared outside-click closer is moved to sit just
 * beneath the topmost dialog. StartLevelCO and ExitCo are coroutines that fade a black overlay to
 * opaque, swap menu and in-game widgets, load or unload the level and fade back. ExitCo queues
 * point and arena-unlock animations from snapshots taken at level start. Purchases, ads and
 * respawns toggle the static touchActive flag, which also switches the EventSystem, so input is
 * blocked while they run.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UserInterface : MonoBehaviour {
  /// <summary>
  /// Cached component that GetInstance looks up lazily. A destroyed Unity object compares as false,
  /// so a new lookup happens once the cached one is gone.
  /// </summary>
  private static UserInterface instance;
  private static GameObject parentObject;
  /// <summary>
  /// Backing field for touchActive. It starts true, so input works until something turns it off.
  /// </summary>
  private static bool m_touchActive = true;
  /// <summary>
  /// Set through TouchCatch and cleared by FinishRespawn once a respawn goes ahead.
  /// </summary>
  public static bool touchCatched;

  public new Camera camera;
  public EventSystem eventSystem;
  public ScrollLevels scrollLevels;
  /// <summary>
  /// Stack of open modal dialogs with the topmost last. It is created in Start, so Update,
  /// OpenModalDialog and CloseModalDialog rely on Start having run.
  /// </summary>
  List<GenericDialog> currentModalDialogs;

  public Image topLine;
  public Image background;
  public Image blackScreen;
  public Image loadingImage;
  public Image dialogsTouchCatcher;

  public Button outsideCloserDialogs;
  public Button outsideCloserInGame;

  public Button buttonSound;
  public Button buttonMusic;
  public Button buttonMenu;
  public Button buttonPause;
  public Button buttonReset;
  public Button buttonShop;
  public Button buttonRestorePurchases;
  public ButtonNotifications buttonNotifications;
  public DialogNotifications dialogNotifications;
  public Button buttonHelp;
  public DialogHelp dialogHelp;

  public DisplayAllWildcards displayAllWildcards;
  public DisplayAllLives displayAllLives;
  public DisplayAllPoints displayAllPoints;
  public DisplayGameBestTime displayGameBestTime;
  public DisplayGameTime displayGameTime;
  public DisplayGamePoints displayGamePoints;
  public DisplayWildcardGame displayWildcardGame;

  public DialogPause dialogPause;
  public DialogNoLives dialogNoLives;
  public DialogNoLivesWildcard dialogNoLivesWildcard;
  public DialogLowLives dialogLowLives;

  public BubbleWildcards bubbleWildcards;
  public BubbleLives bubbleLives;
  public BubblePoints bubblePoints;
  public DialogLockedArena dialogLockedArena;
  public DialogLockedLevel dialogLockedLevel;
  public DialogPlayPoints dialogPlayPoints;
  public DialogPlayRecord dialogPlayRecord;
  public GenericDialog dialogNoWildcards;
  public GenericDialog dialogGameAlreadyWildcard;
  public DialogPlayWildcardActivate dialogPlayWildcardActivate;
  public DialogFinish dialogFinish;
  public DialogFinish5Points dialogFinish5Points;
  public DialogShop dialogShop;
  public DialogDataUpdated dialogDataUpdated;
  public DialogWildcardAwarded dialogWildcardAwarded;

  public Text labelCheckpoint;

  /// <summary>
  /// Counts entries into ReadyToStart since StartLevelCO last reset it to zero.
  /// </summary>
  private int gameStartsCount;
  /// <summary>
  /// Reset to zero by StartLevelCO and incremented by each OnRestartGame.
  /// </summary>
  private int levelRestartCount;

  /// <summary>
  /// True from DoPurchaseRestore until DoAfterPurchase. While it is set, OnPurchaseFinished returns
  /// early, so only OnRestorePurchaseFinished ends the restore.
  /// </summary>
  bool restoringPurchases;
  /// <summary>
  /// Product being bought. PurchaseFinishAnimations closes the top dialog only when this is Unlock,
  /// and DoAfterPurchase resets it to None.
  /// </summary>
  IAPManager.ProductType purchaseProductType;
  /// <summary>
  /// Current overlay tween. It is killed before any new fade so that two tweens never drive the
  /// overlay alpha at once.
  /// </summary>
  Tweener tweenFadeBlackScreen;
  /// <summary>
  /// Makes the low-lives dialog appear once per low-lives spell. ExitCo sets it, and OnLivesChanged
  /// clears it when lives rise above the threshold again.
  /// </summary>
  bool shownLowLivesDialog;

  /// <summary>
  /// True while the MenuAnimations coroutine runs. ExitCo and PurchaseFinishAnimations poll it to
  /// wait until the animations end.
  /// </summary>
  public bool isAnimating;

  /// <summary>
  /// Economy.totalPoints captured by StartLevelCO. ExitCo compares it with the new total to decide
  /// whether to animate points and newly unlocked arenas.
  /// </summary>
  [HideInInspector]
  public int onLevelStartTotalPoints;

  /// <summary>
  /// Copy of the level's data taken when the level is entered. ExitCo reads its points and record,
  /// and it stays null for non-normal modes.
  /// </summary>
  [HideInInspector]
  public Economy.LevelData levelDataOnGameStart;
  /// <summary>
  /// Also copied at entry, and replaced on each restart by OnRestartGame.
  /// </summary>
  [HideInInspector]
  public Economy.LevelData levelDataOnLevelStart;

  /// <summary>
  /// Set to null by StartLevelCO at every level start.
  /// </summary>
  [HideInInspector]
  public Economy.TutorialLevelData tutorialDataOnGameStart;
  [HideInInspector]
  public Economy.TutorialLevelData tutorialDataOnLevelStart;

  /// <summary>
  /// Arena indexes queued for the unlock animation. ResetMenuAnimationsData rebuilds it as a new
  /// list, and ExitCo or PurchaseFinishAnimations fill it.
  /// </summary>
  [HideInInspector]
  public List<int> animateUnlockArenas;
  /// <summary>
  /// Level whose points should animate in the menu, with zero meaning none. DoMenuAnimations does
  /// nothing when this is zero and no arenas are queued.
  /// </summary>
  [HideInInspector]
  public int animatePointsLevelNumber;
  [HideInInspector]
  public int animatePointsFrom;
  [HideInInspector]
  public int animatePointsTo;

  /// <summary>
  /// Looping scale pulse built by StartHighlighting. A non-null value means highlighting is active,
  /// which OnApplicationPause uses to decide whether to stop or restart the level highlight.
  /// </summary>
  Sequence highlightSequence;
  RectTransform highlightRect;

  /// <summary>
  /// Searches for the UI object by name only when no live instance is cached. Returns null if no
  /// such object exists or it has no UserInterface component.
  /// </summary>
  public static UserInterface GetInstance() {
    if (!instance) {
      parentObject = GameObject.Find("UI"); 
      if (parentObject != null) {
        instance = parentObject.GetComponent<UserInterface>();
      }
    }

    return instance;
  }

  /// <summary>
  /// Setting this also enables or disables the EventSystem, so false blocks all UI input. The value
  /// is stored even before an instance exists, but the EventSystem is only touched once one does.
  /// </summary>
  public static bool touchActive {
    get { return m_touchActive; }
    set {
      m_touchActive = value;
      if (instance) {
        instance.eventSystem.enabled = value;
      }
    }
  }

  /// <summary>
  /// Every handler subscribed here is removed again in OnDestroy, so the static events stop calling
  /// this component once it is destroyed.
  /// </summary>
  void Start() {
    currentModalDialogs = new List<GenericDialog>();

    Game.WillDieEvent += OnWillDie;
    Game.WillRespawnEvent += OnWillRespawn;
    Game.GameWillFinishEvent += OnGameWillFinish;
    Game.GameFinishEvent += OnGameFinish;
    Game.GameStateChangedEvent += OnGameStateChanged;

    Economy.FinishedWatchingAdEvent += OnAdFinished;
    Economy.FinishedWatchingRewardedAdEvent += OnRewardedAdFinished;
    Economy.RestorePurchasesFinishedEvent += OnRestorePurchaseFinished;
    Economy.PurchaseFinishedEvent += OnPurchaseFinished;

    Economy.LivesChangedEvent += OnLivesChanged;
    Game.CheckpointActivatedEvent += OnCheckpointActivated;
  }

  void OnDestroy() {
    Game.WillDieEvent -= OnWillDie;
    Game.WillRespawnEvent -= OnWillRespawn;
    Game.GameWillFinishEvent -= OnGameWillFinish;
    Game.GameFinishEvent -= OnGameFinish;
    Game.GameStateChangedEvent -= OnGameStateChanged;

    Economy.FinishedWatchingAdEvent -= OnAdFinished;
    Economy.FinishedWatchingRewardedAdEvent -= OnRewardedAdFinished;
    Economy.RestorePurchasesFinishedEvent -= OnRestorePurchaseFinished;
    Economy.PurchaseFinishedEvent -= OnPurchaseFinished;

    Economy.LivesChangedEvent -= OnLivesChanged;
    Game.CheckpointActivatedEvent -= OnCheckpointActivated;
  }

  /// <summary>
  /// Back key handling. In the menu it closes the top modal dialog, or quits when none is open. In
  /// game it pauses from the playing or ready states and resumes by closing the pause dialog. Other
  /// app states, such as loading, ignore the key.
  /// </summary>
  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      if (Globals.appState == AppState.menu) {
        if (currentModalDialogs.Count > 0) {
          CloseModalDialog();
        } else {
          Application.Quit();
        }
      } else if (Globals.appState == AppState.game) {
        if (Game.gameState == GameState.Playing ||
            Game.gameState == GameState.ReadyToStart ||
            Game.gameState == GameState.ReadyToContinue) {
          OnButtonPause();
        } else if (Game.gameState == GameState.Paused) {
          dialogPause.CloseDialog();
        }
      }
    }
  }

  /// <summary>
  /// Shows the menu widgets, hides the in-game displays, refreshes the sound and music icons and
  /// turns economy sync on. It then scrolls to the arena of the level ScrollLevels reports for
  /// highlighting; -1 in either output means there is none.
  /// </summary>
  public void Init() {
    displayAllPoints.gameObject.SetActive(true);
    displayAllLives.gameObject.SetActive(true);
    displayAllWildcards.gameObject.SetActive(true);
    buttonShop.gameObject.SetActive(true);
    buttonRestorePurchases.gameObject.SetActive(true);
    displayGameTime.Hide();
    displayGameBestTime.Hide();
    displayGamePoints.Hide();
    buttonHelp.gameObject.SetActive(true);
    buttonSound.gameObject.SetActive(true);
    buttonMusic.gameObject.SetActive(true);
    UpdateImageButtonMusic(buttonMusic);
    UpdateImageButtonSound(buttonSound);
    SyncDisplays();

    int celebrateLevelArena;
    int celebrateLevelLevel;
    scrollLevels.GetHighlightLevel(out celebrateLevelArena, out celebrateLevelLevel);
    if (celebrateLevelArena != -1 && celebrateLevelLevel != -1) {
      scrollLevels.scrollController.ScrollHorizontalToChild(scrollLevels.arenas[celebrateLevelArena].rectTransform);
    }
  }

  /// <summary>
  /// Shows at most one reward dialog for updated game data. When that dialog does not open, it
  /// starts the next-level highlight and may open the help dialog on first run. Notifications are
  /// refreshed in both cases.
  /// </summary>
  public void DoAfterLoadingFinished() {
    bool foundModalDialog = false;
    if (Economy.gameDataUpdated) {
      if (Economy.totalBonusPoints > 0) {
        foundModalDialog = true;
        OpenModalDialog(dialogDataUpdated);
      } else {
        // update settings even if we don't show a reward dialog
        Economy.ApplyNewSettings();
        Economy.Save();
      }
    }

    // The help dialog is skipped when the data dialog opened, so two modal dialogs are not stacked
    // on launch.
    if (!foundModalDialog) {
      scrollLevels.StartHighlightNextLevel();

      // maybe we have to show the Help  dialog
      if (!DialogHelp.WasViewed()) {
        // be nice, show this first time help
        OpenModalDialog(dialogHelp);
      }
    }

    Economy.RefreshActiveNotifications();
    buttonNotifications.RefreshBadge();
  }

  /// <summary>
  /// Increments the start counter each time the game enters ReadyToStart.
  /// </summary>
  public void OnGameStateChanged() {
    if (Game.gameState == GameState.ReadyToStart) {
      ++gameStartsCount;
    }
  }

  /// <summary>
  /// Blocks input and fades to black over 0.5 s. It passes the same 0.5 s to Respawn, so the fade
  /// and the respawn delay match.
  /// </summary>
  public void OnWillDie() {
    touchActive = false;
    FadeBlackScreen(1f, 0.5f);
    Game.Respawn(false, 0.5f);
  }

  /// <summary>
  /// After an interstitial ad, continues the respawn that OnWillRespawn cancelled, but only if a
  /// game is still loaded. Input and music are restored in every case.
  /// </summary>
  private void OnAdFinished() {
    if (Game.gameState != GameState.NoGame) {
      OnWillRespawn();
    }

    touchActive = true;
    Audio.StartMusic(MusicMode.unknown, 2f);
  }

  /// <summary>
  /// Restores input and restarts the music after a rewarded ad.
  /// </summary>
  private void OnRewardedAdFinished(bool succes) {
    touchActive = true;
    Audio.StartMusic(MusicMode.unknown, 2f);
  }

  /// <summary>
  /// Re-arms the once-only low-lives dialog when lives rise above the low-lives threshold.
  /// </summary>
  private void OnLivesChanged(int deltaLives) {
    if (shownLowLivesDialog && Economy.lives > EconomySettings.lowLivesAmount) {
      shownLowLivesDialog = false;
    }
  }

  /// <summary>
  /// Blocks input and shows the loading overlay before the store call. It records the product so
  /// the finish handlers know what was bought.
  /// </summary>
  public void DoPurchase(IAPManager.ProductType productType) {
    this.DoBeforePurchase();

    purchaseProductType = productType;
    Economy.PurchaseProduct(purchaseProductType);
  }

  /// <summary>
  /// Applies the same input block as DoBeforePurchase and also sets restoringPurchases, so
  /// OnPurchaseFinished ignores callbacks until the restore ends.
  /// </summary>
  public void DoPurchaseRestore() {
    SyncDisplays(false);
    touchActive = false;
    ShowLoading();
    restoringPurchases = true;

    Economy.RestorePurchases();
  }

  /// <summary>
  /// In the menu, the finish runs through PurchaseFinishAnimations so that newly unlocked arenas
  /// animate. Elsewhere it only releases the loading state. Success and failure take the same path.
  /// </summary>
  private void OnPurchaseFinished(bool succes) {
    if (restoringPurchases) {
      return;
    }

    if (Globals.appState == AppState.menu) {
      StartCoroutine(PurchaseFinishAnimations());
    } else {
      this.DoAfterPurchase();
    }
  }

  /// <summary>
  /// Restore completion follows the same menu or in-game split as a purchase, and it ends by
  /// clearing restoringPurchases.
  /// </summary>
  private void OnRestorePurchaseFinished(bool succes) {
    if (Globals.appState == AppState.menu) {
      StartCoroutine(PurchaseFinishAnimations());
    } else {
      this.DoAfterPurchase();
    }
  }

  /// <summary>
  /// Hides the overlay and closes the top dialog for an Unlock purchase. If arenas are now
  /// purchased, it queues each arena that still looks locked. It then waits for MenuAnimations,
  /// refreshes the arena looks and releases input.
  /// </summary>
  IEnumerator PurchaseFinishAnimations() {
    this.HideLoading(0.2f);

    if (purchaseProductType == IAPManager.ProductType.Unlock) {
      CloseModalDialog();
    }

    ResetMenuAnimationsData();
    if (Economy.arenasPurchased) {
      // The loop starts at index 1, so arena 0 is never queued for an unlock animation.
      for (int i = 1; i < scrollLevels.arenas.Length; ++i) {
        if (scrollLevels.arenas[i].lockedAspect) {
          animateUnlockArenas.Add(i);
        }
      }
    }

    DoMenuAnimations();
    // If DoMenuAnimations started nothing, isAnimating stays false and the wait loop exits at
    // once.
    yield return null;
    while (isAnimating) { yield return null; }
    yield return null;

    // UpdateAspect runs only after the unlock animations end. DoAfterPurchase comes after it, so
    // input stays blocked until then.
    scrollLevels.UpdateAspect();

    // do this last
    this.DoAfterPurchase();
  }

  private void DoBeforePurchase() {
    SyncDisplays(false);
    touchActive = false;
    ShowLoading();
  }

  /// <summary>
  /// Shared ending for a purchase or restore: hides the overlay, resumes economy sync, and clears
  /// the product, the restore flag and the input block.
  /// </summary>
  private void DoAfterPurchase() {
    HideLoading(0.2f);
    SyncDisplays();

    purchaseProductType = IAPManager.ProductType.None;
    restoringPurchases = false;
    touchActive = true;
  }

  /// <summary>
  /// Decides whether a respawn goes ahead. In normal modes with lives left, it may cancel the
  /// respawn to show a death or level-reset ad, and OnAdFinished continues it afterwards. With zero
  /// lives in Normal mode, it cancels and offers the no-lives dialog, or the wildcard variant when
  /// wildcards remain. Otherwise FinishRespawn continues the respawn.
  /// </summary>
  public void OnWillRespawn() {
    if (Game.currentGameMode == GameMode.Normal ||
        Game.currentGameMode == GameMode.NormalWildcard) {
      if (Economy.lives > 0) {
        if (Game.gameState == GameState.SpawningForReset) {
          // While the ad plays, the music stops and the loading image stays visible with input
          // blocked, until OnAdFinished calls OnWillRespawn again.
          if (Economy.CanShowAd(AdManager.AdLocationName.PlayerDeath)) {
            Debug.Log("Respawn Canceled - showing PlayerDeath ad");
            touchActive = false;
            loadingImage.gameObject.SetActive(true);

            if (Game.gameState != GameState.CanceledSpawn) {
              Game.CancelRespawn();
            }
            Audio.StopMusic(2f);
            Economy.ShowAd(AdManager.AdLocationName.PlayerDeath);
            return;
          }
        } else if (Game.gameState == GameState.SpawningForRestart) {
          if (Economy.CanShowAd(AdManager.AdLocationName.LevelReset)) {
            Debug.Log("Respawn Canceled - showing LevelReset ad");
            touchActive = false;
            loadingImage.gameObject.SetActive(true);

            if (Game.gameState != GameState.CanceledSpawn) {
              Game.CancelRespawn();
            }
            Audio.StopMusic(2f);
            Economy.ShowAd(AdManager.AdLocationName.LevelReset);
            return;
          }
        }
      }
    }

    // NormalWildcard mode is not covered by this check, so in that mode the respawn continues even
    // at zero lives.
    if (Economy.lives == 0 && Game.currentGameMode == GameMode.Normal) {
      Debug.Log("Respawn Canceled - showing no lives dialog");
      touchActive = true;
      loadingImage.gameObject.SetActive(false);
      // The fade back to clear goes through the delayed coroutine, so it begins a frame later and
      // reveals the level behind the dialog.
      this.FadeBlackScreenDelayed(0f, 0.3f);
      if (Game.gameState != GameState.CanceledSpawn) {
        Game.CancelRespawn();
      }

      if (Economy.wildcards > 0) {
        dialogNoLivesWildcard.FadeIn(true, 0.08f);
      } else {
        dialogNoLives.FadeIn(true, 0.08f);
      }
      return;
    }

    this.FinishRespawn();
  }

  /// <summary>
  /// Hides the loading image only when the spawn had been cancelled for an ad. It then continues
  /// the respawn, reopens input, clears the touch flag and fades the overlay out.
  /// </summary>
  public void FinishRespawn() {
    if (Game.gameState == GameState.CanceledSpawn) {
      loadingImage.gameObject.SetActive(false);
    }
    Game.ContinueRespawn();
    touchActive = true;

    if (touchCatched) {
      touchCatched = false;
    }

    FadeBlackScreenDelayed(0f, 0.3f);
  }

  private void OnGameWillFinish() {
    touchActive = false;
    SyncDisplays(false);
  }

  /// <summary>
  /// Only normal modes open the finish dialog. Input stays blocked from OnGameWillFinish while the
  /// dialog is shown.
  /// </summary>
  private void OnGameFinish() {
    if (Game.currentGameMode == GameMode.Normal ||
        Game.currentGameMode == GameMode.NormalWildcard) {
      dialogFinish.FadeIn(true, 0.08f);
    }
  }

  /// <summary>
  /// When the app goes to the background, it pauses an active normal-mode game unless the ball is
  /// dying. It logs where the user left for unknown or ad reasons and stops the menu highlight.
  /// When the app returns to the menu with no dialog open, it refreshes the badge and restarts the
  /// highlight if it had stopped.
  /// </summary>
  private void OnApplicationPause(bool paused) {
    if (paused) {
      if (Game.currentGameMode == GameMode.Normal ||
          Game.currentGameMode == GameMode.NormalWildcard) {
        if (Game.gameState == GameState.Playing ||
            Game.gameState == GameState.ReadyToContinue) {
          if (!Game.dying) {
            Game.Pause();
            dialogPause.Show();
          }
        }
      }

      // log events
      bool canLogEvent = false;
      if (Globals.appBackgroundReason == AppBackgroundReason.Unknown) {
        // sometimes when we open ads the app calls this
        canLogEvent = true;
      } else if (Globals.appBackgroundReason == AppBackgroundReason.Ad) {
        canLogEvent = true;
      }

      if (canLogEvent) {
        string placementName = string.Empty;
        if (Globals.appState == AppState.game) {
          // Example: level 7 with the ball airborne gives "level 007:on air". From the menu with
          // the lives bubble visible, the result is "menu:lives".
          placementName = "level " + Game.currentLevelNumber.ToString("000") + ":";
          if (Globals.appBackgroundReason == AppBackgroundReason.Ad) {
            placementName += "ad";
          } else if (Game.gameState == GameState.ReadyToStart) {
            placementName += "start";
          } else if (Game.gameState == GameState.Finished) {
            placementName += "finish";
          } else if (Game.ballAirborne) {
            placementName += "on air";
          } else {
            placementName += "on floor";
          }
        } else {
          placementName = "menu:";

          if (Globals.appBackgroundReason == AppBackgroundReason.Ad) {
            placementName += "ad";
          } else if (bubbleLives.alpha > 0.1f) {
            placementName += "lives";
          } else if (dialogLockedArena.alpha > 0.1f) {
            placementName += "locked arena";
          } else {
            placementName += "normal";
          }
        }

        CustomAnalytics.LogUIEvent("Quit from", placementName);
      }

      // stop highlight
      if (Globals.appState == AppState.menu &&
          currentModalDialogs.Count == 0 &&
          highlightSequence != null) {
          scrollLevels.StopHighlightNextLevel();
      }
    }

    if (!paused && Globals.appState == AppState.menu && currentModalDialogs.Count == 0) {
      buttonNotifications.RefreshBadge(0.3f);

      if (highlightSequence == null) {
        scrollLevels.StartHighlightNextLevel();
      }
    }
  }

  /// <summary>
  /// Toggles the sound before playing the click, whereas OnButtonMusic plays the click first.
  /// </summary>
  public void OnButtonSound(Button button) {
    Audio.ToggleSound();
    UpdateImageButtonSound(button);

    Audio.PlaySoundButton();
  }

  public void OnButtonMusic(Button button) {
    Audio.PlaySoundButton();
    Audio.ToggleMusic();
    UpdateImageButtonMusic(button);
  }

  /// <summary>
  /// Does nothing while Game.dying is set, the same guard OnButtonReset uses.
  /// </summary>
  public void OnButtonPause() {
    if (Game.dying) return;

    Audio.PlaySoundButton();
    Game.Pause();
    dialogPause.FadeIn(true, 0.08f);
  }

  public void OnButtonMenu() {
    Audio.PlaySoundButton();
    ExitLevel();
  }

  public void OnButtonReset() {
    if (Game.dying) return;

    Audio.PlaySoundButton();
    CustomAnalytics.LogUIEvent("Game", "Respawn");
    OnResetGame();
  }

  public void OnButtonDialogsOutsideCloser() {
    CloseModalDialog();
  }

  public void OnButtonRestorePurchases() {
    Audio.PlaySoundButton();
    CustomAnalytics.LogUIEvent("Menu", "Restore Purchases");
    this.DoPurchaseRestore();
  }

  public void OnButtonShop() {
    Audio.PlaySoundButton();
    OpenModalDialog(dialogShop);
  }

  public void OnDisplayWildcards() {
    Audio.PlaySoundButton();
    OpenModalDialog(bubbleWildcards);
  }

  public void OnDisplayLives() {
    Audio.PlaySoundButton();
    OpenModalDialog(bubbleLives);
  }

  public void OnDisplayPoints() {
    Audio.PlaySoundButton();
    OpenModalDialog(bubblePoints);
  }

  /// <summary>
  /// Sends a level tap to one dialog. It opens the locked-arena dialog when total points are below
  /// the arena's unlock cost and arenas were not bought, or the locked-level dialog when earlier
  /// levels are unfinished. Otherwise a 5-point level opens the record dialog and any other level
  /// opens the play-points dialog. Only Normal mode is handled, and non-positive level numbers only
  /// play the click.
  /// </summary>
  public void OnLevelTap(int levelNumber, GameMode gameMode) {
    Audio.PlaySoundButton();
    
    if (levelNumber <= 0) {
      return;
    }

    if (gameMode == GameMode.Normal) {
      // maybe the level is locked
      int arena = (levelNumber - 1) / 6 + 1;
      bool lockedByPoints = Economy.totalPoints < EconomySettings.GetUnlockPointsForArena(arena);
      if (Economy.arenasPurchased) {
        lockedByPoints = false;
      }
      if (lockedByPoints) {
        dialogLockedArena.arenaNumber = arena;
        OpenModalDialog(dialogLockedArena);
      } else {
        bool lockedByLevelsInOrder = false;
        // Level 1 is never locked by order. With highest finished level 3, levels up to 4 open,
        // and level 5 shows the locked-level dialog.
        if (levelNumber > 1 &&
            !Economy.arenasPurchased &&
            levelNumber > Economy.GetHighestFinishedLevel(false) + 1) {
          lockedByLevelsInOrder = true;
        }
        if (lockedByLevelsInOrder) {
          dialogLockedLevel.levelNumber = levelNumber;
          OpenModalDialog(dialogLockedLevel);
        } else {
          Economy.LevelData thisLevelData = Economy.GetLevelData(levelNumber);
          if (thisLevelData.currentPoints == 5) {
            dialogPlayRecord.levelNumber = levelNumber;
            OpenModalDialog(dialogPlayRecord);
          } else {
            dialogPlayPoints.levelNumber = levelNumber;
            OpenModalDialog(dialogPlayPoints);
          }
        }
      }
    }
  }

  public void OnButtonNotifications() {
    OpenModalDialog(dialogNotifications);
  }

  public void OnButtonHelp() {
    CustomAnalytics.LogUIEvent("Help", "Help Button");

    OpenModalDialog(dialogHelp);
  }

  /// <summary>
  /// Shows the in-game darkening button at the given alpha. With a callback, the button becomes
  /// clickable and gets the listener added. Without one, it only darkens and drops any old
  /// listeners. Listeners are added without clearing, so repeated calls with callbacks accumulate
  /// until HideInGameDarken.
  /// </summary>
  public void ShowInGameDarken(UnityEngine.Events.UnityAction call = null, float alpha = 0.5f) {
    outsideCloserInGame.gameObject.SetActive(true);
    outsideCloserInGame.image.color = Utils.SetAlpha(outsideCloserInGame.image.color, alpha);

    if (call != null) {
      outsideCloserInGame.enabled = true;
      outsideCloserInGame.onClick.AddListener(call);
    } else {
      outsideCloserInGame.enabled = false;
      outsideCloserInGame.onClick.RemoveAllListeners();
    }
  }

  public void HideInGameDarken() {
    outsideCloserInGame.enabled = false;
    outsideCloserInGame.onClick.RemoveAllListeners();
    outsideCloserInGame.gameObject.SetActive(false);
  }

  /// <summary>
  /// With false, the top displays stop following economy changes; callers pass false around
  /// purchases, level finish and level exit. SyncDisplaysOnce refreshes the displays without
  /// turning sync back on.
  /// </summary>
  public void SyncDisplays(bool state = true) {
    displayAllPoints.SetSyncWithEconomy(state);
    displayAllLives.SetSyncWithEconomy(state);
    displayAllWildcards.SetSyncWithEconomy(state);
  }

  public void SyncDisplaysOnce() {
    displayAllPoints.SyncWithEconomyOnce();
    displayAllLives.SyncWithEconomyOnce();
    displayAllWildcards.SyncWithEconomyOnce();
  }

  /// <summary>
  /// Expects the icon to be the button's first child. Nothing changes when that child has no Image.
  /// </summary>
  public void UpdateImageButtonSound(Button button) {
    Image childImage = button.transform.GetChild(0).GetComponent<Image>();

    if (childImage != null) {
      if (Audio.isEnabledSound) {
        childImage.sprite = SpriteManager.GetInstance().spriteSoundOn;
      } else {
        childImage.sprite = SpriteManager.GetInstance().spriteSoundOff;
      }
    }
  }

  public void UpdateImageButtonMusic(Button button) {
    Image childImage = button.transform.GetChild(0).GetComponent<Image>();

    if (childImage != null) {
      if (Audio.isEnabledMusic) {
        childImage.sprite = SpriteManager.GetInstance().spriteMusicOn;
      } else {
        childImage.sprite = SpriteManager.GetInstance().spriteMusicOff;
      }
    }
  }

  /// <summary>
  /// With zero duration, the alpha is set at once. Otherwise it tweens linearly from the current
  /// color. In both cases the overlay Image ends up disabled when the target alpha is 0, so a fully
  /// transparent overlay is not left enabled.
  /// </summary>
  public void FadeBlackScreen(float alpha, float duration) {
    if (duration == 0) {
      StopFadeBlackScreen();
      Color color = blackScreen.color;
      color.a = alpha;
      blackScreen.color = color;

      blackScreen.enabled = (alpha != 0);
    } else {
      StopFadeBlackScreen();
      blackScreen.enabled = true;

      Color color = blackScreen.color;
      color.a = alpha;
     
      // SetRelative(false) makes the color an absolute target. The OnComplete closure captures
      // alpha, so it disables the overlay only after a fade to 0.
      tweenFadeBlackScreen = blackScreen.DOColor(color, duration).SetRelative(false).SetEase(Ease.Linear).OnComplete(() =>{
          blackScreen.enabled = (alpha != 0);
        }
      );
    }
  }

  void FadeBlackScreenDelayed(float alpha, float duration, float delay = 0) {
    StartCoroutine(FadeBlackScreenDelayedCo(alpha, duration, delay));
  }

  /// <summary>
  /// Waits for the delay, then one frame, then the end of the next frame before fading, so the fade
  /// starts after that frame has rendered.
  /// </summary>
  IEnumerator FadeBlackScreenDelayedCo(float alpha, float duration, float delay) {
    if (delay > 0) {
      yield return new WaitForSeconds(delay);
    }

    yield return null;
    yield return new WaitForEndOfFrame();
    FadeBlackScreen(alpha, duration);
  }

  public void StopFadeBlackScreen() {
    if (tweenFadeBlackScreen != null) {
      tweenFadeBlackScreen.Kill();
      tweenFadeBlackScreen = null;
    }
  }

  /// <summary>
  /// An alpha of 0.8 dims the screen behind the spinner. The default zero duration makes it
  /// instant.
  /// </summary>
  public void ShowLoading(float fadeDuration = 0) {
    this.FadeBlackScreen(0.8f, fadeDuration);
    loadingImage.gameObject.SetActive(true);
  }

  public void HideLoading(float fadeDuration = 0.2f) {
    this.FadeBlackScreen(0f, fadeDuration);
    loadingImage.gameObject.SetActive(false);
  }

  /// <summary>
  /// Pops the top dialog unless it is busy. It then moves the outside closer under the new top
  /// dialog, or hides the closer when the stack empties and restarts the highlight if asked. An
  /// empty stack does nothing.
  /// </summary>
  public void CloseModalDialog(bool startHighlight = true) {
    if (currentModalDialogs.Count > 0) {
      GenericDialog dialog = currentModalDialogs[currentModalDialogs.Count - 1];
      // A dialog that is still busy leaves the stack unchanged, so the tap is ignored.
      if (dialog.isBusy) { return; }
      dialog.FadeOut(true, 0.05f);

      currentModalDialogs.RemoveAt(currentModalDialogs.Count - 1);

      if (currentModalDialogs.Count > 0) {
        dialog = currentModalDialogs[currentModalDialogs.Count - 1];

        // The closer takes the dialog's sibling index. When the closer comes from another parent
        // or from after the dialog, the dialog shifts up one, leaving the closer directly beneath
        // it.
        outsideCloserDialogs.transform.SetParent(dialog.transform.parent);
        outsideCloserDialogs.transform.SetSiblingIndex(dialog.transform.GetSiblingIndex());
      } else {
        outsideCloserDialogs.gameObject.SetActive(false);

        if (startHighlight) {
          scrollLevels.StartHighlightNextLevel();
        }
      }
    }
  }

  /// <summary>
  /// Stops the level highlight, pushes the dialog and reuses one closer button as the click-outside
  /// area for the topmost dialog.
  /// </summary>
  public void OpenModalDialog(GenericDialog dialog, bool overCurrentDialog = false) {
    scrollLevels.StopHighlightNextLevel();

    currentModalDialogs.Add(dialog);

    outsideCloserDialogs.interactable = true;
    outsideCloserDialogs.gameObject.SetActive(true);
    outsideCloserDialogs.transform.SetParent(dialog.transform.parent);
    // Example: with the dialog at index 2, the closer first goes to 0 and the dialog moves to 3.
    // The closer then moves to 3-1 = 2, directly before the dialog, so it draws underneath it.
    outsideCloserDialogs.transform.SetSiblingIndex(0);
    outsideCloserDialogs.transform.SetSiblingIndex(dialog.transform.GetSiblingIndex() - 1);

    dialog.FadeIn(true, 0.08f);
  }

  /// <summary>
  /// Starts a player-requested respawn. It blocks both UI and game input and sets Game.dying so
  /// pause and reset ignore further taps. It fades to black over the 0.25 s that is also passed to
  /// Respawn.
  /// </summary>
  public void OnResetGame() {
    touchActive = false;
    Game.touchActive = false;

    Game.dying = true;
    FadeBlackScreen(1f, 0.25f);
    Game.Respawn(false, 0.25f);
  }

  /// <summary>
  /// In normal modes, it takes a new snapshot of the level data and resets the timer and points
  /// displays, showing the best time instead of points for a 5-point level. In every mode it then
  /// unpauses, stops the ball, respawns with true and counts the restart.
  /// </summary>
  public void OnRestartGame() {
    if (Game.currentGameMode == GameMode.Normal ||
        Game.currentGameMode == GameMode.NormalWildcard) {
      Economy.LevelData levelData = Economy.GetLevelData(Game.currentLevelNumber);
      levelDataOnLevelStart = levelData.Copy();

      displayGameTime.Reset();
      displayGamePoints.Reset();
      displayGameBestTime.Reset();

      if (levelData.currentPoints == 5) {
        displayGamePoints.Hide();
        displayGameBestTime.Show();
        displayGameBestTime.SetTime(levelData.record);
      } else {
        displayGameBestTime.Hide();
        displayGamePoints.Show();
      }

      displayWildcardGame.gameObject.SetActive(Game.currentGameMode == GameMode.NormalWildcard);
    }

    touchActive = false;
    SyncDisplays();
    FadeBlackScreen(1f, 0.25f);
    Game.Unpause(false);
    Game.StopBall();
    Game.Respawn(true, 0.25f);

    ++levelRestartCount;
  }

  public void TouchCatch(bool catched) {
    touchCatched = catched;
  }

  /// <summary>
  /// Creates a new list rather than clearing the old one, and zeroes the points level.
  /// animatePointsFrom and animatePointsTo keep their old values, but they are only read when the
  /// level number is nonzero.
  /// </summary>
  private void ResetMenuAnimationsData() {
    animateUnlockArenas = new List<int>();
    animatePointsLevelNumber = 0;
  }

  public void DoMenuAnimations() {
    if (animateUnlockArenas.Count == 0 && animatePointsLevelNumber == 0) {
      return;
    }

    StartCoroutine(MenuAnimations());
  }

  /// <summary>
  /// Runs the points animation, then each arena unlock in turn, waiting on ScrollLevels' flags
  /// between steps. Only the first unlock passes true for both extra arguments.
  /// </summary>
  IEnumerator MenuAnimations() {
    isAnimating = true;

    if (animatePointsLevelNumber != 0) {
      scrollLevels.ShowLevelPoints(animatePointsLevelNumber, animatePointsFrom, animatePointsTo);
    }
    yield return null;
    while (scrollLevels.isAnimating) {
      yield return null;
    }

    if (animateUnlockArenas.Count > 0) {
      yield return new WaitForSeconds(0.3f);

      for (int i = 0; i < animateUnlockArenas.Count; ++i) {
        scrollLevels.ShowUnlockArena(animateUnlockArenas[i], i == 0, i == 0);
        yield return null;
        while (scrollLevels.scrollController.isScrolling) {
          yield return null;
        }
      }

      yield return null;
      while (scrollLevels.isAnimating) {
        yield return null;
      }
      yield return null;

      // The wildcard award is checked only after the unlock animations finish, so its dialog opens
      // after them.
      if (Economy.GetWildcardsForArenaUnlock() > 0) {
        OpenModalDialog(dialogWildcardAwarded);
      }
    }

    isAnimating = false;
  }

  /// <summary>
  /// Pulse loop: it holds scaleInit for 1 s, jumps to scaleInit*scaleTo, then eases back over 0.5 s
  /// and repeats until StopHighlighting. Example: with scaleInit 1 and scaleTo 1.2, it snaps to 1.2
  /// and then shrinks to 1.
  /// </summary>
  public void StartHighlighting(RectTransform targetRect, float scaleTo, float scaleInit = 1f) {
    // Stopping first restores the previous target's scale and kills its sequence, so only one
    // element pulses at a time.
    StopHighlighting(scaleInit);

    highlightRect = targetRect;

    float tGrow = 0.5f;
    float tIdle = 1f;

    highlightRect.localScale = Vector3.one * scaleInit;
    highlightSequence = DOTween.Sequence();
    highlightSequence.AppendCallback(() => {
        highlightRect.localScale = Vector3.one * scaleInit;
      }
    );
    highlightSequence.AppendInterval(tIdle);
    highlightSequence.AppendCallback(() => {
        highlightRect.localScale = Vector3.one * scaleInit * scaleTo;
      }
    );
    highlightSequence.Append(DOTween.To(SetHightlightScale, scaleInit * scaleTo, scaleInit, tGrow).SetEase(Ease.OutCubic));
    highlightSequence.AppendCallback(() => {
        highlightRect.localScale = Vector3.one * scaleInit;
      }
    );
    highlightSequence.SetLoops(-1);
    highlightSequence.Play();
  }

  void SetHightlightScale(float scale) {
    highlightRect.localScale = Vector3.one * scale;
  }

  /// <summary>
  /// Kills the loop and returns the last target to scaleInit, so a scale left mid-tween is reset.
  /// </summary>
  public void StopHighlighting(float scaleInit = 1) {
    if (highlightSequence != null) {
      highlightSequence.Kill();
      highlightSequence = null;
    }

    if (highlightRect != null) {
      highlightRect.localScale = Vector3.one * scaleInit;
      highlightRect = null;
    }
  }

  public bool IsHighlighting() {
    if (highlightSequence != null) {
      return true;
    }

    return false;
  }

  private void OnCheckpointActivated(int checkpointNumber) {
    ShowCheckpointLabel();
  }

  /// <summary>
  /// Restarts the checkpoint label at y 300 and quarter scale. Three tweens then run in parallel:
  /// one grows it to full scale in 0.6 s, one moves it to y 400 in 0.6 s, and one fades it after
  /// 0.3 s over 0.25 s. The scale tween disables the Text when done, hiding it while its object
  /// stays active.
  /// </summary>
  public void ShowCheckpointLabel() {
    labelCheckpoint.gameObject.SetActive(true);
    labelCheckpoint.enabled = true;

    labelCheckpoint.rectTransform.anchoredPosition = Vector2.up * 300;
    labelCheckpoint.rectTransform.localScale = Vector3.one * 0.25f;
    labelCheckpoint.color = Utils.SetAlpha(labelCheckpoint.color, 1f);

    Sequence sequence = DOTween.Sequence();
    Sequence sequenceFade = DOTween.Sequence();
    Sequence sequenceMove = DOTween.Sequence();

    sequence.Append(labelCheckpoint.rectTransform.DOScale(Vector3.one * 1f, 0.6f).SetEase(Ease.OutSine).OnComplete(() => {
          labelCheckpoint.enabled = false;
        }
      )
    );

    sequenceFade.AppendInterval(0.3f);
    sequenceFade.Append(labelCheckpoint.DOColor(Utils.SetAlpha(labelCheckpoint.color, 0f), 0.25f).SetEase(Ease.OutSine));

    sequenceMove.Append(labelCheckpoint.rectTransform.DOAnchorPos(Vector2.up * 400, 0.6f).SetEase(Ease.Linear));

    sequence.SetAutoKill(true);
    sequenceFade.SetAutoKill(true);
    sequenceMove.SetAutoKill(true);
    sequence.Play();
    sequenceFade.Play();
    sequenceMove.Play();
  }

  public void HideCheckpointLabel() {
  }

  public void StartLevel(int levelNumber, GameMode gameMode) {
    StartCoroutine(StartLevelCO(levelNumber, gameMode));
  }

  public void ExitLevel(float delay = 0, GenericDialog openAfter = null) {
    StartCoroutine(ExitCo(delay, openAfter));
  }

  /// <summary>
  /// Switches from the menu to a level. It slides out notifications, locks the top displays, and
  /// fades to black while the level list fades. It then hides the menu widgets, takes snapshots of
  /// points and level data, loads the level prefab and waits for it. Finally it shows the in-game
  /// widgets, starts music and calls Respawn before reopening input.
  /// </summary>
  IEnumerator StartLevelCO(int levelNumber, GameMode gameMode) {
    touchActive = false;
    levelRestartCount = 0;

    {
      buttonNotifications.SlideOut();
      yield return null;

      yield return null;
      yield return new WaitForSeconds(0.06f);
      yield return null;
    }

    displayAllPoints.button.interactable = false;
    displayAllLives.button.interactable = false;
    displayAllWildcards.button.interactable = false;

    Audio.StopMusic(2f);
    FadeBlackScreen(1f, 0.3f);
    scrollLevels.FadeOut(0.25f);
    // Polls the overlay alpha rather than the tween, so the following steps run only once the
    // screen is nearly opaque.
    while (blackScreen.color.a < 0.99f) {
      yield return null;
    }

    yield return null;

    topLine.gameObject.SetActive(false);
    background.gameObject.SetActive(false);
    buttonShop.gameObject.SetActive(false);
    buttonSound.gameObject.SetActive(false);
    buttonMusic.gameObject.SetActive(false);
    buttonHelp.gameObject.SetActive(false);
    buttonRestorePurchases.gameObject.SetActive(false);

    gameStartsCount = 0;
    onLevelStartTotalPoints = Economy.totalPoints;

    levelDataOnGameStart = null;
    levelDataOnLevelStart = null;
    tutorialDataOnGameStart = null;
    tutorialDataOnLevelStart = null;

    if (gameMode == GameMode.Normal ||
        gameMode == GameMode.NormalWildcard) {
      // Two separate copies: a restart can replace the level-start snapshot while the game-start
      // one keeps the original points for ExitCo.
      levelDataOnGameStart = Economy.GetLevelData(levelNumber).Copy();
      levelDataOnLevelStart = Economy.GetLevelData(levelNumber).Copy();
    }

    ResetMenuAnimationsData();

    // In the loading state, Update ignores the back key during the load.
    Globals.appState = AppState.loading;
    yield return null;

    string strLevelPrefabPath = "LevelPrefabs";
    string strLevelPrefabName = string.Empty;
    if (gameMode == GameMode.Normal ||
        gameMode == GameMode.NormalWildcard) {
      // Example: level 7 in a normal mode gives LevelPrefabs/Level.07/Level.07. Other modes use
      // the Tutorial prefix.
      strLevelPrefabName = "Level." + levelNumber.ToString("00");
    } else {
      strLevelPrefabName = "Tutorial." + levelNumber.ToString("00");
    }
    string strPrefabPath = strLevelPrefabPath + "/" + strLevelPrefabName + "/" + strLevelPrefabName;

    Game.currentGameMode = gameMode;
    Game.LoadLevel(strPrefabPath, levelNumber);

    while (Game.IsLevelLoading()) {
      yield return null;
    }
    yield return null;
    yield return null;

    displayAllPoints.rectTransform.anchoredPosition = new Vector2(360, -80);

    buttonPause.gameObject.SetActive(true);
    buttonReset.gameObject.SetActive(true);

    if (gameMode == GameMode.Normal ||
        gameMode == GameMode.NormalWildcard) {
      Economy.LevelData levelData = Economy.GetLevelData(levelNumber);
      displayGameTime.Show();
      
      if (levelData.currentPoints == 5) {
        displayGameBestTime.Show();
        displayGameBestTime.SetTime(levelData.record);
      } else {
        displayGamePoints.Show();
      }

      displayWildcardGame.gameObject.SetActive(Game.currentGameMode == GameMode.NormalWildcard);
    }

    Audio.StartMusic(MusicMode.game, 2f);

    yield return null;
    yield return null;
    yield return null;
    Game.Respawn(false, 0f);

    Globals.appState = AppState.game;
    touchActive = true;
  }

  /// <summary>
  /// Switches from a level back to the menu. It decides which animations to queue and whether an ad
  /// or review may follow, then fades out and unloads the level and restores the menu widgets. It
  /// plays the queued animations, saves the economy, then opens at most one dialog and possibly an
  /// ad before reopening input.
  /// </summary>
  IEnumerator ExitCo(float delay = 0, GenericDialog openAfter = null) {
    if (delay > 0) { // used when we wait for ads
      yield return new WaitForSeconds(delay);
    }

    bool canAskForReview = false;
    bool canShowAd = true;

    touchActive = false;

    Globals.appState = AppState.loading;

    // refresh highest levels
    Economy.RefreshHighestFinishedLevel();

    int exitLevelNumber = Game.currentLevelNumber;
    GameMode exitGameMode = Game.currentGameMode;
    int exitArena = 0;
    if (exitGameMode == GameMode.Normal || exitGameMode == GameMode.NormalWildcard) {
      // Other modes keep arena 0, which becomes the scroll target below.
      exitArena = (exitLevelNumber - 1) / 6 + 1;
    }

    // Any point gain allows the review prompt and queues the points animation from the game-start
    // snapshot. Each arena whose unlock cost was crossed queues an unlock and blocks the ad.
    // Example: start 10 and now 14 crosses a cost of 12, but a cost of 10 was already reached.
    if (onLevelStartTotalPoints < Economy.totalPoints) {
      canAskForReview = true;
      animatePointsLevelNumber = exitLevelNumber;
      Economy.LevelData levelData = Economy.GetLevelData(exitLevelNumber);
      animatePointsTo = levelData.currentPoints;
      animatePointsFrom = levelDataOnGameStart.currentPoints;

      if (!Economy.arenasPurchased) {
        for (int i = 1; i <= Globals.arenaCount; ++i) {
          int pointsToUnlock = EconomySettings.GetUnlockPointsForArena(i);
          if (pointsToUnlock > onLevelStartTotalPoints &&
            pointsToUnlock <= Economy.totalPoints) {
            canShowAd = false;
            animateUnlockArenas.Add(i);
          }
        }
      }
    }

    this.HideInGameDarken();

    blackScreen.enabled = true;
    // The fade starts from the darkening alpha, so a dim already on screen continues smoothly into
    // black.
    blackScreen.color = Utils.SetAlpha(blackScreen.color, outsideCloserInGame.image.color.a);
    this.FadeBlackScreen(1f, 0.2f);
    Audio.StopMusic(2f);

    SyncDisplays(false);

    while (blackScreen.color.a < 0.99f) {
      yield return null;
    }
    yield return null;

    Game.Unpause(false);
    Game.UnloadLevel();

    yield return null;
    Globals.appState = AppState.menu;

    buttonPause.gameObject.SetActive(false);
    buttonReset.gameObject.SetActive(false);
    buttonMenu.gameObject.SetActive(false);
    displayGameTime.Hide();
    displayGamePoints.Hide();
    displayGameBestTime.Hide();
    displayWildcardGame.gameObject.SetActive(false);

    {
      buttonSound.gameObject.SetActive(true);
      buttonMusic.gameObject.SetActive(true);
      UpdateImageButtonSound(buttonSound);
      UpdateImageButtonMusic(buttonMusic);

      buttonHelp.gameObject.SetActive(true);
      topLine.gameObject.SetActive(true);
      background.gameObject.SetActive(true);
      buttonShop.gameObject.SetActive(true);
      buttonRestorePurchases.gameObject.SetActive(true);
      displayAllLives.gameObject.SetActive(true);
      displayAllWildcards.gameObject.SetActive(true);
      displayAllPoints.gameObject.SetActive(true);
    }

    displayAllPoints.button.interactable = true;
    displayAllLives.button.interactable = true;
    displayAllWildcards.button.interactable = true;

    displayAllPoints.rectTransform.anchoredPosition = new Vector2(145f, -80f);
    scrollLevels.scrollController.ScrollHorizontalToChild(scrollLevels.arenas[exitArena].rectTransform, false);

    { // update level title and level points
      if (exitGameMode == GameMode.Normal || exitGameMode == GameMode.NormalWildcard) {
        Economy.LevelData levelData = Economy.GetLevelData(exitLevelNumber);
        if (levelData.record > 0) {
          // Index inside the arena: level 8 is in arena 2 and uses slot 8-1-6 = 1.
          int exitArenaNumber = (exitLevelNumber - 1) / 6 + 1;
          Arena exitArenaG = scrollLevels.arenas[exitArenaNumber];
          exitArenaG.levelsTitle[exitLevelNumber - 1 - (exitArenaNumber - 1) * 6].rectTransform.anchoredPosition =
            exitArenaG.levelsTitleInitialPositions[exitLevelNumber - 1 - (exitArenaNumber - 1) * 6];

          // A record that was zero at game start marks a first finish, so the level's points
          // widget is turned on now.
          if (levelDataOnGameStart.record == 0) {
            exitArenaG.levelsPoints[exitLevelNumber - 1 - (exitArenaNumber - 1) * 6].gameObject.SetActive(true);
          }
        }
      }
    }

    displayAllLives.StopMinusOne();

    FadeBlackScreen(0f, 0.25f);
    scrollLevels.FadeIn(0.4f);
    Audio.StartMusic(MusicMode.menu, 2f);
    // Animations wait until the level list is nearly opaque, plus a further 0.1 s.
    while (scrollLevels.alpha < 0.99f) {
      yield return null;
    }

    yield return new WaitForSeconds(0.1f);

    DoMenuAnimations();
    yield return null;
    while (isAnimating) {
      yield return null;
    }

    scrollLevels.UpdateAspect();

    SyncDisplays();

    // Times the save and logs the duration in seconds to five decimals.
    float timeCheck = Time.realtimeSinceStartup;
    Economy.Save();
    Debug.Log("Economy.Save took:" + (Time.realtimeSinceStartup - timeCheck).ToString("f5"));

    scrollLevels.StartHighlightNextLevel();

    // refresh and show notifications
    Economy.RefreshActiveNotifications();
    buttonNotifications.HideBadge();
    buttonNotifications.SlideIn();

    // Priority goes to the requested dialog, otherwise to the low-lives dialog once per spell.
    // Either one cancels both the ad and the review prompt.
    if (openAfter != null) {
      canShowAd = false;
      canAskForReview = false;

      OpenModalDialog(openAfter);
    } else if (!shownLowLivesDialog && currentModalDialogs.Count == 0 && Economy.lives <= EconomySettings.lowLivesAmount && Economy.lives > 0) {
      canShowAd = false;
      canAskForReview = false;
      shownLowLivesDialog = true;

      yield return new WaitForSeconds(0.2f);
      OpenModalDialog(dialogLowLives);
    }

    // The back-to-menu ad runs only after normal-mode levels, once total points exceed 5 and no
    // unlock or dialog took priority. Showing it cancels the review prompt.
    if (canShowAd && Economy.totalPoints > 5) {
      if (exitGameMode == GameMode.Normal || exitGameMode == GameMode.NormalWildcard) {
        if (Economy.CanShowAd(AdManager.AdLocationName.BackToMenu)) {
          canAskForReview = false;

          yield return new WaitForSeconds(0.5f);

          Audio.StopMusic(2f);
          Economy.ShowAd(AdManager.AdLocationName.BackToMenu);
        }
      }
    }

    // Input returns only after the resources have been unloaded.
    Game.UnloadResources();
    yield return null;

    touchActive = true;

    // The review prompt requires a point gain on this exit, no ad or dialog shown, and at least 60
    // total points.
    if (canAskForReview && Economy.totalPoints >= 60) {
      Prime31.EtceteraAndroid.askForReview(3, 0, 48, "Rate our Game", "If you enjoyed our game, please take a moment to rate it in the App Store", false);
    }
  }
}
