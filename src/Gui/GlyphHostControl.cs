/*
 * Hosts a tree of glyphs inside a Windows Forms control. It owns one ControlHostedGlyph as the
 * root and turns each paint, mouse, keyboard and drag event of the control into a call on that
 * glyph's Input object. Size, colors and font are copied onto the root glyph as they change, so
 * its bounds follow the client area. Events that carry no coordinates are turned into mouse events
 * at the cursor's current client position.
 */
using System;
using System.Windows.Forms;

namespace Special.Gui
{
	/// <summary>
	/// Элемент управления, в котором размещаются глифы.
	/// </summary>
	public class GlyphHostControl : System.Windows.Forms.Control
	{
		private ControlHostedGlyph controlGlyph;

		public GlyphHostControl()
		{
			controlGlyph = new ControlHostedGlyph(this);

			// Selectable lets the control take focus so key events reach it. ResizeRedraw repaints
			// the whole client area on each resize, and double buffering draws the glyphs off
			// screen first.
			this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
					
			InitializeComponent();
		}
		
		public ControlHostedGlyph Glyph
		{
			get
			{
				return controlGlyph;
			}
		}

		public GlyphCollection Children
		{
			get
			{
				return controlGlyph.Children;
			}
		}

		private void InitializeComponent()
		{
			this.AllowDrop = true;
			this.Name = "GlyphedControl";
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			controlGlyph.Bounds = ClientRectangle;
			base.OnSizeChanged(e);
		}

		protected override void OnBackColorChanged(System.EventArgs e)
		{
			controlGlyph.BackColor = this.BackColor;
			base.OnBackColorChanged (e);		
		}

		protected override void OnForeColorChanged(System.EventArgs e)
		{
			controlGlyph.ForeColor = this.ForeColor;
			base.OnForeColorChanged (e);		
		}
		
		protected override void OnFontChanged(System.EventArgs e)
		{
			controlGlyph.Font = this.Font;
			base.OnFontChanged (e);
		}
		  
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			controlGlyph.Input.DispatchPaint(
				new RenderingPaintEventArgs(e.Graphics, e.ClipRectangle)
				);
				
			base.OnPaint (e);
		}

		/// <summary>
		/// Entering and leaving are sent as a move with no buttons and zero clicks at the cursor
		/// position, so glyphs can update which one is under the mouse.
		/// </summary>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			System.Drawing.Point pos = PointToClient(System.Windows.Forms.Control.MousePosition);
			controlGlyph.Input.DispatchMouseMove(
				new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, 0)
				);			
		
			base.OnMouseEnter (e);
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			controlGlyph.Input.DispatchMouseMove(e);			
			base.OnMouseMove (e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			System.Drawing.Point pos = PointToClient(System.Windows.Forms.Control.MousePosition);
			controlGlyph.Input.DispatchMouseMove(
				new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, 0)
				);			
			base.OnMouseLeave (e);
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
 			// The control takes keyboard focus on any press, before the glyphs see it, so later
 			// key events come to this control.
 			Focus();
	
			controlGlyph.Input.DispatchMouseDown(e);
		
			base.OnMouseDown (e);
		}

		

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			controlGlyph.Input.DispatchMouseUp(e);

			base.OnMouseUp (e);
		}

 	
		protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
		{
			controlGlyph.Input.DispatchMouseWheel(e);
			base.OnMouseWheel (e);
		}

		/// <summary>
		/// Click arguments hold no coordinates, so the cursor position is read at this point.
		/// Clicks is 1 here and 2 for a double click.
		/// </summary>
		protected override void OnClick(System.EventArgs e)
		{
			System.Drawing.Point pos = PointToClient(System.Windows.Forms.Control.MousePosition);
			controlGlyph.Input.DispatchClick(new MouseEventArgs(MouseButtons.None, 1, pos.X, pos.Y, 0));
			base.OnClick (e);
		}

		protected override void OnDoubleClick(System.EventArgs e)
		{
			System.Drawing.Point pos = PointToClient(System.Windows.Forms.Control.MousePosition);
			controlGlyph.Input.DispatchDoubleClick(new MouseEventArgs(MouseButtons.None, 2, pos.X, pos.Y, 0));
			base.OnDoubleClick (e);
		}

		/// <summary>
		/// The key handlers do not call the base method, so the control's own KeyPress, KeyDown and
		/// KeyUp events are not raised; keys go only to the glyphs.
		/// </summary>
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			controlGlyph.Input.DispatchKeyPress(e);
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			controlGlyph.Input.DispatchKeyDown(e);
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			controlGlyph.Input.DispatchKeyUp(e);
		}

		/// <summary>
		/// Arrows and Tab with no modifier count as input keys, so they reach OnKeyDown and the
		/// glyphs instead of moving focus between controls. Combinations such as Shift+Tab fall to
		/// the base rule.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Right:
				case Keys.Down:
				case Keys.Up:
				case Keys.Left:
				case Keys.Tab:
					return true;
			}
					
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Clears the focused glyph and the mouse capture, so no glyph keeps either one while the
		/// control is unfocused.
		/// </summary>
		protected override void OnLostFocus(System.EventArgs e)
		{
			controlGlyph.Input.CurrentFocused = null;
			controlGlyph.Input.SetCapture(null);
		}

		/// <summary>
		/// Drag events go to GlyphHostedInput, which picks up the drag data on enter, returns the
		/// glyphs' chosen drop effect and ends the drag on leave.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			(controlGlyph.Input as GlyphHostedInput).ProcessDragEnter(drgevent);
			base.OnDragEnter(drgevent);
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			(controlGlyph.Input as GlyphHostedInput).ProcessDragOver(drgevent);
			base.OnDragOver(drgevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			(controlGlyph.Input as GlyphHostedInput).ProcessDragDrop(drgevent);
			base.OnDragDrop(drgevent);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			(controlGlyph.Input as GlyphHostedInput).ProcessDragLeave(e);
			base.OnDragLeave(e);
		}

	}
}
