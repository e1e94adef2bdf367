using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

using Button = Special.Gui.Button;
using Rectangle = System.Drawing.Rectangle;

namespace Special.Gui.Tests
{
	/// <summary>
	/// Ambient properties, transformations, button, tool box: through a
	/// GlyphHostControl on a Form, driven by its Input and painted into a bitmap.
	/// </summary>
	public class ControlsTests : IDisposable
	{
		private readonly Form form = new Form();
		private readonly GlyphHostControl host = new GlyphHostControl();

		public ControlsTests()
		{
			form.ClientSize = new Size(300, 300);
			host.Dock = DockStyle.Fill;
			form.Controls.Add(host);
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		private Bitmap PaintHost(Rectangle? clip = null)
		{
			Bitmap bitmap = new Bitmap(host.Width, host.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				// As in a Windows Forms paint, the graphics is clipped to the clip rectangle.
				if (clip.HasValue) graphics.SetClip(clip.Value);
				host.Glyph.Input.DispatchPaint(new RenderingPaintEventArgs(graphics, clip ?? new Rectangle(Point.Empty, bitmap.Size)));
			}
			return bitmap;
		}

		private static MouseEventArgs Mouse(MouseButtons button, int x, int y)
		{
			return new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, x, y, 0);
		}

		/// <summary>Moves to the point, presses and releases the left button and clicks.</summary>
		private void ClickAt(int x, int y)
		{
			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, x, y));
			host.Glyph.Input.DispatchMouseDown(Mouse(MouseButtons.Left, x, y));
			host.Glyph.Input.DispatchMouseUp(Mouse(MouseButtons.Left, x, y));
			host.Glyph.Input.DispatchClick(new MouseEventArgs(MouseButtons.None, 1, x, y, 0));
		}

		private static bool IsNear(Color actual, Color expected)
		{
			return Math.Abs(actual.R - expected.R) < 40 && Math.Abs(actual.G - expected.G) < 40 && Math.Abs(actual.B - expected.B) < 40;
		}

		private static int CountPixels(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
		{
			int count = 0;
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (match(bitmap.GetPixel(x, y))) count++;
			return count;
		}

		private static PanelGlyph RedBox(Rectangle bounds)
		{
			PanelGlyph box = new PanelGlyph();
			box.BackColor = Color.Red;
			box.BorderWidth = 0;
			box.Bounds = bounds;
			return box;
		}

		#region Ambient properties

		private class RecordingPainter : IButtonPainter
		{
			public Button Painted;
			public bool RepaintOnHover { get { return false; } }
			public bool RepaintOnMouseClicks { get { return false; } }
			public void PaintButton(Button button, bool leftButtonDown, RenderingPaintEventArgs e) { Painted = button; }
		}

		private class RecordingTheme : Theme
		{
			public readonly RecordingPainter Painter = new RecordingPainter();
			public override IButtonPainter ButtonPainter { get { return Painter; } }
		}

		[Fact]
		public void AmbientPropertiesAreInheritedUntilAGlyphSetsItsOwn()
		{
			Glyph parent = new Glyph(), child = new Glyph();
			Button grandchild = new Button("x");
			parent.Bounds = child.Bounds = new Rectangle(0, 0, 200, 200);
			grandchild.Location = new Special.Drawing.Point(10, 10);
			host.Children.Add(parent);
			parent.Children.Add(child);
			child.Children.Add(grandchild);

			Font font = new Font(FontFamily.GenericSansSerif, 14);
			parent.Font = font;
			parent.ForeColor = Color.Yellow;
			parent.BackColor = Color.Red;
			parent.Cursor = Cursors.Hand;
			Assert.Same(font, grandchild.Font);
			Assert.Equal(Color.Yellow, grandchild.ForeColor);
			Assert.Equal(Color.Red.ToArgb(), PaintHost().GetPixel(14, 14).ToArgb());
			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, 14, 14));
			Assert.Equal(Cursors.Hand, host.Cursor);

			child.BackColor = Color.Blue;
			Assert.Equal(Color.Blue.ToArgb(), PaintHost().GetPixel(14, 14).ToArgb());
			Assert.Equal(Color.Red, parent.BackColor);

			RecordingTheme theme = new RecordingTheme();
			Assert.Same(Glyph.DefaultTheme, grandchild.Theme);
			parent.Theme = theme;
			PaintHost();
			Assert.Same(grandchild, theme.Painter.Painted);
		}

		#endregion

		#region Transformations

		[Fact]
		public void RotatedChildOfBlackboardPanelIsHitWhereItIsDrawn()
		{
			BlackboardPanel board = new BlackboardPanel();
			board.Bounds = new Rectangle(0, 0, 200, 200);
			board.BackColor = Color.White;
			host.Children.Add(board);
			// A bar running right from the centre (100,100), turned by 90 degrees: it is drawn
			// running up from the centre.
			PanelGlyph bar = RedBox(new Rectangle(100, 95, 60, 10));
			bar.RotationCenter = new Point(100, 100);
			bar.RotationAngle = 90;
			board.Children.Add(bar);
			int downs = 0;
			bar.MouseDown += delegate { downs++; };

			Bitmap bitmap = PaintHost();
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, 60).ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(140, 100).ToArgb());

			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, 140, 100));
			host.Glyph.Input.DispatchMouseDown(Mouse(MouseButtons.Left, 140, 100));
			host.Glyph.Input.DispatchMouseUp(Mouse(MouseButtons.Left, 140, 100));
			Assert.Equal(0, downs);
			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, 100, 60));
			host.Glyph.Input.DispatchMouseDown(Mouse(MouseButtons.Left, 100, 60));
			Assert.Equal(1, downs);
			// A resize of the board leaves the rotated bar, anchored top left, where it is.
			board.Width = 220;
			Assert.Equal(new Rectangle(100, 95, 60, 10), (Rectangle)bar.Bounds);
			// A move of the rotated bar leaves its right-anchored child where it is in the bar.
			PanelGlyph tip = RedBox(new Rectangle(50, 0, 10, 10));
			tip.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bar.Children.Add(tip);
			bar.Left = 101;
			Assert.Equal(new Rectangle(50, 0, 10, 10), (Rectangle)tip.Bounds);
		}

		[Fact]
		public void TransformationPanelMatrixZoomsAndShiftsPaintingMouseAndPoints()
		{
			TransformationPanel panel = new TransformationPanel();
			panel.Bounds = new Rectangle(0, 0, 300, 300);
			host.Children.Add(panel);
			PanelGlyph box = RedBox(new Rectangle(10, 10, 20, 20));
			panel.Children.Add(box);
			int downs = 0;
			box.MouseDown += delegate { downs++; };
			// Zoom 2, then shift by (10,20): the box shows at (30,40) sized 40x40.
			panel.Matrix = new Matrix(2, 0, 0, 2, 10, 20);
			// A sibling painted after the panel stays in place once the transform is put back.
			host.Children.Add(RedBox(new Rectangle(250, 250, 20, 20)));

			Bitmap bitmap = PaintHost();
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(65, 75).ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(15, 15).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(255, 255).ToArgb());
			// A clip in visible coordinates that misses the box's internal bounds still paints it.
			Assert.Equal(Color.Red.ToArgb(), PaintHost(new Rectangle(60, 70, 10, 10)).GetPixel(65, 75).ToArgb());
			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, 65, 75));
			host.Glyph.Input.DispatchMouseDown(Mouse(MouseButtons.Left, 65, 75));
			Assert.Equal(1, downs);

			Assert.Equal(new Point(10, 10), panel.FromVisiblePoint(new Point(30, 40)));
			Assert.Equal(new Point(30, 40), panel.ToVisiblePoint(new Point(10, 10)));
			Assert.Equal(new Rectangle(30, 40, 40, 40), panel.ToVisibleRect(new Rectangle(10, 10, 20, 20)));
			Assert.Equal(new Rectangle(10, 10, 20, 20), panel.FromVisibleRect(new Rectangle(30, 40, 40, 40)));
			Assert.Equal(new Special.Drawing.Point(17, 17), box.GetPoint(host.Glyph, new Special.Drawing.Point(65, 75)));
			Assert.Equal(host.PointToScreen(new Point(30, 40)), box.PointToScreen(Point.Empty));
			Assert.Equal(new Point(17, 17), box.PointToClient(host.PointToScreen(new Point(65, 75))));
			Assert.Equal(new Special.Drawing.Point(17, 17), box.GetPoint(null, host.PointToScreen(new Point(65, 75))));

			Rectangle invalidated = Rectangle.Empty;
			host.Invalidated += delegate(object sender, InvalidateEventArgs e) { invalidated = e.InvalidRect; };
			box.Invalidate();
			Assert.Equal(new Rectangle(30, 40, 40, 40), invalidated);
			// A resize of the panel leaves the box, anchored top left, where it is.
			panel.Width = 320;
			Assert.Equal(new Rectangle(10, 10, 20, 20), (Rectangle)box.Bounds);

			// A zoomed panel off the host's origin paints its child where the matrix puts it:
			// (10,10) sized 20x20 shows at (230,140) sized 40x40.
			TransformationPanel shifted = new TransformationPanel();
			shifted.Bounds = new Rectangle(200, 100, 100, 100);
			shifted.Matrix = new Matrix(2, 0, 0, 2, 10, 20);
			shifted.Children.Add(RedBox(new Rectangle(10, 10, 20, 20)));
			host.Children.Add(shifted);
			Assert.Equal(Color.Red.ToArgb(), PaintHost().GetPixel(265, 175).ToArgb());
		}

		#endregion

		#region Button

		[Fact]
		public void ButtonIsPaintedByTheThemePressedWhileTheLeftButtonIsDownAndRaisesClick()
		{
			Button button = new Button("OK");
			button.Bounds = new Rectangle(10, 10, 100, 30);
			button.ForeColor = Color.Blue;
			button.TextAlign = ContentAlignment.MiddleLeft;
			host.Children.Add(button);
			int clicks = 0;
			button.Click += delegate { clicks++; };
			Func<Color, bool> isText = c => c.B > 150 && c.R < 120 && c.G < 120;
			Rectangle leftHalf = new Rectangle(12, 12, 48, 26), rightHalf = new Rectangle(60, 12, 48, 26);

			Bitmap released = PaintHost();
			// Raised: the top edge is lighter than the face, the bottom edge darker.
			float face = released.GetPixel(60, 15).GetBrightness();
			Assert.True(released.GetPixel(60, 10).GetBrightness() > face);
			Assert.True(released.GetPixel(60, 39).GetBrightness() < face);
			Assert.True(CountPixels(released, leftHalf, isText) > 0);
			Assert.Equal(0, CountPixels(released, rightHalf, isText));

			host.Glyph.Input.DispatchMouseMove(Mouse(MouseButtons.None, 60, 25));
			host.Glyph.Input.DispatchMouseDown(Mouse(MouseButtons.Left, 60, 25));
			Bitmap pressed = PaintHost();
			Assert.True(pressed.GetPixel(60, 10).GetBrightness() < face);
			Assert.True(pressed.GetPixel(60, 39).GetBrightness() > face);

			host.Glyph.Input.DispatchMouseUp(Mouse(MouseButtons.Left, 60, 25));
			host.Glyph.Input.DispatchClick(new MouseEventArgs(MouseButtons.None, 1, 60, 25, 0));
			Assert.Equal(released.GetPixel(60, 10), PaintHost().GetPixel(60, 10));
			Assert.Equal(1, clicks);
		}

		#endregion

		#region Tool box

		private class Group : ToolBoxGroup
		{
			public Group(string title) : base(title) { }
			public ToolBoxGroupGlyph Glyph { get { return GroupGlyph; } }
		}

		private class Item : ToolBoxItem
		{
			public ToolBoxItemGlyph Glyph { get { return ItemGlyph; } }
		}

		[Fact]
		public void ToolBoxStacksGroupsSelectsClickedHeaderAndClickedItem()
		{
			ToolBox toolBox = new ToolBox();
			toolBox.Bounds = new Rectangle(0, 0, 150, 200);
			host.Children.Add(toolBox);
			Group first = new Group("First"), second = new Group("Second");
			Item item1 = new Item(), item2 = new Item();
			first.Items.Add(item1);
			first.Items.Add(item2);
			second.Items.Add(new Item());
			toolBox.Groups.Add(first);
			toolBox.Groups.Add(second);

			// Headers stacked, each with its white title on the steel blue face.
			Assert.Equal(new Rectangle(0, 0, 150, 22), (Rectangle)first.Glyph.Bounds);
			Assert.Equal(new Rectangle(0, 22, 150, 22), (Rectangle)second.Glyph.Bounds);
			Assert.Same(second, toolBox.Groups["Second"]);
			Bitmap bitmap = PaintHost();
			Assert.True(IsNear(bitmap.GetPixel(140, 11), Color.SteelBlue));
			Assert.True(CountPixels(bitmap, new Rectangle(10, 0, 100, 22), c => IsNear(c, Color.White)) > 0);
			Assert.True(CountPixels(bitmap, new Rectangle(10, 22, 100, 22), c => IsNear(c, Color.White)) > 0);

			ClickAt(50, 33);
			Assert.Same(second, toolBox.SelectedGroup);
			Assert.Equal(new Rectangle(0, 22, 150, 178), (Rectangle)second.Glyph.Bounds);
			ClickAt(50, 11);
			Assert.Same(first, toolBox.SelectedGroup);
			Assert.Equal(new Rectangle(0, 0, 150, 178), (Rectangle)first.Glyph.Bounds);
			Assert.Equal(new Rectangle(0, 178, 150, 22), (Rectangle)second.Glyph.Bounds);

			// Items are listed under the header of their group, 25 pixels each.
			Assert.Same(first, item2.ToolBoxGroup);
			Assert.Equal(new Point(0, 47), (Point)host.Glyph.GetPoint(item2.Glyph, Special.Drawing.Point.Zero));
			ClickAt(50, 30);
			Assert.True(item1.Glyph.Selected);
			ClickAt(50, 55);
			Assert.True(item2.Glyph.Selected);
			Assert.False(item1.Glyph.Selected);

			// Each row shows its text; only the selected row is filled in the highlight colour.
			bitmap = PaintHost();
			Rectangle row1 = new Rectangle(0, 22, 150, 25);
			Assert.True(CountPixels(bitmap, row1, c => IsNear(c, Color.Black)) > 0);
			Assert.Equal(0, CountPixels(bitmap, row1, c => IsNear(c, SystemColors.Highlight)));
			Assert.True(IsNear(bitmap.GetPixel(140, 60), SystemColors.Highlight));

			// An image given to a group in the tool box sizes its header to the image, shown left
			// of the title, and the groups are stacked again.
			Bitmap red = new Bitmap(32, 32);
			using (Graphics graphics = Graphics.FromImage(red)) graphics.Clear(Color.Red);
			Group third = new Group("Third");
			toolBox.Groups.Add(third);
			third.Image = new Special.Drawing.Image(red);
			Assert.Equal(new Rectangle(0, 164, 150, 36), (Rectangle)third.Glyph.Bounds);
			Assert.Equal(Color.Red.ToArgb(), PaintHost().GetPixel(30, 190).ToArgb());
		}

		#endregion
	}
}
