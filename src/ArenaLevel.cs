/*
 * Fills one level arena's slots and centre badge from the saved economy. Init, run once, numbers
 * each slot's title and button and stores where each title was placed in the layout. UpdateAspect
 * decides whether the arena is drawn locked, then sets every slot's background, point icon,
 * wildcard mark, title colour and title place, and sums the slots' points for the centre label.
 * UpdateAspect relies on Init having filled levelsTitleInitialPositions first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arena of 6 levels: slot i holds level (arenaNumber-1)*6+i+1. Locked while the total points are
/// below its unlock threshold, unless arenas were purchased.
/// </summary>
public class ArenaLevel : Arena {

	public ButtonLevel[] levelButtons;
	public Image[] levelsBg;
	public Image[] levelsWildcards;

	public Image centerBg;
	public Image centerLockedLock;
	public Image centerLockedPoint;
	public Text centerLockedLabel;
	public Image centerUnlockedPoint;
	public Text centerUnlockedLabel;

	[HideInInspector]
	public int currentPoints;

	public override void Init() {
		// Taken before any title is moved, because UpdateAspect puts titles back to these
		// positions for played or locked levels.
		levelsTitleInitialPositions = new Vector2[levelsTitle.Length];
		for(int i=0; i<levelsTitle.Length; i++) {
			int levelNumber = GetLevelNumber(i);
			levelsTitleInitialPositions[i] = levelsTitle[i].rectTransform.anchoredPosition;
			levelsTitle[i].text = levelNumber.ToString();
			// Each slot's button gets the same number its title shows, in Normal mode.
			levelButtons[i].levelNumber = levelNumber;
			levelButtons[i].gameMode = GameMode.Normal;
		}
	}

	/// <summary>
	/// Slots are numbered six per arena: arena 3, slot 0 gives (3-1)*6+0+1 = 13, and slot 5 gives
	/// 18.
	/// </summary>
	int GetLevelNumber(int slot) {
		return (arenaNumber-1)*6 + slot + 1;
	}

	public override void UpdateAspect() {
		SpriteManager sprites = SpriteManager.GetInstance();
		// Total points needed to unlock this arena; also shown on the centre label while locked.
		int unlockPoints = EconomySettings.GetUnlockPointsForArena(arenaNumber);
		// same test as ScrollLevels.GetHighlightLevel
		lockedAspect = !(unlockPoints <= Economy.totalPoints || Economy.arenasPurchased);

		// Recomputed from zero on each call, so repeated calls don't add up.
		currentPoints = 0;
		for(int i=0; i<levelsBg.Length; i++) {
			Economy.LevelData levelData = Economy.GetLevelData(GetLevelNumber(i));
			int points = levelData.currentPoints;
			currentPoints += points;
			// A record above zero means the level has been finished at least once.
			bool played = levelData.record > 0;
			// unplayed levels hide their points and centre the title on the level
			levelsPoints[i].gameObject.SetActive(lockedAspect || (played && points < 5));
			// Resets the icon's scale on every call, so any scaling done to it elsewhere doesn't
			// persist.
			levelsPoints[i].rectTransform.localScale = Vector3.one;
			// In an unlocked arena the wildcard mark replaces the point icon on a level with the
			// full 5 points; a locked arena shows no wildcard marks.
			levelsWildcards[i].gameObject.SetActive(!lockedAspect && points == 5);
			// Played or locked levels keep the title at its stored place; an unplayed level in an
			// unlocked arena has its title moved onto its background's position.
			levelsTitle[i].rectTransform.anchoredPosition = (lockedAspect || played) ? levelsTitleInitialPositions[i] : levelsBg[i].rectTransform.anchoredPosition;
			if(lockedAspect) {
				levelsBg[i].sprite = sprites.spriteLevelLocked;
				levelsPoints[i].sprite = sprites.spritePointsLocked;
				levelsTitle[i].color = new Color(0.5f,0.46f,0.4f,1);
			} else {
				// Five points gives the free-play sprite; otherwise a finished level gets the
				// played sprite and an unfinished one the unplayable sprite.
				levelsBg[i].sprite = points == 5 ? sprites.spriteLevelFreePlay : (played ? sprites.spriteLevelPlayed : sprites.spriteLevelUnplayable);
				// Indexes spritePoints by the level's points, so that array needs an entry for
				// every value from 0 to 5.
				levelsPoints[i].sprite = sprites.spritePoints[points];
				levelsTitle[i].color = played ? Color.white : new Color(0.9254902f,0.8509804f,0.7490196f,1);
			}
		}

		// A locked arena shows the lock, point icon and unlock threshold; an unlocked one shows
		// the points summed over its slots.
		centerBg.sprite = lockedAspect ? sprites.spriteArenaLocked : sprites.spriteArenaUnlocked;
		centerLockedLabel.text = unlockPoints.ToString();
		centerUnlockedLabel.text = currentPoints.ToString();
		centerLockedLock.gameObject.SetActive(lockedAspect);
		centerLockedPoint.gameObject.SetActive(lockedAspect);
		centerLockedLabel.gameObject.SetActive(lockedAspect);
		centerUnlockedPoint.gameObject.SetActive(!lockedAspect);
		centerUnlockedLabel.gameObject.SetActive(!lockedAspect);
	}
}
