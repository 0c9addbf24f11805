using UnityEngine;

/// <summary>
/// Scale for the current screen aspect: scaleA at aspectA, scaleB at aspectB, linear in between
/// and clamped outside.
/// </summary>
public static class RectTransformAspectScaler {

	public static float GetScaleForAspectRatio(float scaleA, float scaleB, float aspectA, float aspectB) {
		float aspect = (float)Screen.width / Screen.height;
		return Mathf.Lerp(scaleA, scaleB, Mathf.InverseLerp(aspectA, aspectB, aspect));
	}
}
