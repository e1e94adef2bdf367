/*
 * Adapts a Windows Forms control to IBoundedObject. Location, size and bounds read and write the
 * control's own properties, so setting them moves or resizes the control at once, and the size is
 * never reported as fixed.
 */
using S_Drawing = Special.Drawing;
using S_Geometry = Special.Geometry;
using Forms = System.Windows.Forms;
namespace Special.Drawing.IBoundedObjectWrappers
{
	/// <summary>
	/// Summary description for FormsControlWrapper.
	/// </summary>
	public class FormsControlWrapper : IBoundedObject
	{
		private Forms.Control control;

		public FormsControlWrapper(Forms.Control control)
		{
			this.control = control;
		}

		public bool FixedSize
		{
			get{return false;}
		}

		public S_Drawing.Point Location
		{
			get{return control.Location;}
			set{control.Location = value;}
		}

		public System.Drawing.Size Size
		{
			get{return control.Size;}
			set{control.Size = value;}
		}

		public System.Drawing.Rectangle Bounds
		{
			get{return control.Bounds;}
			set{control.Bounds = value;}
		}
	}
}
