using System;
using System.Collections;

using Special.Collections;

namespace Special.Gui
{
	public class GlyphCollection : TypedCollection, IGlyphCollection
	{
		public GlyphCollection()
		{ }

		/// <summary>
		/// Creates the collection of children of the given glyph.
		/// </summary>
		/// <param name="owner">The glyph whose children the collection holds.</param>
		public GlyphCollection(Glyph owner)
		{ }

		//members

		protected override Type ItemType
		{
			get
			{
				return typeof(Glyph);
			}
		}

		//events

		private EventHandler childOrderChanged;
		public event EventHandler ChildOrderChanged
		{
			add
			{
				childOrderChanged += value;
			}
			remove
			{
				childOrderChanged -= value;
			}
		}
		protected void OnChildOrderChanged()
		{
			if( childOrderChanged != null )
			{
				childOrderChanged( this, EventArgs.Empty );
			}
		}

		private GlyphEventHandler adding;
		public event GlyphEventHandler Adding
		{
			add
			{
				adding += value;
			}
			remove
			{
				adding -= value;
			}
		}
		protected override void OnInsert( int index, object value )
		{
			if( adding != null )
			{
				adding( this, new GlyphEventArgs(value as Glyph,index) );
			}

			base.OnInsert( index, value );
		}

		private GlyphEventHandler added;
		public event GlyphEventHandler Added
		{
			add
			{
				added += value;
			}
			remove
			{
				added -= value;
			}
		}
		protected override void OnInsertComplete( int index, object value )
		{
			Glyph glyph = value as Glyph;
			// The glyph, and the glyphs after it, get their indexes before Added handlers run, so
			// they can read them.
			AcceptIndexesFrom( index );

			if( added != null )
			{
				added( this, new GlyphEventArgs(glyph,index) );
			}
			base.OnInsertComplete( index, value );
		}

		private GlyphEventHandler removing;
		public event GlyphEventHandler Removing
		{
			add
			{
				removing += value;
			}
			remove
			{
				removing -= value;
			}
		}
		protected override void OnRemove( int index, object value )
		{
			Glyph glyph = value as Glyph;

			// The index is reset to -1 before Removing handlers run. Removing and Removed pass no
			// index.
			glyph.AcceptIndexChanged( -1 );

			if( removing != null )
			{
				removing( this, new GlyphEventArgs(glyph) );
			}
			base.OnRemove( index, value );
		}

		private GlyphEventHandler removed;
		public event GlyphEventHandler Removed
		{
			add
			{
				removed += value;
			}
			remove
			{
				removed -= value;
			}
		}
		protected override void OnRemoveComplete( int index, object value )
		{
			AcceptIndexesFrom( index );
			if( removed != null )
			{
				removed( this, new GlyphEventArgs(value as Glyph) );
			}
			base.OnRemoveComplete( index, value );
		}

		/// <summary>
		/// Clear takes the glyphs out one by one, so each goes through the remove hooks above.
		/// </summary>
		protected override void OnClear()
		{
			while( Count > 0 )
			{
				base.List.RemoveAt( Count - 1 );
			}
			base.OnClear();
		}

		//methods

		public int Add( Glyph glyph )
		{
			// Adding the same glyph twice is rejected.
			if( base.List.Contains(glyph) )
				throw new InvalidOperationException("Cannot add glyph because it is already exists in this collection.");

			return base.List.Add( glyph );
		}

		public void AddRange( Glyph[] glyphs )
		{
			if( glyphs == null )
			{
				throw new ArgumentNullException("glyphs");
			}

			foreach( Glyph glyph in glyphs )
			{
				// A null item stops the loop, but the glyphs before it stay added.
				if( glyph == null )
				{
					throw new Special.CommonClasses.ArgumentArrayNullItemException("glyphs");
				}

				base.List.Add( glyph );
			}
		}

