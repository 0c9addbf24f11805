/*
 * Fires bullet balls from this object along its forward axis on a timer during play, and in the
 * editor keeps a fixed-scale remote-control handle in sync. Firing waits until OnLevelReady
 * reports this object's own root, and delay counts from the first FixedUpdate after that. Each
 * shot spawns a BulletBall child, optionally hands it a start clip plane, and launches it toward a
 * point bulletRange ahead.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControllerBulletBallSpawner : ControllerGeneric 
{
	public GameObject bulletBall;
	public float bulletSpeed = 1;
	public float bulletRange = 200;
	public float delay = 0;
	public float interval = 1;
	public float intervalVariation = 0;
	
	public GameObject startClipPlane;
	public GameObject endClipPlane;
	
	
	/// <summary>
	/// Set only by OnLevelReady; FixedUpdate returns early until then.
	/// </summary>
	private bool isActive = false;
	private float startTime;
	private bool running = false;
	private float lastIntervalTime;
	private float nextDuration;
	
	
	private Vector3 fixedScale = new Vector3(1,1,1);
	
	
	private bool init = true;
	
	public override void OnLevelReady (Transform levelTransform)
	{
		base.OnLevelReady (levelTransform);
		
		if(levelTransform == transform.root)
		{
			isActive = true;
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
				
			}
			
			if(remoteControl != null)
			{				
				remoteControl.transform.localScale = fixedScale;
				remoteControl.scale = fixedScale;
			}
			
			Setup();
		}
	}
	
	void FixedUpdate()
	{
		if(!isActive)
			return;
		
		// The start is recorded once, on the first active physics step, so delay is measured from
		// activation.
		if(init)
		{
			startTime = Time.time;
			init = false;
		}
		
		// Half a fixed step of tolerance lets the event fire on the step nearest its due time;
		// with fixedDeltaTime 0.02 and delay 1, firing starts once 0.99 seconds have passed.
		if(!running && Time.time - startTime - delay >= -Time.fixedDeltaTime/2)
		{
			running = true;
			lastIntervalTime = Time.time;
			// Jitter is uniform between minus and plus intervalVariation; interval 1 with
			// variation 0.2 gives a wait between 0.8 and 1.2.
			nextDuration = interval + (intervalVariation > 0 ? Random.Range(0,intervalVariation *2) - intervalVariation : 0);
		}
		
		if(running && (Time.time - lastIntervalTime - nextDuration)>=-Time.fixedDeltaTime/2)
		{
			Shot();
			// Advancing by the base interval, not nextDuration, means each shot's jitter shifts
			// only that shot and doesn't accumulate into the schedule.
			lastIntervalTime += interval;
			nextDuration = interval + (intervalVariation > 0 ? Random.Range(0,intervalVariation *2) - intervalVariation : 0);
		}
	}
	
	void Shot()
	{
		Vector3 bulletStart = transform.position;
		Vector3 bulletEnd = transform.position + transform.forward * bulletRange;
		
		GameObject ball = GameObject.Instantiate(bulletBall);
		ball.transform.parent = transform; 
		
		BulletBall ballScript = ball.GetComponent<BulletBall>();
		if(startClipPlane != null)
		{
			float a = startClipPlane.transform.up.x;
			float b = startClipPlane.transform.up.y;
			float c = startClipPlane.transform.up.z;
			// Coefficients (normal, -normal·point) make ax+by+cz+d zero on the plane; up (0,1,0)
			// at height 2 gives d = -2.
			float d = -Vector3.Dot(startClipPlane.transform.up, startClipPlane.transform.position);
			
			ballScript.startClip = true;
			ballScript.startClipPlaneCoef = new Vector4(a,b,c,d);
		}
		ballScript.Shot(bulletStart,bulletEnd,bulletSpeed,true);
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
			remoteControl.gameObject.transform.localScale = fixedScale;
			remoteControl.gameObject.AddComponent<PresetsBulletBallSpawner>();
		}
	}
	
	public override void CopyFromRemoteControl (RemoteControl rc)
	{
		base.CopyFromRemoteControl (rc);
		CopyParentingFromRemoteControl(rc);
		
		// Speed and timing, not bulletRange, are copied from the source controller into this
		// spawner and into the preset that SetupRemoteControl added to the handle.
		ControllerBulletBallSpawner sourceController = rc.controller.GetComponent<ControllerBulletBallSpawner>();
		
		bulletSpeed = sourceController.bulletSpeed;
		delay = sourceController.delay;
		interval = sourceController.interval;
		intervalVariation = sourceController.intervalVariation;
		
		PresetsBulletBallSpawner preset = remoteControl.gameObject.GetComponent<PresetsBulletBallSpawner>();
		preset.bulletSpeed = sourceController.bulletSpeed;
		preset.delay = sourceController.delay;
		preset.interval = sourceController.interval;
		preset.intervalVariation = sourceController.intervalVariation;
	}
}
