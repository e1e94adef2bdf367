using System.Windows.Forms;

namespace Special.Gui
{
	/// <summary>
	/// Message filter on the application's message loop that reports a mouse-button press on any
	/// window other than the popup and its children, so the popup can close.
	/// </summary>
	public class MouseListenerForPopup : IMessageFilter
	{
		private System.Windows.Forms.Control popup;
		private bool enabled = true;

		/// <summary>
		/// Raised, once started and while enabled, for a mouse-button press outside the popup.
		/// </summary>
		public event WindowMessageEventHandler MessageComes;

		/// <summary>
		/// Makes a listener for presses outside <paramref name="popup"/>.
		/// </summary>
		public MouseListenerForPopup(System.Windows.Forms.Control popup)
		{
			this.popup = popup;
		}

		/// <summary>
		/// Gets or sets whether presses are reported.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Adds the listener to the message filters of the current thread's message loop.
		/// </summary>
		public void Start()
		{
			Application.AddMessageFilter(this);
		}

		/// <summary>
		/// Reports a button press (client or non-client area; the second press of a double click
		/// comes as a double-click message) on a window that is neither the popup nor one of its
		/// children; the message always goes on to its window.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (!enabled || MessageComes == null) return false;
			switch (m.Msg)
			{
				case 0x0201: // WM_LBUTTONDOWN
				case 0x0203: // WM_LBUTTONDBLCLK
				case 0x0204: // WM_RBUTTONDOWN
				case 0x0206: // WM_RBUTTONDBLCLK
				case 0x0207: // WM_MBUTTONDOWN
				case 0x0209: // WM_MBUTTONDBLCLK
				case 0x00A1: // WM_NCLBUTTONDOWN
				case 0x00A3: // WM_NCLBUTTONDBLCLK
				case 0x00A4: // WM_NCRBUTTONDOWN
				case 0x00A6: // WM_NCRBUTTONDBLCLK
				case 0x00A7: // WM_NCMBUTTONDOWN
				case 0x00A9: // WM_NCMBUTTONDBLCLK
					System.Windows.Forms.Control target = System.Windows.Forms.Control.FromChildHandle(m.HWnd);
					if (target != popup && !popup.Contains(target))
						MessageComes(this, m);
					break;
			}
			return false;
		}
	}
}
