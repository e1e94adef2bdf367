using System.Windows.Forms;

namespace Special
{
	/// <summary>
	/// Window calls made through Windows Forms itself, with no user32 call, so they work under Mono.
	/// </summary>
	public class API
	{
		/// <summary>
		/// Shows the window. With <see cref="ShowWindowStyle.SW_SHOWNOACTIVATE"/> (the only style)
		/// the window that has the focus keeps it: a form made visible gives the focus to its
		/// active control unless it is disabled, so the window is shown disabled and then enabled
		/// again.
		/// </summary>
		public static void ShowWindow(Control control, ShowWindowStyle style)
		{
			bool enabled = control.Enabled;
			control.Enabled = false;
			control.Visible = true;
			control.Enabled = enabled;
		}
	}
}
