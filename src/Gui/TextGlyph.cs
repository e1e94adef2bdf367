using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Special.Drawing;

using Brush = Special.Drawing.Brush;
using Point = Special.Drawing.Point;
using Rectangle = Special.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;

namespace Special.Gui
{
	/// <summary>
	/// <para>Represents a glyph that displays a textual label.</para>
	/// </summary>
	public class TextGlyph : Control
	{

		/// <summary>
		/// Default value for <see cref="TextAlign"/> property.
		/// </summary>
		public const ContentAlignment DefaultTextAlign = ContentAlignment.MiddleCenter;

		
		private TextSizeMode sizeMode = TextSizeMode.None;
		private Color glowColor = Color.Transparent;
		private ContentAlignment textAlign = DefaultTextAlign;
		/// <summary>
		/// Text wraps by default.
		/// </summary>
		private bool multiline = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextGlyph"/> to default values.
		/// </summary>
		public TextGlyph() {
			
		}

		/// <summary>
		/// <para>Gets or sets the text resize mode of the <see cref="TextGlyph"/>.
		/// </para>
		/// </summary>
		public TextSizeMode SizeMode {
			get { return sizeMode; }
			set {
				if (sizeMode!=value) {
					sizeMode = value;
					OnSizeModeChanged();
				}
			}
		}
		/// <summary>
		/// <para>Occurs when <see cref="SizeMode"/> property is changed.</para>
		/// </summary>
		public event EventHandler SizeModeChanged;
		/// <summary>
		/// <para>Performs the work needed when resize mode is changed.</para>
		/// </summary>
		protected virtual void OnSizeModeChanged() {
			UpdateTextSize();
			if (SizeModeChanged!=null) {
				SizeModeChanged(this,EventArgs.Empty);
			}
		}

		/// <summary>
		/// <para>Gets or sets the glow color for the <see cref="TextGlyph"/>.</para>
		/// </summary>
		public Color GlowColor {
			get { return glowColor; }
			set {
				if (glowColor!=value) {
					glowColor = value;
					OnGlowColorChanged();
				}
			}
		}
		/// <summary>
		/// <para>Occurs when <see cref="GlowColor"/> property is changed.</para>
		/// </summary>
		public event EventHandler GlowColorChanged;
		/// <summary>
		/// <para>Performs the work needed when glow color is changed.</para>
		/// </summary>
		protected virtual void OnGlowColorChanged() {
			Invalidate();
			if (GlowColorChanged!=null) {
				GlowColorChanged(this,EventArgs.Empty);
			}
		}

		/// <summary>
		/// <para>Gets or sets the alignment of the text string
		/// within  the <see cref="TextGlyph"/> rectangle.</para>
		/// </summary>
		public ContentAlignment TextAlign {
			get { return textAlign; }
			set {
				if (textAlign!=value) {
					textAlign = value;
					OnTextAlignChanged();
				}
			}
		}
		/// <summary>
		/// <para>Occurs when <see cref="TextAlign"/> property is changed.</para>
		/// </summary>
		public event EventHandler TextAlignChanged;
		/// <summary>
		/// <para>Performs the work needed when text align is changed.</para>
		/// </summary>
		protected virtual void OnTextAlignChanged() {
			Invalidate();
			if (TextAlignChanged!=null) {
				TextAlignChanged(this,EventArgs.Empty);
			}
		}

			/// <summary>
			/// <para>Gets or sets whether the text string may cover several lines.</para>
			/// </summary>
		public bool Multiline {
			get { return multiline; }
			set {
				if (multiline!=value) {
					multiline = value;
					OnMultilineChanged();
				}
			}
		}
		/// <summary>
		/// <para>Occurs when <see cref="Multiline"/> property is changed.</para>
		/// </summary>
		public event EventHandler MultilineChanged;
		/// <summary>
		/// <para>Performs the work needed when multiline mode is changed.</para>
		/// </summary>
		protected virtual void OnMultilineChanged() {
			if (sizeMode==TextSizeMode.ToFitFont) {
				ResizeGlyphToFitFont();
			}
			Invalidate();
			if (MultilineChanged!=null) {
				MultilineChanged(this,EventArgs.Empty);
			}
		}

		/// <summary>
		/// <para>Does not support.</para>
		/// </summary>
		/// <remarks>This property does not make any sense because text should not
		/// have any background. You can wrap it in the parent glyph if needed.</remarks>
		[Browsable(false)]
		public new Color BackColor {
			get { return base.BackColor; }
			// The property is still stored on the base; hiding it only keeps it out of the
			// property browser.
			set { base.BackColor = value; }
		}

