/*
 * Abstract base for one item of drag data. Subclasses decide whether the item is simple and how it
 * converts to a requested type; the one-argument overloads pass a null converter collection.
 */
using System;
using Special.DataServices;

namespace Special.Gui
{
	public abstract class DragDropDataItem
	{
		public abstract bool IsSimpleData
		{
			get;
		}

		public abstract object GetSimpleData();

		public abstract bool CanBeConvertedTo(Type targetType, TypeConverterCollection typeConverters);
		public abstract object GetData(Type targetType, TypeConverterCollection typeConverters);

		// Protect the constructor
		protected DragDropDataItem()
		{
		}

		#region All other convenience methods

		// All methods with ommited arguments
		public bool CanBeConvertedTo(Type targetType)
		{
			return CanBeConvertedTo(targetType, null);
		}

		public object GetData(Type targetType)
		{
			return GetData(targetType, null);
		}

		#endregion
	}
}
