using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Special.Drawing;

using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;

namespace Special.Gui
{
	/// <summary>
	/// Dispatching strategy of a <see cref="TransformationPanel"/>: a
	/// <see cref="StandardDispatcher"/> that puts its <see cref="Matrix"/> between the panel's
	/// client coordinates (the visible ones) and the internal coordinates its children live in.
	/// </summary>
	/// <remarks>
	/// The children are painted through the matrix, and every point passed to or from a child
	/// (mouse, drag and drop, <see cref="Glyph.GetPoint"/>, invalidation) goes through the matrix
	/// or its inverse.
	/// </remarks>
	public class TransformationPanelDispatcher : StandardDispatcher
	{
		/// <summary>
		/// Maps internal coordinates to visible ones; identity until set.
		/// </summary>
		private Matrix matrix = new Matrix();

		/// <summary>
		/// Initializes a new instance of the <see cref="TransformationPanelDispatcher"/> class
		/// for the given panel.
		/// </summary>
		/// <param name="ownerGlyph">The panel whose children the dispatcher serves.</param>
		public TransformationPanelDispatcher(TransformationPanel ownerGlyph) :
			base(ownerGlyph) {
		}

		/// <summary>
		/// Gets or sets the matrix mapping the internal coordinates to the visible ones. Setting
		/// it repaints the panel.
		/// </summary>
		public Matrix Matrix {
			get { return matrix; }
			set {
				matrix = value;
				OwnerGlyph.Invalidate();
			}
		}

		/// <summary>
		/// Translates a visible point into internal coordinates: the internal pixel that the
		/// visible pixel shows.
		/// </summary>
		/// <exception cref="ArgumentException">The matrix is not invertible.</exception>
		public Point FromVisiblePoint(Point point) {
			PointF[] points = new PointF[] { point };
			using (Matrix inverse = matrix.Clone()) {
				inverse.Invert();
				inverse.TransformPoints(points);
			}
			return new Point((int)Math.Floor(points[0].X), (int)Math.Floor(points[0].Y));
		}

		/// <summary>
		/// Translates an internal point into visible coordinates.
		/// </summary>
		public Point ToVisiblePoint(Point point) {
			PointF[] points = new PointF[] { point };
			matrix.TransformPoints(points);
			return Point.Round(points[0]);
		}

		/// <summary>
		/// Translates a visible rectangle into the internal rectangle that covers it.
		/// </summary>
		/// <exception cref="ArgumentException">The matrix is not invertible.</exception>
		public Rectangle FromVisibleRect(Rectangle rect) {
			using (Matrix inverse = matrix.Clone()) {
				inverse.Invert();
				return TransformRect(inverse, rect);
			}
		}

		/// <summary>
		/// Translates an internal rectangle into the visible rectangle that covers it.
		/// </summary>
		public Rectangle ToVisibleRect(Rectangle rect) {
			return TransformRect(matrix, rect);
		}

		/// <summary>
		/// Returns the smallest rectangle holding the four transformed corners of the rectangle.
		/// </summary>
		private static Rectangle TransformRect(Matrix transform, Rectangle rect) {
			PointF[] corners = new PointF[] {
				new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
				new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom) };
			transform.TransformPoints(corners);
			float left = corners[0].X, top = corners[0].Y, right = left, bottom = top;
			foreach (PointF corner in corners) {
				left = Math.Min(left, corner.X);
				top = Math.Min(top, corner.Y);
				right = Math.Max(right, corner.X);
				bottom = Math.Max(bottom, corner.Y);
			}
			return Rectangle.FromLTRB((int)Math.Floor(left), (int)Math.Floor(top),
				(int)Math.Ceiling(right), (int)Math.Ceiling(bottom));
		}

		/// <inheritdoc/>
		/// <remarks>The visible point is taken into internal coordinates first.</remarks>
		public override Special.Drawing.Point TranslateToChildPoint(Glyph child, Special.Drawing.Point point) {
			return base.TranslateToChildPoint(child, FromVisiblePoint(point));
		}

		/// <inheritdoc/>
		/// <remarks>The internal point is taken into visible coordinates last.</remarks>
		public override Special.Drawing.Point TranslateFromChildPoint(Glyph child, Special.Drawing.Point point) {
			return ToVisiblePoint(base.TranslateFromChildPoint(child, point));
		}

		/// <inheritdoc/>
		/// <remarks>
		/// The children are painted with the matrix multiplied into the surface transform, and
		/// with the clip rectangle and the surface clip taken into internal coordinates; the
		/// transform is put back after.
		/// </remarks>
		protected override void DispatchPaint(RenderingPaintEventArgs e) {
			// The infinite clip of a whole repaint stays infinite (it would overflow if scaled).
			Rectangle clip = e.ClipRectangle;
			if (clip != (Rectangle)Special.Drawing.Rectangle.Infinite) clip = FromVisibleRect(clip);

			RenderingSurface surface = e.Surface;
			using (Region surfaceClip = surface.Clip)
			using (Matrix inverse = matrix.Clone()) {
				inverse.Invert();
				// The surface clip is set in internal coordinates here: libgdiplus reads it back
				// wrongly once a scale is multiplied onto a translation.
				surfaceClip.Transform(inverse);
				surface.MultiplyTransform(matrix);
				surface.SetClip(surfaceClip);
				base.DispatchPaint(new RenderingPaintEventArgs(surface, clip));
				surface.MultiplyTransform(inverse);
			}
		}
	}
}
