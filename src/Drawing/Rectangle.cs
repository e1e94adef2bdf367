using System;
using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Integer rectangle of the drawing layer; converts implicitly to and from
	/// System.Drawing.Rectangle.
	/// </summary>
	[Serializable]
	public struct Rectangle
	{
		/// <summary>
		/// A rectangle that holds every other one; used as the clip of a whole repaint. Its
		/// edges stay half the int range away from zero, so Right and Bottom do not overflow.
		/// </summary>
		public static readonly Rectangle Infinite = new Rectangle(int.MinValue / 2, int.MinValue / 2, int.MaxValue, int.MaxValue);

		private int x;
		private int y;
		private int width;
		private int height;

		public Rectangle(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rectangle(Point location, Size size)
			: this(location.X, location.Y, size.Width, size.Height)
		{
		}

		public int X{get{return x;}}
		public int Y{get{return y;}}
		public int Width{get{return width;}}
		public int Height{get{return height;}}

		public int Left{get{return x;}}
		public int Top{get{return y;}}
		public int Right{get{return x + width;}}
		public int Bottom{get{return y + height;}}

		public Point Location
		{
			get{return new Point(x, y);}
			set{x = value.X; y = value.Y;}
		}

		public Size Size
		{
			get{return new Size(width, height);}
			set{width = value.Width; height = value.Height;}
		}

		public void Offset(int dx, int dy)
		{
			x += dx;
			y += dy;
		}

		/// <summary>
		/// True when the two rectangles share some area; touching edges do not count.
		/// </summary>
		public bool IntersectsWith(Rectangle rect)
		{
			return rect.x < Right && x < rect.Right && rect.y < Bottom && y < rect.Bottom;
		}

		/// <summary>
		/// The left and top edges are inside, the right and bottom edges are not.
		/// </summary>
		public bool Contains(Point point)
		{
			return x <= point.X && point.X < Right && y <= point.Y && point.Y < Bottom;
		}

		public static bool operator ==(Rectangle a, Rectangle b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rectangle a, Rectangle b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Rectangle && this == (Rectangle)obj;
		}

		public override int GetHashCode()
		{
			return ((System.Drawing.Rectangle)this).GetHashCode();
		}

		public static implicit operator System.Drawing.Rectangle(Rectangle rect)
		{
			return new System.Drawing.Rectangle(rect.x, rect.y, rect.width, rect.height);
		}

		public static implicit operator Rectangle(System.Drawing.Rectangle rect)
		{
			return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Explicit, so that overloads taking both Rectangle and RectangleF (new Region(...)) stay
		/// unambiguous.
		/// </summary>
		public static explicit operator RectangleF(Rectangle rect)
		{
			return new RectangleF(rect.x, rect.y, rect.width, rect.height);
		}
	}
}
