namespace Gpp
{
    /// <summary>
    /// 垂直位置合わせにおいて、基準線の配置の指定に用いる
    /// </summary>
    public enum GppVerticalBasePosition
    {
        /// <summary>
        /// non is 0. Left 2 and Right 3 equal the values GppBasePosition gives them.
        /// </summary>
        non,

        /// <summary>
        /// 枠の中央に沿った直線を基準とする
        /// </summary>
        Center,

        /// <summary>
        /// 枠の左辺に沿った直線を基準とする
        /// </summary>
        Left,

        /// <summary>
        /// 枠の右辺に沿った直線を基準とする
        /// </summary>
        Right
    }
}
