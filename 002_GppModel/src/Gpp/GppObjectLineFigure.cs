/*
 * Holds a figure made of one GraphicsPath of straight lines, Bézier curves and closed shapes,
 * which is built either through the Add methods or from XML and written back out as XML. Every Add
 * method appends to _linePath and raises updateBounds so that the builder recomputes the box.
 * InputXml reads a line-figure element's attributes, creates or renews the figure, and hands each
 * child element to an InputXml* reader. Those readers append to the path and pass a pen position
 * px/py from one child to the next. OutputXml walks the path's points and type bytes and writes
 * them back as rectangle, polygon, line, curve and close elements. The builder overrides resolve
 * the effective pen, cache the bounds and count color and line-style references, while
 * GetDrawItems and Draw transform a copy of the path and render shadow, frame, fill and line in
 * that order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Collections.Generic;


namespace Gpp
{
    /// <summary>
    /// 線分図形要素
    /// </summary>
    public class GppObjectLineFigure : GppSimpleObject
    {
        /// <summary>
        /// 線分パス
        /// </summary>
        public GraphicsPath LinePath {
            get { return _linePath; }
            // Assigning a new path marks the bounds stale. Changes made directly to the object
            // returned by the getter leave updateBounds as it was, so in-place edits should also
            // pass through a method that raises the flag.
            set { _linePath = value; updateBounds = true; }
        }
        /// <summary>
        /// This is the one path that every Add method, the XML readers, OutputXml and both
        /// renderers work on. Each constructor creates it, so it is non-null after construction
        /// unless LinePath is later set to null.
        /// </summary>
        GraphicsPath _linePath;

        /// <summary>
        /// Holds 1 when the last UseSubordinateColor call found the pen without its own color
        /// (colorID 0), and 0 otherwise. The next call returns its difference against this value.
        /// </summary>
        int _subordinateColorStatus = 0;
        /// <summary>
        /// Holds 1 when the last UseSubordinateLineStyle call found the pen without its own line
        /// style (lineStyleID 0), and 0 otherwise. It is kept so the next call can report only the
        /// change.
        /// </summary>
        int _subordinateLineStyleStatus = 0;
        /// <summary>
        /// This is the pen width the cached _bounds were built with. GetObjectBounds and SetPen
        /// compare the current width against it to decide whether the box must be rebuilt. It stays
        /// 0 until the first computation.
        /// </summary>
        float _objectLineWidth = 0;


        /// <summary>
        /// 線図形要素ノードを新規作成する。
        /// </summary>
        /// <param name="Root">ルートノード</param>
        public GppObjectLineFigure(GppRoot Root) : 
            base(Root, GppObjectType.LineFigure)
        {
            // Starts with an empty path so the Add methods, the XML readers and the renderers can
            // use it at once.
            _linePath = new GraphicsPath();
        }

        /// <summary>
        /// 名前付きの線図形要素ノードとして新規作成する。
        /// </summary>
        /// <param name="Root">ルートノード</param>
        /// <param name="Name">名前</param>
        public GppObjectLineFigure(GppRoot Root, string Name) : 
            base(Root, GppObjectType.LineFigure, Name)
        {
            // The named variant also starts with an empty path; the name itself is handled by the
            // base constructor.
            _linePath = new GraphicsPath();
        }

        /// <summary>
        /// 線図形要素ノードを複写する。
        /// </summary>
        /// <param name="Object">複写元ノード</param>
        /// <param name="Name">複写先の名前</param>
        public GppObjectLineFigure(GppObjectLineFigure Object, string Name) : base(Object, Name)
        {
            // GraphicsPath.Clone copies the points and type bytes into a new path. Editing or
            // disposing either figure's path later therefore leaves the other figure's path as it
            // was.
            _linePath = Object._linePath.Clone() as GraphicsPath;
            // The reference-count states and the cached line width are carried over. The copy's
            // next Use* call and its next bounds check then compare against the same values as the
            // source would.
            _subordinateColorStatus = Object._subordinateColorStatus;
            _subordinateLineStyleStatus = Object._subordinateLineStyleStatus;
            _objectLineWidth = Object._objectLineWidth;
        }

        /// <summary>
        /// 複写
        /// </summary>
        /// <param name="Name">複写後の名前</param>
        /// <returns>複写されたオブジェクト</returns>
        public override GppObject Clone(string Name)
        {
            // Goes through the copy constructor, so the new object gets its own clone of the path.
            GppObject n = new GppObjectLineFigure(this, Name);
            return n;
        }

        /// <summary>
        /// リセットする。
        /// </summary>
        public void Clear()
        {
            // Reset removes every point and figure and returns FillMode to Alternate. Bounds are
            // flagged because the path is now empty.
            _linePath.Reset();
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに座標点を追加する
        /// </summary>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        public void AddPoint(int x, int y)
        {
            // This is a one-point AddLines call. In an open figure GraphicsPath joins the new
            // point to the previous end point, so repeated calls build a polyline one vertex at a
            // time.
            Point[] points = new Point[1];
            points[0] = new Point(x, y);
            _linePath.AddLines(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに座標点を追加する
        /// </summary>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        public void AddPoint(float x, float y)
        {
            // This is the float form of the single-point append. It behaves the same as the
            // integer overload.
            PointF[] points = new PointF[1];
            points[0] = new PointF(x, y);
            _linePath.AddLines(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに座標点を追加する
        /// </summary>
        /// <param name="points">座標リスト</param>
        public void AddPoint(GppPointList points)
        {
            // An empty list is skipped, so neither the path nor updateBounds changes. Otherwise
            // all points are appended as one connected polyline.
            if(points.Count > 0) {
                _linePath.AddLines(points.ToArray());
                updateBounds = true;
            }
        }

        /// <summary>
        /// 線分パスに線分を追加する
        /// </summary>
        /// <param name="x1">始点のX座標</param>
        /// <param name="y1">始点のY座標</param>
        /// <param name="x2">終点のX座標</param>
        /// <param name="y2">終点のY座標</param>
        public void AddLine(int x1, int y1, int x2, int y2)
        {
            // Appends one segment. If the current figure already has points, GraphicsPath also
            // connects the previous end point to (x1, y1).
            _linePath.AddLine(x1, y1, x2, y2);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに線分を追加する
        /// </summary>
        /// <param name="x1">始点のX座標</param>
        /// <param name="y1">始点のY座標</param>
        /// <param name="x2">終点のX座標</param>
        /// <param name="y2">終点のY座標</param>
        public void AddLine(float x1, float y1, float x2, float y2)
        {
            // This is the float form of the segment append.
            _linePath.AddLine(x1, y1, x2, y2);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに線分を追加する
        /// </summary>
        /// <param name="p1">始点</param>
        /// <param name="p2">終点</param>
        public void AddLine(Point p1, Point p2)
        {
            // Takes the segment as two Point values. It is otherwise the same as the coordinate
            // overloads.
            _linePath.AddLine(p1, p2);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに線分を追加する
        /// </summary>
        /// <param name="p1">始点</param>
        /// <param name="p2">終点</param>
        public void AddLine(PointF p1, PointF p2)
        {
            // Takes the segment as two PointF values.
            _linePath.AddLine(p1, p2);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに端点(端点間が直線となる)のリストを追加する
        /// </summary>
        /// <param name="points">端点のリスト</param>
        public void AddLines(Point[] points)
        {
            // Adds a connected polyline through all the points in order. For example, three points
            // give two segments, joined to the current figure if it is open.
            _linePath.AddLines(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに端点(端点間が直線となる)のリストを追加する
        /// </summary>
        /// <param name="points">端点のリスト</param>
        public void AddLines(PointF[] points)
        {
            // This is the float form of the polyline append.
            _linePath.AddLines(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに端点(端点間が曲線となる)のリストを追加する
        /// </summary>
        /// <param name="points">端点のリスト</param>
        public void AddCurve(Point[] points)
        {
            // AddBeziers reads the array as cubic Bézier data: one start point, then three points
            // per segment (two control points and the end point). So 4 points make one curve and 7
            // make two, and the control points are not passed through.
            _linePath.AddBeziers(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに端点(端点間が曲線となる)のリストを追加する
        /// </summary>
        /// <param name="points">端点のリスト</param>
        public void AddCurve(PointF[] points)
        {
            // This is the float form of the Bézier append; the same point-count pattern applies.
            _linePath.AddBeziers(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに矩形を追加する
        /// </summary>
        /// <param name="x">左上座標のX座標</param>
        /// <param name="y">左上座標のY座標</param>
        /// <param name="width">矩形の幅</param>
        /// <param name="height">矩形の高さ</param>
        public void AddRectangle(int x, int y, int width, int height)
        {
            // AddRectangle adds a closed four-point figure stored as top-left, top-right,
            // bottom-right, bottom-left. OutputXml recognises exactly that shape and writes it
            // back as a rectangle element.
            _linePath.AddRectangle(new Rectangle(x, y, width, height));
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに矩形を追加する
        /// </summary>
        /// <param name="x">左上座標のX座標</param>
        /// <param name="y">左上座標のY座標</param>
        /// <param name="width">矩形の幅</param>
        /// <param name="height">矩形の高さ</param>
        public void AddRectangle(float x, float y, float width, float height)
        {
            // This is the float form of the rectangle append; it adds its own closed figure.
            _linePath.AddRectangle(new RectangleF(x, y, width, height));
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに矩形を追加する
        /// </summary>
        /// <param name="rect">追加する矩形</param>
        public void AddRectangle(Rectangle rect)
        {
            // Takes the box as a Rectangle; the result is the same four-point closed figure.
            _linePath.AddRectangle(rect);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに矩形を追加する
        /// </summary>
        /// <param name="rect">追加する矩形</param>
        public void AddRectangle(RectangleF rect)
        {
            // Takes the box as a RectangleF.
            _linePath.AddRectangle(rect);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに閉じた多角形を追加する
        /// </summary>
        /// <param name="points">多角形の端点のリスト</param>
        public void AddPolygon(Point[] points)
        {
            // Adds a closed figure through the points. OutputXml writes it back as a polygon, or
            // as a rectangle when four points form an axis-aligned box in AddRectangle's order.
            _linePath.AddPolygon(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに閉じた多角形を追加する
        /// </summary>
        /// <param name="points">多角形の端点のリスト</param>
        public void AddPolygon(PointF[] points)
        {
            // This is the float form of the polygon append.
            _linePath.AddPolygon(points);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに楕円を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        public void AddEllipse(Rectangle rect)
        {
            // An ellipse is stored as a closed run of Bézier points. OutputXml has no ellipse
            // case, so it comes back out as a curve followed by a close element.
            _linePath.AddEllipse(rect);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに楕円を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        public void AddEllipse(RectangleF rect)
        {
            // This is the float form of the ellipse append.
            _linePath.AddEllipse(rect);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに円弧を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        /// <param name="angle">円弧の始角度（反時計回りに開始する）</param>
        /// <param name="sweep">円弧の扇形の角度（正数の時は時計回り、負数の時は反時計回り）</param>
        public void AddArc(Rectangle rect, float angle, float sweep)
        {
            // angle and sweep are degrees as GraphicsPath.AddArc takes them. The arc is stored as
            // open Bézier points and is joined to the previous end point in an open figure.
            _linePath.AddArc(rect, angle, sweep);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに円弧を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        /// <param name="angle">円弧の始角度（反時計回りに開始する）</param>
        /// <param name="sweep">円弧の扇形の角度（正数の時は時計回り、負数の時は反時計回り）</param>
        public void AddArc(RectangleF rect, float angle, float sweep)
        {
            // This is the float form of the arc append.
            _linePath.AddArc(rect, angle, sweep);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに円弧と弦により作られた扇形を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        /// <param name="angle">円弧の始角度（反時計回りに開始する）</param>
        /// <param name="sweep">円弧の扇形の角度（正数の時は時計回り、負数の時は反時計回り）</param>
        public void AddPie(Rectangle rect, float angle, float sweep)
        {
            // Adds a closed wedge made of the arc and the two radii to the centre of rect.
            _linePath.AddPie(rect, angle, sweep);
            updateBounds = true;
        }

        /// <summary>
        /// 線分パスに円弧と弦により作られた扇形を追加する
        /// </summary>
        /// <param name="rect">楕円の外接矩形</param>
        /// <param name="angle">円弧の始角度（反時計回りに開始する）</param>
        /// <param name="sweep">円弧の扇形の角度（正数の時は時計回り、負数の時は反時計回り）</param>
        public void AddPie(RectangleF rect, float angle, float sweep)
        {
            // GraphicsPath has no AddPie overload that takes a RectangleF, so the rectangle is
            // passed as its four float components.
            _linePath.AddPie(rect.X, rect.Y, rect.Width, rect.Height, angle, sweep);
            updateBounds = true;
        }

        /// <summary>
        /// 他の線分図形のパスを追加する
        /// </summary>
        /// <param name="path">線分図形パス</param>
        public void AddPath(GraphicsPath path)
        {
            // connect=false keeps the added path's figures separate. Without it, the added path's
            // first point would be joined to this path's last point.
            _linePath.AddPath(path, false);
            updateBounds = true;
        }

        /// <summary>
        /// 線図形を閉じる
        /// </summary>
        public void Close()
        {
            // Closes the current figure with a line back to its start, and later points begin a
            // new figure. No point is added, so the bounding box stays the same and updateBounds
            // is left alone.
            _linePath.CloseFigure();
        }

        internal override void Dispose(int ID)
        {
            // Releases the native resources of the path. The null check covers a path that was
            // replaced with null through LinePath.
            if(_linePath != null) {
                _linePath.Dispose();
            }
        }


        /// <summary>
        /// XML入力
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="figure">追加対象の線図形オブジェクト</param>
        /// </summary>
        internal static void InputXml(GppParts pparts, XmlReader xml, GppObjectLineFigure figure)
        {
            // A new GppParts built from pparts carries the text path that the Abort messages of
            // this element quote.
            GppParts parts = new GppParts(pparts);
            // 作業用部品記述文字列の作成
            if(figure == null) {
                // 新規
                if(parts.path.Length == 0) {
                    // When no path text exists yet, it starts from the parts' own string form, and
                    // '.line-figure' is appended for a figure that does not exist yet.
                    parts.path = parts.ToString();
                }
                parts.path += ".line-figure";
            }
            else {
                // 更新
                parts = pparts + figure;
                // For an existing figure, the message path names the figure itself instead.
                parts.path = parts.ToString();
            }

            // name is only taken before the figure exists. pen gathers a pen from the pen
            // attribute and any pen attributes. px and py are the pen position shared by all child
            // elements, starting at 0,0.
            string name = null;
            GppPen pen = null;
            float px = 0;
            float py = 0;

            // Attributes are read in document order. name and path only count while no figure
            // exists, and the first other attribute creates the figure with the name read so far.
            // A name given after that is handed to the pen-attribute parser instead.
            if(xml.HasAttributes) {
                // a and b keep the last attribute read so the FormatException handler can name it.
                // '?' shows when the failure comes before any attribute.
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "name" && figure == null) {
                            if(b.Length > 0) name = b;
                        }
                        else if(a == "path" && figure == null) {
                            // path selects an existing figure to update. The text is resolved
                            // against pparts and must lead to a LineFigure object, otherwise Abort
                            // is called with either a path or a type message.
                            GppParts np = pparts.GetPathParts(b);
                            if(np == null || np.currentObject.Type != GppObjectType.LineFigure) {
                                parts.Abort(parts.path + ": 更新オブジェクト" + (np == null ? "パス" : "タイプ") + "異常 " + a + "=" + b);
                            }
                            // From here on, messages and children refer to the renewed object. The
                            // as cast gives null if Renew returns another type.
                            parts = np;
                            figure = parts.Renew() as GppObjectLineFigure;
                            parts.path = parts.ToString();
                        }
                        else {
                            if(figure == null) {
                                // 新規のとき
                                figure = new GppObjectLineFigure(pparts.Root, name);
                                pparts.Add(figure);
                                // parts is rebuilt on the new child so that later messages and
                                // child readers quote its path.
                                parts = pparts + figure;
                                parts.path = parts.ToString();
                            }
                            if(a == "pen") {
                                // A pen attribute builds a pen from the named entry in the root.
                                // Later pen attributes may change or replace it through the ref
                                // parameter.
                                pen = new GppPen(parts.Root, b);
                            }
                            else if(a == "display") {
                                // Boolean.Parse accepts only true or false, in any case and with
                                // surrounding spaces. Anything else throws a FormatException,
                                // which is reported by the handler below.
                                figure.Display = Boolean.Parse(b);
                            }
                            else if(a == "transparent") {
                                figure.Transparent = Boolean.Parse(b);
                            }
                            else if(!GppPen.InputXmlPenAttributes(parts, xml, ref pen, ref a, ref b)) {
                                parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                            }
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                // Returns the reader from the last attribute to the element, so that
                // IsEmptyElement and Read below act on the element itself.
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }
            // An element with no attributes, or with only a name, still gets a new figure here and
            // is added to the parent.
            if(figure == null) {
                // 新規のとき
                figure = new GppObjectLineFigure(pparts.Root, name);
                pparts.Add(figure);
                parts = pparts + figure;
                parts.path = parts.ToString();
            }
            // The pen from the attributes is applied once, after the figure exists, so the
            // attribute order among pen settings does not matter here.
            if(pen != null) {
                figure.Pen = pen;
            }

            // Children are read until the matching end element. A self-closing element leaves the
            // path as it was.
            if(!xml.IsEmptyElement) {
                // px and py are passed by ref to every shape reader. An empty coordinate in one
                // child therefore continues from where the previous child left the pen.
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "pen") {
                            // A nested pen element is read starting from the figure's current pen
                            // ID, and its result replaces the pen.
                            pen = GppPen.InputXml(parts, xml, figure.PenID);
                            figure.Pen = pen;
                        }
                        else if(xml.Name == "line") {
                            // The shape readers append to figure._linePath directly and bypass the
                            // Add methods, so updateBounds is raised here after each one.
                            InputXmlLine(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "curve") {
                            InputXmlCurve(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "rectangle") {
                            InputXmlRectangle(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "polygon") {
                            InputXmlPolygon(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "ellipse") {
                            InputXmlEllipse(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "arc") {
                            InputXmlArc(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "pie") {
                            InputXmlPie(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else if(xml.Name == "close") {
                            InputXmlClose(parts, xml, ref px, ref py, ref figure._linePath);
                            figure.updateBounds = true;
                        }
                        else {
                            // An unknown child element name is reported through Abort with the
                            // name in the message.
                            parts.Abort(parts.path + ": 線分図形要素定義異常(" + xml.Name + ")");
                        }
                    }
                    else if(!xml.IsEmptyElement) {
                        // A node that is neither an element nor the end element, such as text
                        // inside line-figure, is reported as invalid content.
                        parts.Abort(parts.path + ": 線分図形内容定義異常");
                    }
                }
            }
        }

        /// <summary>
        /// XML入力(point要素)
        /// <param name="parts">現部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="location">基準位置</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="point">座標リスト</param>
        /// </summary>
        internal static void InputXmlPoint(GppParts parts, XmlReader xml, PointF location,
            ref float px, ref float py, ref List<PointF> points)
        {
            // The parameter is reassigned to a new GppParts, and '.point' extends that object's
            // path for messages.
            parts = new GppParts(parts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".point";

            if(xml.HasAttributes) {
                // point takes no attributes, so any attribute is reported.
                parts.Abort(parts.path + ": 属性定義不要");
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Text) {
                        // The text is split on spaces, tabs and line breaks into tokens, and each
                        // token is split on commas. Both '10,20 30,40' and '10,20,30,40' give
                        // (10,20) and (30,40).
                        try {
                            char[] sp0 = new char[4] { ' ', '\t', '\r', '\n' };
                            string[] ds0 = xml.Value.Split(sp0, StringSplitOptions.RemoveEmptyEntries);
                            for(int m = 0; m < ds0.Length; m ++) {
                                char[] sp2 = new char[1] { ',' };
                                string[] ds2 = ds0[m].Split(sp2);
                                if(ds2.Length >= 2 && ds2.Length % 2 == 0) {
                                    for(int i = 0; i < ds2.Length; i += 2) {
                                        // Each pair starts from the pen position shifted by
                                        // location, so an empty field repeats the last coordinate
                                        // on that axis.
                                        float fx = px + location.X;
                                        float fy = py + location.Y;
                                        if(ds2[i].Length > 0) {
                                            // The pen position keeps the value without location,
                                            // while the stored point adds location. Example:
                                            // location (5,5), pen (1,2) and token ',7' give the
                                            // stored point (6,12) and the pen (1,7).
                                            px = fx = float.Parse(ds2[i]);
                                            fx = fx + location.X;
                                        }
                                        if(ds2[i + 1].Length > 0) {
                                            py = fy = float.Parse(ds2[i + 1]);
                                            fy = fy + location.Y;
                                        }
                                        points.Add(new PointF(fx, fy));
                                    }
                                }
                                else {
                                    // A token with a single field or an odd number of fields, such
                                    // as '1,2,3', is reported as a coordinate error.
                                    parts.Abort(parts.path + ": 座標定義異常");
                                }
                            }
                        }
                        catch(FormatException) {
                            // A non-numeric field makes float.Parse throw a FormatException, which
                            // is reported as a coordinate error.
                            parts.Abort(parts.path + ": 座標定義異常");
                        }
                    }
                    else {
                        // Any node other than text or the end element, such as a nested element,
                        // is reported.
                        parts.Abort(parts.path + ": 座標定義異常");
                    }
                }
            }
        }

        /// <summary>
        /// XML入力(rect要素)
        /// <param name="parts">現部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="location">基準位置</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="rects">矩形リスト</param>
        /// </summary>
        internal static void InputXmlRect(GppParts parts, XmlReader xml, PointF location,
            ref float px, ref float py, ref List<RectangleF> rects)
        {
            // The same message-path handling as the point reader, extended with '.rect'.
            parts = new GppParts(parts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".rect";

            // rect takes no attributes.
            if(xml.HasAttributes) {
                parts.Abort(parts.path + ": 属性定義不要");
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Text) {
                        try {
                            // Uses the same tokenising as InputXmlPoint, but fields come in fours
                            // (x, y, width, height), and a token may hold several rectangles.
                            char[] sp0 = new char[4] { ' ', '\t', '\r', '\n' };
                            string[] ds0 = xml.Value.Split(sp0, StringSplitOptions.RemoveEmptyEntries);
                            for(int m = 0; m < ds0.Length; m ++) {
                                char[] sp2 = new char[1] { ',' };
                                string[] ds2 = ds0[m].Split(sp2);
                                if(ds2.Length >= 4 && ds2.Length % 4 == 0) {
                                    for(int i = 0; i < ds2.Length; i += 4) {
                                        float fx = px + location.X;
                                        float fy = py + location.Y;
                                        // Width and height start at 0 for each rectangle, so an
                                        // empty size field gives 0, while an empty x or y repeats
                                        // the pen position. Example: location (0,0), pen (10,10)
                                        // and token ',,5,5' give RectangleF(10,10,5,5).
                                        float fw = 0;
                                        float fh = 0;
                                        if(ds2[i].Length > 0) {
                                            // Only the top-left corner moves the pen position.
                                            // Width and height never do.
                                            px = fx = float.Parse(ds2[i]);
                                            fx = fx + location.X;
                                        }
                                        if(ds2[i + 1].Length > 0) {
                                            py = fy = float.Parse(ds2[i + 1]);
                                            fy = fy + location.Y;
                                        }
                                        if(ds2[i + 2].Length > 0) {
                                            fw = float.Parse(ds2[i + 2]);
                                        }
                                        if(ds2[i + 3].Length > 0) {
                                            fh = float.Parse(ds2[i + 3]);
                                        }
                                        rects.Add(new RectangleF(fx, fy, fw, fh));
                                    }
                                }
                                else {
                                    // A token whose field count is not a non-zero multiple of four
                                    // is reported.
                                    parts.Abort(parts.path + ": 矩形定義異常");
                                }
                            }
                        }
                        catch(FormatException) {
                            // A non-numeric field is reported as a rectangle error.
                            parts.Abort(parts.path + ": 矩形定義異常");
                        }
                    }
                    else {
                        // Nested elements or other non-text content inside rect are reported.
                        parts.Abort(parts.path + ": 矩形定義異常");
                    }
                }
            }
        }

        /// <summary>
        /// XML入力(line要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlLine(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.line'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".line";

            // points collects the points from the point attribute first, then from any point
            // children, in reading order.
            List<PointF> points = new List<PointF>();
            // location is an offset added to every coordinate of this element. It only affects
            // points read after it, so a location attribute placed after point does not shift
            // those points.
            PointF location = new PointF(0, 0);

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // location must be exactly 'x,y'. An empty side leaves that axis at 0,
                            // so ',5' gives (0,5).
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "point") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // The point attribute needs at least two pairs (4 fields) and an even
                            // field count.
                            if(ds2.Length >= 4 && ds2.Length % 2 == 0) {
                                // fpoint starts at the pen position plus location and carries over
                                // from pair to pair, so an empty field repeats the previous value.
                                // Trace with location (5,5), pen (0,0) and point='1,2,,4': the
                                // first pair gives (6,7), the second keeps X and gives (6,9).
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                for(int i = 0; i < ds2.Length; i += 2) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    points.Add(fpoint);
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 位置定義異常(x,y[,…]) " + a + "=" + b);
                            }
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        // point children add more points after the attribute's, using the same
                        // location and the updated pen position.
                        if(xml.Name == "point") {
                            InputXmlPoint(parts, xml, location, ref px, ref py, ref points);
                        }
                    }
                    else {
                        // Text or other non-element content placed directly in line is reported.
                        parts.Abort(parts.path + ": 線図形定義異常");
                    }
                }
            }
            // An element with no points adds nothing and leaves the pen position as it was.
            if(points.Count > 0) {
                PointF[] p0 = points.ToArray();
                // AddLines joins the points as one polyline, connected to the current figure if it
                // is open.
                gpath.AddLines(p0);
                int i = p0.Length - 1;
                // The pen position moves to the last point minus location. With the trace above,
                // (6,9) minus (5,5) gives (1,4).
                px = p0[i].X - location.X;
                py = p0[i].Y - location.Y;
            }
        }

        /// <summary>
        /// XML入力(curve要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlCurve(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.curve'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".curve";

            List<PointF> points = new List<PointF>();
            PointF location = new PointF(0, 0);

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "point") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // The same field rules as for line apply: at least two pairs and an
                            // even field count.
                            if(ds2.Length >= 4 && ds2.Length % 2 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                for(int i = 0; i < ds2.Length; i += 2) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    points.Add(fpoint);
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 位置定義異常(x,y[,…]) " + a + "=" + b);
                            }
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "point") {
                            // point children add further curve points with the same location and
                            // pen position.
                            InputXmlPoint(parts, xml, location, ref px, ref py, ref points);
                        }
                    }
                    else {
                        parts.Abort(parts.path + ": 曲線図形定義異常");
                    }
                }
            }
            if(points.Count > 0) {
                PointF[] p0 = points.ToArray();
                // Unlike line, the points go to AddBeziers. They are read as a start point plus
                // three per segment, so 4 points form one segment and 7 form two.
                gpath.AddBeziers(p0);
                int i = p0.Length - 1;
                // The pen position becomes the curve's last end point minus location.
                px = p0[i].X - location.X;
                py = p0[i].Y - location.Y;
            }
        }

        /// <summary>
        /// XML入力(rectangle要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlRectangle(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.rectangle'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".rectangle";

            // rects collects rectangles from the rect attribute first, then from rect children.
            List<RectangleF> rects = new List<RectangleF>();
            PointF location = new PointF(0, 0);

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "rect") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // rect attribute fields come in fours (x,y,width,height), and one
                            // value may hold several rectangles.
                            if(ds2.Length >= 4 && ds2.Length % 4 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                // fsize is declared once, outside the loop, so within this
                                // attribute an empty width or height repeats the previous
                                // rectangle's. Example: rect='0,0,10,10,20,,,' gives (0,0,10,10)
                                // and (20,0,10,10).
                                SizeF fsize = new SizeF(0, 0);
                                for(int i = 0; i < ds2.Length; i += 4) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    ds = ds2[i + 2].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Width = float.Parse(ds);
                                    }
                                    ds = ds2[i + 3].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Height = float.Parse(ds);
                                    }
                                    rects.Add(new RectangleF(fpoint, fsize));
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 矩形定義異常(x,y,width,height[,…]) " + a + "=" + b);
                            }
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        // rect children add further rectangles with the same location and pen
                        // position. In a child, an empty size field gives 0.
                        if(xml.Name == "rect") {
                            InputXmlRect(parts, xml, location, ref px, ref py, ref rects);
                        }
                    }
                    else {
                        // This message is built from parts.ToString and does not use the message
                        // path.
                        parts.Abort("<rectangle> 矩形定義異常 (" + parts.ToString() + ".rectangle)");
                    }
                }
            }
            if(rects.Count > 0) {
                for(int i = 0; i < rects.Count; i ++) {
                    RectangleF rct = rects[i];
                    // Each rectangle becomes its own closed four-point figure in the path.
                    gpath.AddRectangle(rct);
                }
                int d = rects.Count - 1;
                // The pen position ends at the last rectangle's top-left corner minus location.
                px = rects[d].X - location.X;
                py = rects[d].Y - location.Y;
            }
        }

        /// <summary>
        /// XML入力(polygon要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlPolygon(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.polygon'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".polygon";

            List<PointF> points = new List<PointF>();
            PointF location = new PointF(0, 0);

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "point") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // A polygon attribute needs at least three pairs (6 fields) and an
                            // even field count.
                            if(ds2.Length >= 6 && ds2.Length % 2 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                for(int i = 0; i < ds2.Length; i += 2) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    points.Add(fpoint);
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 位置定義異常(xs,ys[,xe,ye]) " + a + "=" + b);
                            }
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "point") {
                            // point children may add single pairs. Only the total count is checked
                            // below.
                            InputXmlPoint(parts, xml, location, ref px, ref py, ref points);
                        }
                    }
                    else {
                        parts.Abort(parts.path + ": 座標定義異常");
                    }
                }
            }
            // Fewer than three collected points add nothing and leave the pen position unchanged.
            // For example, a polygon whose only content is one point child with two pairs adds no
            // figure.
            if(points.Count >= 3) {
                PointF[] p0 = points.ToArray();
                // AddPolygon closes the figure, so the last vertex is joined back to the first.
                gpath.AddPolygon(p0);
                int i = p0.Length - 1;
                // The pen position moves to the last vertex minus location.
                px = p0[i].X - location.X;
                py = p0[i].Y - location.Y;
            }
        }

        /// <summary>
        /// XML入力(ellipse要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlEllipse(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.ellipse'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".ellipse";

            List<RectangleF> rects = new List<RectangleF>();
            PointF location = new PointF(0, 0);

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "rect") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            // The rect attribute is read exactly as for rectangle, including the
                            // carried-over size.
                            if(ds2.Length >= 4 && ds2.Length % 4 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                SizeF fsize = new SizeF(0, 0);
                                for(int i = 0; i < ds2.Length; i += 4) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    ds = ds2[i + 2].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Width = float.Parse(ds);
                                    }
                                    ds = ds2[i + 3].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Height = float.Parse(ds);
                                    }
                                    rects.Add(new RectangleF(fpoint, fsize));
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 矩形定義異常(x,y,width,height[,…]) " + a + "=" + b);
                            }
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "rect") {
                            InputXmlRect(parts, xml, location, ref px, ref py, ref rects);
                        }
                    }
                    else {
                        parts.Abort(parts.path + ": 図形定義異常");
                    }
                }
            }
            if(rects.Count > 0) {
                for(int i = 0; i < rects.Count; i ++) {
                    RectangleF rct = rects[i];
                    // Each rectangle is the bounding box of one closed ellipse in the path.
                    gpath.AddEllipse(rct);
                }
                int d = rects.Count - 1;
                // The pen position ends at the last bounding box's top-left corner minus location,
                // not on the ellipse outline.
                px = rects[d].X - location.X;
                py = rects[d].Y - location.Y;
            }
        }


        /// <summary>
        /// XML入力(arc要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlArc(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.arc'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".arc";

            List<RectangleF> rects = new List<RectangleF>();
            PointF location = new PointF(0, 0);
            // Without angle or sweep attributes the arc is a full 360-degree turn starting at 0.
            float angle = 0;
            float sweep = 360;

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "rect") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length >= 4 && ds2.Length % 4 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                SizeF fsize = new SizeF(0, 0);
                                for(int i = 0; i < ds2.Length; i += 4) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    ds = ds2[i + 2].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Width = float.Parse(ds);
                                    }
                                    ds = ds2[i + 3].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Height = float.Parse(ds);
                                    }
                                    rects.Add(new RectangleF(fpoint, fsize));
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 矩形定義異常(x,y,width,height[,…]) " + a + "=" + b);
                            }
                        }
                        else if(a == "angle") {
                            // angle and sweep apply to every rectangle of the element wherever
                            // they appear among the attributes, since they are only used after all
                            // reading is done.
                            angle = float.Parse(b);
                        }
                        else if(a == "sweep") {
                            sweep = float.Parse(b);
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "rect") {
                            InputXmlRect(parts, xml, location, ref px, ref py, ref rects);
                        }
                    }
                    else {
                        parts.Abort(parts.path + ": 図形定義異常");
                    }
                }
            }
            if(rects.Count > 0) {
                for(int i = 0; i < rects.Count; i ++) {
                    RectangleF rct = rects[i];
                    // Every rect gets an arc with the same angle and sweep. In an open figure each
                    // arc is joined to the previous end point.
                    gpath.AddArc(rct, angle, sweep);
                }
                int d = rects.Count - 1;
                // The pen position moves to the last rectangle's top-left corner minus location,
                // not to where the arc ends.
                px = rects[d].X - location.X;
                py = rects[d].Y - location.Y;
            }
        }


        /// <summary>
        /// XML入力(pie要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlPie(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.pie'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".pie";

            List<RectangleF> rects = new List<RectangleF>();
            PointF location = new PointF(0, 0);
            float angle = 0;
            // As with arc, the defaults make a full 360-degree wedge from 0.
            float sweep = 360;

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        if(a == "location") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length == 2) {
                                string ds;
                                ds = ds2[0].Trim();
                                if(ds.Length > 0) location.X = float.Parse(ds);
                                ds = ds2[1].Trim();
                                if(ds.Length > 0) location.Y = float.Parse(ds);
                            }
                            else {
                                parts.Abort(parts.path + ": 基準位置定義異常(x,y) " + a + "=" + b);
                            }
                        }
                        else if(a == "rect") {
                            char[] sp2 = new char[1] { ',' };
                            string[] ds2 = b.Split(sp2);
                            if(ds2.Length >= 4 && ds2.Length % 4 == 0) {
                                PointF fpoint = new PointF(px + location.X, py + location.Y);
                                SizeF fsize = new SizeF(0, 0);
                                for(int i = 0; i < ds2.Length; i += 4) {
                                    string ds = ds2[i].Trim();
                                    if(ds.Length > 0) {
                                        px = fpoint.X = float.Parse(ds);
                                        fpoint.X += location.X;
                                    }
                                    ds = ds2[i + 1].Trim();
                                    if(ds.Length > 0) {
                                        py = fpoint.Y = float.Parse(ds);
                                        fpoint.Y += location.Y;
                                    }
                                    ds = ds2[i + 2].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Width = float.Parse(ds);
                                    }
                                    ds = ds2[i + 3].Trim();
                                    if(ds.Length > 0) {
                                        fsize.Height = float.Parse(ds);
                                    }
                                    rects.Add(new RectangleF(fpoint, fsize));
                                }
                            }
                            else {
                                parts.Abort(parts.path + ": 矩形定義異常(x,y,width,height[,…]) " + a + "=" + b);
                            }
                        }
                        else if(a == "angle") {
                            angle = float.Parse(b);
                        }
                        else if(a == "sweep") {
                            sweep = float.Parse(b);
                        }
                        else {
                            parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                        }
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else if(xml.NodeType == XmlNodeType.Element) {
                        if(xml.Name == "rect") {
                            InputXmlRect(parts, xml, location, ref px, ref py, ref rects);
                        }
                    }
                    else {
                        parts.Abort(parts.path + ": 図形定義異常");
                    }
                }
            }
            if(rects.Count > 0) {
                for(int i = 0; i < rects.Count; i ++) {
                    RectangleF rct = rects[i];
                    // The pie is passed as components because GraphicsPath has no RectangleF
                    // overload for AddPie. Each pie forms its own closed figure.
                    gpath.AddPie(rct.X, rct.Y, rct.Width, rct.Height, angle, sweep);
                }
                int d = rects.Count - 1;
                // The pen position moves to the last rectangle's top-left corner minus location.
                px = rects[d].X - location.X;
                py = rects[d].Y - location.Y;
            }
        }


        /// <summary>
        /// XML入力(close要素)
        /// <param name="pparts">親部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML入力ストリーム</param>
        /// <param name="px">ペン位置のX座標</param>
        /// <param name="py">ペン位置のY座標</param>
        /// <param name="gpath">線図形パス</param>
        /// </summary>
        internal static void InputXmlClose(GppParts pparts, XmlReader xml, ref float px, ref float py, ref GraphicsPath gpath)
        {
            // Builds the message path for this element by appending '.close'.
            GppParts parts = new GppParts(pparts);
            if(parts.path.Length == 0) {
                parts.path = parts.ToString();
            }
            parts.path += ".close";

            // 属性タグ解釈
            if(xml.HasAttributes) {
                string a = "?", b = "?";
                try {
                    while(xml.MoveToNextAttribute()) {
                        a = xml.Name;
                        b = xml.Value;
                        // close takes no attributes, so the first one found is reported.
                        parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                    }
                }
                catch(FormatException) {
                    parts.Abort(parts.path + ": 属性定義異常 " + a + "=" + b);
                }
                xml.MoveToElement(); // 属性をクリアして要素に戻る
            }

            if(!xml.IsEmptyElement) {
                while(xml.Read()) {
                    if(xml.NodeType == XmlNodeType.EndElement) {
                        break;
                    }
                    else {
                        // close takes no content, so any child node is reported.
                        parts.Abort(parts.path + ": 図形定義異常");
                    }
                }
            }
            // Closes the current figure. The pen position is not touched, so later coordinates
            // still continue from it.
            gpath.CloseFigure();
        }

        /// <summary>
        /// XML出力
        /// <param name="parts">部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML出力ストリーム</param>
        /// </summary>
        internal static void OutputXml(GppParts parts, XmlWriter xml)
        {
            // Only a GppObjectLineFigure is written; for any other current object nothing is
            // output.
            GppObjectLineFigure figure = parts.currentObject as GppObjectLineFigure;
            if(figure != null) {
                // Calls the shared writer with the element name line-figure and this figure's own
                // path.
                OutputXml(parts, xml, "line-figure", figure._linePath);
            }
        }

        /// <summary>
        /// XML出力(線図形・塗り図形共通)
        /// <param name="parts">部品記述文字列を含む部品記述文字列</param>
        /// <param name="xml">XML出力ストリーム</param>
        /// <param name="element">要素名</param>
        /// <param name="linePath">図形パス</param>
        /// </summary>
        internal static void OutputXml(GppParts parts, XmlWriter xml, string element, GraphicsPath linePath)
        {
            GppObject figure = parts.currentObject;
            if(figure != null) {
                // Writes one element named by element. name, display and transparent are added
                // only when the name is non-empty, display is false and transparent is true,
                // respectively.
                xml.WriteStartElement(element);
                if(figure.Name.Length > 0) {
                    xml.WriteAttributeString("name", figure.Name);
                }
                if(!figure.Display) {
                    xml.WriteAttributeString("display", figure.Display.ToString());
                }
                if(figure.Transparent) {
                    xml.WriteAttributeString("transparent", figure.Transparent.ToString());
                }
                // The pen is rebuilt from the figure's pen ID and written through GppPen.OutputXml
                // before any shapes.
                GppPen pen = new GppPen(parts.Root, figure.PenID);
                GppPen.OutputXml(pen, xml);

                if(linePath.PointCount > 0) {
                    // PathTypes and PathPoints are parallel arrays. Each type byte says whether
                    // the point starts a figure (0), ends a line (1) or belongs to a Bézier (3),
                    // and the last point of a closed figure also carries the CloseSubpath flag.
                    byte[] types = linePath.PathTypes;
                    PointF[] points = linePath.PathPoints;
                    bool isRectangle = false;
                    // Each outer pass writes one run of points with a single segment type, then
                    // moves j to the run's last point, and the loop's j++ steps past it.
                    for(int j = 0; j < points.Length; j ++) {
                        int length = 0;
                        int closedLength = -1;
                        int type = 0;
                        int segmentType = -1;
                        // 図形の途中から続く線分・曲線は直前の点から出力する
                        if(types[j] != (int)PathPointType.Start) j --;
                        // This scan measures the run. The first point fixes segmentType from the
                        // next point's type. The scan stops before a Start point or a change of
                        // segment type (setting length), or at a point with the close flag
                        // (setting closedLength, which includes that point).
                        for(int k = j; k < points.Length; k ++) {
                            type = types[k];
                            if(k == j) {
                                // A last point with nothing after it gives length 0, which ends
                                // the whole output loop below.
                                if(k + 1 >= points.Length) {
                                    length = k - j;
                                    break;
                                }
                                segmentType = types[k + 1] & (int)PathPointType.PathTypeMask;
                            }
                            else {
                                if(type == (int)PathPointType.Start) {
                                    length = k - j;
                                    break;
                                }
                                if(segmentType >= 0 && segmentType != (type & (int)PathPointType.PathTypeMask)) {
                                    length = k - j;
                                    break;
                                }
                                if((type & (int)PathPointType.CloseSubpath) != 0) {
                                    closedLength = k - j + 1;
                                    break;
                                }
                            }
                            // Each point passed without a stop is counted. If the array ends
                            // first, length covers j through the last point.
                            length ++;
                        }
                        isRectangle = false;
                        // figureStart is only true when j is a real Start point, not a point
                        // stepped back to from the middle of a figure.
                        bool figureStart = types[j] == (int)PathPointType.Start;    // 矩形・多角形は図形の始めからのときだけ
                        if(closedLength > 0) {
                            if(figureStart && closedLength == 4 && segmentType != (int)PathPointType.Bezier) {
                                PointF p0, p1, p2, p3;
                                p0 = points[j];
                                p1 = points[j + 1];
                                p2 = points[j + 2];
                                p3 = points[j + 3];
                                // This tests for an axis-aligned box in the point order
                                // AddRectangle produces: top-left, top-right, bottom-right,
                                // bottom-left, for example (10,20),(40,20),(40,60),(10,60).
                                if(p0.X == p3.X && p0.Y == p1.Y && p1.X == p2.X && p2.Y == p3.Y) {
                                    isRectangle = true;
                                }
                            }
                            if(closedLength == 4 && isRectangle) {
                                // 矩形
                                PointF pt, pb;
                                SizeF sz;
                                pt = points[j];
                                pb = points[j + 2];
                                // Width and height come from the opposite corner, so the example
                                // above is written as rect='10,20,30,40'.
                                sz = new SizeF(pb.X - pt.X, pb.Y - pt.Y);
                                xml.WriteStartElement("rectangle");
                                xml.WriteAttributeString("rect", pt.X.ToString() + "," + pt.Y.ToString() + "," +
                                    sz.Width.ToString() + "," + sz.Height.ToString());
                                xml.WriteEndElement();
                                // Moves j to the figure's last point so that the loop's j++
                                // reaches the next figure.
                                j += closedLength - 1;
                            }
                            else if(figureStart && closedLength >= 3 && segmentType != (int)PathPointType.Bezier) {
                                xml.WriteStartElement("polygon");
                                string ps = "";
                                // Up to four points go into one point attribute, such as '0,0,
                                // 5,0, 5,5'.
                                if(closedLength <= 4) {
                                    for(int k = 0; k < closedLength; k ++) {
                                        PointF pf = points[j + k];
                                        if(k > 0) ps += ", ";
                                        ps += pf.X.ToString() + "," + pf.Y.ToString();
                                    }
                                    xml.WriteAttributeString("point", ps);
                                }
                                else {
                                    xml.WriteStartElement("point");
                                    xml.WriteWhitespace(" ");
                                    for(int k = 0; k < closedLength; k ++) {
                                        // Longer lists are split into point children. A new child
                                        // opens at every fourth point only if at least two points
                                        // remain, so a 9-point polygon gives one child with 4
                                        // points and one with 5.
                                        if(k > 0 && k % 4 == 0 && k + 1 < closedLength) {
                                            xml.WriteEndElement();
                                            xml.WriteStartElement("point");
                                            xml.WriteWhitespace(" ");
                                        }
                                        PointF pf = points[j + k];
                                        xml.WriteString(pf.X.ToString() + "," + pf.Y.ToString());
                                        xml.WriteWhitespace(" ");
                                    }
                                    xml.WriteEndElement();
                                }
                                xml.WriteEndElement();
                                j += closedLength - 1;
                            }
                            else {
                                // A closed run that is not a whole straight figure (a closed
                                // curve, a closed run that began mid-figure, or a two-point
                                // figure) is written as line or curve followed by an empty close
                                // element, with all points in one attribute. Ellipses and pies
                                // leave through this branch as curves.
                                if(segmentType != (int)PathPointType.Bezier) {
                                    xml.WriteStartElement("line");
                                }
                                else {
                                    xml.WriteStartElement("curve");
                                }
                                string ps = "";
                                for(int k = 0; k < closedLength; k ++) {
                                    PointF pf = points[j + k];
                                    if(k > 0) ps += ", ";
                                    ps += pf.X.ToString() + "," + pf.Y.ToString();
                                }
                                xml.WriteAttributeString("point", ps);
                                xml.WriteEndElement();
                                xml.WriteStartElement("close");
                                xml.WriteEndElement();
                                j += closedLength - 1;
                            }
                        }
                        else if(length > 0) {
                            // Open runs of up to four points go into one point attribute. Longer
                            // runs become point children, split as for polygons.
                            if(length <= 4) {
                                if(segmentType != (int)PathPointType.Bezier) {
                                    xml.WriteStartElement("line");
                                }
                                else {
                                    xml.WriteStartElement("curve");
                                }
                                string ps = "";
                                for(int k = 0; k < length; k ++) {
                                    PointF pf = points[j + k];
                                    if(k > 0) ps += ", ";
                                    ps += pf.X.ToString() + "," + pf.Y.ToString();
                                }
                                xml.WriteAttributeString("point", ps);
                                xml.WriteEndElement();
                                j += length - 1;
                            }
                            else {
                                if(segmentType != (int)PathPointType.Bezier) {
                                    xml.WriteStartElement("line");
                                }
                                else {
                                    xml.WriteStartElement("curve");
                                }
                                xml.WriteStartElement("point");
                                xml.WriteWhitespace(" ");
                                for(int k = 0; k < length; k ++) {
                                    if(k > 0 && k % 4 == 0 && k + 1 < length) {
                                        xml.WriteEndElement();
                                        xml.WriteStartElement("point");
                                        xml.WriteWhitespace(" ");
                                    }
                                    PointF pf = points[j + k];
                                    xml.WriteString(pf.X.ToString() + "," + pf.Y.ToString());
                                    xml.WriteWhitespace(" ");
                                }
                                xml.WriteEndElement();
                                xml.WriteEndElement();
                                j += length - 1;
                            }
                        }
                        else {
                            // length 0 means only a lone final point is left. It is not written,
                            // and the loop stops.
                            break;
                        }
                    }
                }

                // Closes the element opened for the figure after all runs are written.
                xml.WriteEndElement();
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
            // Looks up the figure's pen in the root's pen table. A colorID of 0 means the pen has
            // no color of its own.
            GppPen pen = parent.root.pens.Get(_penID);
            int uc;
            // uc is 1 when this figure relies on a color taken from elsewhere, and 0 when its pen
            // has one.
            if(pen.colorID != 0) uc = 0; else uc = 1;
            int da = 0;
            // The result is the change to add to the caller's reference total. Mode 1 adds uc,
            // mode 0 adds the change since the last call, and mode -1 removes what was counted
            // before. Example: with 1 counted before and the pen now holding a color, mode 0
            // returns 0 - 1 = -1.
            switch(mode) {
            case 1: // 新規追加
                da = uc;
                break;
            case 0: // ビルダ内で移動
                da = uc - _subordinateColorStatus;
                break;
            case -1: // 他ビルダへ移動
                da = 0 - _subordinateColorStatus;
                break;
            }
            // The new state is stored for every mode, including -1, so the next call compares
            // against the current uc.
            _subordinateColorStatus = uc;
            return da;
        }

        /// <summary>
        /// Zオーダー移動時のフォントリファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateFont(int mode, GppParentObject parent)
        {
            // Returns 0 for every mode, because this figure counts no font reference.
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
            GppPen pen = parent.root.pens.Get(_penID);
            int uc;
            // uc is 1 when the pen has no line style of its own (lineStyleID 0), and 0 otherwise.
            if(pen.lineStyleID != 0) uc = 0; else uc = 1;
            int da = 0;
            // The same difference rules as for color apply. Example: with 0 counted before and the
            // pen now lacking a line style, mode 0 returns 1 and mode 1 returns 1.
            switch(mode) {
            case 1: // 新規追加
                da = uc;
                break;
            case 0: // ビルダ内で移動
                da = uc - _subordinateLineStyleStatus;
                break;
            case -1: // 他ビルダへ移動
                da = 0 - _subordinateLineStyleStatus;
                break;
            }
            // The state is stored for every mode so later calls report only the change.
            _subordinateLineStyleStatus = uc;
            return da;
        }

        /// <summary>
        /// Zオーダー移動時のブラシリファレンスカウンタ補正(ビルダ)
        /// <param name="mode">移動方向(1:奥へ、0:前へ、-1:他ビルダへ)</param>
        /// <param name="parent">親オブジェクト</param>
        /// <returns>リファレンスカウンタ総和差分</returns>
        /// </summary>
        internal override int UseSubordinateBrush(int mode, GppParentObject parent)
        {
            // Returns 0 for every mode, because this figure counts no brush reference.
            return 0;
        }

        /// <summary>
        /// 属性のペン情報を書き換える(ビルダ)
        /// <param name="gpen">ペン情報</param>
        /// </summary>
        internal override void SetPen(GppPen gpen)
        {
            // Setting the same pen ID again changes nothing and raises no flags.
            if(_penID != gpen.PenID) {
                _penID = gpen.PenID;
                // && binds tighter than ||. Bounds are flagged when the new pen has its own line
                // style with a width other than the cached one, or when it has any shadow or frame
                // color, since those widen the box in GetObjectBounds.
                if(gpen.lineStyleID != 0 && gpen.LineWidth != _objectLineWidth || gpen.shadowColorID != 0 || gpen.frameColorID != 0) {
                    updateBounds = true;
                }
                // updatePen is raised for every actual change of pen ID, whether or not the bounds
                // are affected.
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
            // Starts from the pen that ParentPen.Get returns for this figure's pen ID.
            GppPen op = ParentPen.Get(_penID);
            bool cloned = false;
            // Color, line style and fill brush left at 0 in the figure's pen are taken from the
            // parent when the parent's value is non-zero. Clone is called at most once, before the
            // first such field is written, and later fields go to the same instance.
            if(op.colorID == 0 && ParentPen.colorID != 0) {
                op = op.Clone() as GppPen;
                cloned = true;
                op.colorID = ParentPen.colorID;
            }
            if(op.lineStyleID == 0 && ParentPen.lineStyleID != 0) {
                if(!cloned) {
                    op = op.Clone() as GppPen;
                    cloned = true;
                }
                op.lineStyleID = ParentPen.lineStyleID;
            }
            if(op.fillBrushID == 0 && ParentPen.fillBrushID != 0) {
                if(!cloned) {
                    op = op.Clone() as GppPen;
                    cloned = true;
                }
                op.fillBrushID = ParentPen.fillBrushID;
            }
            // If nothing had to be taken from the parent, the pen from Get is returned as it came.
            return op;
        }


        /// <summary>
        /// オブジェクトの座標変換行列を取得する(ビルダ)
        /// <param name="ParentTrans">親の座標変換行列</param>
        /// <returns>オブジェクトの座標変換行列</returns>
        /// </summary>
        internal override Matrix GetObjectTrans(Matrix ParentTrans)
        {
            // Line figures add no transform of their own, so the parent's matrix is returned as it
            // is.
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
            // Bounds are computed against the effective pen, including the values taken from the
            // parent.
            GppPen pen = GetObjectPen(ParentPen);

            // The cache is rebuilt when it is empty, or when the pen has its own line style and
            // its width differs from the width the cache was built with.
            if(_bounds == null ||
                pen.lineStyleID != 0 && pen.LineWidth != _objectLineWidth) {
                // The width is stored first so the next call compares against the width these
                // bounds use.
                _objectLineWidth = pen.LineWidth;
                // 輪郭線を読むと広くなることを考慮する
                GppBounds bounds = null;
                // A path with fewer than two points stores null bounds, and the next call then
                // tries again.
                if(_linePath.PointCount >= 2) {
                    bounds = new GppBounds(_linePath.GetBounds());
                    // Half the pen width is added to the path's box through the + operator of
                    // GppBounds, since a stroke reaches that far to each side of the line.
                    bounds += pen.LineWidth / 2;

                    if(pen.shadowColorID != 0 || pen.frameColorID != 0) {
                        float xs = bounds.xs, ys = bounds.ys, xe = bounds.xe, ye = bounds.ye;
                        if(pen.shadowColorID != 0) {
                            // A shadow only widens the side it is offset toward. For example, x
                            // from 0 to 100 with ShadowOffsetX 3 becomes 0 to 103, and with -3
                            // becomes -3 to 100.
                            if(pen.ShadowOffsetX < 0) xs += pen.ShadowOffsetX;
                            else if(pen.ShadowOffsetX > 0) xe += pen.ShadowOffsetX;
                            if(pen.ShadowOffsetY < 0) ys += pen.ShadowOffsetY;
                            else if(pen.ShadowOffsetY > 0) ye += pen.ShadowOffsetY;
                        }
                        if(pen.frameColorID != 0) {
                            // A frame widens all four sides by FrameWidth. Adding a width of 2 to
                            // 0 to 103 gives -2 to 105.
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
                // The result is cached in _bounds and returned until one of the conditions above
                // forces a rebuild.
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
            // With no region pen, or with fewer than two points, the method returns null.
            Pen pen = Layout.GetRegionPen(view);
            if(_linePath.PointCount >= 2 && pen != null) {
                GppPen gpen = Layout.GetGpen(view);
                // Works on a clone so the stored path keeps data coordinates. The clone is
                // transformed into screen coordinates for the view.
                gpath = _linePath.Clone() as GraphicsPath;
                gpath.Transform(Layout.GetTrans(view));
                // A path of three or more points whose pen has a fill brush is kept as its area.
                // Otherwise it is widened by the region pen into the outline of the stroke, with
                // view.nullTransform passed as the widening matrix.
                if(_linePath.PointCount >= 3 && gpen.GetGppFillBrush(view) != null) {
                    // 閉領域
                }
                else {
                    gpath.Widen(pen, view.nullTransform);
                }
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
            // An undrawable layout returns before ResetUpdate is reached.
            if(!layout.IsDrawable(view)) {
                // 不可視属性
                return;
            }
            // Transparent figures and paths with fewer than two points add no items but still
            // reach ResetUpdate.
            if(_linePath.PointCount >= 2 && !_transparent) {
                // One transformed clone is shared by the layer and by every item. It is not
                // disposed here because they keep references to it.
                GraphicsPath gpath = _linePath.Clone() as GraphicsPath;
                gpath.Transform(layout.GetTrans(view));
                // Winding fill mode fills every area with a nonzero winding count. Overlapping
                // closed figures therefore fill as one shape rather than leaving holes where they
                // overlap twice.
                gpath.FillMode = FillMode.Winding;
                GppPen pen = layout.GetGpen(view);
                // scale multiplies the shadow offsets and the frame width so they match the
                // transformed path.
                float scale = layout.GetScale(view);

                // レグリオンパスの作成用
                glayer.AddGpath(gpath);

                // 影線描画
                Pen shpen = layout.GetShadowPen(view);
                // Items are added in the order shadow, frame, fill, line, the same order Draw
                // uses.
                if(shpen != null) {
                    GppDrawShadowLine dsl = new GppDrawShadowLine();
                    dsl.pen = shpen;
                    // For example, ShadowOffsetX 2 at scale 1.5 gives an offset of 3.
                    dsl.offsetX = pen.ShadowOffsetX * scale;
                    dsl.offsetY = pen.ShadowOffsetY * scale;
                    dsl.gpath = gpath;
                    glayer.AddItem(dsl);
                }

                // 輪郭線描画
                Pen fmpen = layout.GetFramePen(view);
                if(fmpen != null) {
                    GppDrawFrameLine dfl = new GppDrawFrameLine();
                    dfl.pen = fmpen;
                    dfl.width = pen.FrameWidth * scale;
                    dfl.gpath = gpath;
                    glayer.AddItem(dfl);
                }

                // 塗り描画
                if(gpath.PointCount >= 3) {
                    // Fill is only tried for three or more points. GetFillBrush receives the path,
                    // and no item is added when it returns null.
                    Brush fbrush = layout.GetFillBrush(view, gpath);
                    if(fbrush != null) {
                        GppDrawFillPath dfp = new GppDrawFillPath();
                        dfp.brush = fbrush;
                        dfp.gpath = gpath;
                        glayer.AddItem(dfp);
                    }
                }

                // 線描
                Pen dpen = layout.GetDrawPen(view);
                // The line itself is added last, and only when the layout gives a draw pen.
                if(dpen != null) {
                    GppDrawLinePath dlp = new GppDrawLinePath();
                    dlp.pen = dpen;
                    dlp.gpath = gpath;
                    glayer.AddItem(dlp);
                }
            }
            // ResetUpdate runs after the items are collected, also for transparent or near-empty
            // figures.
            ResetUpdate(layout);
        }

        /// <summary>
        /// 描画する(ビューワ)
        /// <param name="view">ビュー情報</param>
        /// <param name="layout">レイアウト情報</param>
        /// </summary>
        internal override void Draw(GppView view, GppLayout layout)
        {
            // An undrawable layout returns before ResetUpdate, as in GetDrawItems.
            if(!layout.IsDrawable(view)) {
                // 不可視属性
                return;
            }
            // Takes the same steps as GetDrawItems, but each item is drawn at once, with no layer
            // and GppDrawOption.No.
            if(_linePath.PointCount >= 2 && !_transparent) {
                GraphicsPath gpath = _linePath.Clone() as GraphicsPath;
                gpath.Transform(layout.GetTrans(view));
                gpath.FillMode = FillMode.Winding;
                GppPen pen = layout.GetGpen(view);
                float scale = layout.GetScale(view);

                // 影線描画
                Pen shpen = layout.GetShadowPen(view);
                if(shpen != null) {
                    GppDrawShadowLine dsl = new GppDrawShadowLine();
                    dsl.pen = shpen;
                    dsl.offsetX = pen.ShadowOffsetX * scale;
                    dsl.offsetY = pen.ShadowOffsetY * scale;
                    dsl.gpath = gpath;
                    dsl.Draw(view, null, GppDrawOption.No);
                    // Only the local reference is cleared after drawing. The pens and brushes come
                    // from the layout and are not disposed here.
                    shpen = null;
                }

                // 輪郭線描画
                Pen fmpen = layout.GetFramePen(view);
                if(fmpen != null) {
                    GppDrawFrameLine dfl = new GppDrawFrameLine();
                    dfl.pen = fmpen;
                    dfl.width = pen.FrameWidth * scale;
                    dfl.gpath = gpath;
                    dfl.Draw(view, null, GppDrawOption.No);
                    fmpen = null;
                }

                // 塗り描画
                if(gpath.PointCount >= 3) {
                    Brush fbrush = layout.GetFillBrush(view, gpath);
                    if(fbrush != null) {
                        GppDrawFillPath dfp = new GppDrawFillPath();
                        dfp.brush = fbrush;
                        dfp.gpath = gpath;
                        dfp.Draw(view, null, GppDrawOption.No);
                        fbrush = null;
                    }
                }

                // 線描
                Pen dpen = layout.GetDrawPen(view);
                if(dpen != null) {
                    GppDrawLinePath dlp = new GppDrawLinePath();
                    dlp.pen = dpen;
                    dlp.gpath = gpath;
                    dlp.Draw(view, null, GppDrawOption.No);
                    dpen = null;
                }

                // The clone is disposed here because the items that used it are local to this
                // call.
                gpath.Dispose();
            }
            // ResetUpdate runs after drawing, also when nothing was drawn because the figure is
            // transparent or has too few points.
            ResetUpdate(layout);
        }
    }
}
