/// <summary>
/// unknown resumes the last music played.
/// </summary>
public enum MusicMode
{
	unknown,
	menu,
	game
}
