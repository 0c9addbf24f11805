/*
 * Drives the end-of-level dialog by comparing the level data captured at level start with the time
 * just played. From that it picks one of three layouts, fills the time displays and plays the
 * reward animations. OnEnable turns touch off and runs this through UpdateDialogData, whose
 * DOTween sequence animates newly earned points, may open the five-point dialog and add record
 * lives, then turns touch back on. Share buttons take a screenshot once per showing before calling
 * Economy.Share behind a loading overlay. Replay and Menu fade out and restart or leave the level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class DialogFinish : GenericDialog {
	public int levelNumber;
	public int oldPoints;
	public float oldTime;
	public float newTime;
	public int newPoints;

	public Text titleLabel;
	public Image[] titlePoints;
	public Text leftTimeMinSec;
	public Text leftTimeHundreds;
	public Text leftTimeMinSecDif;
	public Text leftTimeHundredsDif;
	public Image rightTimeImageBg;
	public Text rightTimeLabel;
	public Text rightTimeLabelPoint;
	public Image rightTimeImagePoint;
	public Text rightTimeMinSec;
	public Text rightTimeHundreds;
	public Text rightTimeMinSecDif;
	public Text rightTimeHundredsDif;
	public RectTransform parentTimeDisplay;
	public GameObject parentFreePlayDescription;
	public GameObject parentNewRecord;
	public Text textQuantityRecordReward1;
	public Text textNewRecord;
	public RectTransform recordAnimationOrigin;
	public Button buttonReplay;
	public Button buttonMenu;
	public Button buttonShareFacebook;
	public Button buttonShareTwitter;
	public Button buttonShareOther;

	private Sequence sequenceNewRecord;
	private bool shareScreenShotReady;


	void OnEnable() {
		// Unlike the menu dialogs, this guard skips the menu and unknown states, and OnDisable
		// repeats it so the sharing subscription stays paired.
		if (Globals.appState == AppState.menu || Globals.appState == AppState.unknown) return;

		parentTimeDisplay.anchoredPosition = Vector2.up * 520f;

		buttonShareFacebook.gameObject.SetActive(false);
		buttonShareTwitter.gameObject.SetActive(false);
		buttonShareOther.gameObject.SetActive(false);

		Economy.SharingFinishedEvent += OnSharingFinishedEvent;
		
		// Input stays off until OnAnimationFinish runs at the end of the sequence built in
		// UpdateDialogData.
		UserInterface.touchActive = false;
		// Makes the first share of this showing take a fresh screenshot.
		shareScreenShotReady = false;

		UpdateDialogData();

		UserInterface.GetInstance().ShowInGameDarken(null);

		CustomAnalytics.LogUIEvent("Game", "Finish");

		FireDialogEnabledEvent();
	}

	void OnDisable() {
		if (Globals.appState == AppState.menu || Globals.appState == AppState.unknown) return;

		Economy.SharingFinishedEvent -= OnSharingFinishedEvent;

		// The record blink loops forever, so it must be killed here or it would keep tweening the
		// label after the dialog closes.
		if (sequenceNewRecord != null) sequenceNewRecord.Kill();
		sequenceNewRecord = null;

		UserInterface.GetInstance().HideInGameDarken();
	}

	void UpdateDialogData() {
		levelNumber = Game.currentLevelNumber;
		Economy.LevelData oldData = UserInterface.GetInstance().levelDataOnLevelStart;

		oldPoints = oldData.currentPoints;
		oldTime = oldData.record;
		newTime = Game.levelTime;

		newPoints = Economy.GetNumberOfPointsForTime(levelNumber, newTime);

		float pointThreshold = 0f;
		int pointsForThreshold = 0;

		float leftTime, rightTime, timeDif;
		leftTime = newTime;
		rightTime = 0f;
		timeDif = 0f;

		int minutes, seconds, hundreds;

		bool showTimesDif = false;
		bool showRightTime = false;
		bool showBestTimeLabel = false;
		bool showPointsOnRightTime = false;
		bool showFreePlayDes = false;
		bool showNewRecord = false;

		// Five points were already held at level start, so the right side shows the best time.
		// Example: old record 42.50 and new 45.00 give timeDif -2.50, shown as "-00:02.50"; a new
		// 40.00 beats it and shows the record panel instead of a difference.
		if (oldPoints == 5) {
			// Free play
			showFreePlayDes = true;
			showRightTime = true;
			showBestTimeLabel = true;

			if (newTime < oldTime) {
				// New record today
				rightTime = newTime;

				showFreePlayDes = false;
				showNewRecord = true;
				showTimesDif = false;

			} else {
				// Not new record
				rightTime = oldTime;

				if (oldTime != newTime) {
					timeDif = oldTime - newTime;
					showTimesDif = true;
				}
			}
		} else if (newPoints == 5) {
			// Free play - just got 5 stars now
			showFreePlayDes = true;
			// This run reached five points for the first time, so its own time is the best and no
			// difference is shown.
			showRightTime = true;
			showBestTimeLabel = true;
			rightTime = newTime;

			showTimesDif = false;
		} else {
			// The target is the point after the higher of old and new: old 2 and new 3 give
			// nextPoint 4 and read index 3, since the array holds point n at n - 1. Both counts
			// are below five here, so nextPoint is at most 5.
			int nextPoint;
			if (newPoints > oldPoints) {
				nextPoint = newPoints + 1;
			} else {
				nextPoint = oldPoints + 1;
			}

			pointThreshold = Economy.GetPointTimesForLevel(levelNumber)[nextPoint - 1];
			rightTime = pointThreshold;
			// Positive when the run was under the threshold; threshold 30.00 and time 34.20 give
			// -4.20, shown as "-00:04.20".
			timeDif = pointThreshold - newTime;
			showRightTime = true;
			showTimesDif = true;
			showPointsOnRightTime = true;
			pointsForThreshold = nextPoint;
		}

		// The free play description or record panel need the taller layout: 1220 - 180 = 1040
		// instead of 1100 - 180 = 920.
		float newRectHeight = 1100f;
		if (showFreePlayDes) newRectHeight = 1220f;
		if (showNewRecord) newRectHeight = 1220f;
		newRectHeight -= 180f;
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newRectHeight);

		int oldPointsCount = oldData.currentPoints;

		titleLabel.text = "Level " + levelNumber;
		// Scale is reset in case an earlier earn animation was cut short; only points held at
		// level start are white, so newly earned ones light up during the sequence.
		for (int k = 0; k < titlePoints.Length; k++) {
			titlePoints[k].rectTransform.localScale = Vector3.one;

			if (k < oldPointsCount) titlePoints[k].color = Color.white;
			else titlePoints[k].color = new Color(0.118f, 0.118f, 0.118f, 1f);
		}

		textQuantityRecordReward1.text = "+" + Economy.livesForRecord.ToString();

		Utils.GetSplitedTime(leftTime, out minutes, out seconds, out hundreds);
		leftTimeMinSec.text = minutes.ToString("00") + ":" + seconds.ToString("00") + ".";
		leftTimeHundreds.text = hundreds.ToString("00");

		leftTimeMinSecDif.gameObject.SetActive(false);
		leftTimeHundredsDif.gameObject.SetActive(false);

		rightTimeLabel.gameObject.SetActive(true);

		rightTimeLabel.text = "TIME FOR";
		rightTimeLabel.rectTransform.anchoredPosition = new Vector2(240f, 80f);
		if (showBestTimeLabel) {
			rightTimeLabel.text = "BEST";
			rightTimeLabel.rectTransform.anchoredPosition = new Vector2(290f, 80f);
		}
		rightTimeLabelPoint.gameObject.SetActive(showPointsOnRightTime);
		rightTimeImagePoint.gameObject.SetActive(showPointsOnRightTime);
		if (showPointsOnRightTime) rightTimeLabelPoint.text = pointsForThreshold.ToString();

		rightTimeImageBg.gameObject.SetActive(showRightTime);
		rightTimeMinSec.gameObject.SetActive(showRightTime);
		rightTimeHundreds.gameObject.SetActive(showRightTime);
		if (showRightTime) {
			Utils.GetSplitedTime(rightTime, out minutes, out seconds, out hundreds);
			rightTimeMinSec.text = minutes.ToString("00") + ":" + seconds.ToString("00") + ".";
			rightTimeHundreds.text = hundreds.ToString("00");
		}

		rightTimeMinSecDif.gameObject.SetActive(showTimesDif);
		rightTimeHundredsDif.gameObject.SetActive(showTimesDif);
		if (showTimesDif) {
			Utils.GetSplitedTime(Mathf.Abs(timeDif), out minutes, out seconds, out hundreds);

			// Zero or negative differences get "-", so equal times would read "-00:00.00".
			rightTimeMinSecDif.text = (timeDif > 0f) ? "+" : "-";
			rightTimeMinSecDif.text += minutes.ToString("00") + ":" + seconds.ToString("00") + ".";
			rightTimeHundredsDif.text = hundreds.ToString("00");
		}

		parentFreePlayDescription.SetActive(showFreePlayDes);
		parentNewRecord.SetActive(showNewRecord);

		Economy.Save();

		// Steps are appended in order, so points, the five-point dialog, record lives and the
		// touch re-enable play one after another.
		Sequence sequence = DOTween.Sequence();
		
		if (oldData.currentPoints < newPoints) {
			// Left
			float animDelay = 0.4f;
			float time = 0.2f;
			float delay = 0f;
			
			sequence.AppendInterval(animDelay);
			// Old 2 and new 4 animate titlePoints[2] then [3], each popping from 1.5 scale back to
			// 1 over 0.2 s while adding one to the shared points display.
			for (int k = oldData.currentPoints; k < newPoints; k++) {
				// Pentru scope
				Image point = titlePoints[k];
				
				// The delegates capture the per-iteration point rather than k, whose single
				// variable would hold newPoints by the time they run.
				sequence.AppendCallback(delegate() {
					point.rectTransform.localScale = Vector3.one * 1.5f;
				});
				
				sequence.Append(point.rectTransform.DOScale(Vector3.one, time).
				                SetEase(Ease.OutCubic).
					OnStart(delegate() {
							Audio.PlaySoundPoint();
							
							UserInterface.GetInstance().displayAllPoints.Add(1);
				      		point.color = new Color(1f, 1f, 1f, 1f);
				      }).
					OnComplete(delegate() {
							point.rectTransform.localScale = Vector3.one;
						}));
				
				sequence.AppendInterval(delay);
			}
			
			if (newPoints == 5) {
				UserInterface.GetInstance().dialogFinish5Points.rectTransform.anchoredPosition = Vector2.up * 23f;
				
				sequence.AppendCallback(delegate() {
					UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogFinish5Points, false);
				});
			}
		}
		
		if (showNewRecord) {
			// Read up front so the sequence waits for the lives animation before its final
			// interval.
			float durationAdd = UserInterface.GetInstance().displayAllLives.GetAddAnimationDuration(Economy.livesForRecord, true, true);
			
			sequence.AppendCallback(delegate() {
				UserInterface.GetInstance().displayAllLives.AddAnimated(Economy.livesForRecord, recordAnimationOrigin, 60f, false);
			});
			
			sequence.AppendInterval(durationAdd);
			
			// Alpha is set to 1 first so the blink fades to 0 and back to 1; one cycle lasts 0.8 s
			// and runs outside the main sequence.
			textNewRecord.color = Utils.SetAlpha(textNewRecord.color, 1f);
			float blinkTime = 0.2f;
			
			sequenceNewRecord = DOTween.Sequence();
			sequenceNewRecord.Append(textNewRecord.DOColor(Utils.SetAlpha(textNewRecord.color, 0f), blinkTime));
			sequenceNewRecord.AppendInterval(0.2f);
			sequenceNewRecord.Append(textNewRecord.DOColor(Utils.SetAlpha(textNewRecord.color, 1f), blinkTime));
			sequenceNewRecord.AppendInterval(0.2f);
			sequenceNewRecord.SetLoops(-1);
			
			sequenceNewRecord.Play();
		}

		// With no new points and no record, the sequence is only this 0.25 s pause before touch
		// returns.
		sequence.AppendInterval(0.25f);
		sequence.AppendCallback(OnAnimationFinish);

		sequence.Play();
	}

	void OnAnimationFinish() {
		UserInterface.touchActive = true;
	}

	void OnSharingFinishedEvent(bool succes) {
		UserInterface.GetInstance().HideLoading(0.2f);
	}

	public void OnButtonShareFacebook() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Game", "Finish - Facebook");

		UserInterface.GetInstance().ShowLoading();
		StartCoroutine(StartShare(SocialManager.SharePlatform.Facebook));
	}

	public void OnButtonShareTwitter() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Game", "Finish - Twitter");

		UserInterface.GetInstance().ShowLoading();
		StartCoroutine(StartShare(SocialManager.SharePlatform.Twitter));
	}

	public void OnButtonShareOther() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Game", "Finish - Other");

		UserInterface.GetInstance().ShowLoading();
		StartCoroutine(StartShare(SocialManager.SharePlatform.Other));
	}

	private IEnumerator StartShare(SocialManager.SharePlatform sharePlatform) {
		yield return null;		// Just wait 1 frame allow the loading screen to be displayed

		// Later share taps reuse this screenshot; the record flag uses the same test as the
		// new-record layout in UpdateDialogData.
		if (!shareScreenShotReady) {
			bool isRecord = false;
			if (UserInterface.GetInstance().levelDataOnLevelStart.currentPoints == 5 &&
			    UserInterface.GetInstance().levelDataOnLevelStart.record > Game.levelTime) isRecord = true;

			ShareScreenshot.TakeScreenshotInstant(Game.currentLevelNumber, Game.levelTime, isRecord);
			shareScreenShotReady = true;

			// Daca luam aici screenshot-ul, sa mai aflam 2 frame-uri. Sa reactualizam screen-ul
			yield return null;
			yield return null;
		}

		Economy.Share(sharePlatform, false, string.Empty);
	}

	public void OnButtonReplay() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Game", "Finish - Replay");

		FadeOut(true);

		UserInterface.GetInstance().dialogsTouchCatcher.gameObject.SetActive(false);

		// Replaying a level that now has five points restarts it in the wildcard mode.
		if (newPoints == 5) Game.currentGameMode = GameMode.NormalWildcard;

		UserInterface.GetInstance().OnRestartGame();
	}

	public void OnButtonMenu() {
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Game", "Finish - Next");

		FadeOut(true);

		UserInterface.GetInstance().dialogsTouchCatcher.gameObject.SetActive(false);

		UserInterface.GetInstance().ExitLevel();
	}
}
