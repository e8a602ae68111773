namespace Gpp
{
    /// <summary>
    /// Non is 0 and the others number from 1 in declared order, so inserting a member changes every
    /// later value.
    /// </summary>
    public enum GppFactorType
    {
        Non,

        /// <summary>
        /// 色要素
        /// </summary>
        Color,

        /// <summary>
        /// フォント要素
        /// </summary>
        Font,

        /// <summary>
        /// 線種要素
        /// </summary>
        LineStyle,

        /// <summary>
        /// ブラシ要素
        /// </summary>
        Brush,

        /// <summary>
        /// ペン要素
        /// </summary>
        Pen,

        /// <summary>
        /// 特殊文字
        /// </summary>
        Symbol,

        /// <summary>
        /// 変数宣言
        /// </summary>
        Alias
    }
}
