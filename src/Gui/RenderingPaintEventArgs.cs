using System;
using Special.Drawing;

namespace Special.Gui
{
	/// <summary>
	/// Data of a paint message: the surface to draw on and the part of it that needs painting.
	/// </summary>
	/// <remarks>
	/// The arguments do not dispose the surface: a <see cref="System.Drawing.Graphics"/> handed in
	/// by Windows Forms belongs to its paint event.
	/// </remarks>
	public class RenderingPaintEventArgs : EventArgs
	{
		private RenderingSurface surface;
		private System.Drawing.Rectangle clipRectangle;

		/// <summary>
		/// Makes the surface from the source (a <see cref="System.Drawing.Graphics"/> or a control)
		/// through <see cref="RenderingSystem.CreateSurface"/>.
		/// </summary>
		public RenderingPaintEventArgs(object surfaceSource, System.Drawing.Rectangle clipRectangle)
			: this(RenderingSystem.CreateSurface(surfaceSource), clipRectangle)
		{
		}

		/// <summary>
		/// Paints on the given surface.
		/// </summary>
		public RenderingPaintEventArgs(RenderingSurface surface, System.Drawing.Rectangle clipRectangle)
		{
			this.surface = surface;
			this.clipRectangle = clipRectangle;
		}

		/// <summary>
		/// Gets the surface to paint on.
		/// </summary>
		public RenderingSurface Surface
		{
			get { return surface; }
		}

		/// <summary>
		/// Gets the rectangle that needs painting.
		/// </summary>
		public System.Drawing.Rectangle ClipRectangle
		{
			get { return clipRectangle; }
		}
	}
}
