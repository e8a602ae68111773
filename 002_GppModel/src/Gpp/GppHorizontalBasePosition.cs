namespace Gpp
{
    /// <summary>
    /// 水平位置合わせにおいて、基準線の配置の指定に用いる
    /// </summary>
    public enum GppHorizontalBasePosition
    {
        /// <summary>
        /// non is 0. Bottom is 2 and Top is 3, the same values GppBasePosition gives them.
        /// </summary>
        non,

        /// <summary>
        /// 枠の中央に沿った直線を基準とする
        /// </summary>
        Center,

        /// <summary>
        /// 枠の下辺に沿った直線を基準とする
        /// </summary>
        Bottom,

        /// <summary>
        /// 枠の上辺に沿った直線を基準とする
        /// </summary>
        Top
    }
}
