/*
 * Stores the ordered points of a polyline in a growable list and exposes them by index, as an
 * array and by enumeration. The checked helpers Remove and GetPoint tolerate out-of-range indexes,
 * while the indexer passes them on to the list, which throws.
 */
namespace Gpp {
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.Drawing;

	/// <summary>
	/// GppObjectPolyLine の ポイント管理クラス
	/// </summary>
	public class GppPointList :GppPointInterface ,
			ICloneable ,
			IEnumerable<PointF> {
		private List<PointF> _list;	// ポイントリスト
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GppPointList() {
			_list = new List<PointF>();
		}
		/// <summary>
		/// コンストラクタ(ポイント数セット制セット ) -- 未使用
		/// </summary>
		public GppPointList( int NumerOfEntry ) {
			_list = new List<PointF>();
			// Fills the list with NumerOfEntry points at (0,0), so they can then be set through
			// the indexer.
			for ( int i = 0 ; i < NumerOfEntry ; ++i ) {
				_list.Add( PointF.Empty );
			}
		}
		/// <summary>
		/// ポイント数プロパティー
		/// </summary>
		public int Count {
			get {
				return _list.Count;
			}
		}
		/// <summary>
		/// （旧システム対応のプロパティー）
		/// </summary>
		public int NumberOfPoint() { // システム切り換えのため一時用意
			return Count;
		}
		public PointF this[ int index ] {
			get {
				return _list[ index ];
			}
			set {
				_list[ index ] = value;
			}
		}
		/// <summary>
		/// 全ポイントのクリア
		/// </summary>
		public void Clear() {
			_list.Clear();
		}
		/// <summary>
		/// ポイント追加
		/// </summary>
		public void Add( PointF point ) {
			_list.Add( point );
		}
		/// <summary>
		/// 指定位置のポイント削除
		/// </summary>
		public void Remove( int index ) {
			// An out-of-range index is ignored silently.
			if ( index >= 0 && index < _list.Count ) {
				_list.RemoveAt( index );
			}
		}
		/// <summary>
		/// 指定位置のポイント取得
		/// </summary>
		public PointF GetPoint( int index ) {
			if ( index >= 0 && index < _list.Count ) {
				return _list[ index ];
			} else {
				// An out-of-range index returns (0,0), which cannot be told apart from a stored
				// origin point.
				return PointF.Empty;
			}
		}
		/// <summary>
		/// ポイント配列へ変換
		/// </summary>
		public PointF[] ToArray() {
			// An empty list yields null rather than a zero-length array, so callers must check for
			// null.
			if ( _list.Count == 0 ) return null;
			return _list.ToArray();
		}
		/// <summary>
		/// 終了
		/// </summary>
		public void Dispose() {
			_list.Clear();
			// After this, every member that uses _list throws NullReferenceException.
			_list = null;
		}
		/// <summary>
		/// 複写(GppObject 複写作成)
		/// </summary>
		public object Clone() {
			GppPointList list = MemberwiseClone() as GppPointList;
			// PointF is a value type, so the new list is fully independent of the original.
			list._list = new List<PointF>();
			for ( int i = 0 ; i < _list.Count ; ++i ) {
				list._list.Add( _list[ i ] );
			}
			return list;
		}

		#region IEnumerable<PointF> メンバ

		public IEnumerator<PointF> GetEnumerator() {
			return _list.GetEnumerator();
		}

		#endregion

		#region IEnumerable メンバ

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		#endregion
	}
}
