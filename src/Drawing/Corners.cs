/*
 * Four corner bit values, one bit each, with All combining all four.
 */
using System.Drawing.Drawing2D;

namespace Special.Drawing {
    public enum Corners {
        LeftTop = 0x0001,
        RightTop = 0x0002,
        LeftBottom = 0x0004,
        RightBottom = 0x0008,
        All = LeftTop | RightTop | LeftBottom | RightBottom,
    }
}
