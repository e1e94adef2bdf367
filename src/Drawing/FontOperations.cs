using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Operations on fonts.
	/// </summary>
	public static class FontOperations
	{
		/// <summary>
		/// Returns the largest whole-size font of the family, style and unit of
		/// <paramref name="font"/> in which <paramref name="text"/>, measured without wrapping,
		/// fits <paramref name="size"/>; size 1 when none fits. Empty text keeps the font.
		/// </summary>
		public static Font GetFittedFont(RenderingSurface surface, Font font, string text, SizeF size)
		{
			// Empty text fits any font, so the font is kept.
			if (text.Length == 0)
				return font;

			// Doubles the size while the text fits, then halves the gap between the last size
			// that fits (low) and the first that does not (high).
			int low = 0;
			int high = 1;
			while (Fits(surface, font, high, text, size))
			{
				low = high;
				high *= 2;
			}
			while (high - low > 1)
			{
				int middle = (low + high) / 2;
				if (Fits(surface, font, middle, text, size))
					low = middle;
				else
					high = middle;
			}
			return new Font(font.FontFamily, low == 0 ? 1 : low, font.Style, font.Unit);
		}

		private static bool Fits(RenderingSurface surface, Font font, int emSize, string text, SizeF size)
		{
			using (Font candidate = new Font(font.FontFamily, emSize, font.Style, font.Unit))
			{
				SizeF measured = surface.MeasureString(text, candidate, 0, null);
				return measured.Width <= size.Width && measured.Height <= size.Height;
			}
		}
	}
}
