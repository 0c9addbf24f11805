/*
 * A rewards-panel row for one notification type: UpdateQuantity shows that type's reward from
 * Economy, and MoveToPosition slides the row to a new anchored position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One row of the rewards panel; its buttons call DialogNotifications.OnNotification/OnNotificationClose.
/// </summary>
public class NotificationItem : GenericDialog
{
	public NotificationsManager.NotificationName	notificationName;
	public Button			buttonSelf;
	public Image			iconMain;
	public Image			iconQuantity;
	public Text				labelQuantity;
	public Text				labelDescription;


	public void UpdateQuantity()
	{
		labelQuantity.text		= Economy.GetNotificationReward(notificationName).ToString();
	}

	public void MoveToPosition(Vector2 position, float delay)
	{
		rectTransform.DOKill();
		// Killing first stops any slide still running, so a new call starts from the current
		// position.
		rectTransform.DOAnchorPos(position, 0.2f).SetDelay(delay).SetEase(Ease.OutQuad);
	}
}
