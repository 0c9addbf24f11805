/*
 * Shop dialog that lists each in-app product (arena unlock, ad removal, three lives packs and
 * three wildcard packs) with its price and its quantity or bonus lives. A product's button is
 * enabled only when Economy.CanPurchase allows it. Buttons hand the purchase to
 * UserInterface.DoPurchase, so the dialog never changes balances itself. While enabled, it listens
 * to Economy's lives, wildcard and purchase-finished events and redraws every control on each one,
 * so a finished purchase shows without reopening.
 */
using UnityEngine;
using UnityEngine.UI;


public class DialogShop : GenericDialog
{
	public Button			buttonUnlockArenas;
	public Text				textPriceUnlockArenas;
	public Text				textBonusLivesUnlockArenas;

	public Button			buttonRemoveAds;
	public Text				textPriceRemoveAds;
	public Text				textBonusLivesRemoveAds;

	public Button			buttonBuyLives1;
	public Button			buttonBuyLives2;
	public Button			buttonBuyLives3;
	public Text				textQuantityBuyLives1;
	public Text				textQuantityBuyLives2;
	public Text				textQuantityBuyLives3;
	public Text				textPriceBuyLives1;
	public Text				textPriceBuyLives2;
	public Text				textPriceBuyLives3;

	public Button			buttonBuyWildcards1;
	public Button			buttonBuyWildcards2;
	public Button			buttonBuyWildcards3;
	public Text				textQuantityBuyWildcards1;
	public Text				textQuantityBuyWildcards2;
	public Text				textQuantityBuyWildcards3;
	public Text				textPriceBuyWildcards1;
	public Text				textPriceBuyWildcards2;
	public Text				textPriceBuyWildcards3;


	private IAPManager.ProductType purchaseProductType;

	void OnEnable()
	{
		// OnDisable uses the same guard, so while the app state is unknown or updating, both
		// subscribing and unsubscribing are skipped.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		// Controls are filled before subscribing, so the dialog is current on its first frame even
		// if no event arrives.
		UpdateControls();

		Economy.LivesChangedEvent			+= OnLivesChanged;
		Economy.WildcardsChangedEvent		+= OnWildcardsChanged;
		Economy.PurchaseFinishedEvent		+= OnPurchaseFinished;

		FireDialogEnabledEvent();

		// Logged on every enable, so each reopening of the shop is counted again.
		CustomAnalytics.LogUIEvent("Menu", "Cart");
	}

	void OnDisable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		// Removing the handlers on disable stops Economy events from redrawing a hidden dialog.
		Economy.LivesChangedEvent			-= OnLivesChanged;
		Economy.WildcardsChangedEvent		-= OnWildcardsChanged;
		Economy.PurchaseFinishedEvent		-= OnPurchaseFinished;
	}


	void OnLivesChanged(int deltaLives)
	{
		UpdateControls();
	}

	void OnWildcardsChanged(int deltaWildcards)
	{
		UpdateControls();
	}

	/// <summary>
	/// The result flag is not used; success and failure both trigger a full refresh.
	/// </summary>
	void OnPurchaseFinished(bool succes)
	{
		UpdateControls();
	}


	/// <summary>
	/// Rebuilds every control from current Economy data rather than applying the change delta, so
	/// any handler can call it. Bonus lives for the unlock and ad-removal products come from
	/// EconomySettings, while pack quantities and all prices are looked up by product type.
	/// </summary>
	void UpdateControls()
	{
		buttonUnlockArenas.interactable		= Economy.CanPurchase(IAPManager.ProductType.Unlock);
		textPriceUnlockArenas.text			= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.Unlock);
		textBonusLivesUnlockArenas.text		= EconomySettings.livesBonusForUnlockPurchase.ToString();

		buttonRemoveAds.interactable		= Economy.CanPurchase(IAPManager.ProductType.RemoveAds);
		textPriceRemoveAds.text				= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.RemoveAds);
		textBonusLivesRemoveAds.text		= EconomySettings.livesBonusForRemoveAdPurchase.ToString();

		buttonBuyLives1.interactable		= Economy.CanPurchase(IAPManager.ProductType.LivesPack1);
		buttonBuyLives2.interactable		= Economy.CanPurchase(IAPManager.ProductType.LivesPack2);
		buttonBuyLives3.interactable		= Economy.CanPurchase(IAPManager.ProductType.LivesPack3);

		textQuantityBuyLives1.text			= Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack1).ToString();
		textQuantityBuyLives2.text			= Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack2).ToString();
		textQuantityBuyLives3.text			= Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack3).ToString();

		textPriceBuyLives1.text				= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack1);
		textPriceBuyLives2.text				= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack2);
		textPriceBuyLives3.text				= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack3);


		// Controls are matched to products by number, so pack 1's button, quantity and price
		// labels go to WildcardsPack1. Renaming or reordering packs means changing all three rows
		// together.
		buttonBuyWildcards1.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack1);
		buttonBuyWildcards2.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack2);
		buttonBuyWildcards3.interactable = Economy.CanPurchase(IAPManager.ProductType.WildcardsPack3);

		textQuantityBuyWildcards1.text		= Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack1).ToString();
		textQuantityBuyWildcards2.text		= Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack2).ToString();
		textQuantityBuyWildcards3.text		= Economy.GetQuantityForProduct(IAPManager.ProductType.WildcardsPack3).ToString();

		textPriceBuyWildcards1.text			= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack1);
		textPriceBuyWildcards2.text			= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack2);
		textPriceBuyWildcards3.text			= Economy.GetFormattedPriceForProduct(IAPManager.ProductType.WildcardsPack3);
	}

	#region Buttons

	/// <summary>
	/// Each button handler plays the click sound, logs its own analytics label and then asks
	/// UserInterface to start the purchase; the outcome comes back through PurchaseFinishedEvent.
	/// </summary>
	public void OnButtonUnlock()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Unlock All");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.Unlock);
	}

	public void OnButtonAds()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Remove Ads");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.RemoveAds);
	}

	/// <summary>
	/// The lives-pack handlers differ only in product type and analytics label.
	/// </summary>
	public void OnButtonLives1()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Lives 1");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack1);
	}

	public void OnButtonLives2()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Lives 2");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack2);
	}

	public void OnButtonLives3()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Lives 3");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack3);
	}

	public void OnButtonWildcard1()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Wildcards 1");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack1);
	}

	public void OnButtonWildcard2()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Wildcards 2");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack2);
	}

	public void OnButtonWildcard3()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Cart - Wildcards 3");

		UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.WildcardsPack3);
	}

	#endregion
}
