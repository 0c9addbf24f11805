/*
 * Sells three wildcard packs, each with its own buy button, quantity label and price label. While
 * enabled outside the initializing and unknown states, the dialog listens to Economy: a wildcard
 * change refills every button and label through UpdateBuy, and a successful purchase closes the
 * modal dialog. Each buy button plays the button sound, logs a UI event and hands its pack to
 * UserInterface.DoPurchase, which leads to the finished event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleWildcards : GenericDialog {
	public Button buttonBuy1;
	public Button buttonBuy2;
	public Button buttonBuy3;

	public Text textQuantityBuy1;
	public Text textQuantityBuy2;
	public Text textQuantityBuy3;
	public Text textPriceBuy1;
	public Text textPriceBuy2;
	public Text textPriceBuy3;


	void OnEnable() {
		// In initializing or unknown state no handlers are attached, and OnDisable makes the same check so
		// subscribe and unsubscribe stay paired.
		if (Globals.appState == AppState.initializing || Globals.appState == AppState.unknown) return;

		// Filled before subscribing, so the dialog opens with current availability and prices even
		// if no wildcard change arrives.
		UpdateBuy();

		Economy.WildcardsChangedEvent += OnWildcardsChanged;
		Economy.PurchaseFinishedEvent += OnPurchaseFinished;

		CustomAnalytics.LogUIEvent("Menu", "Wildcards");

		FireDialogEnabledEvent();
	}

	void OnDisable() {
		if (Globals.appState == AppState.initializing || Globals.appState == AppState.unknown) return;

		Economy.WildcardsChangedEvent -= OnWildcardsChanged;
		Economy.PurchaseFinishedEvent -= OnPurchaseFinished;
	}

	void OnWildcardsChanged(int deltaWildcards) {
		UpdateBuy();
	}

	/// <summary>
	/// A failed purchase leaves the dialog open as it was, so the player can try again.
	/// </summary>
	void OnPurchaseFinished(bool succes) {
		if (succes) {
			UserInterface.GetInstance().CloseModalDialog(true);
		}
	}

	/// <summary>
	/// A button is interactable only when Economy.CanPurchase allows its pack; quantity and
	/// formatted price come from Economy for the same pack.
	/// </summary>
	void UpdateBuy() {
		buttonBuy1.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack1);
		buttonBuy2.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack2);
		buttonBuy3.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack3);

		textQuantityBuy1.text = Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack1).ToString();
		textQuantityBuy2.text = Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack2).ToString();
		textQuantityBuy3.text = Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack3).ToString();

		textPriceBuy1.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack1);
		textPriceBuy2.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack2);
		textPriceBuy3.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack3);
	}
	
	public void OnButtonBuy1() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Wildcards - Buy 1");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack1);
	}

	public void OnButtonBuy2() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Wildcards - Buy 2");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack2);
	}

	public void OnButtonBuy3() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Wildcards - Buy 3");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack3);
	}
}
