/// <summary>
/// None is the first member, so it is the default value.
/// </summary>
public enum CameraHorizontalFollowMode
{
	None,
	Follow
}
