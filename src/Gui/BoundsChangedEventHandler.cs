/*
 * Handler signature for events that pass the sender and a BoundsChangedEventArgs.
 */
namespace Special.Gui
{
	public delegate void BoundsChangedEventHandler(object sender, BoundsChangedEventArgs e);
}
