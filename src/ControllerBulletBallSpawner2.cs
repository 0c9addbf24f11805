/*
 * Edit-time layout for a bullet spawner whose range is set by stretching its remote-control handle
 * along z, with spawner and receiver markers near the two ends. When OnLevelInPlace reports this
 * object's root, PrepareForGame hands the settings and marker positions to a runtime
 * BulletBallSpawner2 on the same object. It then removes the markers and this controller
 * component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerBulletBallSpawner2 : ControllerGeneric {

	public GameObject bulletBall;
	public float bulletSpeed = 1;
	public float bulletRange = 10;
	public float delay = 0;
	public float interval = 1;
	public float intervalVariation = 0;
	
	public GameObject spawner;
	public GameObject receiver;
	private Vector3 bulletStart;
	private Vector3 bulletEnd;
	
	public GameObject startPortal;
	public GameObject endPortal;
	
	public override void OnLevelInPlace (Transform levelTransform)
	{
		base.OnLevelInPlace (levelTransform);
		
		if(levelTransform == transform.root)
		{
			PrepareForGame();
		}
	}
	
	public void PrepareForGame()
	{
		startPortal.transform.parent = transform;
		endPortal.transform.parent = transform;
		
		// Marker local positions are read here, before the markers are destroyed below.
		BulletBallSpawner2 bulletSpawner = gameObject.AddComponent<BulletBallSpawner2>();
		bulletSpawner.bulletBall = bulletBall;
		bulletSpawner.bulletSpeed = bulletSpeed;
		bulletSpawner.bulletRange = bulletRange;
		bulletSpawner.delay = delay;
		bulletSpawner.interval = interval;
		bulletSpawner.intervalVariation = intervalVariation;
		bulletSpawner.bulletStartLocal = spawner.transform.localPosition;
		bulletSpawner.bulletEndLocal = receiver.transform.localPosition;
		
		// The handle stops pointing at this controller before the component is destroyed.
		remoteControl.controller = null;
		
		// Only the component is destroyed, not the GameObject, so the added runtime spawner and
		// the reparented portals stay; edit mode uses DestroyImmediate because deferred Destroy
		// isn't allowed there.
		if(Application.isPlaying)
		{
			Destroy(spawner);
			Destroy(receiver);
			
			Destroy (this);
		}
		else
		{
			DestroyImmediate(spawner);
			DestroyImmediate(receiver);
			
			DestroyImmediate (this);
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
				// The handle's z scale is the bullet range, so stretching the handle in the editor
				// sets it.
				bulletRange = remoteControl.transform.localScale.z;
			}
			
			if(remoteControl != null)
			{
				remoteControl.transform.localScale = new Vector3(1,1,bulletRange); //scale indication = bullet range
				remoteControl.scale = new Vector3(1,1,bulletRange);
			}
			
			Setup();
		}
	}
	
	void Setup()
	{
		AssureParenting();
		// Markers sit half a unit inside each end; range 10 puts them at z -4.5 and 4.5, and range
		// 1 puts both at 0.
		spawner.transform.localPosition = new Vector3(0,0,-bulletRange/2+0.5f);
		receiver.transform.localPosition = new Vector3(0,0,bulletRange/2-0.5f);
	}
	
	public void SetupRemoteControl()
	{
		if(remoteControl == null)
		{
			InitRemoteControl();
			(remoteControl.gameObject).name = (remoteControl.gameObject).name + name;
			
			remoteControl.gameObject.transform.position = transform.position;
			remoteControl.gameObject.transform.rotation = transform.rotation;
			remoteControl.gameObject.transform.localScale = new Vector3(1,1, bulletRange);
			remoteControl.gameObject.AddComponent<PresetsBulletBallSpawner2>();
		}
	}
	
	public override void CopyFromRemoteControl (RemoteControl rc)
	{
		base.CopyFromRemoteControl (rc);
		CopyParentingFromRemoteControl(rc);
		
		ControllerBulletBallSpawner2 sourceController = rc.controller.GetComponent<ControllerBulletBallSpawner2>();
		
		bulletSpeed = sourceController.bulletSpeed;
		delay = sourceController.delay;
		interval = sourceController.interval;
		intervalVariation = sourceController.intervalVariation;
		
		PresetsBulletBallSpawner2 preset = remoteControl.gameObject.GetComponent<PresetsBulletBallSpawner2>();
		preset.bulletSpeed = sourceController.bulletSpeed;
		preset.delay = sourceController.delay;
		preset.interval = sourceController.interval;
		preset.intervalVariation = sourceController.intervalVariation;
	}
}
