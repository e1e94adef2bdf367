/*
 * A clickable control that remembers whether the left mouse button is held on it and hands that
 * pressed state to the theme's button painter on every render. Changing the text alignment
 * repaints the button and raises TextAlignChanged through the shared Events handler list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Special.Gui
{
	public class Button : Control
	{
		public const ContentAlignment DefaultTextAlign = ContentAlignment.MiddleCenter;

		/// <summary>
		/// True from a left press until its release; other mouse buttons leave it unchanged. Render
		/// passes it to the painter, so a held button draws pressed.
		/// </summary>
		private bool leftButtonDown = false;
		private ContentAlignment textAlign = DefaultTextAlign;

		public Button() :
			base()
		{
		}

		public Button(string text) :
			base(text)
		{
		}

		protected override IThemePainter ThemePainter
		{
			get { return Theme.ButtonPainter; }
		}

		#region Text align

		public ContentAlignment TextAlign
		{
			get { return textAlign; }
			
			set
			{
				if (textAlign != value)
				{
					textAlign = value;
					Invalidate();
					OnTextAlignChanged();
				}
			}
		}

		/// <summary>
		/// One static key for the class, under which the TextAlignChanged delegates are stored in
		/// the Events list.
		/// </summary>
		private static object TextAlignChanged_Key = new object();

		public event EventHandler TextAlignChanged
		{
			add { Events.AddHandler(TextAlignChanged_Key, value); }
			remove { Events.RemoveHandler(TextAlignChanged_Key, value); }
		}

		protected virtual void OnTextAlignChanged()
		{
			EventHandler textAlignChangedHandler = Events[TextAlignChanged_Key] as EventHandler;
			if (textAlignChangedHandler != null) textAlignChangedHandler(this, EventArgs.Empty);
		}

		#endregion

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				leftButtonDown = true;
				Invalidate();
			}
			
			// The base handler runs after the pressed flag is set, and Control.OnMouseDown then
			// also gives the button focus.
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				leftButtonDown = false;
				Invalidate();
			}
			
			base.OnMouseUp (e);
		}

		protected override void Render(RenderingPaintEventArgs e)
		{
			Theme.ButtonPainter.PaintButton(this, leftButtonDown, e);
		}
	}
}
