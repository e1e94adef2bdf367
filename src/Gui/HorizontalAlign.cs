/*
 * Horizontal alignment choices: left, center or right.
 */
namespace Special.Gui
{
	public enum HorizontalAlign
	{
		Left,
		Center,
		Right
	}
}
