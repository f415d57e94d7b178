/// <summary>
/// Categories of cause recorded when something dies.
/// </summary>
public enum DeathReason
{
	na = 0,
	BodyIssue = 1,
	Invironment = 2,
	Animal = 3,
	Green = 4,
	Effect = 5,
}
