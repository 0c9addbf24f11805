/*
 * Slides a notifications button in and out and shows a badge with the active notification count.
 * It listens to ActiveNotificationsChangedEvent from Start until destroyed, but a change only
 * schedules a refresh 0.3 s later while the button is slid in and no refresh is pending. SlideOut
 * stops pending refreshes and clears the flags so no badge update lands while it leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ButtonNotifications : GenericDialog {
	public Image imageSelf;
	public Text badgeLabel;
	public Sprite spriteBadgeOff;
	public Sprite spriteBadgeOn;

	private bool isActive;
	[HideInInspector] public bool hasBadge;
	private bool badgeRefreshing;

	private Tweener tweenMove;


	public override void Start() {
		base.Start();

		Economy.ActiveNotificationsChangedEvent += OnActiveNotificationsChanged;
	}

	void OnDestroy() {
		Economy.ActiveNotificationsChangedEvent -= OnActiveNotificationsChanged;
	}

	void OnActiveNotificationsChanged() {
		// badgeRefreshing folds several changes within the delay into one refresh.
		if (isActive && !badgeRefreshing) {
			RefreshBadge(0.3f);
		}
	}

	public void RefreshBadge() {
		int badgeCount = Economy.GetActiveNotificationsCount();

		if (badgeCount == 0) {
			hasBadge = false;

			imageSelf.sprite = spriteBadgeOff;
			badgeLabel.gameObject.SetActive(false);
		} else {
			hasBadge = true;

			imageSelf.sprite = spriteBadgeOn;
			badgeLabel.gameObject.SetActive(true);
			badgeLabel.text = badgeCount.ToString();
		}

		// Cleared here so the next notification change can schedule another refresh.
		badgeRefreshing = false;
	}

	public void RefreshBadge(float delay) {
		badgeRefreshing = true;
		StartCoroutine(RefreshBadgeCo(delay));
	}

	private IEnumerator RefreshBadgeCo(float delay) {
		yield return new WaitForSeconds(delay);

		RefreshBadge();
	}

	public void HideBadge() {
		imageSelf.sprite = spriteBadgeOff;
		badgeLabel.gameObject.SetActive(false);
	}

	public void SlideIn() {
		// A running slide is killed so a reversal starts from the current position.
		if (tweenMove != null) {
			tweenMove.Kill();
			tweenMove = null;
		}

		tweenMove = rectTransform.DOAnchorPos(new Vector2(72f, -255f), 0.3f).SetEase(Ease.OutQuad).SetAutoKill(true).
			OnComplete(delegate() {
				// Changes during the slide are ignored; the badge is read 0.1 s after arrival.
				isActive = true;
				RefreshBadge(0.1f);
			});
	}
	
	public void SlideOut() {
		if (tweenMove != null) {
			tweenMove.Kill();
			tweenMove = null;
		}
		// Cleared at once so no notification change or pending refresh shows the badge while it
		// slides away.
		isActive = false;
		StopAllCoroutines();
		badgeRefreshing = false;

		tweenMove = rectTransform.DOAnchorPos(new Vector2(-180f, -255f), 0.1f).SetEase(Ease.InQuad).SetAutoKill(true);
	}
}
