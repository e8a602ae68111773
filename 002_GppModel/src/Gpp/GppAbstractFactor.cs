/*
 * Common state of a registrable drawing factor: its kind and its table ID, 0 until registered,
 * plus a CompareTo whose result of 0 tables treat as the same factor.
 */
using System;

namespace Gpp
{
    /// <summary>
    /// 要素(色・フォント・線種・ブラシ・ペン)の基底クラス
    /// </summary>
    public abstract class GppAbstractFactor : IComparable
    {
        protected GppFactorType _type = GppFactorType.Non;
        protected int _id = 0;

        /// <summary>
        /// 要素ID(1から、0は未登録)
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

        /// <summary>
        /// 大小比較(0のとき同一の要素)
        /// </summary>
        public abstract int CompareTo(object Factor);
    }
}
