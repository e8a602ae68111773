/*
 * Models a bitmap placed in a rectangle: it holds the image, the file it came from and its
 * position, reads and writes itself as an XML "image" element, and draws or queues the image for a
 * view. Geometry setters raise updateBounds; GetObjectBounds, GetRegion and both draw paths treat
 * a missing image or an empty rectangle as nothing to draw. InputXml either creates a new figure
 * or, through a path attribute, renews an existing one, then applies attributes and child elements
 * in document order. Draw and GetDrawItems share the same palette recoloring for specify-color and
 * solid-color views; one paints at once, the other hands a GppDrawImage to the layer drawer.
 */
using  System ;
using  System.Xml;
using  System.Drawing;
using  System.Drawing.Drawing2D;
using  System.Drawing.Imaging;
using  System.Windows.Forms;

namespace  Gpp {

	// イメージ図形オブジェクト
	public  class   GppObjectImageFigure :  GppSimpleObject {

		// オブジェクト種別個別定義

		private RectangleF _rect = new RectangleF();	// 位置と大きさ
		private Bitmap _image = null;		// ビットマップイメージ
		private string _imageName = null;		// ビットマップイメージフアイル
		//---------------------------------------- 属性参照用
		public RectangleF Rect {
			get {  return _rect;  }
			set {  _rect = value;  updateBounds = true;  }
		}
		public PointF Location {
			get {  return _rect.Location;  }
			set {  _rect.Location = value;  updateBounds = true;  }
		}
		public SizeF Size {
			get {  return _rect.Size;  }
			set {  _rect.Size = value;  updateBounds = true;  }
		}
		public Bitmap Image {
			get {  return _image;  }
			set {  _image = value;  updateBounds = true;  }
		}
		public string ImageName {
			get {  return _imageName;  }
			// Only the file name; changing it neither raises updateBounds nor reloads the image.
			set {  _imageName = value;  }
		}
		public float Sx {
			get {  return _rect.X;  }
			set {  _rect.X = value;  updateBounds = true;  }
		}
		public float Sy {
			get {  return _rect.Y;  }
			set {  _rect.Y = value;  updateBounds = true;  }
		}
		public float Cx {
			get {  return _rect.X + _rect.Width / 2;  }
			// Centers the rectangle on the value while keeping its width: with Width 20, setting
			// Cx to 50 puts X at 40.
			set {  _rect.X = value - _rect.Width / 2;  updateBounds = true;  }
		}
		public float Cy {
			get {  return _rect.Y + _rect.Height / 2;  }
			set {  _rect.Y = value - _rect.Height / 2;  updateBounds = true;  }
		}
		public float Ex {
			get {  return _rect.Right;  }
			// Moves the right edge while X stays put: with X 10, setting Ex to 30 makes Width 20;
			// a value left of X gives a negative width.
			set {  _rect.Width = value - _rect.X;  updateBounds = true;  }
		}
		public float Ey {
			get {  return _rect.Bottom;  }
			set {  _rect.Height = value - _rect.Y;  updateBounds = true;  }
		}
		public float Width {
			get {  return _rect.Width;  }
			set {  _rect.Width = value;  updateBounds = true;  }
		}
		public float Height {
			get {  return _rect.Height;  }
			set {  _rect.Height = value;  updateBounds = true;  }
		}

		//---------------------------------------- メソッド
		//
		// コンストラクタ
		//
		public GppObjectImageFigure( GppRoot Root, Bitmap Image )
			:  base( Root, GppObjectType.ImageFigure )
		{
			_image = Image ;
		}
		public GppObjectImageFigure( GppRoot Root, string Name, Bitmap Image )
			:  base( Root, GppObjectType.ImageFigure, Name )
		{
			_image = Image ;
		}
		//
		// コピー用コンストラクタ
		//
		public GppObjectImageFigure( GppObjectImageFigure Object, string Name )
			:  base( Object, Name )
		{
			_rect = Object._rect ;
			// The bitmap is cloned so the copy and the source can each dispose their own image.
			_image = (  (Object._image != null) ? (  Object._image.Clone() as Bitmap  ) : (null)  ) ;
			_imageName = Object._imageName ;
		}
		//
		// 複写インスタンス作成
		//
		public  override  GppObject  Clone( string Name )
		{
			GppObjectImageFigure  temp = new GppObjectImageFigure( this, Name ) ;
			return  (temp) ;
		}
		//
		// 終了
		//
		internal  override  void  Dispose( int ID )
		{
		}

