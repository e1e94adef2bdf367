/*
 * A tool box group as a model object over the glyph that draws it. The glyph comes from the
 * overridable CreateGroupGlyph, and the title, tag, image and owning tool box are all read from
 * and written to that glyph. The Items collection copies every insert, remove and clear onto the
 * glyph's items panel.
 */
using System;
using System.Collections;
using System.Drawing;
using Special.Drawing;

namespace Special.Gui
{
	public class ToolBoxGroup
	{
		private ToolBoxGroupGlyph groupGlyph;
		private ToolBoxItems items;

		public ToolBoxGroup(string title)
		{
			// Called from the constructor, so an override runs before a derived class's own
			// constructor body and must not rely on that class's fields.
			groupGlyph = CreateGroupGlyph(title);
			// A null glyph is rejected here, so the other members use the glyph without checks.
			if (groupGlyph == null) throw new InvalidOperationException(
				string.Format("{0}.CreateGroupGlyph() retured null.", GetType().FullName));
			items = new ToolBoxItems(this);
			InitializeGroup();
		}

		public ToolBoxGroup() :
			this("Unknown")
		{
		}

		private void InitializeGroup()
		{
		}

		/// <summary>
		/// Uses the two-argument glyph constructor, so the header starts without an image.
		/// </summary>
		protected virtual ToolBoxGroupGlyph CreateGroupGlyph(string title)
		{
			return new ToolBoxGroupGlyph(this, title);
		}

		protected ToolBoxGroupGlyph GroupGlyph
		{
			get { return groupGlyph; }
		}

		internal ToolBoxGroupGlyph GroupGlyphInternal
		{
			get { return groupGlyph; }
		}

		public object Tag
		{
			get { return groupGlyph.Tag; }
			
			set
			{
				if (groupGlyph.Tag != value)
				{
					groupGlyph.Tag = value;
					OnTagChanged();
				}
			}
		}

		protected virtual void OnTagChanged()
		{
		}

		public string Title
		{
			get { return groupGlyph.Text; }
			
			set
			{
				if (groupGlyph.Text != value)
				{
					groupGlyph.Text = value;
					OnTitleChanged();
				}
			}
		}

		protected virtual void OnTitleChanged()
		{
		}

		/// <summary>
		/// There is no change check here; the glyph's setter lays out the header and restacks the
		/// tool box on every set.
		/// </summary>
		public IImageRenderer Image
		{
			get { return groupGlyph.Image; }
			set { groupGlyph.Image = value; }
		}

		/// <summary>
		/// Null until the glyph sits somewhere under a tool box.
		/// </summary>
		public ToolBox ToolBox
		{
			get { return groupGlyph.ToolBox; }
		}

		public ToolBoxItems Items
		{
			get { return items; }
		}

		private void AddItem(ToolBoxItem item)
		{
			groupGlyph.AddItem(item.ItemGlyphInternal);
		}

		private void RemoveItem(ToolBoxItem item)
		{
			groupGlyph.RemoveItem(item.ItemGlyphInternal);
		}

		public class ToolBoxItems : CollectionBase
		{
			ToolBoxGroup toolboxGroup;

			internal ToolBoxItems(ToolBoxGroup toolboxGroup)
			{
				this.toolboxGroup = toolboxGroup;
			}

			protected override void OnInsertComplete(int index, object value)
			{
				ToolBoxItem toolboxItem = value as ToolBoxItem;
				toolboxGroup.AddItem(toolboxItem);
				base.OnInsertComplete (index, value);
			}

			protected override void OnRemoveComplete(int index, object value)
			{
				ToolBoxItem toolboxItem = value as ToolBoxItem;
				toolboxGroup.RemoveItem(toolboxItem);
				base.OnRemoveComplete (index, value);
			}
			
			protected override void OnClearComplete()
			{
				// Empties the whole items panel at once instead of removing item by item.
				toolboxGroup.groupGlyph.ClearItems();
				base.OnClearComplete();
			}
			
			public int Add(ToolBoxItem item)
			{
				return List.Add(item);
			}

			public void Remove(ToolBoxItem item)
			{
				List.Remove(item);
			}

			public bool IsSynchronized
			{
				get { return false; }
			}

			public void CopyTo(Array array, int index)
			{
				((ICollection)List).CopyTo(array, index);
			}

			public object SyncRoot
			{
				get { return ((ICollection)List).SyncRoot; }
			}

			public ToolBoxItem this[int index]
			{
				get { return List[index] as ToolBoxItem; }
			}
		}
	}
}
