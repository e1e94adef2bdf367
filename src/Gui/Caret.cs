/*
 * Adds nothing to Control, so a caret starts at Control's default 70 by 24 size.
 */
namespace Special.Gui
{
	public class Caret : Control
	{
		public Caret()
		{
		}
	}
}
