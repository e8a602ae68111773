/*
 * Collects drawing operations into up to sixteen per-layer lists and replays them later onto a
 * view's Graphics. The current layer is set with AddLayer/RemoveLayer and the current clip with
 * AddClippingRegion/RemoveClippingRegion, both kept as stacks. AddItem appends to the current
 * layer, first inserting a clip-start marker when a layer gets its first item under an active
 * clip. RemoveClippingRegion closes each such marker with an end marker. Draw walks the layers in
 * ascending order and passes each item its list and 1-based id, so end markers can find their
 * start markers.
 */
namespace Gpp{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Gpp;

	internal class GppLayerDrawer : IDisposable
	{
		public const int MaxLayerNo = 16;

		/// <summary>
		/// Layer that AddItem writes to; it is changed only through AddLayer and RemoveLayer.
		/// </summary>
		public byte LayerNo = 0;
		/// <summary>
		/// Slots stay null until a layer receives its first item, and Draw skips null slots.
		/// </summary>
		public List<GppDrawItem>[] LayerItems = new List<GppDrawItem>[MaxLayerNo];
		public List<GraphicsPath> GpathItems = new List<GraphicsPath>();
		/// <summary>
		/// Stack of the layer numbers that were current before each nonzero AddLayer.
		/// </summary>
		public List<byte> ListLayerNo = new List<byte>();

		public GppCurrentDrawInfo CurrectDraw = new GppCurrentDrawInfo();
		/// <summary>
		/// Stack of the enclosing clip scopes, restored by RemoveClippingRegion.
		/// </summary>
		public List<GppCurrentDrawInfo> ListCurrectDraw = new List<GppCurrentDrawInfo>();

		/// <summary>
		/// Clears every layer list and disposes the paths registered through AddGpath, which the
		/// drawer owns.
		/// </summary>
		public void Dispose()
		{
			for(int i=0; i<LayerItems.Length; i++) {
				if(LayerItems[i] != null) {
					LayerItems[i].Clear();
				}
				LayerItems[i] = null;
			}

			foreach(GraphicsPath gpath in GpathItems) gpath.Dispose();
			GpathItems.Clear();
		}

		/// <summary>
		/// Returns a 1-based id that GetItem and the end markers rely on. For example, with a clip
		/// active and layer 3 empty, the start marker goes to index 0, ClippingSetLayer[3] becomes
		/// 1, and the item goes to index 1 and gets id 2.
		/// </summary>
		public int AddItem(GppDrawItem item)
		{
			if(LayerItems[LayerNo] == null) {
				LayerItems[LayerNo] = new List<GppDrawItem>();
			}

			// 塗りつぶしエリアの登録
			if(CurrectDraw.ClippingRegion != null && CurrectDraw.ClippingSetLayer[LayerNo] == 0) {
				GppDrawClippingBoundsStart gppDrawClippingBoundsStart = new GppDrawClippingBoundsStart();
				// The marker gets its own clone because RemoveClippingRegion disposes the scope's
				// region.
				gppDrawClippingBoundsStart.ClipRegion = CurrectDraw.ClippingRegion.Clone();
				// Stores the marker's 1-based id. A nonzero value also means this layer already
				// has a start marker in this clip scope.
				CurrectDraw.ClippingSetLayer[LayerNo] = LayerItems[LayerNo].Count + 1;
				LayerItems[LayerNo].Add(gppDrawClippingBoundsStart);
			}

			int i = LayerItems[LayerNo].Count;
			LayerItems[LayerNo].Add(item);
			return i + 1;
		}

		public GppDrawItem GetItem(int LayerNo, int id)
		{
			// Converts the 1-based id from AddItem back to a list index.
			return LayerItems[LayerNo][id-1];
		}

		public void AddGpath(GraphicsPath gpath)
		{
			GpathItems.Add(gpath);
		}

		/// <summary>
		/// Layer 0 is ignored, so a matching RemoveLayer must be given the same nonzero number to
		/// keep the stack balanced.
		/// </summary>
		public void AddLayer(byte LayerNo)
		{
			if(LayerNo != 0) {
				ListLayerNo.Add(this.LayerNo);
				this.LayerNo = LayerNo;
			}
		}

