namespace Special.Gui
{
	/// <summary>
	/// Делегат события полотна отрисовки
	/// </summary>
	public delegate void RenderingPaintEventHandler(object sender, RenderingPaintEventArgs e);
}
