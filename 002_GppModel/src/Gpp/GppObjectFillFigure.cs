/*
 * A filled shape whose outline is a single GraphicsPath, read from XML and drawn as shadow, then
 * frame, then fill. InputXml either creates a figure and adds it to the parent parts, or renews an
 * existing one named by a path attribute. It then passes each recognised child element to
 * GppObjectLineFigure's readers, which extend the shared path. Bounds are cached in _bounds and
 * widened for shadow offset and frame width. Draw paints at once, while GetDrawItems queues the
 * same items on a layer. A path with fewer than three points gets no bounds, region or drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;


namespace Gpp
{
    /// <summary>
    /// 塗り図形要素
    /// </summary>
    public class GppObjectFillFigure : GppSimpleObject
    {
        /// <summary>
        /// Kept in data coordinates: every transform below works on a clone, and the readers
        /// receive the path by ref.
        /// </summary>
        GraphicsPath _fillPath;

        /// <summary>
        /// 1 when the pen had no brush of its own at the last Z-order update, else 0.
        /// UseSubordinateBrush returns changes to this value as reference-count differences.
        /// </summary>
        int _subordinateBrushStatus = 0;


        /// <summary>
        /// 名前付きの塗り図形要素ノードとして新規作成する。
        /// </summary>
        /// <param name="Root">ルートノード</param>
        /// <param name="Name">名前</param>
        public GppObjectFillFigure(GppRoot Root, string Name) : 
            base(Root, GppObjectType.FillFigure, Name)
        {
            // The path starts empty, so nothing is bounded or drawn until at least three points
            // have been read.
            _fillPath = new GraphicsPath();
        }

        /// <summary>
        /// 塗り図形要素ノードを複写する。
        /// </summary>
        /// <param name="Object">複写元ノード</param>
        /// <param name="Name">複写先の名前</param>
        public GppObjectFillFigure(GppObjectFillFigure Object, string Name) : base(Object, Name)
        {
            // Cloning lets the copy's path be changed or disposed without touching the source
            // figure's path.
            _fillPath = Object._fillPath.Clone() as GraphicsPath;
            _subordinateBrushStatus = Object._subordinateBrushStatus;
        }

        /// <summary>
        /// 複写
        /// </summary>
        /// <param name="Name">複写後の名前</param>
        /// <returns>複写されたオブジェクト</returns>
        public override GppObject Clone(string Name)
        {
            GppObject n = new GppObjectFillFigure(this, Name);
            return n;
        }

        internal override void Dispose(int ID)
        {
            if(_fillPath != null) {
                _fillPath.Dispose();
            }
        }


        /// <summary>
        /// XML入力
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="figure">追加対象の塗り図形オブジェクト</param>
        /// </summary>
        internal static void InputXml(GppParts pparts, XmlReader xml, GppObjectFillFigure figure)
        {
            // parts.path is the text that every abort message starts with. A new figure gets the
            // suffix .fill-figure; an update gets the parent's string plus this figure.
            GppParts parts = new GppParts(pparts);
            // 作業用部品記述文字列の作成
            if(figure == null) {
                // 新規
                if(parts.path.Length == 0) {
                    parts.path = parts.ToString();
                }
                parts.path += ".fill-figure";
            }
            else {
                // 更新
                parts = pparts + figure;
                parts.path = parts.ToString();
            }

            // name is read only while no figure exists. The first attribute other than name or
            // path creates the figure, so a later name attribute falls through to the pen
            // attributes.
            string name = null;
            GppPen pen = null;
            // px and py hold the point carried from one path element reader to the next through
            // ref parameters.
            float px = 0;
            float py = 0;

            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "name" && figure == null) {
                            if(b.Length > 0) name = b;
                        }
                        else if(a == "path" && figure == null) {
                            // A path attribute renews an existing fill figure found from the
                            // parent parts. A missing object or an object of another type aborts,
                            // and the message says which of the two went wrong.
                            GppParts np = pparts.GetPathParts(b);
                            if(np == null || np.currentObject.Type != GppObjectType.FillFigure) {
                                parts.Abort(parts.path + ": 更新オブジェクト" + (np == null ? "パス" : "タイプ") + "異常 " + a + "=" + b);
                            }
                            parts = np;
                            figure = parts.Renew() as GppObjectFillFigure;
                            parts.path = parts.ToString();
                        }
                        else {
                            // Any other attribute first creates the figure if needed, so the
                            // display, transparent and pen settings have a target.
                            if(figure == null) {
                                // 新規のとき
                                figure = new GppObjectFillFigure(pparts.Root, name);
                                pparts.Add(figure);
                                parts = pparts + figure;
                                parts.path = parts.ToString();
                            }
                            if(a == "pen") {
                                pen = new GppPen(parts.Root, b);
                            }
                            else if(a == "display") {
                                figure.Display = Boolean.Parse(b);
                            }
                            else if(a == "transparent") {
                                figure.Transparent = Boolean.Parse(b);
                            }
                            else if(!GppPen.InputXmlPenAttributes(parts, xml, ref pen, ref a, ref b)) {
                                // Every attribute not matched above goes to
                                // GppPen.InputXmlPenAttributes with pen by ref, and a false result
                                // aborts with the attribute and its value.
                                parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                            }
                        }
                    }
                }
                catch(FormatException) {
                    // Boolean.Parse accepts only true or false, in any case, and throws
                    // FormatException otherwise. The abort quotes the attribute and value being
                    // read.
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }
            // Covers elements with no attributes or only a name, so a figure exists from here on.
            if(figure == null) {
                // 新規のとき
                figure = new GppObjectFillFigure(pparts.Root, name);
                pparts.Add(figure);
                parts = pparts + figure;
                parts.path = parts.ToString();
            }
            // The attribute pen is set once, after all attributes are read, so pen attributes
            // given in any order end up in one pen.
            if(pen != null) {
                figure.Pen = pen;
            }

            // A self-closing element has no children, so the read loop is skipped.
            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "pen") {
                            // A child pen element is read with the figure's current pen ID and
                            // replaces the pen.
                            pen = GppPen.InputXml(parts, xml, figure.PenID);
                            figure.Pen = pen;
                        }
                        else if(xml.Name == "line") {
                            // Every path element reader extends the same _fillPath and is followed
                            // by setting updateBounds, so the bounds get updated.
                            GppObjectLineFigure.InputXmlLine(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "curve") {
                            GppObjectLineFigure.InputXmlCurve(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "rectangle") {
                            GppObjectLineFigure.InputXmlRectangle(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "polygon") {
                            GppObjectLineFigure.InputXmlPolygon(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "ellipse") {
                            GppObjectLineFigure.InputXmlEllipse(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "arc") {
                            GppObjectLineFigure.InputXmlArc(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "pie") {
                            GppObjectLineFigure.InputXmlPie(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "close") {
                            GppObjectLineFigure.InputXmlClose(parts, xml, ref px, ref py, ref figure._fillPath);
                            figure.updateBounds = true;
                        }
                        else {
                            parts.Abort(parts.path + ": 塗り図形要素定義異常(" + xml.Name + ")");
                        }
                    }
                    else if(!xml.IsEmptyElement) {
                        parts.Abort(parts.path + ": 塗り図形内容定義異常");
                    }
                }
            }
        }

        /// <summary>
        /// XML出力
        /// <param name="parts">部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML出力ストリーム</param>
        /// </summary>
        internal static void OutputXml(GppParts parts, XmlWriter xml)
        {
            // Nothing is written unless the current object is a fill figure. The shared
            // line-figure writer emits the path under the element name fill-figure.
            GppObjectFillFigure figure = parts.currentObject as GppObjectFillFigure;
            if(figure != null) {
                GppObjectLineFigure.OutputXml(parts, xml, "fill-figure", figure._fillPath);
            }
        }


        /// <summary>
        /// Zオーダー移動時のカラーリファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateColor(int mode, GppParentObject parent)
        {
            // Returns 0 because moving a fill figure changes no colour reference count; the font
            // and line-style versions below do the same.
            return 0;
        }

        /// <summary>
        /// Zオーダー移動時のフォントリファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateFont(int mode, GppParentObject parent)
        {
            return 0;
        }

        /// <summary>
        /// Zオーダー移動時の線種リファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateLineStyle(int mode, GppParentObject parent)
        {
            return 0;
        }

        /// <summary>
        /// Zオーダー移動時のブラシリファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateBrush(int mode, GppParentObject parent)
        {
            // The count depends on whether the pen has its own brush: it is 1 when brushID is 0,
            // meaning the fill borrows the parent's brush as in GetObjectPen, and 0 otherwise.
            GppPen pen = parent.root.pens.Get(_penID);
            int uc;
            if(pen.brushID != 0) uc = 0; else uc = 1;
            int da = 0;
            // Example: with status 1, a move within the builder to a pen with its own brush gives
            // 0 - 1 = -1. A move to another builder gives -1, and a new add with a brushless pen
            // gives 1.
            switch(mode) {
            case 1: // 新規追加
                da = uc;
                break;
            case 0: // ビルダ内で移動
                da = uc - _subordinateBrushStatus;
                break;
            case -1: // 他ビルダへ移動
                da = 0 - _subordinateBrushStatus;
                break;
            }
            // The status is stored for every mode, including a move to another builder, so the
            // next call measures its change from this state.
            _subordinateBrushStatus = uc;
            return da;
        }

        /// <summary>
        /// 属性のペン情報を書き換える(ビルダ)
        /// <param name="gpen">ペン情報</param>
        /// </summary>
        internal override void SetPen(GppPen gpen)
        {
            // Setting the same pen ID again does nothing. A pen with a shadow or frame colour also
            // flags the bounds, because these widen them (see GetObjectBounds).
            if(_penID != gpen.PenID) {
                _penID = gpen.PenID;
                if(gpen.shadowColorID != 0 || gpen.frameColorID != 0) {
                    updateBounds = true;
                }
                updatePen = true;
            }
        }

        /// <summary>
        /// 書き込むペンを取得する(ビルダ)
        /// <param name="ParentPen">親のペン</param>
        /// <returns>オブジェクトのペン</returns>
        /// </summary>
        internal override GppPen GetObjectPen(GppPen ParentPen)
        {
            // When this figure's pen has no brush (ID 0) and the parent's pen has one, a clone
            // takes the parent's brush. The fill inherits it without altering the registered pen.
            GppPen op = ParentPen.Get(_penID);
            if(op.brushID == 0 && ParentPen.brushID != 0) {
                op = op.Clone() as GppPen;
                op.brushID = ParentPen.brushID;
            }
            return op;
        }


        /// <summary>
        /// オブジェクトの座標変換行列を取得する(ビルダ)
        /// <param name="ParentTrans">親の座標変換行列</param>
        /// <returns>オブジェクトの座標変換行列</returns>
        /// </summary>
        internal override Matrix GetObjectTrans(Matrix ParentTrans)
        {
            // The figure adds no transform of its own; its path is drawn in the parent's
            // coordinates.
            return ParentTrans;
        }

        /// <summary>
        /// オブジェクトの境界矩形を取得する(ビルダ)
        /// <param name="Layout">レイアウト情報</param>
        /// <param name="ParentPen">親のペン</param>
        /// <returns>オブジェクトの境界矩形(データ座標単位)</returns>
        /// </summary>
        internal override GppBounds GetObjectBounds(GppLayout Layout, GppPen ParentPen)
        {
            GppPen pen = GetObjectPen(ParentPen);

            // Bounds are computed once and reused while _bounds stays set. A path with fewer than
            // three points leaves it null, so the next call tries again.
            if(_bounds == null) {
                // 影と外枠を付けると広くなることを考慮する
                GppBounds bounds = null;
                if(_fillPath.PointCount >= 3) {
                    bounds = new GppBounds(_fillPath.GetBounds());

                    // Example: bounds of x 10..50 and y 20..40, with shadow offset (2, -3) and
                    // frame width 1, become x 9..53 and y 16..41. The shadow stretches only the
                    // side it points to; the frame widens all four sides.
                    if(pen.shadowColorID != 0 || pen.frameColorID != 0) {
                        float xs = bounds.xs, ys = bounds.ys, xe = bounds.xe, ye = bounds.ye;
                        if(pen.shadowColorID != 0) {
                            if(pen.ShadowOffsetX < 0) xs += pen.ShadowOffsetX;
                            else if(pen.ShadowOffsetX > 0) xe += pen.ShadowOffsetX;
                            if(pen.ShadowOffsetY < 0) ys += pen.ShadowOffsetY;
                            else if(pen.ShadowOffsetY > 0) ye += pen.ShadowOffsetY;
                        }
                        if(pen.frameColorID != 0) {
                            float fw = pen.FrameWidth;
                            xs -= fw;
                            ys -= fw;
                            xe += fw;
                            ye += fw;
                        }
                        bounds.xs = xs;
                        bounds.ys = ys;
                        bounds.xe = xe;
                        bounds.ye = ye;
                    }
                }
                _bounds = bounds;
            }
            return _bounds;
        }

        /// <summary>
        /// オブジェクトの形状領域を取得する(ビルダ)
        /// <param name="view">ビュー情報</param>
        /// <param name="Layout">レイアウト情報</param>
        /// <returns>オブジェクトの境界領域(スクリーン座標単位)</returns>
        /// </summary>
        internal override GraphicsPath GetRegion(GppView view, GppLayout Layout)
        {
            GraphicsPath gpath = null;
            // Works on a clone transformed to screen coordinates so that _fillPath stays in data
            // coordinates. A null result means the figure has no region.
            if(_fillPath.PointCount >= 3) {
                gpath = _fillPath.Clone() as GraphicsPath;
                gpath.Transform(Layout.GetTrans(view));
            }
            return gpath;
        }

        /// <summary>
        /// 描画要求項目を取得する(ビューワ)
        /// <param name="view">ビュー情報</param>
        /// <param name="layout">レイアウト情報</param>
        /// <param name="glayer">描画レイヤオブジェクト</param>
        /// </summary>
        internal override void GetDrawItems(GppView view, GppLayout layout, GppLayerDrawer glayer)
        {
            if(!layout.IsDrawable(view)) {
                // 不可視属性
                return;
            }
            // Transparent figures and paths with fewer than three points add nothing, but still
            // reach ResetUpdate below.
            if(_fillPath.PointCount >= 3 && !_transparent) {
                GraphicsPath gpath = _fillPath.Clone() as GraphicsPath;
                gpath.Transform(layout.GetTrans(view));
                // Winding mode fills overlapping or self-crossing subpaths completely, instead of
                // leaving the holes that Alternate mode would.
                gpath.FillMode = FillMode.Winding;
                // Shadow offset and frame width are in data units, so they are multiplied by the
                // layout scale to get screen sizes.
                GppPen pen = layout.GetGpen(view);
                float scale = layout.GetScale(view);

                // レグリオンパスの作成用
                glayer.AddGpath(gpath);

                // 影描画
                Brush shbrush = layout.GetShadowBrush(view);
                // Each brush is null when the layout has no such part to draw, so shadow, frame
                // and fill can each be left out. The items are queued in that order.
                if(shbrush != null) {
                    GppDrawShadowFill dsf = new GppDrawShadowFill();
                    dsf.brush = shbrush;
                    dsf.offsetX = pen.ShadowOffsetX * scale;
                    dsf.offsetY = pen.ShadowOffsetY * scale;
                    // The region list and all three items share one transformed path, which is why
                    // it is not disposed here as it is in Draw.
                    dsf.gpath = gpath;
                    glayer.AddItem(dsf);
                }

                // 輪郭描画
                Brush fmbrush = layout.GetFrameBrush(view);
                if(fmbrush != null) {
                    GppDrawFrameFill dff = new GppDrawFrameFill();
                    dff.brush = fmbrush;
                    dff.width = pen.FrameWidth * scale;
                    dff.gpath = gpath;
                    glayer.AddItem(dff);
                }

                // 塗り描画
                Brush dbrush = layout.GetDrawBrush(view, gpath);
                if(dbrush != null) {
                    GppDrawFillPath dfp = new GppDrawFillPath();
                    dfp.brush = dbrush;
                    dfp.gpath = gpath;
                    glayer.AddItem(dfp);
                }
            }
            // ResetUpdate runs whether or not anything was queued.
            ResetUpdate(layout);
        }

        /// <summary>
        /// 描画する(ビューワ)
        /// <param name="view">ビュー情報</param>
        /// <param name="layout">レイアウト情報</param>
        /// </summary>
        internal override void Draw(GppView view, GppLayout layout)
        {
            if(!layout.IsDrawable(view)) {
                // 不可視属性
                return;
            }
            // Follows the same steps as GetDrawItems, but each item draws at once without a layer,
            // so the path can be disposed at the end.
            if(_fillPath.PointCount >= 3 && !_transparent) {
                GraphicsPath gpath = _fillPath.Clone() as GraphicsPath;
                gpath.Transform(layout.GetTrans(view));
                gpath.FillMode = FillMode.Winding;
                GppPen pen = layout.GetGpen(view);
                float scale = layout.GetScale(view);

                // 影描画
                Brush shbrush = layout.GetShadowBrush(view);
                if(shbrush != null) {
                    GppDrawShadowFill dsf = new GppDrawShadowFill();
                    dsf.brush = shbrush;
                    dsf.offsetX = pen.ShadowOffsetX * scale;
                    dsf.offsetY = pen.ShadowOffsetY * scale;
                    dsf.gpath = gpath;
                    dsf.Draw(view, null, GppDrawOption.No);
                    shbrush = null;
                }

                // 輪郭描画
                Brush fmbrush = layout.GetFrameBrush(view);
                if(fmbrush != null) {
                    GppDrawFrameFill dff = new GppDrawFrameFill();
                    dff.brush = fmbrush;
                    dff.width = pen.FrameWidth * scale;
                    dff.gpath = gpath;
                    dff.Draw(view, null, GppDrawOption.No);
                    fmbrush = null;
                }

                // 塗り描画
                Brush dbrush = layout.GetDrawBrush(view, gpath);
                if(dbrush != null) {
                    GppDrawFillPath dfp = new GppDrawFillPath();
                    dfp.brush = dbrush;
                    dfp.gpath = gpath;
                    dfp.Draw(view, null, GppDrawOption.No);
                    dbrush = null;
                }

                // The items have already drawn, so nothing still needs the transformed path.
                gpath.Dispose();
            }
            ResetUpdate(layout);
        }
    }
}
