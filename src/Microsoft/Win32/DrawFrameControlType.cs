/*
 * Unsigned enum holding one value, DFC_BUTTON, equal to 4.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Microsoft.Win32 {
    public enum DrawFrameControlType:uint {
        DFC_BUTTON = 4u,
    }
}
