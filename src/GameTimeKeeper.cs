/*
 * Keeps a session stopwatch based on realtimeSinceStartup, capped at gameTimeLimit. A singleton,
 * found or created on a GameObject named "GameTimeKeeper", holds it. StartTimer and StopTimer add
 * each running interval to sessionTimeKeep, and GetTimer adds the interval still running. Once the
 * cap is reached the state becomes hitlimit, which StartTimer ignores until ResetTimer.
 */
using UnityEngine;

public class GameTimeKeeper : MonoBehaviour
{
	private static GameTimeKeeper instance;
	private static GameObject parentObject;

	private enum TimerState:int {reset = 0, running = 1,paused = 2, hitlimit = -1}
	
	private TimerState sessionTimerState;
	private float sessionTimeKeep;
	private float sessionTimeStart;

	/// <summary>
	/// 3599.99 s is just under one hour, so the displayed time tops out at 59:59.99.
	/// </summary>
	private float gameTimeLimit = 3599.99f;

	// accessor for instance
	public static GameTimeKeeper GetInstance(){
		// Looks up an existing object by name first and creates one only when none exists.
		if(!instance){ // instance is not set, search for the GameObject and then the script
			parentObject = GameObject.Find("GameTimeKeeper");		// get the GO
					
			if(parentObject) //..then we have the GO, get the script
			{
				instance = parentObject.GetComponent<GameTimeKeeper>();
			}
			else // GO not found, create it
			{
				parentObject = new GameObject("GameTimeKeeper");
				instance = parentObject.AddComponent<GameTimeKeeper>();
			}
		}
		return instance;
	}

	public void ResetTimer(){
		sessionTimerState = TimerState.reset;
		sessionTimeKeep = 0;
		sessionTimeStart = 0;
	}
	public void StartTimer(){
		// A call while already running is ignored, so the start time is not reset.
		if (sessionTimerState == TimerState.reset || sessionTimerState  == TimerState.paused){
			sessionTimerState = TimerState.running;
			sessionTimeStart = Time.realtimeSinceStartup;
		}
	}

	public void StopTimer(){
		if (sessionTimerState == TimerState.running){
			sessionTimerState = TimerState.paused;
			sessionTimeKeep += Time.realtimeSinceStartup - sessionTimeStart;
			if (sessionTimeKeep > gameTimeLimit){
				sessionTimerState = TimerState.hitlimit;
				sessionTimeKeep = gameTimeLimit;
			}
		}
	}
	public bool IsStarted(){
		if (sessionTimerState == TimerState.reset){return false;}
		return true;
	}
	public float GetTimer(int decimals = 2){
		float sessionTime = sessionTimeKeep;
		if (sessionTimerState == TimerState.running){
			sessionTime += Time.realtimeSinceStartup - sessionTimeStart;
		}
		//limit the max timer value
		if (sessionTime > gameTimeLimit){
			// This can switch a running timer to hitlimit; a later StopTimer then does nothing
			// because the state is no longer running.
			sessionTimerState = TimerState.hitlimit;
			sessionTimeKeep = gameTimeLimit;
			sessionTime = gameTimeLimit;
		}

		sessionTime = Utils.RoundFloat(sessionTime,decimals);
		return sessionTime;
	}
	public void GetTimer(out int minutes, out int seconds, out int hundreds){
		Utils.GetSplitedTime(GetTimer(), out minutes, out seconds, out hundreds );
	}
	public override string ToString()
	{
		int minutes, seconds, hundreds;
		GetTimer(out minutes, out seconds, out hundreds );
		// Each field is padded to two digits.
		return minutes.ToString("00")+":"+seconds.ToString("00")+"."+hundreds.ToString("00");
	}
}