		/// <summary>
		/// Updates text size in the case when it is needed by current settings.
		/// </summary>
		protected void UpdateTextSize() {
			if (sizeMode==TextSizeMode.ToFitGliph && HasInput) {
				using (RenderingSurface surface = CreateSurface()) {
					// One pixel is taken off each side of the size before fitting, to match the +1
					// added in GetSizeToFitFont.
					Font = FontOperations.GetFittedFont(surface,
						Font,Text,(SizeF)(Size - new Size(1,1)));
				}
			}
			else if (sizeMode==TextSizeMode.ToFitFont) {
				// Setting Size raises OnSizeChanged, which calls this method again; the second
				// pass measures the same text, gets the same size, and stops.
				Size = GetSizeToFitFont();
			}
			Invalidate();
		}

		/// <inheritdoc/>
		protected override void OnParentChanged(Glyph oldParent) {
			base.OnParentChanged (oldParent);
			// Measuring needs a surface, so the size is fitted again once a parent or input is
			// attached.
			UpdateTextSize();
		}

		/// <inheritdoc/>
		protected override void OnGotInput() {
			base.OnGotInput ();
			UpdateTextSize();
		}

		/// <inheritdoc/>
		protected override void OnTextChanged() {
			UpdateTextSize();
			base.OnTextChanged();
		}

		/// <inheritdoc/>
		protected override void OnSizeChanged() {
			UpdateTextSize();
			base.OnSizeChanged();
		}

		/// <summary>
		/// Sets the size for this <see cref="TextGlyph"/> to fit its text
		/// with current window handle, alignment and font.
		/// </summary>
		protected void ResizeGlyphToFitFont() {
			Size = GetSizeToFitFont();
		}

		/// <summary>
		/// <para>Returns the rectangle size that is needed to fit all the text with current
		/// font, window handle and alingment.</para>
		/// </summary>
		public Size GetSizeToFitFont() {
			// Without input no surface can be made, so the current size is returned unchanged.
			if (!HasInput) return Size;
			
			using (RenderingSurface surface = CreateSurface()) {
				using (StringFormat drawFormat = Alignment.GetStringFormat(textAlign)) {
					
					// A width of 0 means no wrap limit, so single-line text is measured as one
					// line.
					int width = multiline ? Width : 0;
					SizeF size = surface.MeasureString(Text, Font, width, drawFormat);
					// The size is truncated and 1 is added to each side. Example: 42.7x13.2
					// measures as 43x14.
					return new Size((int)size.Width+1, (int)size.Height+1);
				}
			}

		}

		/// <inheritdoc/>
		protected override void Render(RenderingPaintEventArgs e) {
			using (StringFormat drawFormat = Alignment.GetStringFormat(textAlign)) {
				if (!multiline) {
					drawFormat.FormatFlags |= StringFormatFlags.NoWrap;
				}

				// The glow is drawn as eight copies offset by one pixel in every direction, behind
				// the main text, which is drawn last.
				if (glowColor!=Color.Transparent) {
					Brush glowBrush = new Brush(glowColor);
					Rectangle rect = ClientRectangle;
					rect.Offset(-1,-1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(1,-1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(-1,1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(1,1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(0,-1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(0,1);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(-1,0);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
					rect = ClientRectangle;
					rect.Offset(1,0);
					e.Surface.DrawString(Text, Font, glowBrush, rect, drawFormat);
				}
				
				e.Surface.DrawString(Text, Font, new Brush(ForeColor),
					ClientRectangle,drawFormat);
			}
		}

		/// <summary>
		/// Returns the full text hit test, including left and right aligned 
		/// hit tests.
		/// </summary>
		public HitTestResult HitTest(Point point) {
			using (RenderingSurface surface = CreateSurface()) {
				using (StringFormat drawFormat=Alignment.GetStringFormat(textAlign)) {
					return Special.Drawing.Text.HitTest(surface,point,Text,Font,ClientRectangle,drawFormat);
				}
			}
		}

		/// <summary>
		/// Returns the full text hit test, including left and right aligned
		/// hit tests.
		/// </summary>
		public HitTestResult HitTest(int charIndex) {
			// charIndex may equal Text.Length, which refers to the position just after the last
			// character.
			if (charIndex < 0 || charIndex > Text.Length) {
				throw new ArgumentOutOfRangeException("charIndex", charIndex,
					GuiServices.Resources.GetString("Value should be contained within given 'text' string."));
			}
			using (RenderingSurface surface = CreateSurface()) {
				using (StringFormat drawFormat=Alignment.GetStringFormat(textAlign)) {
					return Special.Drawing.Text.HitTest(surface,Text,charIndex,Font,ClientRectangle,drawFormat);
				}
			}
		}
	}
}
