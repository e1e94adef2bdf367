namespace Special.Gui
{
	/// <summary>
	/// Blackboard panel, the simpliest panel glyph, that may be used for
	/// containing and dispatching mouse and drag-drop events to children,
	/// as well as for rendering its children.
	/// </summary>
	/// <remarks>
	/// This panel acts like blackboard. It's UseTransformations property
	/// is true and <see cref="StandardDispatcher"/> class is used
	/// for dispatching the operations.
	/// </remarks>
	public class BlackboardPanel : PanelGlyph
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BlackboardPanel"/> class
		/// to default values.
		/// </summary>
		public BlackboardPanel()
		{
		}

		/// <inheritdoc/>
		public override bool UseTransformations {
			// Always true, so the standard dispatcher rotates the surface when painting rotated
			// children.
			get { return true; }
		}
 
		/// <inheritdoc/>
		public override bool MeantToGetFocus {
			// Always reports that the panel is meant to get focus.
			get { return true; }
		}
	}
}
