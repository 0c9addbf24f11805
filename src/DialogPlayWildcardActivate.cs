using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Confirmation dialog that spends one free-play card and starts the level in NormalWildcard mode.
/// </summary>
public class DialogPlayWildcardActivate : GenericDialog
{
	public int				levelNumber;


	void OnEnable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		FireDialogEnabledEvent();
	}

	void OnDisable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

	}


	#region Buttons

	public void OnButtonYes()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Free Play - Confirm");


		// When no Economy instance exists, no card is consumed, yet the level still starts.
		if (Economy.hasInstance)
			Economy.ConsumeWildcard();

		UserInterface.GetInstance().CloseModalDialog(false);
		UserInterface.GetInstance().StartLevel(levelNumber, GameMode.NormalWildcard);
	}

	#endregion
}
