/*
 * Tests that drive animated resizing, the popup window and drag and drop through a live Windows
 * Forms message loop. Animations and popups move forward only while messages are pumped, so every
 * wait goes through PumpUntil rather than a plain sleep. The popup tests send real X button events
 * through libX11 and read pixels back from the screen, so they need an X display. The
 * drag-and-drop tests call the host's IDropTarget methods directly, with DragEventArgs built from
 * host client points turned into screen points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Special.DataServices;
using Special.Gui;
using Xunit;

namespace Special.Gui.Tests
{
	// Drag and drop, popup, animated resize.
	public class BehaviourTests
	{
		/// <summary>
		/// Pumps messages every 5 ms until done returns true or ms milliseconds pass. done is
		/// checked once more at the end, so a condition that turns true during the last round still
		/// counts. Passing () =&gt; false turns it into a fixed wait that keeps processing
		/// messages.
		/// </summary>
		static bool PumpUntil(Func<bool> done, int ms = 3000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < ms)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			return done();
		}

		/// <summary>
		/// The manual start position puts the form at screen point (x, y). The 100 ms pump lets it
		/// show and paint before any click or pixel read. The white background is what the popup
		/// pixel checks compare against.
		/// </summary>
		static Form NewForm(int x, int y)
		{
			Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(x, y), Size = new Size(300, 200), BackColor = Color.White };
			form.Show();
			PumpUntil(() => false, 100);
			return form;
		}

		#region Animated resize

		/// <summary>
		/// Logs each start and end of an animation, so a test can check their order.
		/// </summary>
		static List<string> Watch(SizeManager manager)
		{
			List<string> log = new List<string>();
			manager.AnimationStarts += (s, e) => log.Add("starts");
			manager.AnimationEnds += (s, e) => log.Add("ends");
			return log;
		}

		[Fact]
		public void BeginResizeMovesGlyphThroughBoundsBetweenToTarget()
		{
			Glyph glyph = new Glyph { Bounds = new Rectangle(0, 0, 10, 10) };
			List<Rectangle> seen = new List<Rectangle>();
			glyph.BoundsChanged += (s, e) => seen.Add(glyph.Bounds);
			SizeManager manager = new SizeManager(200, 1f);
			List<string> log = Watch(manager);

			// The 200 ms animation has to pass through bounds strictly between start and target,
			// then end exactly on the target with one start and one end.
			manager.BeginResize(glyph, new Rectangle(100, 50, 110, 60));

			Assert.True(manager.AnimationInProgress);
			Assert.True(PumpUntil(() => !manager.AnimationInProgress));
			Assert.Equal(new Rectangle(100, 50, 110, 60), (Rectangle)glyph.Bounds);
			Assert.Contains(seen, b => b.X > 0 && b.X < 100 && b.Y > 0 && b.Y < 50 && b.Width > 10 && b.Width < 110);
			Assert.Equal(new[] { "starts", "ends" }, log);
		}

		[Fact]
		public void EvennessOneMovesInEqualStepsAndLowerEvennessSlowsDown()
		{
			// Collects X after each bounds change, starting from 0, and returns the differences of
			// neighbours. For example, X values 0, 50, 100 give steps 50, 50.
			Func<float, List<int>> steps = evenness =>
			{
				Glyph glyph = new Glyph { Bounds = new Rectangle(0, 0, 10, 10) };
				List<int> xs = new List<int> { 0 };
				glyph.BoundsChanged += (s, e) => xs.Add(glyph.Bounds.X);
				SizeManager manager = new SizeManager(400, evenness);
				manager.BeginResize(glyph, new Rectangle(1000, 0, 10, 10));
				PumpUntil(() => !manager.AnimationInProgress);
				return xs.Zip(xs.Skip(1), (a, b) => b - a).ToList();
			};

			// 400 ms at a frame every 20 ms: 20 frames of 50 pixels when even.
			List<int> even = steps(1f);
			Assert.Equal(new[] { 50, 50, 50 }, even.Take(3));
			// At evenness 0.1 the first step is larger than an even step and the steps shrink, so
			// the move starts fast and slows down.
			List<int> uneven = steps(0.1f);
			Assert.True(uneven[0] > 50 && uneven[0] > uneven[1] && uneven[1] > uneven[2], string.Join(",", uneven));
		}

		[Fact]
		public void NewResizeEndsRunningOneAtItsTargetAndTimeBelowMinimumSetsTargetAtOnce()
		{
			Glyph glyph = new Glyph { Bounds = new Rectangle(0, 0, 10, 10) };
			SizeManager manager = new SizeManager(1000, 1f);
			manager.BeginResize(glyph, new Rectangle(100, 0, 10, 10));
			// Attached after the first resize, so that resize's own start is not logged.
			List<string> log = Watch(manager);
			glyph.BoundsChanged += (s, e) => log.Add(glyph.Bounds.X.ToString());

			// The running 1000 ms animation first jumps to its target (X 100) and ends. The new
			// one, shorter than the minimum time, then starts, sets its target at once and ends in
			// the same call.
			manager.BeginResize(glyph, new Rectangle(0, 0, 20, 20), SizeManager.MinimumAnimationTime - 1);

			Assert.False(manager.AnimationInProgress);
			Assert.Equal(new[] { "100", "ends", "starts", "0", "ends" }, log);
			Assert.Equal(new Rectangle(0, 0, 20, 20), (Rectangle)glyph.Bounds);
		}

		[Fact]
		public void EvennessOutsideZeroToOneThrows()
		{
			SizeManager manager = new SizeManager();
			// The fourth argument is the evenness. Any value outside 0 to 1 throws, and no
			// animation is left running after the throw.
			Assert.Throws<ArgumentOutOfRangeException>(() => manager.BeginResize(new Glyph(), Rectangle.Empty, 100, 1.5f));
			Assert.Throws<ArgumentOutOfRangeException>(() => manager.BeginResize(new Glyph(), Rectangle.Empty, 100, -0.5f));
			Assert.False(manager.AnimationInProgress);
		}

		[Fact]
		public void GlyphCollapserCollapsesAndExpandsGlyphWithEvents()
		{
			using (Form form = new Form())
			{
				GlyphHostControl host = new GlyphHostControl { Bounds = new Rectangle(0, 0, 200, 100) };
				form.Controls.Add(host);
				Glyph glyph = new Glyph { Bounds = new Rectangle(10, 10, 100, 80) };
				host.Children.Add(glyph);
				GlyphCollapser collapser = new GlyphCollapser(glyph) { AnimationTime = 100, CollapsedBounds = new Rectangle(10, 10, 100, 20) };
				List<string> log = new List<string>();
				collapser.Collapsing += (s, e) => log.Add("collapsing");
				collapser.Collapsed += (s, e) => log.Add("collapsed");
				collapser.Expanding += (s, e) => log.Add("expanding");
				collapser.Expanded += (s, e) => log.Add("expanded");

				collapser.Collapse();
				Assert.True(PumpUntil(() => log.Contains("collapsed")));
				Assert.Equal(new Rectangle(10, 10, 100, 20), (Rectangle)glyph.Bounds);
				Assert.True(collapser.GlyphCollapsed);

				// New bounds of the state the glyph is in take it there, animated, in that state.
				collapser.AnimationEnabled = true;
				// While collapsed, new collapsed bounds raise collapsing and collapsed a second
				// time, which brings the log to four entries.
				collapser.CollapsedBounds = new Rectangle(10, 10, 100, 30);
				Assert.True(PumpUntil(() => log.Count == 4));
				Assert.Equal(new Rectangle(10, 10, 100, 30), (Rectangle)glyph.Bounds);
				Assert.True(collapser.GlyphCollapsed);

				collapser.Expand();
				Assert.True(PumpUntil(() => log.Contains("expanded")));
				Assert.Equal(new Rectangle(10, 10, 100, 80), (Rectangle)glyph.Bounds);
				collapser.ExpandedBounds = new Rectangle(10, 10, 100, 60);
				Assert.True(PumpUntil(() => log.Count == 8));
				Assert.Equal(new Rectangle(10, 10, 100, 60), (Rectangle)glyph.Bounds);
				Assert.False(collapser.GlyphCollapsed);
				Assert.Equal(new[] { "collapsing", "collapsed", "collapsing", "collapsed", "expanding", "expanded", "expanding", "expanded" }, log);
			}
		}

		[Fact]
		public void FormsControlCollapserCollapsesAndExpandsControlWithEvents()
		{
			using (Form form = new Form())
			{
				Panel panel = new Panel { Bounds = new Rectangle(5, 5, 120, 90) };
				form.Controls.Add(panel);
				FormsControlCollapser collapser = new FormsControlCollapser(panel) { AnimationTime = 100, CollapsedBounds = new Rectangle(5, 5, 120, 15) };
				List<string> log = new List<string>();
				// Each entry records the bounds at the moment the event is raised, so the expected
				// list proves the control has already reached its target when the event fires.
				collapser.Collapsed += (s, e) => log.Add("collapsed " + panel.Bounds);
				collapser.Expanded += (s, e) => log.Add("expanded " + panel.Bounds);

				collapser.Collapse();
				Assert.True(PumpUntil(() => log.Count == 1));
				// New bounds of the state the control is in take it there in that state.
				collapser.CollapsedBounds = new Rectangle(5, 5, 120, 30);
				Assert.True(PumpUntil(() => log.Count == 2));
				Assert.True(collapser.ControlCollapsed);
				collapser.Expand();
				Assert.True(PumpUntil(() => log.Count == 3));
				collapser.ExpandedBounds = new Rectangle(5, 5, 120, 60);
				Assert.True(PumpUntil(() => log.Count == 4));

				// The expanded bounds are never set before Expand, so the first expand returns to
				// the panel's starting bounds (5,5,120,90).
				Assert.Equal(new[] { "collapsed " + new Rectangle(5, 5, 120, 15), "collapsed " + new Rectangle(5, 5, 120, 30),
					"expanded " + new Rectangle(5, 5, 120, 90), "expanded " + new Rectangle(5, 5, 120, 60) }, log);
				Assert.False(collapser.ControlCollapsed);
			}
		}

		#endregion

		#region Popup

		/// <summary>
		/// Sequential layout mirrors Xlib's button event field by field. The pad array fills it out
		/// to the size of a whole XEvent, which XSendEvent reads in full.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct XButtonEvent
		{
			public int type;
			public IntPtr serial;
			public int send_event;
			public IntPtr display, window, root, subwindow, time;
			public int x, y, x_root, y_root;
			public uint state, button;
			public int same_screen;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public IntPtr[] pad;
		}

		[DllImport("libX11.so.6")]
		static extern IntPtr XOpenDisplay(string name);
		[DllImport("libX11.so.6")]
		static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11.so.6")]
		static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr eventMask, ref XButtonEvent e);

		// A left press and release sent to the control's X window (Mono's handles are X windows):
		// they come through the X server and Windows Forms' message loop like a real click.
		static void Click(System.Windows.Forms.Control control, int x, int y)
		{
			// Each click opens and closes its own display connection. x and y are relative to the
			// control's window; the root coordinates stay 0.
			IntPtr display = XOpenDisplay(null);
			XButtonEvent e = new XButtonEvent { type = 4, display = display, window = control.Handle, x = x, y = y, button = 1, same_screen = 1, pad = new IntPtr[12] };
			XSendEvent(display, control.Handle, false, (IntPtr)4, ref e);
			// The same event is sent again as the release.
			e.type = 5;
			XSendEvent(display, control.Handle, false, (IntPtr)8, ref e);
			XCloseDisplay(display);
			// Lets the press and release come through the message loop before the caller checks
			// their effect.
			PumpUntil(() => false, 200);
		}

		static int ScreenPixel(int x, int y)
		{
			// Copies one screen pixel into a 1x1 bitmap. The result reflects what is actually
			// shown on screen, shadow included.
			using (Bitmap bitmap = new Bitmap(1, 1))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.CopyFromScreen(x, y, 0, 0, new Size(1, 1));
				return bitmap.GetPixel(0, 0).ToArgb();
			}
		}

		[Fact]
		public void PopupShowsContentWithShadowDownRightAndClosesOnPressOutside()
		{
			using (Form parent = NewForm(0, 0))
			{
				TextBox box = new TextBox();
				parent.Controls.Add(box);
				box.Focus();
				Panel content = new Panel { Size = new Size(100, 60), BackColor = Color.Blue };
				PopupWindow popup = new PopupWindow(content);

				popup.Show(parent, new Point(50, 80), new Size(120, 20));
				PumpUntil(() => false, 300);

				// The width comes from the caller size (120) and the height from the content (60),
				// placed at the given point.
				Assert.Equal(new Rectangle(50, 80, 120, 60), popup.Bounds);
				// Showing the popup leaves focus in the text box.
				Assert.True(box.Focused);
				int white = Color.White.ToArgb();
				Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(100, 110));
				// The shadow shows below and right of the popup, not left of it or above it.
				Assert.NotEqual(white, ScreenPixel(110, 142));
				Assert.NotEqual(white, ScreenPixel(172, 110));
				Assert.Equal(white, ScreenPixel(52, 142));
				Assert.Equal(white, ScreenPixel(110, 78));

				// A press on the content is inside the popup and must not close it.
				Click(content, 50, 30);
				Assert.True(popup.Visible);
				Click(parent, 250, 150);
				Assert.True(PumpUntil(() => !popup.Visible));
				// Closing detaches the content from the popup.
				Assert.Null(content.Parent);

				// Shown again with no caller size, it keeps its width, shows its content and closes
				// on a press outside again.
				popup.Show(parent, new Point(60, 90));
				PumpUntil(() => false, 300);
				Assert.Equal(new Rectangle(60, 90, 120, 60), popup.Bounds);
				Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(110, 120));
				Click(parent, 250, 150);
				Assert.True(PumpUntil(() => !popup.Visible));
			}
		}

		[Fact]
		public void PopupNearBottomEdgeGoesAboveCallerAndIgnoresPressesBeforeShow()
		{
			using (Form parent = NewForm(0, 0))
			{
				Panel content = new Panel { Size = new Size(100, 60) };
				PopupWindow popup = new PopupWindow(content);
				// A press made before Show must not close the popup once it is shown.
				Click(parent, 250, 150);
				int bottom = Screen.PrimaryScreen.Bounds.Height;

				popup.Show(parent, new Point(400, bottom - 30), new Size(120, 20));
				PumpUntil(() => false, 100);

				// Placed below the point, the popup would run past the screen bottom. It goes
				// above the caller instead: bottom-30 minus the caller height 20 minus its own
				// height 60.
				Assert.Equal(new Rectangle(400, bottom - 30 - 20 - 60, 120, 60), popup.Bounds);
				Assert.Same(popup, content.Parent);
				// A second press at the same point comes as a double click.
				Click(parent, 250, 150);
				Assert.True(PumpUntil(() => !popup.Visible));
			}
		}

		#endregion

		#region Drag and drop

		/// <summary>
		/// Accepts only strings and turns each into its length.
		/// </summary>
		sealed class LengthConverter : ITypeConverter
		{
			public bool CanConvertFrom(object value) { return value is string; }
			public object ConvertFrom(object value) { return ((string)value).Length; }
		}

		[Fact]
		public void DataDraggedIntoHostReachesOnlyGlyphWithAllowDragDrop()
		{
			using (Form form = NewForm(100, 50))
			{
				GlyphHostControl host = new GlyphHostControl { Bounds = new Rectangle(0, 0, 200, 100) };
				form.Controls.Add(host);
				// top is added last and overlaps target between x 60 and 70, so it gets the events
				// there.
				Glyph target = new Glyph { Bounds = new Rectangle(20, 10, 50, 40), AllowDragDrop = true };
				Glyph deaf = new Glyph { Bounds = new Rectangle(100, 10, 50, 40) };
				host.Children.Add(target);
				host.Children.Add(deaf);
				Glyph top = new Glyph { Bounds = new Rectangle(60, 10, 40, 40), AllowDragDrop = true };
				host.Children.Add(top);
				List<string> log = new List<string>();
				foreach (Glyph glyph in new[] { target, deaf, top })
				{
					string name = glyph == target ? "target" : glyph == deaf ? "deaf" : "top";
					glyph.DragEnter += (s, e) => { log.Add(name + " enter " + e.Point.X + "," + e.Point.Y); e.Effect = DragDropEffects.Copy; };
					glyph.DragOver += (s, e) => log.Add(name + " over " + e.Point.X + "," + e.Point.Y);
					glyph.DragLeave += (s, e) => log.Add(name + " leave");
					glyph.DragDrop += (s, e) => log.Add(name + " drop " + e.Point.X + "," + e.Point.Y + " " + e.Data.GetData(typeof(string)) + " " + e.Data.GetSimpleData());
				}
				DataObject data = new DataObject(DataFormats.Text, "hello");
				Func<int, int, DragEventArgs> drag = (x, y) =>
				{
					// DragEventArgs carry screen coordinates. The form at (100,50) makes them
					// differ from client points.
					Point screen = host.PointToScreen(new Point(x, y));
					return new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
				};
				IDropTarget drop = host;

				// The drag comes in beside the glyphs; the effect the target chooses comes back on over.
				DragEventArgs enter = drag(180, 80);
				drop.OnDragEnter(enter);
				DragEventArgs over = drag(30, 20);
				drop.OnDragOver(over);
				drop.OnDragOver(drag(40, 30));
				// A mouse move while the drag runs is a drag-over at its own client point (the form sits
				// off the screen origin, so client and screen points differ).
				host.Glyph.Input.DispatchMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 45, 35, 0));
				// At (90,30) only top is hit. It gets enter and over at its own point 30,20 before
				// target gets its leave.
				drop.OnDragOver(drag(90, 30));
				drop.OnDragOver(drag(95, 30));
				drop.OnDragOver(drag(40, 30));
				drop.OnDragDrop(drag(40, 30));
				// deaf lacks AllowDragDrop, so the enter, over and drop over it log nothing.
				drop.OnDragEnter(drag(120, 20));
				drop.OnDragOver(drag(130, 30));
				drop.OnDragDrop(drag(130, 30));
				// A drag that only crosses empty space and leaves the host gives no glyph a leave.
				drop.OnDragEnter(drag(180, 80));
				drop.OnDragLeave(EventArgs.Empty);

				Assert.Equal(DragDropEffects.None, enter.Effect);
				Assert.Equal(DragDropEffects.Copy, over.Effect);
				// Enter and leave come once per transition, and a drop ends the hover: no leave later.
				Assert.Equal(new[] { "target enter 10,10", "target over 10,10", "target over 20,20", "target over 25,25",
					"top enter 30,20", "top over 30,20", "target leave", "top over 35,20",
					"top leave", "target enter 20,20", "target over 20,20", "target drop 20,20 hello hello" }, log);

				// A drop handler that throws ends the drag all the same; the error comes out on the
				// next mouse move.
				target.DragDrop += (s, e) => { throw new InvalidOperationException(); };
				drop.OnDragEnter(drag(30, 20));
				Assert.Throws<InvalidOperationException>(() => drop.OnDragDrop(drag(30, 20)));
				// The throwing drop still ends the drag.
				Assert.False(host.Glyph.Input.DragDropInProcess);
				Assert.Throws<GuiException>(() => host.Glyph.Input.DispatchMouseMove(new MouseEventArgs(MouseButtons.None, 0, 30, 20, 0)));
			}
		}

		[Fact]
		public void DragDropDataGivesObjectItselfOrConverterResultOrThrows()
		{
			TypeConverterCollection converters = new TypeConverterCollection();
			converters.RegisterConverter(new LengthConverter(), typeof(int));
			string text = "abc";
			DragDropData data = new DragDropData(text);

			Assert.Same(text, data.GetData(typeof(string), converters));
			// The converter registered for int turns "abc" into 3.
			Assert.Equal(3, data.GetData(typeof(int), converters));
			// No converter for DateTime, so the call throws.
			Assert.Throws<ArgumentException>(() => data.GetData(typeof(DateTime), converters));
			// The int converter refuses a double, so this throws as well.
			Assert.Throws<ArgumentException>(() => new DragDropData(1.5).GetData(typeof(int), converters));
		}

		#endregion
	}
}
