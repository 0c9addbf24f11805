/*
 * Forwards a tap to UserInterface.OnLevelTap with this button's level number and game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour {
	public int levelNumber = -1;
	public GameMode gameMode = GameMode.Unknown;
	public Button button;
	public RectTransform rectTransform;


	public void OnButton() {
		UserInterface.GetInstance().OnLevelTap(levelNumber, gameMode);
	}
}
