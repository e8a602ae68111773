namespace Gpp
{
    /// <summary>
    /// オブジェクトが移動したときに連動して動く他の構成オブジェクトの
    /// 移動の仕方を規定する。
    /// </summary>
    public enum GppPointOption
    {
        /// <summary>
        /// 移動しない
        /// </summary>
        Non = 0,

        /// <summary>
        /// 一つ前のオブジェクトに連動して移動する
        /// </summary>
        PreviousRelative = 1,

        /// <summary>
        /// 子に連動して移動する
        /// このOPTを指定されたオブジェクトは
        /// 子を持ってはならない。
        /// </summary>
        ChildRelative = 2,

        /// <summary>
        /// 親に連動して移動する
        /// このOPTを指定されたオブジェクトを他のオブジェクトの
        /// 子とする場合、そのオブジェクトは他に子をもってはならない。
        /// </summary>
        ParentRelative = 3
    }
}
