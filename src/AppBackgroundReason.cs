/// <summary>
/// Why the app went to the background, so the return is not counted as a quit.
/// </summary>
public enum AppBackgroundReason
{
	Unknown,
	Ad,
	RewardedAd,
	Facebook,
	Twitter,
	SocialOther
}
