using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Level preview dialog: shows the point bar, the stored record and the time needed for the next
/// point, and routes Play to the level, the no-lives free-play offer, or the low-lives shop.
/// </summary>
public class DialogPlayPoints : GenericDialog
{
	public int				levelNumber;
	public Text				titleLabel;
	public Image[]			titlePoints;
	public Text				currentTimeMinSec;
	public Text				currentTimeHundreds;
	public Text				nextTimeLabel;
	public Text				nextTimeMinSec;
	public Text				nextTimeHundreds;
	public Text				nextTimeMinSecDif;
	public Text				nextTimeHundredsDif;
	public Button			buttonPlay;
	public Button			buttonPlayWildcard;


	/// <summary>
	/// Skipped while app state is unknown or update, so no data is read and no event is subscribed
	/// before the scene is ready.
	/// </summary>
	void OnEnable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		UpdateDialogData();

		Economy.LivesChangedEvent			+= OnLivesChangedEvent;

		FireDialogEnabledEvent();
	}

	/// <summary>
	/// Uses the same state guard as OnEnable so that the unsubscribe here pairs with the subscribe
	/// there.
	/// </summary>
	void OnDisable()
	{
		// May be disabled on start due to coming scene update.
		if (Globals.appState == AppState.unknown || Globals.appState == AppState.update)
			return;

		Economy.LivesChangedEvent			-= OnLivesChangedEvent;
	}

	void UpdateDialogData()
	{
		Economy.LevelData		levelData			= Economy.GetLevelData(levelNumber);

		titleLabel.text = "LEVEL " + levelNumber;

		// Update points bar to look same like in level end results. It's read easier.

		for (int i = 0; i < titlePoints.Length; i++)
		{
			// Points are 0-based slots: with 2 current points, images 0 and 1 are white and the
			// rest are dark grey.
			if (i < levelData.currentPoints)
				titlePoints[i].color = Color.white;
			else
				titlePoints[i].color = new Color(0.118f, 0.118f, 0.118f, 1f);
		}

		// Shows the number of the next point to earn, e.g. "3" when 2 points are held.
		nextTimeLabel.text = (levelData.currentPoints + 1).ToString();

		// Update record times.
		int		timeMin, timeSec, timeHundreds;

		float	record				= levelData.record;
		// Indexes the time table by currentPoints, so the table needs one more entry than the
		// highest point count shown here or the lookup goes out of range.
		float	requiredTime		= Economy.GetPointTimesForLevel(levelNumber)[levelData.currentPoints];

		// A record of zero means the level has never been finished, so dashes are shown and the
		// difference row is hidden.
		if (record == 0)
		{
			currentTimeMinSec.text				= "- - : - -";
			currentTimeHundreds.text			= string.Empty;

			nextTimeMinSecDif.gameObject.SetActive(false);
			nextTimeHundredsDif.gameObject.SetActive(false);
		}
		else
		{
			Utils.GetSplitedTime(record, out timeMin, out timeSec, out timeHundreds);
			currentTimeMinSec.text				= timeMin.ToString("00") + ":" + timeSec.ToString("00") + ".";
			currentTimeHundreds.text			= timeHundreds.ToString("00");

			// With a record of 75.40 and a required time of 70.00, the difference is 5.40, shown
			// as "-00:05." and "40".
			float		difference			= Mathf.Abs(record - requiredTime);

			Utils.GetSplitedTime(difference, out timeMin, out timeSec, out timeHundreds);

			nextTimeMinSecDif.gameObject.SetActive(true);
			nextTimeHundredsDif.gameObject.SetActive(true);

			nextTimeMinSecDif.text				= "-" + timeMin.ToString("00") + ":" + timeSec.ToString("00") + ".";
			nextTimeHundredsDif.text			= timeHundreds.ToString("00");
		}

		Utils.GetSplitedTime(requiredTime, out timeMin, out timeSec, out timeHundreds);
		nextTimeMinSec.text						= timeMin.ToString("00") + ":" + timeSec.ToString("00") + ".";
		nextTimeHundreds.text					= timeHundreds.ToString("00");

		// Buttons are not updated by events since lives update almost at the same time dialog update. It's logical to update it same time with dialog.
	}

	void UpdateButtonPlay()
	{
		if (Economy.hasInstance)
			buttonPlay.interactable		= Economy.lives > 0;
	}


	/// <summary>
	/// Subscribed in OnEnable but has an empty body, so lives changes do not refresh this dialog.
	/// </summary>
	void OnLivesChangedEvent(int delta)
	{
	}

	#region Buttons

	public void OnButtonPlay()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Play");

		// Block if no lives left.
		if (Economy.lives == 0)
		{
			// If no lives just open special “no lives” dialog.
			if (Economy.wildcards > 0)
			{
				// If have wildcards offer wild card.
				CustomAnalytics.LogUIEvent("Menu", "Play - Zero Lives");

				// The current dialog is closed before the next one opens, and levelNumber is set
				// before opening so that its OnEnable sees the right level.
				UserInterface.GetInstance().CloseModalDialog(true);
				UserInterface.GetInstance().dialogNoLivesWildcard.levelNumber = levelNumber;
				UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogNoLivesWildcard, false);
			}
			else
			{
				// Otherwise show standard shop screen to purchase – it can not close self and can be confusing.

				UserInterface.GetInstance().CloseModalDialog(true);
				UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogLowLives, false);
			}
		}
		else
		{
			// The game only starts when lives are above zero.
			UserInterface.GetInstance().CloseModalDialog(false);
			UserInterface.GetInstance().StartLevel(levelNumber, GameMode.Normal);
		}
	}

	public void OnButtonPlayWildcard()
	{
		Audio.PlaySoundButton();

		CustomAnalytics.LogUIEvent("Menu", "Free Play");

		// With free-play cards, this dialog is replaced by the confirm dialog; without any, the
		// no-cards notice opens.
		if (Economy.wildcards > 0)
		{
			UserInterface.GetInstance().CloseModalDialog(true);
			UserInterface.GetInstance().dialogPlayWildcardActivate.levelNumber = levelNumber;
			UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogPlayWildcardActivate, true);
		}
		else
			UserInterface.GetInstance().OpenModalDialog(UserInterface.GetInstance().dialogNoWildcards, true);
	}

	#endregion
}
