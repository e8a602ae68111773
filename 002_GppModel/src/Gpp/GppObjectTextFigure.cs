/****************************************************************

グラフィカルプログラム文字定義図形オブジェクト

****************************************************************/
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Gpp {
/// <summary>
/// A text figure: a string placed by a rectangle whose top-left corner is the text anchor, drawn
/// either as filled glyphs or, when Outline is set, as stroked glyph outlines. GetObjectBounds
/// builds the glyph GraphicsPath, caches it in _textPath with the resulting _bounds, and records
/// the pen values it used. GetRegion, GetDrawItems and Draw reuse that cached path and call
/// GetObjectBounds first whenever it is still null.
/// </summary>
public class GppObjectTextFigure:GppSimpleObject {
/****************************************************************/
/* プロパティ								*/
/****************************************************************/
#region プロパティ

// 文字を配置する矩形 矩形の左上の点が文字列の基点

RectangleF _rect=RectangleF.Empty;
/// <summary>
/// Every setter in this region also sets the inherited updateBounds flag, so any change of text,
/// geometry or outline mode is reported as affecting the figure's extent.
/// </summary>
public RectangleF Rect {
	get {return _rect;}
	set {_rect=value; updateBounds=true;}}

// ターゲット文字列

string _string=null;
/// <summary>
/// A null or empty string makes GetObjectBounds leave _textPath null and the bounds null, so
/// nothing is drawn.
/// </summary>
public string String {
	get {return _string;}
	set {_string=value; updateBounds=true;}}

// 輪郭フラグ
//	true	縁取りする場合
//	false	縁取りしない場合

bool _outline=false;
/// <summary>
/// Outline selects which pen attributes are inherited from the parent (brush for fill; colour, line
/// style and fill brush for outline), which subordinate states are tracked, and whether the bounds
/// grow by half the line width.
/// </summary>
public bool Outline {
	get {return _outline;}
	set {_outline=value; updateBounds=true;}}

// 文字の描画位置にかかわるプロパティアクセス

public PointF Location {
	// _rect is a struct field, not a property, so assigning its members here changes the stored
	// rectangle directly.
	get {return _rect.Location;}
	set {_rect.Location=value; updateBounds=true;}}

public SizeF Size {
	get {return _rect.Size;}
	set {_rect.Size=value; updateBounds=true;}}

/// <summary>
/// Sx and Sy move the start corner without touching the size, so the right or bottom edge moves
/// with it.
/// </summary>
public float Sx {
	get {return _rect.X;}
	set {_rect.X=value; updateBounds=true;}}

public float Sy {
	get {return _rect.Y;}
	set {_rect.Y=value; updateBounds=true;}}

/// <summary>
/// Cx and Cy keep the size and move the centre, e.g. with Width 40, setting Cx=100 gives X=80.
/// </summary>
public float Cx {
	get {return _rect.X+_rect.Width/2;}
	set {_rect.X=value-_rect.Width/2; updateBounds=true;}}

public float Cy {
	get {return _rect.Y+_rect.Height/2;}
	set {_rect.Y=value-_rect.Height/2; updateBounds=true;}}

/// <summary>
/// Ex and Ey keep the start and change the size, e.g. with X=10, setting Ex=50 gives Width=40. An
/// end value below the start gives a negative size.
/// </summary>
public float Ex {
	get {return _rect.Right;}
	set {_rect.Width=value-_rect.X; updateBounds=true;}}

public float Ey {
	get {return _rect.Bottom;}
	set {_rect.Height=value-_rect.Y; updateBounds=true;}}

public float Width {
	get {return _rect.Width;}
	set {_rect.Width=value; updateBounds=true;}}

public float Height {
	get {return _rect.Height;}
	set {_rect.Height=value; updateBounds=true;}}
#endregion プロパティ
/****************************************************************/
/* オブジェクトデータ						*/
/****************************************************************/

// 文字列描画パス -> GetObjectBoundsによって生成

GraphicsPath _textPath=null;

// 色、フォント、線種、ブラシ属性に関して従属状態であるかどうかの状態情報

int _subordinateColorStatus=0;
/// <summary>
/// Unlike the colour, line style and brush states, the font state is tracked whether or not the
/// text is outlined, because both drawing modes need a font.
/// </summary>
int _subordinateFontStatus=0;
int _subordinateLineStyleStatus=0;
int _subordinateBrushStatus=0;

// 更新時に penID に対応したフォント

int _objectFontID=0;

// 更新時に penID に対応した線幅

float _objectLineWidth=0;

// 更新時に penID に対応した描画方向と配置

GppDrawDirection _objectDrawDirection=GppDrawDirection.non;
/// <summary>
/// These snapshots hold the font, line width, direction and placement last used to build _textPath.
/// GetObjectBounds rebuilds only when the effective pen differs from them, and SetPen compares
/// against the font and width.
/// </summary>
GppBasePosition _objectBasePosition=GppBasePosition.non;
GppSidePosition _objectSidePosition=GppSidePosition.non;

/****************************************************************/
/* コンストラクタ						*/
/****************************************************************/
#region コンストラクタ

// (Root): 基本コンストラクタ

public GppObjectTextFigure(GppRoot Root):base(Root,GppObjectType.TextFigure) {
}

// (Root,Name): 名称付き生成

public GppObjectTextFigure(GppRoot Root,string Name):base(Root,GppObjectType.TextFigure,Name) {
}

// (Object,Name): オブジェクトの複製 オブジェクトデータ
//	_textPath はオブジェクトの整備によって生成するものであるが、複製時には複製する
public GppObjectTextFigure(GppObjectTextFigure Object,string Name):base(Object,Name) {
	_rect=Object._rect;
	_string=Object._string;
	_outline=Object._outline;
	// The path is cloned rather than shared because Dispose(int) disposes _textPath; a shared path
	// would be released under the other figure.
	_textPath=Object._textPath!=null ? Object._textPath.Clone() as GraphicsPath : null;
	_subordinateColorStatus=Object._subordinateColorStatus;
	_subordinateFontStatus=Object._subordinateFontStatus;
	_subordinateLineStyleStatus=Object._subordinateLineStyleStatus;
	_subordinateBrushStatus=Object._subordinateBrushStatus;
	_objectFontID=Object._objectFontID;
	_objectLineWidth=Object._objectLineWidth;
	_objectDrawDirection=Object._objectDrawDirection;
	_objectBasePosition=Object._objectBasePosition;
	_objectSidePosition=Object._objectSidePosition;
}
#endregion コンストラクタ
/****************************************************************/
/* オブジェクトメソッド						*/
/****************************************************************/
public override GppObject Clone(string Name) {
	// The copy carries the cached path and the pen snapshots, so the clone's GetObjectBounds
	// rebuilds only when no bounds are cached or its effective pen differs from those snapshots.
	GppObjectTextFigure figure=new GppObjectTextFigure(this,Name);
	return figure;
}

internal override void Dispose(int ID) {
	// The ID argument is not used; the only resource released is the cached glyph path.
	if(_textPath!=null) _textPath.Dispose();
}

/****************************************************************/
/* 入出力メソッド						*/
/****************************************************************/
#region 入出力メソッド

// テキスト図形要素 入力			pparts を更新
internal static void InputXml(GppParts pparts,XmlReader xml,GppObjectTextFigure figure) {
	// A copy of the caller's parts is used so that the path text built for error messages does not
	// change pparts.
	GppParts parts=new GppParts(pparts);
	if(figure==null) {
		// With no target figure yet, the message path is the caller's path plus ".text" until the
		// figure is created or found.
		if(parts.path.Length==0) parts.path=parts.ToString();
		parts.path+=".text";
	}
	else {
		parts=pparts+figure;
		parts.path=parts.ToString();
	}
	string name=null;
	GppPen gpen=null;
	
	if(xml.HasAttributes) {
		string attr="?";
		string text="?";
		try {
			while(xml.MoveToNextAttribute()) {
				attr=xml.Name;
				text=xml.Value;
				// Name and path count only while no figure exists yet. The first other attribute
				// creates the figure with the name gathered so far, so a name written after it is
				// not used as the name.
				if(attr=="name" && figure==null) {
					if(text.Length>0) name=text;
				}
				else if(attr=="path" && figure==null) {
					// A path attribute selects an existing object to update instead of creating
					// one; it must resolve and be a TextFigure.
					GppParts pp=pparts.GetPathParts(text);
					if(pp==null || pp.currentObject.Type!=GppObjectType.TextFigure) {
						parts.Abort(parts.path+": 更新オブジェクト"+(pp==null ? "パス" : "タイプ")+"異常 "+attr+"="+text);
					}
					
					parts=pp;
					figure=parts.Renew() as GppObjectTextFigure;
					parts.path=parts.ToString();
				}
				else {
					// The figure is created on the first attribute that sets a property, using the
					// name read so far, and is added to pparts at once.
					if(figure==null) {
						figure=new GppObjectTextFigure(pparts.Root,name);
						pparts.Add(figure);
						parts=pparts+figure;
						parts.path=parts.ToString();
					}
					if(attr=="pen") {
						// The pen attribute only builds gpen here; it is assigned to the figure
						// after every attribute has been read.
						gpen=new GppPen(parts.Root,text);
					}
					else if(attr=="display") {
						figure.Display=bool.Parse(text);
					}
					else if(attr=="transparent") {
						figure.Transparent=bool.Parse(text);
					}
					else if(attr=="rect") {
						// Four comma-separated fields x,y,width,height. An empty field keeps the
						// current value, e.g. "10,,30,40" keeps the existing Y.
						char[] sep={','};
						string[] pdata=text.Split(sep);
						if(pdata.Length==4) {
							RectangleF r=figure.Rect;
							string ps=pdata[0].Trim();
							if(ps.Length>0) r.X=float.Parse(ps);
							ps=pdata[1].Trim();
							if(ps.Length>0) r.Y=float.Parse(ps);
							ps=pdata[2].Trim();
							if(ps.Length>0) r.Width=float.Parse(ps);
							ps=pdata[3].Trim();
							if(ps.Length>0) r.Height=float.Parse(ps);
							figure.Location=r.Location;
							figure.Size=r.Size;
						}
						else {
							parts.Abort(parts.path+": 矩形定義異常(xs,ys,width,height) "+attr+"="+text);
						}
					}
					else if(attr=="location") {
						char[] sep={','};
						string[] pdata=text.Split(sep);
						// Two fields set only the start point. Four fields are start and end, e.g.
						// "0,0,100,20" gives Location (0,0) and Size (100,20). The old right and
						// bottom edges are read first, so an empty end field keeps that edge.
						if(pdata.Length==2) {
							PointF p=figure.Location;
							string ps=pdata[0].Trim();
							if(ps.Length>0) p.X=float.Parse(ps);
							ps=pdata[1].Trim();
							if(ps.Length>0) p.Y=float.Parse(ps);
							figure.Location=p;
						}
						else if(pdata.Length==4) {
							PointF p=figure.Location;
							PointF e=new PointF(figure.Ex,figure.Ey);
							string ps=pdata[0].Trim();
							if(ps.Length>0) p.X=float.Parse(ps);
							ps=pdata[1].Trim();
							if(ps.Length>0) p.Y=float.Parse(ps);
							ps=pdata[2].Trim();
							if(ps.Length>0) e.X=float.Parse(ps);
							ps=pdata[3].Trim();
							if(ps.Length>0) e.Y=float.Parse(ps);
							figure.Location=p;
							figure.Size=new SizeF(e.X-p.X,e.Y-p.Y);
						}
						else {
							parts.Abort(parts.path+": 位置定義異常(xs,ys[,xe,ye]) "+attr+"="+text);
						}
					}
					else if(attr=="size") {
						char[] sep={','};
						string[] pdata=text.Split(sep);
						if(pdata.Length==2) {
							SizeF s=figure.Size;
							string ps=pdata[0].Trim();
							if(ps.Length>0) s.Width=float.Parse(ps);
							ps=pdata[1].Trim();
							if(ps.Length>0) s.Height=float.Parse(ps);
							figure.Size=s;
						}
						else {
							parts.Abort(parts.path+": 大きさ定義異常(width,height) "+attr+"="+text);
						}
					}
					else if(attr=="string") {
						figure.String=text;
					}
					else if(attr=="outline") {
						figure.Outline=bool.Parse(text);
					}
					else if(!GppPen.InputXmlPenAttributes(parts,xml,ref gpen,ref attr,ref text)) {
						parts.Abort(parts.path+": 属性定義異常 "+attr+"="+text);
					}
				}
			}
		}
		catch(FormatException) {
			// bool.Parse and float.Parse throw FormatException on bad text. attr and text start as
			// "?" so the message has a value even before the first attribute is read.
			parts.Abort(parts.path+": 属性定義異常 "+attr+"="+text);
		}
		// Attribute traversal leaves the reader on an attribute; moving back to the element is
		// needed before IsEmptyElement and Read are used below.
		xml.MoveToElement();
	}
	// An element with no attributes still creates a new figure.
	if(figure==null) {
		figure=new GppObjectTextFigure(pparts.Root,name);
		pparts.Add(figure);
		parts=pparts+figure;
		parts.path=parts.ToString();
	}
	if(gpen!=null) figure.Pen=gpen;
	// Child nodes are read up to the element's end tag. Only pen and string elements are accepted;
	// other elements, and any non-element node (IsEmptyElement is false for them), are passed to
	// Abort.
	if(!xml.IsEmptyElement) { while(xml.Read()) {
		if(xml.NodeType==XmlNodeType.EndElement) break;
		if(xml.NodeType==XmlNodeType.Element) {
			if(xml.Name=="pen") {
				// The pen element is read against the figure's current PenID and replaces the pen,
				// so it wins over a pen attribute.
				gpen=GppPen.InputXml(parts,xml,figure.PenID);
				figure.Pen=gpen;
			}
			else if(xml.Name=="string") {
				string text=string.Empty;
				// A string child element replaces the string attribute. When several appear, the
				// last one read is kept.
				InputXmlString(parts,xml,ref text,"string","文字列");
				figure.String=text;
			}
			else parts.Abort(parts.path+": テキスト図形要素定義異常("+xml.Name+")");
		}
		else if(!xml.IsEmptyElement) {
			parts.Abort(parts.path+": テキスト図形内容定義異常");
		}
	} }
}

// 文字列要素 入力
//		value	value に代入で返す
//		name	文字列要素の名称
//		title	文字列要素の日本語名称
internal static void InputXmlString(GppParts parts,XmlReader xml,ref string value,string name,string title) {
	// The error path is extended on a copy, so the caller's parts keep their path.
	parts=new GppParts(parts);
	if(parts.path.Length==0) parts.path=parts.ToString();
	parts.path=parts.path+"."+name;
	if(xml.HasAttributes) {
		parts.Abort(parts.path+": 属性定義不要");
	}
	if(!xml.IsEmptyElement) { while(xml.Read()) {
		if(xml.NodeType==XmlNodeType.EndElement) break;
		// Each text node overwrites value with its trimmed content, and any other child node is
		// passed to Abort.
		if(xml.NodeType==XmlNodeType.Text) {
			value=xml.Value.Trim();
		}
		else {
			parts.Abort(parts.path+": "+title+"内容定義異常");
		}
	} }
}

// テキスト図形要素 出力
internal static void OutputXml(GppParts parts,XmlWriter xml) {
	// Nothing is written unless the current object is a text figure.
	GppObjectTextFigure figure=parts.currentObject as GppObjectTextFigure;
	if(figure!=null) {
		xml.WriteStartElement("text");
		if(figure.Name.Length>0) xml.WriteAttributeString("name",figure.Name);
		// Display is written only when false, and transparent and outline only when true; the
		// omitted values are the ones the reader falls back to when those attributes are absent.
		if(figure.Display==false) xml.WriteAttributeString("display",figure.Display.ToString());
		if(figure.Transparent) xml.WriteAttributeString("transparent",figure.Transparent.ToString());
		// A zero-size rectangle is written as a two-field location, which the reader applies to
		// the start point only, leaving the size at zero.
		if(figure.Width==0 && figure.Height==0) {
			xml.WriteAttributeString("location",figure.Sx.ToString()+","+figure.Sy.ToString());
		}
		else {
			xml.WriteAttributeString("rect",figure.Sx.ToString()+","+figure.Sy.ToString()+","+figure.Width.ToString()+","+figure.Height.ToString());
		}
		if(figure.Outline) xml.WriteAttributeString("outline",figure.Outline.ToString());
		xml.WriteAttributeString("string",figure.String);
		// The pen is rebuilt from the stored pen ID and written through GppPen.OutputXml.
		GppPen gpen=new GppPen(parts.Root,figure._penID);
		GppPen.OutputXml(gpen,xml);
		
		xml.WriteEndElement();
	}
}
#endregion 入出力メソッド

/****************************************************************/
/* 従属状態更新メソッド						*/
/****************************************************************/
#region 従属状態更新メソッド
// オブジェクトの色属性が従属かどうかの状態更新 (輪郭描画時のみ)
//	戻り値：従属状態の状態変化（0:変化なし，1:従属化, -1:独立化）
//
// 更新する状態
//	_subordinateColorStatus
//		従属時は1,独立時は0
internal override int UseSubordinateColor(int mode,GppParentObject parent) {
	// Returns the change in colour dependence, which only matters when stroking. Mode 1 returns
	// the new state, mode 0 the difference from the stored state, and mode -1 minus the stored
	// state; e.g. stored 1 and the pen now has a colour gives nv 0, and mode 0 returns -1. Any
	// other mode returns 0 but still stores nv.
	int change=0;
	// Filled text uses no line colour, so the state is cleared and no change is reported.
	if(!Outline) {
		_subordinateColorStatus=0;
	}
	else {
		GppPen gpen=parent.root.pens.Get(_penID);
		int nv=gpen.colorID!=0 ? 0 : 1;
		switch(mode) {
		case 1:		// 状態を問い合わせ
			change=nv;
			break;
		case 0:		// 状態変更
			change=nv-_subordinateColorStatus;
			break;
		case -1:	// 強制的に独立化した場合
			change=-_subordinateColorStatus;
			break;
		}
		_subordinateColorStatus=nv;
	}
	return change;
}
// オブジェクトのフォント属性が従属かどうかの状態更新
// 
// 更新する状態
//	_subordinateFontStatus
//		従属時は1,独立時は0
internal override int UseSubordinateFont(int mode,GppParentObject parent) {
	// The new state is 1 when the object's own pen has no font (fontID 0) and 0 when it has one.
	// The mode values are read as in the colour method.
	GppPen gpen=parent.root.pens.Get(_penID);
	int nv=gpen.fontID!=0 ? 0 : 1;
	int change=0;
	switch(mode) {
	case 1:		// 状態を問い合わせ
		change=nv;
		break;
	case 0:		// 状態変更
		change=nv-_subordinateFontStatus;
		break;
	case -1:	// 強制的に独立化した場合
		change=-_subordinateFontStatus;
		break;
	}
	_subordinateFontStatus=nv;
	return change;
}
// オブジェクトの線種属性が従属かどうかの状態更新 (輪郭描画時のみ)
// 
// 更新する状態
//	_subordinateLineStyleStatus
//		従属時は1,独立時は0
internal override int UseSubordinateLineStyle(int mode,GppParentObject parent) {
	// The same scheme for line style, counted only for outlined text because only strokes use it.
	int change=0;
	if(!Outline) {
		_subordinateLineStyleStatus=0;
	}
	else {
		GppPen gpen=parent.root.pens.Get(_penID);
		int nv=gpen.lineStyleID!=0 ? 0 : 1;
		switch(mode) {
		case 1:		// 状態を問い合わせ
			change=nv;
			break;
		case 0:		// 状態変更
			change=nv-_subordinateLineStyleStatus;
			break;
		case -1:	// 強制的に独立化した場合
			change=-_subordinateLineStyleStatus;
			break;
		}
		_subordinateLineStyleStatus=nv;
	}
	return change;
}
// オブジェクトのブラシ属性が従属かどうかの状態更新 (塗り描画時のみ)
//	戻り値：従属状態の状態変化（0:変化なし，1:従属化, -1:独立化）
//
// 更新する状態
//	_subordinateBrushStatus
//		従属時は1,独立時は0
internal override int UseSubordinateBrush(int mode,GppParentObject parent) {
	int change=0;
	// Brush dependence is the reverse case: it counts only for filled text and is cleared when
	// outlined.
	if(Outline) {
		_subordinateBrushStatus=0;
	}
	else {
		GppPen gpen=parent.root.pens.Get(_penID);
		int nv=gpen.brushID!=0 ? 0 : 1;
		switch(mode) {
		case 1:		// 状態を問い合わせ
			change=nv;
			break;
		case 0:		// 状態変更
			change=nv-_subordinateBrushStatus;
			break;
		case -1:	// 強制的に独立化した場合
			change=-_subordinateBrushStatus;
			break;
		}
		_subordinateBrushStatus=nv;
	}
	return change;
}
#endregion 従属状態更新メソッド
/****************************************************************/
/* 描画属性取得メソッド						*/
/****************************************************************/
#region 描画属性取得メソッド
// gpen のペンIDを自分のペンIDに設定する
// 図形に影響する変更があった場合のみ図形の更新を指示する
internal override void SetPen(GppPen gpen) {
	// Nothing happens when the pen ID is unchanged. A new ID always marks the pen for update.
	if(_penID!=gpen.PenID) {
		_penID=gpen.PenID;
		// Because && binds tighter than ||, bounds are marked for update on any of four
		// conditions. A set font differs from the snapshot, or outlined text has a set line style
		// whose width differs, or a shadow is set, or a frame is set; shadow and frame both widen
		// the bounds in GetObjectBounds.
		if(gpen.fontID!=0 && gpen.fontID!=_objectFontID || _outline && gpen.lineStyleID!=0 && gpen.LineWidth!=_objectLineWidth || gpen.shadowColorID!=0 || gpen.frameColorID!=0) updateBounds=true;
		updatePen=true;
	}
}

// 文字属性の抽出
//	自分のペンで未設定の属性を親のペンから補完する
internal override GppPen GetObjectPen(GppPen ParentPen) {
	// 自分のペンを用意する
	GppPen pen=ParentPen.Get(_penID);
	
	// 親のペンで補完する
	bool change=false;
	// The pen from ParentPen.Get is cloned before the first change, so an inherited value is never
	// written into that returned pen. The change flag keeps it to one clone; e.g. own fontID 0 and
	// parent fontID 5 give a copy with fontID 5.
	if(pen.fontID==0 && ParentPen.fontID!=0) {
		pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
		change=true;
		pen.fontID=ParentPen.fontID;
	}
	if(pen.DrawDirection==GppDrawDirection.non && ParentPen.DrawDirection!=GppDrawDirection.non) {
		if(!change) {
			pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
			change=true;
		}
		pen.DrawDirection=ParentPen.DrawDirection;
	}
	if(pen.BasePosition==GppBasePosition.non && ParentPen.BasePosition!=GppBasePosition.non) {
		if(!change) {
			pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
			change=true;
		}
		pen.BasePosition=ParentPen.BasePosition;
	}
	if(pen.SidePosition==GppSidePosition.non && ParentPen.SidePosition!=GppSidePosition.non) {
		if(!change) {
			pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
			change=true;
		}
		pen.SidePosition=ParentPen.SidePosition;
	}
	// Filled text inherits only the brush. Outlined text inherits line colour, line style and fill
	// brush instead.
	if(!_outline) {
		if(pen.brushID==0 && ParentPen.brushID!=0) {
			if(!change) {
				pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
				change=true;
			}
			pen.brushID=ParentPen.brushID;
		}
	}
	else {
		if(pen.colorID==0 && ParentPen.colorID!=0) {
			if(!change) {
				pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
				change=true;
			}
			pen.colorID=ParentPen.colorID;
		}
		if(pen.lineStyleID==0 && ParentPen.lineStyleID!=0) {
			if(!change) {
				pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
				change=true;
			}
			pen.lineStyleID=ParentPen.lineStyleID;
		}
		if(pen.fillBrushID==0 && ParentPen.fillBrushID!=0) {
			if(!change) {
				pen=pen.Clone() as GppPen;		// 取得したペンをコピーして編集する
				change=true;
			}
			pen.fillBrushID=ParentPen.fillBrushID;
		}
	}
	return pen;
}
// オブジェクトの属性を持たないので ParentTrans をそのまま返します
//	GppObjectTextFigure : GetObjectTrans 何もしない
internal override Matrix GetObjectTrans(Matrix ParentTrans) {
	// The same Matrix instance is returned, since a text figure adds no transform of its own.
	return ParentTrans;
}
#endregion 描画属性取得メソッド
/****************************************************************/
/* 描画メソッド							*/
/****************************************************************/
#region 描画メソッド
// オブジェクトの描画範囲を求める
internal override GppBounds GetObjectBounds(GppLayout Layout,GppPen ParentPen) {
	// The effective pen, with unset values filled from the parent, decides both whether to rebuild
	// and how to lay out.
	GppPen pen=GetObjectPen(ParentPen);
	// Rebuild when nothing is cached or the effective font (when set), the outline width (when
	// outlined with a line style), the direction or either placement differs from the snapshot.
	if(_bounds==null || (pen.fontID!=0 && pen.fontID!=_objectFontID) || (_outline && pen.lineStyleID!=0 && pen.LineWidth!=_objectLineWidth)
	 || pen.DrawDirection!=_objectDrawDirection || pen.BasePosition!=_objectBasePosition || pen.SidePosition!=_objectSidePosition) {
		// 更新時に参照するペン属性の退避
		_objectFontID=pen.fontID;
		_objectLineWidth=pen.LineWidth;
		_objectDrawDirection=pen.DrawDirection;
		_objectBasePosition=pen.BasePosition;
		_objectSidePosition=pen.SidePosition;
		
		// 図形を更新
		GppBounds bounds=null;
		if(_textPath!=null) {
			// The old path is released first, so an empty string leaves _textPath null.
			_textPath.Dispose(); _textPath=null;
		}
		if(_string!=null && _string.Length>0) {
			_textPath=new GraphicsPath();
			Font font=pen.Font;
			StringFormat format;
			// With zero width and height the text is laid out around the point Location. The
			// default is centred both ways; Top/Bottom and Left/Right move the anchor to the near
			// or far side.
			if(_rect.Width==0 && _rect.Height==0) {
				// _rect.Width,Heightがともに0の場合は、_rect.Locationを基点として描画する
				format=new StringFormat();
				format.Alignment=StringAlignment.Center;
				format.LineAlignment=StringAlignment.Center;
				if(pen.DrawDirection==GppDrawDirection.Horizontal) {
					switch(pen.BasePosition) {
					case GppBasePosition.Top:			// 上下方向で上位置指定
						format.LineAlignment=StringAlignment.Near;
						break;
					case GppBasePosition.Bottom:		// 上下方向で下位置指定
						format.LineAlignment=StringAlignment.Far;
						break;
					}
					switch(pen.SidePosition) {
					case GppSidePosition.Left:			// 左右方向で左指定
						format.Alignment=StringAlignment.Near;
						break;
					case GppSidePosition.Right:			// 左右方向で右指定
						format.Alignment=StringAlignment.Far;
						break;
					}
				}
				else {
					// In vertical text, Bottom maps to Near and Top to Far, the reverse of the
					// horizontal mapping.
					format.FormatFlags|=StringFormatFlags.DirectionVertical;
					switch(pen.BasePosition) {
					case GppBasePosition.Bottom:		// 下位置指定
						format.LineAlignment=StringAlignment.Near;
						break;
					case GppBasePosition.Top:			// 上位置指定
						format.LineAlignment=StringAlignment.Far;
						break;
					}
					switch(pen.SidePosition) {
					case GppSidePosition.Left:			// 左右方向で左指定
						format.Alignment=StringAlignment.Near;
						break;
					case GppSidePosition.Right:			// 左右方向で右指定
						format.Alignment=StringAlignment.Far;
						break;
					}
				}
				_textPath.AddString(_string,font.FontFamily,(int)font.Style,font.Size,_rect.Location,format);
				format.Dispose();
			}
			else {
				// _rect.Width,Heightが入っている場合
				// SidePosition.FequalおよびSidePosition.Equalは均等配置
				format=new StringFormat();
				format.Alignment=StringAlignment.Center;
				format.LineAlignment=StringAlignment.Center;
				if(pen.DrawDirection==GppDrawDirection.Horizontal) {
					switch(pen.BasePosition) {
					case GppBasePosition.Top:			// 上下方向で上位置指定
						format.LineAlignment=StringAlignment.Near;
						break;
					case GppBasePosition.Bottom:		// 上下方向で下位置指定
						format.LineAlignment=StringAlignment.Far;
						break;
					}
					switch(pen.SidePosition) {
					case GppSidePosition.Left:			// 左右方向で左指定
						format.Alignment=StringAlignment.Near;
						break;
					case GppSidePosition.Right:			// 左右方向で右指定
						format.Alignment=StringAlignment.Far;
						break;
					}
				}
				else {
					format.FormatFlags|=StringFormatFlags.DirectionVertical;
					switch(pen.BasePosition) {
					case GppBasePosition.Bottom:		// 下位置指定
						format.LineAlignment=StringAlignment.Near;
						break;
					case GppBasePosition.Top:			// 上位置指定
						format.LineAlignment=StringAlignment.Far;
						break;
					}
					switch(pen.SidePosition) {
					case GppSidePosition.Left:			// 左右方向で左指定
						format.Alignment=StringAlignment.Near;
						break;
					case GppSidePosition.Right:			// 左右方向で右指定
						format.Alignment=StringAlignment.Far;
						break;
					}
				}
				// Equal and Fequal spread two or more characters individually across the rectangle
				// instead of laying out the string as one block.
				if(_string.Length>=2 && (pen.SidePosition==GppSidePosition.Equal || pen.SidePosition==GppSidePosition.Fequal)) {
					SizeF s=new SizeF();					// 文字列サイズ
					GraphicsPath[] gpaths=new GraphicsPath[_string.Length];
					RectangleF[] grects=new RectangleF[_string.Length];
					RectangleF r=new RectangleF();
					
					format.Alignment=StringAlignment.Center;
					if(pen.DrawDirection==GppDrawDirection.Horizontal) {
						// 描画文字を作成して、矩形と要素サイズを取得
						for(int n=0;n<_string.Length;n++) {
							string c=_string.Substring(n,1);
							GraphicsPath cgpath=new GraphicsPath();
							cgpath.AddString(c,font.FontFamily,(int)font.Style,font.Size,new RectangleF(0,0,font.Size,_rect.Height),format);
							gpaths[n]=cgpath;
							// A character with no outline (for example a space) gets the middle
							// half of the cell as its box; with font.Size 20 that is (5,5,10,10).
							if(cgpath.PointCount>0) r=cgpath.GetBounds();
							else r=new RectangleF(font.Size/4,font.Size/4,font.Size/2,font.Size/2);
							// rの調整
							float sx=r.Left;
							float ex=r.Right;
							if(sx<font.Size-ex) {		// 左が充分
								r.X=sx; r.Width=font.Size-sx*2;
							}
							else {						// 右が充分
								r.X=font.Size-ex; r.Width=font.Size-(font.Size-ex)*2;
							}
							grects[n]=r;
							// s.Width is the sum of the character widths and s.Height the tallest
							// one. Together they give the space left over for gaps.
							s.Width+=r.Width;
							if(s.Height<r.Height) s.Height=r.Height;
						}
						
						// n文字 グラフィックパスの作成
						_textPath.Reset();
						Matrix m=new Matrix();
						float adjust=0;
						if(_string.Length>=2) {
							PointF np=new PointF();
							// Fequal divides the free width into n-1 gaps and starts at the left
							// edge. Equal uses n+1 gaps and starts one gap in. E.g. width 100,
							// total 40, 4 characters: Fequal gap 20; Equal gap 12, first at 12.
							if(pen.SidePosition==GppSidePosition.Fequal) {
								adjust=(_rect.Width-s.Width)/(_string.Length-1);
							}
							else {
								adjust=(_rect.Width-s.Width)/(_string.Length+1);
								// A negative Equal gap (text wider than the rectangle) still
								// starts at 0, and the characters overlap.
								if(adjust>0) {
									np.X=adjust;
								}
							}
							for(int n=0;n<_string.Length;n++) {
								// 文字列の転送行列の作成と登録
								r=grects[n];
								GraphicsPath cgpath=gpaths[n];
								if(cgpath.PointCount>0) {
									m.Reset();
									// Shifting by -r.X puts each character's adjusted left edge at
									// np.X inside the rectangle. Y stays at _rect.Y because the
									// cell already spans the full height.
									m.Translate(_rect.X-r.X+np.X,_rect.Y);
									cgpath.Transform(m);
									_textPath.AddPath(cgpath,false);
								}
								// Each per-character path has been copied into _textPath by
								// AddPath and is disposed here, including empty ones.
								cgpath.Dispose();
								
								np.X+=r.Width+adjust;
							}
						}
						else {
							// n=1
							GraphicsPath cgpath=gpaths[0];
							m.Translate(_rect.X,_rect.Y);
							cgpath.Transform(m);
							_textPath.AddPath(cgpath,false);
							cgpath.Dispose();
						}
						m.Dispose();
					}
					else {
						// 描画文字を作成して、矩形と要素サイズを取得
						for(int n=0;n<_string.Length;n++) {
							string c=_string.Substring(n,1);
							GraphicsPath cgpath=new GraphicsPath();
							cgpath.AddString(c,font.FontFamily,(int)font.Style,font.Size,new RectangleF(0,0,_rect.Width,font.Size),format);
							gpaths[n]=cgpath;
							if(cgpath.PointCount>0) r=cgpath.GetBounds();
							else r=new RectangleF(font.Size/4,font.Size/4,font.Size/2,font.Size/2);
							// rの調整
							float sy=r.Top;
							float ey=r.Bottom;
							if(sy<font.Size-ey) {		// 上が充分
								r.Y=sy; r.Height=font.Size-sy*2;
							}
							else {						// 下が充分
								r.Y=font.Size-ey; r.Height=font.Size-(font.Size-ey)*2;
							}
							grects[n]=r;
							s.Height+=r.Height;
							if(s.Width<r.Width) s.Width=r.Width;
						}
						
						// n文字 グラフィックパスの作成
						_textPath.Reset();
						Matrix m=new Matrix();
						float adjust=0;
						if(_string.Length>=2) {
							PointF np=new PointF();
							if(pen.SidePosition==GppSidePosition.Fequal) {
								adjust=(_rect.Height-s.Height)/(_string.Length-1);
							}
							else {
								adjust=(_rect.Height-s.Height)/(_string.Length+1);
								if(adjust>0) {
									np.Y=adjust;
								}
							}
							for(int n=0;n<_string.Length;n++) {
								// 文字列の転送行列の作成と登録
								r=grects[n];
								GraphicsPath cgpath=gpaths[n];
								if(cgpath.PointCount>0) {
									m.Reset();
									m.Translate(_rect.X,_rect.Y-r.Y+np.Y);
									cgpath.Transform(m);
									_textPath.AddPath(cgpath,false);
								}
								cgpath.Dispose();
								
								np.Y+=r.Height+adjust;
							}
						}
						else {
							// n=1
							GraphicsPath cgpath=gpaths[0];
							m.Translate(_rect.X,_rect.Y);
							cgpath.Transform(m);
							_textPath.AddPath(cgpath,false);
							cgpath.Dispose();
						}
						m.Dispose();
					}
				}
				else {
					// 文字列一括の配置
					_textPath.AddString(_string,font.FontFamily,(int)font.Style,font.Size,_rect,format);
				}
				format.Dispose();
			}
		}
		if(_textPath!=null) {
			if(!_outline) {
				bounds=new GppBounds(_textPath.GetBounds());
			}
			else {
				bounds=new GppBounds(_textPath.GetBounds());
				// A stroke extends half its width outside the glyph outline, so outlined bounds
				// are widened by that amount.
				bounds+=pen.LineWidth/2;				// LineWidth/2太らせる
			}
			if(pen.shadowColorID!=0 || pen.frameColorID!=0) {
				float xs=bounds.xs;
				float ys=bounds.ys;
				float xe=bounds.xe;
				float ye=bounds.ye;
				// A shadow widens only the side it is offset towards, e.g. offsets (-3,5) lower xs
				// by 3 and raise ye by 5. A frame widens every side by its width.
				if(pen.shadowColorID!=0) {
					if(pen.ShadowOffsetX<0) xs+=pen.ShadowOffsetX;
					else if(pen.ShadowOffsetX>0) xe+=pen.ShadowOffsetX;
					if(pen.ShadowOffsetY<0) ys+=pen.ShadowOffsetY;
					else if(pen.ShadowOffsetY>0) ye+=pen.ShadowOffsetY;
				}
				if(pen.frameColorID!=0) {
					float fw=pen.FrameWidth;
					xs-=fw; ys-=fw; xe+=fw; ye+=fw;
				}
				bounds.xs=xs; bounds.ys=ys; bounds.xe=xe; bounds.ye=ye;
			}
		}
		// The result is cached until the snapshot test above fails. It stays null when there is no
		// string.
		_bounds=bounds;
	}
	return _bounds;
}

// オブジェクトの地が描画される領域を返す
//	領域情報でありview固有です
internal override GraphicsPath GetRegion(GppView view,GppLayout Layout) {
	GraphicsPath r=null;
	// Builds the path on demand with the parent layout's pen for this view. A still-null path
	// yields a null region.
	if(_textPath==null) GetObjectBounds(Layout,Layout.ParentLayout.GetGpen(view));
	if(_textPath!=null) {
		// The cached path is cloned so the view transform does not alter it; the caller receives
		// its own path.
		r=_textPath.Clone() as GraphicsPath;
		r.Transform(Layout.GetTrans(view));
	}
	return r;
}

// オブジェクトの描画データアイテムを glayer に追加
internal override void GetDrawItems(GppView view,GppLayout layout,GppLayerDrawer glayer) {
	if(!layout.IsDrawable(view)) {
		// 無条件に描画されない場合
	}
	else {
		if(_textPath==null) GetObjectBounds(layout,layout.ParentLayout.GetGpen(view));
		// Transparent text queues no items, but the update state is still reset below.
		if(_textPath!=null && !_transparent) {
			GppPen gpen=layout.GetGpen(view);
			float scale=layout.GetScale(view);
			if(!_outline) {
				// 塗りの処理
				GraphicsPath gpath=_textPath.Clone() as GraphicsPath;
				gpath.Transform(layout.GetTrans(view));
				gpath.FillMode=FillMode.Winding;
				// layer.gpathに追加
				glayer.AddGpath(gpath);
				
				// 影の描画
				Brush brush=layout.GetShadowBrush(view);
				// Items are queued in order: shadow, frame, then the text itself.
				if(brush!=null) {
					GppDrawShadowFill item=new GppDrawShadowFill();
					item.brush=brush;
					item.offsetX=gpen.ShadowOffsetX*scale;
					item.offsetY=gpen.ShadowOffsetY*scale;
					item.gpath=gpath;
					glayer.AddItem(item);
				}
				
				// 外縁の描画
				Brush frameBrush=layout.GetFrameBrush(view);
				if(frameBrush!=null) {
					GppDrawFrameFill item=new GppDrawFrameFill();
					item.brush=frameBrush;
					item.width=gpen.FrameWidth*scale;
					item.gpath=gpath;
					glayer.AddItem(item);
				}
				
				// 図形の描画
				Brush fillBrush=layout.GetDrawBrush(view,gpath);
				if(fillBrush!=null) {
					GppDrawFillPath fillitem=new GppDrawFillPath();
					fillitem.brush=fillBrush;
					fillitem.gpath=gpath;
					glayer.AddItem(fillitem);
				}
			}
			else {
				// 線の処理
				GraphicsPath gpath=_textPath.Clone() as GraphicsPath;
				gpath.Transform(layout.GetTrans(view));
				gpath.FillMode=FillMode.Winding;
				// layer.gpathに追加
				glayer.AddGpath(gpath);
				
				// 影の描画
				Pen shadowPen=layout.GetShadowPen(view);
				if(shadowPen!=null) {
					GppDrawShadowLine item=new GppDrawShadowLine();
					item.pen=shadowPen;
					item.offsetX=gpen.ShadowOffsetX*scale;
					item.offsetY=gpen.ShadowOffsetY*scale;
					item.gpath=gpath;
					glayer.AddItem(item);
				}
				
				// 外縁の描画
				Pen framePen=layout.GetFramePen(view);
				if(framePen!=null) {
					GppDrawFrameLine item=new GppDrawFrameLine();
					item.pen=framePen;
					item.width=gpen.FrameWidth*scale;
					item.gpath=gpath;
					glayer.AddItem(item);
				}
				
				// 図形の描画
				Brush fillBrush=layout.GetFillBrush(view,gpath);
				if(fillBrush!=null) {
					GppDrawFillPath fillitem=new GppDrawFillPath();
					fillitem.brush=fillBrush;
					fillitem.gpath=gpath;
					glayer.AddItem(fillitem);
				}
				// 図形の描画
				Pen drawPen=layout.GetDrawPen(view);
				if(drawPen!=null) {
					GppDrawLinePath drawitem=new GppDrawLinePath();
					drawitem.pen=drawPen;
					drawitem.gpath=gpath;
					glayer.AddItem(drawitem);
				}
			}
		}
		// The update state is reset for every drawable layout, even when no path was built.
		ResetUpdate(layout);
	}
}

// オブジェクトを描画する
internal override void Draw(GppView view,GppLayout layout) {
	// Draws at once the same sequence of items that GetDrawItems queues, calling each item's Draw
	// directly.
	if(!layout.IsDrawable(view)) {
		// 無条件に描画されない場合
	}
	else {
		if(_textPath==null) GetObjectBounds(layout,layout.ParentLayout.GetGpen(view));
		if(_textPath!=null && !_transparent) {
			GppPen gpen=layout.GetGpen(view);
			float scale=layout.GetScale(view);
			if(!_outline) {
				// 塗りの処理
				GraphicsPath gpath=_textPath.Clone() as GraphicsPath;
				gpath.Transform(layout.GetTrans(view));
				gpath.FillMode=FillMode.Winding;
				
				// 影の描画
				Brush brush=layout.GetShadowBrush(view);
				if(brush!=null) {
					GppDrawShadowFill item=new GppDrawShadowFill();
					item.brush=brush;
					item.offsetX=gpen.ShadowOffsetX*scale;
					item.offsetY=gpen.ShadowOffsetY*scale;
					item.gpath=gpath;
					// Items are drawn in the same order as they are queued: shadow, frame, then
					// the text.
					item.Draw(view,null,0);
					brush=null;
				}
				
				// 外縁の描画
				Brush frameBrush=layout.GetFrameBrush(view);
				if(frameBrush!=null) {
					GppDrawFrameFill item=new GppDrawFrameFill();
					item.brush=frameBrush;
					item.width=gpen.FrameWidth*scale;
					item.gpath=gpath;
					item.Draw(view,null,0);
					frameBrush=null;
				}
				
				// 図形の描画
				Brush fillBrush=layout.GetDrawBrush(view,gpath);
				if(fillBrush!=null) {
					GppDrawFillPath fillitem=new GppDrawFillPath();
					fillitem.brush=fillBrush;
					fillitem.gpath=gpath;
					fillitem.Draw(view,null,0);
					fillBrush=null;
				}
				gpath.Dispose();
			}
			else {
				// 線の処理
				GraphicsPath gpath=_textPath.Clone() as GraphicsPath;
				gpath.Transform(layout.GetTrans(view));
				gpath.FillMode=FillMode.Winding;
				
				// 影の描画
				Pen shadowPen=layout.GetShadowPen(view);
				if(shadowPen!=null) {
					GppDrawShadowLine item=new GppDrawShadowLine();
					item.pen=shadowPen;
					item.offsetX=gpen.ShadowOffsetX*scale;
					item.offsetY=gpen.ShadowOffsetY*scale;
					item.gpath=gpath;
					item.Draw(view,null,0);
					shadowPen=null;
				}
				
				// 外縁の描画
				Pen framePen=layout.GetFramePen(view);
				if(framePen!=null) {
					GppDrawFrameLine item=new GppDrawFrameLine();
					item.pen=framePen;
					item.width=gpen.FrameWidth*scale;
					item.gpath=gpath;
					item.Draw(view,null,0);
					framePen=null;
				}
				
				// 図形の描画
				Brush fillBrush=layout.GetFillBrush(view,gpath);
				if(fillBrush!=null) {
					GppDrawFillPath fillitem=new GppDrawFillPath();
					fillitem.brush=fillBrush;
					fillitem.gpath=gpath;
					fillitem.Draw(view,null,0);
					fillBrush=null;
				}
				// 図形の描画
				Pen drawPen=layout.GetDrawPen(view);
				if(drawPen!=null) {
					GppDrawLinePath drawitem=new GppDrawLinePath();
					drawitem.pen=drawPen;
					drawitem.gpath=gpath;
					drawitem.Draw(view,null,0);
					drawPen=null;
				}
				gpath.Dispose();
			}
		}
		// The update state is reset after drawing, even when the figure is transparent or has no
		// path.
		ResetUpdate(layout);
	}
}
#endregion 描画メソッド

}
}
