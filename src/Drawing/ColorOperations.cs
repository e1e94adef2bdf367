using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Operations on colours.
	/// </summary>
	public static class ColorOperations
	{
		/// <summary>
		/// Mixes two colours channel by channel: a * factor + b * (1 - factor).
		/// </summary>
		public static Color Mix(Color a, Color b, float factor)
		{
			return Color.FromArgb(
				(int)(a.A * factor + b.A * (1 - factor)),
				(int)(a.R * factor + b.R * (1 - factor)),
				(int)(a.G * factor + b.G * (1 - factor)),
				(int)(a.B * factor + b.B * (1 - factor)));
		}
	}
}
