using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Base of dialogs and HUD displays: shows and hides through a CanvasGroup's alpha. Subclasses
/// declare their own Awake/OnEnable/OnDisable, so nothing here relies on those messages.
/// </summary>
public class GenericDialog : MonoBehaviour
{
	public delegate void DialogEnabledEventHandler(GenericDialog dialog);
	public static event DialogEnabledEventHandler DialogEnabledEvent;
	public delegate void DialogFinishedUpdatingEventHandler();
	public static event DialogFinishedUpdatingEventHandler DialogFinishedUpdatingEvent;

	[HideInInspector]
	public bool				isBusy;

	RectTransform			m_rectTransform;
	CanvasGroup				m_canvasGroup;


	public RectTransform rectTransform
	{
		get
		{
			if (m_rectTransform == null)
				m_rectTransform = transform as RectTransform;
			return m_rectTransform;
		}
	}

	CanvasGroup canvasGroup
	{
		get
		{
			if (m_canvasGroup == null)
			{
				m_canvasGroup = GetComponent<CanvasGroup>();
				if (m_canvasGroup == null)
					m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
			return m_canvasGroup;
		}
	}

	/// <summary>
	/// 0 while the object is inactive.
	/// </summary>
	public float alpha
	{
		get { return gameObject.activeInHierarchy ? canvasGroup.alpha : 0f; }
	}

	public virtual void Start()
	{
	}


	/// <summary>
	/// setActive activates the object first, so its OnEnable runs before the fade.
	/// </summary>
	public void FadeIn(bool setActive, float duration = 0)
	{
		canvasGroup.DOKill();
		if (setActive)
			gameObject.SetActive(true);
		if (duration <= 0f)
		{
			canvasGroup.alpha = 1f;
			return;
		}
		canvasGroup.alpha = 0f;
		canvasGroup.DOFade(1f, duration);
	}

	/// <summary>
	/// setInactive deactivates the object when the fade ends; otherwise it stays active at alpha 0
	/// (until Hide).
	/// </summary>
	public void FadeOut(bool setInactive, float duration = 0)
	{
		canvasGroup.DOKill();
		if (duration <= 0f)
		{
			canvasGroup.alpha = 0f;
			if (setInactive)
				gameObject.SetActive(false);
			return;
		}
		canvasGroup.DOFade(0f, duration).OnComplete(() =>
		{
			if (setInactive)
				gameObject.SetActive(false);
		});
	}

	public void Show()
	{
		FadeIn(true);
	}

	public void Hide()
	{
		FadeOut(true);
	}


	public void FireDialogEnabledEvent()
	{
		if (DialogEnabledEvent != null)
			DialogEnabledEvent(this);
	}

	public void FireDialogFinishedUpdatingEvent()
	{
		if (DialogFinishedUpdatingEvent != null)
			DialogFinishedUpdatingEvent();
	}

	public void DoAnimationPulseScale(Graphic target, float scaleFrom, float scaleTo, float duration)
	{
		target.transform.DOKill();
		target.transform.localScale = Vector3.one * scaleFrom;
		target.transform.DOScale(Vector3.one * scaleTo, duration);
	}
}
