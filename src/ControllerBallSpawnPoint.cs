/*
 * Edit-mode controller for a ball spawn point. While the editor isn't playing, each frame it
 * creates its remote-control handle if needed and follows that handle's position and rotation
 * while it is active. It also pins the handle's scale to one, so it can't be resized.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerBallSpawnPoint : ControllerGeneric {

	
	// Update is called once per frame
	void Update () {
		if(Application.isEditor && !Application.isPlaying)
		{
			SetupRemoteControl();
			
			if(IsRemoteControlActive())
			{
				transform.position = remoteControl.transform.position;
				transform.rotation = remoteControl.transform.rotation;
			}
			
			if(remoteControl != null)
			{
				remoteControl.transform.localScale = Vector3.one;
				remoteControl.scale = Vector3.one;
			}
			
			Setup();
		}
	}
	
	void Setup()
	{
		AssureParenting();
	}
	
	public void SetupRemoteControl()
	{
		if(remoteControl == null)
		{
			InitRemoteControl();
			(remoteControl.gameObject).name = (remoteControl.gameObject).name + name;
			
			remoteControl.gameObject.transform.position = transform.position;
			remoteControl.gameObject.transform.rotation = transform.rotation;
			remoteControl.gameObject.transform.localScale = Vector3.one;
		}
	}
	
}
