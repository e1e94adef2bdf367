/*
 * Base for focusable glyphs. Each starts at 70 by 24, takes focus on a press of any mouse button,
 * and holds text that reads as empty when it was never set. Setting the text repaints the control
 * and raises TextChanged through the shared Events list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Special.Gui
{
	public class Control : Glyph
	{
		public Control() :
			base()
		{
			Size = new Size(70, 24);
		}

		public Control(string text) :
			this()
		{
			Text = text;
		}

		#region MeantToGetFocus implementation

		public override bool MeantToGetFocus
		{
			get { return true; }
		}

		/// <summary>
		/// Focus is taken only after the base mouse-down handling has run.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focused = true;
		}

		#endregion

		#region Text

		private string text = null;

		public string Text
		{
			get
			{
				// A null field marks text that was never set; readers get an empty string instead.
				return text == null ? string.Empty : text;
			}

			set
			{
				if (text != value)
				{
					if (text == null && value != null && value.Length == 0)
					{
						// Do not allow text to be changed from null (unspecified) to zero-length string.
						return;
					}
					text = value;
					Invalidate();
					OnTextChanged();
				}
			}
		}

		/// <summary>
		/// Static key under which TextChanged delegates are kept in the Events list.
		/// </summary>
		private static object TextChanged_Key = new object();

		public event EventHandler TextChanged
		{
			add { Events.AddHandler(TextChanged_Key, value); }
			remove { Events.RemoveHandler(TextChanged_Key, value); }
		}

		protected virtual void OnTextChanged()
		{
			EventHandler textChangedHandler = Events[TextChanged_Key] as EventHandler;
			if (textChangedHandler != null) textChangedHandler(this, EventArgs.Empty);
		}

		#endregion
	}
}
