namespace Special.Gui
{
	/// <summary>
	/// Состояние кнопки
	/// </summary>
	public enum ButtonState
	{
		/// <summary>
		/// Ordered from resting state through hover to pressed.
		/// </summary>
		Normal,
		Hovered,
		Clicked,
	}
}
