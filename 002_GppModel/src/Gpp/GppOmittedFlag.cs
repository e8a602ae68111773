using System;

namespace Gpp
{
    [Flags()]
    public enum GppOmittedFlag : byte
    {
        Non = 0x0,

        /// <summary>
        /// 外枠線を表す。
        /// </summary>
        Frame = 0x1,

        /// <summary>
        /// 外枠影線を表す。
        /// </summary>
        Shadow = 0x2,

        /// <summary>
        /// 外枠の塗りつぶしを表す。
        /// </summary>
        LFill = 0x4,

        /// <summary>
        /// All sets all eight bits of the byte, so it also covers bits that no named member uses.
        /// </summary>
        All = 0xff,

        None = Non,

        /// <summary>
        /// 軽量描画：外枠線と外枠の塗りつぶしを省略する。
        /// </summary>
        Large = Frame | LFill,

        /// <summary>
        /// 軽量描画：外枠影線を省略する。
        /// </summary>
        Small = Shadow
    }
}
