namespace Special.Gui
{
	/// <summary>
	/// Отрисовщик темы для кнопки
	/// </summary>
	public interface IButtonPainter : IThemePainter
	{
		/// <summary>
		/// Нарисовать кнопку
		/// </summary>
		/// <param name="button">Кнопка</param>
		/// <param name="e">Событие</param>
		void PaintButton(Button button, bool leftButtonDown, RenderingPaintEventArgs e);
	}
}
