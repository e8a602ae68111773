namespace Gpp
{
    /// <summary>
    /// 水平位置合わせにおいて、枠線の配置の指定に用いる
    /// </summary>
    public enum GppHorizontalSidePosition
    {
        /// <summary>
        /// non is 0. Left 2 and Right 3 match GppSidePosition, and so do Equal 4 and Fequal 5.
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
        Right,

        /// <summary>
        /// 枠の左辺から文字列全体が占める幅の半分の距離で離れた距離の直線を基準とする。
        /// </summary>
        Equal,

        /// <summary>
        /// 枠の左辺から文字列全体が占める幅の半分の距離までの領域を基準領域とする。
        /// </summary>
        Fequal
    }
}
