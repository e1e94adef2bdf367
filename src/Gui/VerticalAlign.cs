/*
 * Vertical alignment choices: top, middle or bottom.
 */
namespace Special.Gui
{
	public enum VerticalAlign
	{
		Top,
		Middle,
		Bottom
	}
}
