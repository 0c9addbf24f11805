using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Resource icons flying from one rect to another, e.g. lives into the lives counter. At most 10
/// icons fly; each is a new Image under this transform, destroyed on arrival.
/// </summary>
public class AnimationResourceFlow : MonoBehaviour
{
	public Ease				animationEase			= Ease.Linear;
	public float			animationInitialDelay	= 0.4f;
	public float			animationMoveDuration	= 0.2f;
	public float			animationInterval		= 0.07f;


	public void Show(Sprite sprite, RectTransform from, RectTransform to, int count, float size, AudioClip sound, float soundVolume)
	{
		int			iconCount		= Mathf.Clamp(count, 0, 10);

		for (int i = 0; i < iconCount; i++)
		{
			GameObject	iconObject	= new GameObject("FlowIcon");
			iconObject.transform.SetParent(transform, false);
			iconObject.SetActive(false);

			Image		icon		= iconObject.AddComponent<Image>();
			icon.sprite				= sprite;
			icon.rectTransform.sizeDelta	= new Vector2(size, size);
			iconObject.transform.position	= from.position;

			Sequence	sequence	= DOTween.Sequence();
			sequence.AppendInterval(animationInitialDelay + i * animationInterval);
			sequence.AppendCallback(() => iconObject.SetActive(true));
			sequence.Append(iconObject.transform.DOMove(to.position, animationMoveDuration).SetEase(animationEase));
			sequence.AppendCallback(() =>
			{
				if (sound != null)
					Audio.PlaySound(sound, soundVolume);
				Destroy(iconObject);
			});
			sequence.Play();
		}
	}
}
