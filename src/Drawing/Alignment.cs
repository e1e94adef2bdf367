using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Turns content alignments into string formats.
	/// </summary>
	public static class Alignment
	{
		/// <summary>
		/// Returns a new <see cref="StringFormat"/> placing text as the content alignment says;
		/// the caller disposes it.
		/// </summary>
		public static StringFormat GetStringFormat(ContentAlignment alignment)
		{
			StringFormat format = new StringFormat();
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					format.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					format.Alignment = StringAlignment.Center;
					break;
				default:
					format.Alignment = StringAlignment.Far;
					break;
			}
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					format.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					format.LineAlignment = StringAlignment.Center;
					break;
				default:
					format.LineAlignment = StringAlignment.Far;
					break;
			}
			return format;
		}
	}
}