		#region "Input/Output Xml"

		//================================================== 文書読み込み
		internal  static  void  InputXml( GppParts pparts, XmlReader xml, GppObjectImageFigure figure )
		{
			GppParts  parts = new GppParts( pparts ) ;

			if ( figure == null ) {
				// The path text is used in the Abort messages below; a new object is labeled with
				// the parent path plus ".image".
				if ( parts.path.Length == 0 )  parts.path = parts.ToString() ;
				parts.path += ".image" ;
			}  else {
				parts = pparts + figure ;
				parts.path = parts.ToString() ;
			}

			//---- 属性処理 ---------- 
			string name=null ;		// オブジェクト名称
			GppPen pen=null ;		// 図形の描線パラメータ
			string att=null, val=null ;
			if ( xml.HasAttributes ) {
				att = val = "?" ;
				try {
					while ( xml.MoveToNextAttribute() ) {
						att = xml.Name ;
						val = xml.Value ;
						// name and path are honored only while no figure exists, so they must come
						// before any other attribute; once a figure has been created they fall
						// through to the pen attribute handler.
						if ( att == "name"  &&  figure == null ) {	//オブジェクト名称
							if ( val.Length > 0 )  name = val ;
						}  else
						if ( att == "path"   &&  figure == null ) {	// 更新対象オブジェクトパス
							GppParts pathParts = pparts.GetPathParts( val ) ;	// オブジェクトパス検索
							if ( pathParts == null || pathParts.currentObject.Type != GppObjectType.ImageFigure ) {
								parts.Abort(  parts.path + ": 更新オブジェクト" + (  (pathParts == null) ? ("パス") : ("タイプ")  ) + "異常 " + att + "=" + val  ) ;
							}
							parts = pathParts ;	// 更新オブジェクトへ
							// Renew may return a copy or the same object, so all later edits go to
							// what it returns.
							figure = parts.Renew() as GppObjectImageFigure ;	// 複写作成(前と同じオブジェクトかもしれぬ)
							parts.path = parts.ToString() ;	// 位置補正
						}  else {
							//---- 以下オブジェクトタイプ図形属性定義
							if ( figure == null ) {	// 以下新規オブジェクト生成処理
								// The first drawing attribute creates the figure with whatever
								// name was read so far and adds it to the parent.
								figure = new GppObjectImageFigure( pparts.Root, name, null ) ;
								pparts.Add( figure ) ;
								parts = pparts + figure ;	// オブジェクトパス更新
								parts.path = parts.ToString() ;	// オブジェクトパス更新
							}
							// Pen attributes accumulate in the local pen, partly through ref
							// arguments, and are applied once after the loop.
							if ( att == "pen" ) {
								pen = new  GppPen( parts.Root, val ) ;
							}  else  if ( att == "display" ) {
								figure.Display = bool.Parse( val ) ;
							}  else  if ( att == "transparent" ) {
								figure.Transparent = bool.Parse( val ) ;
							}  else  if ( att == "rect" ) {
								char[] sep = {  ','  } ;
								string[] nums ;
								nums = val.Split( sep ) ;
								// Empty fields keep the current value: "5,,40," sets X to 5 and
								// Width to 40 and leaves Y and Height unchanged. Location and Size
								// are set through their properties so updateBounds is raised.
								if ( nums.Length == 4 ) {
									RectangleF r = figure.Rect ;
									string wk ;
									wk = nums[0].Trim() ;  if ( wk.Length > 0 )  {  r.X = float.Parse( wk ) ;  }
									wk = nums[1].Trim() ;  if ( wk.Length > 0 )  {  r.Y = float.Parse( wk ) ;  }
									wk = nums[2].Trim() ;  if ( wk.Length > 0 )  {  r.Width = float.Parse( wk ) ;  }
									wk = nums[3].Trim() ;  if ( wk.Length > 0 )  {  r.Height = float.Parse( wk ) ;  }
									figure.Location = r.Location ;	// オブジェクト範囲定義
									figure.Size = r.Size ;
								}  else {
									parts.Abort(  parts.path + ": 矩形定義異常(xs,ys,width,height) " + att + "=" + val  ) ;
								}
							}  else  if ( att == "location" ) {
								char[] sep = {  ','  } ;
								string[] nums ;
								nums = val.Split( sep ) ;
								if ( nums.Length == 2 ) {
									PointF pt = figure.Location ;
									string wk ;
									wk = nums[0].Trim() ;  if ( wk.Length > 0 )  {  pt.X = float.Parse( wk ) ;  }
									wk = nums[1].Trim() ;  if ( wk.Length > 0 )  {  pt.Y = float.Parse( wk ) ;  }
									figure.Location = pt ;
								}  else  if ( nums.Length == 4 ) {
									PointF pt1 = figure.Location ;
									PointF pt2 = new PointF( figure.Ex, figure.Ey ) ;
									string wk ;
									wk = nums[0].Trim() ;  if ( wk.Length > 0 )  {  pt1.X = float.Parse( wk ) ;  }
									wk = nums[1].Trim() ;  if ( wk.Length > 0 )  {  pt1.Y = float.Parse( wk ) ;  }
									wk = nums[2].Trim() ;  if ( wk.Length > 0 )  {  pt2.X = float.Parse( wk ) ;  }
									wk = nums[3].Trim() ;  if ( wk.Length > 0 )  {  pt2.Y = float.Parse( wk ) ;  }
									figure.Location = pt1 ;
									figure.Size = new SizeF( pt2.X - pt1.X, pt2.Y - pt1.Y ) ;
								}  else {
									parts.Abort(  parts.path + ": 位置定義異常(xs,ys[,xe,ye]) " + att + "=" + val  ) ;
								}
							}  else  if ( att == "size" ) {
								char[] sep = {  ','  } ;
								string[] nums ;
								nums = val.Split( sep ) ;
								if ( nums.Length == 2 ) {
									SizeF size = figure.Size ;
									string wk ;
									wk = nums[0].Trim() ;  if ( wk.Length > 0 )  {  size.Width = float.Parse( wk ) ;  }
									wk = nums[1].Trim() ;  if ( wk.Length > 0 )  {  size.Height = float.Parse( wk ) ;  }
									figure.Size = size ;	// オブジェクト範囲定義
								}  else {
									parts.Abort(  parts.path + ": 大きさ定義異常(width,height) " + att + "=" + val  ) ;
								}
							}  else  if ( att == "bitmap" ) {
								// The name is stored before loading; new Bitmap(string) loads that
								// file, and the previous image is disposed only after the load
								// succeeds.
								figure._imageName = val ;
								Bitmap bmp = new Bitmap( val ) ;
								if ( figure.Image != null ) 	figure.Image.Dispose() ;
								figure.Image = bmp ;
							}  else {
								// Any other attribute is offered to the pen parser, which may
								// update pen, att and val; a false return aborts.
								if ( !GppPen.InputXmlPenAttributes( parts, xml, ref pen, ref att, ref val ) ) {	// ペン属性定義取得
									parts.Abort(  parts.path + ": 属性定義異常 " + att + "=" + val  ) ;
								}
							}
						}
					}
				} catch  (  System.FormatException  ) {
					// Catches FormatException from bool.Parse or float.Parse and reports the
					// attribute and value last read; both start as "?" so the message always has
					// text.
					parts.Abort(  parts.path + ": 属性定義異常 " + att + "=" + val  ) ;
				}
				// Moves the reader from the attributes back to the element so IsEmptyElement and
				// Read below act on the element itself.
				xml.MoveToElement() ;
			}

			//---- 未生成時のみ ----------
			if ( figure == null ) {	// 属性判定で不明のとき
				// Reached when there were no attributes or only a name; the figure is still
				// created and added to the parent.
				figure = new GppObjectImageFigure( pparts.Root, name, null ) ;
				pparts.Add( figure ) ;
				parts = pparts + figure ;
				parts.path = parts.ToString() ;
			}
			// Applied after every attribute is read, so a pen built from several attributes is set
			// once.
			if ( pen != null )	figure.Pen = pen ;	// オブジェクト固有のペンが指定されたとき

			//
			// 空要素判定
			//
			if ( !xml.IsEmptyElement ) {

				//
				// 内容物読み込み
				//
				while ( xml.Read() ) {

					// 内容最終位置判定
					if ( xml.NodeType == XmlNodeType.EndElement ) {
						break ;
					}

					// 要素処理
					if ( xml.NodeType == XmlNodeType.Element ) {
						if ( xml.Name == "pen" ) {
							// The figure's current pen ID is passed to GppPen.InputXml, and the
							// pen it returns replaces the figure's pen.
							pen = GppPen.InputXml( parts, xml, figure.PenID ) ;
							figure.Pen = pen ;
						}  else  if ( xml.Name == "bitmap" ) {
							Bitmap bitmap = null ;
							// An empty bitmap element leaves bitmap null, so the old image is
							// disposed and the figure ends up with no image.
							InputXmlBitmap( parts, xml, ref bitmap, ref figure._imageName, "bitmap", "ビットマップ" ) ;
							if ( figure.Image != null ) 	figure.Image.Dispose() ;
							figure.Image = bitmap ;
						}  else {
							parts.Abort(  parts.path + ": テキスト図形要素定義異常(" + xml.Name + ")"  ) ;
						}

					}  else  if ( !xml.IsEmptyElement ) {
						// Any non-element node that is not an empty element, such as text content,
						// aborts.
						parts.Abort(  parts.path + ": テキスト図形内容定義異常"  ) ;
					}

				}	// end of while
			}	// end of if
		}

