/*
 *  GppParts.cs -  Gpp図形描画可視化システム 図形部品操作クラス
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Gpp
{
    //---------------------------------------------------------------------
    //	Gpp部品操作クラス
    //---------------------------------------------------------------------
    public class GppParts : ICloneable, IComparable{
        //-----------------------------------------------------------------
        // Gppの属性情報
        //-----------------------------------------------------------------
        private GppView _view = null;								// 描画ビューオブジェクト
        /// <summary>
        /// The layout node this handle points at. Nearly every member reads through it, and Remove
        /// sets it to null when it is done, so afterwards only members that test it for null
        /// (LevelCount, ToArray and the operators) give a defined result.
        /// </summary>
        private GppLayout _layout = null;                           // レイアウトオブジェクト


        /// <summary>
        /// Root reaches the root through the current layout's object, so it needs a non-null
        /// _layout.
        /// </summary>
        public GppRoot Root{                                        // Gppルートオブジェクト属性
            get {return _layout.Object.root;}
        }
        public GppView View{                                        // 描画ビューオブジェクト属性
            get {return _view;}
            set {_view = value;}
        }
        /// <summary>
        /// Layout levels count from zero at the top, so a layout at Level 2 reports 3 levels. A
        /// handle with no layout reports 0.
        /// </summary>
        public int LevelCount                                       // Gpp階層数属性
        {
            get{return (_layout != null)? (_layout.Level + 1) : 0;}
        }
        public System.Text.Encoding Encoding{                       // 文字エンコーディング属性
            get{return _encoding;}
            set{_encoding = value;}
        }
        /// <summary>
        /// Forwards a static value from GppLayerDrawer, so it is the same for every handle.
        /// </summary>
        public int MaxLayerNo{                                      // 最大プレーン層No属性
            get{return GppLayerDrawer.MaxLayerNo;}
        }
        /// <summary>
        /// The message is kept on the Root object rather than on this handle.
        /// </summary>
        public string ErrorMessage{                                 // エラーメッセージ属性
            get{return Root.ErrorMessage;}
            set{Root.ErrorMessage = value;}
        }

        //-- カレント編集対象オブジェクト属性 -- 

        public GppObjectType Type{                                  // オブジェクト型属性
            // The current-object properties all read currentLayout.Object. They follow whatever
            // layout the handle points at, and the navigation operators return new handles instead
            // of moving this one.
            get{return currentLayout.Object.Type;}
        }
        public string Name{                                         // オブジェクト名属性
            get{return currentLayout.Object.Name;}
        }
        public int ID{                                              // オブジェクトID属性
            get{return currentLayout.Object.ID;}
        }

        /// <summary>
        /// The value is stored on the object, not on the handle, so any handle whose layout holds
        /// the same object sees it.
        /// </summary>
        public object Attribute{                                    // 外部独自情報属性
            set{currentLayout.Object.Attribute = value;}
            get{return currentLayout.Object.Attribute;}
        }
        public bool Display{                                        // 表示属性
            get{return currentLayout.Object.Display;}
        }
        public bool Transparent{                                    // 背景透過モード属性
            get{return currentLayout.Object.Transparent;}
        }

        public GppPen Pen{                                          // ペン属性
            // A new GppPen is built on each read from Root and the object's own PenID. DrawPen
            // instead resolves the pen through the chain of parents.
            get{return new GppPen(Root, currentLayout.Object.PenID);}
        }
        public int PenID{                                           // ペンID属性
            get{return currentLayout.Object.PenID;}
        }
        
        /// <summary>
        /// The effective pen is resolved recursively. A top-level object combines with the root's
        /// pen table entry at Root.PenID. Any other object first builds a handle on its parent
        /// layout and takes that handle's DrawPen, so a depth-3 object walks up three times before
        /// the root pen is reached. GetObjectPen then merges each level's settings on the way back
        /// down.
        /// </summary>
        public GppPen DrawPen{                                      // 子要素参照用ペン属性
            get{
                GppPen Pen = null;
                if(parentObject == null){
                    Pen = currentObject.GetObjectPen(Root.pens[Root.PenID]);
                }else{
                    GppParts clone = _clone(currentLayout.ParentLayout);
                    Pen = currentObject.GetObjectPen(clone.DrawPen);
                }
                return Pen;
            }
        }
        /// <summary>
        /// Bounds are measured with the parent's effective pen, not this object's own. At the top
        /// level that is DrawPen itself, since there is no parent.
        /// </summary>
        public GppBounds Bounds{                                    // 描画領域属性(ペン幅分含:局所座標系)
            get{
                GppPen Pen = null;
                if(parentObject == null){
                    Pen = DrawPen;
                }else{
                    GppParts clone = _clone(currentLayout.ParentLayout);
                    Pen = clone.DrawPen;
                }
                return currentObject.GetObjectBounds(currentLayout, Pen);
            }
        }

        //-- 階層、プレーンの情報 --

        public bool IsParent{                                        // 子持ちオブジェクトか（親型か）属性	
            // Tests the type of the object, not of the layout.
            get{return (currentLayout.Object is GppParentObject);}
        }
        /// <summary>
        /// Reads only the layer number stored on this parent layout. Unlike GetLayerNo, it does not
        /// climb to an ancestor when the value is 0.
        /// </summary>
        public int LayerNo{                                         // プレーン層No属性(親型オブジェクトでない場合は -1 が戻ります )
            get{
                int No;
                if(!IsParent)
                    No = -1;
                else
                   No = currentLayout.CastParent.LayerNo;
                return No; 
            }
        }
        public int NumberOfChild{                                   // カレントオブジェクト(親型)のオブジェクト数属性
            // Reads _layout directly and tests the layout's IsParent. A simple object reports 0
            // children.
            get{return (_layout.IsParent)? (_layout as GppParentLayout).Count : 0;}
        }

        //======================================================================
        //  内部処理
        //======================================================================
        internal GppLayout currentLayout{               // カレントレイアウトオブジェクト属性
            // Assigning here repositions the handle itself. The navigation operators leave this
            // handle alone and instead set the field on a _clone copy.
            set{_layout = value;}
            get{return _layout;}
        }
        internal GppLayout parentLayout{                // 親レイアウトオブジェクト属性
            get{return currentLayout.ParentLayout;}
        }
        internal GppObject currentObject{               // カレントオブジェクト属性
            get{return currentLayout.Object;}
        }
        internal GppParentObject parentObject{
            // Null at the top of the tree. DrawPen and Bounds use this to decide whether to
            // recurse to the parent.
            get{return (currentLayout.ParentLayout != null)? currentLayout.ParentLayout.Object : null;}
        }

        //-- ソート用基準インデックス属性 --

        private int _entry = 0;
        /// <summary>
        /// Sort key. CompareTo puts it in the low 32 bits of a 64-bit key, with the layer number in
        /// the high bits.
        /// </summary>
        internal int entry{
            set{_entry = value;}
            get{return _entry;}
        }
        private string _path = String.Empty;
        /// <summary>
        /// Holds the handle's ToString form. InputXml sets it, and it prefixes every Abort message
        /// raised while reading XML.
        /// </summary>
        internal string path{
            set{_path = value;}
            get{return _path;}
        }

        //-----------------------------------------------------------------
        // 文字コード情報
        //-----------------------------------------------------------------
        private System.Text.Encoding _encoding = null;

        //=================================================================
        //  コンストラクタ
        //=================================================================

        //--  Gppルートから部品オブジェクトを生成する
        public GppParts(GppRoot Root){
            // The first handle built on a root creates a parentless top layout for it. Later
            // handles reuse Root.layouts[0], the first layout in that list.
            _view = null;
            // Gppのノードが構造木生成前の場合、Rootオブジェクトを構造木に接続する
            if(Root.layouts.Count == 0){
                _layout = new GppParentLayout(null, Root);
            }else{
                _layout = Root.layouts[0];
            }
        }

        //--  Gppオブジェクトから同等の部品オブジェクトを生成する
        public GppParts(GppObject Object){
            // Builds a fresh layout with no parent, so Object becomes the top of a tree of its
            // own. Its children get no layouts here.
            _view = null;
            if(Object.IsParent)
                _layout = new GppParentLayout(null, Object as GppParentObject);
            else
                _layout = new GppSimpleLayout(null, Object as GppSimpleObject);
        }

        //--  部品オブジェクトを複製する
        public GppParts(GppParts Parts){
            // Shares the same layout object rather than copying it. _entry starts at 0 and
            // _encoding at null, since neither is copied.
            _view = Parts._view;
            _layout = Parts._layout;
            _path = Parts._path;
        }
        //--  部品オブジェクトを複製する（描画ビューオブジェクト指定）
        public GppParts(GppParts Parts, GppView View){
            // Same as the copy constructor, except the copy draws through View.
            _view = View;
            _layout = Parts._layout;
            _path = Parts._path;
        }
        //--  部品オブジェクトを複製する（描画ビューオブジェクト指定）
        public GppParts(GppView View){
            // Takes its layout from the handle the view already holds. _path is not copied and
            // stays empty.
            _view = View;
            _layout = View.Parts._layout;
        }
        //=================================================================
        // インターフェース
        //=================================================================

        //-----------------------------------------------------------------
        // 比較処理 
        //-----------------------------------------------------------------
        public int CompareTo(object obj){
            // Builds a 64-bit key for each side: the layer number shifted into the high 32 bits
            // plus entry in the low bits. A parent layout uses its own layer, climbing when it is
            // 0; a simple layout uses its parent's. For example, layer 2 with entry 5 gives
            // 8589934597, and layer 1 with entry 900 gives 4294968196. obj must be a GppParts;
            // anything else makes Parts null, and reading its entry throws.
            GppParts Parts = obj as GppParts;
            long p1 = this.entry;
            long p2 = Parts.entry;
            GppParentLayout parentLayout;
            // 階層
            if(currentLayout.IsParent){
                parentLayout = currentLayout as GppParentLayout;
                p1 = p1 + ((long)GetLayerNo(parentLayout) << 32);
            }else{
                p1 = p1 + ((long)GetLayerNo(currentLayout.ParentLayout) << 32);
            }
            if(Parts.currentLayout.IsParent){
                parentLayout = Parts.currentLayout as GppParentLayout;
                p2 = p2 + ((long)GetLayerNo(parentLayout) << 32);
            }else{
                p2 = p2 + ((long)GetLayerNo(Parts.currentLayout.ParentLayout) << 32);
            }

            // 比較
            if(p1 > p2) return -1;      // 大きい
            else if(p1 < p2) return 1;  // 小さい
            else return 0;              // 同じ
        }

        //-----------------------------------------------------------------
        // 複製
        //-----------------------------------------------------------------
        public object Clone(){
            // MemberwiseClone copies every field, including view, path, entry and encoding. The
            // layout is shared by reference, not duplicated.
            GppParts p = this.MemberwiseClone() as GppParts;
            p.currentLayout = _layout;
            return p;
        }

        //-----------------------------------------------------------------
        // 終了処理
        //-----------------------------------------------------------------
        public void Abort(string message){
            // Every validation failure in this class ends here, with the message handed to the
            // root.
            Root.Abort(message);
        }

        //-----------------------------------------------------------------
        // 子オブジェクトの取得 
        //-----------------------------------------------------------------
        public static GppParts operator +(GppParts Parts, int Index){
            // Yields a new handle on the child at Index. It returns null when the current layout
            // is not a parent or Index is outside 0..Count-1. The original handle is unchanged.
            GppParentLayout parentLayout = Parts._layout as GppParentLayout;
            if(parentLayout != null && Index >= 0 && Index < parentLayout.Count){
                return Parts._clone(parentLayout.Childs[Index]);
            }else return null;
        }
        /// <summary>
        /// Finds the first child whose object ID matches. With 3 children and no match, the loop
        /// leaves Index at 3, and the range test turns that into null.
        /// </summary>
        public static GppParts operator +(GppParts Parts, GppObject Object){
            GppParentLayout parentLayout = Parts._layout as GppParentLayout;
            int Index = 0;
            for(Index = 0; parentLayout != null && Index < parentLayout.Childs.Count; Index++){
                if(parentLayout.Childs[Index].Object.ID == Object.ID){
                    break;
                }
            }
            if(parentLayout != null && Index >= 0 && Index < parentLayout.Count){
               return Parts._clone(parentLayout.Childs[Index]);
            }else return null;
        }
        /// <summary>
        /// The path is a dot-separated list. Each segment picks a child by name through the parent
        /// layout's indexer, and "--" steps up one level. For example, "--.door.knob" goes to the
        /// parent, then its child "door", then that child's "knob". A simple layout met before the
        /// path ends gives null, and so does a step that leaves layout null. A null or empty path
        /// yields a plain copy of this handle.
        /// </summary>
        public static GppParts operator +(GppParts Parts, string PathName){
            if(PathName != null && PathName.Length > 0){
                // パスのパーツ化
                string[] parts = PathName.Split('.');

                // パス解析
                GppLayout layout = Parts._layout;
                for(int p = 0; p < parts.Length && layout != null; p++){
                    if(parts[p] == "--"){
                        layout = layout.ParentLayout;           // 親階層へ移動
                    }else{
                        if(layout is GppParentLayout){          // 子階層へ移動
                            layout = (layout as GppParentLayout)[parts[p]];
                        }else return null;
                    }
                }
                if(layout != null){
                    return Parts._clone(layout);
                }
            }else if(Parts._layout != null){
                return Parts.Clone() as GppParts;
            }
            return null;
        }
        //-----------------------------------------------------------------
        // 親オブジェクトの取得 
        //-----------------------------------------------------------------
        public static GppParts operator -(GppParts Parts, int UpLevel){
            // Climbs UpLevel parents. An UpLevel of 0 or less returns a copy at the same layout.
            // Climbing past the top returns null: a Level 2 layout with UpLevel 3 gives null.
            if(Parts._layout != null){
                GppLayout Layout = Parts._layout;
                for(int i = UpLevel; i > 0; i--){
                    GppParentLayout parentLayout = Layout.ParentLayout;
                    if(parentLayout == null){
                        return null;
                    }
                    Layout = parentLayout;
                }
                return Parts._clone(Layout);

            }else return null;
        }

        /// <summary>
        /// As a C# decrement, p-- assigns the parent handle back to p, or null at the top of the
        /// tree.
        /// </summary>
        public static GppParts operator --(GppParts Parts){
            if(Parts._layout != null && Parts._layout.ParentLayout != null){
                return Parts._clone(Parts._layout.ParentLayout);
            }else return null;
        }

        //-----------------------------------------------------------------
        // 子オブジェクトの取得 
        //-----------------------------------------------------------------
        public GppObject this[string PathName]{                // 下位階層のオブジェクトを取得（オブジェクト名検索）
            get{
                // Index -1 tells _search to skip the positional step, so only the dotted path is
                // followed.
                GppLayout SubLayout = _search(PathName, -1);
                return (SubLayout != null)? SubLayout.Object : null;
            }
        }
        public GppObject this[int Index]{                      // 下位階層のオブジェクトを取得（位置指定） 
            get{
                // A null path keeps the current layout, so this returns the object of the child at
                // Index, or null when Index is out of range or the current layout is not a parent.
                GppLayout SubLayout = _search(null, Index);
                return (SubLayout != null)? SubLayout.Object : null;
           }
        }
        //-----------------------------------------------------------------
        // オブジェクト配列取得
        //-----------------------------------------------------------------
        public GppObject[] ToArray(){
            // The chain is built by inserting at the front, so element 0 is the topmost ancestor
            // and the last element is the current object.
            if(_layout != null){
                List<GppObject> objectArray = new List<GppObject>();
                objectArray.Add(_layout.Object);
                GppParentLayout parentLayout = _layout.ParentLayout;
                while(parentLayout != null){
                    objectArray.Insert(0, parentLayout.Object);
                    parentLayout = parentLayout.ParentLayout;
                }
                return objectArray.ToArray();
            }else {
                return null;
            }
        }

        //-----------------------------------------------------------------
        // 部品同士の深度比較
        // 戻り： -1 比較部品側が深い
        //         0 比較部品は同一
        //         1 比較部品側が浅い
        //        -2  関係なし
        //-----------------------------------------------------------------
        public int CompareLevel(GppParts Parts){
            // Climbs the deeper layout by the difference in levels, then compares LayoutIDs. A
            // match means one layout is an ancestor of the other, or they are the same. If this is
            // at Level 3 and Parts at Level 1, it climbs 2 steps; a match there means Parts is an
            // ancestor, so it returns 1.
            GppLayout Layout;
            int count;
            if(_layout.Level > Parts._layout.Level){ 
                Layout = _layout;
                count = _layout.Level - Parts.currentLayout.Level;
                while(0 < count && Layout != null){
                    Layout = Layout.ParentLayout;
                    --count;
                }
                if(Layout.LayoutID == Parts._layout.LayoutID){
                    return 1;
                }
            }else if(_layout.Level < Parts._layout.Level){ 
                Layout = Parts._layout;
                count = Parts.currentLayout.Level - _layout.Level;
                while(0 < count && Layout != null){
                    Layout = Layout.ParentLayout;
                    --count;
                }
                if(_layout.LayoutID == Layout.LayoutID){
                    return -1;
                }

            }else{
                // Equal levels can only be related by being the same layout.
                if(currentLayout.LayoutID == Parts._layout.LayoutID){
                    return 0;
                }
            }
            return -2;
        }

        //-----------------------------------------------------------------
        // 再表示
        //-----------------------------------------------------------------
        public void ReDisplay(){
            // Without a view there is nothing to refresh, and the call does nothing.
            if(_view != null){
                _view.ReDisplayNotify(_layout);
            }
        }

        //-----------------------------------------------------------------
        // カレントオブジェクト属性の参照
        //-----------------------------------------------------------------
        public GppObject Get(){
            // Returns the object as it stands, without the copy-on-write step that Renew runs
            // first. When its parentLink is 2 or more, the same object sits under several parents,
            // and edits through this reference reach all of them.
            return currentLayout.Object;
        }

        public GppObject GetClone(){
            // A detached copy. The tree is not changed.
            return currentObject.Clone();
        }
        public GppObject GetClone(string Name){
            return currentObject.Clone(Name);
        }

        //-----------------------------------------------------------------
        // カレントオブジェクト属性のメソッド操作
        //-----------------------------------------------------------------
        public GppObject Renew(){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            // 部品再描画通知
            if(_view != null){
                // The view is told only after _updatePathObjects has swapped in any clones, so it
                // sees the objects that will actually be edited.
                _view.UpdateNotify(_layout);
            }
            // This is read after the path update, so for a shared object it is the new private
            // clone. Callers such as InputXmlElement edit this returned object.
            return currentObject;
        }
        //-----------------------------------------------------------------
        // カレントオブジェクト属性の構造操作
        //-----------------------------------------------------------------
        public GppObject Childs(int index){
            if(IsParent){
                // Reads the object's own child list, not the layouts. index is not range-checked
                // here.
                return currentLayout.CastParent.childs[index];
            }else{
                return null;
            }
        }
        /// <summary>
        /// The path update runs first, so adding a child never alters a parent object that other
        /// parents share. The object itself is linked, not copied. Adding one object in two places
        /// raises its parentLink to 2, and a later Renew then gives each place its own clone.
        /// </summary>
        public void Add(GppObject Object){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            // オブジェクトの追加
            GppParentLayout Layout = _layout as GppParentLayout;
            if(Layout != null){
                // オブジェクトを追加する
                Layout.Object.childs.Add(Object);
                // Counts one more parent referring to this object. Remove, Clear and _clearChild
                // decrement it and dispose the object at zero.
                Object.parentLink += 1;
                GppLayout newLayout = null;
                if(Object.IsParent)
                    newLayout = new GppParentLayout(Layout, Object as GppParentObject);
                else
                    newLayout = new GppSimpleLayout(Layout, Object as GppSimpleObject);
                // The layout list and the object's child list both grow at the end, so the same
                // position in each refers to the same child.
                Layout.Add(newLayout);
                // Marks the parent so its bounds are recalculated.
                Layout.Object.updateBounds = true;
                // オブジェクト構造が変化したことを通知する
                Layout.Object.NoticeChangeChilds(1, newLayout.Index, newLayout.Object);
                // 部品追加を通知し再描画する
                if(_view != null){
                    // The view is notified last, once the object tree, the layout tree and the
                    // change notice are all consistent.
                    _view.AddNotify(newLayout);
                }
            }else{
                Abort("Add: カレントオブジェクトが親型オブジェクトではありません。");
            }
        }
        public void Insert(int Index, GppObject Object){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            GppParentLayout Layout = _layout as GppParentLayout;
            if(Layout != null){
                // Index may equal the current count, which appends. With 3 children, 0 to 3 are
                // valid and 4 aborts.
                if(Index >= 0 && Index <= Layout.Childs.Count){
                    // オブジェクトを挿入する
                    Layout.Object.childs.Insert(Index, Object);
                    Object.parentLink += 1;
                    GppLayout newLayout = null;
                    if(Object.IsParent)
                        newLayout = new GppParentLayout(Layout, Object as GppParentObject);
                    else
                        newLayout = new GppSimpleLayout(Layout, Object as GppSimpleObject);
                    // The layout is inserted at the same Index as the object, keeping the two
                    // lists in step.
                    Layout.Insert(Index, newLayout);
                    Layout.Object.updateBounds = true;
                    // オブジェクト構造が変化したことを通知する
                    Layout.Object.NoticeChangeChilds(1, newLayout.Index, newLayout.Object);
                    // 部品追加を通知し再描画する
                    if(_view != null){
                        _view.AddNotify(newLayout);
                    }
                }else{
                    Abort("Insert: インデックス異常(0 <= index <= " + Layout.Childs.Count);
                }
            }else{
                Abort("Insert: カレントオブジェクトが親型オブジェクトではありません。");
            }
        }
        /// <summary>
        /// Detaches the current object from its parent, and leaves this handle with a null layout.
        /// A top-level object has no parent and aborts instead.
        /// </summary>
        public void Remove(){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            // オブジェクトの削除
            GppLayout currentLayout = _layout;
            GppParentLayout parentLayout = currentLayout.ParentLayout;
            if(parentLayout != null){
                // 部品削除を通知し再描画する
                if(_view != null){
                    // The view is told before anything is torn down, while the layout is still
                    // attached.
                    _view.RemoveNotify(_layout);
                }
                // 削除するオブジェクトを更新する
                if(currentLayout.IsParent){
                    // The second argument decides whether descendants are released. An object
                    // linked once passes 0, so descendants drop their links and may be disposed.
                    // An object linked twice passes 1, so its children stay for the other parent
                    // and only their layouts are disposed.
                    _clearChild(currentLayout, currentLayout.Object.parentLink - 1);
                }
                // 構造変化を通知し後始末する
                parentLayout.Object.NoticeChangeChilds(-1, currentLayout.Index, currentLayout.Object);
                parentLayout.Object.updateBounds = true;
                // The object list and the layout list are both trimmed at currentLayout.Index,
                // keeping them aligned.
                parentLayout.Object.childs.Remove(currentLayout.Index);
                // The decrement is guarded at zero. A link count of 1 drops to 0 and the object is
                // disposed; a count of 2 drops to 1 and the object lives on under its other
                // parent.
                if(currentLayout.Object.parentLink > 0)
                    currentLayout.Object.parentLink -= 1;
                if(currentLayout.Object.parentLink <= 0)
                    currentLayout.Object.Dispose();
                parentLayout.Remove(currentLayout.Index);
                currentLayout.Dispose();
                // From here this handle has no layout. Other handles that pointed at the same
                // layout now hold a disposed one.
                _layout = null;
            }else{
                Abort("Remove: カレントオブジェクトの親オブジェクトを取得出来ません。");
            }
        }
        /// <summary>
        /// The path is resolved relative to the current object. A path that resolves to nothing is
        /// ignored, and an empty path resolves to this object itself.
        /// </summary>
        public void Remove(string ObjectPathName){
            GppParts Parts = this + ObjectPathName;
            if(Parts != null){
                Parts.Remove();
            }
        }
        /// <summary>
        /// An out-of-range index is ignored.
        /// </summary>
        public void Remove(int Index){
            GppParts Parts = this + Index;
            if(Parts != null){
                Parts.Remove();
            }
        }
        /// <summary>
        /// Applies the same per-child teardown as Remove to every child, going from last to first.
        /// The two child lists are then emptied in one step instead of one entry at a time.
        /// </summary>
        public void Clear(){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            //オブジェクトクリア
            GppParentLayout parentLayout = _layout as GppParentLayout;
            if(parentLayout != null){
                // 構造変化を通知し後始末する
                parentLayout.Object.updateBounds = true;
                // Walking backwards means each child's Index is still the one it had when the loop
                // started.
                for(int i = parentLayout.Count - 1; i >= 0; --i){
                    GppLayout child = parentLayout.Childs[i];
                    // 部品削除を通知し再描画する
                    if(_view != null){
                        _view.RemoveNotify(child);
                    }
                    // 削除するオブジェクトを更新する
                    if(child.IsParent){
                        _clearChild(child, child.Object.parentLink - 1);
                    }
                    // 構造変化を通知し後始末する
                    parentLayout.Object.NoticeChangeChilds(-1, child.Index, child.Object);
                    if(child.Object.parentLink > 0)
                        child.Object.parentLink -= 1;
                    if(child.Object.parentLink <= 0)
                        child.Object.Dispose();
                    child.Dispose();
                }
                // Both lists are emptied only after every child has been notified and released.
                parentLayout.Clear();
                parentLayout.Object.Clear();
            }else{
                Abort("Clear: カレントオブジェクトの親オブジェクトを取得出来ません。");
            }
        }
        /// <summary>
        /// Moves the current object to Index within its parent's drawing order. Index is passed on
        /// to ChangeObjectOrder without a range check here.
        /// </summary>
        public void Order(int Index){
            // カレントオブジェクトと経路上の関連オブジェクトを更新
            _updatePathObjects();
            //子オブジェクトの描画順序を指定インデックスに移動
            GppParentLayout parentLayout = _layout.ParentLayout;
            if(parentLayout != null){
                currentLayout = _layout;
                // The view is redisplayed only when the position actually changes.
                if(currentLayout.Index != Index){
                    // インデックスを移動する
                    parentLayout.ChangeObjectOrder(currentLayout.Index, Index);
                    // ビューを再描画する
                    if(_view != null){
                        _view.ReDisplayNotify(currentLayout);
                    }
                }
            }else{
                Abort("Order: カレントオブジェクトの親オブジェクトを取得出来ません。");
            }
        }
        public void OrderToTop(){
            GppParentLayout parentLayout = currentLayout.ParentLayout;
            if(parentLayout != null){
                // The highest index. With 5 children this calls Order(4).
                Order(parentLayout.Childs.Count - 1);
            }else{
                Abort("OrderToTop: カレントオブジェクトの親オブジェクトを取得出来ません。");
            }
        }
        public void OrderToBottom(){
            GppParentLayout parentLayout = currentLayout.ParentLayout;
            if(parentLayout != null){
                Order(0);
            }else{
                Abort("OrderToBottom: カレントオブジェクトの親オブジェクトを取得出来ません。");
            }
        }

        //-----------------------------------------------------------------
        // 再描画
        //-----------------------------------------------------------------
        public void ReDraw(){
            if(_view != null){
                _view.ReDraw(_layout);
            }
        }

        //-----------------------------------------------------------------
        // Gppコマンド入力(XMLファイル)
        //-----------------------------------------------------------------
        public bool InputXmlFile(string XmlFilePath){
            // The reader skips whitespace, comments and processing instructions, so
            // InputXmlElement only sees elements, end elements and text. Exceptions are printed to
            // the console and give false. The reader is closed on both paths.
            bool success = false;
            XmlReader xml = null;
            try{
                XmlReaderSettings setting = new XmlReaderSettings();
                setting.IgnoreWhitespace = true;
                setting.IgnoreComments = true;
                setting.IgnoreProcessingInstructions = true;
                xml = XmlReader.Create(XmlFilePath, setting);
                if(xml != null){
                    success = InputXml(xml);
                }
            }catch(Exception ex){
                Console.WriteLine(ex.Message);
            }
            if(xml != null){
                xml.Close();
                xml = null;
            }
            return success;
        }

        //-----------------------------------------------------------------
        // Gppコマンド入力(XMLテキスト)
        //-----------------------------------------------------------------
        public bool InputXml(string XmlText, string EncodingName){
            // The encoding stays on the handle after this call, so later InputXml and
            // OutputXmlFile calls use it too. An unknown name makes GetEncoding throw here,
            // outside the try in the overload it calls.
            if(EncodingName != null){
                _encoding = Encoding.GetEncoding(EncodingName);
            }
            return InputXml(XmlText);
        }
        public bool InputXml(string xmlText){
            bool success = false;
            MemoryStream stream = null;
            XmlReader xml = null;
            try{
                // Null or empty text returns false without creating a reader.
                if(xmlText != null && xmlText.Length > 0){
                    if(_encoding == null){
                        _encoding = Encoding.UTF8;
                    }
                    // The text is encoded into bytes using the stored encoding, defaulting to
                    // UTF-8, and the reader then decodes them from the stream.
                    byte[] xmlBytes = _encoding.GetBytes(xmlText);
                    stream = new MemoryStream(xmlBytes);
                    XmlReaderSettings setting = new XmlReaderSettings();
                    setting.IgnoreWhitespace = true;
                    setting.IgnoreComments = true;
                    setting.IgnoreProcessingInstructions = true;
                    xml = XmlReader.Create(stream, setting);
                    if(xml != null){
                        success = InputXml(xml);
                    }
                }
            }catch(Exception ex){
                Console.WriteLine(ex.Message);
            }
            if(xml != null){
                xml.Close();
                xml = null;
            }
            // The stream is closed after the reader that reads from it.
            if(stream != null){
                stream.Close();
                stream = null;
            }
            return success;
        }

        //-----------------------------------------------------------------
        // Gppコマンド入力
        //-----------------------------------------------------------------
        public bool InputXml(XmlReader xml){
            // Requires a current object. It stores the handle's path for error messages and
            // switches the thread's current culture to invariant while reading. Exceptions from
            // reading are not caught here and reach the caller; the string and file overloads
            // catch them.
            bool success = false;
            GppObject currentObject = this.currentObject;
            if(currentObject != null){
                path = this.ToString();
                // 数値は地域設定によらず "." 区切りで読む
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                try{
                    InputXmlElement(xml);
                }finally{
                    // The finally restores the culture even when reading throws.
                    CultureInfo.CurrentCulture = culture;
                }
                success = true;
            }
            return success;
        }
        //-----------------------------------------------------------------
        // XMLドキュメントへ出力する
        //-----------------------------------------------------------------
        public bool OutputXmlFile(string XmlFilePath, string EncodingName){
            // The same persistent encoding rule as the text overload of InputXml.
            if(EncodingName != null){
                _encoding = Encoding.GetEncoding(EncodingName);
            }
            return OutputXmlFile(XmlFilePath);
        }
        /// <summary>
        /// Defaults to UTF-8 and indents the output. Exceptions are printed and give false, and the
        /// writer is closed on both paths.
        /// </summary>
        public bool OutputXmlFile(string XmlFilePath){
            bool success = false;
            XmlWriter xml = null;
            try{
                if(_encoding == null){
                    _encoding = Encoding.UTF8;
                }
                XmlWriterSettings setting = new XmlWriterSettings();
                setting.Encoding = _encoding;
                setting.Indent = true;
                xml = XmlWriter.Create(XmlFilePath, setting);
                if(xml != null){
                    success = OutputXml(xml);
                }
            }catch(Exception ex){
                Console.WriteLine(ex.Message);
            }
            if(xml != null){
                xml.Close();
                xml = null;
            }
            return success;
        }
        /// <summary>
        /// Writes a standalone document rooted at the current object, or at Root when there is
        /// none. It dispatches on the object type to that type's writer; a type not in the switch
        /// gets only the declaration. Numbers are written under the invariant culture, which is
        /// restored in the finally.
        /// </summary>
        public bool OutputXml(XmlWriter xml){
            bool success = false;
            // 数値は地域設定によらず "." 区切りで書く
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try{
                xml.WriteStartDocument(true);
                GppObject Object = this.currentObject;
                if(Object == null){
                    Object = this.Root;
                }
                switch(Object.Type){
                case GppObjectType.Root:
                    GppRoot.OutputXml(this, xml);
                    break;
                case GppObjectType.Figure:
                    GppObjectFigure.OutputXml(this, xml);
                    break;
                case GppObjectType.Switch:
                    GppObjectSwitchFigure.OutputXml(this, xml);
                    break;
                case GppObjectType.LineFigure:
                    GppObjectLineFigure.OutputXml(this, xml);
                    break;
                case GppObjectType.FillFigure:
                    GppObjectFillFigure.OutputXml(this, xml);
                    break;
                case GppObjectType.TextFigure:
                    GppObjectTextFigure.OutputXml(this, xml);
                    break;
                case GppObjectType.ImageFigure:
                    GppObjectImageFigure.OutputXml(this, xml);
                    break;
                }
                xml.WriteEndDocument();
                success = true;
            }catch(Exception ex){
                Console.WriteLine(ex.Message);
            }finally{
                CultureInfo.CurrentCulture = culture;
            }
            return success;
        }
        //-----------------------------------------------------------------
        // 文字列に変換する
        //-----------------------------------------------------------------
        public string ToString(){
            // Delegates to the layout. InputXml stores this as path, and the error messages in
            // this file use it.
            return _layout.ToString();
        }

        //=================================================================
        //  内部メソッド
        //=================================================================


        //-----------------------------------------------------------------
        //  オブジェクト構造ツリーの生成
        //-----------------------------------------------------------------
        internal GppParts(GppView View, GppLayout Layout){
            // Binds a view and a layout directly. _path stays empty.
            _view = View;
            _layout = Layout;
        }

        //-----------------------------------------------------------------
        //  指定オブジェクトのプレーンNoを取得
        //  （指定オブジェクトのプレーンNoが無い場合は、
        //    上位のプレーンNoを取得する）
        //-----------------------------------------------------------------
        internal int GetLayerNo(GppParentLayout ParentLayout){
            // Climbs until a layer number other than 0 is found, treating 0 as unset. A layout
            // with 0 under a parent with 3 yields 3. If no ancestor sets one, the walk reaches
            // null and yields 0.
            if(ParentLayout == null){
                return 0;
            }else if(ParentLayout.LayerNo != 0){
                return ParentLayout.LayerNo;
            }
            return GetLayerNo(ParentLayout.ParentLayout);
        }

        //-----------------------------------------------------------------
        //  XML要素の入出力
        //-----------------------------------------------------------------
        internal void InputXmlElement(XmlReader xml){
            // Reads the sibling nodes of the current level until the end tag that closes it. Known
            // element names create new objects: the type readers get a null target. Any other name
            // is treated as a path to an existing object, which is unshared by Renew and then
            // updated. Text content aborts.
            GppObject currentObject = this.currentObject;
            if(currentObject != null){
                while(xml.Read()){
                    // ------- Element -------
                    if(xml.NodeType == XmlNodeType.Element){
                        //  Gpp部品操作要求
                        if((xml.Name) == "parts"){
                            // The nested call consumes everything up to the matching end tag, and
                            // this loop then carries on with the next sibling.
                            InputXmlElement(xml);

                        //  ペンオブジェクト入力
                        }else if(xml.Name == "pen"){
                            // The current object's PenID is passed to the pen reader, and the pen
                            // it returns is set on the object.
                            GppPen pen = GppPen.InputXml(this, xml, currentObject.PenID);
                            currentObject.SetPen(pen);

                        //  Gppルート要素入力
                        }else if(xml.Name == "root"){
                            GppRoot.InputXml(this, xml);

                        //  図形要素入力
                        }else if(xml.Name == "figure"){
                            // A 0 attribute index and a null target mean the figure reader starts
                            // from the first attribute and creates a new object.
                            GppObjectFigure.InputXml(this, xml, 0, null);

                        //  スイッチ図形要素入力
                        }else if(xml.Name == "switch"){
                            GppObjectSwitchFigure.InputXml(this, xml, null);

                        //  線図形要素入力
                        }else if(xml.Name == "line-figure"){
                            GppObjectLineFigure.InputXml(this, xml, null);

                        //  塗り図形要素入力
                        }else if(xml.Name == "fill-figure"){
                            GppObjectFillFigure.InputXml(this, xml, null);

                        //  文字図形要素入力
                        }else if(xml.Name == "text"){
                            GppObjectTextFigure.InputXml(this, xml, null);

                        //  画像図形要素入力
                        }else if(xml.Name == "image"){
                            GppObjectImageFigure.InputXml(this, xml, null);

                        //  動的部品定義要素入力
                        }else if(xml.Name == "element"){
                            // The factors bookkeeping is bracketed around the nested read, so
                            // EndElement runs after the whole element has been consumed.
                            Root.factors.StartElement();
                            InputXmlElement(xml);
                            Root.factors.EndElement();

                        //  子オブジェクトの部品名指定要素入力
                        }else{
                            // The element name is a path. <door> means this + "door", and
                            // "root.door" starts again from the root.
                            GppParts Parts = GetPathParts(xml.Name);// 操作対象部品取得
                            if(Parts != null){
                                // The parent handle is taken before Renew. This still works,
                                // because _updatePathObjects replaces the Object inside layouts
                                // and leaves the layouts themselves in place. The type readers get
                                // the parent handle plus the target object.
                                GppParts SubParts = Parts - 1;      // 親オブジェクトに移動して
                                GppObject SubObject = Parts.Renew();// 子オブジェクトの内容更新する
                                switch(SubObject.Type){
                                case GppObjectType.Figure:
                                    GppObjectFigure.InputXml(SubParts, xml, 0, SubObject as GppObjectFigure);
                                    break;
                                case GppObjectType.Switch:
                                    GppObjectSwitchFigure.InputXml(SubParts, xml, SubObject as GppObjectSwitchFigure);
                                    break;
                                case GppObjectType.LineFigure:
                                    GppObjectLineFigure.InputXml(SubParts, xml, SubObject as GppObjectLineFigure);
                                    break;
                                case GppObjectType.FillFigure:
                                    GppObjectFillFigure.InputXml(SubParts, xml, SubObject as GppObjectFillFigure);
                                    break;
                                case GppObjectType.TextFigure:
                                    GppObjectTextFigure.InputXml(SubParts, xml, SubObject as GppObjectTextFigure);
                                    break;
                                case GppObjectType.ImageFigure:
                                    GppObjectImageFigure.InputXml(SubParts, xml, SubObject as GppObjectImageFigure);
                                    break;
                                }
                            }else{
                                // Unresolved names abort, with the handle's path to locate them.
                                Abort(path + ": 要素定義異常(" + xml.Name + ")");
                            }
                        }
                    // ------- EndElement ------
                    }else if(xml.NodeType == XmlNodeType.EndElement){
                        // The end tag of the enclosing element ends this level.
                        break;

                    // -------- Text ---------
                    }else if(xml.NodeType == XmlNodeType.Text){
                        // Element text is not allowed at any level.
                        Abort(path + ": 要素定義異常");
                    }
                }
            }
        }

        //-----------------------------------------------------------------
        //  フィルタ部品制御パラメータ定義要素入力
        //-----------------------------------------------------------------
        internal void InputXmlObjectOperation(XmlReader xml, int attrIndex, string ope, string path){
            // Runs one structural operation (ope) on the object found at path, taking its "name"
            // and "to" options from the following attributes. The attributes left over and the
            // element content then configure the resulting object through its type reader.
            // attrIndex tracks the reader's attribute position throughout.
            string name = null;                                 // 名称指定
            // Default target position: clone and insert append at Count, while the other
            // operations point at the last child, Count - 1. With 4 children, that gives 4 and 3.
            int index = (ope == "clone" || ope == "insert")? // 指定インデックス
                                           NumberOfChild : NumberOfChild - 1;
            GppParts Parts = GetPathParts(path);                // 操作対象部品取得

            // 不正パス指定
            if(Parts == null){
                Abort(this.path + ": 操作対象オブジェクト取得不可 " + ope + " = " + path);
            }

            // Attributes are consumed while they are "name" or "to". The first other attribute
            // breaks the loop with the reader left on it, and attrIndex counts the ones consumed.
            for(; xml.MoveToNextAttribute(); ++attrIndex){      // 制御属性異常チック
                string attrName = xml.Name;
                string value = xml.Value;
                if(attrName == "name"){
                    if(ope == "clone"){
                        name = value;
                    }else{
                        Abort(this.path + ": " + ope + " 名称指定は不要です " + attrName + "=" + value);
                    }
                }else if(attrName == "to"){
                    // "to" is only meaningful for clone, insert and order, and only when the
                    // current object is a parent.
                    if(!(ope == "clone" || ope == "insert" || ope == "order")){
                        Abort(this.path + ": " + ope + " 指定出来ません " + attrName + "=" + value);
                    }else if(!IsParent){
                        Abort(this.path + ": " + ope + " 指定出来ません " + attrName + "=" + value);
                    }
                    try{
                        // "top" repeats the default. For order with no children, -1 is clamped to
                        // 0.
                        if(value == "top"){
                            index = (ope == "clone" || ope == "insert")?
                                     NumberOfChild : NumberOfChild - 1;
                            if(index < 0){
                                index = 0;
                            }
                        }else if(value == "bottom"){
                            index = 0;
                        }else{
                            // Any other value must be an integer position. A FormatException is
                            // turned into an Abort.
                            index = int.Parse(value);
                        }
                    }catch(FormatException){
                        Abort(this.path + ": " + ope + " インデックス値異常 " + attrName + "=" + value);
                    }
                }else{
                    break;
                }
            }

            // オブジェクト操作
            if(ope == "clear"){             // 全オブジェクトの削除
                try{
                    // Parts is set to null because no single object remains to configure, so any
                    // content that follows is rejected below.
                    Parts.Clear();
                    Parts = null;
                }catch{
                    Abort(this.path + ": " + ope + " 子オブジェクトの全削除に失敗しました");
                }
            }else{
                if(ope == "clone"){        // クローンオブジェクトの追加 
                    try{
                        // A clone keeps the source's name unless "name" was given. Parts is then
                        // rebound to the inserted copy, so the remaining attributes configure the
                        // copy, not the source.
                        if(name == null){
                            name = Parts.currentObject.Name;
                        }
                        Insert(index, Parts.currentObject.Clone(name));
                        Parts = this + index;
                    }catch{
                        Abort(this.path + ": " + ope + " クローンオブジェクト(" + Parts.ToString() + ")の追加に失敗しました");
                    }
                }else if(ope == "add"){         // オブジェクトの末尾への追加
                    try{
                        // The object itself is linked, not copied, so its parentLink rises and it
                        // becomes shared. Parts is rebound to the new last child.
                        Add(Parts.currentObject);
                        Parts = this + (NumberOfChild - 1);
                    }catch{
                        Abort(this.path + ": " + ope + " オブジェクト(" + Parts.ToString() + ")の追加に失敗しました");
                    }
                }else if(ope == "insert"){      // オブジェクトの指定位置への挿入
                    try{
                        // Like add, this links the same object rather than a copy.
                        Insert(index, Parts.currentObject);
                        Parts = this + index;
                    }catch{
                        Abort(this.path + ": " + ope + "オブジェクト(" + Parts.ToString() + ")の挿入(index=" + index + ")に失敗しました");
                    }
                }else if(ope == "remove"){      // オブジェクトの削除
                    try{
                        // Parts becomes null because the target is gone, so the element must have
                        // no further content.
                        Parts.Remove();
                        Parts = null;
                    }catch{
                        Abort(this.path + ": " + ope + "オブジェクト(" + Parts.ToString() + ")の削除に失敗しました");
                    }
                }else if(ope == "get"){         // ソートインデックス再設定
                }else if(ope == "order"){       // プレーン順位設定
                    try{
                        // After reordering, Parts is rebound to whichever child of this handle now
                        // sits at index.
                        Parts.Order(index);
                        Parts = this + index;
                    }catch{
                        Abort(this.path + ": " + ope + "オブジェクト(" + Parts.ToString() + ")の順位設定(" + index + ")に失敗しました");
                    }
                }else if(ope == "redraw"){      // 描画指示
                    try{
                        Parts.ReDraw();
                    }catch{
                        Abort(this.path + ": " + ope + "オブジェクト(" + Parts.ToString() + ")の再描画に失敗しました");
                    }
                }else{
                    Abort(this.path + ": " + ope + "オブジェクト(" + Parts.ToString() + ")の操作に失敗しました");
                }
            }


            // オブジェクトのパラメータ設定
            if(Parts != null){
                // Steps the reader back to the attribute before attrIndex. A type reader that
                // advances with MoveToNextAttribute then lands first on the attribute that stopped
                // the loop above.
                if(attrIndex >= 1 && attrIndex < xml.AttributeCount){   // 属性インデックスを戻す
                   xml.MoveToAttribute(attrIndex - 1);
                }
                // Same pattern as InputXmlElement: the parent handle plus the target object. Here
                // Get is used, so no unsharing happens first.
                GppParts SubParts = Parts - 1;
                GppObject SubObject = Parts.Get();
                switch(Parts.Type){
                case GppObjectType.Figure:
                    GppObjectFigure.InputXml(SubParts, xml, attrIndex, SubObject as GppObjectFigure);
                    break;
                case GppObjectType.Switch:
                    GppObjectSwitchFigure.InputXml(SubParts, xml, SubObject as GppObjectSwitchFigure);
                    break;
                case GppObjectType.LineFigure:
                    GppObjectLineFigure.InputXml(SubParts, xml, SubObject as GppObjectLineFigure);
                    break;
                case GppObjectType.FillFigure:
                    GppObjectFillFigure.InputXml(SubParts, xml, SubObject as GppObjectFillFigure);
                    break;
                case GppObjectType.TextFigure:
                    GppObjectTextFigure.InputXml(SubParts, xml, SubObject as GppObjectTextFigure);
                    break;
                case GppObjectType.ImageFigure:
                    GppObjectImageFigure.InputXml(SubParts, xml, SubObject as GppObjectImageFigure);
                    break;
                }
            }else{
                // With no object left to configure, the element must be empty. Any child element
                // or text aborts, and reading stops at the end tag.
                while(xml.Read()){                              // 余分な要素属性はエラー
                    if(xml.NodeType == XmlNodeType.Element){
                        Abort(this.path + ": " + ope + " パラメータ異常 <" + xml.Name);
                    }else if(xml.NodeType == XmlNodeType.EndElement){
                        break;
                    }else{
                        Abort(this.path + ": " + ope + " パラメータ異常 " + xml.Value);
                    }
                }
            }
        }

        //-----------------------------------------------------------------
        //  指定パスの部品を取得する(パスの起点を Root.に置換可能である)
        //-----------------------------------------------------------------
        internal GppParts GetPathParts(string path){
            GppParts Parts = null;
            // "." returns this very handle, not a copy.
            if(path == "."){
                return this;
            }else if(path.Length >= 5 && path.Substring(0, 5) == "root."){
                // The "root." prefix restarts from a new handle on the root. That handle has no
                // view, so objects reached this way send no view notifications. For example,
                // "root.a.b" becomes new GppParts(Root) + "a.b". A null path throws on Length.
                Parts = new GppParts(this.Root) + path.Substring(5);
            }else{
                Parts = this + path;
            }
            return Parts;
        }

        //=================================================================
        //  プライベートメソッド
        //=================================================================

        //-----------------------------------------------------------------
        //  部品の複製を生成する(指定レイアウトを適用する)
        //-----------------------------------------------------------------
        private GppParts _clone(GppLayout Layout){
            // A shallow copy that shares the view, path, entry and encoding; only the layout
            // differs. Every navigation operator builds its result this way.
            GppParts pc = this.MemberwiseClone() as GppParts;
            pc._layout = Layout;
            return pc;
        }

        //-----------------------------------------------------------------
        //  該当レイアウトを得る
        //  戻りが null の場合は該当無し
        //-----------------------------------------------------------------
        private GppLayout _search(string ObjectPathName, int Index){
            // Follows the same dotted-path grammar as operator +, then optionally steps into the
            // child at Index; -1 skips that step. For example, _search("a", 2) gives the third
            // child of "a", and _search(null, 0) gives the first child of the current layout. It
            // returns a layout, not a handle.
            GppLayout layout = this._layout;
            if(layout != null){
                // オブジェクトパス要素分のレイアウト配列を抽出する
                if(ObjectPathName != null && ObjectPathName.Length > 0){
                    string[] parts = ObjectPathName.Split('.');
                    for(int p = 0; p < parts.Length && layout != null; p++){
                        if(parts[p] == "--"){
                            layout = layout.ParentLayout;           // 親オブジェクトの配列を得る
                        }else{
                            // 親が対象オブジェクトの場合、下位の子レイアウト配列を得る
                            if(layout is GppParentLayout){          // 親オブジェクトのレイアウト
                                layout = (layout as GppParentLayout)[parts[p]];
                            }else{
                                return null;
                            }
                        }
                    }
                }
                // 子オブジェクトのレイアウト配列を得る
                if(layout != null && Index != -1){
                    GppParentLayout parentLayout = null;
                    if(layout != null){
                        parentLayout = layout as GppParentLayout;
                        if(parentLayout == null){                   // 親オブジェクトのレイアウト
                            return null;
                        }
                        // Cleared so that an out-of-range Index yields null rather than the parent
                        // layout.
                        layout = null;
                    }
                    if(Index >= 0 && Index < parentLayout.Childs.Count){
                        // 子オブジェクトのレイアウト配列部品を得る
                        layout = parentLayout.Childs[Index];
                    }
                }
            }
            return layout;
        }

        //-----------------------------------------------------------------
        //  経路上の関連オブジェクトを更新する
        //-----------------------------------------------------------------
        private void _updatePathObjects(){
            // Copy-on-write along the path from the top down to the current layout. Each object
            // linked from 2 or more parents gives up one link and is replaced in this layout by
            // its own clone. An object with parentLink 2 thus drops to 1 for the other parent,
            // while this path gets a private copy. Ancestors are handled before descendants
            // because the list is built top-first.
            List<GppLayout> parentPath = new List<GppLayout>();
            GppLayout layout = _layout;
            while(layout != null){
                parentPath.Insert(0, layout);
                layout = layout.ParentLayout;
            }
            foreach(GppLayout ly in parentPath){
                layout = ly;
                if(layout.Object.parentLink >= 2){
                    layout.Object.parentLink -= 1;
                    GppObject clone = layout.Object.Clone();
                    layout.Object = clone;
                    clone.parentLink += 1;
                    if(_view != null){
                        // Lets the view rebind the layout to its new object.
                        _view.CloneNotify(layout);
                    }
                }
            }
            parentPath.Clear();
        }

        //-----------------------------------------------------------------
        // 下位の子要素を再帰的に辿って後始末する
        //-----------------------------------------------------------------
        private void _clearChild(GppLayout Child, int ParentLink){
            // Tears down the descendants of Child. ParentLink above 0 means the object being
            // removed is still linked elsewhere, so descendant objects are kept and only their
            // layouts are disposed. At 0 or below, descendant links are released: objects with
            // parentLink 1 or less are disposed and the rest are decremented. A sub-group linked
            // once recurses with 0 and is released fully; one linked twice recurses with 1 and
            // keeps its children.
            GppParentLayout parentLayout = Child as GppParentLayout;
            if(parentLayout != null){
                // Goes from last to first, as Clear does.
                for(int i = parentLayout.Count - 1; i >= 0; --i){
                    GppLayout layout = parentLayout.Childs[i];
                    parentLayout.Object.NoticeChangeChilds(-1, layout.Index, layout.Object); // 構造変化を通知
                    if(layout.IsParent){
                        // When the caller keeps its objects, the child's own link count is passed
                        // down unchanged; otherwise it is passed one lower, reflecting the link
                        // being dropped.
                        int parentLink = layout.Object.parentLink;
                        if(!(ParentLink > 0)){
                            parentLink = layout.Object.parentLink - 1;
                        }
                        _clearChild(layout, parentLink); // 再帰処理する
                    }
                    if(!(ParentLink > 0)){
                        if(layout.Object.parentLink <= 1){
                            layout.Object.Dispose();
                        }else{
                            layout.Object.parentLink -= 1;
                        }
                    }
                    layout.Dispose();
                }
                // The object's own child list is emptied only when Child's object is itself going
                // away and links are being released. Otherwise another parent still needs those
                // children. The layout list is always cleared.
                if(Child.Object.parentLink - 1 <= 0 && ParentLink <= 0){
                    parentLayout.Object.Clear();
                }
                parentLayout.Clear();
            }
        }
    }
}
