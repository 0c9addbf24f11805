/*
 * Edit-mode controller for a checkpoint's spawn handle, which can't be deleted or duplicated on
 * its own and keeps unit scale. It follows its handle while the handle is active, and it removes
 * its own GameObject once platformRC is gone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerCheckPointSpawn : ControllerGeneric {

	public RemoteControl platformRC;

	// Update is called once per frame
	void Update () {
		if(Application.isEditor && !Application.isPlaying)
		{
			// A missing platform handle makes the spawn delete itself at once; the return skips
			// the rest of the frame because the object is gone.
			if(platformRC == null)
			{
				DestroyImmediate(gameObject);
				return;
			}
			else
			{
				SetupRemoteControl();
				
				
				if(IsRemoteControlActive())
				{
					transform.position = remoteControl.transform.position;
					transform.rotation = remoteControl.transform.rotation;
				}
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
			remoteControl.destroyable = false;
			remoteControl.duplicable = false;
		}
	}
}
