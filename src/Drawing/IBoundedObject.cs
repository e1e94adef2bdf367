/*
 * Contract for an object with a location, a size, bounds, and a flag that reports whether its size
 * is fixed.
 */
using System.Drawing;

namespace Special.Drawing
{
	public interface IBoundedObject
	{
		bool FixedSize { get; }
		Point Location { get; set; }
		Size Size { get; set; }

		System.Drawing.Rectangle Bounds { get; set; }
	}
}