		public void RemoveLayer(byte LayerNo)
		{
			if(LayerNo != 0) {
				this.LayerNo = ListLayerNo[ListLayerNo.Count-1];
				ListLayerNo.RemoveAt(ListLayerNo.Count-1);
			}
		}

		/// <summary>
		/// Saves the current scope and opens a fresh one whose ClippingSetLayer is all zero. Start
		/// markers are therefore added again for each layer that draws inside the new clip.
		/// </summary>
		public void AddClippingRegion(Region ClippingRegion)
		{
			// Stack更新
			ListCurrectDraw.Add(CurrectDraw);

			// 新しいClip領域の作成
			CurrectDraw = new GppCurrentDrawInfo();
			CurrectDraw.ClippingRegion = ClippingRegion;
		}

		public void RemoveClippingRegion()
		{
			// Does nothing when no AddClippingRegion is open.
			if(ListCurrectDraw.Count > 0) {
				// 塗りつぶしエリアの登録
				for(int i=0; i<MaxLayerNo; i++) {
					if(CurrectDraw.ClippingSetLayer[i] != 0) {
						GppDrawClippingBoundsEnd gppDrawClippingBoundsEnd = new GppDrawClippingBoundsEnd();
						// Points the end marker back at the start marker added to this layer in
						// this scope.
						gppDrawClippingBoundsEnd.StartID = CurrectDraw.ClippingSetLayer[i];
						LayerItems[i].Add(gppDrawClippingBoundsEnd);
					}
				}


				//Region重複解消のためDispose
				if(CurrectDraw.ClippingRegion != null) {
					CurrectDraw.ClippingRegion.Dispose();
					CurrectDraw.ClippingRegion = null;
				}

				// Stack更新
				CurrectDraw = ListCurrectDraw[ListCurrectDraw.Count-1];
				ListCurrectDraw.RemoveAt(ListCurrectDraw.Count-1);
			}
		}

		public void Draw(GppView view)
		{
			// Lower layer numbers are painted first, so higher layers appear on top; layers hidden
			// by the view's flags are skipped.
			for(int LayerNo=0; LayerNo<LayerItems.Length; LayerNo++) {
				if(LayerItems[LayerNo] != null && view.LayerDisplayFlag[LayerNo]) {
					List<GppDrawItem> list = LayerItems[LayerNo];
					for(int i=0; i < list.Count; i++) {
						GppDrawItem item = list[i];
						item.Draw(view,list,i+1);
					}
				}
			}
		}
	}

	/// <summary>
	/// State of one clip scope: the region, and for each layer the 1-based id of its start marker,
	/// or 0 if there is none.
	/// </summary>
	internal class GppCurrentDrawInfo
	{
		public Region ClippingRegion = null;
		public int[] ClippingSetLayer = new int[GppLayerDrawer.MaxLayerNo];
	}

	internal abstract class GppDrawItem
	{
		public abstract void Draw(GppView view, List<GppDrawItem> items, int id);
	}

	internal class GppDrawClippingBoundsStart : GppDrawItem
	{
		public Region ClipRegion;

