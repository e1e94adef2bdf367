/*
 * Adapts a Windows Forms IDataObject as a drag item. It always reports simple data, whose value is
 * the data in the object's first listed format. Type queries go straight to the data object and
 * ignore the converter collection.
 */
using System;
using System.Windows.Forms;
using Special.DataServices;

namespace Special.Gui
{
	public class DragDropWinctrlsItem : DragDropDataItem
	{
		private IDataObject dataObject;

		public DragDropWinctrlsItem (IDataObject dataObject)
		{
			if (dataObject == null) throw new ArgumentNullException("dataObject");
			this.dataObject = dataObject;
		}

		public IDataObject DataObject
		{
			get { return dataObject; }
		}

		public override bool IsSimpleData
		{
			get { return true; }
		}

		public override object GetSimpleData()
		{
			if (!IsSimpleData) return null;
			// The list includes formats the data object can convert to; an object with no formats
			// gives null.
			string[] formats = dataObject.GetFormats(true);
			return formats.Length == 0 ? null : dataObject.GetData(formats[0]);
		}

		public override bool CanBeConvertedTo(Type targetType, TypeConverterCollection typeConverters)
		{
			return dataObject.GetDataPresent(targetType);
		}

		public override object GetData(Type targetType, TypeConverterCollection typeConverters)
		{
			return dataObject.GetData(targetType);
		}
	}
}
