/// <summary>
/// Footstep sound types for walking or running, on land or in water.
/// </summary>
public enum WalkSound
{
	na = 0,
	Walk = 1,
	Run = 2,
	WalkWater = 3,
	RunWater = 4,
}
