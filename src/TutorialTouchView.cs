using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows a recorded swipe: the hand moves from start to end; positions are 0..1 screen fractions.
/// </summary>
public class TutorialTouchView : MonoBehaviour {

	public Image hand;

	public void ShowSwipe(Vector3 startPos, Vector3 endPos, float duration, bool showHand) {
		hand.rectTransform.DOKill(false);
		hand.gameObject.SetActive(showHand);
		hand.rectTransform.position = ToScreen(startPos);
		hand.rectTransform.DOMove(ToScreen(endPos), duration).SetEase(Ease.OutCubic).OnComplete(delegate {
			hand.gameObject.SetActive(false);
		});
	}

	Vector3 ToScreen(Vector3 pos) {
		return new Vector3(pos.x * Screen.width, pos.y * Screen.height, 0);
	}
}
