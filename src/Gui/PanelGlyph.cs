using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Special.Drawing;

using Brush = Special.Drawing.Brush;
using Pen = Special.Drawing.Pen;

namespace Special.Gui
{
	/// <summary>
	/// <para>Represents a rectangular panel.</para>
	/// </summary>
	public partial class PanelGlyph : Glyph
	{
		/// <summary>
		/// Default value for <see cref="Fillet"/> property.
		/// </summary>
		public const int DefaultFillet = 0;

		/// <summary>
		/// Default value for the <see cref="BorderColor"/> property.
		/// </summary>
		public static readonly Color DefaultBorderColor = Color.Black;
		
		/// <summary>
		/// Default value for the corners porperty.
		/// </summary>
		public const Corners DefaultCorners = Corners.All;
		
		/// <summary>
		/// Default value for the <see cref="BorderWidth"/> property.
		/// </summary>
		public const float DefaultBorderWidth = 2.2f;

		/// <summary>
		/// The cached panel outline, rebuilt whenever the fillet, corners or size change.
		/// </summary>
		private FilletRectangle rectangle;
		private int fillet = DefaultFillet;
		private Corners corners = DefaultCorners;
		private Color borderColor = DefaultBorderColor;
		private float borderWidth = DefaultBorderWidth;

		/// <summary>
		/// Initializes a new instance of the <see cref="PanelGlyph"/> class to default values.
		/// </summary>
		public PanelGlyph() {
			UpdateRectangle();
		}

		/// <summary>
		/// Gets or sets the radius of the fillet (rounded) corners.
		/// </summary>
		public int Fillet {
			get { return fillet; }
			set {
				if (fillet!=value) {
					fillet = value;
					UpdateRectangle();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the flags that determine which corners of this
		/// panel should be rounded.
		/// </summary>
		public Corners Corners {
			get { return corners; }
			set {
				if (corners!=value) {
					corners = value;
					UpdateRectangle();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the color of the panel border.
		/// </summary>
		/// <remarks>
		/// Setting border width to zero will make panel have no border.
		/// </remarks>
		public Color BorderColor {
			get { return borderColor; }
			set {
				if (borderColor!=value) {
					borderColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the value that determines the width of the panel border.
		/// </summary>
		/// <remarks>
		/// Setting border width to zero will make panel have no border.
		/// </remarks>
		public float BorderWidth {
			get { return borderWidth; }
			set {
				if (borderWidth!=value) {
					borderWidth = value;
					Invalidate();
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnSizeChanged() {
			// The outline is rebuilt before the base handler runs, so anything triggered from the
			// base sees the new size.
			UpdateRectangle();
			base.OnSizeChanged();
		}

		/// <summary>
		/// Rebuilds the cached outline from the client rectangle, fillet and corners.
		/// </summary>
		private void UpdateRectangle() {
			rectangle = new FilletRectangle(ClientRectangle,fillet,corners);
		}

		/// <inheritdoc/>
		protected override void Render(RenderingPaintEventArgs e) {

			// With a zero width only the fill is drawn; any other width draws the border with that
			// pen as well.
			if (borderWidth==0) {
				e.Surface.FillRectangle(new Brush(BackColor),rectangle);
			}
			else {
				e.Surface.DrawFillRectangle(new Pen(borderColor,borderWidth),
					new Brush(BackColor),rectangle);
			}
		}
	}
}
