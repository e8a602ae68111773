/*
 * Maintains a tree of layouts that mirrors the tree of drawable objects. Each layout registers
 * with the root to get a 1-based ID, which selects its entry in each view's GppLayoutView cache of
 * pen, transform, scale and bounds. Pens, transforms and bounds are resolved lazily, parent values
 * first, and then served from that cache, so after a change NoticeUpdate or ResetLayoutView clear
 * the stale entries on the layout, its ancestors and its descendants. The drawing helpers build
 * view-scaled pens and brushes from these values, and GetPartsOnPointer walks a subtree collecting
 * hits at a point. Parent layouts keep ordered children aligned with the object's children,
 * GppBounds supplies rectangle arithmetic, and GppNameIndexDictionary maps non-empty names to
 * indexes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using Gpp;

namespace Gpp
{
	////////////////////////////////////////////////////////////////////////////
	//　抽象クラス
	////////////////////////////////////////////////////////////////////////////
	abstract class GppLayout : IComparable, IDisposable
	{
		/// <summary>
		/// Registration ID from the root's layout list; minus one it is this layout's slot in every
		/// view's layoutView array, and Dispose sets it to 0 to mark the layout unregistered.
		/// </summary>
		protected int				 _layoutID;
		protected GppObject			 _object = null;
		protected GppParentLayout	 _parent = null;
		/// <summary>
		/// Position among the parent's children; Add, Insert, Remove and ChangeObjectOrder on the
		/// parent keep it equal to the slot in the child list.
		/// </summary>
		protected int				 _index	= 0;
		/// <summary>
		/// Tree depth: 0 for a top layout, otherwise the parent's level plus one, fixed in the
		/// constructor.
		/// </summary>
		protected int				 _level	= 0;
		/// <summary>
		/// Builds a layout for the same object under the given parent; the copy registers itself
		/// and so receives a new LayoutID.
		/// </summary>
		public	 abstract GppLayout	Clone(GppParentLayout LayoutParent);
		public	 abstract void		Dispose();
		///////////////////
		//	Properties
		//
		//	外部アクセス
		public GppRoot					Root		{ get { return( _object.root );			}	}
		public int						LayoutID	{ get { return( _layoutID );			}	}
		public GppParentLayout			ParentLayout{ get { return( _parent );				}	}
		public GppParentObject			ParentObject{ get { return( _parent != null ? (GppParentObject)_parent.Object	: null );} }
		//
		//	レイアウト
		public GppObject				Object		{ get { return( _object );				}
													  set {        _object = value;			}	}
		public int						Index		{ get { return( _index );				}
													  set {        _index = value;			}	}
		public int						Level		{ get { return( _level );				}	}
		//
		//	オブジェクト
		public GppObjectType			Type		{ get { return( _object.Type );			}	}
		public string					Name		{ get { return( _object.Name );			}	}
		public int						ObjectID	{ get { return( _object.ID );			}	}
		/// <summary>
		/// Requires both the object's own display flag and, under a switch figure, being the
		/// selected child.
		/// </summary>
		public bool						Display		{ get { return( _object.Display && IsSelection );	}	}
		/// <summary>
		/// True for every child unless the parent object is a switch figure, where only the child
		/// whose name equals its SelectionName passes.
		/// </summary>
		public bool						IsSelection	{ get { return( !(ParentObject is GppObjectSwitchFigure) || ((GppObjectSwitchFigure)ParentObject).SelectionName == _object.Name );	}	}	//選択図形の選択中の子か
		//															//現在表示指定
		public bool						IsParent	{ get { return( _object.IsParent );		}	}	//親オブジェクトフラグ
		/// <summary>
		/// Null when the object is not a parent object.
		/// </summary>
		public GppParentObject			CastParent	{ get { return( _object as GppParentObject );	}	}
		///////////////////
		//	constructor,destructor,Clone関数(抽象)	
		//
		public GppLayout(GppParentLayout LayoutParent,GppObject Object)
		{	if(Object == null)
			{	throw( new InvalidProgramException("GppLayout: 引数異常"));	}
			// Registration comes before the other fields are set; the ID is one more than Add's
			// return value, so LayoutView reads view.layoutView[LayoutID - 1] and 0 stays free to
			// mean unregistered.
			_layoutID		= Object.root.layouts.Add(this) + 1;							//インスタンス識別を登録
			_parent			= LayoutParent;
			_object			= Object;
			_index			= 0;
			_level			= _parent != null ? _parent._level + 1 : 0;
		}
		////////////////
		//	ToString
		//
		public override string ToString()
		{	string s = "";
			// A top layout yields only its name, or "[index]" when unnamed.
			if(_parent == null)
			{	if(_object.Name != string.Empty)
				{	s += _object.Name;			}
				else
				{	s = s + "[" + _index.ToString() + "]";	}
			}
			else
			{	GppParentLayout	parentlayout	= _parent;
				GppLayout		layout			= this;
				GppObject		obj				= _object;
				// Climbs from this layout to the top, prefixing each level's name, or "[index]"
				// when unnamed, joined by dots; a top "A", an unnamed child at index 2 and a
				// grandchild "B" give "A.[2].B".
				while(obj != null)
				{	string t = "[]";
					if(obj.Name != string.Empty)
					{	t = obj.Name;		}
					else
					{	if(_parent != null)	t = "[" + layout._index.ToString() + "]";
						else				t = "?";
					}
					if(s == string.Empty)		s = t + s;
					else						s = t + "." + s;
					// After the top layout is prefixed its parent is null, ending the walk.
					if(parentlayout == null)	break;
					layout			= parentlayout;
					obj				= parentlayout.Object;
					parentlayout	= parentlayout.ParentLayout;
				}
			}
			return( s );
		}
		////////////////
		//	IComparable
		//
		//		IComparable(obj)メソッド
		public int CompareTo(object obj)
		{	GppLayout compare = obj as GppLayout;
			// Orders layouts by registration ID, so layouts registered earlier sort first.
			return( _layoutID - compare._layoutID );
		}
		////////////////////////
		//	gppLayoutView参照
		//
		public GppLayoutView LayoutView(GppView view)
		{	return( view.layoutView[_layoutID - 1] );
		}
		//
		//	自分のレイアウトビューのリセット
		public void ResetLayoutView(GppView view)
		{	GppLayoutView layoutView	= LayoutView(view);
			// Only bounds are cleared here; the cached pen and transform survive, unlike
			// NoticeUpdate.
			layoutView.Bounds			= null;
			GppObjectFigure figure		= _object as GppObjectFigure;
			if(figure != null && figure.IsBufferingDataExist)
			{	figure.ResetBuffer();		}
			// An ancestor's bounds enclose this layout's, so they are cleared up the chain, and a
			// parent also clears its descendants.
			if(_parent != null)
			{	ResetLayoutViewToParent(view);	}
			if(IsParent)
			{	ResetLayoutViewToChilds(view);	}
		}
		//
		//	親をたどり親のレイアウトビューの情報をリセット
		public void ResetLayoutViewToParent(GppView view)
		{	GppLayoutView layoutView	= _parent.LayoutView(view);
			// The climb stops at the first ancestor whose bounds are already null; each ancestor
			// cleared also drops its object-level bounds and figure buffer.
			if(layoutView.Bounds != null)
			{	layoutView.Bounds		= null;
				if(_parent.Object.bounds	!= null)
				{	_parent.Object.bounds = null;				}
				GppObjectFigure figure		= _parent.Object as GppObjectFigure;
				if(figure != null && figure.IsBufferingDataExist)
				{	figure.ResetBuffer();		}

				if(_parent._parent != null)
				{	_parent.ResetLayoutViewToParent(view);		}
			}
		}
		//
		//	子の領域をリセット
		public void ResetLayoutViewToChilds(GppView view)
		{	GppParentLayout parent = this as GppParentLayout;
			// Descends only into children that still had bounds cached; a child already cleared is
			// not followed further.
			for(int i = 0; i < parent.Childs.Count; i++)
			{	GppLayout child = parent[i];
				GppLayoutView childLayoutView = child.LayoutView(view);
				if(childLayoutView.Bounds != null)
				{	childLayoutView.Bounds = null;
					if(child.IsParent)
					{	child.ResetLayoutViewToChilds(view);		}
				}
			}
		}
		///////////////////
		//	レイアウトビューの更新
		//
		//	自分とその子のレイアウトビューのリセット
		public void NoticeUpdate(GppView view)
		{	GppLayoutView layoutView	= LayoutView(view);
			// Pen and transform derive from the parent chain, so they are cleared here and in
			// every descendant, while ancestors only need their bounds cleared.
			layoutView.Gpen				= null;
			layoutView.Trans			= null;
			layoutView.Bounds			= null;
			GppObjectFigure figure		= _object as GppObjectFigure;
			if(figure != null && figure.IsBufferingDataExist)
			{	figure.ResetBuffer();		}

			if(_parent != null)			NoticeBoundsUpdateToParent(view);
			if(IsParent)				NoticeUpdateToChilds(view);
		}
		//
		//	自分の子のレイアウトビューのリセット
		public void NoticeUpdateToChilds(GppView view)
		{	GppParentLayout	parent = this as GppParentLayout;
			for(int i = 0; i < parent.Childs.Count; i++)
			{	GppLayout			child		= parent[i];
				GppLayoutView childLayoutView	= child.LayoutView(view);
				// A child with nothing cached is skipped along with its subtree.
				if(childLayoutView.Gpen   != null ||
				   childLayoutView.Trans  != null ||
				   childLayoutView.Bounds != null)
				{	childLayoutView.Gpen   = null;
					childLayoutView.Trans  = null;
					childLayoutView.Bounds = null;
					if(child.IsParent)				child.NoticeUpdateToChilds(view);
				}
			}
		}
		//
		//	親をたどり親のレイアウトビューの情報をリセット
		public void NoticeBoundsUpdateToParent(GppView view)
		{	GppLayoutView layoutView	= _parent.LayoutView(view);
			// Same pruned upward walk as ResetLayoutViewToParent.
			if(layoutView.Bounds != null)
			{	layoutView.Bounds = null;
				if(_parent.Object.bounds != null)
					_parent.Object.bounds = null;
				GppObjectFigure figure		= _parent.Object as GppObjectFigure;
				if(figure != null && figure.IsBufferingDataExist)
				{	figure.ResetBuffer();		}

				if(_parent._parent != null)		_parent.NoticeBoundsUpdateToParent(view);
			}
		}
		//	
		//	ペン取得
		public GppPen GetGpen(GppView view)
		{	GppLayoutView layoutView	= LayoutView(view);
			// The parent's pen, or the view's top pen for a top layout, is resolved first, the
			// object derives its own pen from it, and a clone of that is cached for this view.
			if(layoutView.Gpen == null)
			{	layoutView.Gpen = _object.GetObjectPen(_parent != null ? _parent.GetGpen(view):view.topPen).Clone() as GppPen;		}
			return( layoutView.Gpen );
		}
		////////////
		//	変換テーブル
		//
		//		このレイアウトの変換テーブルを返す
		public Matrix GetLayoutTrans(GppView view)
		{	GppLayoutView layoutView = LayoutView(view);
			// Composes the object's transform onto the parent's layout transform, or the view's
			// top transform, recursing upward once and then serving the cache.
			if(layoutView.Trans == null)
			{	layoutView.Trans = _object.GetObjectTrans(_parent != null ? _parent.GetLayoutTrans(view) : view.topTrans);
			  float[] es = layoutView.Trans.Elements;
				// Scale is the mean of |m11+m12| and |m21+m22|; a uniform 2x scale without
				// rotation gives (2+2)/2 = 2. GetViewTrans later overwrites it with the
				// view-inclusive value.
				layoutView.Scale = (Math.Abs(es[0]+es[1])+Math.Abs(es[2]+es[3]))/2;
			}
			return( layoutView.Trans );
		}
		//
		//		ビュー変換テーブルを返す(複製したもので操作)
		public Matrix GetTrans(GppView view)
		{	Matrix m = GetLayoutTrans(view).Clone();
			return( GetViewTrans(view,m) );
		}
		//
		//		ビュー変換テーブルを返す
		public Matrix GetViewTrans(GppView view,Matrix trans)
		{	GppLayoutView layoutView = LayoutView(view);
			// Every step appends, so each applies after the layout transform: pan by the view
			// offset, scale by view scale times lpd, then shift by the device offset. Point
			// (110,50) with ViewX 100, ViewScale 2, lpd 1 and no device offset maps to (20,100).
			if(view.ViewX != 0 || view.ViewY != 0)
			{	trans.Translate(-view.ViewX,-view.ViewY,MatrixOrder.Append);			}
			// When both factor pairs differ from 1 they are multiplied into one Scale call.
			if(view.lpdX != 1f || view.lpdY != 1f)
			{	if(view.ViewScaleX != 1f || view.ViewScaleY != 1f)
				{	trans.Scale(view.ViewScaleX * view.lpdX,view.ViewScaleY * view.lpdY,MatrixOrder.Append);	}
				else
				{	trans.Scale(view.lpdX,view.lpdY,MatrixOrder.Append);				}
			}
			else if(view.ViewScaleX != 1f || view.ViewScaleY != 1f)
			{	trans.Scale(view.ViewScaleX,view.ViewScaleY,MatrixOrder.Append);		}
			if(view.deviceViewX != 0f || view.deviceViewY != 0f)
			{	trans.Translate(-view.deviceViewX,-view.deviceViewY,MatrixOrder.Append);	}
			// Stores the view-inclusive scale read by GetScale and the pen-width helpers.
			float[] es = trans.Elements;
			layoutView.Scale = (Math.Abs(es[0]+es[1])+Math.Abs(es[2]+es[3]))/2;
			return( trans );
		}
		//
		//		変換テーブルのスケールだけ返す
		public float GetScale(GppView view)
		{	GppLayoutView layoutView = LayoutView(view);
			// With no cached transform, GetTrans runs only to fill the cache and Scale; its
			// returned clone is disposed at once.
			if(layoutView.Trans == null)
			{	Matrix m = GetTrans(view);
				m.Dispose();
			}
			return( layoutView.Scale );
		}
		////////////////
		//	矩形情報
		//
		//		領域(境界線は含まない)
		public GppBounds GetRect(GppView view)
		{	GppLayoutView layoutView = new GppLayoutView();		//	境界(GetBounds)の保持値とは別に求める
			if(layoutView.Bounds == null)
			{	GppPen gpen 	  = _parent != null ? _parent.GetGpen(view) : view.topPen;
				// The object is measured with the parent's pen, not its own.
				GppBounds bounds = _object.GetObjectBounds(this,gpen);
				if(bounds != null)
				{	Matrix trans	  = _parent != null ? _parent.GetTrans(view) : 
											  GetViewTrans(view,view.topTrans.Clone());
					layoutView.Bounds = new GppBounds(bounds * trans);
					trans.Dispose();
				}
				else
				{	layoutView.Bounds = new GppBounds();	}
			}
			return( layoutView.Bounds );
		}
		//
		//		境界(境界線を含む)
		public GppBounds GetBounds(GppView view)
		{	GppLayoutView layoutView = LayoutView(view);
			if(layoutView.Bounds == null)
			{	GppPen gpen 	  = _parent != null ? _parent.GetGpen(view) : view.topPen;
				GppBounds bounds = _object.GetObjectBounds(this,gpen);
				// Object bounds go through the parent's full view transform, or top transform plus
				// view for a top layout, giving an axis-aligned device rectangle.
				if(bounds != null && !bounds.IsEmpty)
				{	Matrix trans	  = _parent != null ? _parent.GetTrans(view) : 
											  GetViewTrans(view,view.topTrans.Clone());
					// Inflated by one unit per side, and a buffered figure under buffered drawing
					// gains one more in width and height: (10,10,20,20) becomes (9,9,22,22), then
					// (9,9,23,23).
					layoutView.Bounds = new GppBounds(bounds * trans);
					trans.Dispose();
					//	バッファリング対応
					layoutView.Bounds += 1;
					GppObjectFigure figure		= _object as GppObjectFigure;
					if(figure != null && 
						(view.BufferingDraw && figure.Buffering)	)
					{	layoutView.Bounds.Width	+= 1;
						layoutView.Bounds.Height	+= 1;
					}				
				}
				else
				{	layoutView.Bounds = new GppBounds();	}
			}
			return( layoutView.Bounds );
		}
		//////////////////
		//	ペン取得
		//
		//		領域描画用ペン
		public Pen GetRegionPen(GppView view)
		{	float   scale;
			// Width is line width times view scale, rounded half up and at least 1: 0.4 gives 1,
			// 2.4 gives 2, 2.6 gives 3. Below scale 0.0001 the result is null.
			scale = GetScale(view);
			if(scale >= 0.0001f)
			{	view.gPen.DashStyle			= DashStyle.Solid;
				float lineWidth;
					lineWidth				= GetGpen(view).LineWidth * scale;
					view.gPen.Width			= lineWidth < 1f ? 1 : (int)(lineWidth + 0.5);
				view.gPen.LineJoin			= LineJoin.Round;
				return( view.gPen );
			}
			else																	 return( null );
		}
		//
		//		選択領域描画用ペン
		public Pen GetSelectRegionPen(GppView view)
		{	float   scale;
			scale = GetScale(view);
			if(scale >= 0.0001f)
			{	view.gPen.DashStyle			= DashStyle.Solid;
				float lineWidth;
					lineWidth				= GetGpen(view).LineWidth * scale;
					view.gPen.Width			= lineWidth < 1f ? 1 : (int)(lineWidth + 0.5);
				// Raised to at least ClickMargin so thin outlines still catch nearby pointer hits.
				if(view.gPen.Width < view.ClickMargin)
				{	view.gPen.Width		= view.ClickMargin;				}
				return( view.gPen );
			}
			else																	 return( null );
		}
		//
		//		描画判定(true:描画　false:スキップ)
		public bool IsDrawable(GppView view)
		{	//	描画可能
			// Needs the display flag and a scale of at least 0.0001; IsSelection is not consulted
			// here.
			if(_object.Display)
			{	//	縮尺判定
				float scale	= GetScale(view);
				if(scale >= 0.0001f)
				{	return( true );	}
			}
			return( false );	//	非表示
		}
		//
		//		描画用ペン消し
		//				デバイスコンテキストに対して
		public Pen GetDrawPen(GppView view)
		{	GppPen gpen = GetGpen(view);
			if(gpen != null)
			{	GppColor gppcolor = gpen.GetGppColor(view);
				if(gppcolor != null && !gppcolor.Color.IsEmpty)
				{	float scale = GetScale(view);
					// A new Pen is created on every call and handed to the caller.
					Pen pen		= new Pen(gppcolor.Color);
						pen.DashStyle = gpen.DashStyle;
					float linewidth = gpen.LineWidth * scale;
						pen.Width	= linewidth < 1f ? 1 : (int)(linewidth + 0.5);
					// GDI+ dash entries are multiples of pen width, so each is rescaled by
					// unrounded over rounded width: line width 0.5 at scale 3 gives 1.5, rounded
					// to 2, and entry 4 becomes 0.5*4*3/2 = 3, i.e. 6 pixels, equal to 1.5*4.
					if(gpen.DashStyle != DashStyle.Solid && gpen.DashPattern != null)
					{	float[] dash = gpen.DashPattern.Clone() as float[];
						for(int i=0;i<dash.Length;i++)
						{	dash[i] = gpen.LineWidth * gpen.DashPattern[i] * scale / pen.Width;		}
						pen.DashPattern = dash;
					}
					return( pen );
				}
			}
			return( null );
		}
		//
		//		描画用ブラシ消し
		//				デバイスコンテキストに対して
		public Brush GetDrawBrush(GppView view,GraphicsPath gpath)
		{	GppPen gpen = GetGpen(view);
			if(gpen != null)
			{	GppBrush gppbrush = gpen.GetGppBrush(view);
				if(gppbrush != null)
				{	switch(gppbrush._brushType)
					{	   case GppBrushFactorType.Solid:
							   return( !gppbrush.Color.IsEmpty ? new SolidBrush(gppbrush.Color) : null );
						case GppBrushFactorType.LinearGradient:
							   RectangleF rect = gpath.GetBounds();
							   return( gppbrush.GetLinearGradientBrush(rect) );
					}
				}
			}
			return( null );
		}
		//
		//		塗りつぶし
		//				デバイスコンテキストに対して
		public Brush GetFillBrush(GppView view,GraphicsPath gpath)
		{	if(view.CheckOmitted(GppOmittedFlag.LFill))
			{	GppPen gpen = GetGpen(view);
				// Reached only when view.CheckOmitted(LFill) returns true; otherwise no fill brush
				// is returned.
				if(gpen != null)
				{	GppBrush gppbrush = gpen.GetGppFillBrush(view);
					if(gppbrush != null)
					{	switch(gppbrush._brushType)
						{	   case GppBrushFactorType.Solid:
								   return( !gppbrush.Color.IsEmpty ? new SolidBrush(gppbrush.Color) : null );
							case GppBrushFactorType.LinearGradient:
								   RectangleF rect = gpath.GetBounds();
								   return( gppbrush.GetLinearGradientBrush(rect) );
						}
					}
				}
			}
			return( null );
		}
		//
		//		外枠線
		//				デバイスコンテキストに対して
		public Pen GetFramePen(GppView view)
		{	if(view.CheckOmitted(GppOmittedFlag.Frame))
			{	GppPen gpen = GetGpen(view);
				if(gpen != null)
				{	GppColor gppcolor = gpen.GetGppFrameColor(view);
					if(gppcolor != null && !gppcolor.Color.IsEmpty)
					{	float scale = GetScale(view);
						// In solid-colour drawing without a specified colour the frame takes the
						// view's background colour instead of the frame colour.
						Pen pen	= (view.IsDrawSolidColor == true &&
								   view.IsDrawSpecifyColor == false) ? 
								   new Pen(view.BackgroundColor) : new Pen(gppcolor.Color);
						pen.DashStyle = gpen.DashStyle;
						float linewidth = gpen.LineWidth * scale;
						pen.Width	= linewidth < 1f ? 1 : (int)(linewidth + 0.5);
						if(gpen.DashStyle != DashStyle.Solid && gpen.DashPattern != null)
						{	float[] dash = gpen.DashPattern.Clone() as float[];
							for(int i=0;i<dash.Length;i++)
							{	dash[i] = gpen.LineWidth * gpen.DashPattern[i] * scale / pen.Width;		}
							pen.DashPattern = dash;
						}
						//	外枠線
						return( pen );
					}
				}
			}
			return( null );
		}
		//
		//		外枠Brush
		//				デバイスコンテキストに対して
		public Brush GetFrameBrush(GppView view)
		{	if(view.CheckOmitted(GppOmittedFlag.Frame))
			{	GppPen gpen = GetGpen(view);
				if(gpen != null)
				{	GppColor gppcolor = gpen.GetGppFrameColor(view);
					if(gppcolor != null && !gppcolor.Color.IsEmpty)
					{	return( (view.IsDrawSolidColor == true &&
								 view.IsDrawSpecifyColor == false) ? 
								 new SolidBrush(view.BackgroundColor) : new SolidBrush(gppcolor.Color) );
					}
				}
			}
			return( null );
		}
		//
		//		影ペン
		public Pen GetShadowPen(GppView view)
		{	if(view.CheckOmitted(GppOmittedFlag.Shadow))
			{	GppPen gpen = GetGpen(view);
				// In solid-colour drawing without a specified colour, shadows are dropped before
				// the shadow colour is looked up.
				if(gpen != null)
				{	if(view.IsDrawSolidColor == true &&
					   view.IsDrawSpecifyColor == false)
					{	return( null );		}
					GppColor gppcolor = gpen.GetGppShadowColor(view);
					if(gppcolor != null && !gppcolor.Color.IsEmpty)
					{	float scale = GetScale(view);
						Pen pen = new Pen(gppcolor.Color);
							pen.DashStyle = gpen.DashStyle;
						float linewidth = gpen.LineWidth * scale;
							pen.Width	= linewidth < 1f ? 1 : (int)(linewidth + 0.5);
						if(gpen.DashStyle != DashStyle.Solid && gpen.DashPattern != null)
						{	float[] dash = gpen.DashPattern.Clone() as float[];
							for(int i=0;i<dash.Length;i++)
							{	dash[i] = gpen.LineWidth * gpen.DashPattern[i] * scale / pen.Width;		}
							pen.DashPattern = dash;
						}
						//	影
						return( pen );
					}
				}
			}
			return( null );
		}
		//
		//		影
		public Brush GetShadowBrush(GppView view)
		{	if(view.CheckOmitted(GppOmittedFlag.Shadow))
			{	GppPen gpen = GetGpen(view);
				if(gpen != null)
				{	if(view.IsDrawSolidColor == true &&
					   view.IsDrawSpecifyColor == false)
					{	return( null );		}
					GppColor gppcolor = gpen.GetGppShadowColor(view);
					if(gppcolor != null && !gppcolor.Color.IsEmpty)
					{	//	影
						return( new SolidBrush(gppcolor.Color) );
					}
				}
			}
			return( null );
		}
		//
		/////////////
		//	描画領域
		//
		//	現在のLayoutの描画領域を返す
		public GraphicsPath GetRegion(GppView view)
		{	return( _object.GetRegion(view,this) );
		}
		//
		//	描画
		public void Draw(GppView view)
		{	_object.Draw(view,this);
		}
		/// <summary>
		/// Appends each layout in this subtree whose region holds the point; a parent is tested
		/// before its children, and children in order, so list order follows the tree.
		/// </summary>
		public void GetPartsOnPointer(GppView view,GppSelectedObject mode,Point point,byte layerNo,ref GppPartsList list)
		{	//	親オブジェクトなら動的にLayerNoを定義
			// A parent with a nonzero LayerNo replaces the inherited layer number for itself and
			// all descendants; 0 keeps the inherited one.
			if((_object.IsParent) && CastParent.LayerNo != 0)
			{	layerNo = CastParent.LayerNo;	}
			//	選択図形の選択外の子は判定しない
			if(!IsSelection)
			{	return;		}
			//	領域判定
			GppBounds bounds = GetBounds(view);
			// A cheap bounds check first; a point outside skips this layout and its whole subtree,
			// as does a deselected switch child above.
			if(bounds.IsInside(point))
			{	//	当たり判定取得
				// Mode None accepts every type; otherwise a mode bit must match the object's type.
				// Children are still searched when this layout's own type is filtered out.
				if(mode == GppSelectedObject.None ||
				   ((mode & GppSelectedObject.FrameFigure) != 0 && (_object.Type == GppObjectType.Figure		)) ||
				   ((mode & GppSelectedObject.LineFigure ) != 0 && (_object.Type == GppObjectType.LineFigure	)) ||
				   ((mode & GppSelectedObject.FillFigure ) != 0 && (_object.Type == GppObjectType.FillFigure	)) ||
				   ((mode & GppSelectedObject.TextFigure ) != 0 && (_object.Type == GppObjectType.TextFigure	)) ||
				   ((mode & GppSelectedObject.ImageFigure) != 0 && (_object.Type == GppObjectType.ImageFigure	)))
				{	GraphicsPath region			= GetRegion(view);
					// Hidden layers never hit; line figures also hit along their outline at the
					// region pen's width.
					if(region != null && view.LayerDisplayFlag[layerNo] && (region.IsVisible(point) || (_object.Type == GppObjectType.LineFigure && region.IsOutlineVisible(point,GetRegionPen(view)))))	//線はWiden無効(Mono)でも線幅で判定
					{	GppParts parts			= new GppParts(view,this);
										// entry records the position this part takes in the list.
										parts.entry = list.Count;
						list.Add(parts);
					}
					if(region != null) region.Dispose();
				}
				if(IsParent)
				{	GppParentLayout parent = (GppParentLayout)this;
					for(int i=0; i<parent.Count; i++)
					{	GppLayout child = parent.Childs[i];
						child.GetPartsOnPointer(view,mode,point,layerNo,ref list);
					}
				}
			}
		}
	}
	////////////////////////////////////////////////////////////////////////////
	//		シンプルオブジェクトのレイアウト
	////////////////////////////////////////////////////////////////////////////
	class GppSimpleLayout : GppLayout
	{	//
		//	外部アクセス
		public GppSimpleObject	Object
		{		  get { return( _object as GppSimpleObject	);				}
			set { _object = value;											}	}
		//
		//	constructor,destructor,Clone関数
		public GppSimpleLayout(GppParentLayout ParentLayout,GppSimpleObject Object)
			: base(ParentLayout,Object)
		{	}
		/// <summary>
		/// The object is shared; only the layout, with its own ID and per-view caches, is new.
		/// </summary>
		public override GppLayout Clone(GppParentLayout ParentLayout)
		{	GppSimpleLayout Layout = new GppSimpleLayout(ParentLayout,_object as GppSimpleObject);
			return( Layout );
		}
		/// <summary>
		/// The registry slot is freed before _object is cleared because Root reads through _object;
		/// zeroing the ID makes a second Dispose skip removal.
		/// </summary>
		public override void Dispose()
		{	if(_layoutID != 0)
			{	Root.layouts.Remove(_layoutID - 1);
				_layoutID = 0;
			}
			_parent = null;
			_object = null;
		}
	}
	////////////////////////////////////////////////////////////////////////////
	//		親オブジェクトのレイアウト
	////////////////////////////////////////////////////////////////////////////
	class GppParentLayout : GppLayout
	{	//
		//	外部アクセス
		public GppParentObject		Object		{ get { return( _object as GppParentObject );			}
													  set { _object = value;							}	}
		public byte					LayerNo		{ get { return( ((GppParentObject)_object).LayerNo );	}	}
		public GppLayoutChilds		Childs		{ get { return( _childs );								}	}
		public int					Count		{ get { return( _childs.Count );						}	}
		public GppLayout this[int index]
		{	get { return( index >= 0 && index < _childs.Count ? _childs[index] : null );				}	}
		/// <summary>
		/// "--" gives the parent layout, "[n]" a child by index (null if out of range or not an
		/// integer), anything else the name map; "[1]" returns the second child.
		/// </summary>
		public GppLayout this[string name]
		{	get {	if(name == "--")											return( ParentLayout );
					else if(name.Length >= 3 && name[0] == '[' && name[name.Length-1] == ']')
					{	int index = -1;
						try
						{	index = int.Parse(name.Substring(1,name.Length - 2));	}
						catch
						{	index = -1;												}
						if(index >= 0 && index < _childs.Count)						return( _childs[index] );
						else														return( null  );
					}
					else											return( _nameToLayout != null ? _nameToLayout[name] : null );
		}
		}
		//
		//	メンバー変数
		protected GppLayoutChilds		_childs			= new GppLayoutChilds();
		/// <summary>
		/// Created on the first named child and stays null while every child is unnamed.
		/// </summary>
		protected GppNameToLayoutDictionary	_nameToLayout	= null;
		//
		//	constructor,destructor,Clone関数
		public GppParentLayout(GppParentLayout ParentLayout,GppParentObject ParentObject)
			: base(ParentLayout,ParentObject)
		{	//	オブジェクトバッファリング
			// Construction builds the whole subtree recursively, one layout per child object in
			// the same order, each registering its own ID.
			for(int i = 0;i<ParentObject.Count;i++)
			{	GppObject child = ParentObject[i];
				if(child.IsParent)			Add(new GppParentLayout(				  this,child as GppParentObject			));
				else						Add(new GppSimpleLayout(				  this,child as GppSimpleObject			));
			}
		}
		/// <summary>
		/// The constructor already built child layouts from the objects; Clear drops them so
		/// children are cloned from this layout's own children.
		/// </summary>
		public override GppLayout Clone(GppParentLayout ParentLayout)
		{	GppParentLayout Layout = new GppParentLayout(ParentLayout,Object);
			Layout.Clear();		// 子レイアウトはこのレイアウトから複製する
			for(int i=0;i<_childs.Count;i++)
			{	GppLayout childLayout = _childs[i].Clone(Layout);
				Layout.Add(childLayout);
			}
			return( Layout );
		}
		/// <summary>
		/// The child list is emptied without disposing the children.
		/// </summary>
		public override void Dispose()
		{	_childs.Clear();
			_childs = null;
			if(_nameToLayout != null)
			{	_nameToLayout.Clear();
				_nameToLayout = null;
			}
			if(_layoutID != 0)
			{	Root.layouts.Remove(_layoutID - 1);
				_layoutID = 0;
			}
			_parent = null;
			_object = null;
		}
		//
		//	メンバークラス操作
		public void Add(GppLayout child)
		{	child.Index = _childs.Count;
			_childs.Add(child);
			if(child.Name != string.Empty)
			{	if(_nameToLayout == null)
				{	_nameToLayout = new GppNameToLayoutDictionary();			}
				_nameToLayout[child.Name] = child;
			}
		}
		public void Insert(int index,GppLayout child)
		{			child.Index = index;
			_childs.Insert(index,child);
			// Every child after the insertion point moves up one and is renumbered.
			for(int i=index+1;i<_childs.Count;i++)
			{	_childs[i].Index = i;											}
			if(child.Name != string.Empty)
			{	if(_nameToLayout == null)
				{	_nameToLayout = new GppNameToLayoutDictionary();			}
				_nameToLayout[child.Name] = child;
			}
		}
		public void Remove(int index)
		{	GppLayout child = _childs[index];
			if(child.Name != string.Empty && _nameToLayout != null)
			{	_nameToLayout.Remove(child.Name);							}
			// Children after the removed one shift down and are renumbered.
			_childs.Remove(index);
			for(int i=index;i<_childs.Count;i++)
			{	_childs[i].Index = i;											}
		}
		/// <summary>
		/// Children stay registered and keep their Index values.
		/// </summary>
		public void Clear()
		{	if(_nameToLayout != null)
			{	_nameToLayout.Clear();	}
			_childs.Clear();
		}
		//
		//	オブジェクトの重なり順の変更
		public void ChangeObjectOrder(int OldIndex,int NewIndex)
		{	if(OldIndex < 0 || OldIndex >= _childs.Count ||
			   NewIndex < 0 || NewIndex >= _childs.Count		)
			{	throw( new InvalidProgramException("ChangeObjectOrder: 子オブジェクトインデックスが不正です") );	}
			//	移動
			GppLayout child = _childs[OldIndex];
			// Layout and object child lists move identically so position i in both names the same
			// child; moving 1 to 3 shifts entries 2 and 3 down to 1 and 2, and renumbering starts
			// at 1, the smaller index.
			_childs.Remove(OldIndex);
			_childs.Insert(NewIndex,child);
			GppObject cobj = Object.childs[OldIndex];		// オブジェクトの子の並びも合わせる
			Object.childs.Remove(OldIndex);
			Object.childs.Insert(NewIndex,cobj);
			//	インデックス調整
			for(int i=OldIndex < NewIndex ? OldIndex : NewIndex;i<_childs.Count;i++)
			{	_childs[i].Index = i;											}
		}
		/// <summary>
		/// Tests only direct children, each against its cached bounds; an empty rect returns an
		/// empty list.
		/// </summary>
		public GppLayoutChilds GetOverlapChilds(GppView view,RectangleF rect)
		{	GppLayoutChilds overlapChilds = new GppLayoutChilds();
			if(!rect.IsEmpty)
			{	foreach(GppLayout child in _childs)
				{	GppBounds childbounds = child.GetBounds(view);
					if(childbounds.IsOverlap(rect))
					{	overlapChilds.Add(child);	}
				}
			}
			return( overlapChilds );
		}

		//	キャッシュをリセットする
		public void ResetChildsTrans(GppView view)
		{	for(int i = 0;i<_childs.Count;i++)
			{	GppLayout child = _childs[i];
				GppLayoutView layoutView = child.LayoutView(view);
				// Clears descendants' cached transforms but not this layout's own; a child whose
				// transform was already null is not descended into.
				if(layoutView.Trans != null)
				{	layoutView.Trans = null;
					if(child.IsParent)
					{	GppParentLayout parent = (GppParentLayout)child;
						parent.ResetChildsTrans(view);
					}
				}
			}
		}
	}
	//=====================================================================
	//		GppLayoutView
	//=====================================================================
	class GppLayoutView : IDisposable
	{	public GppPen	   Gpen   = null;
		/// <summary>
		/// One instance per layout per view, filled lazily by GppLayout; a null field means
		/// recompute on next request.
		/// </summary>
		public Matrix	   Trans  = null;
		/// <summary>
		/// Written alongside Trans from the transform's elements.
		/// </summary>
		public float	   Scale  = 0;
		public GppBounds   Bounds = null;
		public bool	 DrawFlag = false;
		public GppLayoutView()
		{							}
		public void Dispose()
		{	Gpen	 = null;
			Trans  = null;
			Scale  = 0;
			Bounds = null;
			DrawFlag = false;
		}
	}
	//=====================================================================
	//		GppBounds
	//=====================================================================
	public class GppBounds : ICloneable
	{	//	dotベース
		private RectangleF  _rect;
		//	外部操作
		public bool		IsEmpty { get { return( _rect.IsEmpty	);			}	}
		public RectangleF r		{ get { return( _rect			);			}
								  set {		  _rect = value;			}	}
		public float	  X		{ get { return( _rect.X			);			}
								  set {		  _rect.X = value;			}	}
		public float	  Y		{ get { return( _rect.Y			);			}
								  set {		  _rect.Y = value;			}	}
		public float	  Width	{ get { return( _rect.Width		);			}
								  set {		  _rect.Width = value;		}	}
		public float	  Height{ get { return( _rect.Height		);			}
								  set {		  _rect.Height = value;		}	}
		public float	  xs	{ get { return( _rect.X			);			}
								  set {		  _rect.X = value;			}	}
		public float	  ys	{ get { return( _rect.Y			);			}
								  set {		  _rect.Y = value;			}	}
		public float	  xe	{ get { return( _rect.Right		);			}
								  // Setting xe or ye moves the right or bottom edge by changing
								  // width or height while X and Y stay put.
								  set {		  _rect.Width = value - _rect.X;}	}
		public float	  ye	{ get { return( _rect.Bottom	);			}
								  set {		  _rect.Height= value - _rect.Y;}	}
		//	整数に広げた矩形（libgdiplus は小数の矩形の和で異常になるため、再描画領域に使う）
		public Rectangle PixelRect	{ get { return( Rectangle.FromLTRB((int)Math.Floor(xs),(int)Math.Floor(ys),(int)Math.Ceiling(xe),(int)Math.Ceiling(ye)) );	}	}
		//	コンストラクタ
		public GppBounds()
		{	_rect = RectangleF.Empty;											}
		public GppBounds(RectangleF rect)
		{	_rect = rect;														}
		public GppBounds(GppBounds bounds)
		{	_rect = bounds._rect;												}
		//	複製
		public object Clone()
		{	GppBounds bounds = (GppBounds)MemberwiseClone();
			return( bounds );
		}
		//	枠判定
		public bool IsOutside(RectangleF rect)
		{	return( ( !_rect.IsEmpty &&
					  _rect.Right	   >=  rect.Left	&&
					  _rect.Left	   <=  rect.Right	&&
					  _rect.Bottom	   >=  rect.Top	&&
					  _rect.Top	   <=  rect.Bottom	)? false : true );
		}
		/// <summary>
		/// Touching edges count as overlap and an empty bounds never overlaps; IsOutside returns
		/// the exact negation.
		/// </summary>
		public bool IsOverlap(RectangleF rect)
		{	return( ( !_rect.IsEmpty &&
					  _rect.Right	   >=  rect.Left	&&
					  _rect.Left	   <=  rect.Right	&&
					  _rect.Bottom	   >=  rect.Top	&&
					  _rect.Top	   <=  rect.Bottom	)? true : false  );
		}
		/// <summary>
		/// True when this non-empty rectangle lies wholly within rect.
		/// </summary>
		public bool IsInside(RectangleF rect)
		{	return( ( !_rect.IsEmpty &&
					  rect.Left		   <=  _rect.Left	&&
					  rect.Right	   >=  _rect.Right	&&
					  rect.Top		   <=  _rect.Top	&&
					  rect.Bottom	   >=  _rect.Bottom	)	? true : false );
		}
		/// <summary>
		/// Inclusive on all four edges; an empty bounds contains no point.
		/// </summary>
		public bool IsInside(PointF point)
		{	return( ( !_rect.IsEmpty &&
					  point.X >=  _rect.Left	&& point.X <= _rect.Right	&&
					  point.Y >=  _rect.Top		&& point.Y <= _rect.Bottom		)? true : false );
		}
		//	オペレータ
		public static GppBounds operator+(GppBounds bounds,RectangleF addrect)
		{	if(bounds.IsEmpty)
			{	if(addrect.IsEmpty) return( new GppBounds()			);
				else				return( new GppBounds(addrect)	);		}
			else if(addrect.IsEmpty)return( new GppBounds(bounds)	);
			// Union of both rectangles; if either is empty the other is returned as a copy, and
			// two empties give an empty bounds.
			float xs = bounds.xs,ys = bounds.ys,
				  xe = bounds.xe,ye = bounds.ye;
			if(xs > addrect.Left)		xs = addrect.Left;
			if(ys > addrect.Top)		ys = addrect.Top;
			if(xe < addrect.Right)		xe = addrect.Right;
			if(ye < addrect.Bottom)		ye = addrect.Bottom;
			return( new GppBounds(new RectangleF(xs,ys,xe - xs,ye - ys)) );
		}
		/// <summary>
		/// Grows every side by width, shrinking for a negative value; (10,10,20,20) + 1 gives
		/// (9,9,22,22).
		/// </summary>
		public static GppBounds operator+(GppBounds bounds,float width)
		{	float xs = bounds.xs - width,ys = bounds.ys - width,
				  xe = bounds.xe + width,ye = bounds.ye + width;
			return( new GppBounds(new RectangleF(xs,ys,xe - xs,ye - ys)) );
		}
		/// <summary>
		/// The rectangle goes through the matrix as a path and the axis-aligned bounds of the
		/// result return, so a rotation yields the enclosing box.
		/// </summary>
		public static GppBounds operator*(GppBounds bounds,Matrix trans)
		{	if(bounds.IsEmpty)
			{	return( new GppBounds() );						}
			GraphicsPath path = new GraphicsPath();
						 path.AddRectangle(bounds.r);
			RectangleF rect  = path.GetBounds(trans);
						 path.Dispose();
			return( new GppBounds(rect) );
		}
	}
	//=====================================================================
	//	Orderクラス	nameからindexを参照するHashTable
	//=====================================================================
	class GppNameIndexDictionary : ICloneable , System.Collections.IEnumerable
	{	private Dictionary<string,int> _dictionary;
		public GppNameIndexDictionary()
		{	_dictionary = new System.Collections.Generic.Dictionary<string,int>();	}
		//
		//	外部アクセス
		public int  Count			{ get { return( _dictionary.Count		);	}	}
		/// <summary>
		/// Empty names are never stored: the getter returns -1 and the setter ignores them.
		/// </summary>
		public int  this[string name]
									{ get {	if(name != string.Empty)
											{	if(_dictionary.ContainsKey(name))
												{	return( _dictionary[name] );		}		}
											return( -1 );	}
									  set {	if(name != string.Empty)
											{   if(_dictionary.ContainsKey(name))
												{	_dictionary[name] = value;			}
												else
												{	_dictionary.Add(name,value);		}	}	}	}
		/// <summary>
		/// Returns -1 for a missing or empty name.
		/// </summary>
		public int  Get(string name){ if(name != string.Empty)
									  {	if(_dictionary.ContainsKey(name))
										{	return( _dictionary[name] );		}					}
										return(-1);																}
		/// <summary>
		/// Returns 1 when added, 0 when an existing entry was updated, -1 for an empty name, which
		/// is not stored.
		/// </summary>
		public int	Set(string name,int index)
									{ if(name != string.Empty)
									  {	if(_dictionary.ContainsKey(name))
										{	_dictionary[name] = index;	
											return( 0 );		}
										else
										{	_dictionary.Add(name,index);	
											return( 1 );		}						}
										else											return(-1);			}
		/// <summary>
		/// An empty name reports true without touching the map.
		/// </summary>
		public bool Remove(string name)
									{ if(name != string.Empty)						return( _dictionary.Remove(name) );
										else										return( true	);							}
		public void Clear()
									{																_dictionary.Clear();		}
		/// <summary>
		/// Copies each pair into a separate dictionary, so later edits to one map leave the other
		/// unchanged.
		/// </summary>
		public object Clone()
									{  GppNameIndexDictionary nameOrderList = new GppNameIndexDictionary();
									   // Replaces the dictionary the constructor already created.
									   nameOrderList._dictionary = new Dictionary<string,int>();
									   foreach(var pair in _dictionary)
											{	nameOrderList._dictionary.Add(pair.Key,pair.Value);			}
									   return( nameOrderList );						}
		/// <summary>
		/// Enumerates the underlying dictionary's key/value pairs.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
									{	return ((System.Collections.IEnumerable)_dictionary).GetEnumerator();	}
	}
}
