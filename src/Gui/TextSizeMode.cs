/*
 * Text sizing modes: None, ToFitGliph or ToFitFont.
 */
namespace Special.Gui
{
	public enum TextSizeMode
	{
		None,
		ToFitGliph,
		ToFitFont,
	}
}
