/*
 * Counter for the player's total points. Value is read from Economy only in Start,
 * SetSyncWithEconomy(true) and SyncWithEconomyOnce, or moved by Add and AddAnimated. Update shows
 * any change with a scale pulse. AddAnimated can fly point icons from a source transform first,
 * then counts the label toward the new total and returns the whole duration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// A UI dialog which displays current user points (product currency) by default.
/// </summary>

public class DisplayAllPoints : GenericDialog
{
	public Button			button;
	public Image			background;
	public Text				label;
	[Space(10)]
	public Image			icon;
	[Space(10)]
	public int				value					= 888;
	int						displayedValue			= -1;
	/// <summary>
	/// No points event is subscribed, so even while this is true, value follows Economy.totalPoints
	/// only at Start and on explicit sync calls.
	/// </summary>
	bool					syncWithEconomy			= true;
	[Space(10)]
	public AnimationResourceFlow		animationFlow;
	public Ease				animationEase			= Ease.Linear;
	public float			animationInitialDelay	= 0.4f;
	public float			animationMoveDuration	= 0.2f;
	public float			animationInterval		= 0.07f;
	public float			animationValueDuration	= 0.25f;


	public override void Start()
	{
		base.Start();

		if (syncWithEconomy && Economy.hasInstance)
			value		= Economy.totalPoints;

		displayedValue	= value;
		label.text		= displayedValue.ToString();
	}

	void Update()
	{
		TryUpdateDisplayValue();
	}

	/// <summary>
	/// Unlike the lives counter, there is no minus-one effect or color style here; any difference
	/// just sets the label and pulses it.
	/// </summary>
	void TryUpdateDisplayValue()
	{
		if (displayedValue != value)
		{
			displayedValue		= value;
			label.text			= displayedValue.ToString();
			DoAnimationPulseScale(label, 1.5f, 1f, animationValueDuration);
		}
	}


	public void SetSyncWithEconomy(bool state)
	{
		syncWithEconomy		= state;

		if (syncWithEconomy)
			value			= Economy.totalPoints;
	}

	public void SyncWithEconomyOnce()
	{
		value				= Economy.totalPoints;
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
				sound           = Audio.GetInstance().soundPoint;

			animationFlow.Show(SpriteManager.GetInstance().spriteIconPoint, from, icon.rectTransform, howMany, flowSize, sound, 1f);
		}

		// Numbers animation.
		Sequence		sequence			= DOTween.Sequence();

		// The count waits for the flow's initial delay plus move duration, 0.6 s with the
		// defaults, only when a source transform was given.
		float			delay				= 0f;
		if (hasFlowAnimation)
			delay							+= animationInitialDelay;
		if (includeMoveDuration)
			delay							+= animationMoveDuration;
		if (delay > 0f)
			sequence.AppendInterval(delay);

		int				initialDisplayValue	= value;								// Value might be changed (synced) unexpected.

		// With 10 or more points, the duration caps at 9 × 0.07 = 0.63 s, however large the amount
		// is; 1 point or fewer jumps straight to the end.
		float			animationDuration	= Mathf.Clamp(howMany, 1, 10) * animationInterval - animationInterval;

		sequence.Append(DOTween.To(UpdateValue, initialDisplayValue, initialDisplayValue + howMany, animationDuration));
		// Sets the exact target after the rounded float tween, and is the only update when the
		// tween length is zero.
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


		sequence.Play();


		// Recomputes the same total the sequence takes; for example, 20 points from a source with
		// syncAfter gives 0.63 + 0.4 + 0.2 + 0.05 = 1.28 s.
		float			animationTotalDuration	= animationDuration;

		if (hasFlowAnimation)
			animationTotalDuration				+= animationInitialDelay;
		if (includeMoveDuration)
			animationTotalDuration				+= animationMoveDuration;
		if (syncAfter)
			animationTotalDuration				+= 0.05f;

		return																		animationTotalDuration;
	}

	void UpdateValue(float newValue)
	{
		// Rounding each tween step keeps the shown count whole, so 12.6 becomes 13.
		value				= Mathf.RoundToInt(newValue);

		TryUpdateDisplayValue();
	}
}
