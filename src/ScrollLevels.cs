/*
 * Builds a horizontally scrolling level map at runtime and drives its fades, next-level highlight
 * and reward animations. On the first Update it creates one ArenaLevel per group of six levels,
 * then a trailing ArenaSoon, and lays them side by side inside the scroll content. It then sizes
 * and scales the content and the overlay layers to match, reorders sibling order and updates each
 * arena's aspect. Level numbers start at 1 and belong to arena (n-1)/6+1. Index 0 of the arenas
 * array is left null, so arena numbers index it directly. isAnimating stays set from the start of
 * a points or unlock animation until its final callback or step clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ScrollLevels : MonoBehaviour {

	public ScrollRectController scrollController;
	public RectTransform[] layers;
	/// <summary>
	/// Filled by Init with one CanvasGroup per entry of layers, in the same order; SetAlpha reads
	/// it, so fading must come after Init.
	/// </summary>
	private CanvasGroup[] layersCanvasGroup;
	public Arena[] arenas;

	public Image[] imagesAniLevel;
	public Image[] imagesAniLevelPoints;

	public bool isAnimating;

	[HideInInspector]
	public float alpha = 1f;
	private Tweener tweenAlpha;
	private Tween tweenLevelBg;
	/// <summary>
	/// One slot per point index 0..4, matching the five badge offsets used in ShowLevelPoints.
	/// </summary>
	private Tweener[] tweenLevelPoints = new Tweener[5];

	bool firstUpdate = true;
	/// <summary>
	/// Setup runs once, on the first Update, in a fixed order: SetParenting and UpdateAspect walk
	/// the arenas array, which only exists after Init.
	/// </summary>
	void Update () {
		if(firstUpdate) {
			firstUpdate = false;
			Init();
			SetParenting();
			UpdateAspect();
		}
	}
	
	public void Init() {
		layersCanvasGroup = new CanvasGroup[layers.Length];
		for(int i=0; i<layers.Length; i++) {
			layersCanvasGroup[i] = layers[i].gameObject.GetComponent<CanvasGroup>();
		}
		float offsetX = 0;
		float currentX = offsetX;
		RectTransform content = scrollController.scrollRect.content;
		int levelsCount = Globals.levelsCount;
		// Ceiling division by six: 14 levels gives 2 plus 1 for the remainder, so 3 arenas. The
		// array then gets two extra slots, the null slot 0 and the ArenaSoon slot after the last
		// ArenaLevel.
		int numberOfArenas = levelsCount / 6;
		if(levelsCount % 6 > 0) {
			numberOfArenas++;
		}
		arenas = new Arena[numberOfArenas+2];
		arenas[0] = null;
		ArenaLevel arenaP = Resources.Load<ArenaLevel>("ArenaLevels");
		for(int i=1; i<=numberOfArenas; i++) {
			ArenaLevel arenaLevel = GameObject.Instantiate<ArenaLevel>(arenaP);
			arenaLevel.arenaNumber = i;
			arenaLevel.scrollLevels = this;
			arenas[i] = arenaLevel;
			arenaLevel.rectTransform.SetParent(content);
			arenaLevel.rectTransform.localScale = Vector3.one;
			// Each arena's x is the running sum of the widths of those before it, all at y -80;
			// currentX then advances by this arena's sizeDelta.x.
			arenaLevel.rectTransform.localPosition = new Vector3 (currentX, -80, 0);
			arenaLevel.rectTransform.anchoredPosition = new Vector3 (currentX, -80, 0);
			arenaLevel.Init();
			currentX += arenaLevel.rectTransform.sizeDelta.x;
		}

		ArenaSoon arenaSoonP = Resources.Load<ArenaSoon>("ArenaSoon");
		var arenaSoon = GameObject.Instantiate<ArenaSoon>(arenaSoonP);
		// Moves the count one past the last ArenaLevel, so with 3 level arenas the ArenaSoon lands
		// at index 4, the last slot of the array.
		numberOfArenas++;
		int key = numberOfArenas;
		arenaSoon.arenaNumber = key;
		arenaSoon.scrollLevels = this;
		arenas[key] = arenaSoon;
		arenaSoon.rectTransform.SetParent(content);
		arenaSoon.rectTransform.localScale = Vector3.one;
		arenaSoon.rectTransform.localPosition = new Vector3 (currentX, -80, 0);
		arenaSoon.rectTransform.anchoredPosition = new Vector3 (currentX, -80, 0);
		arenaSoon.Init();
		currentX += arenaSoon.rectTransform.sizeDelta.x;
		
		currentX += offsetX;
		// With offsetX at 0, the content is exactly as wide as all arenas together, which is what
		// lets the scroll view reach the last one.
		content.sizeDelta = new Vector2(currentX, content.sizeDelta.y);

		//remap to fit on various aspect ratios
		content.localScale = content.localScale * RectTransformAspectScaler.GetScaleForAspectRatio(1f, 1.12f, 1.333333f, 1.777777f);

		// all layers that need to match with levels map - levels map is different in size and is scaled for various aspect ratios
		foreach(RectTransform layer in layers) {
			// Overlay layers copy the content's size and position and get the same aspect factor,
			// so anything placed on them stays aligned with the map.
			layer.sizeDelta = content.sizeDelta;
			layer.localPosition = content.localPosition;
			layer.localScale = layer.localScale * RectTransformAspectScaler.GetScaleForAspectRatio(1f, 1.12f, 1.333333f, 1.777777f);
		}

	}

	/// <summary>
	/// Lets each arena arrange its children first, then moves the animation images to the end of
	/// their parents. UI siblings that come later draw on top, and the level images are moved last.
	/// </summary>
	public void SetParenting() {
		foreach(Arena arena in arenas) {
			if(arena != null) {
				arena.SetParenting();
			}
		}

		//set parenting
		foreach(Image image in imagesAniLevelPoints) {
			image.rectTransform.SetAsLastSibling();
		}
		
		foreach(Image image in imagesAniLevel) {
			image.rectTransform.SetAsLastSibling();
		}

	}

	/// <summary>
	/// Forwards to every arena except the null slot 0.
	/// </summary>
	public void UpdateAspect() {
		foreach(Arena arena in arenas) {
			if(arena != null) {
				arena.UpdateAspect();
			}
		}
	}

	/// <summary>
	/// An index at or past the end logs and returns null; a negative index is not checked and
	/// throws.
	/// </summary>
	public RectTransform GetLayer(int layerIdx) {
		if(layerIdx < layers.Length) {
			return layers[layerIdx];
		}
		Debug.Log("WTF ScrollLevels : canvas layer not found - idx="+layerIdx);
		return null;
	}

	/// <summary>
	/// Also used as the setter of the fade tween. At exactly 0 it deactivates the scroll
	/// controller, so the hidden map can't be scrolled; any other value turns it back on.
	/// </summary>
	public void SetAlpha(float targetAlpha) {
		alpha = targetAlpha;
		for(int i=0; i<layersCanvasGroup.Length; i++) {
			layersCanvasGroup[i].alpha = targetAlpha;
		}
		scrollController.gameObject.SetActive(targetAlpha != 0 );
	}

	/// <summary>
	/// Kills any running fade without jumping it to its end, so two tweens never write alpha at
	/// once. Duration is in seconds.
	/// </summary>
	public void FadeTo(float targetAlpha, float duration) {
		if(tweenAlpha != null) {
			tweenAlpha.Kill(false);
			tweenAlpha = null;
		}
		tweenAlpha = DOTween.To(SetAlpha, alpha, targetAlpha,  duration);
	}

	public void FadeIn(float duration = 0.25f) {
		FadeTo(1f, duration);
	}

	public void FadeOut(float duration = 0.25f) {
		FadeTo(0f, duration);
	}

	/// <summary>
	/// Clears any current highlight first, so it also serves as a reset when no level qualifies and
	/// both outputs come back as -1.
	/// </summary>
	public void StartHighlightNextLevel() {
		StopHighlightNextLevel();
		int highlightArenaNumber;
		int highlightLevelNumber;
		GetHighlightLevel(out highlightArenaNumber, out highlightLevelNumber);
		if(highlightArenaNumber == -1 || highlightLevelNumber == -1) {
			return;
		}

		//get target - level name text
		// Zero-based slot inside the arena: level 14 in arena 3 gives 14-1-12 = 1.
		int arenaLevelNumber = highlightLevelNumber - 1 - (highlightArenaNumber-1)*6;
		RectTransform targetRect = arenas[highlightArenaNumber].levelsTitle[arenaLevelNumber].rectTransform;
		UserInterface.GetInstance().StartHighlighting(targetRect,  1.8f, 1f);
	}

	public void StopHighlightNextLevel() {
		UserInterface.GetInstance().StopHighlighting(1f);
	}

	/// <summary>
	/// Only levels in unlocked arenas are counted, meaning the arena's unlock points are covered by
	/// totalPoints or arenasPurchased is set. The scan records the first such level with record 0
	/// and the highest one with a record above 0. The level after the last played one is preferred,
	/// then the first unplayed one. Example: levels 1 to 7 played and arena 2 unlocked gives arena
	/// 2, level 8.
	/// </summary>
	public void GetHighlightLevel(out int highlightArenaNumber, out int highlightLevelNumber) {
		highlightArenaNumber = -1;
		highlightLevelNumber = -1;

		int firstUnplayedLevel = -1;
		int lastPlayedLevel = -1;
		for(int i=1; i<=Globals.levelsCount; i++) {
			int arena = GetArenaNumber(i);
			if(EconomySettings.GetUnlockPointsForArena(arena) <= Economy.totalPoints || Economy.arenasPurchased) {
				Economy.LevelData levelData = Economy.GetLevelData(i);
				if(levelData.record == 0 && firstUnplayedLevel == -1) {
					firstUnplayedLevel = i;
				}
				if(levelData.record > 0) {
					lastPlayedLevel = i;
				}
			}
		}

		//first check if there is next level in arena that player already played
		if(lastPlayedLevel != -1) {
			int lastPlayedNextLevel = lastPlayedLevel+1;
			int lastPlayedNextLevelArena = (lastPlayedNextLevel-1) / 6 + 1;
			// When the last played level is the final level there is no next one, so the method
			// falls through to the first-unplayed check.
			if(lastPlayedNextLevel <= Globals.levelsCount) {
				//if arene is unlocked (safety check)
				if(EconomySettings.GetUnlockPointsForArena(lastPlayedNextLevelArena) <= Economy.totalPoints || Economy.arenasPurchased) {
					highlightArenaNumber = lastPlayedNextLevelArena;
					highlightLevelNumber = lastPlayedNextLevel;
					return;
				}
			}
		}

		//if not check if there is first unplayed level
		if(firstUnplayedLevel != -1) {
			int firstUnplayedArena = (firstUnplayedLevel-1) / 6 + 1;
			if(EconomySettings.GetUnlockPointsForArena(firstUnplayedArena) <= Economy.totalPoints || Economy.arenasPurchased) {
				highlightArenaNumber = firstUnplayedArena;
				highlightLevelNumber = firstUnplayedLevel;
				return;
			}
		}

		//didn't find any unplayed level, dont highlight anything
	}

	/// <summary>
	/// For each point index i from fromPoints up to toPoints-1, places an animation image on the
	/// level's badge at offset i, starting transparent at 1.5x scale. Each image shrinks to 1x over
	/// 0.3 s, with starts staggered 0.2 s apart. When a tween starts it shows its image, plays a
	/// sound and updates the arena counter. When it ends, the badge takes the sprite for i+1
	/// points. Only the last point continues the chain.
	/// </summary>
	public void ShowLevelPoints(int levelNumber, int fromPoints, int toPoints) {
		isAnimating = true;
		// Five fixed badge offsets, indexed by point number 0..4, so fromPoints and toPoints must
		// lie within 0..5.
		Vector2[] pointsPositions = {new Vector2(-72, 33), new Vector2(0, 33), new Vector2(72, 33), new Vector2(-36, -32), new Vector2(36, -32)};
		int arenaNumber = GetArenaNumber(levelNumber);

		ArenaLevel arena = arenas[arenaNumber] as ArenaLevel;
		Image points = arena.levelsPoints[levelNumber-1 - (arenaNumber-1)*6];
		Text label = arena.levelsTitle[levelNumber-1 - (arenaNumber-1)*6];
		// Puts the title back at its stored start position before the animation runs.
		label.rectTransform.anchoredPosition = arena.levelsTitleInitialPositions[levelNumber-1 - (arenaNumber-1)*6];
		points.gameObject.SetActive(true);
		points.sprite = SpriteManager.GetInstance().spritePoints[fromPoints];
		int delay = 0;
		for(int i=fromPoints; i<toPoints; i++) {
			bool isLastPoint = i == (toPoints-1);
			var targetAniImage = imagesAniLevelPoints[i];
			var targetEndSprite = SpriteManager.GetInstance().spritePoints[i+1];

			targetAniImage.rectTransform.SetParent(points.rectTransform);
			targetAniImage.rectTransform.anchoredPosition = pointsPositions[i];
			targetAniImage.rectTransform.localScale = Vector3.one * 1.5f;
			targetAniImage.gameObject.SetActive(true);
			targetAniImage.color = new Color(1,1,1,0);

			// Counter value shown when this point appears, captured per iteration. With
			// currentPoints 10, fromPoints 2 and i 3, it is 10+3-2+1 = 12.
			int arenaCurrentPoints = arena.currentPoints + i - fromPoints + 1;
			tweenLevelPoints[i] =  targetAniImage.rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic).SetDelay(delay*0.2f).OnStart(delegate {
				label.color = Color.white;
				Audio.PlaySoundPoint();
				targetAniImage.color = new Color(1,1,1,1);
				arena.centerUnlockedLabel.text = arenaCurrentPoints.ToString();
			}).OnComplete(delegate {
				points.sprite = targetEndSprite;
				targetAniImage.gameObject.SetActive(false);
				if(isLastPoint) {
					// Reaching five points runs the wildcard reveal first; any other total
					// finishes directly.
					if(toPoints == 5) {
						OnShowLastPointComplete(levelNumber);
					} else {
						OnShowLevelPointsComplete(levelNumber);
					}
				}
			});
			delay++;
		}
	}

	/// <summary>
	/// Shrinks the points badge to zero over 0.3 s. It then swaps the background to the free-play
	/// sprite and pops both background and wildcard from 1.15x to 1x over 0.2 s. The wildcard's
	/// completion ends the sequence.
	/// </summary>
	private void OnShowLastPointComplete(int levelNumber) {
		int arenaNumber = GetArenaNumber(levelNumber);

		ArenaLevel arena = arenas[arenaNumber] as ArenaLevel;
		Image bg = arena.levelsBg[levelNumber-1 - (arenaNumber-1)*6];
		Image points = arena.levelsPoints[levelNumber-1 - (arenaNumber-1)*6];
		Image wildcard = arena.levelsWildcards[levelNumber-1 - (arenaNumber-1)*6];

		// The wildcard is activated at zero scale so it does not show at full size before its pop.
		wildcard.transform.localScale = Vector3.zero;
		wildcard.gameObject.SetActive(true);

		points.rectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InCubic).SetDelay(0f).OnComplete(delegate {
			bg.sprite = SpriteManager.GetInstance().spriteLevelFreePlay;
			bg.rectTransform.localScale = Vector3.one*1.15f;
			bg.rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic);

			wildcard.rectTransform.localScale = Vector3.one*1.15f;
			wildcard.rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic).OnComplete(delegate {
					OnShowLevelPointsComplete(levelNumber);
			});
		});

	}

	/// <summary>
	/// Shared end of both point paths: refreshes the arena's aspect and clears isAnimating.
	/// </summary>
	private void OnShowLevelPointsComplete(int levelNumber) {
		int arenaNumber = GetArenaNumber(levelNumber);
		ArenaLevel arena = arenas[arenaNumber] as ArenaLevel;
		arena.UpdateAspect();
		isAnimating = false;
	}

	private int GetArenaNumber(int levelNumber) {
		// Six levels per arena: level 6 gives arena 1, level 7 gives arena 2.
		return (levelNumber-1) / 6 + 1;
	}

	public void ShowUnlockArena(int arenaNumber, bool doScroll = true, bool doSound = true) {
		StartCoroutine(ShowUnlockArenaCo(arenaNumber, doScroll, doSound));
	}
	
	/// <summary>
	/// Optionally scrolls to the arena and waits for it to settle. It then switches the arena
	/// centre to the unlocked look with a counter of 0, and reveals each level background 0.1 s
	/// apart.
	/// </summary>
	private IEnumerator ShowUnlockArenaCo(int arenaNumber, bool doScroll, bool doSound) {
		isAnimating = true;
		ArenaLevel arena = arenas[arenaNumber] as ArenaLevel;
		if(doScroll) {
			scrollController.ScrollHorizontalLerpToChild(arena.rectTransform, true);
			// Two frames pass before polling because isScrolling is only recomputed in the
			// controller's LateUpdate. A check made at once could read a false left over from
			// before the content started moving.
			yield return null;
			yield return null;
			while(scrollController.isScrolling) {
				yield return null;
			}
		}

		yield return null;
		arena.centerBg.sprite = SpriteManager.GetInstance().spriteArenaUnlocked;
		arena.centerUnlockedLabel.text = "0";
		arena.centerLockedLock.gameObject.SetActive(false);
		arena.centerLockedPoint.gameObject.SetActive(false);
		arena.centerLockedLabel.gameObject.SetActive(false);
		arena.centerUnlockedPoint.gameObject.SetActive(true);
		arena.centerUnlockedLabel.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.05f);
		
		for(int i=0; i<arena.levelsBg.Length; i++) {
			if(doSound) {
				Audio.PlaySoundUnlockLevel();
			}
			arena.levelsTitle[i].color = new Color(0.9254902f,0.8509804f,0.7490196f,1);
			arena.levelsPoints[i].sprite = SpriteManager.GetInstance().spritePoints[0];
			arena.levelsBg[i].sprite = SpriteManager.GetInstance().spriteLevelUnplayable;
			arena.levelsBg[i].rectTransform.localScale = Vector3.one*1.15f;
			arena.levelsBg[i].rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic);
			yield return new WaitForSeconds(0.1f);
		}

		isAnimating = false;

	}

}
