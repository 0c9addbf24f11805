/*
 * Lists the player's reward notifications: a daily lives gift with a live countdown, plus Facebook
 * and Twitter shares and a rewarded video that appear only while active. Tapping an item grants
 * its reward right away for the daily gift. For the others it starts a share or ad, and the result
 * returns through Economy events that grant the reward, animate the lives counter and queue a
 * one-shot follow-up on the inherited DialogFinishedUpdatingEvent. The inherited isBusy flag
 * blocks new taps from the start of a share or ad until the list is laid out again or the flow
 * fails. UpdateListCo packs the visible optional items into the slot positions recorded in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class DialogNotifications : GenericDialog
{
    /// <summary>
    /// Remembers which platform a share was started for, so OnSharingFinishedEvent knows which
    /// notification to reward; it is reset to Other after each result.
    /// </summary>
    SocialManager.SharePlatform sharePlatform = SocialManager.SharePlatform.Other;

    public DialogNotificationsError dialogNotificationsError;

    public NotificationItem notificationLives;
    public NotificationItem notificationFacebook;
    public NotificationItem notificationTwitter;
    public NotificationItem notificationRewardedAd;
    public Text textNoNotifications;

    /// <summary>
    /// While true, Update redraws the daily reward countdown every frame; it is set whenever the
    /// gift is not ready yet.
    /// </summary>
    bool updateLivesTime = false;

    /// <summary>
    /// Anchored positions of the Facebook, Twitter and rewarded-ad items as laid out in the scene,
    /// captured once in Awake. UpdateListCo assigns slot i to the i-th entry of the active list.
    /// </summary>
    List<Vector2> notificationsPositions;

    void Awake()
    {
        notificationsPositions = new List<Vector2>();

        notificationsPositions.Add(notificationFacebook.rectTransform.anchoredPosition);
        notificationsPositions.Add(notificationTwitter.rectTransform.anchoredPosition);
        notificationsPositions.Add(notificationRewardedAd.rectTransform.anchoredPosition);
    }

    void OnEnable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        if(UserInterface.GetInstance().buttonNotifications.hasBadge)
        {
            CustomAnalytics.LogUIEvent("Menu", "Notifications - Badge");
        }
        else
        {
            CustomAnalytics.LogUIEvent("Menu", "Notifications - No Badge");
        }

        // Refreshed first so that UpdateControls and UpdateList below read the current set of
        // active notifications.
        Economy.RefreshActiveNotifications();

        UpdateControls();

        // Slide in user notifications
        UpdateList();

        // If just activated, refresh badge icon if was already showing badge icon
        UserInterface.GetInstance().buttonNotifications.RefreshBadge();

        // Events
        Economy.SharingFinishedEvent += OnSharingFinishedEvent;
        // Handlers are attached after the initial refresh, and OnDisable detaches all three.
        Economy.FinishedWatchingRewardedAdEvent += OnRewardedAdFinished;
        Economy.ActiveNotificationsChangedEvent += OnActiveNotificationsChanged;

        FireDialogEnabledEvent();
    }

    void OnDisable()
    {
        if(Globals.appState == AppState.initializing || Globals.appState == AppState.unknown)
        {
            return;
        }

        Economy.SharingFinishedEvent -= OnSharingFinishedEvent;
        Economy.FinishedWatchingRewardedAdEvent -= OnRewardedAdFinished;
        Economy.ActiveNotificationsChangedEvent -= OnActiveNotificationsChanged;
    }

    /// <summary>
    /// When the gift becomes ready the badge is refreshed and polling stops, but
    /// UpdateNotificationLives still runs once more in that frame to switch the item to its
    /// collectable look.
    /// </summary>
    void Update()
    {
        if(updateLivesTime)
        {
            if(Economy.IsNotificationReadyAndAvailable(NotificationsManager.NotificationName.DailyReward))
            {
                UserInterface.GetInstance().buttonNotifications.RefreshBadge();

                updateLivesTime = false;
            }

            UpdateNotificationLives();
        }
    }



    // UI
    void UpdateControls()
    {
        // Refreshes the quantity shown on all four items, then the daily gift state.
        notificationLives.UpdateQuantity();
        notificationFacebook.UpdateQuantity();
        notificationTwitter.UpdateQuantity();
        notificationRewardedAd.UpdateQuantity();

        UpdateNotificationLives();

        // If the gift is not ready, the countdown polling starts and the OS badge icon is reset.
        if(!Economy.IsNotificationReadyAndAvailable(NotificationsManager.NotificationName.DailyReward))
        {
            updateLivesTime = true;

            // Remove OS badge icon
            Economy.ResetOSNotificationBadgeIcon();
        }
    }

    /// <summary>
    /// Toggles the daily item between a collectable state and a countdown state. Both branches kill
    /// any running tween on the description first, so repeated calls never stack tweens.
    /// </summary>
    void UpdateNotificationLives()
    {
        if(Economy.IsNotificationReadyAndAvailable(NotificationsManager.NotificationName.DailyReward))
        {
            notificationLives.buttonSelf.interactable = true;

            notificationLives.iconMain.sprite = SpriteManager.GetInstance().spriteGiftEnabled;
            notificationLives.iconQuantity.color = Color.white;
            notificationLives.labelQuantity.color = Color.white;

            notificationLives.labelDescription.text = "tap to collect";

            notificationLives.labelDescription.DOKill(false);
            notificationLives.labelDescription.color = notificationLives.labelDescription.color.SetAlpha(1);
            // Pulses the description endlessly between full alpha and 0.2, taking 0.5 s each way.
            notificationLives.labelDescription.DOColor(notificationLives.labelDescription.color.SetAlpha(0.2f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
        }
        else
        {
            notificationLives.buttonSelf.interactable = false;

            notificationLives.iconMain.sprite = SpriteManager.GetInstance().spriteGiftDisabled;
            notificationLives.iconQuantity.color = new Color(0.5f, 0.5f, 0.5f);
            notificationLives.labelQuantity.color = new Color(0.5f, 0.5f, 0.5f);

            int secondsLeft = Economy.GetNotificationRemainingSeconds(NotificationsManager.NotificationName.DailyReward);
            // Splits the remaining seconds into hh:mm:ss. For example, 3725 gives hours 1, minutes
            // (3725 - 3600) / 60 = 2 and seconds 5, shown as 01:02:05.
            int hours = secondsLeft / 3600;
            int minutes = (secondsLeft - hours * 3600) / 60;
            int seconds = (secondsLeft - hours * 3600 - minutes * 60) % 60;

            notificationLives.labelDescription.text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");

            // Stops the pulse from the ready state and restores full alpha, so the countdown text
            // is steady.
            notificationLives.labelDescription.DOKill(false);
            notificationLives.labelDescription.color = notificationLives.labelDescription.color.SetAlpha(1);
        }
    }



    // EVENTS //
    void OnActiveNotificationsChanged()
    {
        UpdateControls();
        UpdateList();
    }

    /// <summary>
    /// Acts only on the platform recorded in OnNotification. A success that matches neither
    /// Facebook nor Twitter grants nothing, but still hides the loading indicator and resets the
    /// platform.
    /// </summary>
    void OnSharingFinishedEvent(bool succes)
    {
        if(succes)
        {
            if(sharePlatform == SocialManager.SharePlatform.Facebook)
            {
                // Attached before the reward so the follow-up runs once, when the dialog reports
                // it has finished updating; the handler removes itself.
                DialogFinishedUpdatingEvent += AfterRewardNotificationFacebook;

                UserInterface.GetInstance().SyncDisplays(false);

                Economy.CompleteNotification(NotificationsManager.NotificationName.Facebook);

                // Animations
                UserInterface.GetInstance().displayAllLives.AddAnimated(Economy.GetNotificationReward(NotificationsManager.NotificationName.Facebook), notificationFacebook.iconQuantity.rectTransform, 80);
            }
            else if(sharePlatform == SocialManager.SharePlatform.Twitter)
            {
                DialogFinishedUpdatingEvent += AfterRewardNotificationTwitter;

                UserInterface.GetInstance().SyncDisplays(false);

                Economy.CompleteNotification(NotificationsManager.NotificationName.Twitter);

                // Animations
                UserInterface.GetInstance().displayAllLives.AddAnimated(Economy.GetNotificationReward(NotificationsManager.NotificationName.Twitter), notificationTwitter.iconQuantity.rectTransform, 80);
            }
        }
        else
        {
            // On failure the busy lock is released here and displays are synced again, because no
            // follow-up will run.
            isBusy = false;
            UserInterface.GetInstance().SyncDisplays(true);
        }

        UserInterface.GetInstance().HideLoading(0.2f);

        sharePlatform = SocialManager.SharePlatform.Other;
    }

    void OnRewardedAdFinished(bool success)
    {
        // Loading is hidden and display syncing is switched off whatever the outcome, before the
        // result is checked.
        UserInterface.GetInstance().HideLoading(0.2f);

        UserInterface.GetInstance().SyncDisplays(false);

        if(success)
        {
            DialogFinishedUpdatingEvent += AfterRewardNotificationVideo;

            // Reward player
            Economy.CompleteNotification(NotificationsManager.NotificationName.RewardedAd);

            // Animations
            UserInterface.GetInstance().displayAllLives.AddAnimated(Economy.GetNotificationReward(NotificationsManager.NotificationName.RewardedAd), notificationRewardedAd.iconQuantity.rectTransform, 80);
        }
        else
        {
            // A failed ad leaves isBusy set until this branch clears it, and re-reads the active
            // notifications first.
            Economy.RefreshActiveNotifications();

            isBusy = false;
            UserInterface.GetInstance().SyncDisplays(true);
        }
    }



    // UI //

    public void OnNotification(NotificationItem notificationItem)
    {
        // Taps are ignored while a share, ad or list relayout is in progress.
        if(isBusy)
        {
            return;
        }

        Audio.PlaySoundButton();

        if(notificationItem.notificationName == NotificationsManager.NotificationName.DailyReward)
        {
            // The daily reward is granted at once, without isBusy. The button is disabled and the
            // label hidden so the item cannot be tapped again during the animation.
            DialogFinishedUpdatingEvent += AfterRewardNotificationLives;

            notificationLives.buttonSelf.interactable = false;

            notificationLives.labelDescription.DOKill(false);
            notificationLives.labelDescription.color = notificationLives.labelDescription.color.SetAlpha(0);

            UserInterface.GetInstance().SyncDisplays(false);

            Economy.CompleteNotification(NotificationsManager.NotificationName.DailyReward);

            // Animations
            UserInterface.GetInstance().displayAllLives.AddAnimated(Economy.GetNotificationReward(NotificationsManager.NotificationName.DailyReward), notificationLives.iconQuantity.rectTransform, 80);
        }
        else if(notificationItem.notificationName == NotificationsManager.NotificationName.Facebook)
        {
            // When sharing is unavailable, the same error dialog is filled with platform-specific
            // text and opened instead of starting a share.
            if(!Economy.isFacebookAvailable)
            {
                dialogNotificationsError.labelTitle.text = "cannot post on facebook!";
                dialogNotificationsError.labelDescription.text = "Please make sure you are connected\nto the internet and Facebook is\nconfigured on your device.";

                UserInterface.GetInstance().OpenModalDialog(dialogNotificationsError, true);
            }
            else
            {
                UserInterface.GetInstance().ShowLoading(0f);

                // The busy flag and platform are set before Share is called, so the result handler
                // sees them even if the event fires right away.
                isBusy = true;
                sharePlatform = SocialManager.SharePlatform.Facebook;
                Economy.Share(SocialManager.SharePlatform.Facebook);
            }
        }
        else if(notificationItem.notificationName == NotificationsManager.NotificationName.Twitter)
        {
            if(!Economy.isTwitterAvailable)
            {
                dialogNotificationsError.labelTitle.text = "cannot post on twitter!";
                dialogNotificationsError.labelDescription.text = "Please make sure you are connected\nto the internet and Twitter is\nconfigured on your device.";

                UserInterface.GetInstance().OpenModalDialog(dialogNotificationsError, true);
            }
            else
            {
                UserInterface.GetInstance().ShowLoading(0f);

                isBusy = true;
                sharePlatform = SocialManager.SharePlatform.Twitter;
                Economy.Share(SocialManager.SharePlatform.Twitter);
            }
        }
        else if(notificationItem.notificationName == NotificationsManager.NotificationName.RewardedAd)
        {
            if(!Economy.isRewardedAdAvailable)
            {
                dialogNotificationsError.labelTitle.text = "cannot load video!";
                dialogNotificationsError.labelDescription.text = "Please make sure you are connected\nto the internet.";

                UserInterface.GetInstance().OpenModalDialog(dialogNotificationsError, true);
            }
            else
            {
                UserInterface.GetInstance().ShowLoading(0f);

                isBusy = true;
                // The music is faded out over 2 s before the ad is shown.
                Audio.StopMusic(2f);
                Economy.ShowRewardedAd();
            }
        }
    }

    /// <summary>
    /// Runs once after the daily reward animation. It redraws the item, restarts countdown polling
    /// if the gift is no longer ready, refreshes the badge, schedules the next OS notification and
    /// releases the busy lock.
    /// </summary>
    void AfterRewardNotificationLives()
    {
        DialogFinishedUpdatingEvent -= AfterRewardNotificationLives;

        UpdateNotificationLives();

        if(!Economy.IsNotificationReadyAndAvailable(NotificationsManager.NotificationName.DailyReward))
        {
            updateLivesTime = true;
        }

        // Remove badge icon
        UserInterface.GetInstance().buttonNotifications.RefreshBadge();

        // Schedule again
        Economy.ScheduleOSNotificationForDailyReward();

        isBusy = false;
    }

    void AfterRewardNotificationFacebook()
    {
        DialogFinishedUpdatingEvent -= AfterRewardNotificationFacebook;

        notificationFacebook.FadeOut(false, 0.1f);
        // The relayout waits 0.2 s, longer than the 0.1 s fade, so the item has faded before the
        // remaining items move into their slots; UpdateListCo then clears isBusy.
        UpdateList(0.2f);

        UserInterface.GetInstance().buttonNotifications.RefreshBadge();
    }

    void AfterRewardNotificationTwitter()
    {
        DialogFinishedUpdatingEvent -= AfterRewardNotificationTwitter;

        notificationTwitter.FadeOut(false, 0.1f);
        UpdateList(0.2f);

        UserInterface.GetInstance().buttonNotifications.RefreshBadge();
    }

    void AfterRewardNotificationVideo()
    {
        DialogFinishedUpdatingEvent -= AfterRewardNotificationVideo;

        notificationRewardedAd.FadeOut(false, 0.1f);
        UpdateList(0.2f);

        UserInterface.GetInstance().buttonNotifications.RefreshBadge();
    }



    /// <summary>
    /// Dismissal is not blocked by isBusy. The item fades out and the list is laid out again after
    /// 0.2 s.
    /// </summary>
    public void OnNotificationClose(NotificationItem notificationItem)
    {
        Audio.PlaySoundButton();

        Economy.DismissNotification(notificationItem.notificationName);

        notificationItem.FadeOut(false, 0.1f);

        UpdateList(0.2f);

        // Refresh badge icon
        UserInterface.GetInstance().buttonNotifications.RefreshBadge();
    }



    void UpdateList(float delay = 0)
    {
        StartCoroutine(UpdateListCo(delay));
    }

    /// <summary>
    /// The three optional items are hidden first, then only those in the active list are shown
    /// again. Slot i goes to the i-th active entry: an immediate refresh (delay 0) snaps items into
    /// place, while a delayed one animates them.
    /// </summary>
    IEnumerator UpdateListCo(float delay)
    {
        yield return new WaitForSeconds(delay);

        notificationFacebook.Hide();
        notificationTwitter.Hide();
        notificationRewardedAd.Hide();

        List<NotificationsManager.NotificationName> activeNotifications = Economy.GetActiveNotifications();

        // An empty active list shows the no-notifications text instead of any item.
        if(activeNotifications.Count == 0)
        {
            textNoNotifications.gameObject.SetActive(true);
        }
        else
        {
            textNoNotifications.gameObject.SetActive(false);

            for(int i = 0; i < activeNotifications.Count; i++)
            {
                NotificationsManager.NotificationName notificationName = activeNotifications[i];

                NotificationItem notificationItem = null;

                // Names with no matching item here leave notificationItem null and are skipped.
                switch(notificationName)
                {
                    case NotificationsManager.NotificationName.Facebook: notificationItem = notificationFacebook; break;
                    case NotificationsManager.NotificationName.Twitter: notificationItem = notificationTwitter; break;
                    case NotificationsManager.NotificationName.RewardedAd: notificationItem = notificationRewardedAd; break;
                }

                if(notificationItem != null)
                {
                    notificationItem.Show();

                    if(delay == 0)
                    {
                        notificationItem.rectTransform.anchoredPosition = notificationsPositions[i];
                    }
                    else
                    {
                        notificationItem.MoveToPosition(notificationsPositions[i], 0);
                    }
                }
            }
        }
        
        // Reached on every path, which ends any busy period started by a share or ad reward.
        isBusy = false;
    }
}
