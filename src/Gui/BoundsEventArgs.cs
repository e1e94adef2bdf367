/*
 * Event data for bound changes. The changed arguments keep the previous bounds and previous
 * virtual bounds as System.Drawing rectangles. The changing arguments carry the proposed next
 * bounds as a Special.Drawing rectangle and, through CancelEventArgs, let a handler set Cancel to
 * refuse the change.
 */
using System;
using System.Drawing;
using Special.CommonClasses;
using Special.Drawing;

namespace Special.Gui
{
	public class BoundsChangedEventArgs : EventArgs
	{
		private System.Drawing.Rectangle lastBounds;
		private System.Drawing.Rectangle lastVirtualBounds;

		public BoundsChangedEventArgs(System.Drawing.Rectangle lastBounds, System.Drawing.Rectangle lastVirtualBounds)
		{
			this.lastBounds = lastBounds;
			this.lastVirtualBounds = lastVirtualBounds;
		}

		public System.Drawing.Rectangle LastBounds
		{
			get { return lastBounds; }
		}

		public System.Drawing.Rectangle LastVirtualBounds
		{
			get { return lastVirtualBounds; }
		}
	}

	public class BoundsChangingEventArgs : System.ComponentModel.CancelEventArgs
	{
		private Special.Drawing.Rectangle nextBounds;

		public BoundsChangingEventArgs(Special.Drawing.Rectangle nextBounds)
		{
			this.nextBounds = nextBounds;
		}

		public Special.Drawing.Rectangle NextBounds
		{
			get { return nextBounds; }
		}
	}
}
