/*
 * Gives static access to the tutorial's touch view and record control through an instance found by
 * the object name "Tutorial Canvas". Start resolves it, and every static method does nothing while
 * no instance has been found.
 */
using UnityEngine;

public class TutorialInterface : MonoBehaviour {

	//singleton implementation
	private static TutorialInterface instance;  
	private static GameObject parentObject;
	
	public static TutorialInterface GetInstance() {
		if(!instance) {
			//find game object and apply script if not initiated
			parentObject = GameObject.Find("Tutorial Canvas");
			if(parentObject != null) {
				instance = parentObject.GetComponent<TutorialInterface>();
			}
		}
		return instance;
	}

	void Start() {
		GetInstance();
	}

	public TutorialTouchView touchView;
	public TutorialRecordControl recordControl;

	//move tutorial hand from one point to another
	public static void ShowSwipe(Vector3 startPos, Vector3 endPos, float duration, bool showHand = true) {
		if(instance == null) {
			return;
		}
		instance.touchView.ShowSwipe(startPos, endPos, duration, showHand);
	}

	/// <summary>
	/// Shows or hides both tutorial parts together; a recording refresh, when asked for, runs
	/// before the controls are shown or hidden.
	/// </summary>
	public static void SetActive(bool active = true, bool showControls = false, bool refreshRecord = false) {
		if(instance == null) {
			return;
		}
		instance.touchView.gameObject.SetActive(active);
		instance.recordControl.gameObject.SetActive(active);
		if(refreshRecord) {
			instance.recordControl.RefreshRecording();
		}
		instance.recordControl.ShowControls(showControls);
	}

	public static void Play() {
		if(instance == null) {
			return;
		}
		instance.recordControl.PlayFromResources();
	}

	public static void StopAll() {
		if(instance == null) {
			return;
		}
		instance.recordControl.StopAll();
	}

}
