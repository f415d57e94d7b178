/// <summary>
/// Three-way result of none, part or full, with none at -1.
/// </summary>
public enum Return
{
	none = -1,
	part = 0,
	full = 1,
}