		internal  static  void  InputXmlBitmap( GppParts parts, XmlReader xml, ref Bitmap value, ref string imageName, string name, string title )
		{
			// Copied so that extending the path for messages does not change the caller's parts.
			parts = new GppParts( parts ) ;
			if ( parts.path.Length == 0 )  parts.path = parts.ToString() ;
			parts.path = parts.path + "." + name ;

			//---- 属性処理 ----------
			if ( xml.HasAttributes ) {
				parts.Abort(  parts.path + ": 属性定義不要"  ) ;
			}

			//
			// 空要素判定
			//
			if ( !xml.IsEmptyElement ) {

				//
				// 内容物読み込み
				//
				while ( xml.Read() ) {

					// 内容最終位置判定
					if ( xml.NodeType == XmlNodeType.EndElement ) {
						break ;
					}

					// テキスト処理
					if ( xml.NodeType == XmlNodeType.Text ) {
						// Each text node replaces any bitmap loaded earlier, disposing it first;
						// the trimmed text is both the stored name and the file that is loaded.
						if ( value != null )  value.Dispose() ;
						imageName = xml.Value.Trim() ;
						value = new Bitmap( imageName ) ;
					}  else {
						parts.Abort(  parts.path + ": " + title + "内容定義異常"  ) ;
					}

				}	// end of while
			}	// end of if
		}

