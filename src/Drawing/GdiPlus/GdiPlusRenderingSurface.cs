/*
 * Implements the abstract rendering surface on a GDI+ Graphics object, which it holds for its
 * whole life and disposes in Dispose. Clip and transform calls go straight to that Graphics.
 * Drawing calls first turn the model Pen and Brush into GDI+ objects through the static caches of
 * GdiPlusRenderingSystem, and arcs and pies are converted from center and radii into bounding
 * boxes. Images that carry a GDI+ image are drawn with an optional transparent color key, and any
 * other image is drawn as a placeholder box.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Special.Drawing.GdiPlus
{
	/// <summary>
	/// Summary description for GdiPlusRenderingSurface.
	/// </summary>
	public class GdiPlusRenderingSurface : RenderingSurface
	{
		/// <summary>
		/// The wrapped Graphics is never null after construction, and Dispose disposes it even when
		/// the caller supplied it.
		/// </summary>
		private Graphics graphics;
	
		public GdiPlusRenderingSurface(Graphics graphics)
		{
			if(graphics == null)
				throw new ArgumentNullException("graphics");
			this.graphics = graphics;
		}

		public override bool SupportsGradientBrush { get { return true; } }

		public override object RealSurface{get{return graphics;}}

		public override bool SupportsGraphisPath{get{return true;}}

		public override Region Clip
		{
			get { return graphics.Clip; }
		}

		/// <summary>
		/// When intersect is true the current clip shrinks to its overlap with clip; when it is
		/// false, clip replaces the current clip.
		/// </summary>
		public override void SetClip(Region clip, bool intersect)
		{
			if (intersect)
				graphics.SetClip(clip, CombineMode.Intersect);
			else
				graphics.SetClip(clip, CombineMode.Replace);
		}

		public override void ResetClip()
		{
			graphics.ResetClip();
		}

		public override Matrix Transform
		{
			get { return graphics.Transform; }
		}

		public override void TranslateTransform(int xOffset, int yOffset)
		{
			graphics.TranslateTransform(xOffset, yOffset);
		}

		public override void RotateTransform(float angle)
		{
			graphics.RotateTransform(angle);
		}

		public override void MultiplyTransform(Matrix matrix)
		{
			graphics.MultiplyTransform(matrix);
		}
		
		public override void DrawLine(Pen pen, int x1, int y1, int x2, int y2) { graphics.DrawLine(GdiPlusRenderingSystem.GetPen(pen), x1, y1, x2, y2); }
		/// <summary>
		/// The outline is shifted half a pixel inward and shrunk by one, so DrawRectangle(pen, 10,
		/// 10, 20, 20) strokes a GDI+ rectangle running from 10.5 to 29.5 on each axis.
		/// </summary>
		public override void DrawRectangle(Pen pen, int x, int y, int width, int height) { graphics.DrawRectangle(GdiPlusRenderingSystem.GetPen(pen), x + 0.5f, y + 0.5f, width - 1, height - 1); }
		public override void FillRectangle(Brush brush, int x, int y, int width, int height) 
		{
			// The fill is grown by one in each direction, so FillRectangle(brush, 10, 10, 20, 20)
			// fills a 21 by 21 area from 10 to 31 on each axis.
			graphics.FillRectangle(GdiPlusRenderingSystem.GetBrush(brush), x, y, width + 1, height + 1); 
		}
		/// <summary>
		/// Center and radii become a bounding box: center (50, 40) with radii 10 and 5 gives a box
		/// at (40, 35) of size 20 by 10.
		/// </summary>
		public override void DrawArc(Pen pen, int centerX, int centerY, int radiusOX, int radiusOY, float startAngle, float sweepAngle) { graphics.DrawArc(GdiPlusRenderingSystem.GetPen(pen), centerX - radiusOX, centerY - radiusOY, radiusOX * 2, radiusOY * 2, startAngle, sweepAngle); }
		public override void FillPie(Brush brush, int centerX, int centerY, int radiusOX, int radiusOY, float startAngle, float sweepAngle) { graphics.FillPie(GdiPlusRenderingSystem.GetBrush(brush), centerX - radiusOX, centerY - radiusOY, radiusOX * 2, radiusOY * 2, startAngle, sweepAngle); }
		
		public override void DrawPath(Pen pen, GraphicsPath path) { graphics.DrawPath(GdiPlusRenderingSystem.GetPen(pen), path); }
		public override void FillPath(Brush brush, GraphicsPath path) { graphics.FillPath(GdiPlusRenderingSystem.GetBrush(brush), path); }

		public override void DrawImage(Image image, int destX, int destY, int destWidth, int destHeight, int sourceX, int sourceY, int sourceWidth, int sourceHeight)
		{
			// Only a System.Drawing.Image can be drawn, and its source rectangle is read in
			// pixels.
			if(image.NativeImage is System.Drawing.Image)
			{
				using(ImageAttributes ia = new ImageAttributes())
				{
					System.Drawing.Image nativeImage = image.NativeImage as System.Drawing.Image;
					// A color key whose low and high bounds are equal makes that one color
					// transparent.
					if(image.Transparent)
						ia.SetColorKey(image.TransparentColor, image.TransparentColor);
					graphics.DrawImage(nativeImage, new System.Drawing.Rectangle(destX, destY, destWidth, destHeight), sourceX, sourceY, sourceWidth, sourceHeight, GraphicsUnit.Pixel, ia);
					
				}
			}
			else
			{
				// For images without a GDI+ image, a placeholder is drawn: a white box with a red
				// border and a red diagonal from the top-left corner to the bottom-right corner.
				graphics.FillRectangle(Brushes.White, destX, destY, destWidth, destHeight);
				graphics.DrawRectangle(Pens.Red, destX, destY, destWidth, destHeight);
				graphics.DrawLine(Pens.Red, destX, destY, destX + destWidth, destY + destHeight);
			}
		}
		
		public override void DrawString(string str, Font font, Brush brush, Rectangle layoutRectangle, StringFormat stringFormat)
		{
			// don't draw string with empty size region
			if (layoutRectangle.Width == 0 || layoutRectangle.Height == 0)
				return;

			graphics.DrawString(str, font, GdiPlusRenderingSystem.GetBrush(brush), (System.Drawing.RectangleF)layoutRectangle, stringFormat);
		}
		
		public override SizeF MeasureString(string str, Font font, SizeF layoutArea, StringFormat stringFormat) { return graphics.MeasureString(str, font, layoutArea, stringFormat); }
		public override Region[] MeasureCharacterRanges(string str, Font font, Rectangle layoutRectangle, StringFormat stringFormat) { return graphics.MeasureCharacterRanges(str, font, (System.Drawing.RectangleF)layoutRectangle, stringFormat); }
		public override RectangleF GetRegionBounds(Region region) 
		{
			if(region == null)
				throw new ArgumentNullException("region");
			// The bounds are measured against this surface's Graphics.
			return region.GetBounds(graphics); 
		}
		
		public override void Render(Pen pen, Brush brush, IGraphicObject graphicObject, StringFormat format)
		{
		}

		public override void Dispose() { graphics.Dispose(); }
	}
}
