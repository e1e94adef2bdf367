using System.Drawing;
using System.Windows.Forms;

using Special.Drawing;

using Brush = Special.Drawing.Brush;
using Pen = Special.Drawing.Pen;
using Rectangle = Special.Drawing.Rectangle;

namespace Special.Gui
{
	/// <summary>
	/// The button painter of the <see cref="DefaultTheme"/>: the button's back colour inside a
	/// two-line raised border, sunken while the left mouse button is down, and its text in its
	/// font and fore colour placed by its text alignment.
	/// </summary>
	public class DefaultButtonPainter : IButtonPainter
	{
		/// <summary>
		/// Gets false: the painter draws no hover look.
		/// </summary>
		public bool RepaintOnHover
		{
			get { return false; }
		}

		/// <summary>
		/// Gets true: a press and a release change the look.
		/// </summary>
		public bool RepaintOnMouseClicks
		{
			get { return true; }
		}

		/// <summary>
		/// Paints the button in its own coordinates onto the surface of the event.
		/// </summary>
		/// <param name="button">The button to paint.</param>
		/// <param name="leftButtonDown">Whether the left mouse button is down on it (sunken look).</param>
		/// <param name="e">The paint event.</param>
		public void PaintButton(Button button, bool leftButtonDown, RenderingPaintEventArgs e)
		{
			RenderingSurface surface = e.Surface;
			Color back = button.BackColor;
			int right = button.Width - 1;
			int bottom = button.Height - 1;

			// The surface fills one unit more than asked, so this covers exactly the button.
			surface.FillRectangle(new Brush(back), 0, 0, right, bottom);

			// Light edges at the top and left with dark ones at the bottom and right raise the
			// face; pressed, the two swap and the face sinks.
			Pen outerLight = new Pen(ControlPaint.LightLight(back), 1);
			Pen outerDark = new Pen(ControlPaint.DarkDark(back), 1);
			Pen innerLight = new Pen(ControlPaint.Light(back), 1);
			Pen innerDark = new Pen(ControlPaint.Dark(back), 1);
			if (leftButtonDown)
			{
				DrawFrame(surface, outerDark, outerLight, 0, right, bottom);
				DrawFrame(surface, innerDark, innerLight, 1, right, bottom);
			}
			else
			{
				DrawFrame(surface, outerLight, outerDark, 0, right, bottom);
				DrawFrame(surface, innerLight, innerDark, 1, right, bottom);
			}

			// The text keeps off the border and moves one pixel down and right when pressed.
			Rectangle textRectangle = new Rectangle(2, 2, button.Width - 4, button.Height - 4);
			if (leftButtonDown) textRectangle.Offset(1, 1);
			using (StringFormat format = Alignment.GetStringFormat(button.TextAlign))
			{
				surface.DrawString(button.Text, button.Font, new Brush(button.ForeColor), textRectangle, format);
			}
		}

		/// <summary>
		/// Draws a one-pixel frame <paramref name="inset"/> pixels inside the button, its top and
		/// left edges with one pen and its bottom and right edges with the other.
		/// </summary>
		private static void DrawFrame(RenderingSurface surface, Pen topLeft, Pen bottomRight,
			int inset, int right, int bottom)
		{
			surface.DrawLine(topLeft, inset, inset, right - inset, inset);
			surface.DrawLine(topLeft, inset, inset, inset, bottom - inset);
			surface.DrawLine(bottomRight, inset, bottom - inset, right - inset, bottom - inset);
			surface.DrawLine(bottomRight, right - inset, inset, right - inset, bottom - inset);
		}
	}
}
