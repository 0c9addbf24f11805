/*
 * Shows a level's title, its stored record time split into minutes, seconds and hundredths, and
 * the lives reward for a new record. The play button closes the dialog and starts the level in
 * wildcard mode. The opener sets the level number, which is read each time the dialog becomes
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class DialogPlayRecord : GenericDialog
{
	public int				levelNumber;
	public Text				titleLabel;
	public Text				currentTimeMinSec;
	public Text				currentTimeHundreds;
	public Text				textQuantityRecordReward;


	void OnEnable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		UpdateDialogData();

		FireDialogEnabledEvent();
	}

	void UpdateDialogData()
	{
		Economy.LevelData		levelData			= Economy.GetLevelData(levelNumber);

		titleLabel.text = "LEVEL " + levelNumber;
		textQuantityRecordReward.text = "+" + Economy.livesForRecord;

		int		timeMin, timeSec, timeHundreds;

		Utils.GetSplitedTime(levelData.record, out timeMin, out timeSec, out timeHundreds);
		currentTimeMinSec.text				= timeMin.ToString("00") + ":" + timeSec.ToString("00") + ".";
		currentTimeHundreds.text			= timeHundreds.ToString("00");
	}


	#region Buttons

	/// <summary>
	/// Unlike the points dialog's play button, this one checks no lives or wildcards; it goes
	/// straight to a NormalWildcard start.
	/// </summary>
	public void OnButtonPlay()
	{
		Audio.PlaySoundButton();

		UserInterface.GetInstance().CloseModalDialog(false);
		UserInterface.GetInstance().StartLevel(levelNumber, GameMode.NormalWildcard);
	}

	#endregion
}
