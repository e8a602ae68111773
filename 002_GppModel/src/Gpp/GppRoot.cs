/*
 * Holds the top of an object tree: the root owns the shared object, layout, factor and pen
 * registries, a default pen, an identity transform and a black drawing pen. It guards the tree
 * with one reader/writer lock that callers bracket with the Start/End lock methods. The
 * constructor registers a standard pen (black colour and brush, 0.1 line, 10-point font, centred
 * horizontal placement) through SetPen. XML input accepts only a "layer" attribute before handing
 * child elements to the parts object. XML output writes the layer, the root's pen, then each child
 * by its object type.
 */
using System;
using System.Threading;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gpp
{
	public class GppRoot : GppParentObject
	{
		private GppObjectList _objects = null;
		private GppLayoutList _layouts = null;
		private GppObjectFactors _factors = null;
		private GppPenList _pens = null;
		private GppPen _defaultPen = null;
		private Matrix _defaultTrans = null;
		private Pen _gPen = null;
		/// <summary>
		/// One lock serves every reader and writer of the tree; each Start call must be paired with
		/// its End call on the same thread, because ReaderWriterLock throws on a release that
		/// thread does not hold.
		/// </summary>
		private ReaderWriterLock _lock = new ReaderWriterLock();
		private string _errorMessage = string.Empty;

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set { _errorMessage = value; }
		}
		internal GppObjectList objects { get { return _objects; } }
		internal GppLayoutList layouts { get { return _layouts; } }
		internal GppObjectFactors factors { get { return _factors; } }
		internal GppPenList pens { get { return _pens; } }

		// Object取得時の標準値。
		internal GppPen defaultPen { get { return _defaultPen; } }

		internal Matrix defaultTrans { get { return _defaultTrans; } }
		internal Pen gPen { get { return _gPen; } }
		internal Matrix nullTransform { get { return _defaultTrans; } }


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="Name">ルートの名前。</param>
		public GppRoot( string Name )
			: base( null, GppObjectType.Root, Name )
		{
			// Id 0 and a _root pointing at itself mark this object as the root of its tree.
			_id = 0;
			_root = this;
			_objects = new GppObjectList();
			_layouts = new GppLayoutList();
			_factors = new GppObjectFactors();
			_pens = new GppPenList( this );
			_defaultPen = new GppPen( this );
			_defaultTrans = new Matrix();
			_gPen = new Pen( Color.Black );

			// 標準値
			GppPen gpen = new GppPen( this );
			gpen.AddColor( null, Color.Black );
			gpen.AddBrush( null, Color.Black );
			gpen.AddLineStyle( null, 0.1f );
			gpen.AddFont( null, "ＭＳ ゴシック", 10.0f, FontStyle.Regular, GraphicsUnit.Point ); // ＭＳ ゴシック
			gpen.DrawDirection = GppDrawDirection.Horizontal;
			gpen.BasePosition = GppBasePosition.Center;
			gpen.SidePosition = GppSidePosition.Center;
			SetPen( gpen );
		}
		/// <summary>
		/// 複写する
		/// </summary>
		public override GppObject Clone( string Name )
		{
			return null;
		}

		/// <summary>
		/// Read権取得
		/// </summary>
		public void StartReadLock()
		{
			// A timeout of -1 waits without limit, so a writer holding the lock blocks this caller
			// until it is released.
			_lock.AcquireReaderLock(-1);
		}
		/// <summary>
		/// Read権解放
		/// </summary>
		public void EndReadLock()
		{
			_lock.ReleaseReaderLock();
		}

		/// <summary>
		/// Write権取得
		/// </summary>
		public void StartWriteLock()
		{
			_lock.AcquireWriterLock(-1);
		}
		/// <summary>
		/// Write権解放
		/// </summary>
		public void EndWriteLock()
		{
			_lock.ReleaseWriterLock();
		}

		/// <summary>
		/// 処理中断
		/// </summary>
		public void Abort( string message )
		{
			// The message is kept before throwing, so code that catches the exception can still
			// read it through ErrorMessage.
			_errorMessage = message;
			throw new InvalidProgramException( message );
		}

		internal override void Dispose(int ID)
		{
			// Releases the GDI+ Matrix and Pen created in the constructor; defaultTrans,
			// nullTransform and gPen must not be used afterwards.
			_defaultTrans.Dispose();
			_gPen.Dispose();
		}
		
		internal static GppRoot InputXml(GppParts parts, XmlReader xml)
		{
			// The path string prefixes every abort message raised while reading this element.
			parts.path = parts.ToString();
			GppRoot root = parts.Root;

			if (xml.HasAttributes)
			{
				string n="?", v="?";
				try
				{
					// Any attribute name other than "layer" aborts; n and v hold the last
					// attribute read, so the message in the catch names the one that failed.
					while (xml.MoveToNextAttribute())
					{
						n = xml.Name;
						v = xml.Value;
						if (n == "layer")
						{
							// A value outside 0–255, e.g. "300", raises OverflowException and a
							// non-number raises FormatException; both are caught below and
							// reported through Abort.
							root.LayerNo = byte.Parse( v );
						}
						else
						{
							parts.Abort(parts.path + ": 属性定義異常 " + n + "=" + v);
						}
					}
				}
				catch (Exception e) when (e is FormatException || e is OverflowException)
				{
					parts.Abort(parts.path + ": 属性定義異常 " + n + "=" + v);
				}
				// Moves the reader from the attributes back to the element so IsEmptyElement and
				// child reading refer to the element itself.
				xml.MoveToElement();
			}

			if (!xml.IsEmptyElement)
			{
				parts.InputXmlElement(xml);
			}
			return root;
		}

		internal static void OutputXml(GppParts parts, XmlWriter xml)
		{
			GppRoot root = parts.Root;
			if (root != null)
			{
				xml.WriteStartElement("root");
				// Layer 0 is not written, so a root on layer 0 produces no layer attribute.
				if (root.LayerNo != 0)
				{
					xml.WriteAttributeString("layer", root.LayerNo.ToString());
				}
				GppPen.OutputXml(new GppPen(root, root._penID), xml);

				for (int i = 0; i < root.childs.Count; i++)
				{
					// Children for which the indexing returns null are skipped, and child types
					// not listed in the switch are not written.
					GppParts p = parts + i;
					if (p != null)
					{
						switch (p.currentObject.Type)
						{
							case GppObjectType.Figure:      GppObjectFigure.OutputXml(p, xml);      break;
							case GppObjectType.Switch:      GppObjectSwitchFigure.OutputXml(p, xml);   break;
							case GppObjectType.LineFigure:  GppObjectLineFigure.OutputXml(p, xml);  break;
							case GppObjectType.FillFigure:  GppObjectFillFigure.OutputXml(p, xml);  break;
							case GppObjectType.TextFigure:  GppObjectTextFigure.OutputXml(p, xml);  break;
							case GppObjectType.ImageFigure: GppObjectImageFigure.OutputXml(p, xml); break;
						}
					}
				}

				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// The root has nothing above it, and every UseSubordinate override here returns 0.
		/// </summary>
		internal override int UseSubordinateColor(int mode, GppParentObject parent)  // 対象オブジェクト
		{
			return 0;
		}
		internal override int UseSubordinateFont(int mode, GppParentObject Parent) { return 0; }
		internal override int UseSubordinateLineStyle( int mode, GppParentObject Parent ) { return 0; }
		internal override int UseSubordinateBrush(int mode, GppParentObject parent) { return 0; }
		internal override void SetPen(GppPen gpen)
		{
			// Only a change of pen id raises updatePen; passing a pen with the current id leaves
			// the flag as it was.
			if (_penID != gpen.PenID)
			{
				_penID = gpen.PenID;
				updatePen = true;
			}
		}
		internal override GppPen GetObjectPen(GppPen ParentPen)
		{
			// Pen id 0 falls back to _defaultPen; any other id is looked up in the _pens registry.
			if (_penID == 0)
			{
				return _defaultPen;
			}
			else
			{
				return _pens[_penID];
			}
		}
		/// <summary>
		/// The parent transform is ignored; the root returns the same identity matrix that
		/// nullTransform exposes.
		/// </summary>
		internal override Matrix GetObjectTrans(Matrix ParentTrans) { return _defaultTrans; }

		internal override GppBounds GetObjectBounds(GppLayout Layout, GppPen ParentPen) { return null; }
		internal override GraphicsPath GetRegion(GppView view, GppLayout Layout) { return null; }
		internal override void GetDrawItems(GppView view, GppLayout layout, GppLayerDrawer glayer) { }
		internal override void Draw(GppView view, GppLayout Layout) { }

		internal override void NoticeChangeChilds(int mode, int index, GppObject obj) { }
	}
}
