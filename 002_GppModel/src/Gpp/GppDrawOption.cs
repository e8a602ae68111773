namespace Gpp
{
    /// <summary>
    /// GppDrawItem.Drawの引数idに与えられる定数
    /// </summary>
    internal static class GppDrawOption
    {
        /// <summary>
        /// 指定無し
        /// </summary>
        public const int No = 0;
    }
}
