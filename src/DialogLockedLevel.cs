/*
 * When enabled outside the initializing and unknown app states, logs a menu analytics event and
 * fires the inherited dialog-enabled event; OnDisable does nothing beyond its guard.
 */
using UnityEngine;

public class DialogLockedLevel : GenericDialog
{
    public int levelNumber = 0;

    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        CustomAnalytics.LogUIEvent("Menu", "Locked Level");

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }
    }
}
