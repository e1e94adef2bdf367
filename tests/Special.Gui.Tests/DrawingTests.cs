/*
 * Tests the drawing layer by painting into bitmaps cleared to white and reading pixels back, so
 * any non-white pixel was drawn by the code under test. Draw wraps a bitmap's Graphics in a
 * RenderingSurface for surface-level checks. Paint sends a paint event through a host's glyph
 * input to exercise glyph rendering. Host puts one glyph into a 160x80 GlyphHostControl on a form.
 * The tests cover fills, brushes and text on the surface, native pen and brush sharing,
 * per-character measurement, provider lookup, and the layout, fitting and hit testing of the
 * image, panel and text glyphs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Special.Drawing;
using Special.Drawing.GdiPlus;
using Special.Gui;
using Xunit;
using Brush = Special.Drawing.Brush;
using HatchBrush = Special.Drawing.HatchBrush;
using LinearGradientBrush = Special.Drawing.LinearGradientBrush;
using Pen = Special.Drawing.Pen;
using Point = Special.Drawing.Point;
using Rectangle = Special.Drawing.Rectangle;

namespace Special.Gui.Tests
{
	/// <summary>
	/// Drawing layer and the glyphs that paint through it: image, panel, text.
	/// </summary>
	public class DrawingTests
	{
		/// <summary>
		/// Kept as a packed ARGB int because a Color read from GetPixel never equals the named
		/// Color.White: Color equality also compares the name.
		/// </summary>
		static readonly int White = Color.White.ToArgb();
		/// <summary>
		/// One shared instance, because the ToFitGliph tests use Assert.Same to check whether the
		/// glyph kept exactly this font.
		/// </summary>
		static readonly Font TestFont = new Font(FontFamily.GenericSansSerif, 12f);

		/// <summary>
		/// The bitmap is returned undisposed, so each caller must dispose it. The Graphics is
		/// disposed before returning, which ends all drawing on the bitmap first.
		/// </summary>
		static Bitmap Draw(int width, int height, Action<RenderingSurface> draw)
		{
			Bitmap bmp = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				// The rendering system picks the surface provider from the source's type; a source
				// with no provider throws (see CreateSurfaceRejectsSourceWithoutProvider).
				draw(RenderingSystem.CreateSurface(g));
			}
			return bmp;
		}

		/// <summary>Paints the host's glyph tree as its OnPaint does, into a white bitmap.</summary>
		static Bitmap Paint(GlyphHostControl host)
		{
			Bitmap bmp = new Bitmap(host.Width, host.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				// The paint rectangle covers the whole host, so every glyph is asked to paint.
				host.Glyph.Input.DispatchPaint(new RenderingPaintEventArgs(g, new System.Drawing.Rectangle(0, 0, host.Width, host.Height)));
			}
			return bmp;
		}

		/// <summary>
		/// The glyph is added after the host joins the form, so the glyph is hosted once this
		/// returns.
		/// </summary>
		static GlyphHostControl Host(Form form, Glyph glyph)
		{
			GlyphHostControl host = new GlyphHostControl();
			host.Size = new Size(160, 80);
			form.Controls.Add(host);
			host.Children.Add(glyph);
			return host;
		}

		static int Pixel(Bitmap bmp, int x, int y) { return bmp.GetPixel(x, y).ToArgb(); }

		#region Surface, brushes and providers

		[Fact]
		public void SurfaceFillsRectanglesRoundedFramesAndHatches()
		{
			LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(0, 70, 100, 10), 3);
			gradient.Colors[0] = Color.Red;
			gradient.Colors[1] = Color.Blue;
			// Offset 1 puts the second stop, blue, at the far end. The gradient therefore runs red
			// at x 0 to blue at x 99 once the green third stop is dropped.
			gradient.Offsets[1] = 1;
			gradient.Colors[2] = Color.Green;
			// Fewer colors keep the leading ones and drop the tail.
			gradient.ColorsCount = 2;
			using (Bitmap bmp = Draw(100, 80, s =>
			{
				s.FillRectangle(new Brush(Color.Red), 0, 0, 19, 19);
				s.FillRectangle(new Brush(Color.Blue), new FilletRectangle(new Rectangle(30, 0, 40, 40), 15, Corners.LeftTop));
				s.FillRectangle(new HatchBrush(Color.Green, HatchStyle.Cross), 80, 0, 19, 19);
				s.FillRectangle(new HatchBrush(Color.Red, HatchStyle.Horizontal), 0, 40, 19, 19);
				s.DrawString("Hi", TestFont, new Brush(Color.Black), 30, 45);
				s.FillRectangle(gradient, 0, 70, 99, 9);
			}))
			{
				// The horizontal hatch must leave white gaps: at least one of four stacked pixels
				// in one column is unpainted.
				Assert.Contains(White, new[] { Pixel(bmp, 5, 45), Pixel(bmp, 5, 46), Pixel(bmp, 5, 47), Pixel(bmp, 5, 48) });
				Assert.True(bmp.GetPixel(1, 75).R > 200 && bmp.GetPixel(1, 75).B < 50);
				Assert.True(bmp.GetPixel(98, 75).B > 200 && bmp.GetPixel(98, 75).R < 50);
				// Black text has a green channel under 128. The scan stays between the blue shape,
				// which ends at y 39, and the gradient, which starts at y 70.
				int text = 0;
				for (int x = 30; x < 100; x++)
					for (int y = 45; y < 70; y++)
						if (bmp.GetPixel(x, y).G < 128) text++;
				Assert.True(text > 10);
				// Pixel (19,19) is red, so the surface fills through the far edge: width 19 from x
				// 0 covers columns 0 to 19.
				Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, 19, 19));
				// Only the left-top corner is rounded with radius 15, so (31,1) lies outside the
				// curve and stays white. The square right-top and left-bottom corners are blue.
				Assert.Equal(White, Pixel(bmp, 31, 1));
				Assert.Equal(Color.Blue.ToArgb(), Pixel(bmp, 69, 1));
				Assert.Equal(Color.Blue.ToArgb(), Pixel(bmp, 31, 39));
				// The cross hatch must paint some pixels of the 16x16 interior, but not all of
				// them.
				int green = 0;
				for (int x = 82; x < 98; x++)
					for (int y = 2; y < 18; y++)
						if (Pixel(bmp, x, y) != White) green++;
				Assert.InRange(green, 1, 16 * 16 - 1);
			}
		}

		[Fact]
		public void EqualPensAndBrushesShareOneNativeObject()
		{
			// A pen built from a color and one built from a solid brush of that color, both width
			// 2, map to the same cached native pen. A different width or a hatch brush gives a
			// separate native object.
			Assert.Same(GdiPlusRenderingSystem.GetPen(new Pen(Color.Red, 2)), GdiPlusRenderingSystem.GetPen(new Pen(new Brush(Color.Red), 2)));
			Assert.NotSame(GdiPlusRenderingSystem.GetPen(new Pen(Color.Red, 2)), GdiPlusRenderingSystem.GetPen(new Pen(Color.Red, 3)));
			Assert.NotSame(GdiPlusRenderingSystem.GetBrush(new Brush(Color.Red)), GdiPlusRenderingSystem.GetBrush(new HatchBrush(Color.Red)));
		}

		[Fact]
		public void MeasureCharactersGivesOneBoundPerCharacterAcrossBlocks()
		{
			// 40 characters, more than the 32 character ranges GDI+ measures in one call, so the
			// bounds of every block must join up.
			string text = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMN";
			Rectangle[] bounds = null;
			// Measuring needs no drawing area, so a 1x1 bitmap is enough and is disposed at once.
			Draw(1, 1, s => bounds = s.MeasureCharacters(text, TestFont, new Rectangle(0, 0, 2000, 100), null)).Dispose();

			Assert.Equal(text.Length, bounds.Length);
			for (int i = 1; i < bounds.Length; i++)
			{
				Assert.True(bounds[i].Width > 0);
				// Each character starts at least one pixel right of the previous start and at most
				// one pixel past the previous end. The characters must therefore run left to right
				// without gaps.
				Assert.InRange(bounds[i].Left, bounds[i - 1].Left + 1, bounds[i - 1].Right + 1);
			}
		}

		[Fact]
		public void CreateSurfaceRejectsSourceWithoutProvider()
		{
			// A string source has no registered provider.
			Assert.Throws<NotSupportedException>(() => RenderingSystem.CreateSurface("not a surface"));
		}

		[Fact]
		public void ProviderOfBaseTypeServesDerivedUntilRemovedThenParentAnswers()
		{
			IRenderingSurfaceProvider provider = new GdiPlusSurfaceProvider();
			SurfaceProviderService own = new SurfaceProviderService();
			// This service is created with the global providers as its parent; own has no parent.
			SurfaceProviderService child = new SurfaceProviderService(RenderingSystem.Providers);
			own.RegisterProvider(provider, typeof(System.Windows.Forms.Control));
			child.RegisterProvider(provider, typeof(System.Windows.Forms.Control));
			using (Form form = new Form())
			{
				// A provider registered for Control answers for a Form, looked up either by
				// instance or by type.
				Assert.Same(provider, own[form]);
				Assert.Same(provider, child[typeof(Form)]);

				own.RemoveProvider(provider);
				child.RemoveProvider(provider);

				// With no parent, own finds nothing after removal. child instead falls back to
				// whatever the global service returns for Control.
				Assert.Null(own[form]);
				Assert.Same(RenderingSystem.Providers[typeof(System.Windows.Forms.Control)], child[form]);
			}
		}

		#endregion

		#region Image, panel

		/// <summary>
		/// The image is 10x10 and the glyph sits at (10,10), 40x40. Unstretched and ToFitImage draw
		/// at the origin, so red covers x 10..14. Stretched scales by 4, so red covers x 10..29 and
		/// magenta x 30..49. CenterImage offsets by (40-10)/2 = 15, so red covers x 25..29 and y
		/// 25..34.
		/// </summary>
		[Theory]
		[InlineData(ImageSizeMode.Unstretched, 12, 15, 17, 15)]
		[InlineData(ImageSizeMode.ToFitImage, 12, 15, 17, 15)]
		[InlineData(ImageSizeMode.Stretched, 25, 40, 42, 40)]
		[InlineData(ImageSizeMode.CenterImage, 27, 30, 32, 30)]
		public void ImageGlyphShowsImageInItsSizeMode(ImageSizeMode mode, int redX, int redY, int clearX, int clearY)
		{
			// 10x10: left half red, right half magenta, which the image draws transparent.
			using (Form form = new Form())
			using (Bitmap native = new Bitmap(10, 10))
			{
				using (Graphics g = Graphics.FromImage(native))
				{
					g.Clear(Color.Magenta);
					g.FillRectangle(Brushes.Red, 0, 0, 5, 10);
				}
				ImageGlyph glyph = new ImageGlyph();
				glyph.Bounds = new Rectangle(10, 10, 40, 40);
				glyph.Image = new Special.Drawing.Image(native, Color.Magenta);
				glyph.SizeMode = mode;
				using (Bitmap bmp = Paint(Host(form, glyph)))
				{
					// Only ToFitImage resizes the glyph to the image; the other modes keep 40x40.
					Assert.Equal(mode == ImageSizeMode.ToFitImage ? new Size(10, 10) : new Size(40, 40), glyph.Size);
					Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, redX, redY));
					Assert.Equal(White, Pixel(bmp, clearX, clearY));
				}
			}
		}

		/// <summary>
		/// The panel spans (10,10) to (69,49) with radius 12 at the right-top and left-bottom
		/// corners. Those two corner pixels fall outside the curve and stay white. The square
		/// corners show the red fill when the border width is zero and the black border otherwise.
		/// </summary>
		[Theory]
		[InlineData(0f, "Red")]
		[InlineData(3f, "Black")]
		public void PanelGlyphRoundsChosenCornersAndDrawsBorderUnlessZero(float borderWidth, string edgeColor)
		{
			using (Form form = new Form())
			{
				PanelGlyph panel = new PanelGlyph();
				panel.BackColor = Color.Red;
				panel.Fillet = 12;
				panel.Corners = Corners.RightTop | Corners.LeftBottom;
				panel.BorderWidth = borderWidth;
				panel.Bounds = new Rectangle(10, 10, 60, 40);
				GlyphHostControl host = Host(form, panel);
				using (Bitmap bmp = Paint(host))
				{
					int edge = Color.FromName(edgeColor).ToArgb();
					Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, 40, 30));
					Assert.Equal(edge, Pixel(bmp, 10, 10));
					Assert.Equal(edge, Pixel(bmp, 10, 30));
					Assert.Equal(edge, Pixel(bmp, 69, 49));
					Assert.Equal(White, Pixel(bmp, 69, 10));
					Assert.Equal(White, Pixel(bmp, 10, 49));
				}
				// Invalidated is raised only once the host has a window handle, so the form must
				// be shown first.
				form.Show();
				bool repainted = false;
				host.Invalidated += delegate { repainted = true; };
				panel.Corners = Corners.LeftTop;
				Assert.True(repainted);
			}
		}

		#endregion

		#region Text

		static TextGlyph Label(string text)
		{
			TextGlyph glyph = new TextGlyph();
			glyph.Font = TestFont;
			glyph.ForeColor = Color.Black;
			glyph.Text = text;
			return glyph;
		}

		[Fact]
		public void TextGlyphDrawsItsTextWhereAligned()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("Hi");
				glyph.TextAlign = ContentAlignment.MiddleCenter;
				glyph.Bounds = new Rectangle(0, 0, 150, 75);
				using (Bitmap bmp = Paint(Host(form, glyph)))
				{
					// Centroid of the dark pixels: integer division by 50 and 25 yields 1 only
					// inside the middle third of the 150x75 glyph (x 50..99, y 25..49).
					long sumX = 0, sumY = 0, count = 0;
					for (int x = 0; x < 150; x++)
						for (int y = 0; y < 75; y++)
							if (bmp.GetPixel(x, y).R < 128) { sumX += x; sumY += y; count++; }
					Assert.True(count > 10);
					Assert.Equal(1, (int)(sumX / count / 50));
					Assert.Equal(1, (int)(sumY / count / 25));
				}
			}
		}

		[Fact]
		public void ToFitFontSizesGlyphToItsText()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("Hello, wide world");
				// Single line, so the text is measured with no wrap width (0) below.
				glyph.Multiline = false;
				Host(form, glyph);
				// The size mode is set after hosting, so a surface exists to measure the text
				// with.
				glyph.SizeMode = TextSizeMode.ToFitFont;

				using (RenderingSurface s = glyph.CreateSurface())
				{
					SizeF text = s.MeasureString(glyph.Text, TestFont, 0, null);
					// The fitted size is the measured size truncated plus one: for example 103.6 x
					// 18.2 gives 104 x 19.
					Assert.Equal(new Size((int)text.Width + 1, (int)text.Height + 1), glyph.Size);
					// A new text is fitted again.
					glyph.Text = "Hi";
					text = s.MeasureString(glyph.Text, TestFont, 0, null);
					Assert.Equal(new Size((int)text.Width + 1, (int)text.Height + 1), glyph.Size);
				}
			}
		}

		[Fact]
		public void ToFitGliphFitsLargestFontToGlyphAndKeepsItForEmptyText()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("");
				glyph.Bounds = new Rectangle(0, 0, 100, 60);
				Host(form, glyph);
				glyph.SizeMode = TextSizeMode.ToFitGliph;
				// Empty text fits any font, so the font is kept.
				Assert.Same(TestFont, glyph.Font);

				glyph.Text = "Hi";
				glyph.Size = new Size(120, 60);

				using (RenderingSurface s = glyph.CreateSurface())
				using (Font larger = new Font(glyph.Font.FontFamily, glyph.Font.Size + 1, glyph.Font.Style))
				{
					// The chosen font must fit within the size less one pixel (119x59), while a
					// font one point larger must not.
					SizeF fitted = s.MeasureString("Hi", glyph.Font, 0, null);
					SizeF over = s.MeasureString("Hi", larger, 0, null);
					Assert.True(glyph.Font.Size > TestFont.Size);
					Assert.True(fitted.Width <= 119 && fitted.Height <= 59);
					Assert.True(over.Width > 119 || over.Height > 59);
				}
			}
		}

		[Fact]
		public void ToFitGliphLabelSetUpBeforeHostingFitsOnceAddedAndLeavesWithoutThrow()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("Hi");
				glyph.Bounds = new Rectangle(0, 0, 120, 60);
				// Without input there is nothing to measure with, so the font is kept.
				glyph.SizeMode = TextSizeMode.ToFitGliph;
				Assert.Same(TestFont, glyph.Font);

				GlyphHostControl host = Host(form, glyph);
				Font fitted = glyph.Font;
				Assert.True(fitted.Size > TestFont.Size);

				// Once removed, the glyph cannot measure again, so changing the text keeps the
				// fitted font and must not throw.
				host.Children.Remove(glyph);
				glyph.Text = "Hello";
				Assert.Same(fitted, glyph.Font);
			}
		}

		[Fact]
		public void HitTestByPointGivesCharacterAndHalf()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("AB");
				glyph.TextAlign = ContentAlignment.MiddleLeft;
				glyph.Bounds = new Rectangle(0, 0, 150, 40);
				Host(form, glyph);
				Rectangle a = glyph.HitTest(0).CharBounds;
				// A y in the middle row of 'A', which also crosses 'B'.
				int middle = a.Top + a.Height / 2;

				HitTestResult left = glyph.HitTest(new Point(a.Left + 1, middle));
				HitTestResult right = glyph.HitTest(new Point(a.Right - 1, middle));
				// x 140 is past both characters and maps to the last one, on its right.
				HitTestResult beside = glyph.HitTest(new Point(140, middle));

				Assert.Equal(0, left.CharIndex);
				Assert.Equal(RelativeHitPosition.AtLeft, left.HitPosition);
				Assert.Equal(0, right.CharIndex);
				Assert.Equal(RelativeHitPosition.AtRight, right.HitPosition);
				Assert.Equal(1, beside.CharIndex);
				Assert.Equal(RelativeHitPosition.AtRight, beside.HitPosition);
			}
		}

		[Fact]
		public void HitTestByIndexGivesLastCharacterAndPlaceAfterIt()
		{
			using (Form form = new Form())
			{
				TextGlyph glyph = Label("AB");
				glyph.Bounds = new Rectangle(0, 0, 150, 40);
				Host(form, glyph);

				Rectangle a = glyph.HitTest(0).CharBounds;
				Rectangle b = glyph.HitTest(1).CharBounds;
				// Index 2 equals the text length and gives the zero-width place after 'B'. The
				// valid indexes therefore run from 0 to Length; 3 and -1 throw.
				Rectangle after = glyph.HitTest(2).CharBounds;

				// One pixel of overlap between adjacent character bounds is tolerated.
				Assert.True(b.Width > 0 && b.Left >= a.Right - 1);
				Assert.Equal(new Rectangle(b.Right, b.Top, 0, b.Height), after);
				Assert.Throws<ArgumentOutOfRangeException>(() => glyph.HitTest(3));
				Assert.Throws<ArgumentOutOfRangeException>(() => glyph.HitTest(-1));
			}
		}

		#endregion
	}
}
