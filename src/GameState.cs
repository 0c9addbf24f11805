/// <summary>
/// Level flow: NoGame, LevelLoading, LevelReady, WillSpawn, Spawning*, ReadyTo*, Playing, Paused/Finished.
/// </summary>
public enum GameState
{
	NoGame,
	LevelLoading,
	LevelReady,
	WillSpawn,
	SpawningForStart,
	SpawningForRestart,
	SpawningForReset,
	CanceledSpawn,
	ReadyToStart,
	ReadyToContinue,
	Playing,
	Paused,
	Finished
}
