namespace Special.Gui
{
	/// <summary>
	/// The theme glyphs use when none is set: classic three-dimensional controls drawn in the
	/// glyph's own colours.
	/// </summary>
	public class DefaultTheme : Theme
	{
		private IButtonPainter buttonPainter = new DefaultButtonPainter();

		/// <summary>
		/// Gets the <see cref="DefaultButtonPainter"/> of the theme.
		/// </summary>
		public override IButtonPainter ButtonPainter
		{
			get { return buttonPainter; }
		}
	}
}
