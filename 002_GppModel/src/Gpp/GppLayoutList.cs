/*
 * Keeps GppLayout objects in numbered slots whose numbers stay stable. Remove nulls a slot and
 * records its index, Add reuses the most recently freed index first, and the enumerator skips
 * empty slots. For example, after adding A, B, C (slots 0 to 2) and removing slot 1, Count is 2,
 * MaxIndex is 3, and the next Add returns 1.
 */
namespace Gpp{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing.Text;

	//GppLayoutListクラス
	// リスト状にGppLayoutを番号をつけて保持するクラス。
	// 空の領域は再利用する。
	//=================================================
	internal class GppLayoutList : ICloneable,IEnumerable
	{
		private List<GppLayout> _list = new List<GppLayout>();
		/// <summary>
		/// Number of non-null slots, as opposed to MaxIndex, which counts holes too.
		/// </summary>
		private int _count = 0;
		private List<int> _emptyEntryList = new List<int>();
		public GppLayoutList(){}

		public int Count
		{
			get{return _count;}
		}

		public int MaxIndex
		{
			get{return _list.Count;}
		}

		public GppLayout this[int index]
		{
			set{_list[index] = value;}
			get{return _list[index];}
		}

		public int Add(GppLayout layout)
		{
			int entryNo = -1;
			if(_emptyEntryList.Count <= 0) {
				entryNo = _list.Count;
				_list.Add(layout);
			}
			else {
				//空きエリアがある場合はそちらを使用する。
				int index = _emptyEntryList.Count - 1;
				entryNo = _emptyEntryList[index];
				_emptyEntryList.RemoveAt(index);
				_list[entryNo] = layout;
			}
			_count++;
			return entryNo;
		}

		//Object削除
		//------------
		public void Remove(int index)
		{
			// Out-of-range or already empty slots are ignored, so a repeated Remove cannot free
			// the same index twice.
			if(index >=0 && index < _list.Count && _list[index] != null) {
				_list[index] = null;
				_count --;
				_emptyEntryList.Add(index);
			}
		}

		public object Clone()
		{
			// The slot and free lists are copied, but the layouts themselves are shared with the
			// original.
			GppLayoutList clone = MemberwiseClone() as GppLayoutList;
			clone._list = new List<GppLayout>();
			clone._emptyEntryList = new List<int>();
			foreach(GppLayout item in _list) {
				clone._list.Add(item);
			}
			foreach(int i in _emptyEntryList) {
				clone._emptyEntryList.Add(i);
			}
			return clone;
		}

		public void Clear()
		{
			_list.Clear();
			_count = 0;
			_emptyEntryList.Clear();
		}

		public GppLayoutListEnumerator GetEnumerator()
		{
			return new GppLayoutListEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new GppLayoutListEnumerator(this);
		}

		public class GppLayoutListEnumerator : IEnumerator 
		{
			private GppLayoutList _list;
			private int _index = -1;

			public GppLayoutListEnumerator(GppLayoutList list)
			{
				_list = list;
			}

			public bool MoveNext()
			{
				// Advances past null slots until a filled one is found or the last slot is passed.
				while(_index < _list.MaxIndex -1) {
					++_index;
					if(_list[_index] != null) return true;
				}
				return false;
			}
			
			public void Reset() 
			{ 
				_index = -1;
			}

			public object Current
			{
				get { return _list[_index]; }
			}
		}
	}
}
