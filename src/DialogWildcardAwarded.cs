/*
 * Announces and grants the wildcards earned for an arena unlock: on enable, it shows the count
 * with singular or plural wording and adds the wildcards through Economy. The OK button closes the
 * modal.
 */
using UnityEngine;
using UnityEngine.UI;


public class DialogWildcardAwarded : GenericDialog
{
	public Text				textQuantity;

	public Text				infoLine2;


	public void OnEnable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		int		quantity	= Economy.GetWildcardsForArenaUnlock();

		if (quantity == 1)
			infoLine2.text = "free play card.";
		else
			infoLine2.text = "free play cards.";

		textQuantity.text	= quantity.ToString();

		// The grant runs on every enable outside the unknown and update states, after the count
		// has been read for display.
		Economy.AddWildcardsForArenaUnlock();

		FireDialogEnabledEvent();
	}


	#region Buttons

	public void OnButtonOk()
	{
		UserInterface.GetInstance().CloseModalDialog(true);
	}

	#endregion
}
