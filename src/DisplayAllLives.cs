/*
 * Lives counter for the HUD. A target value is set by the lives-changed event, Add or
 * AddAnimated's tween. Each frame, Update compares it with what is shown and, when they differ,
 * updates the label with a scale pulse. A drop of exactly one also plays a floating minus-one
 * image. Colors switch between normal, wildcard-mode and low-lives styles. AddAnimated can first
 * fly life icons from a given transform, then counts the label up and returns the total duration
 * so callers can wait.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// A UI dialog which displays current user lives by default.
/// </summary>

public class DisplayAllLives : GenericDialog
{
	enum DisplayStyle
	{
		normal,
		wildcard,
		lowValue
	}

	public Button			button;
	public Image			background;
	public Text				label;
	public Image			infinity;
	[Space(10)]
	public Image			icon;
	public Image			imageMinusOne;						// Show an animation when coins are taken away. E.g. when activating a power-up.
	[Space(10)]
	public int				value								= 888;
	/// <summary>
	/// Starts at normal, the enum's default, so colors are only assigned once the computed style
	/// first differs from it.
	/// </summary>
	DisplayStyle			currentDisplayStyle;
	int						displayedValue						= -1;
	/// <summary>
	/// While true, Start and each lives event copy Economy.lives into value; when false, only Add,
	/// AddAnimated and SyncWithEconomyOnce move it.
	/// </summary>
	bool					syncWithEconomy						= true;
	[Space(10)]
	public AnimationResourceFlow		animationFlow;
	public Ease				animationEase						= Ease.Linear;
	public float			animationInitialDelay				= 0.4f;
	public float			animationMoveDuration				= 0.2f;
	public float			animationInterval					= 0.07f;
	public float			animationValueDuration				= 0.25f;
	Sequence				sequenceMinusOne;


	public override void Start()
	{
		base.Start();

		if (syncWithEconomy && Economy.hasInstance)
			value		= Economy.lives;

		displayedValue	= value;
		label.text		= displayedValue.ToString();

		Economy.LivesChangedEvent		+= OnLivesChanged;
	}

	void OnDestroy()
	{
		Economy.LivesChangedEvent		-= OnLivesChanged;
	}


	void OnLivesChanged(int deltaLives)
	{
		if (syncWithEconomy)
			value						= Economy.lives;
	}

	void Update()
	{
		TryUpdateDisplayValue();
		TryUpdateDisplayStyle();
	}

	void TryUpdateDisplayValue()
	{
		// Because this polls once per frame, several changes in one frame show as a single jump: 5
		// to 3 in one frame plays no minus-one, while 5 to 4 does.
		if (displayedValue != value)
		{
			// Care about minus one.
			if (value == displayedValue - 1)
				ShowMinusOne();

			displayedValue = value;
			label.text = displayedValue.ToString();

			DoAnimationPulseScale(label, 1.5f, 1f, animationValueDuration);
		}
	}

	void TryUpdateDisplayStyle()
	{
		DisplayStyle		displayStyle		= DisplayStyle.normal;

		// Wildcard mode takes precedence over the low-lives check; otherwise a count at or below
		// lowLivesAmount switches the label to the red low style.
		if (Game.currentGameMode == GameMode.NormalWildcard)
			displayStyle = DisplayStyle.wildcard;
		else if (displayedValue <= EconomySettings.lowLivesAmount)
			displayStyle = DisplayStyle.lowValue;

		if (currentDisplayStyle != displayStyle)
		{
			currentDisplayStyle = displayStyle;

			switch (currentDisplayStyle)
			{
				case DisplayStyle.normal:
					background.color	    = Color.white;
					label.color			    = Color.white;
					break;
				case DisplayStyle.wildcard:
					background.color		= Globals.colorWildcard;
					label.color				= new Color(96f / 255f, 208f / 255f, 125f / 255f);
					break;
				case DisplayStyle.lowValue:
					background.color		= Color.white;
					label.color				= new Color(1f, 71f / 255f, 71f / 255f);
					break;
			}
		}
	}


	public void SetSyncWithEconomy(bool state)
	{
		syncWithEconomy		= state;

		if (syncWithEconomy)
			value			= Economy.lives;
	}

	public void SyncWithEconomyOnce()
	{
		value				= Economy.lives;
	}

	public void Add(int howMany)
	{
		value				+= howMany;
	}

	public float AddAnimated(int howMany, RectTransform from = null, float flowSize = 60, bool syncAfter = false)
	{
		// Flow animaton.
		bool		hasFlowAnimation		= false;
		bool		includeMoveDuration		= false;

		if (from != null)
		{
			// AnimationResourceFlow can be reused afted stop.
			hasFlowAnimation                    = true;
			includeMoveDuration		            = true;

			animationFlow.animationEase					= animationEase;
			animationFlow.animationInitialDelay			= animationInitialDelay;
			animationFlow.animationMoveDuration			= animationMoveDuration;
			animationFlow.animationInterval				= animationInterval;

			AudioClip           sound               = null;
			if (Audio.GetInstance())
				sound           = Audio.GetInstance().soundLife;

			animationFlow.Show(SpriteManager.GetInstance().spriteIconLife, from, icon.rectTransform, howMany, flowSize, sound, 0.5f);
		}

		// Numbers animation.
		Sequence		sequence			= DOTween.Sequence();

		// With a source transform, counting waits for the flow's initial delay plus move duration,
		// 0.4 + 0.2 = 0.6 s with the defaults; without one, it starts at once.
		float			delay				= 0f;
		if (hasFlowAnimation)
			delay							+= animationInitialDelay;
		if (includeMoveDuration)
			delay							+= animationMoveDuration;
		if (delay > 0f)
			sequence.AppendInterval(delay);

		int				initialDisplayValue	= value;								// Value might be changed (synced) unexpected.

		// With 5 lives and an interval of 0.07, the duration is 0.28 s; for 1 or fewer it is 0, so
		// the tween jumps straight to the end.
		float			animationDuration	= Mathf.Clamp(howMany, 1, 10) * animationInterval - animationInterval;

		sequence.Append(DOTween.To(UpdateValue, initialDisplayValue, initialDisplayValue + howMany, animationDuration));
		// The tween passes floats that UpdateValue rounds, so this callback sets the exact target.
		// It is also the only update when a single life gives a zero-length tween.
		sequence.AppendCallback(() =>
		{
			UpdateValue(initialDisplayValue + howMany);
		});

		if (syncAfter)
		{
			sequence.AppendInterval(0.05f);
			sequence.AppendCallback(() =>
			{
				UserInterface.GetInstance().SyncDisplays(true);
			});
		}

		// The finished-updating event fires last, after the optional sync, so listeners see the
		// final value.
		sequence.AppendCallback(() =>
		{
			FireDialogFinishedUpdatingEvent();
		});


		sequence.Play();


		// For example, 3 lives from a source with syncAfter returns 0.14 + 0.4 + 0.2 + 0.05 = 0.79
		// s with the default timings.
		return																			GetAddAnimationDuration(howMany, hasFlowAnimation, includeMoveDuration) + (syncAfter ? 0.05f : 0f);
	}

	/// <summary>
	/// Lets callers predict the add animation's length before starting it; with both flags and 10
	/// or more lives, it is 0.63 + 0.4 + 0.2 = 1.23 s with the defaults.
	/// </summary>
	public float GetAddAnimationDuration(int howMany, bool includeInitialDelay = true, bool includeMoveDuration = true)
	{
		float	 duration			= Mathf.Clamp(howMany, 1, 10) * animationInterval - animationInterval;

		if (includeInitialDelay)
			duration				+= animationInitialDelay;
		if (includeMoveDuration)
			duration				+= animationMoveDuration;

		return														duration;
	}

	void UpdateValue(float newValue)
	{
		value				    = Mathf.RoundToInt(newValue);
		TryUpdateDisplayValue();
	}

	void ShowMinusOne()
	{
		// Killing the previous sequence restarts the effect from its start position instead of
		// running two at once.
		if (sequenceMinusOne != null)
			sequenceMinusOne.Kill();

		imageMinusOne.rectTransform.anchoredPosition	= new Vector2(-15f, -90f);
		imageMinusOne.rectTransform.localScale			= Vector3.zero;
		imageMinusOne.color								= Utils.SetAlpha(imageMinusOne.color, 0.7f);
		imageMinusOne.gameObject.SetActive(true);

		sequenceMinusOne			= DOTween.Sequence();
		sequenceMinusOne.Append(imageMinusOne.rectTransform.DOScale(Vector3.one, 0.05f).SetEase(Ease.OutQuad));
		// Over 0.6 s, UpdateMinusOne slides the image from y -90 to -240 and fades its alpha from
		// 1 to 0.
		sequenceMinusOne.Append(DOTween.To(UpdateMinusOne, 0f, 1f, 0.6f).SetEase(Ease.Linear));
		sequenceMinusOne.AppendCallback(() =>
		{
			imageMinusOne.gameObject.SetActive(false);
		});

		sequenceMinusOne.Play();
	}

	public void StopMinusOne()
	{
		if (sequenceMinusOne != null)
			sequenceMinusOne.Kill();

		imageMinusOne.gameObject.SetActive(false);
	}

	void UpdateMinusOne(float lerpValue)
	{
		imageMinusOne.rectTransform.anchoredPosition	= Vector2.Lerp(new Vector2(-15f, -90f), new Vector2(-15f, -240f), lerpValue);
		imageMinusOne.color								= Utils.SetAlpha(imageMinusOne.color, 1f - lerpValue);
	}
}
