/*
 * Edits a checkpoint in the editor and converts it to its game form when the level is placed. In
 * edit mode, this object's scale and its length, width and height fields follow the remote-control
 * handle, and the trigger box keeps unit local scale so it takes its size from this transform. The
 * handle carries a preset with a child spawn handle tied to the platform handle. PrepareForGame
 * moves all children to the parent and gives the trigger box's CheckPointOnContact a fresh spawn
 * object at the spawn point's pose, plus the checkpoint number. It then destroys the spawn point
 * and this object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerCheckPoint : ControllerGeneric {

	
	public GameObject triggerBox;
	
	
	private bool staticState = false; //is for lightmap generation
	
	public float length = 1;
	public float width = 1;
	public float height = 1;
	
	/// <summary>
	/// -1 means unnumbered, and SetNames then adds no suffix.
	/// </summary>
	public int checkPointNumber = -1;
	
	public Object controllerSpawnPrefab;
	
	public GameObject spawnPoint;
	
	
	public override void OnLevelInPlace(Transform levelTransform)
	{
		base.OnLevelInPlace(levelTransform);
		
		if(levelTransform == transform.root)
		{
			PrepareForGame();
		}
	}
	
	public void PrepareForGame()
	{	
		SetNames();
		SetParenting();
		SetStatic(true);
		
		// Expects the trigger box to already carry CheckPointOnContact; it isn't added here.
		CheckPointOnContact cp = triggerBox.GetComponent<CheckPointOnContact>();
	
		// The new spawn object is a child of the trigger box, so it outlives spawnPoint and this
		// object.
		cp.spawnPointObject = new GameObject("generated temporary spawn point");
		cp.spawnPointObject.transform.parent = triggerBox.transform;
		
		cp.spawnPointObject.transform.position = spawnPoint.transform.position;
		cp.spawnPointObject.transform.rotation = spawnPoint.transform.rotation;
		
		cp.checkPointNumber = checkPointNumber;
		
		if(Application.isPlaying)
		{
			Destroy(spawnPoint);
			Destroy(gameObject);
		}
		else
		{
			DestroyImmediate(spawnPoint);
			DestroyImmediate(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Application.isEditor && !Application.isPlaying)
		{
			SetupRemoteControl();
			
			if(IsRemoteControlActive())
			{
				transform.position = remoteControl.transform.position;
				transform.rotation = remoteControl.transform.rotation;
				transform.localScale = remoteControl.transform.localScale;
				length = remoteControl.transform.localScale.z;
				width = remoteControl.transform.localScale.x;
				height = remoteControl.transform.localScale.y;
			}
		
			if(length < 0.0001f)
				length = 0.0001f;
			if(width < 0.0001f)
				width = 0.0001f;
			if(height < 0.0001f)
				height = 0.0001f;
			
			if(remoteControl != null)
			{
				if(remoteControl.manualScale) //corner scale mode
				{
					remoteControl.scale = new Vector3(remoteControl.scale.x, remoteControl.scale.y, remoteControl.scale.z);
				}
				else
				{
					remoteControl.transform.localScale = new Vector3(width, height, length);
				}
			}
			
			Setup();
		}
	}
	
	void Setup()
	{
		AssureParenting();
		SetNames();
		triggerBox.transform.localPosition = Vector3.zero;
		triggerBox.transform.localEulerAngles = Vector3.zero;
		triggerBox.transform.localScale = Vector3.one;
	}
	
	void SetStatic(bool newStaticState = true)
	{
		if(newStaticState != staticState)
		{
			staticState = newStaticState;
			triggerBox.isStatic = staticState;
		}
	}
	
	void SetParenting()
	{
		// Always detaching child 0 works because each reparent removes it from this transform, so
		// the count drops until the loop ends at zero.
		while(transform.childCount > 0)
		{
			transform.GetChild(0).parent = transform.parent;
		}
	}
	
	void SetNames()
	{
		name = "CP";
		triggerBox.name = "Checkpoint";
		if(checkPointNumber != -1)
		{
			// With number 3 the names become "CP  3" and "Checkpoint  3", with two spaces before
			// the number.
			name = name + "  " + checkPointNumber;
			triggerBox.name = triggerBox.name + "  " + checkPointNumber;
		}
	}
	
	public void SetupRemoteControl()
	{
		if(remoteControl == null)
		{
			InitRemoteControl();
			(remoteControl.gameObject).name = (remoteControl.gameObject).name + name;
			
			remoteControl.gameObject.transform.position = transform.position;
			remoteControl.gameObject.transform.rotation = transform.rotation;
			remoteControl.gameObject.transform.localScale = new Vector3(width, height, length);
			
			var preset = remoteControl.gameObject.AddComponent<PresetsCheckPoint>();
			
			// The spawn handle gets the platform handle as its placement parent and an alignment
			// on all three axes.
			preset.SetupControllerSpawn(controllerSpawnPrefab);
			preset.controllerSpawn.remoteControl.SetPlacementParent(preset.controllerSpawn.platformRC);
			preset.controllerSpawn.remoteControl.alignX = BoxAlignment.Center;
			preset.controllerSpawn.remoteControl.alignY = BoxAlignment.LeftIn;
			preset.controllerSpawn.remoteControl.alignZ = BoxAlignment.Center;
		}
	}
	
	public override void CopyFromRemoteControl (RemoteControl rc)
	{
		base.CopyFromRemoteControl (rc);
		CopyParentingFromRemoteControl(rc);
		
		PresetsCheckPoint preset = rc.gameObject.GetComponent<PresetsCheckPoint>();
		PresetsCheckPoint ownPreset = remoteControl.gameObject.GetComponent<PresetsCheckPoint>();
		
		// The alignment set in SetupRemoteControl is cleared before the spawn handle is placed at
		// the source checkpoint's spawn position and rotation.
		ownPreset.controllerSpawn.remoteControl.alignX = BoxAlignment.None;
		ownPreset.controllerSpawn.remoteControl.alignY = BoxAlignment.None;
		ownPreset.controllerSpawn.remoteControl.alignZ = BoxAlignment.None;
		
		ownPreset.controllerSpawn.remoteControl.SetPosition(preset.controllerSpawn.transform.position);
		ownPreset.controllerSpawn.remoteControl.transform.rotation = preset.controllerSpawn.transform.rotation;
	}
}
