namespace Special.Gui
{
	/// <summary>
	/// A set of painters that give glyphs their look. A glyph reads the theme of its subtree
	/// through <see cref="Glyph.Theme"/>, which is <see cref="Glyph.DefaultTheme"/> until one is
	/// set.
	/// </summary>
	public abstract class Theme
	{
		/// <summary>
		/// Gets the painter that draws every <see cref="Button"/> of the theme.
		/// </summary>
		public abstract IButtonPainter ButtonPainter
		{
			get;
		}
	}
}
