using System;

namespace Special.DataServices
{
	/// <summary>
	/// Registry of type converters by the type they convert to; used to read dragged data as a
	/// requested type.
	/// </summary>
	public class TypeConverterCollection : ServiceCollection
	{
		/// <summary>
		/// Binds the converter to the type it converts to.
		/// </summary>
		public void RegisterConverter(ITypeConverter converter, Type targetType)
		{
			Services.Add(converter, targetType);
		}

		/// <summary>
		/// Gets the converter registered for the target type; null when there is none.
		/// </summary>
		public ITypeConverter this[Type targetType]
		{
			get{return this.Services[targetType] as ITypeConverter;}
		}
	}
}
