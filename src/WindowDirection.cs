/// <summary>
/// Grid directions for portals and enemy kicks; in Scenes, Idle is the centre window's entry.
/// </summary>
public enum WindowDirection
{
	Idle,
	Left,
	Right,
	Up,
	Down,
}
