/*
 * Tests how the glyph tree behaves inside a GlyphHostControl: painting order and clipping,
 * invalidation, mouse routing with enter, leave and capture, focus and key bubbling, docking and
 * anchoring, child collection management, and argument checks. Box is a test glyph that fills its
 * area in one color, can paint past its bounds, and exposes its focusability and protected child
 * lists. Host records every invalidated rectangle. Input is driven directly through the Dispatch
 * methods of host.Glyph.Input. Where the test checks invalidation, the form is shown first so that
 * invalidations are raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Special.Gui;
using Xunit;

namespace Special.Gui.Tests
{
	public class GlyphTreeTests
	{
		/// <summary>
		/// Fill is the paint color. Overflow widens the fill on every side. Focusable feeds
		/// MeantToGetFocus.
		/// </summary>
		sealed class Box : Glyph
		{
			public Color Fill = Color.Gray;
			public int Overflow;
			public bool Focusable;

			public Box(int x, int y, int w, int h) { Bounds = new Rectangle(x, y, w, h); }

			public override bool MeantToGetFocus { get { return Focusable; } }
			/// <summary>
			/// These expose protected child lists so tests can add private children and compare
			/// them with all children.
			/// </summary>
			public GlyphCollection Private { get { return PrivateChildren; } }
			public IGlyphCollection All { get { return AllChildren; } }

			protected override void Render(RenderingPaintEventArgs e)
			{
				// The fill starts at -Overflow and grows by 2*Overflow, so a nonzero Overflow
				// paints past the glyph's edges; the first test checks that the host clips it.
				e.Surface.FillRectangle(new Special.Drawing.Brush(Fill), -Overflow, -Overflow, Width + 2 * Overflow, Height + 2 * Overflow);
			}
		}

		sealed class Host : GlyphHostControl
		{
			/// <summary>
			/// Each invalidated rectangle, in the order raised; tests clear the list before the
			/// step under test.
			/// </summary>
			public readonly List<Rectangle> Invalid = new List<Rectangle>();
			protected override void OnInvalidated(InvalidateEventArgs e)
			{
				Invalid.Add(e.InvalidRect);
				base.OnInvalidated(e);
			}
		}

		static Host NewHost(Form form)
		{
			Host host = new Host();
			host.Bounds = new Rectangle(0, 0, 200, 100);
			form.Controls.Add(host);
			return host;
		}

		static MouseEventArgs Mouse(int x, int y, MouseButtons button = MouseButtons.None)
		{
			// A move carries no button and zero clicks; a press carries one click.
			return new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, x, y, 0);
		}

		static void Watch(Glyph g, string name, List<string> log)
		{
			g.MouseEnter += (s, e) => log.Add(name + ":enter");
			g.MouseLeave += (s, e) => log.Add(name + ":leave");
			// Move and up events log coordinates local to the glyph, which is how the expected log
			// proves translation.
			g.MouseMove += (s, e) => log.Add(name + ":move " + e.X + "," + e.Y);
			g.MouseDown += (s, e) => log.Add(name + ":down");
			g.MouseUp += (s, e) => log.Add(name + ":up " + e.X + "," + e.Y);
			g.Click += (s, e) => log.Add(name + ":click");
		}

		[Fact]
		public void ChildrenPaintInOrderClippedToBounds_InvalidateRepaintsGlyphArea()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				// Red paints 5 px past its bounds. Blue is added later and overlaps red at
				// (50,30), where blue must show, so later children paint on top.
				Box red = new Box(10, 10, 50, 50) { Fill = Color.Red, Overflow = 5 };
				Box blue = new Box(40, 20, 50, 50) { Fill = Color.Blue };
				host.Children.Add(red);
				host.Children.Add(blue);

				using (Bitmap bmp = new Bitmap(200, 100))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.Clear(Color.White);
						host.Glyph.Input.DispatchPaint(new RenderingPaintEventArgs(g, new Rectangle(0, 0, 200, 100)));
					}
					Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
					Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 30).ToArgb());
					// red fills 5 px past its bounds, but is clipped to them
					Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(7, 7).ToArgb());
				}

				form.Show();
				host.Invalid.Clear();
				blue.Invalidate();
				// Blue's single invalidation is exactly its bounds in host coordinates.
				Assert.Equal(new Rectangle(40, 20, 50, 50), host.Invalid.Single());
			}
		}

		[Fact]
		public void TopmostGlyphUnderPointerGetsMouse_BeneathGetsLeave_CaptureWhileHeld()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				Input input = host.Glyph.Input;
				List<string> log = new List<string>();
				Box a = new Box(10, 10, 80, 40);
				Box b = new Box(50, 10, 80, 40) { Cursor = Cursors.Hand };
				// D is a child of B, so in host coordinates it spans (90,30) to (109,49). A spans
				// x 10..89 and B spans x 50..129.
				Box d = new Box(40, 20, 20, 20);
				Watch(a, "A", log);
				Watch(b, "B", log);
				Watch(d, "D", log);
				host.Children.Add(a);
				host.Children.Add(b);
				b.Children.Add(d);

				input.DispatchMouseMove(Mouse(20, 20));
				Assert.Same(Cursors.Arrow, host.Cursor);
				// At (60,20) A and B overlap. B was added later and is topmost, so it takes the
				// pointer: its enter and move are logged before A's leave, and its Hand cursor
				// replaces the default Arrow.
				input.DispatchMouseMove(Mouse(60, 20));
				Assert.Same(Cursors.Hand, host.Cursor);
				input.DispatchMouseDown(Mouse(60, 20, MouseButtons.Left));
				Assert.Same(b, input.CurrentCapture);
				// (150,80) lies outside B, but B holds capture, so it still gets the move with
				// local coordinates (100,70).
				input.DispatchMouseMove(Mouse(150, 80, MouseButtons.Left));
				input.DispatchMouseMove(Mouse(60, 20, MouseButtons.Left));
				input.DispatchMouseUp(Mouse(60, 20, MouseButtons.Left));
				Assert.Null(input.CurrentCapture);
				input.DispatchClick(new MouseEventArgs(MouseButtons.None, 1, 60, 20, 0));
				// into B's child D, on inside it, then out of all: one enter and one leave each
				input.DispatchMouseMove(Mouse(95, 35));
				input.DispatchMouseMove(Mouse(96, 36));
				input.DispatchMouseMove(Mouse(195, 95));

				Assert.Equal(new[] {
					"A:enter", "A:move 10,10",
					"B:enter", "B:move 10,10", "A:leave",
					"B:down", "B:move 100,70", "B:move 10,10", "B:up 10,10", "B:click",
					"D:enter", "D:move 5,5", "B:leave", "D:move 6,6", "D:leave" }, log);
			}
		}

		[Fact]
		public void ClickFocuses_KeysBubbleUntilHandled_TabMovesFocus_ModifierKeysFollow()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				Input input = host.Glyph.Input;
				Box panel = new Box(0, 0, 100, 50);
				Box f1 = new Box(10, 10, 30, 30) { Focusable = true };
				Box f2 = new Box(120, 10, 30, 30) { Focusable = true };
				panel.Children.Add(f1);
				host.Children.Add(panel);
				host.Children.Add(f2);

				input.DispatchMouseMove(Mouse(20, 20));
				// The click lands on f1, nested in panel, so panel reports that a descendant holds
				// focus.
				input.DispatchClick(new MouseEventArgs(MouseButtons.None, 1, 20, 20, 0));
				Assert.True(f1.Focused);
				Assert.True(panel.ContainsChildFocus);

				List<string> log = new List<string>();
				f1.KeyDown += (s, e) => log.Add("f1");
				panel.KeyDown += (s, e) => { log.Add("panel"); e.Handled = true; };
				host.Glyph.KeyDown += (s, e) => log.Add("root");
				// The key goes to f1, then bubbles to panel, which handles it, so the root never
				// sees it; the call returns true.
				Assert.True(input.DispatchKeyDown(new KeyEventArgs(Keys.A)));
				Assert.Equal(new[] { "f1", "panel" }, log);

				// Tab moves focus on key up, not key down.
				input.DispatchKeyUp(new KeyEventArgs(Keys.Tab));
				Assert.Same(f2, input.CurrentFocused);
				Assert.False(f1.Focused);

				// Two levels below a disabled glyph a focusable glyph is disabled too: Tab does not focus it.
				Box outer = new Box(0, 60, 100, 40) { Enabled = false };
				Box middle = new Box(0, 0, 100, 40);
				Box nested = new Box(10, 10, 20, 20) { Focusable = true };
				middle.Children.Add(nested);
				outer.Children.Add(middle);
				host.Children.Add(outer);
				// Disabled is inherited through the middle level, and Tab skips glyphs that are
				// disabled this way.
				Assert.False(nested.Enabled);
				input.DispatchKeyUp(new KeyEventArgs(Keys.Tab));
				Assert.False(nested.Focused);

				int changes = 0;
				input.ModifierKeysChanged += (s, e) => changes++;
				input.DispatchKeyDown(new KeyEventArgs(Keys.ShiftKey | Keys.Shift));
				// Modifier state is read from each event's modifier flags, and the event fires
				// only when it changes. B with both held makes no change, giving 2 changes; the
				// two key ups make 4.
				input.DispatchKeyDown(new KeyEventArgs(Keys.ControlKey | Keys.Control | Keys.Shift));
				Assert.Equal(Special.Gui.ModifierKeys.Shift | Special.Gui.ModifierKeys.Control, input.ModifierKeys);
				input.DispatchKeyDown(new KeyEventArgs(Keys.B | Keys.Control | Keys.Shift));
				Assert.Equal(2, changes);
				input.DispatchKeyUp(new KeyEventArgs(Keys.ShiftKey | Keys.Control));
				input.DispatchKeyUp(new KeyEventArgs(Keys.ControlKey));
				Assert.Equal(Special.Gui.ModifierKeys.None, input.ModifierKeys);
				Assert.Equal(4, changes);
			}
		}

		[Fact]
		public void DockAndAnchorFollowParentResize_BoundsChangingCancels_VirtualLocation()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				Box top = new Box(5, 5, 10, 20) { Dock = DockingStyle.Top };
				Box corner = new Box(150, 70, 20, 10) { Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
				Box stretch = new Box(10, 40, 100, 10) { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
				host.Children.Add(top);
				host.Children.Add(corner);
				host.Children.Add(stretch);
				// A Top-docked glyph spans the host's full width and keeps its height of 20.
				Assert.Equal(new Rectangle(0, 0, 200, 20), (Rectangle)top.Bounds);

				host.Size = new Size(300, 150);
				Assert.Equal(new Rectangle(0, 0, 300, 20), (Rectangle)top.Bounds);
				// Right|Bottom keeps the distance to those edges, so the +100,+50 resize moves
				// (150,70) to (250,120). Left|Right stretches the width from 100 to 200.
				Assert.Equal(new Rectangle(250, 120, 20, 10), (Rectangle)corner.Bounds);
				Assert.Equal(new Rectangle(10, 40, 200, 10), (Rectangle)stretch.Bounds);

				int changed = 0;
				corner.BoundsChanged += (s, e) => changed++;
				// Cancelling BoundsChanging blocks Bounds, Width and Left alike, and BoundsChanged
				// is then not raised.
				corner.BoundsChanging += (s, e) => e.Cancel = true;
				corner.Bounds = new Rectangle(0, 0, 5, 5);
				corner.Width = 50;
				corner.Left = 0;
				Assert.Equal(new Rectangle(250, 120, 20, 10), (Rectangle)corner.Bounds);
				Assert.Equal(0, changed);

				stretch.VirtualLocation = new Point(40, 60);
				Assert.Equal(new Point(40, 60), (Point)stretch.VirtualLocation);
				// In this host both locations come out the same point.
				Assert.Equal(new Point(40, 60), (Point)stretch.Location);
			}
		}

		[Fact]
		public void ChildrenAddRemoveReorder_ParentEvents_PrivateChildren_FixedView()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				GlyphCollection children = host.Children;
				List<string> log = new List<string>();
				children.Added += (s, e) => log.Add("added " + e.Index);
				children.Removed += (s, e) => log.Add("removed");
				children.ChildOrderChanged += (s, e) => log.Add("order");
				Box a = new Box(0, 0, 10, 10), b = new Box(0, 0, 10, 10), c = new Box(0, 0, 10, 10);
				a.ParentChanged += (s, e) => log.Add("a parent");
				children.Add(a);
				children.Add(b);
				// Setting Parent appends to the parent's children, which raises Added with index
				// 2.
				c.Parent = host.Glyph;
				Assert.Same(host.Glyph, c.Parent);
				Assert.Equal(2, c.ChildIndex);
				IGlyphCollection view = children.FixedView;
				Assert.False(view is IList);
				// The fixed view is read-only, yet it is read after each reorder and shows the
				// current order.
				Func<int[]> indexes = () => view.Cast<Glyph>().Select(g => g.ChildIndex).ToArray();

				// Bringing to front moves a glyph to the end of the collection, and the indexes
				// are renumbered from 0.
				a.BringToFront();
				Assert.Equal(new Glyph[] { b, c, a }, view.Cast<Glyph>());
				Assert.Equal(new[] { 0, 1, 2 }, indexes());
				a.SendToBack();
				form.Show();
				host.Invalid.Clear();
				b.SetChildIndex(2);
				Assert.Equal(new Glyph[] { a, c, b }, view.Cast<Glyph>());
				Assert.Equal(new[] { 0, 1, 2 }, indexes());
				// Reordering raises one invalidation of the moved glyph's bounds.
				Assert.Equal(new Rectangle(0, 0, 10, 10), host.Invalid.Single());

				a.Parent = null;
				Assert.Null(a.Parent);
				Assert.Equal(-1, a.ChildIndex);
				Assert.Equal(new Glyph[] { c, b }, view.Cast<Glyph>());
				// Each of BringToFront, SendToBack and SetChildIndex logs "order". Detaching a
				// raises ParentChanged before Removed.
				Assert.Equal(new[] { "a parent", "added 0", "added 1", "added 2", "order", "order", "order", "a parent", "removed" }, log);
				Assert.Equal(new[] { 0, 1 }, indexes());
				((IList)children).Insert(0, a);
				Assert.Equal(new[] { 0, 1, 2 }, indexes());

				Box owner = new Box(0, 0, 50, 50);
				Box priv = new Box(0, 0, 5, 5);
				owner.Children.Add(a);
				// A private child gets owner as its parent but is left out of Children;
				// AllChildren holds both kinds.
				owner.Private.Add(priv);
				Assert.Same(owner, priv.Parent);
				Assert.Single(owner.Children);
				Assert.Same(a, owner.All[owner.All.IndexOf(a)]);
				Assert.Same(priv, owner.All[owner.All.IndexOf(priv)]);
				owner.Children.Clear();
				Assert.Null(a.Parent);
			}
		}

		[Fact]
		public void FocusOrCaptureOfGlyphOfAnotherInputThrows()
		{
			using (Form form = new Form())
			{
				Host one = NewHost(form);
				Host two = NewHost(form);
				Box g = new Box(0, 0, 10, 10) { Focusable = true };
				two.Children.Add(g);
				// g belongs to the second host's input, so the first input rejects focusing or
				// capturing it and its state stays null.
				Assert.Throws<ArgumentException>(() => one.Glyph.Input.CurrentFocused = g);
				Assert.Throws<ArgumentException>(() => one.Glyph.Input.SetCapture(g));
				Assert.Null(one.Glyph.Input.CurrentFocused);
				Assert.Null(one.Glyph.Input.CurrentCapture);
			}
		}

		[Fact]
		public void SetChildIndexWithoutParentAndUndefinedDockThrow()
		{
			Box g = new Box(0, 0, 10, 10);
			Assert.Throws<InvalidOperationException>(() => g.SetChildIndex(0));
			// The undefined value is rejected with ParamName "Dock", and Dock keeps None.
			ArgumentException e = Assert.Throws<ArgumentException>(() => g.Dock = (DockingStyle)42);
			Assert.Equal("Dock", e.ParamName);
			Assert.StartsWith("Undefined value of Special.Gui.DockingStyle enumeration.", e.Message);
			Assert.Equal(DockingStyle.None, g.Dock);
		}

		[Fact]
		public void CollectionRejectsGlyphTwiceAndNullItems()
		{
			using (Form form = new Form())
			{
				Host host = NewHost(form);
				Box a = new Box(0, 0, 10, 10), b = new Box(0, 0, 10, 10);
				host.Children.Add(a);
				Assert.Throws<InvalidOperationException>(() => host.Children.Add(a));
				// b comes before the null item, so it is already added when the exception is
				// thrown, leaving a count of 2.
				Assert.Throws<Special.CommonClasses.ArgumentArrayNullItemException>(
					() => host.Children.AddRange(new Glyph[] { b, null }));
				Assert.Same(host.Glyph, b.Parent);
				Assert.Equal(2, host.Children.Count);
			}
		}
	}
}