		//================================================== 文書出力
		internal  static  void  OutputXml( GppParts parts, XmlWriter xml )
		{
			GppObjectImageFigure figure = parts.currentObject as GppObjectImageFigure ;

			if ( figure != null ) {

				xml.WriteStartElement( "image" ) ;

				//---- オブジェクト名称 ---- 
				if ( figure.Name.Length > 0 ) {
					xml.WriteAttributeString( "name", figure.Name ) ;
				}

				//---- 描画表示状態 ---- 
				if ( !figure.Display ) {
					xml.WriteAttributeString( "display", figure.Display.ToString() ) ;
				}

				//---- 透明状態 ---- 
				if ( figure.Transparent ) {
					xml.WriteAttributeString( "transparent", figure.Transparent.ToString() ) ;
				}

				//---- 位置と大きさ指定 ---- 
				if ( figure.Width == 0.0F  &&  figure.Height == 0.0F ) {
					xml.WriteAttributeString( "location", figure.Sx.ToString() + "," + figure.Sy.ToString() ) ;
				}  else {
					xml.WriteAttributeString( "rect", figure.Sx.ToString() + "," + figure.Sy.ToString() + "," + figure.Width.ToString() + "," + figure.Height.ToString() ) ;
				}

				//---- ビットマップイメージファイル名 ----
				if ( figure.ImageName != null  &&  figure.ImageName.Length > 0 ) {
					// Only the file name is written; the pixels are loaded again from that file on
					// input.
					xml.WriteAttributeString( "bitmap", figure.ImageName ) ;
				}

				// The pen is rebuilt from the stored ID and written by GppPen.OutputXml before the
				// element is closed.
				GppPen  pen = new GppPen( parts.Root, figure._penID ) ;
				GppPen.OutputXml( pen, xml ) ;

				xml.WriteEndElement() ;
			}
		}

		#endregion

		#region "attribute"

