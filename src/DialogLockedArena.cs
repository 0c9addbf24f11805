/*
 * Shows how many points unlock the arena at arenaNumber and offers the paid unlock. When enabled
 * it fills the texts, sets whether the button can be pressed, and subscribes to the
 * purchase-finished event. OnDisable unsubscribes. OnButtonUnlock starts the purchase through
 * UserInterface, and the result comes back asynchronously through OnPurchaseFinished.
 */
using UnityEngine;

public class DialogLockedArena : GenericDialog
{
    public int arenaNumber = 0;

    public UnityEngine.UI.Text textPointsNeeded;

    public UnityEngine.UI.Button buttonUnlockArenas;
    public UnityEngine.UI.Text textPriceUnlockArenas;
    public UnityEngine.UI.Text textBonusLivesUnlockArenas;


    /// <summary>
    /// The subscription here pairs with the unsubscribe in OnDisable, which uses the same app-state
    /// guard.
    /// </summary>
    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        UpdateControls();

        Economy.PurchaseFinishedEvent += OnPurchaseFinished;

        CustomAnalytics.LogUIEvent("Menu", "Locked Arena");

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        Economy.PurchaseFinishedEvent -= OnPurchaseFinished;
    }

    /// <summary>
    /// Failed purchases are ignored, so the dialog stays open. On success the modal is closed and
    /// the controls are refreshed from the new economy state.
    /// </summary>
    void OnPurchaseFinished(bool succes)
    {
        if(succes)
        {
            UserInterface.GetInstance().CloseModalDialog(true);
            UpdateControls();
        }
    }

    /// <summary>
    /// Reads the required points from EconomySettings for arenaNumber. Button interactability and
    /// the price label come from Economy for the Unlock product.
    /// </summary>
    void UpdateControls()
    {
        textPointsNeeded.text = EconomySettings.GetUnlockPointsForArena(arenaNumber).ToString();

        buttonUnlockArenas.interactable = Economy.CanPurchase(IAPManager.ProductType.Unlock);
        textPriceUnlockArenas.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.Unlock);
        textBonusLivesUnlockArenas.text = EconomySettings.livesBonusForUnlockPurchase.ToString();
    }


    /// <summary>
    /// The purchase result is not handled here; it arrives through the PurchaseFinishedEvent
    /// subscription made in OnEnable.
    /// </summary>
    public void OnButtonUnlock()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Menu", "Locked Arena - Unlock");

        UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.Unlock);
    }
}
