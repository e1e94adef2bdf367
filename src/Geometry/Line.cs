using Special.Drawing;

namespace Special.Geometry
{
	/// <summary>
	/// A line segment between two points.
	/// </summary>
	public struct Line
	{
		private Point from;
		private Point to;

		/// <summary>
		/// Makes the segment from <paramref name="from"/> to <paramref name="to"/>.
		/// </summary>
		public Line(Point from, Point to)
		{
			this.from = from;
			this.to = to;
		}

		/// <summary>
		/// Gets the start point.
		/// </summary>
		public Point From
		{
			get { return from; }
		}

		/// <summary>
		/// Gets the end point.
		/// </summary>
		public Point To
		{
			get { return to; }
		}
	}
}
