namespace Special.Drawing
{
	/// <summary>
	/// A graphic object that a <see cref="RenderingSurface"/> can render.
	/// </summary>
	public interface IGraphicObject
	{
	}
}
