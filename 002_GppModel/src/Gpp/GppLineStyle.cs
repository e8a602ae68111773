/*
 * Describes a line's width and dash style, and registers each distinct combination once in a
 * shared list so that equal styles get the same id. Each constructor that takes a list fills the
 * fields and asks the list for an equal entry, compared through CompareTo. If there is none, it
 * adds a clone and adopts the id that the list returns. The list stores a default solid style
 * first and maps an out-of-range id back to that default.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Gpp
{
	class GppLineStyle : GppAbstractFactor, ICloneable
	{
		private DashStyle _dashStyle;
		private float _lineWidth;
		/// <summary>
		/// Dash and gap lengths are held as multiples of the line width. The array is null for
		/// solid lines.
		/// </summary>
		private float[] _dashPattern;
		private float _longLineLength;
		private float _shortLineLength;

		public DashStyle DashStyle { get { return _dashStyle; } }
		public float LineWidth { get { return _lineWidth; } set { _lineWidth = value; } }
		public float[] DashPattern { get { return _dashPattern; } set { _dashPattern = value; } }
		public float LongLineLength { get { return _longLineLength; } }
		public float ShortLineLength { get { return _shortLineLength; } }

		public GppLineStyle()
		{
			_type = GppFactorType.LineStyle;

			// The default style takes id 1, the first slot in the list.
			_id = 1;
			_dashStyle = DashStyle.Solid;
			_lineWidth = 0;
			_dashPattern = null;
			_longLineLength = 0;
			_shortLineLength = 0;
		}

		public GppLineStyle(GppLineStyleList List, float LineWidth)
		{
			_type = GppFactorType.LineStyle;

			_lineWidth = LineWidth;

			_dashStyle = DashStyle.Solid; 
			_dashPattern = null;
			_longLineLength = 0;
			_shortLineLength = 0;

			// List.Get matches by CompareTo, so the list stores a clone and not this instance.
			// This object keeps only the id.
			GppLineStyle LineStyle = List.Get(this);
			if (LineStyle == null)
			{
				LineStyle = this.Clone() as GppLineStyle;
                LineStyle._id = List.Add(LineStyle);
			}
			_id = LineStyle._id;
		}

		public GppLineStyle(GppLineStyleList List, float LineWidth, DashStyle DashStyle, float LongLineLength, float ShortLineLength)
		{
			_type = GppFactorType.LineStyle;

			_lineWidth = LineWidth;

			// _dashStyle must be set before GetDashPattern runs, because that method switches on
			// the field and not on a parameter.
			_dashStyle = DashStyle;
			_dashPattern = GetDashPattern(LineWidth, LongLineLength, ShortLineLength);
			_longLineLength = LongLineLength;
            _shortLineLength = ShortLineLength;

			GppLineStyle LineStyle = List.Get(this);
			if (LineStyle == null)
			{
				LineStyle = this.Clone() as GppLineStyle;
				LineStyle._id = List.Add(LineStyle);
			}
			_id = LineStyle._id;
		}

		/// <summary>
		/// Converts absolute lengths to multiples of the width, because Pen dash patterns scale
		/// with the pen width. Example: width 2, long 6 and short 2 give Dash {3, 1} and Dot {1,
		/// 3}. Solid, and any style not listed, returns null.
		/// </summary>
		public float[] GetDashPattern(float LineWidth, float LongLineLength, float ShortLineLength)
		{
			float longline = LongLineLength / LineWidth;
			float shortline = ShortLineLength / LineWidth;
			float[] DashPattern = null;

			switch (_dashStyle)
			{
				case DashStyle.Solid:
					break;
				case DashStyle.Dash:
					DashPattern = new float[2];
					DashPattern[0] = longline;
					DashPattern[1] = shortline;
					break;
				case DashStyle.Dot:
					DashPattern = new float[2];
					DashPattern[0] = shortline;
					DashPattern[1] = longline;
					break;
				case DashStyle.DashDot:
					DashPattern = new float[4];
					DashPattern[0] = longline;
					DashPattern[1] = shortline;
					DashPattern[2] = shortline;
					DashPattern[3] = shortline;
					break; 
				case DashStyle.DashDotDot:
					DashPattern = new float[6];
					DashPattern[0] = longline;
					DashPattern[1] = shortline;
					DashPattern[2] = shortline;
					DashPattern[3] = shortline;
					DashPattern[4] = shortline;
					DashPattern[5] = shortline;
					break; 
			}
			return DashPattern;
		}

		public object Clone()
		{
			GppLineStyle LineStyle = this.MemberwiseClone() as GppLineStyle;
			// The pattern array is copied so that the clone stored in the list does not share it
			// with the caller's instance.
			if (LineStyle.DashPattern != null)
			{
				LineStyle.DashPattern = (LineStyle.DashPattern.Clone() as float[]);
			}
			return LineStyle;
		}

		/// <summary>
		/// Orders by dash style, then by width. The long and short lengths count only for non-solid
		/// styles, so two solid styles of equal width compare equal whatever lengths they hold.
		/// </summary>
		public override int CompareTo(object Factor)
		{
			GppLineStyle other = (Factor as GppLineStyle);

			int cmp = _dashStyle.CompareTo(other._dashStyle);
			if (cmp != 0) return cmp;

			cmp = _lineWidth.CompareTo(other._lineWidth);
			if (cmp != 0) return cmp;

			if (DashStyle != DashStyle.Solid)
			{
				cmp = _longLineLength.CompareTo(other._longLineLength);
				if (cmp != 0) return cmp;

				cmp = _shortLineLength.CompareTo(other._shortLineLength);
				if (cmp != 0) return cmp;
			}

			return 0;
		}
	}
}

namespace Gpp
{
	class GppLineStyleList : GppAbstractFactorList<GppLineStyle>
	{
		public GppLineStyle DefaultLineStyle = new GppLineStyle();

		public GppLineStyleList()
		{
			Add(DefaultLineStyle);
		}

		/// <summary>
		/// IDs are 1-based, so ID n reads _table[n - 1]. An id of 0, a negative id or one past the
		/// count returns DefaultLineStyle.
		/// </summary>
		public GppLineStyle Get(int ID)
		{
			if (ID >= 1 && ID <= _table.Count)
			{
				return _table[ID - 1];
			}
			return DefaultLineStyle;
		}
	}
}
