/*
 * Contract that builds a RenderingSurface from a source object of any type.
 */
using System.Drawing.Imaging;

namespace Special.Drawing
{
	public interface IRenderingSurfaceProvider
	{
		RenderingSurface CreateSurface(object surfaceSource);
	}
}
