/*
 * Routes share requests to Facebook, Twitter or a generic share through CustomShareWithIntent and
 * reports each outcome through ShareResultEvent. Around each share call,
 * Globals.appBackgroundReason names the platform and is reset to Unknown as soon as the call
 * returns. Rewarded shares send a fixed message and link with no image, and other shares send a
 * score message with an image path. Only the Facebook route first checks reachability and whether
 * the app is installed. The result handlers reset the reason and forward a success flag.
 */
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class SocialManager
{
	public enum SharePlatform
	{
		Facebook,
		Twitter,
		Other
	};

	const string fbPostMesageRewarded = "Hey, check out this game, GyroSphere Trials!";

	const string twitterPostMessageRewarded = "Hey, check out this game, GyroSphere Trials!";

	const string otherPostMessageRewarded = "Hey, check out this game, GyroSphere Trials!";

	/// <summary>
	/// fullLink is the link attached to every share call below.
	/// </summary>
	const string fullLink = "https://play.google.com/store/apps/details?id=com.telnonex.ironballride";

	const string fullLinkRewarded = "https://play.google.com/store/apps/details?id=com.telnonex.ironballride";

	const string defaultShareImagePath = "share.png";

	public delegate void ShareResultEventhandler(SharePlatform platform, bool success);
	/// <summary>
	/// Subscribers receive the platform and a success flag; the event is null when nothing
	/// subscribes, hence the checks before each raise.
	/// </summary>
	public event ShareResultEventhandler ShareResultEvent;

	/// <summary>
	/// Formats the level time as two-digit fields, for example 1 min 5 sec 7 hundredths gives "01:05.07".
	/// </summary>
	string GetTimeFormatted()
	{
		int min, sec, hundreds;
		Utils.GetSplitedTime(Game.levelTime,out min,out sec,out hundreds);
		return min.ToString("D2")+":"+sec.ToString("D2")+"."+hundreds.ToString("D2");
	}

	string fbPostMesage{get{return "Check out my score on GyroSphere Trials!";}}
	string twitterPostMessage{get{return "Check out my score on GyroSphere Trials!";}}
	string otherPostMessage{get{return "Check out my score on GyroSphere Trials!";}}

	public bool canUseFB
	{
		get
		{
			// Offline means false without asking about the app; otherwise the installed flag is
			// logged and returned.
			if(Application.internetReachability == NetworkReachability.NotReachable)
				return false;
			Debug.Log("CustomShareWithIntent.isFacebookInstalled "+CustomShareWithIntent.isFacebookInstalled);
			return CustomShareWithIntent.isFacebookInstalled;
		}
	}

	public bool canUseTwitter
	{
		get
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
				return false;
			Debug.Log("CustomShareWithIntent.isTwitterInstalled "+CustomShareWithIntent.isTwitterInstalled);
			return CustomShareWithIntent.isTwitterInstalled;
		}
	}

	public void Share(SharePlatform platform, bool rewarded, string imagePath = "")
	{
		// Values outside the three cases fall to default and raise no event.
		switch(platform)
		{
			case SharePlatform.Facebook:
				ShareToFB(rewarded, imagePath);
				break;
			case SharePlatform.Twitter:
				ShareToTwitter(rewarded, imagePath);
				break;
			case SharePlatform.Other:
				ShareToOther(rewarded, imagePath);
				break;
			default:
				break;
		}
	}



	public void ShareToFB(bool rewarded, string imagePath = "")
	{
		// An unavailable Facebook reports failure at once, with the reason reset, and shares
		// nothing.
		if(!canUseFB)
		{
			Debug.Log("can;t show composer");
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Facebook, false);
			}
		
			return;
		}

		// A non-rewarded share with an empty imagePath, the default, matches neither branch and
		// raises no event; Twitter behaves the same.
		if(rewarded)
		{
			Globals.appBackgroundReason = AppBackgroundReason.Facebook;
			CustomShareWithIntent.ShareToFacebook(fbPostMesageRewarded, fullLink,null);
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			// Success is reported as soon as the share call returns, not from a composer result.
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Facebook, true);
			}
		}
		else if(imagePath != string.Empty)
		{
			Globals.appBackgroundReason = AppBackgroundReason.Facebook;
			CustomShareWithIntent.ShareToFacebook(fbPostMesage, fullLink, imagePath);
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Facebook, true);
			}
		}
	}

	/// <summary>
	/// Facebook composer result handler: resets the background reason and forwards the composer's
	/// success flag.
	/// </summary>
	void FBComposerResult(bool success)
	{
		Debug.Log("FB Composer success : "+success);
		Globals.appBackgroundReason = AppBackgroundReason.Unknown;
		if(ShareResultEvent != null)
		{
			ShareResultEvent(SharePlatform.Facebook, success);
		}
	}

	public void ShareToTwitter(bool rewarded, string imagePath = "")
	{
		if(rewarded)
		{
			Globals.appBackgroundReason = AppBackgroundReason.Twitter;
			CustomShareWithIntent.ShareToTwitter(twitterPostMessageRewarded, fullLink,null);
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Twitter, true);
			}
		}
		else if(imagePath != string.Empty)
		{
			Globals.appBackgroundReason = AppBackgroundReason.Twitter;
			CustomShareWithIntent.ShareToTwitter(twitterPostMessage, fullLink, imagePath);
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Twitter, true);
			}
		}
	}

	void TwiterComposerResult(bool success)
	{
		Debug.Log("Twitter Composer success : "+success);
		Globals.appBackgroundReason = AppBackgroundReason.Unknown;
		if(ShareResultEvent != null)
		{
			ShareResultEvent(SharePlatform.Twitter, success);
		}
	}

	void ShareToOther(bool rewarded, string imagePath = "")
	{
		if(rewarded)
		{
			Globals.appBackgroundReason = AppBackgroundReason.SocialOther;
			CustomShareWithIntent.ShareToOther(otherPostMessageRewarded, fullLink,null);
			Globals.appBackgroundReason = AppBackgroundReason.Unknown;
			if(ShareResultEvent != null)
			{
				ShareResultEvent(SharePlatform.Other, true);
			}
		}
		else
		{
			// Here only a null path skips the share, so the default empty path is still passed on.
			if(imagePath != null)
			{
				Globals.appBackgroundReason = AppBackgroundReason.SocialOther;
				CustomShareWithIntent.ShareToOther(otherPostMessage, fullLink, imagePath);
				Globals.appBackgroundReason = AppBackgroundReason.Unknown;
				if(ShareResultEvent != null)
				{
					ShareResultEvent(SharePlatform.Other, true);
				}
			}
		}
	}

	void FacebookShareDialogSuccess( Dictionary<string,object> dict )
	{
		Globals.appBackgroundReason = AppBackgroundReason.Unknown;
		Debug.Log("FacebookShareDialogSuccess");
		// Logs the dialog's result dictionary; the failure handler below ignores its error and
		// reports false.
		Prime31.Utils.logObject( dict );

		if(ShareResultEvent != null)
		{
			ShareResultEvent(SharePlatform.Facebook, true);
		}
	}
	
	
	void FacebookShareDialogFailed( P31Error error )
	{
		Globals.appBackgroundReason = AppBackgroundReason.Unknown;
		if(ShareResultEvent != null)
		{
			ShareResultEvent(SharePlatform.Facebook, false);
		}
	}
}
