/*
 * Records a ball's state on every physics step into an in-memory XML document and writes it to a
 * per-level file when recording stops. StartRecording builds a GameRecord root holding BallData
 * and TouchData. While isRecording is set, FixedUpdate adds one "b" element per step, and one "t"
 * element for each touch that begins and later ends. StopRecording saves the document and drops
 * it; because OnDisable calls it, disabling the component saves any recording in progress.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;

public class GameRecorder : MonoBehaviour
{
	private string filePath;
	private string fileName;
	public Canvas currentCanvas;

	public bool isRecording = false;

	private XmlDocument xmlDocument;
	private XmlNode rootNodeBallData;
	private XmlNode rootNodeTouchData;

	/// <summary>
	/// Counts recorded steps and equals the index of the next "b" element, so a touch's "f" value
	/// names the ball frame written on the step its touch began.
	/// </summary>
	private int recordFrameCount;

	/// <summary>
	/// These three fields carry the touchBegin frame and position until the matching touchEnd
	/// arrives.
	/// </summary>
	private int tempTouchStartFrame;
	private bool tempFlickBegan;
	private Vector3 tempTouchStart = Vector3.zero;
		
	void OnEnable(){
		Init();
	}

	void OnDisable(){
		StopRecording();
	}

	void Init(){
		isRecording = false;
		filePath = Application.persistentDataPath+"/";
		fileName = "GameRecording_"+Game.currentLevelName;
		// Dots are stripped before the extension is added, so a level name "A.b" gives
		// "GameRecording_Ab.xml", the same name GameRecorderPlayer builds.
		fileName = fileName.Replace(".","")+".xml";
	}
	void FixedUpdate () {

		if (!isRecording){return;}

		Vector3 ballPos; Quaternion ballRot; Vector3 ballVel; Vector3 ballAVel; bool ballTouched; Vector3 ballTouchPos; Utils.TouchState ballTouchState;
		BallBehaviour.GetInstance().GetRecordData(out ballPos, out ballRot, out ballVel, out ballAVel, out ballTouched, out ballTouchPos, out ballTouchState);

		//--------

		if (ballTouched){
			if (ballTouchState == Utils.TouchState.touchBegin){
				tempFlickBegan = true;
				tempTouchStartFrame = recordFrameCount;
				tempTouchStart = ballTouchPos;
			}else if (ballTouchState == Utils.TouchState.touchEnd){
				// A touchEnd with no touchBegin seen since StartRecording writes no touch element.
				if (tempFlickBegan){
					tempFlickBegan = false;
					Vector3 touchStartRelative = ConvertTouchPosToScreenRelative(tempTouchStart);
					Vector3 touchEndRelative = ConvertTouchPosToScreenRelative(ballTouchPos);
					// Duration is derived from step counts: a touch that begins at frame 10 and
					// ends at frame 25 with a 0.02 s fixed step gives 15 * 0.02 = 0.3 s.
					float touchDuration = Time.fixedDeltaTime*(recordFrameCount - tempTouchStartFrame);
					//--------
					XmlNode nodeTouch = xmlDocument.CreateElement("t");
					CreateAttribute(xmlDocument,nodeTouch,"f", tempTouchStartFrame.ToString());
					CreateAttribute(xmlDocument,nodeTouch,"posS",Utils.Vector3ToString(touchStartRelative,5));
					CreateAttribute(xmlDocument,nodeTouch,"posE",Utils.Vector3ToString(touchEndRelative,5));
					// Invariant culture keeps a dot as the decimal separator on any locale,
					// matching the parse in GameRecorderPlayer.
					CreateAttribute(xmlDocument,nodeTouch,"dur", Utils.RoundFloat(touchDuration,5).ToString("F5", CultureInfo.InvariantCulture));
					rootNodeTouchData.AppendChild(nodeTouch);
				}
			}
		}

		// The ball element is written on every recorded step, touch or not, so BallData has one
		// entry per frame.
		XmlNode nodeBallData = xmlDocument.CreateElement("b");
		CreateAttribute(xmlDocument,nodeBallData,"pos", Utils.Vector3ToString(ballPos,5));
		CreateAttribute(xmlDocument,nodeBallData,"rot", Utils.QuaternionToString(ballRot,5));
		CreateAttribute(xmlDocument,nodeBallData,"vel", Utils.Vector3ToString(ballVel,5));
		CreateAttribute(xmlDocument,nodeBallData,"avel", Utils.Vector3ToString(ballAVel,5));
		rootNodeBallData.AppendChild( nodeBallData );

		recordFrameCount++;
	}

	/// <summary>
	/// Divides x by screen width and y by screen height, so on-screen points fall between 0 and 1;
	/// z passes through unchanged.
	/// </summary>
	Vector3 ConvertTouchPosToScreenRelative(Vector3 touchPos){
		touchPos.x = ( touchPos.x / Screen.width ) ;
		touchPos.y = ( touchPos.y / Screen.height ) ;
		return touchPos;
	}
	public void StartRecording(){
		isRecording = true;
		recordFrameCount = 0;
		tempFlickBegan = false;
		// Any previous document is discarded, so each start begins an empty recording.
		if (xmlDocument != null){xmlDocument = null;}
		xmlDocument = new XmlDocument();
		XmlNode mainNode = xmlDocument.CreateElement("GameRecord");
		xmlDocument.AppendChild(mainNode);
		rootNodeBallData = xmlDocument.CreateElement("BallData");
		mainNode.AppendChild(rootNodeBallData);
		rootNodeTouchData = xmlDocument.CreateElement("TouchData");
		mainNode.AppendChild(rootNodeTouchData);
	}

	public void StopRecording(){
		// The guard skips saving when nothing is being recorded, such as an OnDisable without a
		// prior StartRecording, when xmlDocument may still be null.
		if (isRecording){
			isRecording = false;

			// With whitespace preserved, Save adds no indentation to the output.
			xmlDocument.PreserveWhitespace = true;
			float saveStartTime = Time.realtimeSinceStartup;
			xmlDocument.Save(filePath+fileName);
			Debug.Log("GameRecorder -> StopRecording - saving xml took: "+(Time.realtimeSinceStartup - saveStartTime).ToString("f9")+" path:"+filePath+fileName);
			
			xmlDocument.RemoveAll();
			xmlDocument = null;
		}
	}
	/// <summary>
	/// Adds a string-valued attribute, created by xmlDoc, to parentXmlNode.
	/// </summary>
	private void CreateAttribute(XmlDocument xmlDoc, XmlNode parentXmlNode, string attributeName, string attributeValue)
	{
		// I create the attribute of the node
		XmlAttribute attribute = xmlDoc.CreateAttribute(attributeName);
		// And set it's value
		attribute.Value = attributeValue;
		parentXmlNode.Attributes.Append(attribute);
	}
	
}
