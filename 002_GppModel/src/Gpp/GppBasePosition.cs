namespace Gpp
{
    /// <summary>
    /// 枠の縦に沿った方向について基準線の配置の仕方を指定する
    /// </summary>
    public enum GppBasePosition
    {
        /// <summary>
        /// non is 0 and Center is 1. Left shares value 2 with Bottom and Top shares 3 with Right,
        /// so a switch cannot list both names of a pair.
        /// </summary>
        non,

        /// <summary>
        /// 枠の中央に沿った直線を基準とする
        /// </summary>
        Center,

        /// <summary>
        /// 枠の左辺に沿った直線を基準とする
        /// </summary>
        Left = Bottom,

        /// <summary>
        /// 枠の上辺に沿った直線を基準とする
        /// </summary>
        Top = Right,

        /// <summary>
        /// 枠の右辺に沿った直線を基準とする
        /// </summary>
        Right = 3,

        /// <summary>
        /// 枠の下辺に沿った直線を基準とする
        /// </summary>
        Bottom = 2
    }
}
