using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// An image of the drawing layer wrapping a <see cref="System.Drawing.Image"/>, optionally
	/// with one colour drawn transparent.
	/// </summary>
	public class Image : IImageRenderer
	{
		private System.Drawing.Image nativeImage;
		private bool transparent;
		private Color transparentColor;

		/// <summary>
		/// Wraps the image, drawn as it is.
		/// </summary>
		public Image(System.Drawing.Image nativeImage)
		{
			this.nativeImage = nativeImage;
		}

		/// <summary>
		/// Wraps the image; pixels of <paramref name="transparentColor"/> are not drawn.
		/// </summary>
		public Image(System.Drawing.Image nativeImage, Color transparentColor)
			: this(nativeImage)
		{
			this.transparent = true;
			this.transparentColor = transparentColor;
		}

		/// <summary>
		/// Gets the wrapped image.
		/// </summary>
		public object NativeImage
		{
			get { return nativeImage; }
		}

		/// <summary>
		/// Gets the size of the image in pixels.
		/// </summary>
		public Size Size
		{
			get { return nativeImage.Size; }
		}

		/// <summary>
		/// Gets whether <see cref="TransparentColor"/> is drawn transparent.
		/// </summary>
		public bool Transparent
		{
			get { return transparent; }
		}

		/// <summary>
		/// Gets the colour that is drawn transparent.
		/// </summary>
		public Color TransparentColor
		{
			get { return transparentColor; }
		}

		/// <summary>
		/// The image's own size.
		/// </summary>
		public Size PrefferedSize
		{
			get { return Size; }
		}

		/// <summary>
		/// Draws the image scaled into <paramref name="imageRectangle"/>.
		/// </summary>
		public void Render(RenderingSurface graphics, Rectangle imageRectangle, Rectangle clipRectangle)
		{
			graphics.DrawImage(this, imageRectangle);
		}

		/// <summary>
		/// Draws the image unscaled at <paramref name="imageLocation"/>.
		/// </summary>
		public void Render(RenderingSurface graphics, Point imageLocation, Rectangle clipRectangle)
		{
			graphics.DrawImage(this, imageLocation);
		}
	}
}
