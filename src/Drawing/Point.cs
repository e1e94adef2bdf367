using System;

namespace Special.Drawing
{
	/// <summary>
	/// Integer point of the drawing layer; converts implicitly to and from System.Drawing.Point.
	/// </summary>
	[Serializable]
	public struct Point
	{
		/// <summary>
		/// The point (0, 0).
		/// </summary>
		public static readonly Point Zero = new Point(0, 0);

		private int x;
		private int y;

		public Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X{get{return x;}}
		public int Y{get{return y;}}

		/// <summary>
		/// Rotates this point in place about the center by the angle in degrees, the way
		/// RenderingSurface.RotateTransform rotates a surface (clockwise on screen for a positive
		/// angle). The result is rounded to whole units.
		/// </summary>
		public void RotateAt(System.Drawing.Point center, float angle)
		{
			double radians = angle * Math.PI / 180.0;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			int dx = x - center.X;
			int dy = y - center.Y;
			x = center.X + (int)Math.Round(dx * cos - dy * sin);
			y = center.Y + (int)Math.Round(dx * sin + dy * cos);
		}

		public static bool operator ==(Point a, Point b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Point a, Point b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Point && this == (Point)obj;
		}

		public override int GetHashCode()
		{
			return x ^ (y << 16) ^ (y >> 16);
		}

		public static implicit operator System.Drawing.Point(Point point)
		{
			return new System.Drawing.Point(point.x, point.y);
		}

		public static implicit operator Point(System.Drawing.Point point)
		{
			return new Point(point.X, point.Y);
		}
	}
}
