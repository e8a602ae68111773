/*
 * Maps nonzero integer IDs to integer indices and reports -1 for a missing ID. ID 0 is treated as
 * no ID throughout: it is never stored, reads of it return -1, writes of it are dropped, and
 * removing it counts as success. Clone produces an independent copy, and enumeration yields the
 * underlying key/value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gpp
{
    internal class GppIDIndexDictionary : ICloneable, IEnumerable
    {
        #region メンバ変数
        private Dictionary<int, int> _dictionary; 
        #endregion

        #region コンストラクタ
        public GppIDIndexDictionary()
        {
            _dictionary = new Dictionary<int, int>();
        }
        #endregion

        #region プロパティ
        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// Reads the same way as Get; the setter adds or overwrites like Set but gives no result
        /// code.
        /// </summary>
        public int this[int ID]
        {
            get
            {
                if (ID != 0)
                {
                    if (_dictionary.ContainsKey(ID))
                    {
                        return _dictionary[ID];
                    }
                }
                return -1;
            }
            set
            {
                if (ID != 0)
                {
                    if (_dictionary.ContainsKey(ID))
                    {
                        _dictionary[ID] = value;
                    }
                    else
                    {
                        _dictionary.Add(ID, value);
                    }
                }
            }
        } 
        #endregion

        #region メソッド

        public int Get(int ID)
        {
            if (ID != 0)
            {
                if (_dictionary.ContainsKey(ID))
                {
                    return _dictionary[ID];
                }
            }
            return -1;
        }

        /// <summary>
        /// Result codes: 1 when a new ID was added, 0 when an existing index was overwritten, -1
        /// when ID is 0 and nothing changed.
        /// </summary>
        public int Set(int ID, int index)
        {
            if (ID != 0)
            {
                if (_dictionary.ContainsKey(ID))
                {
                    _dictionary[ID] = index;
                    return 0;
                }
                else
                {
                    _dictionary.Add(ID, index);
                    return 1;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// For a nonzero ID, returns false when the ID was not present.
        /// </summary>
        public bool Remove(int ID)
        {
            if (ID != 0)
                return _dictionary.Remove(ID);
            else
                return true; // 指定されたIDが0の場合は失敗しない。
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Entries are copied one by one into a fresh dictionary, so adding or removing in the
        /// clone leaves this instance unchanged.
        /// </summary>
        public object Clone()
        {
            GppIDIndexDictionary dic = new GppIDIndexDictionary();
            dic._dictionary = new Dictionary<int, int>();

            foreach (var pair in _dictionary)
            {
                dic._dictionary.Add(pair.Key, pair.Value);
            }
            return dic;
        }
        #endregion

        #region メソッド(IEnumerableメンバ)
        /// <summary>
        /// Items are boxed KeyValuePair&lt;int, int&gt; values in the dictionary's own order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
        #endregion
    }
}
