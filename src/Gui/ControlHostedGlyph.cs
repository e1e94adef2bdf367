/*
 * Roots a glyph tree inside a Windows Forms control. When a host control is set, invalidation,
 * conversion between screen and glyph points, drawing surfaces and focus are all passed on to it.
 * Without a host, invalidation is dropped, points are shifted by the glyph's own bounds origin,
 * and the surface comes from the base glyph. Input is a GlyphHostedInput built over this glyph at
 * the end of the constructor, after the host and cursor are set.
 */
using System;
using Special.CommonClasses;
using Special.Drawing;
using System.Windows.Forms;

namespace Special.Gui
{
	public class ControlHostedGlyph : Glyph
	{
		private System.Windows.Forms.Control parentControl;
		private GlyphHostedInput input;

		public ControlHostedGlyph(System.Windows.Forms.Control parentControl) :
			base()
		{
			ParentControl = parentControl;
			// The cursor is set before the input exists, so setting it dispatches no mouse move,
			// which would make the parent control's handle while that control is still being made.
			Cursor = Cursors.Arrow;
			input = new GlyphHostedInput(this);
		}

		public ControlHostedGlyph() :
			this(null)
		{
		}

		public System.Windows.Forms.Control ParentControl
		{
			get { return parentControl; }
			
			set
			{
				if (parentControl != value)
				{
					parentControl = value;
					OnParentControlChanged();
				}
			}
		}

		public override Input Input
		{
			get { return input; }
		}

		protected override void OnGotFocus()
		{
			if (parentControl != null) parentControl.Focus();
			base.OnGotFocus();
		}

		public override bool IsVisible()
		{
			// Visible only when the glyph and its host control are both visible; with no host it
			// counts as hidden.
			return Visible && parentControl != null && parentControl.Visible;
		}

		public event EventHandler ParentControlChanged;
		protected virtual void OnParentControlChanged()
		{
			if (ParentControlChanged != null) ParentControlChanged(this, EventArgs.Empty);
			// The whole host is repainted so the glyph draws again in its new host.
			if (parentControl != null) parentControl.Invalidate();
		}

		public override void Invalidate(System.Drawing.Rectangle rect)
		{
			// The rectangle is in glyph coordinates, so it is mapped into the host's client
			// coordinates before invalidating.
			if (parentControl != null) parentControl.Invalidate(ToParentRectangle(rect));
		}

		public override void Invalidate()
		{
			if (parentControl != null) parentControl.Invalidate();
		}

		public override System.Drawing.Point PointToClient(System.Drawing.Point screenPoint)
		{
			// Example with no host: with bounds at (10, 20), screen point (15, 25) becomes (5, 5).
			if (parentControl == null) return new System.Drawing.Point(screenPoint.X - Bounds.X, screenPoint.Y - Bounds.Y);
			System.Drawing.Point parentPoint = parentControl.PointToClient(screenPoint);
			return FromParentPoint(parentPoint);
		}

		public override System.Drawing.Point PointToScreen(System.Drawing.Point clientPoint)
		{
			if (parentControl == null) return new System.Drawing.Point(clientPoint.X + Bounds.X, clientPoint.Y + Bounds.Y);
			System.Drawing.Point parentPoint = ToParentPoint(clientPoint);
			return parentControl.PointToScreen(parentPoint);
		}

		public override RenderingSurface CreateSurface()
		{
			if (parentControl == null) return base.CreateSurface();
			// Every call makes a new Graphics from the host control for the surface.
			return RenderingSystem.CreateSurface(parentControl.CreateGraphics());
		}
	}
}
