/*
 * Runs a paged help dialog in which helpImages, helpLabels and pageImages share one index per
 * page. OnEnable resets to the first page; each Next tap crossfades to the next image, swaps the
 * label and moves the page indicator, and Next on the last page closes the modal dialog. OnDisable
 * logs where it closed and stores the viewed flag that WasViewed reads. Start moves the pivot
 * before the base setup runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogHelp : GenericDialog {
	private const string wasViewedPPKey = "HelpDialogWasViewed";

	public RectTransform pivotRect;
	public Image[] helpImages;
	public Text[] helpLabels;
	public Image[] pageImages;
	private int currentIndex;
	public Button buttonNext;


	public static bool WasViewed() {
		return UserPrefs.getBool(wasViewedPPKey, false);
	}

	public override void Start() {
		UpdatePivot();

		base.Start();
	}

	void OnEnable() {
		if (Globals.appState == AppState.initializing || Globals.appState == AppState.unknown) return;

		SetFirstPage();

		FireDialogEnabledEvent();
	}
	
	void OnDisable() {
		if (Globals.appState == AppState.initializing || Globals.appState == AppState.unknown) return;

		string clickName = "Next";
		// Closing on the third page logs "Close - Step 3"; an index of 4 or more, as after the
		// final Next, logs "Close - Next".
		if (currentIndex < 4) {
			clickName = "Step " + (currentIndex + 1).ToString();
		}
		CustomAnalytics.LogUIEvent("Help", "Close - " + clickName);

		UserPrefs.setBool(wasViewedPPKey, true);
	}

	/// <summary>
	/// Moves the pivot onto pivotRect without moving the rect on screen: size 800x600 with
	/// pivotRect at local (200, -150) turns pivot (0.5, 0.5) into (0.75, 0.25) and shifts
	/// localPosition by (200, -150).
	/// </summary>
	void UpdatePivot() {
		if (rectTransform == null) return;

		Vector2 size = rectTransform.rect.size;
		
		Vector3 posLocal = rectTransform.InverseTransformPoint(pivotRect.position);
		
		Vector2 deltaPivot = new Vector2(posLocal.x, posLocal.y);
		deltaPivot.x /= size.x;
		deltaPivot.y /= size.y;
		Vector2 newPivot = rectTransform.pivot + deltaPivot;
		
		Vector2 deltaP = rectTransform.pivot - newPivot;
		
		Vector3 delta = new Vector3(deltaP.x * size.x, deltaP.y * size.y);
		rectTransform.pivot = newPivot;
		rectTransform.localPosition -= delta;
	}

	void SetFirstPage() {
		// Other arrays are indexed by k too, so they need as many entries; tweens are killed and
		// alpha restored so a half-done crossfade cannot hide or dim a page.
		for (int k = 0; k < pageImages.Length; k++) {
			helpImages[k].DOKill();
			helpLabels[k].DOKill();

			if (k == 0) {
				pageImages[k].color = Color.white;
				helpImages[k].gameObject.SetActive(true);
				helpLabels[k].gameObject.SetActive(true);
			} else {
				pageImages[k].color = Color.grey;
				helpImages[k].gameObject.SetActive(false);
				helpLabels[k].gameObject.SetActive(false);
			}

			helpImages[k].color = Utils.SetAlpha(helpImages[k].color, 1f);
			helpLabels[k].color = Utils.SetAlpha(helpLabels[k].color, 1f);
		}
		currentIndex = 0;

		CustomAnalytics.LogUIEvent("Help", "Step 1");
	}

	/// <summary>
	/// A next page must exist, which OnButtonNext checks; the image fades out and in over 0.15 s
	/// each while labels swap at once.
	/// </summary>
	void AdvancePage() {
		pageImages[currentIndex].color = Color.grey;
		pageImages[currentIndex + 1].color = Color.white;

		Image currHelpImage = helpImages[currentIndex];
		Image nextHelpImage = helpImages[currentIndex + 1];

		nextHelpImage.gameObject.SetActive(true);
		nextHelpImage.color = Utils.SetAlpha(nextHelpImage.color, 0f);

		currHelpImage.DOColor(Utils.SetAlpha(currHelpImage.color, 0f), 0.15f).
			OnComplete(delegate() {
				currHelpImage.gameObject.SetActive(false);
				nextHelpImage.DOColor(Utils.SetAlpha(nextHelpImage.color, 1f), 0.15f);
			});

		Text currLabel = helpLabels[currentIndex];
		Text nextLabel = helpLabels[currentIndex + 1];
		
		currLabel.gameObject.SetActive(false);
		nextLabel.gameObject.SetActive(true);

		currentIndex++;

		CustomAnalytics.LogUIEvent("Help", "Step " + (currentIndex + 1).ToString());
	}

	public void OnButtonNext() {
		if (currentIndex < pageImages.Length - 1) {
			AdvancePage();
		} else {
			currentIndex++;
			UserInterface.GetInstance().CloseModalDialog(true);
		}
	}
}
