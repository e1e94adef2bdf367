using System;
using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// A list in the way of <see cref="CollectionBase"/> that takes only items of the type given by
	/// <see cref="ItemType"/>.
	/// </summary>
	public abstract class TypedCollection : CollectionBase
	{
		/// <summary>
		/// The type every item of the collection must be of.
		/// </summary>
		protected abstract Type ItemType
		{
			get;
		}

		/// <summary>
		/// Rejects items that are not of <see cref="ItemType"/>.
		/// </summary>
		protected override void OnValidate( object value )
		{
			base.OnValidate( value );
			if( !ItemType.IsInstanceOfType(value) )
			{
				throw new ArgumentException( string.Format( "Value should be of type {0}.", ItemType.FullName ), "value" );
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return InnerList.SyncRoot;
			}
		}

		/// <summary>
		/// Copies the items to an array, starting at the given index of the array.
		/// </summary>
		public void CopyTo( Array array, int index )
		{
			InnerList.CopyTo( array, index );
		}
	}
}
