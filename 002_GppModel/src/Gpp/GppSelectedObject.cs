/*
 * Kinds combine bitwise, e.g. Switch | TextFigure is 0x12.
 */
using System;

namespace Gpp
{
    /// <summary>
    /// GetSelectedObjectメソッドの引数に与えられる定数
    /// </summary>
    [Flags()]
    public enum GppSelectedObject : byte
    {
        Non     = 0x00,
        Figure  = 0x01,
        Switch  = 0x02,
        LineFigure  = 0x04,
        FillFigure  = 0x08,
        TextFigure  = 0x10,
        ImageFigure = 0x20,
        /// <summary>
        /// 0xfe sets every bit except Figure's 0x01; PartsAll1ParentOnly shares this value.
        /// </summary>
        All = 0xfe,
        None        = Non,
        FrameFigure = Figure,
        PartsAll1ParentOnly = All
    }
}
