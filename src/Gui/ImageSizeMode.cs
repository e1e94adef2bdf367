namespace Special.Gui
{
	/// <summary>
	/// Определяет режим растягивания изображения
	/// </summary>
	public enum ImageSizeMode
	{
		/// <summary>
		/// Без растягивания
		/// </summary>
		Unstretched,

		/// <summary>
		/// Растянуть по размерам глифа
		/// </summary>
		Stretched,

		/// <summary>
		/// Растянуть до размеров изображения
		/// </summary>
		ToFitImage,

		/// <summary>
		/// Центрировать полность
		/// </summary>
		CenterImage
	}
}
