using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game HUD: the points the running time still earns; drops as the time passes each threshold.
/// </summary>
public class DisplayGamePoints : GenericDialog
{
	public Text				label;
	int						displayedValue			= -1;


	void Update()
	{
		if (Game.currentLevelNumber <= 0)
			return;

		int points		= Economy.GetNumberOfPointsForTime(Game.currentLevelNumber, Game.levelTime);
		if (points != displayedValue)
		{
			displayedValue	= points;
			label.text		= points.ToString();
		}
	}

	public void Reset()
	{
		displayedValue	= -1;
		Update();
	}
}
