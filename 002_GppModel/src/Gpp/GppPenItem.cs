namespace Gpp
{
    /// <summary>
    /// 図形の各項目を表す。
    /// 32〜127は拡張用に予約
    /// </summary>
    public enum GppPenItem
    {
        /// <summary>
        /// Non is 0 and the items number from 1 to RegionWidth at 17 in declared order. 32 to 127
        /// are reserved and End stays at 127, so new items fit in 18 to 31.
        /// </summary>
        Non,

        /// <summary>
        /// 線の色
        /// </summary>
        Color,

        /// <summary>
        /// 線の種類
        /// </summary>
        DashStyle,

        /// <summary>
        /// 線の太さ
        /// </summary>
        LineWidth,
        
        /// <summary>
        /// フォント
        /// </summary>
        Font,

        /// <summary>
        /// 領域を塗りつぶすかどうか
        /// </summary>
        FillStyle,

        /// <summary>
        /// 枠にクリッピングするかどうか
        /// </summary>
        Clipping,

        /// <summary>
        /// 描画方向
        /// </summary>
        DrawDirection,

        /// <summary>
        /// 垂直位置揃え方式
        /// </summary>
        BasePosition,

        /// <summary>
        /// 水平位置揃え方式
        /// </summary>
        SidePosition,

        /// <summary>
        /// 動的配置
        /// </summary>
        DynamicArrange,

        /// <summary>
        /// 非表示オプション
        /// </summary>
        HideOption,

        /// <summary>
        /// 線分の塗りつぶしに使用されるブラシ
        /// </summary>
        FillBrush,

        /// <summary>
        /// 影の色
        /// </summary>
        ShadowColor,

        /// <summary>
        /// 影の水平方向のオフセット
        /// </summary>
        ShadowOffsetX,

        /// <summary>
        /// 影の鉛直方向のオフセット
        /// </summary>
        ShadowOffsetY,

        /// <summary>
        /// 塗りつぶす領域を枠で囲うかどうか
        /// </summary>
        RegionColor,

        /// <summary>
        /// 塗りつぶす領域を枠で囲う場合の枠の太さ
        /// </summary>
        RegionWidth,

        /// <summary>
        /// 列挙型インスタンス(end)
        /// </summary>
        End = 127
    }
}
