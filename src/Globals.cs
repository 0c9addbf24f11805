/*
 * Holds static settings and state shared across the game; every member is static, and the class
 * defines no per-instance behaviour.
 */
using UnityEngine;

public class Globals : MonoBehaviour
{
	//-------
	
	public static int targetFramerate = 60;
	public static bool appInit = true;
	
	//-------
	
	public static AppState appState = AppState.unknown;
	/// <summary>
	/// A 0.02 s frame time gives 50 steps per second.
	/// </summary>
	public static float fixedFrameTime = 0.02f;
	
	public static string currentLoadedScene = "";
	
	/// <summary>
	/// lastFinishedLevel and highestFinishedLevel both start at 0.
	/// </summary>
	public static int lastFinishedLevel = 0;
	public static int highestFinishedLevel = 0;

	public static float soundFactorRollBallFloor = 1;
	/// <summary>
	/// The pipe rolling-sound factor is half the floor factor.
	/// </summary>
	public static float soundFactorRollBallPipe = 0.5f;
	
	public static int livesSpentPerCheckpoint = 0;
	
	//-----
	
	public static int levelsCount = 48;
	public static int arenaCount = 8;
	
	//-----
	
	public static bool initialResourceLoading = true;
	public static string applicationVersion = "0.0.1";
	public static AppBackgroundReason appBackgroundReason = AppBackgroundReason.Unknown;
	
	//-----
	
	public static Color colorWildcard = new Color(131f/255f,220f/255f,162f/255f);
}
