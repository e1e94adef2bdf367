using System;
using System.Collections;

namespace Special.Gui
{
	/// <summary>
	/// Read-only view of another glyph collection: it reads the items of that collection as they
	/// are, and offers no way to change it.
	/// </summary>
	public class GlyphReadonlyCollection : IGlyphCollection
	{
		private IGlyphCollection collection;

		/// <summary>
		/// Creates the view over the given collection.
		/// </summary>
		/// <param name="collection">The collection to view.</param>
		public GlyphReadonlyCollection(IGlyphCollection collection)
		{
			this.collection = collection;
		}

		/// <summary>
		/// Gets the glyph at the given index.
		/// </summary>
		public Glyph this[int index]
		{
			get { return collection[index]; }
		}

		/// <summary>
		/// Determines whether the collection holds the glyph.
		/// </summary>
		public bool Contains(Glyph glyph)
		{
			return collection.Contains(glyph);
		}

		/// <summary>
		/// Returns the index of the glyph, or -1.
		/// </summary>
		public int IndexOf(Glyph glyph)
		{
			return collection.IndexOf(glyph);
		}

		/// <summary>
		/// Gets the number of glyphs.
		/// </summary>
		public int Count
		{
			get { return collection.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether access to the collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get { return collection.IsSynchronized; }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get { return collection.SyncRoot; }
		}

		/// <summary>
		/// Copies the glyphs to an array, starting at the given index of the array.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			collection.CopyTo(array, index);
		}

		/// <summary>
		/// Returns an enumerator over the glyphs.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return collection.GetEnumerator();
		}
	}
}
