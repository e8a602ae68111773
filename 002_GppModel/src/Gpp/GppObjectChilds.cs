/*
 * Holds a parent object's children in a zero-based ordered list. Every operation passes straight
 * to List<GppObject>, so a bad index throws from the list.
 */
namespace Gpp {
	using System.Collections.Generic;
	//
	// オブジェクト子ならし管理クラス
	//		GppObject 配列管理クラス
	//		親型オブジェクトの子に使用
	//
	internal class GppObjectChilds {
		protected List<GppObject> _list = null ;	// リスト
		public int Count {
			get {
				return _list.Count;
			}
		}
		  public GppObject this[ int index ] {
			  get {
				  return _list[ index ];
			  }
			  set {
				  _list[ index ] = value;
			  }
		  }

		  public GppObjectChilds() {
			  _list = new List<GppObject>();
		  }
		  public void Add( GppObject cobj ) {
			  _list.Add( cobj );
		  }
		  public void Insert( int index, GppObject cobj ) {
			  _list.Insert( index, cobj );
		  }
		  /// <summary>
		  /// Removal is by position, and later children shift down one index.
		  /// </summary>
		  public void Remove( int index ) {
			  _list.RemoveAt( index );
		  }
		  public void Clear() {
			  _list.Clear();
		  }
	}
}
