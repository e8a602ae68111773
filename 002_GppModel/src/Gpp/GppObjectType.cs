namespace Gpp
{
    /// <summary>
    /// GppObjectのサブタイプ
    /// </summary>
    public enum GppObjectType
    {
        /// <summary>
        /// 未定義
        /// </summary>
        Non,

        /// <summary>
        /// GppRoot
        /// </summary>
        Root,

        /// <summary>
        /// GppFigure
        /// </summary>
        Figure,

        /// <summary>
        /// GppSwitch
        /// </summary>
        Switch,

        /// <summary>
        /// GppLineFigure
        /// </summary>
        LineFigure = 100,

        /// <summary>
        /// GppFillFigure
        /// </summary>
        FillFigure,

        /// <summary>
        /// GppTextFigure
        /// </summary>
        TextFigure,

        /// <summary>
        /// GppImageFigure
        /// </summary>
        ImageFigure,

        /// <summary>
        /// 前景の線図形(スジ)
        /// </summary>
        PartsForeground = LineFigure,

        /// <summary>
        /// 部品の塗り図形(マーク)
        /// </summary>
        PartsLine = FillFigure,

        /// <summary>
        /// 前景の文字図形(列番)
        /// </summary>
        PartsForegroundText = TextFigure
    }
}
