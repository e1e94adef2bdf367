/*
 * Converts the drawing model's pens and brushes into GDI+ pens and brushes. Each converted object
 * is kept in a static cache looked up by the model object, so equal models reuse one GDI+ object.
 * GetPen builds its pen from the brush that GetBrush returns, and the GDI+ surface calls one or
 * the other before each pen or brush drawing call. CreateSurface wraps a Control or a Graphics
 * without the quality settings that the surface provider applies.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using S_Geometry = Special.Geometry;
using System.Windows.Forms;
using S_Collections = Special.Collections;


namespace Special.Drawing.GdiPlus
{
	/// <summary>
	/// Summary description for GdiPlusRenderingSystem.
	/// </summary>

	public class GdiPlusRenderingSystem
	{
		public RenderingSurface CreateSurface(object surfaceSource)
		{
			if(surfaceSource is Control)
				return new GdiPlusRenderingSurface((surfaceSource as Control).CreateGraphics());
			else if(surfaceSource is System.Drawing.Graphics)
				return new GdiPlusRenderingSurface(surfaceSource as System.Drawing.Graphics);
			// Any other source gives null rather than an exception.
			return null;
		}

		/// <summary>
		/// These caches are shared by every surface. Lookups go through the model's Equals and
		/// GetHashCode, so two pens made separately with equal brushes and thicknesses are found
		/// under one entry.
		/// </summary>
		static S_Collections.AutoCache	pens		= new S_Collections.AutoCache();
		static S_Collections.AutoCache	brushes	= new S_Collections.AutoCache();

		public static System.Drawing.Pen GetPen(Pen pen)
		{
			System.Drawing.Pen gdiPen = pens[pen] as System.Drawing.Pen;
			if(gdiPen == null)
			{
				// The pen paints with the cached GDI+ brush for its model brush, and its width is
				// the model's Thickness.
				gdiPen = new System.Drawing.Pen(GetBrush(pen.Brush), pen.Thickness);
				pens.Add(gdiPen, pen);
			}
			return gdiPen;
		}

		public static System.Drawing.Brush GetBrush(Brush brush)
		{
			System.Drawing.Brush gdiBrush = brushes[brush] as System.Drawing.Brush;
			if(gdiBrush == null)
			{
				// Hatch brushes paint the model color over a transparent background, and linear
				// gradient brushes blend their colors at their offsets across their rectangle at
				// their angle. Every other brush becomes a solid brush of its Color.
				if(brush is HatchBrush)
				{
					HatchBrush hatchBrush = brush as HatchBrush;
					gdiBrush = new System.Drawing.Drawing2D.HatchBrush(hatchBrush.HatchStyle, brush.Color, System.Drawing.Color.Transparent);
				}
				else if(brush is LinearGradientBrush)
				{
					LinearGradientBrush linearBrush = brush as LinearGradientBrush;
					// Colors and offsets are copied index by index into a blend the size of the
					// gradient. The start and end colors given to the constructor are then
					// overridden by the full blend.
					ColorBlend blend = new ColorBlend(linearBrush.ColorsCount);
					for(int i = 0; i < linearBrush.ColorsCount; i++)
					{
						blend.Colors[i] = linearBrush.Colors[i];
						blend.Positions[i] = linearBrush.Offsets[i];
					}
					System.Drawing.Drawing2D.LinearGradientBrush gdiLinearBrush = new System.Drawing.Drawing2D.LinearGradientBrush((RectangleF)linearBrush.Rectangle, blend.Colors[0], blend.Colors[blend.Colors.Length - 1], linearBrush.Angle);
					gdiLinearBrush.InterpolationColors = blend;
					gdiBrush = gdiLinearBrush;
				}
				else
					gdiBrush = new SolidBrush(brush.Color);
				
				brushes.Add(gdiBrush, brush);
			}
			return gdiBrush;
		}


	}
}
