/*
 * Plays back recordings in the format GameRecorder writes. RefreshRecord loads the XML either from
 * a Resources text asset chosen by level number or from the persistentDataPath file named like the
 * recorder's. It parses the XML into parallel lists and sets isAvailable only after parsing
 * completes. Play starts at frame 0, and FixedUpdate then pushes one recorded ball state per
 * physics step into BallBehaviour and shows recorded swipes through TutorialInterface. After the
 * last frame it stops and, if resumeAfterPlay is set, resumes ball movement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System;
using System.Xml;
using System.Globalization;

public class GameRecorderPlayer : MonoBehaviour {

	private string filePath;
	private string assetPath;
	public bool loadFromResources;

	/// <summary>
	/// These four lists are parallel: index i holds the ball state of recorded frame i.
	/// </summary>
	private List<Vector3> recordPosition;
	private List<Quaternion> recordRotation;
	private List<Vector3> recordVelocity;
	private List<Vector3> recordAngularVelocity;

	/// <summary>
	/// Touch lists are parallel and kept in file order; playback walks them in that order, one
	/// entry at a time.
	/// </summary>
	private List<int> recordTouchFrames;
	private List<Vector3> recordTouchStarts;
	private List<Vector3> recordTouchEnds;
	private List<float> recordTouchDurations;

	public bool isAvailable;
	public bool isPlaying;

	/// <summary>
	/// recordFrame is the next frame to apply, currentStepTouches the next touch to show, and
	/// haveTouches turns false once every touch has been shown.
	/// </summary>
	private int recordFrame;
	private int currentStepTouches;
	private bool haveTouches;

	public bool resumeAfterPlay = true;

	void Start(){

	}

	void OnEnable(){
		Init();
	}

	void OnDisable(){
		isPlaying = false;
		isAvailable = false;
		
		recordPosition = null;
		recordRotation = null;
		recordVelocity = null;
		recordAngularVelocity = null;
		
		recordTouchFrames = null;
		recordTouchStarts = null;
		recordTouchEnds = null;
		recordTouchDurations = null;
	}

	void Init(){ 
		isPlaying = false;
		isAvailable = false;
		filePath = "GameRecording_"+Game.currentLevelName;
		filePath = filePath.Replace(".","")+".xml";
		filePath = Application.persistentDataPath +"/"+ filePath;
		// The level number is padded to two digits, so level 3 gives
		// "Recordings/GameRecording_Tutorial03"; Resources.Load takes the path without an
		// extension.
		assetPath = "Recordings/GameRecording_Tutorial"+ Game.currentLevelNumber.ToString("00");
	}
	void FixedUpdate(){
		if (isPlaying){
			BallBehaviour.GetInstance().SetManualData(
				recordPosition[recordFrame],
				recordRotation[recordFrame],
				recordVelocity[recordFrame],
				recordAngularVelocity[recordFrame]
			);
			
			recordFrame ++;
			
			//--------
			//touch simulation
			if (haveTouches){
				// Swipes are shown four frames early: a touch at frame 30 fires once recordFrame
				// reaches 26, just after frame 25 was applied. At most one touch fires per step,
				// so touches on close frames appear on successive steps.
				if (recordFrame+4 >= recordTouchFrames[currentStepTouches]){
					Vector3 pStart = recordTouchStarts[currentStepTouches];
					Vector3 pEnd = recordTouchEnds[currentStepTouches];
					float pDuration = recordTouchDurations[currentStepTouches];
					
					TutorialInterface.ShowSwipe(pStart, pEnd, pDuration, true);
					
					currentStepTouches ++;
					
					// Clearing haveTouches stops the index above from running past the last touch.
					if (currentStepTouches == recordTouchFrames.Count){
						haveTouches = false;
					}
				}
			}
			//----
			
			if (recordFrame == recordPosition.Count){
				isPlaying = false;
				if (resumeAfterPlay){
					BallBehaviour.GetInstance().ResumeMovement();
				}
			}
		}
	}

	/// <summary>
	/// By default this reloads the record and respawns the level. If loading fails, isAvailable
	/// stays false and playback does not start.
	/// </summary>
	public void Play(bool restartLevel = true, bool refreshRecord = true){
		if (refreshRecord){
			RefreshRecord();
		}
		if (isAvailable){
			if (restartLevel){
				Game.Respawn(true,0);
			}
			isPlaying = true;
			recordFrame = 0;
			currentStepTouches = 0;
			haveTouches = recordTouchFrames.Count > 0;
		}
	}

	/// <summary>
	/// Stop resumes ball movement whatever resumeAfterPlay holds.
	/// </summary>
	public void Stop(){
		isPlaying = false;
		BallBehaviour.GetInstance().ResumeMovement();
	}

	/// <summary>
	/// Replaces all lists with empty ones before loading, so a failed load leaves no stale frames
	/// behind.
	/// </summary>
	public void RefreshRecord(){
		isAvailable = false;
		recordPosition = new List<Vector3>();
		recordRotation = new List<Quaternion>();
		recordVelocity = new List<Vector3>();
		recordAngularVelocity = new List<Vector3>();

		recordTouchFrames = new List<int>();
		recordTouchStarts = new List<Vector3>();
		recordTouchEnds = new List<Vector3>();
		recordTouchDurations = new List<float>();

		// fileFound is set only after a load succeeds, so an exception leaves isAvailable false.
		bool fileFound = false;
		XmlDocument xmlDoc = new XmlDocument();
		//load
		try{
			//from Resouces "Recordings/GameRecording_TutorialXX.xml"
			if (loadFromResources){
				// A missing asset returns null rather than throwing, so fileFound simply stays
				// false.
				TextAsset xmlAsset = Resources.Load(assetPath) as TextAsset;  
				if (xmlAsset != null){
					xmlDoc.LoadXml(xmlAsset.text);
					fileFound = true; 
				}
			}else{
				//if no resource, get generated file "persistentDataPath/GameRecording_XX_TutorialXX.xml"
				xmlDoc.Load(filePath);
				fileFound = true; 
			}
		}catch (IOException e) { 
			Debug.Log("GameRecorderPlayer -> RefreshRecord - no record found (IOException) : " + e.Message); 
		}catch (IsolatedStorageException e) { 
			Debug.Log("GameRecorderPlayer -> RefreshRecord - no record found (IsolatedStorageException) : " + e.Message); 
		}catch{
			Debug.Log("GameRecorderPlayer -> RefreshRecord - no record found (Exception UNKNOWN)"); 
		}

		//create arrays
		if (fileFound){
			// Parsing happens outside the try block. Children other than BallData and TouchData
			// are skipped.
			XmlNode mainNode = xmlDoc.DocumentElement;
			foreach (XmlNode node in mainNode.ChildNodes)
			{
				if (node.Name == "BallData"){
					foreach (XmlNode nodeData in node)
					{
						Vector3 pos = 	Utils.StringToVector3(nodeData.Attributes["pos"].Value);
						Quaternion rot =Utils.StringToQuaternion(nodeData.Attributes["rot"].Value);
						Vector3 vel = 	Utils.StringToVector3(nodeData.Attributes["vel"].Value);
						Vector3 avel = 	Utils.StringToVector3(nodeData.Attributes["avel"].Value);
						
						recordPosition.Add(pos);
						recordRotation.Add(rot);
						recordVelocity.Add(vel);
						recordAngularVelocity.Add(avel);
					}	
				}else if (node.Name == "TouchData"){
					foreach (XmlNode nodeData in node)
					{
						int f = 		int.Parse(nodeData.Attributes["f"].Value);
						Vector3 pStart =Utils.StringToVector3(nodeData.Attributes["posS"].Value);
						Vector3 pEnd = 	Utils.StringToVector3(nodeData.Attributes["posE"].Value);
						// Parsed with the invariant culture, the same culture GameRecorder writes
						// with.
						float dur = 	float.Parse(nodeData.Attributes["dur"].Value, CultureInfo.InvariantCulture);

						recordTouchFrames.Add(f);
						recordTouchStarts.Add(pStart);
						recordTouchEnds.Add(pEnd);
						recordTouchDurations.Add(dur);
					}
				}
			}
			Debug.Log("GameRecorderPlayer -> RefreshRecord - record found : frames = "+recordPosition.Count+", touches = "+recordTouchFrames.Count);
			xmlDoc.RemoveAll();
			xmlDoc = null;
			isAvailable = true;
		}
	}
}
