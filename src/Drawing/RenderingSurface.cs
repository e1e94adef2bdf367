/*
 * Defines the drawing interface that each back end implements. Derived surfaces supply the
 * primitive drawing, measuring, clipping and transform members, and this class builds its
 * convenience overloads on them. Rectangles given by two corners are turned into a top-left corner
 * with a size that is not negative, ellipses are drawn as full 360-degree arcs and pies around a
 * center, and rounded rectangles go through a GraphicsPath. The convenience image overloads all
 * end in the nine-argument DrawImage. Character measurement is split into blocks of
 * MeasurementBlockSize characters, each measured through MeasureCharacterRanges and
 * GetRegionBounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Special.Geometry;

namespace Special.Drawing
{
	/// <summary>
	/// Abstract base class for surfaces that can be rendered upon. 
	/// These surfaces can abstract the underlying graphics representation (GDI+, Direct2D, X-Windows etc)
	/// </summary>
	public abstract partial class RenderingSurface : IDisposable
	{
		/// <summary>
		/// to avoid memory problems, block size
		/// is used when MeasureCharacters method is invoked
		/// </summary>
		private const int MeasurementBlockSize = 32;

		protected RenderingSurface()
		{
		}

		//abstract methods, need to be implemented in providers
		public abstract bool SupportsGradientBrush { get; }
		/// <summary>
		/// Unlike SupportsGradientBrush, this has a default: derived surfaces report hatch support
		/// unless they override it.
		/// </summary>
		public virtual bool SupportsHatchBrush { get { return true; } }

		public abstract bool SupportsGraphisPath { get; }
		public abstract object RealSurface { get; }

		public abstract void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
		public abstract void DrawRectangle(Pen pen, int x, int y, int width, int height);
		public abstract void FillRectangle(Brush brush, int x, int y, int width, int height);
		public abstract void DrawArc(Pen pen, int centerX, int centerY, int radiusOX, int radiusOY, float startAngle, float sweepAngle);
		public abstract void FillPie(Brush brush, int centerX, int centerY, int radiusOX, int radiusOY, float startAngle, float sweepAngle);
		public abstract void DrawPath(Pen pen, GraphicsPath path);

		public abstract void FillPath(Brush brush, GraphicsPath path);

		public abstract void DrawString(string str, Font font, Brush brush, Rectangle layoutRectangle, StringFormat format);
		public abstract void DrawImage(Image image, int destX, int destY, int destWidth, int destHeight, int sourceX, int sourceY, int sourceWidth, int sourceHeight);

		public void DrawLine(Pen pen, Point p1, Point p2) { DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y); }
		public void DrawLine(Pen pen, Line line) { DrawLine(pen, line.From.X, line.From.Y, line.To.X, line.To.Y); }

		public void DrawRectangle(Pen pen, Point p1, Point p2)
		{
			// The corners may come in either order: p1 (30, 5) and p2 (10, 25) give x 10, y 5,
			// width 20 and height 20.
			DrawRectangle(pen, System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), System.Math.Abs(p1.X - p2.X), System.Math.Abs(p1.Y - p2.Y));
		}

		public void DrawRectangle(Pen pen, int x1, int y1, Point p2)
		{
			DrawRectangle(pen, System.Math.Min(x1, p2.X), System.Math.Min(y1, p2.Y), System.Math.Abs(x1 - p2.X), System.Math.Abs(y1 - p2.Y));
		}

		public void DrawRectangle(Pen pen, Point p1, int x2, int y2)
		{
			DrawRectangle(pen, System.Math.Min(p1.X, x2), System.Math.Min(p1.Y, y2), System.Math.Abs(p1.X - x2), System.Math.Abs(p1.Y - y2));
		}

		public void DrawRectangle(Pen pen, Rectangle rect) { DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height); }

		/// <summary>
		/// The corners are normalized as in DrawRectangle, so they may be given in any order.
		/// </summary>
		public void FillRectangle(Brush brush, Point p1, Point p2)
		{
			FillRectangle(brush, System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), System.Math.Abs(p1.X - p2.X), System.Math.Abs(p1.Y - p2.Y));
		}

		public void FillRectangle(Brush brush, int x1, int y1, Point p2)
		{
			FillRectangle(brush, System.Math.Min(x1, p2.X), System.Math.Min(y1, p2.Y), System.Math.Abs(x1 - p2.X), System.Math.Abs(y1 - p2.Y));
		}

		public void FillRectangle(Brush brush, Point p1, int x2, int y2)
		{
			FillRectangle(brush, System.Math.Min(p1.X, x2), System.Math.Min(p1.Y, y2), System.Math.Abs(p1.X - x2), System.Math.Abs(p1.Y - y2));
		}

		public void FillRectangle(Brush brush, Rectangle rect) { FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height); }

		public void DrawFillRectangle(Pen pen, Brush brush, Point p1, Point p2)
		{
			DrawFillRectangle(pen, brush, System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), System.Math.Abs(p1.X - p2.X), System.Math.Abs(p1.Y - p2.Y));
		}

		public void DrawFillRectangle(Pen pen, Brush brush, int x1, int y1, Point p2)
		{
			DrawFillRectangle(pen, brush, System.Math.Min(x1, p2.X), System.Math.Min(y1, p2.Y), System.Math.Abs(x1 - p2.X), System.Math.Abs(y1 - p2.Y));
		}

		public void DrawFillRectangle(Pen pen, Brush brush, Point p1, int x2, int y2)
		{
			DrawFillRectangle(pen, brush, System.Math.Min(p1.X, x2), System.Math.Min(p1.Y, y2), System.Math.Abs(p1.X - x2), System.Math.Abs(p1.Y - y2));
		}

		public void DrawFillRectangle(Pen pen, Brush brush, Rectangle rect) { DrawFillRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height); }

		/// <summary>
		/// The fill comes before the outline, so the outline is painted on top of the filled area.
		/// </summary>
		public void DrawFillRectangle(Pen pen, Brush brush, int x, int y, int width, int height)
		{
			FillRectangle(brush, x, y, width, height);
			DrawRectangle(pen, x, y, width, height);
		}
		public void DrawRectangle(Pen pen, FilletRectangle rectangle)
		{
			// The path is built from the fillet rectangle and disposed once the outline is drawn.
			using(GraphicsPath gp = PathOperations.GetRoundedFrame(rectangle))
			{
				DrawPath(pen, gp);
			}
		}
		public void FillRectangle(Brush brush, FilletRectangle rectangle)
		{
			using(GraphicsPath gp = PathOperations.GetRoundedFrame(rectangle))
			{
				FillPath(brush, gp);
			}
		}
		public void DrawFillRectangle(Pen pen, Brush brush, FilletRectangle rectangle)
		{
			// One path serves both steps, so the fill and the outline follow the same rounded
			// shape.
			using(GraphicsPath gp = PathOperations.GetRoundedFrame(rectangle))
			{
				FillPath(brush, gp);
				DrawPath(pen, gp);
			}
		}


		/// <summary>
		/// The box becomes a center and half-size radii by integer division. With x 10, y 20, width
		/// 31 and height 10, the center is (25, 25) and the radii are 15 and 5, so an odd width
		/// loses one pixel.
		/// </summary>
		public void DrawEllipse(Pen pen, int x, int y, int width, int height) { DrawArc(pen, x + width / 2, y + height / 2, width / 2, height / 2, 0, 360); }
		public void DrawEllipse(Pen pen, Point center, int radiusOX, int radiusOY) { DrawArc(pen, center, radiusOX, radiusOY, 0, 360); }
		public void FillEllipse(Brush brush, int x, int y, int width, int height) { FillPie(brush, x + width / 2, y + height / 2, width / 2, height / 2, 0, 360); }
		public void FillEllipse(Brush brush, Point center, int radiusOX, int radiusOY) { FillPie(brush, center, radiusOX, radiusOY, 0, 360); }

		/// <summary>
		/// Either pen or brush may be null to skip the outline or the fill. When both are given,
		/// the fill is drawn first.
		/// </summary>
		public void DrawFillEllipse(Pen pen, Brush brush, int x, int y, int width, int height)
		{
			if(brush != null)
				FillPie(brush, x + width / 2, y + height / 2, width / 2, height / 2, 0, 360);
			if(pen != null)
				DrawArc(pen, x + width / 2, y + height / 2, width / 2, height / 2, 0, 360);
		}

		public void DrawFillEllipse(Pen pen, Brush brush, Point center, int radiusOX, int radiusOY)
		{
			if(brush != null)
				FillPie(brush, center, radiusOX, radiusOY, 0, 360);
			if(pen != null)
				DrawArc(pen, center, radiusOX, radiusOY, 0, 360);
		}

		public void DrawArc(Pen pen, Point center, int radiusOX, int radiusOY, float startAngle, float sweepAngle) { DrawArc(pen, center.X, center.Y, radiusOX, radiusOY, startAngle, sweepAngle); }
		/// <summary>
		/// The size is the ellipse's full width and height, so it is halved to get the radii.
		/// </summary>
		public void DrawArc(Pen pen, Point center, Size ellipseSize, float startAngle, float sweepAngle) { DrawArc(pen, center.X, center.Y, ellipseSize.Width / 2, ellipseSize.Height / 2, startAngle, sweepAngle); }
		public void DrawArc(Pen pen, int centerX, int centerY, Size ellipseSize, float startAngle, float sweepAngle) { DrawArc(pen, centerX, centerY, ellipseSize.Width / 2, ellipseSize.Height / 2, startAngle, sweepAngle); }

		public void FillPie(Brush brush, Point center, int radiusOX, int radiusOY, float startAngle, float sweepAngle) { FillPie(brush, center.X, center.Y, radiusOX, radiusOY, startAngle, sweepAngle); }
		public void FillPie(Brush brush, Point center, Size ellipseSize, float startAngle, float sweepAngle) { FillPie(brush, center.X, center.Y, ellipseSize.Width / 2, ellipseSize.Height / 2, startAngle, sweepAngle); }
		public void FillPie(Brush brush, int centerX, int centerY, Size ellipseSize, float startAngle, float sweepAngle) { FillPie(brush, centerX, centerY, ellipseSize.Width / 2, ellipseSize.Height / 2, startAngle, sweepAngle); }

		public void DrawString(string str, Font font, Brush brush, Rectangle layoutRectangle) { DrawString(str, font, brush, layoutRectangle, null); }
		/// <summary>
		/// A box short.MaxValue wide and high starts at the given origin and leaves the text
		/// unbounded to the right and below; libgdiplus draws no text in a box int.MaxValue wide.
		/// </summary>
		public void DrawString(string str, Font font, Brush brush, int x, int y) { DrawString(str, font, brush, new Rectangle(x, y, short.MaxValue, short.MaxValue), null); }
		/// <summary>
		/// Uses the same unbounded layout box as the overload above, but with a format the caller
		/// chooses.
		/// </summary>
		public void DrawString(string str, Font font, Brush brush, int x, int y, StringFormat format) { DrawString(str, font, brush, new Rectangle(x, y, short.MaxValue, short.MaxValue), format); }

		//to draw an image, that does not use clipping
		//that is, the image is not stretched, scaled or cropped
		public void DrawImage(Image image, int x, int y)
		{
			// The destination takes the image's own Size, and the source starts at (0, 0) with
			// that same size.
			if(image == null)
				throw new ArgumentNullException("image");

			Size size = image.Size;
			DrawImage(image, x, y, size.Width, size.Height, 0, 0, size.Width, size.Height);
		}

		//to draw an image, that does not use clipping
		//that is, the image is not stretched, scaled or cropped
		public void DrawImage(Image image, Point point)
		{
			if(image == null)
				throw new ArgumentNullException("image");

			Size size = image.Size;
			DrawImage(image, point.X, point.Y, size.Width, size.Height, 0, 0, size.Width, size.Height);
		}

		//to draw an image, that is scaled but not cropped
		public void DrawImage(Image image, int x, int y, int width, int height)
		{
			if(image == null)
				throw new ArgumentNullException("image");

			Size size = image.Size;
			// The whole image is the source, so width and height here only scale it.
			DrawImage(image, x, y, width, height, 0, 0, size.Width, size.Height);
		}

		//to draw an image, that is scaled but not cropped
		public void DrawImage(Image image, Rectangle rect)
		{
			if(image == null)
				throw new ArgumentNullException("image");

			Size size = image.Size;
			DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height, 0, 0, size.Width, size.Height);
		}

		//to draw an image, that is scaled and cropped
		public void DrawImage(Image image, Rectangle destinaionRect, Rectangle sourceRect)
		{
			// The source rectangle selects the crop within the image. When its size differs from
			// the destination's, the crop is scaled to fit.
			DrawImage(image, destinaionRect.X, destinaionRect.Y, destinaionRect.Width, destinaionRect.Height, sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height);
		}

		//to draw an image, that is scaled but not cropped
		public void DrawImage(IImageRenderer renderer, Rectangle destinationRect)
		{
			if(renderer == null)
				throw new ArgumentNullException("renderer");

			// The destination is passed as both the target and the clip; the three-argument
			// overload lets callers give them separately.
			renderer.Render(this, destinationRect, destinationRect);
		}

		//to draw an image, that is scaled and cropped
		public void DrawImage(IImageRenderer renderer, Rectangle destinationRect, Rectangle clipRectangle)
		{
			if(renderer == null)
				throw new ArgumentNullException("renderer");

			renderer.Render(this, destinationRect, clipRectangle);
		}

		/// <summary>
		/// The width limits wrapping while float.MaxValue leaves the height open, so the height of
		/// the result is whatever the text needs at that width.
		/// </summary>
		public SizeF MeasureString(string str, Font font, int width, StringFormat stringFormat) { return MeasureString(str, font, new SizeF(width, float.MaxValue), stringFormat); }
		public abstract SizeF MeasureString(string str, Font font, SizeF layoutArea, StringFormat stringFormat);
		public abstract Region[] MeasureCharacterRanges(string str, Font font, Rectangle layoutRectangle, StringFormat stringFormat);
		public abstract RectangleF GetRegionBounds(Region region);

		public Rectangle[] MeasureCharacters(string text, Font font, Rectangle rectangle, StringFormat stringFormat)
		{
			// Wraps the arguments in a Text, so both entry points share one block loop.
			return MeasureCharacters(new Text(text, font, stringFormat, rectangle));
		}

		public Rectangle[] MeasureCharacters(Text text)
		{
			// The result holds one rectangle for each character of the text, in order. An empty
			// string gives an empty array without any measuring.
			int characterCount = text.TextString.Length;
			Rectangle[] results = new Rectangle[characterCount];

			// The loop stops before a block that would reach or pass the end. For 70 characters it
			// measures 0 to 32 and 32 to 64 and leaves 64 to 70 for the step below; for exactly 64
			// characters it leaves 32 to 64.
			int offset = 0;
			//device context handle of rendering surface cannot measure too many characters
			//in the same time, so we need to iterate
			for(; offset + MeasurementBlockSize < characterCount; offset += MeasurementBlockSize)
			{
				Rectangle[] measured = MeasureCharacters(text, offset, offset + MeasurementBlockSize);
				// Each block's results are copied back at the block's starting offset, so result
				// indices match character positions.
				measured.CopyTo(results, offset);
			}
			//measure remaining characters
			if(offset < characterCount)
			{
				Rectangle[] measured = MeasureCharacters(text, offset, characterCount);
				measured.CopyTo(results, offset);
			}
			return results;
		}

		/// <summary>
		/// Bounds of the characters from <paramref name="start"/> to <paramref name="end"/> - 1,
		/// one per character. At most MeasurementBlockSize characters can be measured at once.
		/// </summary>
		public Rectangle[] MeasureCharacters(Text text, int start, int end)
		{
			// Start is an index into the whole text, not into the block, so range i covers
			// character start + i.
			CharacterRange[] ranges = new CharacterRange[end - start];
			for(int i = 0; i < ranges.Length; i++)
				ranges[i] = new CharacterRange(start + i, 1);

			// The caller's format is copied, so its measurable ranges stay as they were.
			using(StringFormat format = text.Format == null ? new StringFormat() : new StringFormat(text.Format))
			{
				format.SetMeasurableCharacterRanges(ranges);
				// The whole text is laid out in its rectangle, and only the measurable ranges come
				// back, one region per range.
				Region[] regions = MeasureCharacterRanges(text.TextString, text.Font, text.LayoutRectangle, format);
				Rectangle[] results = new Rectangle[regions.Length];
				for(int i = 0; i < regions.Length; i++)
				{
					// Fractional bounds are truncated toward zero, so a size of 10.7 by 4.9
					// becomes 10 by 4. Each region is disposed once its bounds are read.
					results[i] = System.Drawing.Rectangle.Truncate(GetRegionBounds(regions[i]));
					regions[i].Dispose();
				}
				return results;
			}
		}

		/// <summary>
		/// Same as the four-argument Render, with no StringFormat.
		/// </summary>
		public void Render(Pen pen, Brush brush, IGraphicObject graphicObject)
		{
			Render(pen, brush, graphicObject, null);
		}

		public abstract void Render(Pen pen, Brush brush, IGraphicObject graphicObject, StringFormat format);

		public abstract Matrix Transform { get; }
		public abstract Region Clip { get; }

		public virtual void Render()
		{
		}

		/// <summary>
		/// Replaces the current clip rather than intersecting with it.
		/// </summary>
		public void SetClip(Region clip) {SetClip(clip, false);}

		public abstract void SetClip(Region clip, bool intersect);

		public abstract void ResetClip();
		public abstract void TranslateTransform(int xOffset, int yOffset);
		public abstract void RotateTransform(float angle);
		public abstract void MultiplyTransform(Matrix matrix);

		/// <summary>
		/// There is nothing to release at this level; surfaces that own native resources override
		/// it.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
