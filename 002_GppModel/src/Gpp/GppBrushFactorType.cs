namespace Gpp
{
    /// <summary>
    /// ブラシ要素のファクター
    /// ブラシファクターの種類
    /// </summary>
    internal enum GppBrushFactorType
    {
        /// <summary>
        /// 単色
        /// </summary>
        Solid,

        /// <summary>
        /// 線形グラデーション
        /// </summary>
        LinearGradient,
    }
}
