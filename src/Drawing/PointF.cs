using System;

namespace Special.Drawing
{
	/// <summary>
	/// Point with float coordinates.
	/// </summary>
	[Serializable]
	public struct PointF
	{
		private float x;
		private float y;

		public PointF(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float X{get{return x;}}
		public float Y{get{return y;}}
	}
}
