/*
 * Base class for every object registered in a GppRoot. Each constructor except the root's own adds
 * the new object to the root's object list and takes the returned value plus one as its ID, so an
 * ID of 0 means the object has no root. The cached outline in _bounds is dropped whenever display,
 * transparency or a pending transform or bounds update changes. ResetUpdate clears the update
 * flags without touching that cache. Pen, transform and bounds work is left to subclasses through
 * the abstract members, which receive the parent's pen, matrix or layout to build on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gpp
{
  public abstract class GppObject:IComparable,IDisposable
    {

        #region private変数

        /// <summary>
        /// Owning root; it holds the object list that assigns and later releases this object's ID.
        /// </summary>
        protected GppRoot _root;

        /// <summary>
        /// One more than the value returned by the root's object list when this object was added; 0
        /// when there is no root or after disposal.
        /// </summary>
        protected int _id;

        protected GppObjectType _type;

        /// <summary>
        /// Never null: the constructors turn a null name into an empty string.
        /// </summary>
        protected string _name;

        /// <summary>
        /// オブジェクトのアタッチ情報など
        /// </summary>
        protected object _attribute = null;

        /// <summary>
        /// ペン識別子
        /// </summary>
        protected int _penID = 0;

        /// <summary>
        /// 親情報
        /// </summary>
        protected int _parentLink = 0;

        /// <summary>
        /// 表示ステータス
        /// </summary>
        protected bool _display = true;

        /// <summary>
        ///透過ステータス
        /// </summary>
        protected bool _transparent = false;

        /// <summary>
        /// ペン更新ステータス
        /// </summary>
        protected bool _updatePen = true;

        /// <summary>
        /// 変形標準更新ステータス
        /// </summary>
        protected bool _updateTrans = true;

        /// <summary>
        /// 外形線更新ステータス
        /// </summary>
        protected bool _updateBounds = true;

        /// <summary>
        /// 外形線
        /// </summary>
        protected GppBounds _bounds = null;

        #endregion


        #region 純粋仮想関数

        public abstract void Dispose();
        public abstract  GppObject Clone(string Name);
        /// <summary>
        /// Called by GppSimpleObject.Dispose with the object's own ID, before the ID is removed
        /// from the root's list.
        /// </summary>
        internal abstract void Dispose(int ID);

        internal abstract int UseSubordinateColor(int mode, GppParentObject Parent);
        internal abstract int UseSubordinateFont(int mode, GppParentObject Parent);
        internal abstract int UseSubordinateLineStyle(int mode, GppParentObject Parent);
        internal abstract int UseSubordinateBrush(int mode, GppParentObject Parent);
        /// <summary>
        /// The Pen setter forwards here, so how _penID changes is up to the subclass.
        /// </summary>
        internal abstract void SetPen(GppPen gpen);

        internal abstract GppPen GetObjectPen(GppPen ParentPen);
        internal abstract Matrix GetObjectTrans(Matrix ParentTrans);
        internal abstract GppBounds GetObjectBounds(GppLayout Layout, GppPen ParentPen);
        internal abstract GraphicsPath GetRegion(GppView view, GppLayout Layout);
        internal abstract void GetDrawItems(GppView view, GppLayout layout, GppLayerDrawer glayer);
        internal abstract void Draw(GppView view, GppLayout Layout);
        #endregion


        #region パブリックメソッド

        public GppObjectType Type
        {
            get
            {
                return _type;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public object Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
               _attribute = value;
            }
        }

        public int ID
        {
            get
            {
                return _id;
            }
        }

        public bool Display
        {
            get
            {
                return _display;
            }
            set
            {
                _display = value;
                // Changing visibility discards the cached outline.
                _bounds = null;
            }
        }

        public bool Transparent
        {
            get
            {
                return _transparent;
            }
            set
            {
                _transparent = value;
                // Transparency also affects the cached outline, so it is dropped here too.
                _bounds = null;
            }
        }

        public GppPen Pen
        {
            get
            {
                // A new GppPen is built from the root and the stored pen ID on every read; the
                // object itself keeps only the ID.
                return new GppPen(_root, _penID);
            }
            set
            {
                SetPen(value);
            }
        }

        public int PenID
        {
            get
            {
                return _penID;
            }
        }

        public int ParentLink
        {
            get
            {
                return _parentLink;
            }
        }

        public bool IsParent
        {
            get
            {
                // True for any GppParentObject subclass, decided by a type test rather than by
                // _type.
                return this is GppParentObject;
            }
        }

        #endregion


        #region 内部用フィールド
        internal GppRoot root
        {
            get
            {
                return _root;
            }
            set
            {
                _root = value;
            }
        }

        internal GppBounds bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                 _bounds = value;
            }
        }

        internal bool updatePen
        {
            get
            {
                return _updatePen;
            }

            set
            {
                _updatePen = value;
            }
        }

        internal bool updateTrans
        {
            get
            {
                return _updateTrans;
            }
            set
            {
                _updateTrans = value;
                
                // Only raising the flag clears the cached bounds; lowering it keeps whatever cache
                // exists.
                if(value == true)
                {
                    _bounds = null;
                }
            }
        }

        internal bool updateBounds
        {
            get
            {
                return _updateBounds;
            }
            set
            {
                _updateBounds = value;

                if (value == true)
                {
                    _bounds = null;
                }
            }
        }
 
        internal int parentLink
        {
            get
            {
                return _parentLink;
            }
            set
            {
                _parentLink = value;
            }
        }

        #endregion


        #region コンストラクタ

        protected GppObject(GppRoot Root, GppObjectType Type)
        {
            // Only a Root-typed object may be built without a root, and it then gets ID 0.
            if (Root == null && Type != GppObjectType.Root)
                throw new InvalidProgramException(String.Format("GppObject: ルートオブジェクトの指定が有りません。"));

            _root = Root;

            // For example, if Add returns 4 the ID becomes 5; GppSimpleObject.Dispose later
            // removes entry ID - 1, which is 4.
            _id = _root == null ? 0 : Root.objects.Add(this) + 1;
            _type = Type;
            _name = string.Empty;
          
        }

        protected GppObject(GppRoot Root, GppObjectType Type, string Name)
        {
            if (Root == null && Type != GppObjectType.Root)
                throw new InvalidProgramException(String.Format("GppObject: ルートオブジェクトの指定が有りません。"));

            _root = Root;

            _id = _root == null ? 0 : Root.objects.Add(this) + 1;
            _type = Type ;
            _name = Name != null ? Name : string.Empty; 
        }

        protected GppObject(GppObject Object, string Name)
        {
            // The copy shares the source's root but registers itself, so it gets a new ID instead
            // of the source's. _parentLink is not copied and stays 0.
            _root = Object._root;
            _id = _root == null ? 0 : root.objects.Add(this) + 1;
            _type = Object.Type;
            _name = Name != null ? Name : string.Empty;
            // The attribute reference is shared with the source, not duplicated.
            _attribute = Object._attribute;
            _penID = Object._penID;
            _display = Object._display;
            _transparent = Object._transparent;

            // The pending-update flags are carried over, so the copy still recomputes whatever the
            // source had not yet recomputed.
            _updatePen = Object._updatePen;
            _updateTrans = Object._updateTrans;
            _updateBounds = Object._updateBounds;

            // The bounds are cloned so the copy and the source never share one cached outline
            // object.
            _bounds = Object._bounds != null ? Object._bounds.Clone() as GppBounds : null;
        }

        #endregion

        #region IComparableにより実装

        public int CompareTo(object obj)
        {
            GppObject Object = obj as GppObject;
            // Ordering is by ID alone, so objects sort by the numbers their root handed out.
            return this._id.CompareTo(Object._id);

        }

        #endregion


        #region IClonableメソッド

        public GppObject Clone()
        {
            // Keeps the current name; subclasses decide the copy's behaviour through
            // Clone(string).
            return Clone(_name);
        }

        #endregion

        #region 内部メソッド



        internal void ResetUpdate(GppLayout Layout)
        {
            // The fields are set directly instead of through the properties, so ending an update
            // pass keeps the cached _bounds.
            this._updatePen = false;
            this._updateTrans = false;
            this._updateBounds = false;
        }

        #endregion


    } //GppObject

}  //Gpp