		public Region BeforeClip = null;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			// Keeps the previous clip so the matching end marker can restore it.
			BeforeClip = view.g.Clip;
			view.g.Clip = ClipRegion;
		}
	}
	internal class GppDrawClippingBoundsEnd : GppDrawItem
	{
		public int StartID;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			// StartID is 1-based, matching the id that Draw passes to the items.
			GppDrawClippingBoundsStart gppDrawClippingBoundsStart = items[StartID-1] as GppDrawClippingBoundsStart;
			view.g.Clip = gppDrawClippingBoundsStart.BeforeClip;
			gppDrawClippingBoundsStart.ClipRegion.Dispose();
			gppDrawClippingBoundsStart.BeforeClip.Dispose();
		}
	}

	internal class GppDrawShadowFill : GppDrawItem
	{
		public Brush brush;
		public float offsetX;
		public float offsetY;
		public GraphicsPath gpath;

		/// <summary>
		/// Paints the path shifted by the offsets, restores the transform, then disposes the brush
		/// it owns.
		/// </summary>
		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			view.g.TranslateTransform(offsetX,offsetY);
			view.g.FillPath(brush , gpath);

			view.g.Transform = save;
			save.Dispose();
			brush.Dispose();
		}
	}

	internal class GppDrawShadowLine : GppDrawItem
	{
		public Pen pen;
		public float offsetX;
		public float offsetY;
		public GraphicsPath gpath;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			view.g.TranslateTransform(offsetX,offsetY);
			view.g.DrawPath(pen , gpath);

			view.g.Transform = save;
			save.Dispose();
			pen.Dispose();
		}
	}

	internal class GppDrawFrameFill : GppDrawItem
	{
		public Brush brush;
		public float width;
		public GraphicsPath gpath;

		/// <summary>
		/// Widens the path with a pen of twice the width and round joins, then fills the outline,
		/// giving a band that reaches width on each side of the path. For example, width 3 gives a
		/// 6-unit pen and 3 units on each side.
		/// </summary>
		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			GraphicsPath widenPath = gpath.Clone() as GraphicsPath;
			Pen penBrushPattern = new Pen(brush , width * 2.0f);
			penBrushPattern.LineJoin = LineJoin.Round;
			widenPath.Widen(penBrushPattern);
			view.g.FillPath(brush , widenPath);
			widenPath.Dispose();
			penBrushPattern.Dispose();
			save.Dispose();

			brush.Dispose();
		}
	}

	internal class GppDrawFrameLine : GppDrawItem
	{
		public Pen pen;
		public float width;
		public GraphicsPath gpath;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			GraphicsPath widenPath = gpath.Clone() as GraphicsPath;
			// Forces a solid dash and a doubled width so the widened outline is a continuous band,
			// which is then filled with a solid brush of the pen's color.
			pen.DashStyle = DashStyle.Solid;
			pen.Width = width * 2.0f;
			pen.LineJoin = LineJoin.Round;
			widenPath.Widen(pen);

			Brush brush = new SolidBrush(pen.Color);
			pen.Brush = brush;
			view.g.FillPath(brush , widenPath);
			widenPath.Dispose();
			save.Dispose();

			pen.Dispose();
			brush.Dispose();
		}
	}

	internal class GppDrawFillPath : GppDrawItem
	{
		public Brush brush;
		public GraphicsPath gpath;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			view.g.FillPath(brush , gpath);
			brush.Dispose();
		}
	}

	internal class GppDrawLinePath : GppDrawItem
	{
		public Pen pen;
		public GraphicsPath gpath;

		public override void Draw(GppView view, List<GppDrawItem> items, int id)
		{
			view.g.DrawPath(pen , gpath);
			pen.Dispose();
		}
	}

	internal class GppDrawImage : GppDrawItem
	{
		public RectangleF rect;
		public Bitmap image;
		public Matrix trans;
		public System.Drawing.Imaging.ColorPalette palette;

		public override void Draw(GppView view , List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			// Appends the view's current translation to the item's own matrix, so the image keeps
			// its transform but follows the view offset.
			trans.Translate(view.g.Transform.OffsetX,view.g.Transform.OffsetY,MatrixOrder.Append);
			view.g.Transform = trans;

			if(palette == null) {
				view.g.DrawImage(image , rect);
			}
			else {
				// Swaps in the item's palette only for this draw and restores the bitmap's palette
				// afterwards.
				System.Drawing.Imaging.ColorPalette savePalette = image.Palette;
				image.Palette = palette;
				view.g.DrawImage(image , rect);
				image.Palette = savePalette;
			}

			view.g.Transform = save;
			save.Dispose();
			trans.Dispose();
			image = null;
		}
	}

	internal class GppDrawBuffer : GppDrawItem
	{
		public float sx;
		public float sy;
		public RectangleF rect;
		public Bitmap image;

		public override void Draw(GppView view , List<GppDrawItem> items, int id)
		{
			Matrix save = view.g.Transform;

			// Draws the buffered bitmap shifted by sx and sy, then restores the transform.
			view.g.TranslateTransform(sx,sy);
			view.g.DrawImage(image , rect);

			view.g.Transform = save;
			save.Dispose();
			image = null;
		}
	}

}
