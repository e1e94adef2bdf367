using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Special.Drawing;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Special.Gui
{
	/// <summary>
	/// <para>Represents a transformed view panel. May be used for
	/// such effects as zooming and shifting.</para>
	/// </summary>
	/// <remarks>
	/// <para>Use the <see cref="FromVisiblePoint"/> method to translate
	/// coordinates from the view port into the internal <see cref="TransformationPanel"/>
	/// coordinates and the <see cref="ToVisiblePoint"/> for translating the internal
	/// coordinates to the view port.</para>
	/// </remarks>
	public class TransformationPanel : Glyph
	{
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="TransformationPanel"/> class
		/// to default values.</para>
		/// </summary>
		public TransformationPanel()
		{
		}

		/// <inheritdoc/>
		protected override DispatchingStrategy CreateDispatchingStrategy() {
			// A custom dispatcher is supplied so the matrix transform can be applied to the
			// children.
			return new TransformationPanelDispatcher(this);
		}

		/// <summary>
		/// <para>Gets the dispatching strategy of the glyph.</para>
		/// </summary>
		protected new TransformationPanelDispatcher DispatchingStrategy {
			// This returns null if the base strategy is not a TransformationPanelDispatcher, and
			// every member below would then throw.
			get { return base.DispatchingStrategy as TransformationPanelDispatcher; }
		}

		/// <summary>
		/// <para>Gets whether <see cref="TransformationPanel"/> uses transformations
		/// when rendering children.</para>
		/// </summary>
		public override bool UseTransformations {
			// Always true, so the children are painted through the surface transforms.
			get { return true; }
		}

		/// <summary>
		/// <para>Gets or sets the transformation matrix used by the
		/// <see cref="TransformationPanel"/> when rendering and determining
		/// mouse position of the children.</para>
		/// </summary>
		public Matrix Matrix {
			// The matrix lives in the dispatcher, so painting and mouse translation share the same
			// transform.
			get { return DispatchingStrategy.Matrix; }
			set { DispatchingStrategy.Matrix = value; }
		}

		/// <summary>
		/// <para>Translates client window point into transformation panel's
		/// internal coordinates.</para>
		/// </summary>
		/// <remarks>If <see cref="Matrix"/> is not invertible, the
		/// exception may be thrown.</remarks>
		public Point FromVisiblePoint(Point point) {
			return DispatchingStrategy.FromVisiblePoint(point);
		}

		/// <summary>
		/// <para>Translates transformation panel's internal coordinates
		/// to the client window points.</para>
		/// </summary>
		public Point ToVisiblePoint(Point point) {
			return DispatchingStrategy.ToVisiblePoint(point);
		}

		/// <summary>
		/// <para>Translates client window rectangle into transformation panel's
		/// internal coordinates.</para>
		/// </summary>
		public Rectangle FromVisibleRect(Rectangle rect) {
			return DispatchingStrategy.FromVisibleRect(rect);
		}

		/// <summary>
		/// <para>Translates transformation panel's internal rectangle coordinates
		/// to the client window coordinates.</para>
		/// </summary>
		public Rectangle ToVisibleRect(Rectangle rect) {
			return DispatchingStrategy.ToVisibleRect(rect);
		}
	}
}
