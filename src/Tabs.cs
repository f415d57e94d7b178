/// <summary>
/// Categories for tabbed lists: tools, aid, stations and materials.
/// </summary>
public enum Tabs
{
	Tools = 0,
	Aid = 1,
	Stations = 2,
	Materials = 3,
}
