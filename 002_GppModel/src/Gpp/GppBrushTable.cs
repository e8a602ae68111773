/*
 * Registers solid and multi-colour linear gradient brushes in a one-based table whose first entry
 * is a black solid default brush, and chooses the brush a view draws with. A GppBrush built with a
 * list looks for an equal registered brush and takes its ID, or else registers a clone, so equal
 * brushes share one ID. Get(view, ID) can replace the brush with the view's background brush or
 * the view's solid brush, depending on the view's drawing modes.
 */
namespace Gpp
{
	using  System.Drawing ;
	using  System.Drawing.Drawing2D ;

	internal class GppBrushList: GppAbstractFactorList<GppBrush> {
		//-------------------------------------------------- フィールド
		public GppBrush DefaultBrush = new GppBrush();		// デフォルトブラシ定義
		//-------------------------------------------------- コンストラクタ
		public GppBrushList() {
			// The default brush already carries ID 1 and is added first, so the count that Add
			// returns is also 1.
			Add( DefaultBrush );
		}
		//-------------------------------------------------- メソッド
		// ブラシ取得
		public GppBrush Get( int ID ) {	// ID:ブラシＩＤ
			// IDs outside 1..Count, including 0 for an unregistered brush, give the default brush
			// rather than the exception the base indexer throws.
			if ( ID >= 1 && ID <= _table.Count ) {
				return  ( _table[ID - 1] );
			}	else	return ( DefaultBrush );
		}
		public GppBrush Get( GppView view, int ID ) {
			GppBrush brush = Get( ID );
			if ( view.IsDrawSpecifyColor ) {
				// Only RGB is compared, because masking with 0xffffff drops alpha. A brush of
				// another colour is drawn with the background brush and skips the solid-colour
				// step.
				if ( ( view.SpecifyColor.ToArgb() & 0xffffff ) != ( brush.Color.ToArgb() & 0xffffff) ) {
					return ( view.GppBackgroundBrush );
				}
			}
			if ( view.IsDrawSolidColor ) {
				return ( view.gppSolidBrush );
			} else {
				return ( brush );
			}
		}
	}
	//========================================
	//	線形グラデーション情報クラス
	//========================================
	internal class GppBrushLinearGradient {
		public float Angle ;		// 角度
		public Color[] Colors ;		// 色
		public float[] Positions ;	// 色の位置(0～1)
	}
	//========================================
	//	ブラシ定義クラス
	//========================================
	internal class GppBrush : GppAbstractFactor, System.ICloneable {
		//-------------------------------------------------- フィールド定義
		internal GppBrushFactorType _brushType ;	// ブラシ種別
		internal object _brushInfo ;	// グラデーション情報(GppBrushLinearGradient)
		private Color _color ;	// 基本色
		private Brush _brush ;	// ブラシ
		//--------------------------------------------------
		// 属性アクセスこのリード専用お値のみ
		//--------------------------------------------------
		public Brush Brush {	// ブラシ取得
			get { return _brush; }
		}
		public Color Color {	// 基本色取得(グラデーションは開始色)
			get { return _color; }
		}
		//-------------------------------------------------- コンストラクタ
		// 基本色黒の単色ブラシ
		public GppBrush() : this( Color.Black ) {
			// This brush goes into the table without Register, so its ID is set directly to the
			// first slot.
			_id = 1;	// ＩＤ
		}
		// 単色ブラシ(未登録)
		public GppBrush( Color Color ) {	// Color:色
			_type = GppFactorType.Brush ;	// 形式(ブラシ)
			_id = 0;			// ＩＤ
			_brushType = GppBrushFactorType.Solid ;
			_color = Color ;	// 基本色
			_brush = new SolidBrush( Color ) ;
		}
		public GppBrush( GppBrushList List, Color Color ) : this( Color ) {	// List:ブラシテーブル, Color:色
			Register( List ) ;
		}
		public GppBrush( GppBrushList List, float Angle, Color[] Colors )	// 2色グラデーション
			: this( List, Angle, Colors, new float[] { 0.0f, 1.0f } ) {
		}
		public GppBrush( GppBrushList List, float Angle, Color[] Colors, float[] Positions ) {
			GppBrushLinearGradient info = new GppBrushLinearGradient() ;
			info.Angle = Angle ;
			info.Colors = Colors ;
			info.Positions = Positions ;
			_type = GppFactorType.Brush ;	// 形式(ブラシ)
			_brushType = GppBrushFactorType.LinearGradient ;
			_brushInfo = info ;
			_color = Colors[0] ;
			// The stored brush spans a unit square; GetLinearGradientBrush can build another one
			// fitted to a given rectangle.
			_brush = GetLinearGradientBrush( new RectangleF( 0, 0, 1, 1 ) ) ;
			Register( List ) ;
		}
		//-------------------------------------------------- メソッド
		// 登録済みならそのＩＤ、まだならクローンを登録
		private void Register( GppBrushList List ) {
			GppBrush brush = List.Get( this ) ;	// 既に登録済みか
			if ( brush == null ) {	// まだ登録されていないとき
				// MemberwiseClone is shallow, so the table entry is a separate object that shares
				// this brush's GDI+ Brush and gradient info.
				brush = Clone() as GppBrush ;	//クローン作成して、
				brush._id = List.Add( brush ) ;	//  登録
			}
			_id = brush._id ;		// ＩＤ付与
		}
		// 範囲に合わせた線形グラデーションブラシ作成
		public Brush GetLinearGradientBrush( RectangleF rect ) {
			GppBrushLinearGradient info = _brushInfo as GppBrushLinearGradient ;
			Color[] colors = info.Colors ;
			LinearGradientBrush brush = new LinearGradientBrush( rect, colors[0], colors[colors.Length - 1], info.Angle ) ;
			// The two-colour constructor uses positions 0 and 1. ColorBlend needs Positions to be
			// as long as Colors, starting at 0 and ending at 1.
			ColorBlend blend = new ColorBlend( colors.Length ) ;
			blend.Colors = colors ;
			blend.Positions = info.Positions ;
			brush.InterpolationColors = blend ;
			return  ( brush );
		}
		// インタフェース：複写インスタンス作成
		public object Clone() {
			return  ( MemberwiseClone() );
		}
		//--------------------------------------------------
		// 大小比較：種別、色、角度、位置
		//--------------------------------------------------
		public override int CompareTo( object Factor ) {
			GppBrush fct = Factor as GppBrush ;
			int r = _brushType.CompareTo( fct._brushType ) ;
			// Brushes of different kinds order by kind. Solid brushes then compare by ARGB colour
			// alone, so their gradient info is not read.
			if ( r != 0 || _brushType == GppBrushFactorType.Solid ) {
				return  ( r != 0 ? r : _color.ToArgb().CompareTo( fct._color.ToArgb() ) );
			}
			GppBrushLinearGradient me = _brushInfo as GppBrushLinearGradient ;
			GppBrushLinearGradient it = fct._brushInfo as GppBrushLinearGradient ;
			r = me.Angle.CompareTo( it.Angle ) ;
			// Gradients compare angle, then colour count, then each colour with its position. For
			// example, two 90 degree red-to-blue brushes with positions 0 and 1 compare as 0 and
			// share one ID.
			if ( r == 0 )	r = me.Colors.Length.CompareTo( it.Colors.Length ) ;
			for ( int i = 0 ; r == 0 && i < me.Colors.Length ; i++ ) {
				r = me.Colors[i].ToArgb().CompareTo( it.Colors[i].ToArgb() ) ;
				if ( r == 0 )	r = me.Positions[i].CompareTo( it.Positions[i] ) ;
			}
			return  ( r );
		}
	}
}
