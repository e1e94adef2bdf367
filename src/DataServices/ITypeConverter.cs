using System;

namespace Special.DataServices
{
	/// <summary>
	/// Converts objects to the type it is registered for in a <see cref="TypeConverterCollection"/>.
	/// Callers of the library implement it.
	/// </summary>
	public interface ITypeConverter
	{
		/// <summary>
		/// Tells whether <paramref name="value"/> can be converted.
		/// </summary>
		bool CanConvertFrom(object value);

		/// <summary>
		/// Returns <paramref name="value"/> converted.
		/// </summary>
		object ConvertFrom(object value);
	}
}
