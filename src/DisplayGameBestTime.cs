using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game HUD for a level that already has 5 points: shows its record as mm:ss.hh.
/// </summary>
public class DisplayGameBestTime : GenericDialog
{
	public Text				label;


	public void Reset()
	{
		label.text		= string.Empty;
	}

	public void SetTime(float time)
	{
		int minutes, seconds, hundreds;
		Utils.GetSplitedTime(time, out minutes, out seconds, out hundreds);
		label.text		= minutes.ToString("00") + ":" + seconds.ToString("00") + "." + hundreds.ToString("00");
	}
}
