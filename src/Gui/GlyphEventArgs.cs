using System;

namespace Special.Gui
{
	/// <summary>
	/// Data of an event about one glyph of a collection, with its index where the event has one.
	/// </summary>
	public class GlyphEventArgs : EventArgs
	{
		private Glyph glyph;
		private int index;

		/// <summary>
		/// Creates the event data for a glyph with no index (<see cref="Index"/> is -1).
		/// </summary>
		/// <param name="glyph">The glyph.</param>
		public GlyphEventArgs(Glyph glyph) : this(glyph, -1)
		{
		}

		/// <summary>
		/// Creates the event data for a glyph at the given index.
		/// </summary>
		/// <param name="glyph">The glyph.</param>
		/// <param name="index">The glyph's index in the collection.</param>
		public GlyphEventArgs(Glyph glyph, int index)
		{
			this.glyph = glyph;
			this.index = index;
		}

		/// <summary>
		/// The glyph the event is about.
		/// </summary>
		public Glyph Glyph
		{
			get { return glyph; }
		}

		/// <summary>
		/// The glyph's index in the collection, or -1 when the event gives none.
		/// </summary>
		public int Index
		{
			get { return index; }
		}
	}
}
