/// <summary>
/// How a level is played; levels of any mode other than Normal/NormalWildcard load tutorial prefabs.
/// </summary>
public enum GameMode
{
	Unknown,
	Normal,
	NormalWildcard,
	Tutorial
}
