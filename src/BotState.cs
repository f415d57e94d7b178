/// <summary>
/// Behaviour states for a bot, from idle and walking up to warning and danger.
/// </summary>
public enum BotState
{
	na = 0,
	Idle = 1,
	Walk = 2,
	Warn = 3,
	Danger = 4,
}
