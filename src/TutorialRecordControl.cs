using UnityEngine;

/// <summary>
/// Record and replay panel of the tutorial: drives the recorder and the player beside it.
/// </summary>
public class TutorialRecordControl : MonoBehaviour {

	public GameRecorder gameRecorder;
	public GameRecorderPlayer gameRecorderPlayer;
	public GameObject controls;

	public void RefreshRecording() {
		gameRecorderPlayer.RefreshRecord();
	}

	public void ShowControls(bool show) {
		controls.SetActive(show);
	}

	public void PlayFromResources() {
		gameRecorderPlayer.loadFromResources = true;
		gameRecorderPlayer.Play();
	}

	public void StopAll() {
		gameRecorder.StopRecording();
		gameRecorderPlayer.Stop();
	}
}
