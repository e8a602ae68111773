/*
 *  GppPartsList.cs -  Gpp図形描画可視化システム 部品リストクラス
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gpp
{
    //---------------------------------------------------------------------
    //	Gpp部品リストクラス（当たり判定結果、選択部品一覧）
    //---------------------------------------------------------------------
    public class GppPartsList : IEnumerable<GppParts>{
        /// <summary>
        /// Held in insertion order until Sort is called; Get and _indexOf return the first entry
        /// whose ID matches.
        /// </summary>
        private List<GppParts> _list = new List<GppParts>();

        public int Count{
            get{return _list.Count;}
        }
        public GppParts this[int index]{
            get{return _list[index];}
        }

        public void Add(GppParts Parts){
            _list.Add(Parts);
        }
        //-- 層の上のものから順に並べる（GppParts.CompareTo）
        public void Sort(){
            _list.Sort();
        }
        public void Clear(){
            _list.Clear();
        }
        //-- 同じオブジェクトの部品を取得（無い場合は null）
        public GppParts Get(GppParts Parts){
            // Lookup is by ID rather than by reference, so a different GppParts instance with the
            // same ID returns the stored one; null comes from an index of -1.
            int index = _indexOf(Parts);
            return (index >= 0)? _list[index] : null;
        }
        public void Remove(int index){
            _list.RemoveAt(index);
        }

        /// <summary>
        /// This hands out the List enumerator, so calling Add, Remove, Clear or Sort during a
        /// foreach throws InvalidOperationException.
        /// </summary>
        public IEnumerator<GppParts> GetEnumerator(){
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator(){
            return _list.GetEnumerator();
        }

        private int _indexOf(GppParts Parts){
            // FindIndex scans from the start and yields -1 when no element's ID equals Parts.ID.
            return _list.FindIndex(delegate(GppParts p){ return p.ID == Parts.ID; });
        }
    }
}
