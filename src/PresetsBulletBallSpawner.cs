using UnityEngine;

/// <summary>
/// On a bullet-ball spawner's handle: the timing values the spawner takes from it.
/// </summary>
public class PresetsBulletBallSpawner : MonoBehaviour {

	public float bulletSpeed = 1;
	public float delay = 0;
	public float interval = 1;
	public float intervalVariation = 0;
}
