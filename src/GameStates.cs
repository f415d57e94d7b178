/// <summary>
/// Top-level game flow states, from menu through play, pause and finish.
/// </summary>
public enum GameStates
{
	na = 0,
	Menu = 1,
	Cutscene = 2,
	Playing = 3,
	Paused = 4,
	Finish = 5,
}
