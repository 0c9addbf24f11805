/*
 * Sets up a box-shaped camera-view switch in the editor and turns it into a bare trigger when the
 * level is placed. In edit mode the box dimensions follow the remote-control handle's scale,
 * clamped to a small positive minimum, and Setup sizes the cube to match. PrepareForGame gives the
 * cube a CameraViewTrigger with the chosen view type and strips its mesh so it's invisible. It
 * then moves the cube out and destroys the controller object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerCameraView : ControllerGeneric {

	
	public GameObject cube;
	private bool staticState = false; //is for lightmap generation
	
	public float width = 1;
	public float lenght = 1;
	public float height = 1;
	
	public CameraHorizontalFollowMode viewType;
	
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
		// The cube moves to this object's parent first, so destroying this GameObject below
		// doesn't take it along.
		SetParenting();
		
		CameraViewTrigger cameraVT = cube.GetComponent<CameraViewTrigger>();
		if(cameraVT == null)
			cameraVT = cube.AddComponent<CameraViewTrigger>();
		cameraVT.cameraViewType = viewType;
		
		if(Application.isPlaying)
		{
			Destroy(cube.GetComponent<MeshRenderer>());
			Destroy(cube.GetComponent<MeshFilter>());
			Destroy(gameObject);
		}
		else
		{
			DestroyImmediate(cube.GetComponent<MeshRenderer>());
			DestroyImmediate(cube.GetComponent<MeshFilter>());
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
				height = remoteControl.transform.localScale.y;
				width = remoteControl.transform.localScale.x;
				lenght = remoteControl.transform.localScale.z;
			}
			
			// Keeps each dimension positive; a handle scaled to 0 on x yields width 0.0001, so the
			// cube never collapses to zero scale.
			if(height < 0.0001f)
				height = 0.0001f;
			if(width < 0.0001f)
				width = 0.0001f;
			if(lenght < 0.0001f)
				lenght = 0.0001f;
			
			if(remoteControl != null)
			{
				if(remoteControl.manualScale) //corner scale mode
				{
					remoteControl.scale = new Vector3(remoteControl.scale.x, remoteControl.scale.y, remoteControl.scale.z);
				}
				else
				{
					// Without manual scaling, the handle is resized to the clamped dimensions,
					// which pushes the clamp back onto it.
					remoteControl.transform.localScale = new Vector3(width, height, lenght);
				}
			}
			
			Setup();
		}
	}
	
	void Setup()
	{
		AssureParenting();
		cube.transform.localPosition = Vector3.zero;
		cube.transform.localEulerAngles = Vector3.zero;
		cube.transform.localScale = new Vector3(width, height, lenght);
		
		
	}
	
	/// <summary>
	/// The last value is tracked so isStatic is written only on a change.
	/// </summary>
	void SetStatic(bool newStaticState = true)
	{
		if(newStaticState != staticState)
		{
			staticState = newStaticState;
			cube.isStatic = staticState;
		}
	}
	
	void SetParenting()
	{
		cube.transform.parent = transform.parent;
	}
	
	void SetNames()
	{
		cube.name = "CameraViewSwitch";
	}
	
	public void SetupRemoteControl()
	{
		if(remoteControl == null)
		{
			InitRemoteControl();
			(remoteControl.gameObject).name = (remoteControl.gameObject).name + name;
			
			remoteControl.gameObject.transform.position = transform.position;
			remoteControl.gameObject.transform.rotation = transform.rotation;
			remoteControl.gameObject.transform.localScale = new Vector3(width, height, lenght);
			remoteControl.gameObject.AddComponent<PresetsCameraView>();
		}
	}
	
	public override void CopyFromRemoteControl (RemoteControl rc)
	{
		base.CopyFromRemoteControl (rc);
		CopyParentingFromRemoteControl(rc);
	}
}
