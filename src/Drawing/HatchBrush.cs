/*
 * A brush with a color and a hatch style, black with a backward diagonal unless others are given.
 * Two hatch brushes are equal when both color and style match, and the hash combines both by XOR,
 * so equal brushes share a hash.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Special.Drawing
{
	/// <summary>
	/// Summary description for HatchBrush.
	/// </summary>
	public class HatchBrush : Brush
	{
		public HatchBrush(Color color, HatchStyle hatchStyle)
			: base(color)
		{
			this.hatchStyle = hatchStyle;
		}

		public HatchBrush(Color color)
			: this(color, HatchStyle.BackwardDiagonal)
		{
		}

		public HatchBrush()
			: this(Color.Black, HatchStyle.BackwardDiagonal)
		{
		}
		HatchStyle hatchStyle;

		public HatchStyle HatchStyle
		{
			get { return hatchStyle; }
		}

		public override int GetHashCode()
		{
			return base.GetHashCode () ^ hatchStyle.GetHashCode ();
		}

		public override bool Equals(object obj)
		{
			HatchBrush hatchBrush = obj as HatchBrush;

			if(hatchBrush != null)
				return Color.Equals(hatchBrush.Color) && hatchStyle.Equals(hatchBrush.hatchStyle);
			else
				return base.Equals (obj);
		}
	}
}
