/*
 * Docking choices: none, one of four edges, or Fill.
 */
namespace Special.Gui
{
	public enum DockingStyle
	{
		None,
		Left,
		Right,
		Top,
		Bottom,
		Fill
	}
}