		/// <summary>
		/// Moves one glyph to a new position. For [A,B,C], ChangeGlyphIndex(0, 2) gives [B,C,A];
		/// both indexes must lie in [0; Count-1].
		/// </summary>
		public void ChangeGlyphIndex( int currentGlyphIndex, int newGlyphIndex )
		{
			if( currentGlyphIndex < 0 || currentGlyphIndex >= base.InnerList.Count )
			{
				throw new ArgumentOutOfRangeException( "currentGlyphIndex", currentGlyphIndex, string.Format( "Value should be in range [0; {0}].", base.InnerList.Count - 1 ) );
			}
			if( newGlyphIndex < 0 || newGlyphIndex >= base.InnerList.Count )
			{
				throw new ArgumentOutOfRangeException( "newGlyphIndex", newGlyphIndex, string.Format( "Value should be in range [0; {0}].", base.InnerList.Count - 1 ) );
			}

			// Moving a glyph to where it already is changes nothing, so no ChildOrderChanged is
			// raised.
			if( currentGlyphIndex == newGlyphIndex )
			{
				return;
			}

			// Works on InnerList rather than List, so the insert and remove hooks here do not run.
			// Listeners see only ChildOrderChanged; the moved glyphs get their new indexes.
			object glyph = base.InnerList[currentGlyphIndex];
			base.InnerList.RemoveAt( currentGlyphIndex );
			base.InnerList.Insert( newGlyphIndex, glyph );
			AcceptIndexesFrom( Math.Min( currentGlyphIndex, newGlyphIndex ) );
			OnChildOrderChanged();
		}

		/// <summary>
		/// Gives each glyph from the given index on its place in the list as its index.
		/// </summary>
		private void AcceptIndexesFrom( int start )
		{
			for( int i = start; i < base.InnerList.Count; i++ )
			{
				((Glyph)base.InnerList[i]).AcceptIndexChanged( i );
			}
		}

		public int IndexOf( Glyph glyph )
		{
			return base.List.IndexOf( glyph );
		}

		public bool Contains( Glyph glyph )
		{
			return base.List.Contains( glyph );
		}

		public void Remove( Glyph glyph )
		{
			base.List.Remove( glyph );
		}

		//properties

		public Glyph this[int index]
		{
			get
			{
				return base.List[index] as Glyph;
			}
		}

		//Move implementations

		public void MoveToEndOfList( Glyph glyph )
		{
			int glyphIndex = base.List.IndexOf( glyph );

			if( glyphIndex == -1 )
			{
				throw new ArgumentException( "given glyph is not a member of this collection", "glyph" );
			}
			// Already last means nothing to move and no event.
			if( glyphIndex == base.List.Count - 1 )
			{
				return;
			}

			base.InnerList.RemoveAt( glyphIndex );
			base.InnerList.Add( glyph );
			AcceptIndexesFrom( glyphIndex );
			OnChildOrderChanged();
		}

		public void MoveToStartOfList( Glyph glyph )
		{
			int glyphIndex = base.List.IndexOf( glyph );

			if( glyphIndex == -1 )
			{
				throw new ArgumentException( "given glyph is not a member of this collection", "glyph" );
			}
			// Already first means nothing to move and no event.
			if( glyphIndex == 0 )
			{
				return;
			}

			base.InnerList.RemoveAt( glyphIndex );
			base.InnerList.Insert( 0, glyph );
			AcceptIndexesFrom( 0 );
			OnChildOrderChanged();
		}

		//readonly collection

		private GlyphReadonlyCollection fixedView = null;
		public IGlyphCollection FixedView
		{
			get
			{
				// Created on first access; later calls return the same instance.
				if( fixedView == null )
				{
					fixedView = new GlyphReadonlyCollection( this );
				}
				return fixedView;
			}
		}

		//to allow late bound invocation of a TypedCollection instance
		void ICollection.CopyTo(Array array, int index)
		{
			base.CopyTo (array, index);
		}
		//to allow late bound invocation of a TypedCollection instance
		object ICollection.SyncRoot
		{
			get {
				return base.SyncRoot;
			}
		}
	}
}
