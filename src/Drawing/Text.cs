using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// A string laid out with a font and format in a rectangle; measures and hit tests its
	/// characters.
	/// </summary>
	public class Text
	{
		private string textString;
		private Font font;
		private StringFormat format;
		private System.Drawing.Rectangle layoutRectangle;

		/// <summary>
		/// Lays out <paramref name="text"/> in <paramref name="layoutRectangle"/>.
		/// </summary>
		public Text(string text, Font font, StringFormat format, System.Drawing.Rectangle layoutRectangle)
		{
			this.textString = text;
			this.font = font;
			this.format = format;
			this.layoutRectangle = layoutRectangle;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		public string TextString
		{
			get { return textString; }
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		public Font Font
		{
			get { return font; }
		}

		/// <summary>
		/// Gets the format; null leaves formatting to the surface's defaults.
		/// </summary>
		public StringFormat Format
		{
			get { return format; }
		}

		/// <summary>
		/// Gets the rectangle the text is laid out in.
		/// </summary>
		public System.Drawing.Rectangle LayoutRectangle
		{
			get { return layoutRectangle; }
		}

		/// <summary>
		/// Finds the character at the point, or the nearest one on its line (the nearest line
		/// when the point is above or below the text), and which half of it the point falls on.
		/// Empty text gives index 0 at the rectangle's corner.
		/// </summary>
		public static HitTestResult HitTest(RenderingSurface surface, Point point, string text, Font font, Rectangle rectangle, StringFormat format)
		{
			Rectangle[] bounds = surface.MeasureCharacters(text, font, rectangle, format);
			int hit = -1;
			int bestDy = 0;
			int bestDx = 0;
			for (int i = 0; i < bounds.Length; i++)
			{
				// Line breaks and trailing spaces have no bounds and cannot be hit.
				if (bounds[i].Height == 0)
					continue;
				int dy = Distance(point.Y, bounds[i].Top, bounds[i].Bottom);
				int dx = Distance(point.X, bounds[i].Left, bounds[i].Right);
				if (hit < 0 || dy < bestDy || dy == bestDy && dx < bestDx)
				{
					hit = i;
					bestDy = dy;
					bestDx = dx;
				}
			}
			if (hit < 0)
				return new HitTestResult(0, RelativeHitPosition.AtLeft, new Rectangle(rectangle.X, rectangle.Y, 0, 0));

			RelativeHitPosition position = point.X * 2 < bounds[hit].Left * 2 + bounds[hit].Width
				? RelativeHitPosition.AtLeft : RelativeHitPosition.AtRight;
			return new HitTestResult(hit, position, bounds[hit]);
		}

		/// <summary>
		/// Gives the bounds of the character at <paramref name="charIndex"/>, hit at its left half.
		/// <paramref name="charIndex"/> equal to the text length stands for the place after the
		/// last character: a zero-width rectangle at its right edge.
		/// </summary>
		public static HitTestResult HitTest(RenderingSurface surface, string text, int charIndex, Font font, Rectangle rectangle, StringFormat format)
		{
			Text layout = new Text(text, font, format, rectangle);
			if (charIndex < text.Length)
				return new HitTestResult(charIndex, RelativeHitPosition.AtLeft, surface.MeasureCharacters(layout, charIndex, charIndex + 1)[0]);

			if (text.Length == 0)
				return new HitTestResult(charIndex, RelativeHitPosition.AtLeft, new Rectangle(rectangle.X, rectangle.Y, 0, 0));
			Rectangle last = surface.MeasureCharacters(layout, text.Length - 1, text.Length)[0];
			return new HitTestResult(charIndex, RelativeHitPosition.AtLeft, new Rectangle(last.Right, last.Top, 0, last.Height));
		}

		/// <summary>
		/// How far the value lies outside the range from low (inside) to high (outside); 0 within it.
		/// </summary>
		private static int Distance(int value, int low, int high)
		{
			if (value < low)
				return low - value;
			if (value >= high)
				return value - high + 1;
			return 0;
		}
	}
}
