/*
 * A gradient brush that also carries the rectangle and the angle, in degrees, along which its
 * colors are spread. Both can be changed after construction, and the angle defaults to 0.
 */
using System.Drawing;

namespace Special.Drawing
{
	/// <summary>
	/// Summary description for LinearGradientBrush.
	/// </summary>
	public class LinearGradientBrush : GradientBrush
	{
		public LinearGradientBrush(Rectangle rectangle, float angle, int gradientColorsCount)
			: base(gradientColorsCount)
		{
			this.rectangle = rectangle;
			this.angle = angle;
		}

		public LinearGradientBrush(Rectangle rectangle, int gradientColorsCount)
			: this(rectangle, 0, gradientColorsCount)
		{
		}

		Rectangle rectangle;
		public Rectangle Rectangle{get{return rectangle;}set{rectangle = value;}}
		float angle;
		public float Angle{get{return angle;}set{angle = value;}}
	}
}
