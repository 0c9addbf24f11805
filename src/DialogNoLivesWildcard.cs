/*
 * Offers to spend a wildcard instead of losing the run when lives are out, either during play or
 * from the menu before starting levelNumber. Accepting consumes a wildcard; in game it switches
 * the mode to NormalWildcard and finishes the respawn, and in the menu it starts the level in that
 * mode. Declining in a normal game hands over to the no-lives dialog and keeps the darken overlay
 * up.
 */
using UnityEngine;

public class DialogNoLivesWildcard : GenericDialog
{
    public int levelNumber = 0;

    /// <summary>
    /// Controls whether OnDisable removes the darken overlay; CloseDialog clears it when handing
    /// over to DialogNoLives. It is reset to true on every enable.
    /// </summary>
    bool hideInGameDarkenOnDisable = true;


    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        hideInGameDarkenOnDisable = true;

        if(Globals.appState == AppState.game)
        {
            // CloseDialog is registered as the darken callback, and the overlay is shown only in
            // game state, not in the menu.
            UserInterface.GetInstance().ShowInGameDarken(CloseDialog, 0);

            CustomAnalytics.LogUIEvent("Game", "Zero Lives Wildcard");
        }

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        if(hideInGameDarkenOnDisable)
        {
            UserInterface.GetInstance().HideInGameDarken();
        }
    }

    public void CloseDialog()
    {
        // In game it acts only in Normal mode, and otherwise only in menu state; in any other
        // combination this method does nothing.
        if(Globals.appState == AppState.game && Game.currentGameMode == GameMode.Normal)
        {
            // Cleared before FadeOut so OnDisable leaves the overlay in place for DialogNoLives,
            // whose OnEnable shows its own darken.
            hideInGameDarkenOnDisable = false;

            CustomAnalytics.LogUIEvent("Game", "Zero Lives Wildcard - No");

            FadeOut(true, 0.05f);

            UserInterface.GetInstance().dialogNoLives.FadeIn(true, 0.08f);
        }
        else if(Globals.appState == AppState.menu)
        {
            UserInterface.GetInstance().CloseModalDialog(true);
        }
    }

    public void OnButtonAccept()
    {
        Audio.PlaySoundButton();

        // The wildcard is consumed only when an Economy instance exists, but the state change
        // below happens either way.
        if(Economy.hasInstance)
        {
            Economy.ConsumeWildcard();
        }

        if(Globals.appState == AppState.game)
        {
            CustomAnalytics.LogUIEvent("Game", "Zero Lives Wildcard - Yes");

            Game.currentGameMode = GameMode.NormalWildcard;
            UserInterface.GetInstance().displayWildcardGame.gameObject.SetActive(true);

            UserInterface.GetInstance().FinishRespawn();
            FadeOut(true, 0.05f);
        }
        else if(Globals.appState == AppState.menu)
        {
            CustomAnalytics.LogUIEvent("Menu", "Play - Zero Lives Confirm");

            // The modal is closed with false here, while other paths close with true, before the
            // level starts in wildcard mode.
            UserInterface.GetInstance().CloseModalDialog(false);
            UserInterface.GetInstance().StartLevel(levelNumber, GameMode.NormalWildcard);
        }
    }
}
