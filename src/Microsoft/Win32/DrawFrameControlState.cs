/*
 * Unsigned enum holding one value, DFCS_BUTTON3STATE, which is bit 0x0008.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Microsoft.Win32 {
    public enum DrawFrameControlState:uint {
        DFCS_BUTTON3STATE = 0x0008u,
    }
}
