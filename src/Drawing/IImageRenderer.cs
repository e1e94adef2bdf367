/*
 * Contract for drawing an image onto a RenderingSurface, either into a rectangle or at a point,
 * limited to a clip rectangle; it also reports a preferred size.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Special.Drawing
{
	public interface IImageRenderer
	{
		Size PrefferedSize { get; }

		void Render(RenderingSurface graphics, Rectangle imageRectangle, Rectangle clipRectangle);

		void Render(RenderingSurface graphics, Point imageLocation, Rectangle clipRectangle);
	}
}
