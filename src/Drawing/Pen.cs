/*
 * A model pen made of a brush and a thickness that must not be negative; zero is allowed. A color
 * given instead of a brush becomes a plain Brush. Pens are equal when their brushes are equal and
 * their thicknesses match, which lets equal pens share one converted GDI+ pen. The default pen is
 * black and one unit thick.
 */
using System;
using System.Drawing;
namespace Special.Drawing
{
	/// <summary>
	/// Summary description for Pen.
	/// </summary>
	public class Pen
	{
		private static Pen	defaultPen;
		public static Pen	DefaultPen{get{return defaultPen;}}

		public Pen(Brush brush, float thickness)
		{
			if(brush == null)
				throw new ArgumentNullException("brush");
			if(thickness < 0)
				throw new ArgumentOutOfRangeException("thickness", thickness, "Value cannot be < 0.");
			
			this.brush		= brush;
			this.thickness	= thickness;
		}

		public Pen(Color color, float thickness)
			:this(new Brush(color), thickness)
		{
		}
		
		Brush brush;
		
		public Color Color{get{return brush.Color;}}
		public Brush Brush{get{return brush;}}

		float thickness;
		public float Thickness{get{return thickness;}}

		public override int GetHashCode()
		{
			return thickness.GetHashCode () ^ brush.GetHashCode ();
		}

		public override bool Equals(object obj)
		{
			Pen pen = obj as Pen;
			if(pen != null)
				return brush.Equals(pen.brush) && thickness.Equals(pen.thickness);
			else
				return base.Equals(obj);
		}


		static Pen()
		{
			defaultPen	= new Pen(Color.Black, 1);
		}
	}
}
