/*
 * A brush holding a list of colors and a matching list of float offsets, both of the same length,
 * at least one. Colors and Offsets are small views that read and write through the brush's
 * internal accessors, so they follow the arrays when ColorsCount resizes them. The brush reports
 * its first gradient color as its Color and is equal only to itself.
 */
using System;
using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Summary description for GradientBrush.
	/// </summary>
	public class GradientBrush : Brush
	{
		//creates a gradient brush that will have a given number of colors
		//use ColorsCount to change it
		public GradientBrush(int gradientColorsCount)
			: base(Color.Transparent)
		{
			if(gradientColorsCount <= 0)
				throw new ArgumentOutOfRangeException("gradientColorsCount", gradientColorsCount, "value should be > 0");
			// The arrays must exist before the views are made. On this first call both arrays are
			// null, so nothing is copied and every entry starts as Color.Empty and 0.
			CreateGradientColors(gradientColorsCount);
			gradientColors = new GradientColors(this);
			gradientOffsets = new GradientOffsets(this);
		}

		void CreateGradientColors(int gradientColorsCount)
		{
			Color[] colors = new Color[gradientColorsCount];
			float[] offsets = new float[gradientColorsCount];
			
			// Resizing keeps the leading entries. Going from 3 to 5 keeps entries 0 to 2 and
			// leaves 3 and 4 as Color.Empty and 0; going from 5 to 2 keeps entries 0 and 1.
			if(this.colors != null)
				Array.Copy(this.colors, colors, Math.Min(this.colors.Length, gradientColorsCount));

			if(this.offsets != null)
				Array.Copy(this.offsets, offsets, Math.Min(this.offsets.Length, gradientColorsCount));
			
			this.colors = colors;
			this.offsets = offsets;
		}


		public int ColorsCount
		{
			get{ return colors.Length;}
			set
			{
				if(value <= 0)
					throw new ArgumentOutOfRangeException("ColorsCount", value, "value should be > 0");
		
				CreateGradientColors(value);
			}
		}

		Color[]	colors;
		float[] offsets;
		
		public GradientColors Colors{get{return gradientColors;}}

		public GradientOffsets Offsets{get{return gradientOffsets;}}

		GradientColors gradientColors;
		GradientOffsets gradientOffsets;


		/// <summary>
		/// The index is not checked here, so any index outside 0 to ColorsCount - 1 makes the array
		/// access throw IndexOutOfRangeException.
		/// </summary>
		internal Color GetGradientColor(int index)
		{
			return colors[index];
		}
		
		internal void SetGradientColor(int index, Color value)
		{
			colors[index] = value;
		}
		
		internal float GetGradientOffset(int index)
		{
			return offsets[index];
		}
		
		internal void SetGradientOffset(int index, float value)
		{
			offsets[index] = value;
		}
		
		public override Color Color
		{get{return gradientColors[0];}}

		public override int GetHashCode()
		{
			return gradientColors.GetHashCode();
		}

		/// <summary>
		/// A gradient is equal only to itself, as its hash is its own.
		/// </summary>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

	}

	public class GradientColors
	{
		GradientBrush brush;
		
		internal GradientColors(GradientBrush brush)
		{
			this.brush = brush;
		}

		public int Length{get{return brush.ColorsCount;}}

		public Color this[int index]
		{
			get{return brush.GetGradientColor(index);}
			set{brush.SetGradientColor(index, value);}
 		}

	}

	public class GradientOffsets
	{
		GradientBrush brush;
		
		internal GradientOffsets(GradientBrush brush)
		{
			this.brush = brush;
		}

		public int Length{get{return brush.ColorsCount;}}

		public float this[int index]
		{
			get{return brush.GetGradientOffset(index);}
			set{brush.SetGradientOffset(index, value);}
 		}
	}
}
