namespace Special.Drawing
{
	/// <summary>
	/// Operations on <see cref="IImageRenderer"/> images.
	/// </summary>
	public static class ImageOperations
	{
		/// <summary>
		/// Returns the size the image prefers.
		/// </summary>
		public static System.Drawing.Size GetImageSize(IImageRenderer image)
		{
			return image.PrefferedSize;
		}

		/// <summary>
		/// Draws the image scaled into the rectangle.
		/// </summary>
		public static void RenderImage(IImageRenderer image, RenderingSurface surface, Rectangle rectangle)
		{
			surface.DrawImage(image, rectangle);
		}
	}
}
