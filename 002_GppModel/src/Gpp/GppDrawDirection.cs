namespace Gpp
{
    /// <summary>
    /// オブジェクトの描画方向の選択肢
    /// </summary>
    public enum GppDrawDirection
    {
        /// <summary>
        /// non is 0, the value a field of this type holds until it is assigned.
        /// </summary>
        non,

        /// <summary>
        /// 水平方向
        /// </summary>
        Horizontal,
        
        /// <summary>
        /// 垂直方向
        /// </summary>
        Vertical
    }
}
