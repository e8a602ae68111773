namespace Gpp
{
    /// <summary>
    /// 枠の横に沿った方向について枠線の配置の仕方を指定する
    /// </summary>
    public enum GppSidePosition
    {
        /// <summary>
        /// non is 0 and Center is 1. Top shares 2 with Left and Bottom shares 3 with Right, so
        /// Equal follows Right as 4 and Fequal is 5.
        /// </summary>
        non,

        /// <summary>
        /// 枠の中央に沿った直線を基準とする
        /// </summary>
        Center,

        /// <summary>
        /// 枠の上辺に沿った直線を基準とする
        /// </summary>
        Top = Left,

        /// <summary>
        /// 枠の下辺に沿った直線を基準とする
        /// </summary>
        Bottom = Right,

        /// <summary>
        /// 枠の左辺に沿った直線を基準とする
        /// </summary>
        Left = 2,

        /// <summary>
        /// 枠の右辺に沿った直線を基準とする
        /// </summary>
        Right = 3,
                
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
