/*
 * Groups flag constants for a WM_PRINT lParam, each a distinct bit to be combined with OR, and
 * converts implicitly to the int message number 0x0317 whatever the instance holds.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Microsoft.Win32 {
        public struct WM_PRINT {
            public struct LParam {
                public const uint PRF_CHECKVISIBLE = 0x00000001u;
                public const uint PRF_NONCLIENT = 0x00000002u;
                public const uint PRF_CLIENT = 0x00000004u;
                public const uint PRF_ERASEBKGND = 0x00000008u;
                public const uint PRF_CHILDREN = 0x00000010u;
                public const uint PRF_OWNED = 0x00000020u;
            }
            public static implicit operator int(WM_PRINT wm) {
                return 0x0317;
            }
        }
}
