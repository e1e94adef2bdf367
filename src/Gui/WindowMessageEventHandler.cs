/*
 * Handler signature that takes a Windows Forms Message directly rather than an EventArgs object.
 */
using System.Windows.Forms;

namespace Special.Gui
{
	public delegate void WindowMessageEventHandler(object sender, Message msg);
}
