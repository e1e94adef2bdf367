/*
 * Handler signature for events that pass the sender and a BoundsChangingEventArgs.
 */
namespace Special.Gui
{
	public delegate void BoundsChangingEventHandler(object sender, BoundsChangingEventArgs e);
}
