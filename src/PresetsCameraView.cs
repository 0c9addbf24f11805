using UnityEngine;

/// <summary>
/// Marks a camera-view controller's handle.
/// </summary>
public class PresetsCameraView : MonoBehaviour {
}
