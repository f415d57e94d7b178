/// <summary>
/// Animation states an entity can play, including two action slots.
/// </summary>
public enum EntityAnim
{
	na = 0,
	Idle = 1,
	Walk = 2,
	Run = 3,
	Act0 = 4,
	Act1 = 5,
}
