/*
 * Base for objects that hold child objects and carry a pen id, a display flag and a drawing layer.
 * The copy constructor shares the source's children and increments each child's parentLink, so it
 * counts the parents that reference the child. Dispose unregisters the object from the root's
 * object list using its 1-based id and then resets that id to 0.
 */
namespace Gpp
{
	using System;
	using System.Collections.Generic;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;

	public abstract class GppParentObject : GppObject
	{
		GppObjectChilds _childs;
		internal byte layerNo = 0;

		public GppParentObject(GppRoot Root, GppObjectType Type) : base(Root,Type)
		{
			_childs = new GppObjectChilds();
		}

		public GppParentObject(GppRoot Root, GppObjectType Type , string Name) : base(Root, Type , Name)
		{
			_childs = new GppObjectChilds();
		}

		public GppParentObject(GppParentObject Object , string Name) : base( Object, Name)
		{
			_childs = new GppObjectChilds();
			for(int i = 0; i < Object.childs.Count ; i++ ) {
				 _childs.Add(Object.childs[i]);
				_childs[i].parentLink ++;
			}
		}

		public override void Dispose()
		{
			Dispose(_id);

			if(_root != null && _id != 0) {
				// _id is 1-based, and 0 means the object is not registered, so the slot index is
				// _id - 1.
				_root.objects.Remove(_id - 1);
			}
			// Resetting to 0 stops a second Dispose from removing a slot that may already have
			// been reused.
			_id = 0;
		}

		public int PenID
		{
			set
			{
				_penID = value;
			}
			get
			{
				return _penID;
			}
		}

		public bool Display
		{
			set
			{
				_display = value;
			}
			get
			{
				return _display;
			}
		}

		public byte LayerNo
		{
			set
			{
				// Clamps the layer to the drawer's range; for example, 20 becomes 15.
				layerNo = (value < GppLayerDrawer.MaxLayerNo) ? value : (byte)(GppLayerDrawer.MaxLayerNo - 1);
			}
			get
			{
				return layerNo;
			}
		}


		public int Count
		{
			get { return _childs.Count; }
		}

		public GppObject this[int index]
		{
			set { _childs[index] = value; }
			get { return _childs[index]; }
		}

		internal GppObjectChilds childs
		{
			get { return _childs; }
		}

		public void Clear()
		{
			_childs.Clear();
		}

		internal abstract void NoticeChangeChilds(int mode, int index, GppObject obj);
	}
}
