/*
 * A one-based table of factors kept in registration order. Add returns the new count as the ID, so
 * the first factor gets 1, and Get scans for an equal factor with CompareTo.
 */
using System;
using System.Collections.Generic;

namespace Gpp
{
    /// <summary>
    /// 要素テーブルの基底クラス(IDは1から)
    /// </summary>
    public class GppAbstractFactorList<T> where T : GppAbstractFactor
    {
        protected List<T> _table = new List<T>();

        public T this[int ID]
        {
            // ID 1 reads index 0, and an ID of 0 or above Count throws from the list.
            get { return _table[ID - 1]; }
        }

        /// <summary>
        /// 登録してIDを返す
        /// </summary>
        public int Add(T Factor)
        {
            _table.Add(Factor);
            return _table.Count;
        }

        /// <summary>
        /// 同一の登録済み要素を返す(無いときnull)
        /// </summary>
        public T Get(T Factor)
        {
            foreach (T factor in _table)
            {
                if (factor.CompareTo(Factor) == 0)
                {
                    return factor;
                }
            }
            return null;
        }
    }
}
