/*
 * Draws one tool box group as a header above an items panel. A coloured face strip docked at the
 * top holds a small image on the left with the title text beside it, and the panel below fills the
 * rest with item glyphs docked to the top. The header height follows the image size and is
 * reported as HeaderHeight, which the tool box uses when stacking groups. Changes of size, image
 * and text lay the header out again, and hovering lightens the face colour.
 */
using System;
using System.Drawing;
using Special.CommonClasses;
using Special.Drawing;

namespace Special.Gui
{
	public class ToolBoxGroupGlyph : Control
	{
		private ToolBoxGroup toolBoxGroup;

		private object tag;

		private PanelGlyph faceGlyph = null;
		private ImageGlyph imageGlyph = null;
		private TextGlyph textGlyph = null;
		private Glyph itemsPanel = null;

		public ToolBoxGroupGlyph(ToolBoxGroup toolBoxGroup, string title, Special.Drawing.Image image)
			: base()
		{
			if (toolBoxGroup == null) throw new ArgumentNullException("toolBoxGroup");
			this.toolBoxGroup = toolBoxGroup;

			// Initializing glyphes
			faceGlyph = new PanelGlyph();

			imageGlyph = new ImageGlyph();

			imageGlyph.Image = image;
			imageGlyph.MouseTransparent = true;

			textGlyph = new TextGlyph();
			// Setting Text goes through OnTextChanged, which copies the title into the text glyph,
			// so the text glyph must be created first, as it is just above.
			Text = title;
			textGlyph.ForeColor = Color.White;
			textGlyph.TextAlign = ContentAlignment.MiddleLeft;
			textGlyph.MouseTransparent = true;

			itemsPanel = new Glyph();
			itemsPanel.Dock = DockingStyle.Fill;
			itemsPanel.Parent = this;

			Children.Add(faceGlyph);
			Children.Add(imageGlyph);
			Children.Add(textGlyph);
			Height = 40;

			faceGlyph.Dock = DockingStyle.Top;
			faceGlyph.BackColor = Color.SteelBlue;
			faceGlyph.ForeColor = Color.Navy;
			faceGlyph.BorderColor = Color.Transparent;
			faceGlyph.BorderWidth = 0;
			faceGlyph.Fillet = 0;
			faceGlyph.MouseTransparent = true;

			faceGlyph.Height = 40;
			faceGlyph.SendToBack();
			// ArrangeGlyphes replaces the 40-pixel face height set just above with one derived
			// from the image: 22 when there is none.
			ArrangeGlyphes();
		}

		public ToolBoxGroupGlyph(ToolBoxGroup toolBoxGroup, string title) :
			this(toolBoxGroup, title, null)
		{
		}

		public ToolBoxGroupGlyph(ToolBoxGroup toolBoxGroup) :
			this(toolBoxGroup, "Noname", null)
		{
		}

		#region Properties

		public ToolBoxGroup ToolBoxGroup
		{
			get { return toolBoxGroup; }
		}

		#endregion

		#region Arranging glyphes

		protected void ArrangeGlyphes()
		{
			// Guards calls made before the constructor has created the child glyphs, such as a
			// size change while the base constructor sets the default size.
			if (imageGlyph == null) return;

			if (imageGlyph.Image != null)
			{
				// Example: an image that prefers 32 pixels of height gives a 36-pixel face and a
				// 32 by 32 image glyph. With no image, the face is 22 pixels and the image glyph
				// is a 4 by 18 spacer.
				faceGlyph.Height = imageGlyph.Image.PrefferedSize.Height + 4;
				imageGlyph.Size = new System.Drawing.Size(faceGlyph.Height - 4, faceGlyph.Height - 4);
			}
			else
			{
				faceGlyph.Height = 22;
				imageGlyph.Size = new System.Drawing.Size(4, faceGlyph.Height - 4);
			}

			imageGlyph.Location = new Special.Drawing.Point(2, 2);
			// The text starts 4 pixels right of the image, spans the rest of the width and takes
			// the full header height.
			textGlyph.Bounds = new Special.Drawing.Rectangle(imageGlyph.Right + 4, 0, Width - imageGlyph.Right - 4,
				faceGlyph.Height);
		}

		#endregion

		#region Parental relations

		public ToolBox ToolBox
		{
			get
			{
				// Walks every ancestor and returns the nearest ToolBox, or null when there is
				// none.
				for (Glyph parent = Parent; parent != null; parent = parent.Parent)
					if (parent is ToolBox) return parent as ToolBox;
				return null;
			}
		}

		#endregion

		#region Image

		/// <summary>
		/// A new image lays the header out again, and the tool box stacks its groups again.
		/// </summary>
		public IImageRenderer Image
		{
			get { return imageGlyph.Image; }
			set
			{
				imageGlyph.Image = value;
				ArrangeGlyphes();
				if (ToolBox != null) ToolBox.ArrangeGroups();
			}
		}

		#endregion

		#region Tag

		public object Tag
		{
			get { return tag; }
			
			set
			{
				if (tag != value)
				{
					tag = value;
					OnTagChanged();
				}
			}
		}

		protected virtual void OnTagChanged()
		{
		}

		#endregion

		#region Neccessary

		/// <summary>
		/// ToolBox.ArrangeGroups uses this as the collapsed height of the group.
		/// </summary>
		public int HeaderHeight
		{
			get { return faceGlyph.Height; }
		}

		#endregion

		#region Items support

		internal void AddItem(ToolBoxItemGlyph itemGlyph)
		{
			// Docked to the top so that items stack as rows in the panel.
			itemGlyph.Dock = DockingStyle.Top;
			itemsPanel.Children.Add(itemGlyph);
		}

		internal void RemoveItem(ToolBoxItemGlyph itemGlyph)
		{
			itemsPanel.Children.Remove(itemGlyph);
		}

		internal void ClearItems()
		{
			itemsPanel.Children.Clear();
		}

		#endregion

		#region Text

		protected override void OnTextChanged()
		{
			textGlyph.Text = Text;
			base.OnTextChanged();
		}

		#endregion

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
			ArrangeGlyphes();
		}

		#region Mouse handling

		protected override void OnMouseEnter(EventArgs e)
		{
			// The hover colour mixes steel blue with white smoke at factor 0.9; leaving the header
			// restores plain steel blue.
			faceGlyph.BackColor = ColorOperations.Mix(Color.SteelBlue, Color.WhiteSmoke, 0.9f);
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			faceGlyph.BackColor = Color.SteelBlue;
			base.OnMouseLeave(e);
		}

		#endregion
	}
}
