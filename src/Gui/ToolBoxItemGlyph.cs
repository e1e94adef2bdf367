/*
 * Draws one 25-pixel row of a tool box group and tracks whether that row is selected. Selection
 * follows focus: gaining focus or a mouse press selects the row, and losing focus clears it. Each
 * change repaints the row and raises SelectedChanged. The owning group and tool box are found by
 * walking up the parent chain.
 */
using System;
using System.Windows.Forms;
using Special.Drawing;

namespace Special.Gui
{
	public class ToolBoxItemGlyph : Control
	{
		private object tag;
		/// <summary>
		/// Selection state; Render uses it to draw the highlight.
		/// </summary>
		private bool selected;

		public ToolBoxItemGlyph()
		{
			Height = 25;
		}

		#region Tag support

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

		#region Parental pointers

		public ToolBox ToolBox
		{
			get
			{
				for (Glyph parent = Parent; parent != null; parent = parent.Parent)
					if (parent is ToolBox) return parent as ToolBox;
				return null;
			}
		}

		public ToolBoxGroup ToolBoxGroup
		{
			get
			{
				for (Glyph parent = Parent; parent != null; parent = parent.Parent)
					if (parent is ToolBoxGroupGlyph) return (parent as ToolBoxGroupGlyph).ToolBoxGroup;
				return null;
			}
		}

		#endregion

		#region Selection support

		public bool Selected
		{
			get { return selected; }
			
			set
			{
				if (selected != value)
				{
					selected = value;
					Invalidate();
					OnSelectedChanged();
				}
			}
		}

		#endregion

		#region Mouse able focusing

		public override bool MeantToGetFocus
		{
			get { return true; }
		}

		protected override void OnGotFocus()
		{
			// Selecting before the base handling lets the row repaint highlighted as focus
			// arrives.
			Selected = true;
			base.OnGotFocus();
		}

		protected override void OnLostFocus()
		{
			Selected = false;
			base.OnLostFocus();
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Draws the text at the left, centred vertically; a selected row is filled in the
		/// highlight colour, with its text in the highlight text colour.
		/// </summary>
		protected override void Render(RenderingPaintEventArgs e)
		{
			System.Drawing.Color textColor = ForeColor;
			if (selected)
			{
				e.Surface.FillRectangle(new Brush(System.Drawing.SystemColors.Highlight), ClientRectangle);
				textColor = System.Drawing.SystemColors.HighlightText;
			}
			// The format from the alignment helper is disposed once the text is drawn.
			using (System.Drawing.StringFormat format = Alignment.GetStringFormat(System.Drawing.ContentAlignment.MiddleLeft))
			{
				e.Surface.DrawString(Text, Font, new Brush(textColor), ClientRectangle, format);
			}
		}

		#endregion

		public event EventHandler SelectedChanged;
		protected void OnSelectedChanged()
		{
			if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The base handling then sets focus through Control.OnMouseDown, which calls
			// OnGotFocus and sets Selected again; the setter skips that second set because the
			// value has not changed.
			Selected = true;
			base.OnMouseDown(e);
		}
	}
}
