/*
 * Implements a figure that holds child objects and gives them their own coordinate system: a
 * location, size, scale, rotation angle and post-rotation offset. Property setters set the
 * inherited updateTrans or updateBounds flags, and GetObjectTrans turns the stored values into a
 * matrix prepended to the parent's. InputXml and OutputXml read and write those values as XML
 * attributes and hand each child element or child object to the reader or writer for its type.
 * GetObjectBounds, GetRegion, GetDrawItems and Draw walk the visible child layouts to build
 * bounds, regions and drawing output, either drawing children directly or rendering them once into
 * a cached bitmap when buffering is on. Per-figure counts of descendants that depend on the
 * inherited color, font, line style or brush are added up through NoticeChangeChilds and decide
 * when cached bounds or the bitmap are out of date.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;


namespace Gpp
{
	/// <summary>
	/// 図形オブジェクトクラス。派生スタイルを作る場合は、このクラスをベースにオーバーライドしていくといいかと思います。
	/// </summary>
	public class GppObjectFigure : GppParentObject
	{
		/// <summary>図形のX座標とY座標とX方向のサイズとY方向のサイズを取得します。</summary>
		public RectangleF Rect { get { return _rect; } }
		/// <summary>図形のX座標とY座標を取得または設定します。</summary>
		public PointF Location { get { return _rect.Location; } set { _rect.Location = value; updateTrans = true; } }
		/// <summary>図形のX方向のサイズとY方向のサイズを取得または設定します。</summary>
		public SizeF Size { get { return _rect.Size; } set { _rect.Size = value; _isNonWidth = (_rect.Width == 0) ? true : false; _isNonHeight = (_rect.Height == 0) ? true : false; updateTrans = true; } }
		/// <summary>図形のX座標を取得または設定します。</summary>
		public float Sx { get { return _rect.X; } set { _rect.X = value; updateTrans = true; } }
		/// <summary>図形のY座標を取得または設定します。</summary>
		public float Sy { get { return _rect.Y; } set { _rect.Y = value; updateTrans = true; } }
		/// <summary>図形のX座標方向の中心座標を取得または設定します。</summary>
		public float Cx { get { return _rect.X + _rect.Width / 2.0f; } set { _rect.X = value - _rect.Width / 2.0f; updateTrans = true; } }
		/// <summary>図形のY座標方向の中心座標を取得または設定します。</summary>
		public float Cy { get { return _rect.Y + _rect.Height / 2.0f; } set { _rect.Y = value - _rect.Height / 2.0f; updateTrans = true; } }
		/// <summary>図形のX方向の終端位置を取得または設定します。</summary>
		public float Ex { get { return _rect.Right; } set { _rect.Width = value - _rect.X; _isNonWidth = (_rect.Width == 0) ? true : false; updateBounds = true; } }
		/// <summary>図形のY方向の終端位置を取得または設定します。</summary>
		public float Ey { get { return _rect.Bottom; } set { _rect.Height = value - _rect.Y; _isNonHeight = (_rect.Height == 0) ? true : false; updateBounds = true; } }
		/// <summary>図形のX方向のサイズを取得または設定します。</summary>
		public float Width { get { return _rect.Width; } set { _rect.Width = value; _isNonWidth = (_rect.Width == 0) ? true : false; updateBounds = true; } }
		/// <summary>図形のY方向のサイズを取得または設定します。</summary>
		public float Height { get { return _rect.Height; } set { _rect.Height = value; _isNonHeight = (_rect.Height == 0) ? true : false; updateBounds = true; } }
		/// <summary>図形のX方向拡大率(100%なら1.0)を取得または設定します。</summary>
		public float ScaleX { get { return _scaleX; } set { _scaleX = value; updateTrans = true; } }
		/// <summary>図形のY方向拡大率(100%なら1.0)を取得または設定します。</summary>
		public float ScaleY { get { return _scaleY; } set { _scaleY = value; updateTrans = true; } }
		/// <summary>図形内もしくは親図形座標系の座標を回転する角度（単位は度）を取得または設定します。</summary>
		public float Angle { get { return _angle; } set { _angle = value; updateTrans = true; } }
		/// <summary>回転後の座標を移動するオフセットのX座標を取得または設定します。</summary>
		public float OffsetX { get { return _offsetX; } set { _offsetX = value; updateTrans = true; } }
		/// <summary>回転後の座標を移動するオフセットのY座標を取得または設定します。</summary>
		public float OffsetY { get { return _offsetY; } set { _offsetY = value; updateTrans = true; } }
		/// <summary>クリッピングの有効／無効を取得または設定します。</summary>
		public bool Clipping { get { return _clipping; } set { _clipping = value; } }
		/// <summary>バッファリングの有効／無効を取得または設定します。</summary>
		public bool Buffering { get { return _buffering; } set { _buffering = value; } }
		/// <summary>バッファリングのデータが存在するか否かを取得します。</summary>
		public bool IsBufferingDataExist { get { return (_drawBuffer != null) ? true : false; } }

		// プロパティを使用しない各種内部用フィールド変数
		private RectangleF _rect = new RectangleF();		// X/Y/Width/Height
		/// <summary>
		/// True while the width is 0; the Size, Width and Ex setters keep it in step with the
		/// rectangle, and OutputXml uses it to choose between a location and a rect attribute. It
		/// starts true because the rectangle starts empty.
		/// </summary>
		private bool _isNonWidth = true;
		private bool _isNonHeight = true;
		/// <summary>
		/// Scale factors applied in GetObjectTrans; a value of 1 means no scaling, and that step is
		/// skipped.
		/// </summary>
		private float _scaleX = 1.0f;						// 100%
		private float _scaleY = 1.0f;
		/// <summary>
		/// Rotation in degrees, applied in GetObjectTrans about the centre point (Width/2,
		/// Height/2) of the figure's own coordinate system.
		/// </summary>
		private float _angle = 0.0f;						// 回転角度(指定された値を右回りに回転する)
		/// <summary>
		/// The offset is the last step prepended in GetObjectTrans, so it is measured along the
		/// axes after they have been rotated and scaled.
		/// </summary>
		private float _offsetX = 0.0f;						// 回転後移動位置(指定された値を右回りに回転後、指定座標へ移動する)
		private float _offsetY = 0.0f;
		/// <summary>
		/// Clipping only takes effect when both the width and the height are non-zero; the bounds
		/// and drawing code checks all three together.
		/// </summary>
		private bool _clipping = false;					// クリッピング
		// その他
		private int _countOfUseSubordinateColor = 0;		// 指定色の使用可能するオブジェクトの出現個数
		/// <summary>
		/// These counts are totals contributed by descendants through NoticeChangeChilds. A count
		/// above zero turns on the check that compares the current pen's ID or width against the
		/// value captured when the bounds or bitmap were built.
		/// </summary>
		private int _countOfUseSubordinateFont = 0;		// 指定フォントの使用可能するオブジェクトの出現個数
		private int _countOfUseSubordinateLineStyle = 0;	// 指定線種の使用可能するオブジェクトの出現個数
		private int _countOfUseSubordinateBrush = 0;		// 指定塗り潰し色の使用可能するオブジェクトの出現個数
		/// <summary>
		/// The color ID, brush ID and view option value are captured when the bitmap buffer is
		/// rebuilt. Later draws compare them with the current pen and view to decide whether the
		/// bitmap is stale.
		/// </summary>
		private int _objectColorID = 0;					// バッファ生成時の色
		/// <summary>
		/// The font ID and line width are captured by GetObjectBounds. SetPen and GetObjectBounds
		/// compare them against a new pen to decide whether the bounds need to be recomputed.
		/// </summary>
		private int _objectFontID = 0;					// バッファ生成時のフォント定義
		private float _objectLineWidth = 0.0f;				// バッファ生成時の線種幅
		private int _objectBrushID = 0;					// バッファ生成時の塗り潰し色
		/// <summary>
		/// A mismatch with view.viewOptionValue forces the bitmap buffer to be rebuilt.
		/// </summary>
		private int _viewOptionValue = 0;                  // バッファ生成時のビューの表示用オプション値
		// バッファリング
		private bool _buffering = false;
		/// <summary>
		/// Cached rendering of the children, used only when both Buffering and view.BufferingDraw
		/// are true. It is released by ResetBuffer and Dispose.
		/// </summary>
		private Bitmap _drawBuffer = null;



		/// <summary>
		/// オブジェクトクラスを初期化し、オブジェクト名にルートに登録されている名前（例：Figure4）を付けます。
		/// メソッド の終了時にこのオブジェクトは参照されにくい状態 (WeakReference) で親、ルートに登録されます。
		/// </summary>
		/// <param name="Root">登録先のGppRootクラスのインスタンス。</param>
		public GppObjectFigure(GppRoot Root)
		: base(Root, GppObjectType.Figure)
		{}


		/// <summary>
		/// オブジェクトクラスを初期化し、オブジェクト名を指定します。
		/// メソッド の終了時にこのオブジェクトは参照されにくい状態 (WeakReference) で親、ルートに登録されます。
		/// </summary>
		/// <param name="Root">登録先のGppRootクラスのインスタンス。</param>
		/// <param name="Name">オブジェクトの名前。</param>
		public GppObjectFigure(GppRoot Root, string Name)
		: base(Root, GppObjectType.Figure, Name)
		{}



		/// <summary>
		/// GppObjectFigureクラスのインスタンスをオブジェクトを指定してコピーしたオブジェクトを初期化し、オブジェクト名を指定します。
		/// GppObjectFigureクラスや継承したクラスのインスタンスのみ、このコンストラクタを呼び出す事が可能です。
		/// メソッドの終了時にこのオブジェクトは参照されにくい状態（WeakReference）で親、ルートに登録されます。
		/// </summary>
		/// <param name="Object">コピー元となるGppObjectFigureクラスのインスタンス。</param>
		/// <param name="Name">コピー後のオブジェクトの名前。</param>
		public GppObjectFigure(GppObjectFigure Object, string Name)
		: base(Object, Name)
		{
			// その他のフィールド変数をコピー
			_rect = Object._rect;
			// Copies every geometric and transform value directly into the fields, so no update
			// flags are raised by going through the setters.
			_isNonWidth = Object._isNonWidth;
			_isNonHeight = Object._isNonHeight;
			_scaleX = Object._scaleX;
			_scaleY = Object._scaleY;
			_angle = Object._angle;
			_offsetX = Object._offsetX;
			_offsetY = Object._offsetY;
			_clipping = Object._clipping;
			// その他
			_countOfUseSubordinateColor = Object._countOfUseSubordinateColor;
			// The copy starts with the same descendant counts and captured IDs as the source, so
			// its staleness checks begin in the same state.
			_countOfUseSubordinateFont = Object._countOfUseSubordinateFont;
			_countOfUseSubordinateLineStyle = Object._countOfUseSubordinateLineStyle;
			_countOfUseSubordinateBrush = Object._countOfUseSubordinateBrush;
			_objectColorID = Object._objectColorID;
			_objectFontID = Object._objectFontID;
			_objectLineWidth = Object._objectLineWidth;
			_objectBrushID = Object._objectBrushID;
			_viewOptionValue = Object._viewOptionValue;
			// バッファリング
			_buffering = Object._buffering;
			// The bitmap is cloned so that each figure owns its own buffer, and disposing one
			// figure's buffer leaves the other's untouched.
			_drawBuffer = (Object._drawBuffer != null) ? (Object._drawBuffer.Clone() as Bitmap) : null;
			// レイアウト計画の作成を保留して、現在の計画を引き継ぐ
			layerNo = Object.LayerNo;
		}


		/// <summary>
		/// オブジェクトクラスをコピーする。
		/// メソッドの終了時にこのオブジェクトは参照されにくい状態（WeakReference）で親、ルートに登録されます。
		/// </summary>
		/// <param name="Name">クローン後のオブジェクトの名前。</param>
		/// <returns>ObjectクラスのcloneメソッドはGppObject型を返却しますので、
		/// 呼び出し側で適切なGppObjectの派生クラス型に変換する必要があります。</returns>
		public override GppObject Clone(string Name)
		{
			// Goes through the copy constructor, so the new figure gets cloned state, a cloned
			// buffer and the source's layer number.
			GppObjectFigure figure = new GppObjectFigure(this, Name);
			return(figure);
		}



		/// <summary>
		/// 描画バッファリングされたデータを削除します。
		/// </summary>
		public void ResetBuffer()
		{
			// Disposing and nulling the bitmap makes the next buffered draw rebuild it.
			if (_drawBuffer != null) {
				_drawBuffer.Dispose();
				_drawBuffer = null;
			}
			// Clearing the cached bounds makes the next GetObjectBounds call recompute them from
			// the children.
			_bounds = null;
		}


		/// <summary>
		/// 廃棄時に呼び出されるメソッド。必要に応じて派生クラスでオーバーライドしてください。
		/// </summary>
		/// <param name="ID">廃棄するid。</param>
		internal override void Dispose(int ID)
		{
			// Releases only the bitmap; the ID argument is not used here.
			if (_drawBuffer != null) {
				_drawBuffer.Dispose();
			}
		}



		// XMLファイルから読み込む
		internal static void InputXml(GppParts pparts, XmlReader xml, int attrIndex, GppObjectFigure figure)
		{
			// Works on a copy of the parent's path parts, so re-targeting the path below leaves
			// the caller's pparts value untouched.
			GppParts figureParts = new GppParts(pparts);

			// オブジェクトのパス名（.figure）を連結する
			if(figure == null)
			{
				// With no figure yet, the path used in error messages is the parent's path with
				// ".figure" appended. The parent's path is built from its parts first if it is
				// still empty.
				if(figureParts.path.Length == 0)
					figureParts.path = figureParts.ToString();
				// Example: a parent path "root.figure" gives "root.figure.figure" until the real
				// figure exists.
				figureParts.path += ".figure";
			}
			// オブジェクトのパス名（figure）を付け替える
			else
			{
				// When an existing figure is passed in, the path is rebuilt to point at that
				// figure itself.
				figureParts = pparts + figure;
				figureParts.path = figureParts.ToString();
			}

			// 属性定義部を解析する

			// 作成する図形の名前（属性名が name の場合のみ有効）
			string	objectName = null;
			// 線種
			GppPen pen = null;
			// 座標系パラメータ
			if(xml.HasAttributes) {
				// Starting with "?" gives the error message in the catch block something to show
				// if parsing fails before any attribute is read.
				string aname = "?";
				string avalue = "?";
				try {
					// attrIndex moves forward together with the reader's attribute cursor, so it
					// always holds the index of the attribute being handled.
					for( ; xml.MoveToNextAttribute(); attrIndex++) {
						aname = xml.Name;
						avalue = xml.Value;
						// 追加・削除・ソートオブジェクトが返ってきた場合
						if (figure == null && attrIndex == 0) {
							// 任意のオブジェクトに対する操作要求の場合
							// クローン
							// 追加
							// 置き換え
							// 削除
							// 取得
							// ソート
							// 再描画要求
							xml.MoveToAttribute(attrIndex);
							// Only the first attribute of an element that has no figure yet is
							// checked for an operation keyword, so the keyword must be the first
							// attribute.
							aname = xml.Name;
							avalue = xml.Value;
							// Operation keywords hand the rest of the element, starting at the
							// next attribute, to InputXmlObjectOperation. Figure parsing stops
							// here.
							if (aname == "clone" || aname == "add" || aname == "insert" ||  aname == "remove" || aname == "get" || aname == "order" || aname == "redraw") {
								pparts.InputXmlObjectOperation(xml, attrIndex + 1, aname, avalue);
								return;
							}
						}

						// 名前属性？
						if (aname == "name" && figure == null) {
							// An empty name is ignored. The name and path attributes are only
							// treated specially while no figure exists, so they have to come
							// before any other attribute.
							if (avalue.Length > 0)
								objectName = avalue;
						}

						// オブジェクトパス名属性？
						else if (aname == "path" && figure == null) {
							// パス解析
							GppParts pathParts = pparts.GetPathParts(avalue);
							// A path that cannot be resolved is reported through Abort, with the
							// attribute shown in the message.
							if (pathParts == null)
								figureParts.Abort(figureParts.path + ": 更新オブジェクトパス異常 " + aname + "=" + avalue);

							// オブジェクトのパス名（figure）を付け替える
							figureParts = pathParts;
							// Subtracting one from the parts gives the parent of the addressed
							// object, and that parent becomes the container used by the
							// type-specific readers below.
							pparts = figureParts - 1;

							// パスが指すオブジェクトを更新する
							GppObject obj = figureParts.Renew();
							// Every type except a plain figure is handed to its own reader along
							// with the reader position, and this method returns. A plain figure
							// keeps being parsed here against the existing object.
							switch (figureParts.Type) {
							// 図形の場合
							case GppObjectType.Figure:
								// From here on the remaining attributes update this existing
								// figure instead of creating a new one.
								figure = (obj as GppObjectFigure);
								figureParts.path = figureParts.ToString();
								break;
							// 選択図形の場合
							case GppObjectType.Switch:
								GppObjectSwitchFigure.InputXml(pparts, xml, (obj as GppObjectSwitchFigure));
								return;
							// 折れ線の場合
							case GppObjectType.LineFigure:
								GppObjectLineFigure.InputXml(pparts, xml, (obj as GppObjectLineFigure));
								return;
							// パターン塗り潰しの場合
							case GppObjectType.FillFigure:
								GppObjectFillFigure.InputXml(pparts, xml, (obj as GppObjectFillFigure));
								return;
							// テキスト図形の場合
							case GppObjectType.TextFigure:
								GppObjectTextFigure.InputXml(pparts, xml, (obj as GppObjectTextFigure));
								return;
							// 画像図形の場合
							case GppObjectType.ImageFigure:
								GppObjectImageFigure.InputXml(pparts, xml, (obj as GppObjectImageFigure));
								return;
							}
						}

						else {

							// 名前属性、オブジェクトパス名属性以外は
							// 常に図形へのパスで作成する
							if (figure == null) {
								// 図形オブジェクトを作成する
								figure = new GppObjectFigure(pparts.Root, objectName);
								// 図形生成
								pparts.Add(figure);
								// オブジェクトのパス名（figure）を付け替える
								figureParts = pparts + figure;
								// The figure is created lazily, on the first attribute that is
								// neither name nor path. This lets an earlier name attribute be
								// used, and objectName may still be null at this point.
								figureParts.path = figureParts.ToString();
							}

							// 部品要素
							if (aname == "pen")
								pen = new GppPen(figureParts.Root, avalue);

							// レイヤ属性
							else if (aname == "layer")
								figure.LayerNo = byte.Parse(avalue);

							// 表示属性／非表示属性
							else if (aname == "display")
								figure.Display = bool.Parse(avalue);

							// 透過属性
							else if (aname == "transparent")
								figure.Transparent = bool.Parse(avalue);

							// 座標属性
							else if (aname == "rect") {
								// The rect attribute needs exactly four comma-separated fields. A
								// blank field keeps the current value; for example "10,,30,"
								// changes only X and Width.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 4) {
									RectangleF rect = figure.Rect;
									string s = arg[0].Trim();
									if (s.Length > 0)
										rect.X = float.Parse(s);
									s = arg[1].Trim();
									if (s.Length > 0)
										rect.Y = float.Parse(s);
									s = arg[2].Trim();
									if (s.Length > 0)
										rect.Width = float.Parse(s);
									s = arg[3].Trim();
									if (s.Length > 0)
										rect.Height = float.Parse(s);
									// Assigning through Location and Size updates the zero-size
									// flags and sets updateTrans.
									figure.Location = rect.Location;
									figure.Size = rect.Size;
								}
								else
									figureParts.Abort(figureParts.path + ": 矩形定義異常(xs,ys,width,height) " + aname + "=" + avalue);
							}

							// 位置属性
							else if (aname == "location") {
								// With two fields only the start point changes. With four fields,
								// the end point defaults to the current Ex,Ey and the size becomes
								// end minus start.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 2) {
									PointF dpos = figure.Location;
									string s = arg[0].Trim();
									if (s.Length > 0)
										dpos.X = float.Parse(s);
									s = arg[1].Trim();
									if (s.Length > 0)
										dpos.Y = float.Parse(s);
									figure.Location = dpos;
								}
								else
								if (arg.Length == 4) {
									// Example: "10,20,50,80" gives location (10,20) and size
									// (40,60). "10,20,," keeps the current end point and resizes
									// to fit it.
									PointF dpos = figure.Location;
									PointF dpos2 = new PointF(figure.Ex, figure.Ey);
									string s = arg[0].Trim();
									if (s.Length > 0)
										dpos.X = float.Parse(s);
									s = arg[1].Trim();
									if (s.Length > 0)
										dpos.Y = float.Parse(s);
									s = arg[2].Trim();
									if (s.Length > 0)
										dpos2.X = float.Parse(s);
									s = arg[3].Trim();
									if (s.Length > 0)
										dpos2.Y = float.Parse(s);
									figure.Location = dpos;
									figure.Size = new SizeF(dpos2.X - dpos.X, dpos2.Y - dpos.Y);
								}
								else
									figureParts.Abort(figureParts.path + ": 位置定義異常(xs,ys[,xe,ye]) " + aname + "=" + avalue);
							}

							// サイズ属性
							else if (aname == "size") {
								// The size attribute takes exactly two fields, width and height; a
								// blank field keeps its current value.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 2) {
									SizeF size = figure.Size;
									string s = arg[0].Trim();
									if (s.Length > 0)
										size.Width = float.Parse(s);
									s = arg[1].Trim();
									if (s.Length > 0)
										size.Height = float.Parse(s);
									figure.Size = size;
								}
								else
									figureParts.Abort(figureParts.path + ": 大きさ定義異常(width,height) " + aname + "=" + avalue);
							}

							// 拡大率属性
							else if (aname == "scale") {
								// A single scale value applies to both axes. A "%" suffix divides
								// the value by 100, so "150%" and "1.5" both give 1.5.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 1) {
									string s = arg[0].Trim();
									if (s.Length > 0) {
										bool isPercent = false;
										if (s.IndexOf("%") >= 0) {
											// Remove cuts the string at the "%" sign, so anything
											// after the sign is dropped as well.
											s = s.Remove(s.IndexOf("%"));
											isPercent = true;
										}
										float f = float.Parse(s);
										if (isPercent)
											f /= 100.0f;
										figure.ScaleX = f;
										figure.ScaleY = f;
									}
								}
								else
								if (arg.Length == 2) {
									string s = arg[0].Trim();
									if (s.Length > 0) {
										bool isPercent = false;
										if (s.IndexOf("%") >= 0) {
											s = s.Remove(s.IndexOf("%"));
											isPercent = true;
										}
										float f = float.Parse(s);
										if (isPercent)
											f /= 100.0f;
										figure.ScaleX = f;
									}
									s = arg[1].Trim();
									if (s.Length > 0) {
										bool isPercent = false;
										if (s.IndexOf("%") >= 0) {
											s = s.Remove(s.IndexOf("%"));
											isPercent = true;
										}
										float f = float.Parse(s);
										if (isPercent)
											f /= 100.0f;
										figure.ScaleY = f;
									}
								}
								else
									figureParts.Abort(figureParts.path + ": 拡大率定義異常(xt[%],yt[%]) " + aname + "=" + avalue);
							}

							// 回転角属性
							else if (aname == "angle") {
								// The angle attribute takes exactly one value in degrees; a blank
								// value leaves the angle unchanged.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 1) {
									string s = arg[0].Trim();
									if (s.Length > 0)
										figure.Angle = float.Parse(s);
								}
								else
									figureParts.Abort(figureParts.path + ": 回転角定義異常 " + aname + "=" + avalue);
							}

							// 回転後の移動位置属性
							else if (aname == "offset") {
								// The offset attribute takes exactly two fields, x and y; a blank
								// field keeps its current value.
								char[] buf = {','};
								string[] arg = avalue.Split(buf);
								if (arg.Length == 2) {
									string s = arg[0].Trim();
									if (s.Length > 0)
										figure.OffsetX = float.Parse(s);
									s = arg[1].Trim();
									if (s.Length > 0)
										figure.OffsetY = float.Parse(s);
								}
								else
									figureParts.Abort(figureParts.path + ": 回転後移動座標(x,y) " + aname + "=" + avalue);
							}

							// クリッピング属性
							else if (aname == "clipping") {
								// 内部にある図形をこの図形の領域内でクリッピングする
								figure.Clipping = bool.Parse(avalue);
							}

							// バッファリング属性
							else if (aname == "buffering") {
								// 内部にある図形をビットマップ展開する
								figure.Buffering = bool.Parse(avalue);
							}

							// 選択属性（選択図形の場合のみ）
							else if (aname == "selection" && figure is GppObjectSwitchFigure)
								(figure as GppObjectSwitchFigure).SelectionName = avalue;

							// 上記以外（その他属性）
							else
								if (!GppPen.InputXmlPenAttributes(figureParts, xml, ref pen, ref aname, ref avalue))
									figureParts.Abort(figureParts.path + ": 属性定義異常 " + aname + "=" + avalue);
						}
					}
				}
				catch (Exception e) when (e is FormatException || e is OverflowException) {
					// Only parse failures are caught here. aname and avalue hold the attribute
					// that was being handled when parsing stopped.
					figureParts.Abort(figureParts.path + ": 属性定義異常 " + aname + "=" + avalue);
				}
				// Moves the reader back from the attributes to the element, so that the
				// IsEmptyElement check and the element parsing below read the element itself.
				xml.MoveToElement();
			}

			// 図形オブジェクトを作成する
			if (figure == null) {
				// An element with no attributes, or with only a name, still creates a figure here.
				figure = new GppObjectFigure(pparts.Root, objectName);
				// 図形生成
				pparts.Add(figure);
				// オブジェクトのパス名（figure）を付け替える
				figureParts = pparts + figure;
				// The path is rebuilt so that child elements parsed by InputXmlElement are
				// reported under this figure.
				figureParts.path = figureParts.ToString();
			}

			// 線種を変更する
			if (pen != null)
				figure.Pen = pen;

			// 要素定義部を解析する
			if (!xml.IsEmptyElement)
				figureParts.InputXmlElement(xml);
		}


		// XMLファイルへ保存する
		internal static void OutputXml(GppParts parts, XmlWriter xml)
		{
			// Does nothing when the current object is not a figure.
			GppObjectFigure figure = parts.currentObject as GppObjectFigure;
			if (figure != null) {
				// Switch figures share this writer and differ only in the element name and the
				// selection attribute.
				xml.WriteStartElement((figure is GppObjectSwitchFigure) ? "switch" : "figure");

				// 属性定義部を出力

				// 作成する図形の名前（属性名が name の場合のみ有効）
				if (figure.Name.Length > 0)
					xml.WriteAttributeString("name", figure.Name);

				// 選択属性（選択図形の場合のみ）
				if (figure is GppObjectSwitchFigure && (figure as GppObjectSwitchFigure).SelectionName != null)
					xml.WriteAttributeString("selection", (figure as GppObjectSwitchFigure).SelectionName);

				// レイヤ属性
				if (figure.LayerNo != 0)
					xml.WriteAttributeString("layer", figure.LayerNo.ToString());

				// 表示属性／非表示属性
				if (!figure.Display)
					xml.WriteAttributeString("display", figure.Display.ToString());

				// 透過属性
				if (figure.Transparent)
					xml.WriteAttributeString("transparent", figure.Transparent.ToString());

				// 座標属性 / 位置属性
				if (figure._isNonWidth && figure._isNonHeight)
					xml.WriteAttributeString("location", figure.Sx.ToString() + "," + figure.Sy.ToString());
				else {
					// When only one dimension is zero, a full rect is written and the zero-flagged
					// dimension is written as 0. A figure with both dimensions zero gets only a
					// location attribute.
					RectangleF rect = figure._rect;
					if (figure._isNonWidth)	rect.Width = 0;
					if (figure._isNonHeight) rect.Height = 0;
					// The fields are written in the same order that the rect reader in InputXml
					// expects: x, y, width, height.
					xml.WriteAttributeString("rect", rect.X.ToString() + "," + rect.Y.ToString() + "," + rect.Width.ToString() + "," + rect.Height.ToString());
				}

				// 拡大率属性
				if (figure.ScaleX != 1.0f || figure.ScaleY != 1.0f)
					xml.WriteAttributeString("scale", (figure.ScaleX * 100.0f).ToString() + "%," + (figure.ScaleY * 100.0f).ToString() + "%");

				// 回転角属性
				if (figure.Angle != 0.0f)
					xml.WriteAttributeString("angle", figure.Angle.ToString());

				// 回転後の移動位置属性
				if (figure.OffsetX != 0.0f || figure.OffsetY != 0.0f)
					xml.WriteAttributeString("offset", figure.OffsetX.ToString() + "," + figure.OffsetY.ToString());

				// クリッピング属性
				if (figure.Clipping)
					xml.WriteAttributeString("clipping", figure.Clipping.ToString());

				// バッファリング属性
				if (figure.Buffering)
					xml.WriteAttributeString("buffering", figure.Buffering.ToString());

				// 線種属性
				GppPen gpen = new GppPen(parts.Root, figure._penID);
				// The pen attributes are always written, built from this figure's own pen ID.
				GppPen.OutputXml(gpen, xml);

				// 要素定義部を出力
				for (int i = 0 ; i < figure.childs.Count ; i++) {
					// parts + i gives the path parts for the i-th child; children for which it
					// yields null are skipped.
					GppParts cparts = parts + i;
					if (cparts != null) {
						// Each child is written by the writer for its type, and children of any
						// other type are not written.
						switch(cparts.currentObject.Type) {
						// 図形
						case GppObjectType.Figure:
							GppObjectFigure.OutputXml(cparts, xml);
							break;
						// 選択図形
						case GppObjectType.Switch:
							GppObjectSwitchFigure.OutputXml(cparts, xml);
							break;
						// 折れ線
						case GppObjectType.LineFigure:
							GppObjectLineFigure.OutputXml(cparts, xml);
							break;
						// パターン塗り潰し
						case GppObjectType.FillFigure:
							GppObjectFillFigure.OutputXml(cparts, xml);
							break;
						// テキスト図形
						case GppObjectType.TextFigure:
							GppObjectTextFigure.OutputXml(cparts, xml);
							break;
						// 画像図形
						case GppObjectType.ImageFigure:
							GppObjectImageFigure.OutputXml(cparts, xml);
							break;
						}
					}
				}

				// The element is closed after its children, so child figures are nested inside it
				// in the XML.
				xml.WriteEndElement();
			}
		}


		// 指定色の使用可能するオブジェクトの出現個数をカウントアップ／ダウンする
		internal override int UseSubordinateColor(int mode, GppParentObject parent)
		{
			// Mode 1 returns this figure's own count and mode -1 returns its negation. Any other
			// mode returns 0. The parent adds the result in NoticeChangeChilds, so adding and
			// later removing a subtree with a count of 3 changes the parent by +3 and then -3.
			int count = 0;
			switch (mode) {
			// カウントアップ
			case 1:		
				count = _countOfUseSubordinateColor;
				break;
			// カウントダウン
			case -1:
				count = -(_countOfUseSubordinateColor);
				break;
			}
			return(count);
		}

		// 指定文字フォント定義の使用可能するオブジェクトの出現個数をカウントアップ／ダウンする
		internal override int UseSubordinateFont(int mode, GppParentObject Parent)
		{
			// Follows the same pattern as the color count, applied to the font count.
			int count = 0;
			switch (mode) {
			// カウントアップ
			case 1:		
				count = _countOfUseSubordinateFont;
				break;
			// カウントダウン
			case -1:
				count = -(_countOfUseSubordinateFont);
				break;
			}
			return(count);
		}

		// 指定線種定義の使用可能するオブジェクトの出現個数をカウントアップ／ダウンする
		internal override int UseSubordinateLineStyle(int mode, GppParentObject Parent)
		{
			// Follows the same pattern as the color count, applied to the line style count.
			int count = 0;
			switch (mode) {
			// カウントアップ
			case 1:		
				count = _countOfUseSubordinateLineStyle;
				break;
			// カウントダウン
			case -1:
				count = -(_countOfUseSubordinateLineStyle);
				break;
			}
			return(count);
		}

		// 指定塗り潰し色の使用可能するオブジェクトの出現個数をカウントアップ／ダウンする
		internal override int UseSubordinateBrush(int mode, GppParentObject parent)
		{
			// Follows the same pattern as the color count, applied to the brush count.
			int count = 0;
			switch (mode) {
			// カウントアップ
			case 1:		
				count = _countOfUseSubordinateBrush;
				break;
			// カウントダウン
			case -1:
				count = -(_countOfUseSubordinateBrush);
				break;
			}
			return(count);
		}


		// ペンを設定する
		internal override void SetPen(GppPen gpen)
		{
			// 現在のオブジェクトの線種と違う場合には、ペンの情報に置き換える
			if (_penID != gpen.PenID) {
				// ペンの線種IDを置き換える
				_penID = gpen.PenID;
				// バウンズ更新が必要か
				if ((_countOfUseSubordinateFont > 0 && gpen.fontID != 0 && gpen.fontID != _objectFontID)
				 || (_countOfUseSubordinateLineStyle > 0 && gpen.lineStyleID != 0 && gpen.LineWidth != _objectLineWidth)
				 || gpen.shadowColorID != 0 || gpen.frameColorID != 0)
					updateBounds = true;
				// ペンを更新する
				updatePen = true;
			}
		}

		// このオブジェクトを親オブジェクトの線種を含めて更新する
		internal override GppPen GetObjectPen(GppPen ParentPen)
		{
			// Looks up this figure's pen through the parent pen. Each property left at 0 or non
			// then takes the parent's value, and the pen is cloned at most once, before the first
			// change, so the pen returned by Get is never modified.
			GppPen pen = ParentPen.Get(_penID);
			bool cloned = false;
			// Example: this pen has colorID 0 and the parent has colorID 5, so a clone is made and
			// given colorID 5. The later properties reuse that same clone.
			if (pen.colorID == 0 && ParentPen.colorID != 0) {
				pen = (pen.Clone() as GppPen);
				cloned = true;
				pen.colorID = ParentPen.colorID;
			}
			if (pen.fontID == 0 && ParentPen.fontID != 0) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.fontID = ParentPen.fontID;
			}
			if (pen.lineStyleID == 0 && ParentPen.lineStyleID != 0) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.lineStyleID = ParentPen.lineStyleID;
			}
			if (pen.brushID == 0 && ParentPen.brushID != 0) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.brushID = ParentPen.brushID;
			}
			if (pen.DrawDirection == GppDrawDirection.non && ParentPen.DrawDirection != GppDrawDirection.non) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.DrawDirection = ParentPen.DrawDirection;
			}
			if (pen.BasePosition == GppBasePosition.non && ParentPen.BasePosition != GppBasePosition.non) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.BasePosition = ParentPen.BasePosition;
			}
			if (pen.SidePosition == GppSidePosition.non && ParentPen.SidePosition != GppSidePosition.non) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.SidePosition = ParentPen.SidePosition;
			}
			if (pen.fillBrushID == 0 && ParentPen.fillBrushID != 0) {
				if (!cloned) {
					pen = (pen.Clone() as GppPen);
					cloned = true;
				}
				pen.fillBrushID = ParentPen.fillBrushID;
			}
			// If nothing was inherited, the pen returned is the one from Get and not a copy.
			return(pen);
		}


		// このオブジェクトを親オブジェクトの位置出しトランスフォームを含む座標変換データで更新する
		/// <param name="ParentTransform">このオブジェクトの親オブジェクトの座標変換データ。</param>
		/// <returns>このオブジェクトのワールド／デバイス座標変換済みの表示変換データ。</returns>
		internal override Matrix GetObjectTrans(Matrix ParentTransform)
		{
			// When every value is neutral, the parent's matrix is returned as it is, so callers
			// may get back the very instance they passed in.
			Matrix trans = ParentTransform;
			if (_rect.X != 0 || _rect.Y != 0 || _angle != 0 || _scaleX != 1 || _scaleY != 1 || _offsetX != 0 || _offsetY != 0) {
				// The matrix is cloned before any change so that the parent's matrix is never
				// altered.
				trans = trans.Clone();
				// 位置出しオフセット
				if (_rect.X != 0 || _rect.Y != 0)
					trans.Translate(_rect.X, _rect.Y, MatrixOrder.Prepend);
				// 座標系を拡大・縮小する
				if (_scaleX != 1 || _scaleY != 1)
					trans.Scale(_scaleX, _scaleY, MatrixOrder.Prepend);
				// 座標系を回転する
				if (_angle != 0)
					trans.RotateAt(_angle, new PointF(_rect.Width / 2.0f, _rect.Height / 2.0f), MatrixOrder.Prepend);
				// 回転後、移動する
				if (_offsetX != 0 || _offsetY != 0)
					trans.Translate(_offsetX, _offsetY, MatrixOrder.Prepend);
			}
			// Each Prepend call works in the coordinate system set up by the previous steps: the
			// origin moves to (X,Y), then the axes scale, then they rotate about the centre, then
			// they shift by the offset. Example: rect (10,20,100,50) with angle 90 rotates about
			// (50,25) in local units around the origin placed at (10,20).
			return(trans);
		}



		// このオブジェクトの外接長方形を取得する
		internal override GppBounds GetObjectBounds(GppLayout Layout, GppPen ParentPen)
		{
			// このオブジェクトの線種を更新する
			GppPen gpen = GetObjectPen(ParentPen);

			// Bounds are cached in _bounds and only computed when it is null; ResetBuffer clears
			// it.
			if (_bounds == null) {
				// クリッピング指定であれば外接長方形と等しい
				if (_rect.Width != 0 && _rect.Height != 0 && _clipping)
					_bounds = new GppBounds(_rect);
				// 外接長方形を計算する必要がある
				else {
					// 作成直後または文字フォント要求／線種要求があり、かつ
					// 文字フォント定義または線種幅が異なればバウンズ更新
					if (_bounds == null || (_countOfUseSubordinateFont > 0 && gpen.fontID != 0 && gpen.fontID != _objectFontID) || (_countOfUseSubordinateLineStyle > 0 && gpen.lineStyleID != 0 && gpen.LineWidth != _objectLineWidth)) {
						// Records the font and line width used for these bounds, so that SetPen
						// can later tell whether a new pen changes them.
						_objectFontID = gpen.fontID;
						_objectLineWidth = gpen.LineWidth;
						_bounds = null;
						// サブレイアウトから出力すべきレイアウトを取得して描画する
						GppParentLayout pLayout = Layout as GppParentLayout;
						// Unions the bounds of the visible children, computed with this figure's
						// resolved pen; children that return null are left out.
						GppBounds gb = new GppBounds();
						for (int i = 0 ; i < pLayout.Childs.Count ; i++) {
							GppLayout cLayout = pLayout.Childs[i];
							if (cLayout.Display) {
								GppBounds b = cLayout.Object.GetObjectBounds(cLayout, gpen);
								if (b != null)
									gb += b.r;
							}
						}
						// When no child contributes, _bounds stays null and null is returned.
						if (!gb.IsEmpty) {
							// 位置出しなどの表示変換後のオブジェクトの外接長方形を取得する
							Matrix trans = this.GetObjectTrans(ParentPen.root.nullTransform);
							_bounds = gb * trans;
							// 影オプションまたは枠オプションが指定されていれば、外接長方形を広げる
							if (gpen.shadowColorID != 0 || gpen.frameColorID != 0) {
								// A shadow widens only the side the offset points to, and a frame
								// widens all four sides. Example: bounds (0,0)-(100,50) with
								// shadow offset (4,-3) and frame width 2 become (-2,-5)-(106,52).
								float xs = _bounds.xs;
								float ys = _bounds.ys;
								float xe = _bounds.xe;
								float ye = _bounds.ye;
								if (gpen.shadowColorID != 0) {
									if (gpen.ShadowOffsetX < 0)
										xs += gpen.ShadowOffsetX;
									else
									if (gpen.ShadowOffsetX > 0)
										xe += gpen.ShadowOffsetX;
									if (gpen.ShadowOffsetY < 0)
										ys += gpen.ShadowOffsetY;
									else
									if (gpen.ShadowOffsetY > 0)
										ye += gpen.ShadowOffsetY;
								}
								if (gpen.frameColorID != 0) {
									float frameWidth = gpen.FrameWidth;
									xs -= frameWidth;
									ys -= frameWidth;
									xe += frameWidth;
									ye += frameWidth;
								}
								_bounds.xs = xs;
								_bounds.ys = ys;
								_bounds.xe = xe;
								_bounds.ye = ye;
							}
						}
					}
				}
			}
			return(_bounds);
		}



		/// <summary>
		/// このオブジェクトの描画範囲をExtentsメソッド呼び出し時点に配置できるGraphicsPathクラスのインスタンスを取得します。
		/// </summary>
		/// <param name="view">作画ビューデバイスを指定する。</param>
		/// <param name="Layout">このオブジェクトの所属するレイアウト要素を指定する。</param>
		/// <returns>GraphicsPathクラスのインスタンス。</returns>
		internal override GraphicsPath GetRegion(GppView view, GppLayout Layout)
		{
			// Merges the regions of the visible children into one new path. Each child path is
			// disposed once it has been added. Returns null when no child produces a region.
			GraphicsPath gpath = null;
			GppParentLayout pLayout = Layout as GppParentLayout;
			for (int i = 0 ; i < pLayout.Childs.Count ; i++) {
				GppLayout cLayout = pLayout.Childs[i];
				// レイアウト要素が表示する必要があるか？
				if (cLayout.Display) {
					// オブジェクトの描画範囲を取得して、合成する
					GraphicsPath childPath = cLayout.Object.GetRegion(view, cLayout);
					if (childPath != null) {
						if (gpath == null)
							gpath = new GraphicsPath();
						gpath.AddPath(childPath, false);
						childPath.Dispose();
					}
				}
			}
			return(gpath);
		}

		/// <summary>
		/// このオブジェクトのレイアウト要素から描画すべき情報を表示順に参照できるクラスGppLayerDrawerのインスタンスにストアする。
		/// </summary>
		/// <param name="view">作画ビューデバイスを指定する。</param>
		/// <param name="layout">このオブジェクトの所属するレイアウト要素を指定する。</param>
		/// <param name="glayer">描画すべきデータが表示順にストアされるクラスGppLayerDrawerのインスタンスを指定する。</param>
		internal override void GetDrawItems(GppView view, GppLayout layout, GppLayerDrawer glayer)
		{
			// レイアウト計画が存在しない場合は捨てる？
			if (!layout.IsDrawable(view))
				return;
			// 図形の場合
			GppParentLayout pLayout = layout as GppParentLayout;
			// Figures with no child layouts add nothing but still reset their update flags at the
			// end.
			if (pLayout.Count > 0) {
				// 図形を透過する必要がないか？
				if (!_transparent) {
					// AddLayer here and RemoveLayer at the end bracket every item this figure
					// adds.
					glayer.AddLayer(pLayout.LayerNo);
					// クリッピング指定か？
					bool flagOfClipping = false;
					Region orgRegion = null;
					// The clip rectangle is intersected with any clip already active, and a copy
					// of the old clip is kept so it can be restored after the children have been
					// handled.
					if (_rect.Width != 0 && _rect.Height != 0 && _clipping) {
						// クリッピング処理を有効化する
						flagOfClipping = true;
						Region vRegion = null;
						GppBounds gb = layout.GetRect(view);
						if (view.ClippingRegion != null) {
							// 現在の領域内に限定する
							orgRegion = view.ClippingRegion.Clone();
							vRegion = view.ClippingRegion.Clone();
							vRegion.Intersect(gb.r);
						}
						else {
							// クリッピング領域を登録する
							vRegion = new Region(gb.r);
						}
						// Registering the region with both glayer and the view means later draw
						// items are clipped and the child visibility tests below use it.
						glayer.AddClippingRegion(vRegion);
						view.ClippingRegion = vRegion;
					}
					// バッファリング指定でない場合
					if (!Buffering || !view.BufferingDraw) {
						// まず外側の影または枠を描画する必要があるか？
						Brush shadowBrush = layout.GetShadowBrush(view);
						// The shared path is kept in glayer.GpathItems rather than disposed,
						// because the shadow and frame items still refer to it when they are drawn
						// later.
						Brush frameBrush = layout.GetFrameBrush(view);
						if (shadowBrush != null || frameBrush != null) {
							GraphicsPath gpath = layout.GetRegion(view);
							if (gpath != null) {
								glayer.GpathItems.Add(gpath);
								GppPen gpen = layout.GetGpen(view);
								float scale = layout.GetScale(view);
								// 外側の影を描画する
								if (shadowBrush != null) {
									GppDrawShadowFill drawFill = new GppDrawShadowFill();
									drawFill.brush = shadowBrush;
									drawFill.offsetX = gpen.ShadowOffsetX * scale;
									drawFill.offsetY = gpen.ShadowOffsetY * scale;
									drawFill.gpath = gpath;
									glayer.AddItem(drawFill);
									// Setting a brush to null after handing it to a draw item
									// keeps it from being disposed below; only brushes that were
									// not used get disposed.
									shadowBrush = null;
								}
								// 外側の枠を描画する
								if (frameBrush != null) {
									GppDrawFrameFill drawFill = new GppDrawFrameFill();
									drawFill.brush = frameBrush;
									drawFill.width = gpen.FrameWidth * scale;
									drawFill.gpath = gpath;
									glayer.AddItem(drawFill);
									frameBrush = null;
								}
							}
						}
						if (shadowBrush != null)
							shadowBrush.Dispose();
						if (frameBrush != null)
							frameBrush.Dispose();

						for  (int i = 0 ; i < pLayout.Childs.Count ; i++) {
							// オブジェクトを描画する必要があるか？
							GppLayout cLayout = pLayout.Childs[i];
							if (cLayout.Display) {
								// 派生オブジェクトの外接長方形がクリッピング領域外であれば表示無用
								if (view.ClippingRegion != null) {
									// オブジェクトの外接長方形を取得する
									GppBounds gb = pLayout[i].GetBounds(view);
									// Under an active clip, a child whose bounds are empty or fall
									// fully outside the clip adds no draw items.
									if (gb.IsEmpty)
										continue;
									// 直近のクリッピング領域内に外接長方形が含まれているか？
									if (!view.ClippingRegion.IsVisible(gb.r))
										continue;
								}
								cLayout.Object.GetDrawItems(view, cLayout, glayer);
							}
						}
					}
					// バッファリング指定
					else {
						// 外接長方形を求める
						GppBounds gb = pLayout.GetBounds(view);
						if (gb != null) {
							// Rounds the bounds outward to whole device pixels: positive values
							// are truncated, and zero or negative values have 1 subtracted before
							// truncating. Example: xs 2.7 gives 2, xs -2.3 gives -3, xe 10.2 gives
							// 10, so the width is 10-2+1 = 9.
							int sx = gb.xs > 0 ? ((int) gb.xs) : ((int) (gb.xs-1));
							int sy = gb.ys > 0 ? ((int) gb.ys) : ((int) (gb.ys-1));
							int ex = gb.xe > 0 ? ((int) gb.xe) : ((int) (gb.xe-1));
							int ey = gb.ye > 0 ? ((int) gb.ye) : ((int) (gb.ye-1));
							int size_x = ex - sx + 1;
							int size_y = ey - sy + 1;

							// GppPenクラスのインスタンスを取得する
							GppPen gpen = layout.GetGpen(view);

							// 指定色の使用可能オブジェクトがあり、かつ色定義が変更された？
							// 指定塗り潰し色の使用可能オブジェクトがあり、かつ塗り潰し色定義が変更された？
							// ビューのプロパティ設定オプション値がバッファ生成時と異なるか？
							// またはバッファデータが存在しない？
							// またはサイズが異なる
							if (_drawBuffer == null || _drawBuffer.Width != size_x || _drawBuffer.Height != size_y || pLayout.Object.updateBounds || (_countOfUseSubordinateColor > 0 && gpen.colorID != 0 && gpen.colorID != _objectColorID) || (_countOfUseSubordinateBrush > 0 && gpen.brushID != 0 && gpen.brushID != _objectBrushID) || _viewOptionValue != view.viewOptionValue) {
								// バッファ生成時の色定義IDを保存
								_objectColorID = gpen.colorID;
								// バッファ生成時の塗り潰し色定義IDを保存
								_objectBrushID = gpen.brushID;
								// バッファ生成時のビューのプロパティ設定オプション値を保存
								_viewOptionValue = view.viewOptionValue;

								// バッファデータを開放する
								if (_drawBuffer != null)
									_drawBuffer = null;

								// 外接長方形分のビットマップバッファを生成する
								_drawBuffer = new Bitmap(size_x, size_y, PixelFormat.Format32bppPArgb);
								// The bitmap is drawn with the same smoothing mode as the view, so
								// buffered output matches direct drawing.
								Graphics g = Graphics.FromImage(_drawBuffer);
								g.SmoothingMode = view.g.SmoothingMode;

								// バッファリング処理
								Graphics orgg = view.g;
								// The view's graphics, clip and view origin are saved, then
								// redirected to the bitmap. deviceViewX/Y are set to the bitmap's
								// top-left so the children land at the bitmap origin.
								Region orgClippingRegion = view.ClippingRegion;
								float orgViewX = view.ViewX;
								float orgViewY = view.ViewY;
								view.g = g;
								view.ClippingRegion = null;
								view.ViewX = 0;
								view.ViewY = 0;
								view.deviceViewX = sx;
								view.deviceViewY = sy;
								GppLayoutView lview = pLayout.LayoutView(view);
								// The layout's transform is kept for picking and is put back after
								// the children have been rendered.
								Matrix vTrans = lview.Trans;	// ピック用に保存しておく
								// バッファの場合にはここで、反映されない表示変換データをセットする
								lview.Trans = (pLayout.GetLayoutTrans(view)).Clone();
								// Child transforms are reset both before and after rendering, so
								// they are computed under the bitmap state and then again under
								// the restored view.
								pLayout.ResetChildsTrans(view);
								// 外側の影を取得する必要があるか？
								Brush shadowBrush = layout.GetShadowBrush(view);
								// 外側の枠を取得する必要があるか？
								Brush frameBrush = layout.GetFrameBrush(view);
								// In buffered mode the shadow and frame are drawn straight into
								// the bitmap, and their path is disposed right afterwards.
								if (shadowBrush != null || frameBrush != null) {
									GraphicsPath gpath = layout.GetRegion(view);
									if (gpath != null) {
										float scale = layout.GetScale(view);
										// 外側の影を描画する
										if (shadowBrush != null) {
											GppDrawShadowFill drawFill = new GppDrawShadowFill();
											drawFill.brush = shadowBrush;
											drawFill.offsetX = gpen.ShadowOffsetX * scale;
											drawFill.offsetY = gpen.ShadowOffsetY * scale;
											drawFill.gpath = gpath;
											drawFill.Draw(view, null, 0);
											shadowBrush = null;
										}
										// 外側の枠を描画する
										if (frameBrush != null) {
											GppDrawFrameFill drawFill = new GppDrawFrameFill();
											drawFill.brush = frameBrush;
											drawFill.width = gpen.FrameWidth * scale;
											drawFill.gpath = gpath;
											drawFill.Draw(view, null, 0);
											frameBrush = null;
										}
										gpath.Dispose();
									}
								}
								if (shadowBrush != null)
									shadowBrush.Dispose();
								if (frameBrush != null)
									frameBrush.Dispose();
								// Every visible child is drawn into the bitmap without clip tests,
								// because the view's clip region is null while the bitmap is
								// rendered.
								for (int i = 0 ; i < pLayout.Childs.Count ; i++) {
									GppLayout cLayout = pLayout.Childs[i];
									if (cLayout.Display)
										cLayout.Object.Draw(view, cLayout);
								}
								pLayout.ResetChildsTrans(view);
								// ここでピック用の表示変換データを元に戻しておく
								lview.Trans = vTrans;
								// Puts back every value of the view that was changed for the
								// bitmap.
								view.deviceViewX = 0;
								view.deviceViewY = 0;
								view.ViewX = orgViewX;
								view.ViewY = orgViewY;
								view.g = orgg;
								view.ClippingRegion = orgClippingRegion;
								g.Dispose();
							}

							// ビットマップバッファの展開：予めクリッピング済みの状態なので展開不要
							GppDrawBuffer drawBuffer = new GppDrawBuffer();
							// The draw item places the bitmap at the rounded top-left (sx,sy),
							// with the unrounded width and height of the bounds.
							drawBuffer.sx = sx;
							drawBuffer.sy = sy;
							drawBuffer.rect = new RectangleF(0, 0, gb.Width, gb.Height);
							drawBuffer.image = _drawBuffer;
							glayer.AddItem(drawBuffer);
						}
					}

					// Removes this figure's clip from glayer, frees the intersected region and
					// restores the clip that was active before.
					if (flagOfClipping) {
						// クリッピング描画終了
						glayer.RemoveClippingRegion();
						// クリッピング領域を復帰する
						view.ClippingRegion.Dispose();
						view.ClippingRegion = orgRegion;
					}
					glayer.RemoveLayer(pLayout.LayerNo);
				}
			}
			// Runs whenever the layout is drawable, including for transparent figures and figures
			// with no children, so the update flags are cleared.
			ResetUpdate(layout);
		}



		// このオブジェクトの描画（GppLayout.Drawメソッドからコールされる） ※派生するクラスでオーバーライド可能
		internal override void Draw(GppView view, GppLayout layout)
		{
			// レイアウト計画が存在しない場合は捨てる？
			if (!layout.IsDrawable(view)) {
				// A layout that cannot be drawn in this view returns before the update flags are
				// reset.
				return;
			}
			// 図形の場合
			GppParentLayout pLayout = layout as GppParentLayout;
			// Mirrors GetDrawItems, but draws straight onto view.g instead of collecting items.
			if (pLayout.Count > 0) {
				// 図形を透過する必要がないか？
				if (!_transparent) {
					// クリッピング指定か？
					bool flagOfClipping = false;
					Region orgRegion = null;
					// The same clip-region rule as in GetDrawItems, except that the region is also
					// set on view.g.Clip.
					if (_rect.Width != 0 && _rect.Height != 0 && _clipping) {
						// クリッピング処理を有効化する
						flagOfClipping = true;
						Region vRegion = null;
						GppBounds gb = layout.GetRect(view);
						if (view.ClippingRegion != null) {
							// 現在の領域内に限定する
							orgRegion = view.ClippingRegion.Clone();
							vRegion = view.ClippingRegion.Clone();
							vRegion.Intersect(gb.r);
						}
						else {
							// クリッピング領域を登録する
							vRegion = new Region(gb.r);
						}
						// The Graphics clip and the view's clip region are set to the same region,
						// and both are restored at the end.
						view.g.Clip = vRegion;
						view.ClippingRegion = vRegion;
					}
					// バッファリング指定でない場合
					if (!Buffering || !view.BufferingDraw) {
						// まず外側の影または枠を描画する必要があるか？
						Brush shadowBrush = layout.GetShadowBrush(view);
						// Shadow first, then frame, both drawn under the children; their shared
						// path is disposed once both are done.
						Brush frameBrush = layout.GetFrameBrush(view);
						if (shadowBrush != null || frameBrush != null) {
							GraphicsPath gpath = layout.GetRegion(view);
							if (gpath != null) {
								GppPen gpen = layout.GetGpen(view);
								float scale = layout.GetScale(view);
								// 外側の影を描画する
								if (shadowBrush != null) {
									GppDrawShadowFill drawFill = new GppDrawShadowFill();
									drawFill.brush = shadowBrush;
									drawFill.offsetX = gpen.ShadowOffsetX * scale;
									drawFill.offsetY = gpen.ShadowOffsetY * scale;
									drawFill.gpath = gpath;
									drawFill.Draw(view, null, 0);
									shadowBrush = null;
								}
								// 外側の枠を描画する
								if (frameBrush != null) {
									GppDrawFrameFill drawFill = new GppDrawFrameFill();
									drawFill.brush = frameBrush;
									drawFill.width = gpen.FrameWidth * scale;
									drawFill.gpath = gpath;
									drawFill.Draw(view, null, 0);
									frameBrush = null;
								}
								gpath.Dispose();
							}
						}
						if (shadowBrush != null)
							shadowBrush.Dispose();
						if (frameBrush != null)
							frameBrush.Dispose();
						// サブレイアウトから出力すべきレイアウトを取得して描画する
						for (int i = 0 ; i < pLayout.Childs.Count ; i++) {
							// Children whose bounds are empty or lie outside the active clip are
							// skipped.
							GppLayout cLayout = pLayout.Childs[i];
							// オブジェクトを描画する必要があるか？
							if (cLayout.Display) {
								// 派生オブジェクトの外接長方形がクリッピング領域外であれば表示無用
								if (view.ClippingRegion != null) {
									// オブジェクトの外接長方形を取得する
									GppBounds gb = cLayout.GetBounds(view);
									if (gb.IsEmpty)
										continue;
									// 直近のクリッピング領域内に外接長方形が含まれているか？
									if (!view.ClippingRegion.IsVisible(gb.r))
										continue;
								}
								// Each child draws itself through its own Draw override, which
								// lets nested figures recurse.
								cLayout.Object.Draw(view, cLayout);
							}
						}
					}
					// バッファリング指定
					else {
						// 外接長方形を求める
						GppBounds gb = pLayout.GetBounds(view);
						if (gb != null) {
							// Rounds outward to whole pixels in the same way as in GetDrawItems;
							// for example, ys -0.5 becomes -1.
							int sx = gb.xs > 0 ? ((int) gb.xs) : ((int) (gb.xs-1));
							int sy = gb.ys > 0 ? ((int) gb.ys) : ((int) (gb.ys-1));
							int ex = gb.xe > 0 ? ((int) gb.xe) : ((int) (gb.xe-1));
							int ey = gb.ye > 0 ? ((int) gb.ye) : ((int) (gb.ye-1));
							int size_x = ex - sx + 1;
							int size_y = ey - sy + 1;

							// GppPenクラスのインスタンスを取得する
							GppPen gpen = layout.GetGpen(view);

							// 指定色の使用可能オブジェクトがあり、かつ色定義が変更された？
							// 指定塗り潰し色の使用可能オブジェクトがあり、かつ塗り潰し色定義が変更された？
							// ビューのプロパティ設定オプション値がバッファ生成時と異なるか？
							// またはバッファデータが存在しない？
							// またはサイズが異なる
							if (_drawBuffer == null || _drawBuffer.Width != size_x || _drawBuffer.Height != size_y || pLayout.Object.updateBounds || (_countOfUseSubordinateColor > 0 && gpen.colorID != 0 && gpen.colorID != _objectColorID) || (_countOfUseSubordinateBrush > 0 && gpen.brushID != 0 && gpen.brushID != _objectBrushID) || _viewOptionValue != view.viewOptionValue) {
								// バッファ生成時の色定義IDを保存
								_objectColorID = gpen.colorID;
								// バッファ生成時の塗り潰し色定義IDを保存
								_objectBrushID = gpen.brushID;
								// バッファ生成時のビューのプロパティ設定オプション値を保存
								_viewOptionValue = view.viewOptionValue;

								// バッファデータを開放する
								if (_drawBuffer != null)
									_drawBuffer.Dispose();

								// 外接長方形分のビットマップバッファを生成する
								_drawBuffer = new Bitmap(size_x, size_y, PixelFormat.Format32bppPArgb);
								// The bitmap is sized to the rounded bounds and uses the smoothing
								// mode of the view's current graphics.
								Graphics g = Graphics.FromImage(_drawBuffer);
								g.SmoothingMode = view.g.SmoothingMode;

								// バッファリング処理
								Graphics orgg = view.g;
								Region orgClippingRegion = view.ClippingRegion;
								float orgViewX = view.ViewX;
								float orgViewY = view.ViewY;
								view.g = g;
								view.ClippingRegion = null;
								view.ViewX = 0;
								view.ViewY = 0;
								// The offset is added here and subtracted afterwards, so a
								// buffered figure nested inside another buffered figure builds on
								// the outer bitmap's device offset.
								view.deviceViewX += sx;
								view.deviceViewY += sy;
								GppLayoutView lview = pLayout.LayoutView(view);
								Matrix vTrans = lview.Trans;	// ピック用に保存しておく
								// バッファの場合にはここで、反映されない表示変換データをセットする
								lview.Trans = (pLayout.GetLayoutTrans(view)).Clone();
								// Transforms are reset so the children recompute them under the
								// bitmap's origin.
								pLayout.ResetChildsTrans(view);
								// 外側の影を取得する必要があるか？
								Brush shadowBrush = layout.GetShadowBrush(view);
								// 外側の枠を取得する必要があるか？
								Brush frameBrush = layout.GetFrameBrush(view);
								if (shadowBrush != null || frameBrush != null) {
									GraphicsPath gpath = layout.GetRegion(view);
									if (gpath != null) {
										float scale = layout.GetScale(view);
										// 外側の影を描画する
										if (shadowBrush != null) {
											GppDrawShadowFill drawFill = new GppDrawShadowFill();
											drawFill.brush = shadowBrush;
											drawFill.offsetX = gpen.ShadowOffsetX * scale;
											drawFill.offsetY = gpen.ShadowOffsetY * scale;
											drawFill.gpath = gpath;
											drawFill.Draw(view, null, 0);
											shadowBrush = null;
										}
										// 外側の枠を描画する
										if (frameBrush != null) {
											GppDrawFrameFill drawFill = new GppDrawFrameFill();
											drawFill.brush = frameBrush;
											drawFill.width = gpen.FrameWidth * scale;
											drawFill.gpath = gpath;
											drawFill.Draw(view, null, 0);
											frameBrush = null;
										}
										gpath.Dispose();
									}
								}
								if (shadowBrush != null)
									shadowBrush.Dispose();
								if (frameBrush != null)
									frameBrush.Dispose();
								// Every visible child is drawn into the bitmap; the clip region is
								// null during this pass.
								for (int i = 0 ; i < pLayout.Childs.Count ; i++) {
									GppLayout cLayout = pLayout.Childs[i];
									if (cLayout.Display)
										cLayout.Object.Draw(view, cLayout);
								}
								// Resets the child transforms again so that later use sees the
								// restored view.
								pLayout.ResetChildsTrans(view);
								// ここでピック用の表示変換データを元に戻しておく
								lview.Trans = vTrans;
								// Removes the offset added earlier, then restores the view origin,
								// graphics and clip region, and disposes the bitmap's Graphics.
								view.deviceViewX -= sx;
								view.deviceViewY -= sy;
								view.ViewX = orgViewX;
								view.ViewY = orgViewY;
								view.g = orgg;
								view.ClippingRegion = orgClippingRegion;
								g.Dispose();
							}

							// ビットマップバッファの展開
							GppDrawBuffer drawBuffer = new GppDrawBuffer();
							drawBuffer.sx = sx;
							drawBuffer.sy = sy;
							drawBuffer.rect = new RectangleF(0, 0, gb.Width, gb.Height);
							drawBuffer.image = _drawBuffer;
							// Draws the cached bitmap at (sx,sy) on the view, whether it was just
							// rebuilt or reused from an earlier draw.
							drawBuffer.Draw(view, null, 0);
						}
					}

					// Restores the Graphics clip to the saved copy, or clears it when no clip was
					// active before, then frees this figure's region.
					if (flagOfClipping) {
						// クリッピング描画終了
						if (orgRegion != null)
							view.g.Clip = orgRegion;
						else
							view.g.ResetClip();
						// クリッピング領域を復帰する
						view.ClippingRegion.Dispose();
						view.ClippingRegion = orgRegion;
					}
				}
			}
			// Clears the layout's update flags once the figure has been drawn or skipped.
			ResetUpdate(layout);
		}


		// このオブジェクトの使用可能オブジェクトの参照数を更新する
		internal override void NoticeChangeChilds(int mode, int index, GppObject obj)
		{
			// Each count changes by the amount the child reports for this mode, which is +count
			// when a child is added and -count when it is removed. The counts of a whole subtree
			// therefore build up in every ancestor. The index argument is not used here.
			_countOfUseSubordinateColor += obj.UseSubordinateColor(mode, this);
			_countOfUseSubordinateFont += obj.UseSubordinateFont(mode, this);
			_countOfUseSubordinateLineStyle += obj.UseSubordinateLineStyle(mode, this);
			_countOfUseSubordinateBrush += obj.UseSubordinateBrush(mode, this);
		}
	}
}
