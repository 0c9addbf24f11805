/// <summary>
/// unknown is the first member, so it is the default value of any AppState field.
/// </summary>
public enum AppState
{
	unknown,
	initializing,
	update,
	loading,
	menu,
	game
}
