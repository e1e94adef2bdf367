using System.Drawing;
using System.Drawing.Drawing2D;

namespace Special.Drawing
{
	/// <summary>
	/// Builds paths and regions for drawing.
	/// </summary>
	public static class PathOperations
	{
		private static Region nullRegion;

		static PathOperations()
		{
			nullRegion = new Region();
			nullRegion.MakeEmpty();
		}

		/// <summary>
		/// Gets an empty region.
		/// </summary>
		public static Region NullRegion
		{
			get { return nullRegion; }
		}

		/// <summary>
		/// Returns the closed outline of the rectangle with its chosen corners rounded by the fillet
		/// radius and the others square. The caller disposes the path.
		/// </summary>
		public static GraphicsPath GetRoundedFrame(FilletRectangle rectangle)
		{
			Rectangle r = rectangle.Rectangle;
			int d = rectangle.Fillet * 2;
			GraphicsPath path = new GraphicsPath();

			// Corners clockwise from the left top; a square corner is a single point of the outline.
			if (IsRounded(rectangle, Corners.LeftTop))
				path.AddArc(r.Left, r.Top, d, d, 180, 90);
			else
				path.AddLine(r.Left, r.Top, r.Left, r.Top);
			if (IsRounded(rectangle, Corners.RightTop))
				path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
			else
				path.AddLine(r.Right, r.Top, r.Right, r.Top);
			if (IsRounded(rectangle, Corners.RightBottom))
				path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
			else
				path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);
			if (IsRounded(rectangle, Corners.LeftBottom))
				path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
			else
				path.AddLine(r.Left, r.Bottom, r.Left, r.Bottom);
			path.CloseFigure();
			return path;
		}

		private static bool IsRounded(FilletRectangle rectangle, Corners corner)
		{
			return rectangle.Fillet > 0 && (rectangle.Corners & corner) != 0;
		}
	}
}
