namespace Special.Drawing
{
	/// <summary>
	/// A rectangle whose chosen corners are rounded with a fillet radius.
	/// </summary>
	public struct FilletRectangle
	{
		private Rectangle rectangle;
		private int fillet;
		private Corners corners;

		/// <summary>
		/// Makes the rectangle with the <paramref name="corners"/> rounded by radius
		/// <paramref name="fillet"/>.
		/// </summary>
		public FilletRectangle(Rectangle rectangle, int fillet, Corners corners)
		{
			this.rectangle = rectangle;
			this.fillet = fillet;
			this.corners = corners;
		}

		/// <summary>
		/// Gets the bounding rectangle.
		/// </summary>
		public Rectangle Rectangle
		{
			get { return rectangle; }
		}

		/// <summary>
		/// Gets the radius of the rounded corners.
		/// </summary>
		public int Fillet
		{
			get { return fillet; }
		}

		/// <summary>
		/// Gets the corners that are rounded.
		/// </summary>
		public Corners Corners
		{
			get { return corners; }
		}
	}
}
