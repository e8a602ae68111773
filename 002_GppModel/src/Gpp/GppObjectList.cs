/*
 * Stores GppObject references in numbered slots whose indices stay fixed while the object is held.
 * Remove sets a slot to null and records its index, and Add fills the most recently freed slot
 * before growing the list. Count is the number of live objects, while MaxIndex counts all slots
 * including empty ones, so loops must run to MaxIndex and skip nulls, as the enumerator does.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gpp
{
    public class GppObjectList : ICloneable, IEnumerable
    {
        #region メンバ変数
        private List<GppObject> _list = new List<GppObject>();
        /// <summary>
        /// Live object count, kept in step by Add, Remove and Clear only.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// Freed slot indices used as a stack: the last one recorded is reused first.
        /// </summary>
        private List<int> _emptyEntryList = new List<int>();
        #endregion

        #region 構造体/クラス(内部)

        /// <summary>
        /// GppObjectListの列挙子
        /// </summary>
        /// <remarks>
        /// 追加削除せず、且つ、計算量がO(n)であれば
        /// foreach非対応のコンテナでも以下のようにして
        /// foreachを適用できる。
        /// 
        /// var children = parent.GetChildren();
        /// 
        /// foreach (var child in children)
        /// {
        /// 　 child.Paint(p);
        /// }
        /// </remarks>
        public class GppObjectListEnumerator : IEnumerator
        {
            private GppObjectList _list;
            private int _index = -1;

            public GppObjectListEnumerator(GppObjectList list)
            {
                _list = list;
            }

            /// <summary>
            /// Moves forward past null slots; MaxIndex is read on every step, so slots appended
            /// during the loop are still visited.
            /// </summary>
            public bool MoveNext()
            {
                while (_index < _list.MaxIndex - 1)
                {
                    _index++;
                    if (_list[_index] != null)
                        return true;
                }
                return false;
            }

            public void Reset()
            {
                _index = -1;
            }

            public object Current
            {
                get
                {
                    return _list[_index];
                }
            }
        }
        #endregion

        #region コンストラクタ

        public GppObjectList()
        {
        }
        #endregion

        #region プロパティ
        public int Count
        {
            get { return _count; }
        }

        public int MaxIndex
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Setting a slot here changes neither Count nor the freed-index list.
        /// </summary>
        public GppObject this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Example: adding A, B, C returns 0, 1, 2; after Remove(0) then Remove(2) the next two
        /// Adds return 2 and then 0, and a further Add returns 3.
        /// </summary>
        public int Add(GppObject obj)
        {
            int index = -1;
            if (_emptyEntryList.Count <= 0)
            {
                index = _list.Count;
                _list.Add(obj);
            }
            else
            {
                int last = _emptyEntryList.Count - 1;
                index = _emptyEntryList[last];
                _emptyEntryList.RemoveAt(last);
                _list[index] = obj;
            }
            ++_count;
            return index;
        }

        /// <summary>
        /// Indices out of range or already empty are ignored, so the same index is never recorded
        /// twice.
        /// </summary>
        public void Remove(int index)
        {
            if (index >= 0 && index < _list.Count)
            {
                if (_list[index] != null)
                {
                    _list[index] = null;
                    --_count;
                    _emptyEntryList.Add(index);
                }
            }
        }

        /// <summary>
        /// 名前による検索。存在する先頭のオブジェクトを
        /// 返す。
        /// </summary>
        public GppObject Get(string name)
        {
            // Scans from index 0, so among equal names the lowest slot wins; null is returned when
            // none match.
            for (int i = 0; i < _list.Count; i++)
			{
                var obj = _list[i];
                if (obj != null && obj.Name == name)
                {
                    return obj;
                }
			}
            return null;
        }

        /// <summary>
        /// The copy has its own slot and freed-index lists but refers to the same GppObject
        /// instances; _count comes over through MemberwiseClone.
        /// </summary>
        public object Clone()
        {
            GppObjectList list = this.MemberwiseClone() as GppObjectList;
            list._list = new List<GppObject>();
            list._emptyEntryList = new List<int>();

            foreach (GppObject obj in _list)
            {
                list._list.Add(obj);
            }

            foreach (int index in _emptyEntryList)
            {
                list._emptyEntryList.Add(index);
            }
            return list;
        }

        public void Clear()
        {
            _list.Clear();
            _count = 0;
            _emptyEntryList.Clear();
        }

        /// <summary>
        /// foreach binds to this public method and gets the concrete enumerator type.
        /// </summary>
        public GppObjectListEnumerator GetEnumerator()
        {
            return new GppObjectListEnumerator(this);
        }
        #endregion

        #region メソッド(IEnumerable ﾒﾝﾊﾞ)
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new GppObjectListEnumerator(this);
        }
        #endregion
    }
}