		internal  override  int  UseSubordinateColor( int mode, GppParentObject parent ) { return  (0) ; }	// 色テーブル使用状況
		internal  override  int  UseSubordinateFont( int mode, GppParentObject parent ) { return  (0) ; }		// 文字型使用状況
		internal  override  int  UseSubordinateLineStyle( int mode, GppParentObject parent ) { return  (0) ; }	// 線型使用状況
		internal  override  int  UseSubordinateBrush( int mode, GppParentObject parent ) { return  (0) ; }		// ブラシ使用状況

		internal  override  void  SetPen( GppPen gpen ) {		// 図形の描線パラメータ設定
			// updatePen is raised only when the pen ID actually changes.
			if ( _penID != gpen.PenID) {
				_penID = gpen.PenID ;
				updatePen = true ;
			}
		}

		internal  override  GppPen GetObjectPen( GppPen parentPen ) {	// オブジェクトペン
			GppPen pen = parentPen.Get( _penID ) ;
			// A pen without its own brush inherits the parent's brush; it is cloned first so the
			// entry returned by Get is not modified.
			if ( pen.brushID == 0  &&  parentPen.brushID != 0 ) {
				pen = pen.Clone() as GppPen ;
				pen.brushID = parentPen.brushID ;
			}
			return  (pen) ;
		}

		internal  override  Matrix GetObjectTrans( Matrix parentTrans ) {	// オブジェクト変換行列
			// The figure has no transform of its own; the parent's matrix is returned unchanged.
			return  ( parentTrans ) ;
		}

		internal  override  GppBounds  GetObjectBounds( GppLayout Layout, GppPen parentPen )	// オブジェクト範囲
		{
			GppPen pen = GetObjectPen( parentPen ) ;
			// Bounds are cached in _bounds and computed only while it is null; no image or an
			// empty rectangle caches null.
			if ( _bounds == null ) {
				GppBounds bounds = null ;
				if ( _image != null && !_rect.IsEmpty ) {
					bounds = new GppBounds( _rect ) ;
				}
				_bounds = bounds ;
			}
			return  (_bounds) ;
		}

		internal  override  GraphicsPath GetRegion( GppView view, GppLayout layout ) {
			GraphicsPath path = null ;
			// The rectangle is mapped into view space by the layout transform, which is disposed
			// after use; null means nothing would draw, and the caller owns the returned path.
			if ( _image != null  &&  !_rect.IsEmpty ) {
				path = new GraphicsPath() ;
				path.AddRectangle( _rect ) ;
				Matrix	trans = layout.GetTrans( view ) ;
				path.Transform( trans ) ;
				trans.Dispose() ;
			}
			return  (path) ;
		}

		#endregion

		#region "Draw"

		internal  override  void  GetDrawItems( GppView view, GppLayout layout, GppLayerDrawer glayer )	// 描画項目出力
		{

			// レイアウト不適合判定
			if ( !layout.IsDrawable( view ) ) {
				return ;
			}

			//---- イメージ描画
			if ( _image != null && !_rect.IsEmpty && !_transparent ) {
				float scale = layout.GetScale( view ) ;
				// At scales below 0.0001 nothing is queued.
				if ( scale >= 0.0001f ) {
					// specify color による透明化のチェック
					if ( ( view.IsDrawSpecifyColor  ||  view.IsDrawSolidColor )  &&  _image.Palette.Entries.Length == 0 ) {
						return ;	// invalid  bitmap
					}
					GppDrawImage dit = new GppDrawImage() ;
					dit.rect = _rect ;
					dit.image = _image ;
					dit.trans = layout.GetTrans( view ) ;

					ColorPalette  palette, dstPalette ;
					int  color, wkcol, i ;
					Color col ;

					if ( view.IsDrawSpecifyColor ) {
						// Image.Palette returns a new copy on each read, so palette and dstPalette
						// are separate and editing dstPalette leaves the bitmap unchanged; the
						// result is carried in dit.palette.
						palette = dit.image.Palette ;
						dstPalette = dit.image.Palette ;
						color = ( view.SpecifyColor.ToArgb() & 0xffffff ) ;

						for ( i = 0 ; i < palette.Entries.Length ; ++i ) {
							col = palette.Entries[i] ;
							wkcol = col.ToArgb() ;
							// Entries whose RGB equals SpecifyColor, ignoring alpha, are kept or
							// replaced by SolidColor; all others, and ARGB 0, become Color.Empty.
							// With SpecifyColor blue, 0xFF0000FF stays and 0xFFFF0000 is cleared.
							if ( wkcol != 0  &&  ( wkcol & 0xffffff ) == color ) {
								dstPalette.Entries[i] = (  view.IsDrawSolidColor  ) ? (  view.SolidColor  ) : (  palette.Entries[i]  ) ;
							}  else {
								dstPalette.Entries[i] = Color.Empty ;
							}
						}
						dit.palette = dstPalette ;
					}  else if ( view.IsDrawSolidColor ) {
						palette = dit.image.Palette ;
						dstPalette = dit.image.Palette ;

						for ( i = 0 ; i < palette.Entries.Length ; ++i ) {
							col = palette.Entries[i] ;
							wkcol = col.ToArgb() ;
							// Solid mode paints every nonzero, non-white entry in SolidColor and
							// clears white: 0xFF123456 becomes SolidColor, 0xFFFFFFFF becomes
							// Empty.
							if ( wkcol != 0  &&  ( wkcol & 0xffffff ) != 0xffffff ) {
								dstPalette.Entries[i] = view.SolidColor ;
							}  else {
								dstPalette.Entries[i] = Color.Empty ;
							}
						}
						dit.palette = dstPalette ;
					}

					// オブジェクト描画
					glayer.AddItem( dit ) ;
				}
			}

			// Clears the object's change flags for this layout after the item has been produced.
			ResetUpdate( layout ) ;	// オブジェクト属性変更フラグリセット
		}

