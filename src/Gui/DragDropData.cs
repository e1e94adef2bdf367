/*
 * Holds the payload of a drag as a fixed array of items, each able to say whether it converts to a
 * requested type. Queries scan the items in order, and the first item that can convert supplies
 * the data. The payload counts as simple only when it has exactly one item and that item is
 * simple. DataItems is a read-only collection view that reads straight through to the same array.
 */
using System;
using System.Collections;
using Special.CommonClasses;
using Special.DataServices;

namespace Special.Gui
{
	public class DragDropData
	{
		private DragDropDataItem[] items;
		private DragDropDataItemCollection dataItems;

		#region Constructors

		public DragDropData(object data) : this (new DragDropDataItem[] { new DragDropCommonItem(data) })
		{
		}

		public DragDropData(DragDropDataItem item) : this (new DragDropDataItem[] { item })
		{
		}

		/// <summary>
		/// The caller's array itself is stored, so later changes to it show through DataItems. Null
		/// items are rejected here, so the scans need no null checks.
		/// </summary>
		public DragDropData(DragDropDataItem[] items)
		{
			if (items == null) throw new ArgumentNullException("items");
			foreach (DragDropDataItem item in items)
				if (item == null) throw new ArgumentArrayNullItemException("items");
			this.items = items;
			dataItems = new DragDropDataItemCollection(this);
		}

		#endregion

		public DragDropDataItemCollection DataItems
		{
			get { return dataItems; }
		}

		public bool IsSimpleData
		{
			get
			{
				// An empty array, or more than one item, is never simple, even when every item is.
				if (items.Length != 1) return false;
				return items[0].IsSimpleData;
			}
		}

		public object GetSimpleData()
		{
			return IsSimpleData ? items[0].GetSimpleData() : null;
		}

		public bool Contains(Type dataType, TypeConverterCollection typeConverters)
		{
			if (dataType == null) throw new ArgumentNullException("dataType");
			foreach (DragDropDataItem item in items)
				if (item.CanBeConvertedTo(dataType, typeConverters)) return true;
			return false;
		}

		public bool Contains(Type dataType)
		{
			return Contains(dataType, null);
		}

		public object GetData(Type dataType, TypeConverterCollection typeConverters)
		{
			if (dataType == null) throw new ArgumentNullException("dataType");
			foreach (DragDropDataItem item in items)
				if (item.CanBeConvertedTo(dataType, typeConverters)) return item.GetData(dataType, typeConverters);
			// Reached when no item converts, which includes an empty array.
			throw new ArgumentException("Cannot convert dragged data to given type.");
		}

		public object GetData(Type dataType)
		{
			return GetData(dataType, null);
		}

		#region Types

		public class DragDropDataItemCollection : ICollection
		{
			private DragDropData data;

			internal DragDropDataItemCollection(DragDropData data)
			{
				this.data = data;
			}

			#region ICollection

			public bool IsSynchronized
			{
				get { return false;  }
			}

			public int Count
			{
				get { return data.items.Length; }
			}

			public void CopyTo(Array array, int index)
			{
				data.items.CopyTo(array, index);
			}

			public object SyncRoot
			{
				get { return data.items.SyncRoot; }
			}

			#region IEnumerable

			public IEnumerator GetEnumerator()
			{
				return data.items.GetEnumerator();
			}

			#endregion

			#endregion

			public DragDropDataItem this[int index]
			{
				get { return data.items[index]; }
			}
		}

		#endregion
	}
}
