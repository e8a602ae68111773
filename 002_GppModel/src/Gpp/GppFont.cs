/*
 * Keeps drawing fonts in a list addressed by 1-based ids, seeded with a 10.5-point serif default
 * as id 1; building a GppFont against a list reuses a matching entry's id or stores a clone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Gpp {
#region FontList
	
internal class GppFontList : GppAbstractFactorList<GppFont> {
	public GppFont DefaultFont = new GppFont();
	public GppFontList() {
		Add(DefaultFont);
	}

/// getting
	public GppFont Get(int ID) {
		// Ids are 1-based, so id 1 reads _table[0]; zero, negative or past-the-end ids return
		// DefaultFont.
		if (ID >= 1 && ID <= _table.Count) {
			return _table[ID-1];
		}
		return DefaultFont;
	}
	
	public GppFont Get(GppView view, int ID) {
		return Get(ID);
	}
}

#endregion

#region Font

/// Font factory class
internal class GppFont : GppAbstractFactor, ICloneable{
		
	private Font _font;
	/// get font
	public Font Font{
		get{ return _font;}
		}
	
/// create default font
	public GppFont() {
		_type = GppFactorType.Font;
		_id   = 1;
		_font = new Font(System.Drawing.FontFamily.GenericSerif, 10.5f);
	}
	/// create and add
	public GppFont(GppFontList List, Font Font) {
		_type = GppFactorType.Font;
		_font = Font;

		// A null result means no matching entry, so a clone is stored and takes the id Add
		// returns.
		GppFont h = List.Get(this);
		if (h == null) {
			h = this.Clone() as GppFont;
			h._id = List.Add(h);
		}
		_id = h._id;
	}

/// interface IConing
	/// clone
	public object Clone() {
		return this.MemberwiseClone();
	}

/// interface Comparable
	/// ==
	public override int CompareTo(object Factor) {
		GppFont F=Factor as GppFont;
		// Orders by family name, then point size, then style.
		int Result = _font.FontFamily.Name.CompareTo(F._font.FontFamily.Name);
		if (Result != 0) return Result;
		Result = _font.SizeInPoints.CompareTo(F._font.SizeInPoints);
		if (Result != 0) return Result;
		return _font.Style.CompareTo(F._font.Style);
	}

}

#endregion

}
