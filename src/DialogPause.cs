/*
 * In-game pause menu showing the level number, with sound and music toggles and options to quit,
 * resume, restart or switch the run to wildcard mode. Enabling it darkens the game with
 * CloseDialog as the darken callback, and OnDisable removes the overlay. Every way of leaving the
 * dialog fades it out after calling the matching UserInterface or Game action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogPause : GenericDialog
{
    public Text title;

    public Button buttonMenu;
    public Button buttonPlay;
    public Button buttonPlayWildcard;
    public Button buttonRestart;
    public Button buttonSound;
    public Button buttonMusic;



    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        // The title is rebuilt on every enable from the current level number.
        title.text = "LEVEL " + Game.currentLevelNumber;

        // The sound and music button images are set from their current state each time the pause
        // opens.
        UserInterface.GetInstance().UpdateImageButtonSound(buttonSound);
        UserInterface.GetInstance().UpdateImageButtonMusic(buttonMusic);

        UserInterface.GetInstance().ShowInGameDarken(CloseDialog, 0);

        CustomAnalytics.LogUIEvent("Game", "Options");

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        UserInterface.GetInstance().HideInGameDarken();
    }




    public void OnButtonQuit()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Options - Menu");

        UserInterface.GetInstance().ExitLevel();
        FadeOut(true, 0.05f);
    }

    public void OnButtonPlay()
    {
        Audio.PlaySoundButton();

        CloseDialog();
    }

    /// <summary>
    /// Shared resume path for the Play button and the darken callback. It logs, unpauses the game
    /// and fades the dialog out.
    /// </summary>
    public void CloseDialog()
    {
        CustomAnalytics.LogUIEvent("Game", "Options - Resume");

        Game.Unpause(true);
        FadeOut(true, 0.05f);
    }

    public void OnButtonPlayWildcard()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Options - Wildcard");

        // Three outcomes: a run already in wildcard mode opens an informational dialog; a positive
        // wildcard count switches modes and resumes; otherwise the no-wildcards dialog opens. In
        // the first and last cases the pause stays open underneath.
        if(Game.currentGameMode == GameMode.NormalWildcard)
        {
            UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogGameAlreadyWildcard);
        }
        else if(Economy.wildcards > 0)
        {
            // The count is checked above, but consumption happens only when an Economy instance
            // exists; the mode switch and resume happen either way.
            if(Economy.hasInstance)
            {
                Economy.ConsumeWildcard();
            }

            Game.currentGameMode = GameMode.NormalWildcard;
            UserInterface.GetInstance().displayWildcardGame.gameObject.SetActive(true);

            Game.Unpause(true);
            FadeOut(true, 0.05f);
        }
        else
        {
            UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogNoWildcards);
        }
    }

    public void OnButtonRestart()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Options - Restart");

        // The restart itself is handled by UserInterface; this dialog only fades out.
        UserInterface.GetInstance().OnRestartGame();
        FadeOut(true, 0.05f);
    }
}
