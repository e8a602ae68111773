/*
 * Wraps the list of GppLayout children of a container object, with indexed access, insertion and
 * removal by position, and enumeration in list order. Index errors come straight from the
 * underlying List.
 */
namespace Gpp {
	using  System.Collections;
	using System.Collections.Generic;
	//
	// レイアウト子ならし管理クラス
	//		GppLayout 配列管理クラス
	//		コンテナタイプオブジェクトに使用
	//
	internal class GppLayoutChilds :IEnumerable<GppLayout> {
		protected List<GppLayout> _list = null ;	// リストA
		public int Count {
			get {
				return _list.Count;
			}
		}
		  public GppLayout this[ int index ] {
			  get {
				  return _list[ index ];
			  }
			  set {
				  _list[ index ] = value;
			  }
		  }

		  public GppLayoutChilds() {
			  _list = new List<GppLayout>();
		  }
		  public void Add( GppLayout cobj ) {
			  _list.Add( cobj );
		  }
		  public void Insert( int index, GppLayout cobj ) {
			  _list.Insert( index, cobj );
		  }
		  public void Remove( int index ) {
			  _list.RemoveAt( index );
		  }
		  public void Clear() {
			  _list.Clear();
		  }
		  /// <summary>
		  /// Shallow copy: the clone gets its own list, so adding or removing children on one side
		  /// does not affect the other, but both hold the same GppLayout instances.
		  /// </summary>
		  public object Clone() {
			  GppLayoutChilds list = MemberwiseClone() as GppLayoutChilds;
			  list._list = new List<GppLayout>();
			  for ( int i = 0 ; i < _list.Count ; ++i ) {
				  GppLayout obj = _list[ i ];
				  list._list.Add( obj );
			  }
			  return list;
		  }

		#region IEnumerable<GppLayout> メンバ

		public IEnumerator<GppLayout> GetEnumerator() {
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
