using System;
using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Summary description for Brush.
	/// </summary>
	public class Brush
	{
		/// <summary>
		/// Set once by the static constructor to a white brush.
		/// </summary>
		private static Brush	defaultBrush;
		public static  Brush	DefaultBrush{get{return defaultBrush;}}
		
		public Brush(Color color)
		{
			this.color	= color;
		}

		private Color	color;
		public virtual Color Color{get{return color;}}

		/// <summary>
		/// The hash uses the color and equality the kind and the color, so separately made brushes
		/// of one kind and color are equal.
		/// </summary>
		public override int GetHashCode()
		{
			return color.GetHashCode();
		}
			
		public override bool Equals(object obj)
		{
			if(obj is Brush && obj.GetType() == GetType())
				return color.Equals((obj as Brush).color);
			else
				return base.Equals (obj);
		}

		static Brush()
		{
			defaultBrush	= new Brush(Color.White);
		}
	}
}
