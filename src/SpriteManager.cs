/*
 * Holds the sprites used by the UI and hands them out through a lazily found single instance.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour {

	public Sprite spriteSoundOn, spriteSoundOff;
	public Sprite spriteMusicOn, spriteMusicOff;
		
	public Sprite spriteArenaLocked, spriteArenaUnlocked;
	public Sprite spriteLevelLocked, spriteLevelUnplayable, spriteLevelPlayed, spriteLevelFreePlay;
	public Sprite spritePointsLocked;
	/// <summary>
	/// Indexed by point count: ScrollLevels reads entries 0 to 5.
	/// </summary>
	public Sprite[] spritePoints;

	public Sprite spriteIconPoint, spriteIconLife, spriteIconWildcard;

	public Sprite spriteGiftEnabled, spriteGiftDisabled;
	

	//singleton implementation
	private static SpriteManager instance;  
	private static GameObject parentObject;
	
	public static SpriteManager GetInstance() {
		// Looks up a scene object named "SpriteManager" while no live instance is held, and
		// returns null if none is found.
		if(!instance) {
			//find game object and apply script if not initiated
			parentObject = GameObject.Find("SpriteManager");
			if(parentObject != null) {
				instance = parentObject.GetComponent<SpriteManager>();
			}
		}
		return instance;
	}
}
