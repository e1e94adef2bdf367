/*
 * A tool box item as a model object over the glyph that draws it. The glyph comes from the
 * overridable CreateItemGlyph, starts with the text "Item", and holds the item's text and tag. The
 * owning group and tool box are found by walking up the glyph's parents, so both are null until
 * the item's glyph is placed under a group glyph or tool box.
 */
using System;
using Special.Drawing;

namespace Special.Gui
{
	public class ToolBoxItem
	{
		private ToolBoxItemGlyph itemGlyph;

		public ToolBoxItem()
		{
			itemGlyph = CreateItemGlyph();
			if (itemGlyph == null) throw new InvalidOperationException(
				string.Format("{0}.CreateItemGlyph() retured null.", GetType().FullName));
			InitializeItem();
		}

		private void InitializeItem()
		{
			itemGlyph.Text = "Item";
		}

		protected virtual ToolBoxItemGlyph CreateItemGlyph()
		{
			return new ToolBoxItemGlyph();
		}

		protected ToolBoxItemGlyph ItemGlyph
		{
			get { return itemGlyph; }
		}

		internal ToolBoxItemGlyph ItemGlyphInternal
		{
			get { return itemGlyph; }
		}

		public object Tag
		{
			get { return itemGlyph.Tag; }
			
			set
			{
				if (itemGlyph.Tag != value)
				{
					itemGlyph.Tag = value;
					OnTagChanged();
				}
			}
		}

		protected virtual void OnTagChanged()
		{
		}

		public string Text
		{
			get { return itemGlyph.Text; }
			
			set
			{
				if (itemGlyph.Text != value)
				{
					itemGlyph.Text = value;
					OnTextChanged();
				}
			}
		}

		protected virtual void OnTextChanged()
		{
		}

		public ToolBox ToolBox
		{
			get { return itemGlyph.ToolBox; }
		}

		public ToolBoxGroup ToolBoxGroup
		{
			get { return itemGlyph.ToolBoxGroup; }
		}
	}
}
