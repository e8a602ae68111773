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
        ImageFigure
    }
}
