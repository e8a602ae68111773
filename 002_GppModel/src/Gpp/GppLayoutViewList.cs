/*
 * Holds GppLayoutView instances by index, growing on demand and disposing the views it releases.
 * Reading an index creates the view when the slot is missing or null, while IsNull and SetNull
 * test and release slots without creating anything. Clear and Dispose dispose every non-null view
 * and then empty the list.
 */
using  System ;
using  System.Collections.Generic ;
using  System.Windows.Forms ;
using System.Drawing.Imaging;
using  System.Drawing.Printing ;
using  System.Drawing.Drawing2D ;

namespace  Gpp {

	internal  class  GppLayoutViewList :  IDisposable {

		private List<GppLayoutView> _list = new List<GppLayoutView>() ;

		//---------------------------------------- メソッド
		//
		// コンストラクタ
		//
		public GppLayoutViewList() {
		}
		//
		// 終了
		//
		public  void  Dispose()
		{
			Clear() ;
		}

		//
		// 属性アクセス
		//

		/**
			View配列のサイズ
		*/
		public  int  Count {
			get {  return  this._list.Count ;  }
		}

		/**
			指定のView（次元）取得/設定
		*/
		public  GppLayoutView  this[ int index ]
		{
			get {
				if ( index < 0 )  return  (null) ;

				if ( index < _list.Count ) {
					;
				}  else {
					// Pads with null slots up to and including index: with Count 2 and index 4,
					// slots 2, 3 and 4 are added, and slot 4 is then filled with a new view below.
					for ( int i = _list.Count ; !( i > index ) ; ++i ) {
						_list.Add( null ) ;
					}
				}

				if ( _list[index] == null ) {
					_list[index] = new GppLayoutView() ;
				}

				return  ( _list[index] ) ;
			}

			set {
				if ( index < 0 )  return ;
				if ( index < _list.Count ) {
					;
				}  else {
					// The setter pads the same way, so assigning far beyond Count leaves null
					// slots in between.
					for ( int i = _list.Count ; !( i > index ) ; ++i ) {
						_list.Add( null ) ;
					}
				}
				_list[index] = value ;
			}
		}

		/**
			指定のView（次元）が空か
		*/
		public  bool  IsNull( int index )
		{
			if ( index >= 0  &&  index < _list.Count ) {
				return  ( _list[index] == null ) ;
			}  else {
				// Out-of-range indexes count as empty; unlike the indexer, nothing is created
				// here.
				return  (true) ;
			}
		}
		/**
			指定のView（次元）を空に設定
		*/
		public  bool  SetNull( int index )
		{
			if ( index >= 0  &&  index < _list.Count  &&  _list[index] != null ) {
				// Returns true only when a view was actually disposed and cleared.
				_list[index].Dispose() ;
				_list[index] = null ;
				return  (true) ;
			}  else {
				return  (false) ;
			}
		}

		//---- 初期化
		public  void  Clear()
		{
			for ( int i = 0 ; i < _list.Count ; ++i ) {
				GppLayoutView view = _list[i] ;
				if ( view != null ) {
					view.Dispose() ;
					_list[i] = null ;
				}
			}
			_list.Clear() ;
		}

	}	//	End of Class GppLayoutViewList
}	//	End of Namespace
