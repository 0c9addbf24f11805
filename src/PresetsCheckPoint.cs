using UnityEngine;

/// <summary>
/// On a checkpoint's handle: the spawn controller that marks where the ball respawns.
/// </summary>
public class PresetsCheckPoint : MonoBehaviour {

	public ControllerCheckPointSpawn controllerSpawn;
	
	// The spawn gets its own handle at once, tied to this checkpoint's handle as its platform.
	public void SetupControllerSpawn(Object controllerSpawnPrefab)
	{
		GameObject spawn = (GameObject)Instantiate(controllerSpawnPrefab, transform.position, transform.rotation);
		spawn.transform.parent = transform.parent;
		controllerSpawn = spawn.GetComponent<ControllerCheckPointSpawn>();
		controllerSpawn.platformRC = GetComponent<RemoteControl>();
		controllerSpawn.SetupRemoteControl();
	}
}
