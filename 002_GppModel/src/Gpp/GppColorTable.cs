/*
 * Keeps a 1-based table of colors and turns a color ID into the color to draw for a view.
 * GppColorList is seeded with a black default whose ID is 1, and Get falls back to that default
 * for any ID outside 1..Count. GppColor registers itself through its list-taking constructor: it
 * asks the list for a matching entry, adds a clone only when none is found, and then takes the ID
 * of the stored entry. CompareTo orders colors by their ARGB value only.
 */
namespace Gpp
{
	using  System.Drawing ;
	using System.Collections.Generic;

	internal class GppColorList: GppAbstractFactorList<GppColor> {
		//-------------------------------------------------- フィールド
		public GppColor DefaultColor = new GppColor();		// デフォルト色定義
		//-------------------------------------------------- コンストラクタ
		public GppColorList() {
			// Added in the constructor so the default fills slot 0, which Get maps to ID 1,
			// matching the default constructor's _id of 1.
			Add( DefaultColor );
		}
		//-------------------------------------------------- メソッド
		// 色取得
		public GppColor Get( int ID ) {	// ID:色ＩＤ
			if ( ID >= 1 && ID <= _table.Count ) {
				return  ( _table[ID - 1] );
			}	else	return ( DefaultColor );
		}
		public GppColor Get( GppView view, int ID ) {
			GppColor col = Get( ID );
			if ( view.IsDrawSpecifyColor ) {
				// Only the low 24 RGB bits are compared, so alpha is ignored: a SpecifyColor of
				// 0xFFFF0000 matches a color of 0x80FF0000. A mismatch returns the background
				// color before the solid-color check, so solid mode recolors only matching colors.
				if ( ( view.SpecifyColor.ToArgb() & 0xffffff ) != ( col.Color.ToArgb() & 0xffffff) ) {
					return ( view.GppBackgroundColor ); 
				}
			}
			if ( view.IsDrawSolidColor ) {
				return ( view.gppSolidColor );
			} else {
				return ( col );
			}
		}
	}
	//========================================
	//	色定義クラス
	//========================================
	internal class GppColor : GppAbstractFactor, System.ICloneable {
		//-------------------------------------------------- フィールド定義
		private Color _color ;	// 基本色
		//--------------------------------------------------
		// 属性アクセスこのリード専用お値のみ
		//--------------------------------------------------
		public Color Color {	// 基本色取得
			get { return _color; }
		}
		//-------------------------------------------------- コンストラクタ
		// 基本色色のみ指定
		public GppColor() {
			_type = GppFactorType.Color ;	// 形式(色)
			_id = 1;	// ＩＤ
			_color = Color.Black ;	// 基本色
		}
		public GppColor( Color Color ) {	// Color:色
			_type = GppFactorType.Color ;	// 形式(色)
			_id = 0;			// ＩＤ
			_color = Color ;	// 基本色
		}
		public GppColor( GppColorList List, Color Color ) {	// List:色テーブル, Color:色
			GppColor col ;
			_type = GppFactorType.Color ;	// 形式(色)
			_color = Color ;	// 色
			col = List.Get( this ) ;	// 既に登録済みか
			// When the list holds no match, a clone is stored instead of this instance and the
			// list's Add supplies the ID; either way this instance takes the stored entry's ID.
			if ( col == null ) {	// まだ登録されていないとき
				col = Clone() as GppColor ;	//クローン作成して、
				col._id = List.Add( col ) ;	//  登録
			}
			_id = col._id ;		// ＩＤ付与
		}
		//-------------------------------------------------- メソッド
		// インタフェース：複写インスタンス作成
		public object Clone() {
			return  ( MemberwiseClone() );
		}
		//--------------------------------------------------
		// 大小比較：基本色の比較のみ
		//--------------------------------------------------
		public override int CompareTo( object Factor ) {
			GppColor fct = Factor as GppColor ;
			// Colors compare by their signed ARGB integer, so an opaque color (0xFF in the top
			// byte) sorts below a fully transparent one.
			return  ( _color.ToArgb().CompareTo( fct._color.ToArgb() ) );
		}
	}
}
