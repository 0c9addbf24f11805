/*
 * Renders a level result card through a dedicated camera into a 990x612 image and saves it as a
 * PNG under persistentDataPath. The static entry points split the level time into three parts with
 * Utils, get points from Economy and call the single instance. One path renders and writes at
 * once; the other runs as a coroutine that waits a frame before rendering and another before
 * writing. screenshotImagePath returns the file path only once this instance has taken a
 * screenshot, otherwise an empty string.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ShareScreenshot : MonoBehaviour {
	
	public Camera cam;
	public Text levelNumberText;
	public Text[] levelTimeText;
	public Image[] pointsImage;
	public Image newRecordImage;
	private static ShareScreenshot instance;
	private bool hasScreenshot = false;
	/// <summary>
	/// Colour for point icons not earned.
	/// </summary>
	private Color grayColor = new Color(0.3515625f, 0.3515625f, 0.3515625f); //90/256
	
	//screenshot size
	private int width = 990;
	private int height = 612;

	private static string screenshotFileName = "share_screenshot.png";

	// Use this for initialization
	void Awake () {
		if(cam) {
			// Kept disabled so the camera only draws when Render is called explicitly.
			cam.enabled = false;
		}

		//ensure only one instance of singleton object
		if (instance == null)
			instance = this;
		else
			Destroy(this.gameObject);

	}

	void OnDestroy() {
		// Clears the static reference only if it still points here, so a destroyed duplicate
		// leaves the live instance alone.
		if (instance == this)
			instance = null;
	}

	//public static method
	public static void TakeScreenshot(int levelNumber, float levelTime, bool isRecord) {
		int m, s, h = 0;
		Utils.GetSplitedTime(levelTime, out m, out s, out h);

		int points = Economy.GetNumberOfPointsForTime(levelNumber, levelTime);
		
		instance.TakeScreenShotI(levelNumber, m, s, h, points, isRecord);
	}

	public static void TakeScreenshotInstant(int levelNumber, float levelTime, bool isRecord) {
		int m, s, h = 0;
		Utils.GetSplitedTime(levelTime, out m, out s, out h);

		int points = Economy.GetNumberOfPointsForTime(levelNumber, levelTime);
		
		instance.TakeScreenShotIInstant(levelNumber.ToString(), m, s, h, points, isRecord);
	}
	
	public static string screenshotImagePath {
		get {
			if(instance.hasScreenshot) {
				return Application.persistentDataPath+"/"+screenshotFileName;
			}
			return string.Empty;
		}
	}

	void TakeScreenShotIInstant(string levelNumber, int m, int s, int h, int points, bool isRecord) {
		if(cam == null) {
			return;
		}
		cam.enabled = true;
		
		levelNumberText.text = levelNumber;
		levelTimeText[0].text = m.ToString("D2");
		levelTimeText[1].text = s.ToString("D2");
		levelTimeText[2].text = h.ToString("D2");
		// Icons 1..points are white and the rest grey: 3 points out of 5 icons gives three white
		// and two grey.
		for(int i=1; i<=pointsImage.Length; i++) {
			if(i<=points) {
				pointsImage[i-1].color = Color.white;
			} else {
				pointsImage[i-1].color = grayColor;
			}
		}
		newRecordImage.gameObject.SetActive(isRecord);
		// ReadPixels copies from RenderTexture.active, which is why the temporary texture is made
		// active before rendering. The previous active texture is restored afterwards.
		RenderTexture activeRenderTexture = RenderTexture.active;
		RenderTexture tempRT = RenderTexture.GetTemporary(width, height);
		cam.targetTexture = tempRT;
		RenderTexture.active = tempRT;
		cam.Render();
		
		string fullPath = Application.persistentDataPath +"/"+ screenshotFileName;
		
		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		cam.targetTexture = null;
		RenderTexture.ReleaseTemporary(tempRT);
		RenderTexture.active = activeRenderTexture;
		
		hasScreenshot = true;
		cam.enabled = false;

		File.WriteAllBytes(fullPath, tex.EncodeToPNG());
		Destroy(tex);
		tex = null;
	}

	void TakeScreenShotI(int levelNumber, int m, int s, int h, int points, bool isRecord) {
		StartCoroutine(TakeScreenShotICoroutine(levelNumber, m, s, h, points, isRecord));
	}
	
	IEnumerator TakeScreenShotICoroutine(int levelNumber, int m, int s, int h, int points, bool isRecord) {
		// Waits one frame before rendering.
		yield return true;
		if(cam == null) {
			yield break;
		}
		cam.enabled = true;
		
		levelNumberText.text = levelNumber.ToString();
		levelTimeText[0].text = m.ToString("D2");
		levelTimeText[1].text = s.ToString("D2");
		levelTimeText[2].text = h.ToString("D2");
		for(int i=1; i<=pointsImage.Length; i++) {
			if(i<=points) {
				pointsImage[i-1].color = Color.white;
			} else {
				pointsImage[i-1].color = grayColor;
			}
		}
		newRecordImage.gameObject.SetActive(isRecord);
		RenderTexture activeRenderTexture = RenderTexture.active;
		RenderTexture tempRT = RenderTexture.GetTemporary(width, height);
		cam.targetTexture = tempRT;
		RenderTexture.active = tempRT;
		cam.Render();
		
		string fullPath = Application.persistentDataPath +"/"+ screenshotFileName;
		
		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		cam.targetTexture = null;
		RenderTexture.ReleaseTemporary(tempRT);
		RenderTexture.active = activeRenderTexture;
		
		cam.enabled = false;
		// The PNG is written one frame after rendering; hasScreenshot is set once the file exists.
		yield return true;
		File.WriteAllBytes(fullPath, tex.EncodeToPNG());
		hasScreenshot = true;
		Destroy(tex);
		tex = null;
	}
	
}
