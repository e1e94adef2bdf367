/*
 * Wraps any object as one drag-and-drop item. It counts as simple data when it is null, a
 * primitive, a string or an image. It converts to a requested type either directly, when the
 * object is already assignable to that type, or through the converter registered for that type.
 */
using System;
using System.Drawing;
using Special.DataServices;

namespace Special.Gui
{
	public class DragDropCommonItem : DragDropDataItem
	{
		private object dataItem;

		public DragDropCommonItem(object dataItem)
		{
			this.dataItem = dataItem;
		}

		public object DataItem
		{
			get { return dataItem; }
		}

		public override bool IsSimpleData
		{
			get { return dataItem == null || dataItem.GetType().IsPrimitive || dataItem is string || dataItem is Image; }
		}

		public override object GetSimpleData()
		{
			return IsSimpleData ? dataItem : null;
		}

		#region DragDropDataItem

		public override bool CanBeConvertedTo(Type targetType, TypeConverterCollection typeConverters)
		{
			if (targetType == null) throw new ArgumentNullException("targetType");
			// A null object is never assignable, so it can only reach a converter.
			if (dataItem != null && targetType.IsAssignableFrom(dataItem.GetType())) return true;
			if (typeConverters == null) return false;
			ITypeConverter typeConverter = typeConverters[targetType];
			if (typeConverter == null) return false;
			return typeConverter.CanConvertFrom(dataItem);
		}

		public override object GetData(Type targetType, TypeConverterCollection typeConverters)
		{
			if (targetType == null) throw new ArgumentNullException("targetType");
			if (dataItem != null && targetType.IsAssignableFrom(dataItem.GetType())) return dataItem;
			// Mirrors CanBeConvertedTo, but throws ArgumentException where that method returns
			// false. It calls ConvertFrom without first asking the converter's CanConvertFrom.
			if (typeConverters == null) throw new ArgumentException("Cannot convert dragged object to given type.");
			ITypeConverter typeConverter = typeConverters[targetType];
			if (typeConverter == null) throw new ArgumentException("Cannot convert dragged object to given type.");
			return typeConverter.ConvertFrom(dataItem);
		}

		#endregion
	}
}
