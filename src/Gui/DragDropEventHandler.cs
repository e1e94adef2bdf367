/*
 * Handler signature for drag-and-drop events that pass the sender and a DragDropEventArgs.
 */
namespace Special.Gui
{
	public delegate void DragDropEventHandler(object sender, DragDropEventArgs e);
}
