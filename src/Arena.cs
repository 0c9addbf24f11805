using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One panel of the level map; ScrollLevels sets arenaNumber and scrollLevels, then calls Init,
/// SetParenting and UpdateAspect.
/// </summary>
public class Arena : MonoBehaviour {

	[HideInInspector]
	public int arenaNumber;
	[HideInInspector]
	public ScrollLevels scrollLevels;

	public Text[] levelsTitle;
	public Image[] levelsPoints;
	[HideInInspector]
	public Vector2[] levelsTitleInitialPositions;

	// true while the arena is drawn locked; only level arenas ever lock
	[HideInInspector]
	public bool lockedAspect = false;

	public RectTransform rectTransform {
		get { return transform as RectTransform; }
	}

	public virtual void Init() {
	}

	// parts stay under the arena so they scroll with it
	public virtual void SetParenting() {
	}

	public virtual void UpdateAspect() {
	}
}
