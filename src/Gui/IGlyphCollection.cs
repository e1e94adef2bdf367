using System.Windows.Forms;
using System.Collections;

namespace Special.Gui
{
	/// <summary>
	/// Предствляет интерфейс коллекции элементов интерфейса
	/// </summary>
	public interface IGlyphCollection : ICollection
	{
		/// <summary>
		/// Проверяет содержит ли коллекция указанный элемент интерфейса
		/// </summary>
		/// <param name="glyph">Элемент интерфейса</param>
		/// <returns>Результат проверки</returns>
		bool Contains(Glyph glyph);

		/// <summary>
		/// Возвращает позицию в коллекции элемента интерфейса
		/// </summary>
		/// <param name="glyph">Элемент интерфейса</param>
		/// <returns>Индекс</returns>
		int IndexOf(Glyph glyph);

		/// <summary>
		/// Read-only access by position; the collection cannot be changed through this interface,
		/// only queried with Contains, IndexOf and the indexer.
		/// </summary>
		Glyph this[int index] { get; }
	}
}
