using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown from DialogFinish on reaching five points, with the lives reward for a record.
/// </summary>
public class DialogFinish5Points : GenericDialog {
	public Text textQuantityRecordReward;


	void OnEnable() {
		if (Globals.appState == AppState.menu || Globals.appState == AppState.unknown) return;
		
		textQuantityRecordReward.text = "+" + Economy.livesForRecord.ToString();

		FireDialogEnabledEvent();
	}
}
