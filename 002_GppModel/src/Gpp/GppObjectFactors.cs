/*
 * Owns the root's colour, brush, font and line-style tables, and a name table for finding factors
 * by type and name. Names are scoped to nested element definitions: StartElement raises the
 * element number, callers tag names with ElementNo, and EndElement drops the names tagged with the
 * current number before lowering it.
 */
using System;
using System.Collections.Generic;

namespace Gpp
{
    /// <summary>
    /// 名前付き要素の定義(名前表の1項目)
    /// </summary>
    internal class GppFactorsValue
    {
        public GppFactorType Type;
        public string Name;
        public GppAbstractFactor Factor;
        /// <summary>
        /// A value of 0 tags a name defined outside any element, and EndElement does not remove it
        /// while an element is open.
        /// </summary>
        public int ElementNo;      // 定義した動的部品定義要素(element)の番号

        public GppFactorsValue(GppFactorType type, string name, GppAbstractFactor factor, int elementNo)
        {
            Type = type;
            Name = name;
            Factor = factor;
            ElementNo = elementNo;
        }
    }

    /// <summary>
    /// ルートの要素管理(色・ブラシ・フォント・線種のテーブルと名前表)
    /// </summary>
    internal class GppObjectFactors
    {
        private GppColorList _colors = new GppColorList();
        private GppBrushList _brushes = new GppBrushList();
        private GppFontList _fonts = new GppFontList();
        private GppLineStyleList _lineStyles = new GppLineStyleList();
        private List<GppFactorsValue> _names = new List<GppFactorsValue>();
        private int _elementNo = 0;

        public GppColorList Colors { get { return _colors; } }
        public GppBrushList Brushes { get { return _brushes; } }
        public GppFontList Fonts { get { return _fonts; } }
        public GppLineStyleList LineStyles { get { return _lineStyles; } }

        /// <summary>
        /// 現在の動的部品定義要素(element)の番号(0は要素外)
        /// </summary>
        public int ElementNo { get { return _elementNo; } }

        /// <summary>
        /// 名前の登録(同じ型・名前は後から登録したものが有効)
        /// </summary>
        public void AddFactor(GppFactorsValue value)
        {
            _names.Add(value);
        }

        /// <summary>
        /// 名前から要素を取得(無いときnull)
        /// </summary>
        public GppAbstractFactor Get(GppFactorType type, string name)
        {
            // Searching from the newest entry makes the last match win. For example, "c" defined
            // as red outside and as blue inside an element gives blue until EndElement drops the
            // inner one.
            for (int i = _names.Count - 1; i >= 0; i--)
            {
                if (_names[i].Type == type && _names[i].Name == name)
                {
                    return _names[i].Factor;
                }
            }
            return null;
        }

        /// <summary>
        /// 動的部品定義要素の開始
        /// </summary>
        public void StartElement()
        {
            _elementNo++;
        }

        /// <summary>
        /// 動的部品定義要素の終了(要素内で定義した名前を破棄)
        /// </summary>
        public void EndElement()
        {
            // The removal uses the number before it is decremented, so StartElement and EndElement
            // must be called in matching pairs.
            _names.RemoveAll(delegate(GppFactorsValue v) { return v.ElementNo == _elementNo; });
            _elementNo--;
        }
    }
}
