/*
 * Shows the player's current lives count with a matching singular or plural title. It offers two
 * buttons: one closes this dialog and opens the notifications dialog, the other simply closes it.
 * Each button logs its own analytics event.
 */
using UnityEngine;

public class DialogLowLives : GenericDialog
{
    public UnityEngine.UI.Text livesQuantity;
    public UnityEngine.UI.Text livesTitle;



    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        // The count is read only once on enable and is not refreshed while the dialog stays open.
        livesQuantity.text = Economy.lives.ToString();

        // Only exactly one life gets the singular title; zero and every other count use the
        // plural.
        if(Economy.lives == 1)
        {
            livesTitle.text = "SPHERE LEFT!";
        }
        else
        {
            livesTitle.text = "SPHERES LEFT!";
        }

        CustomAnalytics.LogUIEvent("Menu", "Low Lives");

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }


    }



    public void OnReward()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Menu", "Low Lives - Rewards");

        // The current modal is closed before the notifications dialog is opened, so this dialog is
        // swapped out for that one.
        UserInterface.GetInstance().CloseModalDialog(true);
        UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogNotifications);
    }

    public void OnImprove()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Menu", "Low Lives - Free Play");

        UserInterface.GetInstance().CloseModalDialog(true);
    }
}
