/*
 * Creates GDI+ rendering surfaces from a Graphics, or from a Control through its CreateGraphics.
 * Before wrapping the Graphics, it sets anti-aliased, half-pixel-offset and grid-fitted drawing on
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Special.Drawing.GdiPlus
{
	/// <summary>
	/// surface provider that provides gdi plus rendering surfaces
	/// </summary>
	public class GdiPlusSurfaceProvider : IRenderingSurfaceProvider
	{
		public GdiPlusSurfaceProvider()
		{
		}
		
		public RenderingSurface CreateSurface(object surfaceSource)
		{
			if(surfaceSource == null)
				throw new ArgumentNullException("surfaceSource");

			Graphics graphics = null;

			if(surfaceSource is System.Drawing.Graphics)
				graphics = surfaceSource as System.Drawing.Graphics;
			
			if(surfaceSource is System.Windows.Forms.Control)
				graphics = (surfaceSource as System.Windows.Forms.Control).CreateGraphics();
			
			// Null here means the source was neither a Graphics nor a Control.
			if(graphics == null)
				throw new NotSupportedException(string.Format("GdiPlusSurfaceProvider does not support '{0}' as surface source.", surfaceSource.GetType()));

			// These settings change the Graphics object itself, so a Graphics passed in by the
			// caller keeps them after the surface is made.
			graphics.SmoothingMode			= SmoothingMode.AntiAlias;
			graphics.PixelOffsetMode		= PixelOffsetMode.Half;
			graphics.TextRenderingHint		= System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			graphics.CompositingQuality = CompositingQuality.AssumeLinear;
			graphics.CompositingMode		= CompositingMode.SourceOver;
			return new GdiPlusRenderingSurface(graphics);
		}
	}
}
