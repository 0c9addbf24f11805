/*
 * Shows the total bonus points, then applies new economy settings and refreshes the displays and
 * level scroll; OK closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDataUpdated : GenericDialog {
	public Text textQuantity;
	public Text infoLine2;


	public void OnEnable() {
		if (Globals.appState == AppState.initializing || Globals.appState == AppState.unknown) return;

		int points = Economy.totalBonusPoints;
		textQuantity.text = points.ToString();

		// Only exactly 1 is singular; 0 reads "bonus points."
		if (points == 1) infoLine2.text = "bonus point.";
		else infoLine2.text = "bonus points.";

		Economy.ApplyNewSettings();

		UserInterface.GetInstance().SyncDisplaysOnce();
		UserInterface.GetInstance().scrollLevels.UpdateAspect();

		FireDialogEnabledEvent();
	}

	public void OnButtonOk() {
		UserInterface.GetInstance().CloseModalDialog(true);
	}
}
