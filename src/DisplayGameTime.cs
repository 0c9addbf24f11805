using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game timer HUD: shows the running level time as mm:ss.hh.
/// </summary>
public class DisplayGameTime : GenericDialog
{
	public Text				label;


	void Update()
	{
		SetTime(Game.levelTime);
	}

	public void Reset()
	{
		SetTime(0f);
	}

	void SetTime(float time)
	{
		int minutes, seconds, hundreds;
		Utils.GetSplitedTime(time, out minutes, out seconds, out hundreds);
		label.text		= minutes.ToString("00") + ":" + seconds.ToString("00") + "." + hundreds.ToString("00");
	}
}
