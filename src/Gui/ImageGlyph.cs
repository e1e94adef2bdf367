using System.Drawing;

using Special.Drawing;

using Point = Special.Drawing.Point;
using Rectangle = Special.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Special.Gui
{
	/// <summary>
	/// <para>Represents a glyph for displaying <see cref="IImageRenderer"/>
	/// objects on the owner glyph surface.</para>
	/// </summary>
	/// <seealso cref="Special.Drawing.ImageOperations"/>
	public class ImageGlyph : Glyph
	{
		private IImageRenderer image;
		private ImageSizeMode sizeMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageGlyph"/> to default values.
		/// </summary>
		public ImageGlyph()
		{
		}

		/// <summary>
		/// <para>Gets or sets the image that this glyph renders.</para>
		/// </summary>
		public IImageRenderer Image {
			get { return image; }
			set {
				if (image!=value) {
					image = value;
					OnImageChanged();
				}
			}
		}

		/// <summary>
		/// <para>Performs the work needed when image of this <see cref="ImageGlyph"/>
		/// is set.</para>
		/// </summary>
		protected virtual void OnImageChanged() {
			// Bounds are updated before invalidating, so in ToFitImage mode the repaint uses the
			// new image size.
			UpdateBounds();
			Invalidate();
		}

		/// <summary>
		/// <para>Gets the image size.</para>
		/// </summary>
		/// <remarks>
		/// Returns <see cref="System.Drawing.Size.Empty"/> if <see cref="Image"/> is
		/// <see langword="null"/>.
		/// </remarks>
		public Size ImageSize {
			get { 
				// A null image reports an empty size, so ToFitImage resizes the glyph to zero.
				if (image==null) return Size.Empty;

				return ImageOperations.GetImageSize(image);
			}
		}

		/// <inheritdoc/>
		protected override void OnSizeChanged() {
			UpdateBounds();
			base.OnSizeChanged();
		}
		 
		/// <summary>
		/// <para>Gets or sets the image size mode.</para>
		/// </summary>
		public ImageSizeMode SizeMode {
			get { return sizeMode; }
			set {
				if (sizeMode!=value) {
					sizeMode = value;
					OnSizeModeChanged();
				}
			}
		}

		/// <summary>
		/// <para>Performs the work needed when size mode is changed.</para>
		/// </summary>
		protected virtual void OnSizeModeChanged() {
			UpdateBounds();
			Invalidate();
		}

		/// <summary>
		/// <para>Adjusts bounds of the glyph according to the current
		/// <see cref="SizeMode"/> property.</para>
		/// </summary>
		/// <remarks>Call this method, whenever you're
		/// changing the underlying <see cref="Image"/> object, if you want glyph's
		/// bounds to be updated as needed.</remarks>
		protected void UpdateBounds() {
			if (sizeMode==ImageSizeMode.ToFitImage) {
				// Only ToFitImage changes the glyph size; the other modes leave the bounds as they
				// are and only raise the notification.
				Size = ImageSize;
			}
			OnBoundsUpdated();
		}

		/// <summary>
		/// Called when glyph's bounds are updated because of changing <see cref="Image"/> or
		/// <see cref="SizeMode"/> properties.
		/// </summary>
		/// <remarks>Use this method if you're interested in receiving notifications
		/// when <see cref="Image"/> property is changed but size mode remains the same.</remarks>
		protected virtual void OnBoundsUpdated() {
		}

		/// <inheritdoc/>
		protected override void Render(RenderingPaintEventArgs e) {
			// Return if image is null.
			if (image==null) return;

			switch (sizeMode) {
				case ImageSizeMode.Unstretched:
					ImageOperations.RenderImage(image, e.Surface, new Rectangle(Point.Zero,ImageSize));
					break;
				case ImageSizeMode.CenterImage:
					Size sz = ImageSize;
					ImageOperations.RenderImage(image, e.Surface,
						new Rectangle((Width-sz.Width)/2,(Height-sz.Height)/2,
						sz.Width,sz.Height));
					break;
				default:
					// Every other mode draws the image across the whole client rectangle.
					ImageOperations.RenderImage(image, e.Surface, ClientRectangle);
					break;
			}
		}
	}
}
