/*
 * Handler signature for events that pass the sender and a GlyphEventArgs.
 */
using System.Windows.Forms;

namespace Special.Gui
{
	public delegate void GlyphEventHandler(object sender, GlyphEventArgs e);
}
