using System.Drawing;

namespace Gpp
{
    /// <summary>
    /// タプル等の頂点の数が不定なオブジェクトの為のインターフェイス。
    /// </summary>
    internal interface GppPointInterface
    {
        /// <summary>
        /// 頂点の数
        /// </summary>
        int NumberOfPoint();

        /// <summary>
        /// index番目の頂点の座標を返す。
        /// indexが頂点の数より小さい場合は
        /// 必ず取得に成功しなければならない。
        /// 頂点の数が0の場合は呼ばれない。
        /// </summary>
        /// <param name="index">頂点index(0,1,...)</param>
        /// <returns></returns>
        PointF GetPoint(int index);
    }
}
