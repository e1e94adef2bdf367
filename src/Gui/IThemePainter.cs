namespace Special.Gui
{
	/// <summary>
	/// Отрисовщик темы
	/// </summary>
	public interface IThemePainter
	{
		/// <summary>
		/// Выполнять ли перерисовку элементов почти любого изменения состояния
		/// </summary>
		bool RepaintOnHover { get; }

		/// <summary>
		/// Выполнять ли перерисовку элментов, если какой-либо кнопкой мыши они были нажаты
		/// </summary>
		bool RepaintOnMouseClicks { get; }
	}
}