		/// <summary>
		/// Uses the same checks and recoloring as GetDrawItems, but each case paints at once
		/// through GppDrawImage.Draw instead of queuing the item.
		/// </summary>
		internal  override  void  Draw( GppView view, GppLayout layout )	// オブジェクト描画
		{
			// レイアウト不適合判定
			if ( !layout.IsDrawable( view ) ) {
				return ;
			}

			//---- イメージ描画
			if ( _image != null && !_rect.IsEmpty && !_transparent ) {
				float  scale = layout.GetScale( view ) ;
				if ( scale >= 0.0001f ) {
					// specify color による透明化のチェック
					if ( ( view.IsDrawSpecifyColor  ||  view.IsDrawSolidColor )  &&  _image.Palette.Entries.Length == 0 ) {
						return ;	// invalid  bitmap
					}
					GppDrawImage dit = new GppDrawImage() ;
					dit.rect = _rect ;
					dit.image = _image ;
					dit.trans = layout.GetTrans( view ) ;

					ColorPalette  palette, dstPalette ;
					int  color, wkcol, i ;
					Color col ;

					if ( view.IsDrawSpecifyColor ) {
						palette = dit.image.Palette ;
						dstPalette = dit.image.Palette ;
						color = ( view.SpecifyColor.ToArgb() & 0xffffff ) ;

						for ( i = 0 ; i < palette.Entries.Length ; ++i ) {
							col = palette.Entries[i] ;
							wkcol = col.ToArgb() ;
							if ( wkcol != 0  &&  ( wkcol & 0xffffff ) == color ) {
								dstPalette.Entries[i] = (  view.IsDrawSolidColor  ) ? (  view.SolidColor  ) : (  palette.Entries[i]  ) ;
							}  else {
								dstPalette.Entries[i] = Color.Empty ;
							}
						}
						dit.palette = dstPalette ;
						dit.Draw( view, null, 0 ) ;
					}  else if ( view.IsDrawSolidColor ) {
						palette = dit.image.Palette ;
						dstPalette = dit.image.Palette ;

						for ( i = 0 ; i < palette.Entries.Length ; ++i ) {
							col = palette.Entries[i] ;
							wkcol = col.ToArgb() ;
							if ( wkcol != 0  &&  ( wkcol & 0xffffff ) != 0xffffff ) {
								dstPalette.Entries[i] = view.SolidColor ;
							}  else {
								dstPalette.Entries[i] = Color.Empty ;
							}
						}
						dit.palette = dstPalette ;
						dit.Draw( view, null, 0 ) ;
					}  else {
						dit.Draw( view, null, 0 ) ;
					}
				}
			}

			ResetUpdate( layout ) ;	// オブジェクト属性変更フラグリセット
		}

		#endregion
	}
}
