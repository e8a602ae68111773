/*
 * Renders the layout tree under a top parent object onto a GDI+ Graphics, either directly or
 * through an off-screen bitmap, and tracks which screen areas need redrawing. Views created with
 * New copy the source view's settings and are linked in a doubly linked chain. The internal notify
 * methods walk from the head of that chain, so each view records changed layouts in
 * _nextDrawObjects or dirty pixels in _nextDrawRange. Draw consumes that pending state through
 * _GetReDrawRegion, clips to it, fills the background and hands the collected items to a
 * GppLayerDrawer. A device must be set with one of the Set*Device methods, and the view area with
 * SetView, before Draw is called.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Gpp
{
	public class GppView : IDisposable
	{ 
		public const float MillimeterPerInchi = 25.4f;

		/// <summary>
		/// These are the neighbours in the chain of views created through New. Dispose unlinks this
		/// view from them.
		/// </summary>
		private GppView _prevView = null;
		private GppView _nextView = null;

		private GppParts _topParts = null;
		private GppParentLayout _topLayout = null;
		private GppLayoutViewList _layoutView = null;

		/// <summary>
		/// This is the Graphics that layouts draw on: the device itself when unbuffered, or the
		/// bitmap's Graphics when buffered. Draw swaps it temporarily.
		/// </summary>
		private Graphics _g = null;
		private GraphicsUnit _drawUnit = GraphicsUnit.Pixel;
		private SmoothingMode _smoothingMode = SmoothingMode.AntiAlias;
		private float _clickMargin = 2;

		/// <summary>
		/// Set only while Draw runs, so layouts can read the current clip.
		/// </summary>
		private Region _clippingRegion = null;

		private Image _gBitmap = null;
		private Graphics _gDevice = null;
		private GraphicsUnit _gDeviceUnit = GraphicsUnit.Pixel;

		/// <summary>
		/// Pixels per draw unit: 1 for pixel units and dpi / 25.4 for millimetres. _lpd is the mean
		/// of X and Y and scales widths.
		/// </summary>
		private float _lpd = 1;
		private float _lpdX = 1;
		private float _lpdY = 1;
		private float _deviceViewX = 0;
		private float _deviceViewY = 0;

		/// <summary>
		/// When true, Draw paints into _gBitmap and then copies the bitmap to the device.
		/// </summary>
		private bool _bufferingDraw = false;
		private RectangleF _viewRect = RectangleF.Empty;
		private float _viewX = 0;
		private float _viewY = 0;
		private float _viewScaleX = 1;
		private float _viewScaleY = 1;

		private GppColor _backgroundColor = null;
		private GppBrush _backgroundBrush = null;

		private GppColor _solidColor = null;
		private GppBrush _solidBrush = null;

		private GppColor _specifyColor = null;

		private GppOmittedFlag _omittedDraw = GppOmittedFlag.Non;

		/// <summary>
		/// Holds one visibility flag per layer, and every flag starts as true.
		/// </summary>
		private bool[] _layerDisplayFlag = new bool[GppLayerDrawer.MaxLayerNo];
		private Pen _gpen;
		private GppPen _topPen;
		private Matrix _topTrans;

		/// <summary>
		/// Holds the layouts added or changed since the last Draw. Their old and new bounds both
		/// join the next redraw region.
		/// </summary>
		private List<GppLayout> _nextDrawObjects;
		/// <summary>
		/// Holds the pixel area already known to need redrawing, such as removed objects or a newly
		/// set view.
		/// </summary>
		private Region _nextDrawRange;

        public Graphics gDebug = null;
        public TextBox gDebugText = null;
        
		/// <summary>
		/// The path is cloned so that later navigation of the caller's path does not move this
		/// view's top, yet both copies point back to this view. A null path, or one without a
		/// current object, throws. A top object that is not a parent is reported through Abort.
		/// </summary>
		public GppView(GppParts TopParentPath)
		{
			if (TopParentPath == null || TopParentPath.currentObject == null)
			{
				throw new InvalidProgramException("GppView: トップオブジェクトまでのパス情報は必須です。");
			}
			else if (!TopParentPath.currentObject.IsParent)
			{
				TopParentPath.Abort("GppView: トップオブジェクトが親型ではありません。");
			}

			GppRoot root = TopParentPath.Root;
			_topParts = TopParentPath.Clone() as GppParts; 
			_topParts.View = this;
			TopParentPath.View = this;
			_layoutView = new GppLayoutViewList();

			_topLayout = _topParts.currentLayout as GppParentLayout;
			// Unlike New, the constructor always takes the root's default pen and a copy of its
			// default transform.
			_gpen = new Pen (root.factors.Colors.DefaultColor.Color);
			_topPen = root.defaultPen;
			_topTrans = root.defaultTrans.Clone(); 

			_nextDrawObjects = new List<GppLayout>(); 
			_nextDrawRange = new Region();
			_nextDrawRange.MakeEmpty();

			// The background defaults to white, and BackgroundColor can clear it.
			_backgroundColor = new GppColor(factors.Colors, Color.White);
			_backgroundBrush = new GppBrush(factors.Brushes, Color.White);

			for (int i=0; i<_layerDisplayFlag.Length; i++)
			{
				_layerDisplayFlag[i] = true;
			}
		}

		public GppView New()
		{
			return New(null);
		}

		/// <summary>
		/// Without a path, the new view shows the same top as this one. A path for which
		/// CompareLevel against this view's top returns -2 is rejected through Abort.
		/// </summary>
		public GppView New(GppParts TopParentPath)
		{
			if (TopParentPath == null)
			{
				TopParentPath = _topParts;
			}
			else if (!TopParentPath.currentObject.IsParent)
			{
				Abort("New: トップオブジェクト(パス最終オブジェクト)が親型ではありません。");
			}
			else
			{
				if (_topParts.CompareLevel(TopParentPath) == -2)
				{
					Abort("New: 子ハンドルと親ハンドルのオブジェクト階層が異なっています。");
				}
			}

			// MemberwiseClone copies settings such as units, scales, colours and background. Each
			// resource that must not be shared is replaced below.
			GppView view = this.MemberwiseClone() as GppView;
			view._prevView = null;
			view._nextView = null;
			GppView p_view;
			
			// The new view is appended at the tail of the chain, which is found by walking
			// _nextView from this view.
			if (_nextView == null)
			{
				_nextView = view; 
				view._prevView = this;
			}
			else
			{
				p_view = _nextView;
				while (p_view._nextView != null)
				{
					p_view = p_view._nextView;
				}
				p_view._nextView = view;
				view._prevView = p_view;
			}

			GppRoot root = _topParts.Root;

			view._topParts = TopParentPath.Clone() as GppParts; 
			view._topLayout = view._topParts.currentLayout as GppParentLayout;
			view._layoutView = new GppLayoutViewList();
			view._layerDisplayFlag = _layerDisplayFlag.Clone() as bool[];
			view._gpen = _gpen.Clone() as Pen;

			// A top with no parent layout uses the root defaults. Otherwise the pen and a copy of
			// the transform are taken from the parent layout.
			if (view._topLayout.ParentLayout == null)
			{
				view._topPen = root.defaultPen;
				view._topTrans = root.defaultTrans.Clone();
			}
			else
			{
				view._topPen = view._topLayout.ParentLayout.GetGpen(this);
				view._topTrans = view._topLayout.ParentLayout.GetLayoutTrans(this).Clone();
			}

			view._nextDrawObjects = new List<GppLayout>(); 
			view._nextDrawRange = new Region();
			view._nextDrawRange.MakeEmpty();

			// The clone starts without a device, so SetDevice, SetBitmapDevice or
			// SetBufferingDevice must be called on it before drawing.
			view._g = null;
			view._gDevice = null;
			view._gBitmap = null;
			view._viewRect = RectangleF.Empty;

			return view;
		}

		/// <summary>
		/// Draws straight to g, whose page unit is forced to pixels. DrawUnit affects only the
		/// scale factors set by _SetDeviceAfterCommon. Any previously held device Graphics is
		/// disposed first.
		/// </summary>
		public void SetDevice(Graphics g, GraphicsUnit DrawUnit) 
		{
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}

			_DisposeBuffer();

			_gDevice = g;
			_gDevice.PageUnit = GraphicsUnit.Pixel;
			_gDeviceUnit = _gDevice.PageUnit;
			_g = _gDevice;
			_drawUnit = DrawUnit;

			_bufferingDraw = false;
			_SetDeviceAfterCommon(_gDevice, DrawUnit);
		}

		/// <summary>
		/// Draws into Bitmap through a Graphics created here. The view area becomes the whole
		/// bitmap and is marked dirty, so the first Draw paints all of it.
		/// </summary>
		public void SetBitmapDevice(Bitmap Bitmap, GraphicsUnit DrawUnit) 
		{
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}
			_DisposeBuffer();

			_gBitmap = Bitmap;
			_g = Graphics.FromImage(_gBitmap);

			_gDevice = _g;
			_gDeviceUnit = _gDevice.PageUnit;
			_drawUnit = DrawUnit;

			_bufferingDraw = false;
			_viewRect.X = 0;
			_viewRect.Y = 0;
			_viewRect.Width = _gBitmap.Width;
			_viewRect.Height = _gBitmap.Height;
			_nextDrawRange.Union(_viewRect);
			_SetDeviceAfterCommon(_gDevice, DrawUnit);
		}

		/// <summary>
		/// Keeps g as the target device. SetView creates the buffer bitmap and its Graphics later,
		/// once the view size is known.
		/// </summary>
		public void SetBufferingDevice(Graphics g, GraphicsUnit DrawUnit) 
		{
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}
			if (_g != null)	
			{
				_g.Dispose();
			}
			if (_bufferingDraw && _gBitmap != null)
			{
				_gBitmap.Dispose();
			}

			_gDevice = g;
			_gDevice.PageUnit = GraphicsUnit.Pixel;
			_gDeviceUnit = _gDevice.PageUnit;

			_bufferingDraw = true;
			_gBitmap = null;
			_g = null;
			_drawUnit = DrawUnit;
			_SetDeviceAfterCommon(_gDevice, DrawUnit);
		}

		/// <summary>
		/// Converts draw units to pixels. For example, in millimetres at 96 dpi, 10 mm becomes
		/// about 37.8 pixels.
		/// </summary>
		public float dotWidth(float width)
		{
			return width * _lpd;
		}
		public float dotX(float xpoint)
		{
			return xpoint * _lpdX;
		}
		public float dotY(float ypoint)
		{
			return ypoint * _lpdY;
		}
		public PointF dotPoint(PointF point)
		{
			return new PointF(point.X * _lpdX, point.Y * _lpdY);
		}
		public RectangleF dotRectangle(RectangleF rect)
		{
			return new RectangleF(rect.X * _lpdX, rect.Y * _lpdY, rect.Width * _lpdX, rect.Height * _lpdY);
		}

		/// <summary>
		/// Millimetre rectangles are converted to pixels with the device dpi. Other units are taken
		/// as pixels.
		/// </summary>
		public void SetView(RectangleF rect, GraphicsUnit unit)
		{
			switch (unit)
			{
				case GraphicsUnit.Millimeter:
					rect = new RectangleF(
						(_gDevice.DpiX / MillimeterPerInchi) * rect.X,
						(_gDevice.DpiY / MillimeterPerInchi) * rect.Y,
						(_gDevice.DpiX / MillimeterPerInchi) * rect.Width,
						(_gDevice.DpiY / MillimeterPerInchi) * rect.Height
						); 
					break;
				default:
					break;
			}

			if (_bufferingDraw)	
			{
				// In buffering mode the bitmap is recreated only when the size changes, and its
				// size rounds to the nearest pixel, so a width of 99.6 gives 100. An empty rect
				// leaves no buffer, and Draw then draws directly.
				if (_gBitmap == null || rect.Width != _gBitmap.Width || rect.Height != _gBitmap.Height)
				{
					if (_gBitmap != null)
					{
						_g.Dispose();
						_gBitmap.Dispose();
					}
					if (!rect.IsEmpty)
					{
						_gBitmap = new Bitmap((int)(rect.Width + 0.5f), (int)(rect.Height + 0.5f), System.Drawing.Imaging.PixelFormat.Format32bppPArgb); 
						_g = Graphics.FromImage(_gBitmap);
					}
					else
					{
						_gBitmap = null;
						_g = null;
					}
				}
			}
			// Only a view rectangle set while the previous one was empty is marked wholly dirty.
			// Later calls, such as scrolling, rely on pending regions and on the clip passed to
			// Draw.
			if (_viewRect.IsEmpty)
			{
				_nextDrawRange.Union(rect);
			}
			_viewRect = rect;
		}

		public void SetView(RectangleF rect)
		{
			SetView(rect, _gDeviceUnit); 
		}

		/// <summary>
		/// Replaces the device Graphics with one created for the picture box and sets the view to
		/// the box's size. In buffered mode, _g stays on the bitmap.
		/// </summary>
		public void SetView(PictureBox pictureBox)
		{
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, pictureBox.Width, pictureBox.Height);
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}
			_gDevice = pictureBox.CreateGraphics();
			if (!_bufferingDraw)
			{
				_g = _gDevice;
			}
			SetView(rect, _gDeviceUnit);
		}

		/// <summary>
		/// The view takes the negated box location as its origin and the parent's size, so it
		/// covers the part of a larger scrolled box that the parent shows.
		/// </summary>
		public void SetView(Control parentControl, PictureBox pictureBox)
		{
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(
				-pictureBox.Location.X, -pictureBox.Location.Y, parentControl.Width, parentControl.Height
				);
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}
			_gDevice = pictureBox.CreateGraphics();
			if (!_bufferingDraw)
			{
				_g = _gDevice;
			}
			SetView(rect, _gDeviceUnit);
		}
		/// <summary>
		/// Unlinks the view by joining its neighbours to each other, then releases its pen,
		/// transform, buffer, device Graphics and pending region.
		/// </summary>
		public void Dispose()
		{
			if (_prevView != null)
			{
				_prevView._nextView = _nextView;
			}
			if (_nextView != null)
			{
				_nextView._prevView = _prevView;
			}
			
			_gpen.Dispose();
			_topTrans.Dispose();
			_DisposeBuffer();
			if (_gDevice != null)
			{
				_gDevice.Dispose();
			}
			_nextDrawRange.Dispose();
		}
		public GraphicsPath GetRegion(GppParts parts)
		{
			GraphicsPath gp = null;

			if (parts != null)
			{
				GppLayout layout = parts.currentLayout;
				if (layout != null)
				{
					gp = layout.GetRegion(this);
				}
			}
			return gp;
		}

		/// <summary>
		/// When the picture box is scrolled or larger than its parent, its negated location becomes
		/// the view origin. Otherwise the current view rectangle is kept.
		/// </summary>
		public void Draw(Graphics g, PictureBox pictureBox)
		{
			if (pictureBox.Location.X < 0 || 
				pictureBox.Location.Y < 0 ||
				pictureBox.Width > pictureBox.Parent.Width ||
				pictureBox.Height > pictureBox.Parent.Height)
			{
				Draw(g, -pictureBox.Location.X, -pictureBox.Location.Y); 
			}
			else
			{
				Draw(g);
			}
			
		}
		public void Draw(Graphics g, int xpoint, int ypoint)
		{
			_viewRect.X = xpoint;
			_viewRect.Y = ypoint;
			Draw(g);
		}
		/// <summary>
		/// Redraws the pending dirty area plus the part of device_g's clip inside the view. In
		/// direct mode _g is swapped to device_g while drawing, and the transforms and clips are
		/// restored at the end. In buffered mode the scene is drawn into the bitmap shifted by the
		/// view origin, then copied to device_g at that origin under the same clip.
		/// </summary>
		public void Draw(Graphics device_g)
		{
			Region ClipRegion = null;
			if (device_g != null)
			{
				ClipRegion = device_g.Clip;
				ClipRegion.Intersect(_viewRect); 
			}
			else
			{
				device_g = _gDevice;
				device_g.Clip.MakeEmpty();
			}

			// The caller's clip is passed in so that it joins the pending area.
			Region Clipping = _GetReDrawRegion(ClipRegion);
			if (ClipRegion != null) { ClipRegion.Dispose(); }

			// Nothing is drawn when no area is dirty.
			if (!Clipping.IsEmpty(_gDevice))
			{
				Graphics g;
				Matrix gt;
				Region rg, cg;
				GppLayerDrawer drawer;
				GppParentLayout p_layout;

				// A buffering view without a bitmap, for example after an empty SetView, draws
				// directly.
				if (!_bufferingDraw || _gBitmap == null)	//通常描画モード
				{

					g = _g;
					gt = device_g.Transform; 
					rg = device_g.Clip;

					cg = null;
					if (_g != null)
					{
						device_g.Transform = _g.Transform;
						cg = _g.Clip;
					}
					
					_g = device_g;

					_g.SmoothingMode = _smoothingMode;
					_g.Clip = Clipping;

					drawer = new GppLayerDrawer();
					_clippingRegion = Clipping;
                    p_layout = _topParts.currentLayout as GppParentLayout;

                    if (p_layout != null)
                    {
                        // The top object fills the drawer with the items to draw. The background
                        // is painted first and the items afterwards, under the same clip.
                        p_layout.Object.GetDrawItems(this, p_layout, drawer);
                        p_layout.GetBounds(this);	// トップの範囲も保持し、変えたときに元の所を描き直す
                    }

                    if (_backgroundBrush != null) { _g.FillRegion(_backgroundBrush.Brush, Clipping); }

					drawer.Draw(this);
					drawer.Dispose();
					_clippingRegion = null;
	
					if (cg != null) { _g.Clip = cg; cg.Dispose(); }
					device_g.Transform = gt;
					device_g.Clip = rg;
					gt.Dispose();
					rg.Dispose();
					_g = g;
				}

				else  //バッファリング描画モード
				{
					gt = device_g.Transform;
					rg = device_g.Clip;

					device_g.Transform = _g.Transform;

					Matrix bt = new Matrix();
					// The bitmap holds only the view area, so view coordinates are shifted by the
					// view origin.
					bt.Translate(-_viewRect.X, -_viewRect.Y);
					_g.Transform = bt;
					bt.Dispose();

					_g.Clip = Clipping;
					_g.SmoothingMode = _smoothingMode;

					drawer = new GppLayerDrawer();
					_clippingRegion = Clipping;
					p_layout = _topParts.currentLayout as GppParentLayout;
					if (p_layout != null)
					{
						p_layout.Object.GetDrawItems(this, p_layout, drawer);
						p_layout.GetBounds(this);	// トップの範囲も保持し、変えたときに元の所を描き直す
					}

					if (_backgroundBrush != null) { _g.FillRegion(_backgroundBrush.Brush, Clipping); }

					drawer.Draw(this);
					drawer.Dispose();
					_clippingRegion = null;

					// Reset so that later use of the bitmap Graphics starts untransformed.
					_g.Transform = nullTransform;

					RectangleF v = new RectangleF(0, 0, _viewRect.Width, _viewRect.Height);

					device_g.Clip = Clipping;
					device_g.DrawImage(_gBitmap, _viewRect.X, _viewRect.Y, v, GraphicsUnit.Pixel);
					device_g.Transform = gt;
					device_g.Clip = rg;
					gt.Dispose();
					rg.Dispose();
				}
			}
			Clipping.Dispose();
		}
		/// <summary>
		/// Wraps GetPartsOnPointer and keeps only each path's current object, in the same sorted
		/// order.
		/// </summary>
		public GppObjectList GetObjectsOnPointer(GppParts parts, GppSelectedObject mode, Point point)
		{
			GppPartsList PartsList = GetPartsOnPointer(parts, mode, point);
			GppObjectList ObjectList = new GppObjectList();
			for (int i=0; i<PartsList.Count; i++)
			{
				ObjectList.Add(PartsList[i].currentObject);
			}
			return ObjectList;
		}
		/// <summary>
		/// Hit testing starts at parts, or at the view's top when parts is null. The collected
		/// paths are sorted before they are returned.
		/// </summary>
		public GppPartsList GetPartsOnPointer(GppParts parts, GppSelectedObject mode, Point point)
		{
			GppPartsList PartsList = new GppPartsList();

			if (parts == null)
			{
				parts = _topParts;
			}

			GppLayout layout = parts.currentLayout;
			if (layout != null)
			{
				layout.GetPartsOnPointer(this, mode, point, 0, ref PartsList);
			}
			PartsList.Sort();
			return PartsList;
		}
		#region 内部処理
		internal void Abort(string message)
		{
			Root.Abort(message);
		}
		/// <summary>
		/// For each view in the chain, marks the layout's previous bounds dirty and resets its
		/// cached view data. It then queues the layout so that its new bounds are added at the next
		/// Draw. Views without a Graphics skip the marking and the queuing.
		/// </summary>
		internal void ReDisplayNotify(GppLayout Layout)
		{
			GppView view = this;
			while (view._prevView != null)
			{
				view = view._prevView;
			}
			while (view != null)
			{
				GppBounds bounds = Layout.LayoutView(view).Bounds;		// 変更前の範囲も描き直す
				if (view._g != null && bounds != null && bounds.IsOverlap(view._viewRect)) { view._nextDrawRange.Union(bounds.PixelRect); }
				Layout.ResetLayoutView(view);
				if (view._g != null)
				{
					view._AddReDrawRange(1, Layout);
				}
				view = view._nextView;
			}
		}
		/// <summary>
		/// Clears the cached view data for the layout and its children in each view before queuing,
		/// so no stale data is used.
		/// </summary>
		internal void AddNotify(GppLayout Layout)
		{
			GppView view = this;
			while (view._prevView != null)
			{
				view = view._prevView;
			}
			while (view != null)
			{
				_DisposeLayoutView(view, Layout);
				if (view._g != null)
				{
					view._AddReDrawRange(1, Layout);
				}
				view = view._nextView;
			}
		}
		/// <summary>
		/// Only queues the layout in each view that has a Graphics, and keeps its cached view data.
		/// </summary>
		internal void UpdateNotify(GppLayout Layout)
		{

			GppView view = this;
			while (view._prevView != null)
			{
				view = view._prevView;
			}
			while (view != null)
			{
				if (view._g != null)
				{
					view._AddReDrawRange(0, Layout);
				}
				view = view._nextView;
			}
		}
		/// <summary>
		/// Mode -1 marks the current bounds dirty at once, before the cached data for the layout
		/// and its children is discarded. After that, no bounds remain to read at the next Draw.
		/// </summary>
		internal void RemoveNotify(GppLayout Layout)
		{
			GppView view = this;
			while (view._prevView != null) 
			{
				view = view._prevView;
			}
			while (view != null)
			{
				if (view._g != null)
				{
					view._AddReDrawRange(-1, Layout);
				}
				_DisposeLayoutView(view, Layout);
				view = view._nextView;
			}
		}
		/// <summary>
		/// Clears any cached data and computes the bounds at once in each view, without queuing a
		/// redraw.
		/// </summary>
		internal void CloneNotify(GppLayout Layout)
		{
			GppView view = this;
			while (view._prevView != null)
			{
				view = view._prevView;
			}
			while (view != null)
			{
				_DisposeLayoutView(view, Layout);
				Layout.GetBounds(view);
				view = view._nextView;
			}
		}
		/// <summary>
		/// Returns true unless every bit of flag is set in _omittedDraw. For example, flag 0x03
		/// with _omittedDraw 0x01 gives 0x01, so the result is true.
		/// </summary>
		internal bool CheckOmitted(GppOmittedFlag flag)
		{
			return ((byte)flag & (byte)_omittedDraw) != (byte)flag;
		}
		internal void ReDraw(GppLayout layout)
		{
			if (layout == null)
			{
				layout = _topLayout;
			}
			_AddReDrawRange(0, layout);
		}
		#endregion
		#region プライベート処理
		// バッファリング用のビットマップとその Graphics（ビュー自身のもの）を放す
		private void _DisposeBuffer()
		{
			if (_bufferingDraw && _gBitmap != null)
			{
				_g.Dispose();
				_gBitmap.Dispose();
				_gBitmap = null;
			}
		}
		/// <summary>
		/// In millimetres at 96 dpi, _lpdX and _lpdY are both 96 / 25.4, about 3.78.
		/// </summary>
		private void _SetDeviceAfterCommon(Graphics g, GraphicsUnit unit)
		{
			switch (unit)
			{
				case GraphicsUnit.Millimeter:
					_lpdX = g.DpiX / MillimeterPerInchi;
					_lpdY = g.DpiY / MillimeterPerInchi;
					break;
				default:
					_lpdX = 1;
					_lpdY = 1;
					break;
			}
			_lpd = (_lpdX + _lpdY) / 2;
		}

		/// <summary>
		/// Layout ids map to 1-based slots in the view list. The method recurses into children only
		/// when SetNull returns true for the parent.
		/// </summary>
		private void _DisposeLayoutView(GppView view, GppLayout layout)
		{
			if (view.layoutView.SetNull(layout.LayoutID - 1))
			{
				if (layout.IsParent)
				{
					GppParentLayout p_layout = layout as GppParentLayout;
					for (int i = 0; i < p_layout.Count; i++)
					{
						_DisposeLayoutView(view, p_layout.Childs[i]);
					}
				}
			}
		}

		/// <summary>
		/// Mode 1 is add, 0 is change and -1 is remove. Add and change queue a layout once, because
		/// DrawFlag marks it as queued and a second call before Draw is ignored. Remove unions the
		/// current bounds whenever they overlap the view.
		/// </summary>
		private void _AddReDrawRange(int mode, GppLayout layout)
		{
			if (layout == null)
			{
				layout = _topLayout;
			}
			if (layout!= null && (mode == -1 || !layout.LayoutView(this).DrawFlag))
			{
				if (mode == 1) //追加
				{
					_nextDrawObjects.Add(layout);
				}
				else if (mode == 0) //オブジェクト変更
				{
					_nextDrawObjects.Add(layout);
				}
				else //削除
				{
					GppBounds Bounds = layout.GetBounds(this);
					if (Bounds != null && Bounds.IsOverlap(_viewRect))
					{
						_nextDrawRange.Union(Bounds.PixelRect);
					}
				}
				layout.LayoutView(this).DrawFlag = true;
			}
		}
		/// <summary>
		/// Builds the repaint area from the pending range and the queued layouts, then clears both.
		/// The first pass adds each layout's cached old bounds and calls NoticeUpdate. The second
		/// pass adds the fresh GetBounds result and resets DrawFlag. An object that moved therefore
		/// repaints both where it was and where it is.
		/// </summary>
		private Region _GetReDrawRegion(Region ClipRegion)
		{
			Region region = new Region();
			region.MakeEmpty();
			if (!_nextDrawRange.IsEmpty(_gDevice))
			{
				_nextDrawRange.Intersect(_viewRect); //漏れを防ぐためにスクロール操作のつど描画範囲を有効化する。
				region.Union(_nextDrawRange); 
				_nextDrawRange.MakeEmpty();
			}
			if (_nextDrawObjects.Count > 0)
			{
				int i = 0;
				GppLayout layout;
				GppLayoutView lview;
				GppBounds bounds;
				while (i < _nextDrawObjects.Count)
				{
					layout = _nextDrawObjects[i];
					lview = _layoutView[layout.LayoutID - 1];
        
					// Skips entries whose data was discarded or has already been handled.
					if (lview == null || !lview.DrawFlag) { i++; continue; }

					bounds = lview.Bounds;
					if (bounds != null && bounds.IsOverlap(_viewRect))
					{
						region.Union(bounds.PixelRect);
					}
					
					layout.NoticeUpdate(this);
					i++;
				}

				i = 0;
				while (i < _nextDrawObjects.Count)
				{
					layout = _nextDrawObjects[i];
					lview = _layoutView[layout.LayoutID - 1];

					if (lview == null || !lview.DrawFlag) { i++; continue; }

					bounds = layout.GetBounds(this);
					if (bounds != null && bounds.IsOverlap(_viewRect))
					{
						region.Union(bounds.PixelRect);
					}
					lview.DrawFlag = false;
					i++;
				}

				_nextDrawObjects.Clear();
			}
			// The pending area stays within the view, and the caller's clip is joined afterwards
			// without this limit.
			region.Intersect(_viewRect);

			if (ClipRegion != null)
			{
				region.Union(ClipRegion);
			}
			return region;
		}
		#endregion

		#region プロパティー
		public GppRoot Root { get { return _topParts.Root; } }
		public GppParts Parts { get { return _topParts; } }
		public GraphicsUnit DrawUnit { get { return _drawUnit; } set { _drawUnit = value; } }
		public SmoothingMode SmoothingMode { get { return _smoothingMode; } set { _smoothingMode = value; } }
		public float ClickMargin { get { return _clickMargin; } set { _clickMargin = value; } }
		public Region ClippingRegion { get { return _clippingRegion; } set { _clippingRegion = value; } } //Draw時に有効
		public bool BufferingDraw { get { return _bufferingDraw; } }

		public Color BackgroundColor
		{
			get 
			{ 
				return (_backgroundColor != null) ? _backgroundColor.Color : Color.Empty; 
			} 
			set 
			{
				if (value.IsEmpty)
				{
					_backgroundColor = null;
					_backgroundBrush = null;
				}
				else
				{ 
					_backgroundColor = new GppColor(factors.Colors, value); 
					_backgroundBrush = new GppBrush(factors.Brushes, value);
				}
			}
		}

		public Brush BackgroundBrush
		{
			get { return (_backgroundBrush != null) ? _backgroundBrush.Brush : null; } 
		}

		public bool IsDrawSolidColor
		{
			get { return _solidColor != null; }
		}
		public Color SolidColor
		{
			get 
			{ 
				return (_solidColor != null) ? _solidColor.Color : Color.Empty; 
			}
			set 
			{
				if (value.IsEmpty)
				{
					_solidColor = null;
					_solidBrush = null;
				}
				else
				{
					_solidColor = new GppColor(value); 
					_solidBrush = new GppBrush(value);
				}
				// Changing the solid colour or the specify colour queues the whole top layout for
				// repainting.
				ReDraw(_topLayout);
			}
		}

		public bool IsDrawSpecifyColor
		{
			get { return _specifyColor != null; }
		}
		public Color SpecifyColor
		{
			get 
			{ 
				return (_specifyColor != null) ? _specifyColor.Color : Color.Empty; 
			} 
			set 
			{
				if (value.IsEmpty)
				{
					_specifyColor = null;
				}
				else
				{
					_specifyColor = new GppColor(value);
				}
				ReDraw(_topLayout);
			}
		}
		public GppOmittedFlag OmittedDraw { get { return _omittedDraw; } set { _omittedDraw = value; } }

		/// <summary>
		/// Reading this property consumes the pending redraw state, as Draw would. It returns null
		/// when nothing needs repainting.
		/// </summary>
		public Region ReDrawRegion 
		{ 
			get
			{
				Region region = _GetReDrawRegion(null);
				if (region.IsEmpty(_gDevice))
				{
					region.Dispose();
					region = null;
				}
				return region;
			} 
		}

		public RectangleF ViewRect { get { return _viewRect; } set { _viewRect = value; } }
		public float ViewX { get { return _viewX; } set { _viewX = value; } }
		public float ViewY { get { return _viewY; } set { _viewY = value; } }
		public float ViewScaleX { get { return _viewScaleX; } set { _viewScaleX = value; } }
		public float ViewScaleY { get { return _viewScaleY; } set { _viewScaleY = value; } }
		public bool[] LayerDisplayFlag { get { return _layerDisplayFlag; } }

		public string ErrorMessage { get { return Root.ErrorMessage; } set { Root.ErrorMessage = value; } }

		#endregion
		#region 内部用プロパティー

		internal GppParentObject topParent { get { return _topParts.currentObject as GppParentObject; } }
		internal GppParentLayout topLayout { get { return _topLayout; } }
		internal GppLayoutViewList layoutView { get { return _layoutView; } }

		internal GppObjectFactors factors { get { return _topParts.Root.factors; } }
		internal GppPenList pens { get { return _topParts.Root.pens; } }
		internal GppPen defaultPen { get { return _topParts.Root.defaultPen; } }
		internal Matrix defaultTrans { get { return _topParts.Root.defaultTrans; } }
		internal Pen gPen { get { return _gpen; } } //キャラクター描画処理上の都合で作成した再利用Gpen
		internal Graphics g { get { return _g; } set { _g = value; } } //View.Draw()の処理上の都合
		internal float lpdX { get { return _lpdX; } }
		internal float lpdY { get { return _lpdY; } }
		internal Matrix nullTransform { get { return Root.nullTransform; } }

		internal float deviceViewX { get { return _deviceViewX; } set { _deviceViewX = value; } }
		internal float deviceViewY { get { return _deviceViewY; } set { _deviceViewY = value; } }

		internal GppPen topPen { get { return _topPen; } } 
		internal Matrix topTrans { get { return _topTrans; } }

		/// <summary>
		/// XORs the ARGB values of the set colours with the omit flags into one int. For example,
		/// with flags 0x02 only the value is 2, and with no options it is 0.
		/// </summary>
		internal int viewOptionValue
		{
			get
			{
				int value = 0;
				if (_solidColor != null) { value ^= _solidColor.Color.ToArgb(); }
				if (_specifyColor != null) { value ^= _specifyColor.Color.ToArgb(); }
				value ^= (byte)_omittedDraw; 
				return value;
			}
		}
		internal GppColor GppBackgroundColor { get { return _backgroundColor; } }
		internal GppBrush GppBackgroundBrush { get { return _backgroundBrush; } }
		internal GppColor gppSolidColor { get { return _solidColor; } }
		internal GppBrush gppSolidBrush { get { return _solidBrush; } }
		#endregion
	} 
}
