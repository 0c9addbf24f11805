using UnityEngine;

/// <summary>
/// Base of the level controllers. In the editor each one gets a handle (RemoteControl), an object of
/// its own beside it that the level designer moves and the controller follows.
/// </summary>
public class ControllerGeneric : MonoBehaviour {

	[HideInInspector]
	public RemoteControl remoteControl;
	
	public virtual void OnLevelInPlace(Transform levelTransform)
	{
	}
	
	public virtual void OnLevelReady(Transform levelTransform)
	{
	}
	
	// Called on the controller of a duplicated handle, with the handle it was copied from.
	public virtual void CopyFromRemoteControl(RemoteControl rc)
	{
	}
	
	public void InitRemoteControl()
	{
		GameObject handle = new GameObject("RC ");
		handle.transform.parent = transform.parent;
		remoteControl = handle.AddComponent<RemoteControl>();
		remoteControl.controller = this;
	}
	
	public bool IsRemoteControlActive()
	{
		return remoteControl != null && remoteControl.controller == this && remoteControl.gameObject.activeInHierarchy;
	}
	
	// Keeps the handle beside its controller when the controller moves in the hierarchy.
	public void AssureParenting()
	{
		if(remoteControl != null && remoteControl.transform.parent != transform.parent)
		{
			remoteControl.transform.parent = transform.parent;
		}
	}
	
	// A duplicate goes beside the controller it was copied from.
	public void CopyParentingFromRemoteControl(RemoteControl rc)
	{
		transform.parent = rc.controller != null ? rc.controller.transform.parent : rc.transform.parent;
		AssureParenting();
	}
}
