/*
 * Handles the zero-lives case during play. It darkens the game, lists three lives packs with their
 * quantity, price and availability, and offers two exits: the rewards screen or free play. The
 * dialog listens for lives changes while enabled. As soon as lives become positive, for example
 * after a pack purchase completes, it finishes the respawn and fades itself out, so the buy
 * buttons only start purchases and never close the dialog themselves. OnDisable removes both the
 * subscription and the darken overlay that OnEnable added.
 */
using UnityEngine;

public class DialogNoLives : GenericDialog
{
    public UnityEngine.UI.Button buttonBuy1;
    public UnityEngine.UI.Button buttonBuy2;
    public UnityEngine.UI.Button buttonBuy3;

    public UnityEngine.UI.Text textQuantityBuy1;
    public UnityEngine.UI.Text textQuantityBuy2;
    public UnityEngine.UI.Text textQuantityBuy3;
    public UnityEngine.UI.Text textPriceBuy1;
    public UnityEngine.UI.Text textPriceBuy2;
    public UnityEngine.UI.Text textPriceBuy3;


    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        // Subscribing before UpdateBuy means any lives change after the dialog opens is caught by
        // OnLivesChanged.
        Economy.LivesChangedEvent += OnLivesChanged;

        UpdateBuy();

        // The darken is shown with no callback here, unlike the pause and wildcard dialogs, so
        // this dialog is dismissed only through its own buttons or a lives change.
        UserInterface.GetInstance().ShowInGameDarken(null, 0.5f);

        CustomAnalytics.LogUIEvent("Game", "Zero Lives");

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        Economy.LivesChangedEvent -= OnLivesChanged;

        UserInterface.GetInstance().HideInGameDarken();
    }

    /// <summary>
    /// Fires on any lives change, but the respawn and fade run only when the total is now above
    /// zero; a change that leaves lives at zero keeps the dialog open.
    /// </summary>
    void OnLivesChanged(int deltaLives)
    {
        if(Economy.lives > 0)
        {
            UserInterface.GetInstance().FinishRespawn();
            FadeOut(true, 0.05f);
        }
    }


    /// <summary>
    /// Each of the three packs sets its button, quantity label and price label from Economy, in the
    /// same order for packs 1 to 3.
    /// </summary>
    void UpdateBuy()
    {
        buttonBuy1.interactable = Economy.CanPurchase(IAPManager.ProductType.LivesPack1);
        buttonBuy2.interactable = Economy.CanPurchase(IAPManager.ProductType.LivesPack2);
        buttonBuy3.interactable = Economy.CanPurchase(IAPManager.ProductType.LivesPack3);

        textQuantityBuy1.text = Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack1).ToString();
        textQuantityBuy2.text = Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack2).ToString();
        textQuantityBuy3.text = Economy.GetQuantityForProduct(IAPManager.ProductType.LivesPack3).ToString();

        textPriceBuy1.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack1);
        textPriceBuy2.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack2);
        textPriceBuy3.text = Economy.GetFormattedPriceForProduct(IAPManager.ProductType.LivesPack3);
    }

    public void OnBuy1()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Zero Lives - Buy 1");

        // Only starts the purchase; any granted lives reach this dialog through LivesChangedEvent,
        // which then closes it.
        UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack1);
    }

    public void OnBuy2()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Zero Lives - Buy 2");

        UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack2);
    }

    public void OnBuy3()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Zero Lives - Buy 3");

        UserInterface.GetInstance().DoPurchase(IAPManager.ProductType.LivesPack3);
    }

    public void OnReward()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Zero Lives - Rewards");

        // Leaves the level with 0 and the notifications dialog passed to ExitLevel, then fades
        // this dialog out.
        UserInterface.GetInstance().ExitLevel(0, UserInterface.GetInstance().dialogNotifications);
        FadeOut(true, 0.05f);
    }

    public void OnImprove()
    {
        Audio.PlaySoundButton();

        CustomAnalytics.LogUIEvent("Game", "Zero Lives - Free Play");

        // Same as OnReward but without a dialog argument, so it only leaves the level.
        UserInterface.GetInstance().ExitLevel(0);
        FadeOut(true, 0.05f);
    }
}
