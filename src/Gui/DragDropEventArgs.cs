/*
 * Event data for a drag over a glyph: the dragged data, the point in Special.Drawing coordinates,
 * and the effects the source allows. Effect starts as None and is the only value a handler can
 * set.
 */
using System;
using Special.Drawing;

namespace Special.Gui
{
	public class DragDropEventArgs : EventArgs
	{
		private DragDropData data;
		private Point point;
		private System.Windows.Forms.DragDropEffects allowedEffect;
		private System.Windows.Forms.DragDropEffects effect;

		public DragDropEventArgs(DragDropData data, Point point, System.Windows.Forms.DragDropEffects allowedEffect)
		{
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			this.point = point;
			this.allowedEffect = allowedEffect;
		}

		public DragDropData Data
		{
			get { return data; }
		}

		public Point Point
		{
			get { return point; }
		}

		public System.Windows.Forms.DragDropEffects AllowedEffect
		{
			get { return allowedEffect; }
		}

		public System.Windows.Forms.DragDropEffects Effect
		{
			get { return effect; }
			set { effect = value; }
		}
	}
}
