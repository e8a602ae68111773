/*
 * Models a drawing pen that holds integer IDs into the root's shared color, brush, font and
 * line-style tables, along with fill, frame, shadow and placement settings. Every setter and
 * Add/Set method stores a new ID and clears _penID. The PenID getter then asks the root's pen
 * table for a matching pen and registers a clone when there is none. An ID of 0 means unset: the
 * GetGpp* readers use the root default pen's ID instead, and Get(GppParts)/Get(GppLayout) first
 * fill unset values from parent layouts. The static InputXml family reads a <pen> element's
 * attributes and child elements into a pen, and OutputXml writes the set values back as attributes
 * in the same syntax.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Gpp {
  /// <summary>
  /// The pen carries only IDs, numbers and enums plus a root reference. CompareTo compares it field
  /// by field, and _copyFrom or Clone copy it. In this class it is added to _root.pens only by the
  /// PenID getter, which the GppPen(GppRoot, GppPen) constructor also calls.
  /// </summary>
  public class GppPen : GppAbstractFactor, ICloneable {
    /// <summary>
    /// _root gives access to both the factor tables (factors.Colors, Brushes, Fonts, LineStyles and
    /// the named entries) and the pen table. Almost every member dereferences it, so each
    /// constructor sets it or throws.
    /// </summary>
    private GppRoot _root;
    /// <summary>
    /// _penID caches the registered ID of this pen's current settings. 0 means not resolved yet or
    /// stale, and every mutator writes 0 here so that the next PenID read resolves it again.
    /// </summary>
    private int     _penID       = 0;
    /// <summary>
    /// These four IDs are 0 when this pen leaves the value unset. GetGppColor, GetGppFont,
    /// GetGppLineStyle and GetGppBrush then use _root.defaultPen's ID, and the
    /// Get(GppParts)/Get(GppLayout) merges look in parent layouts first.
    /// </summary>
    private int     _colorID     = 0;
    private int     _fontID      = 0;
    private int     _lineStyleID = 0;
    private int     _brushID     = 0;
    /// <summary>
    /// Returns the pen-table ID for the current settings, resolving it lazily; a pen whose settings
    /// changed gets a possibly different ID on its next read.
    /// </summary>
    public int PenID {
      get {
        // A non-zero _penID is trusted as is. Constructors that copy a stored pen preload it, so
        // reading PenID on an unchanged copy returns the original ID without a table lookup.
        if (_penID == 0) {
          GppPen Pen = _root.pens.Get(this);
          if (Pen == null) {
            // A clone is registered rather than this instance, so later edits to this pen (which
            // reset _penID) cannot change the stored entry.
            Pen = Clone() as GppPen;
            Pen._id = _root.pens.Add(Pen);
          }
          // _id is set to the registered ID whether an existing match was found or the clone was
          // just added, and _penID caches that same value.
          _id = Pen._id;
          _penID = _id;
        }
        return _penID;
      }
    }
    /// <summary>
    /// ColorID is the raw stored ID and stays 0 when unset, whereas the Color property resolves the
    /// default pen's color.
    /// </summary>
    public int ColorID {
      get { return _colorID; }
    }
    /// <summary>
    /// The getter goes through GetGppColor, so an unset pen reports the default pen's color. The
    /// setter maps Color.Empty back to "unset" (ID 0).
    /// </summary>
    public Color Color {
      get { return this.GetGppColor().Color; }
      set { SetColor(value); }
    }
    public int BrushID {
      get { return _brushID; }
    }
    /// <summary>
    /// The brush comes from this pen's brush ID or, when that is 0, from the default pen's brush
    /// ID.
    /// </summary>
    public Brush Brush {
      get { return this.GetGppBrush().Brush; }
    }
    /// <summary>
    /// The setter creates a solid brush entry through SetBrush(Color); Color.Empty clears the brush
    /// ID to 0.
    /// </summary>
    public Color BrushColor {
      get { return this.GetGppBrush().Color; }
      set { SetBrush(value); }
    }
    public int FontID {
      get { return _fontID; }
    }
    /// <summary>
    /// Setting null clears the font ID to 0, so the default pen's font applies again.
    /// </summary>
    public Font Font {
      get { return this.GetGppFont().Font; }
      set { SetFont(value); }
    }
    public int LineStyleID {
      get { return _lineStyleID; }
    }
    /// <summary>
    /// The setter keeps the current effective dash style and long/short lengths, even ones
    /// inherited from the default pen, and builds a new line style with only the width changed.
    /// Example: default style Dash, width 1, lengths 6 and 2; setting LineWidth = 3 gives this pen
    /// its own style Dash, 3, 6, 2.
    /// </summary>
    public float LineWidth {
      get { return this.GetGppLineStyle().LineWidth; }
      set { SetLineStyle(value, DashStyle, LongLineLength, ShortLineLength); }
    }
    public DashStyle DashStyle {
     get { return this.GetGppLineStyle().DashStyle; }
    }
    /// <summary>
    /// The dash pattern is read from the effective line style, which may be the default pen's style
    /// when lineStyleID is 0.
    /// </summary>
    public float[] DashPattern {
      get { return this.GetGppLineStyle().DashPattern; }
    }
    public float LongLineLength {
      get { return this.GetGppLineStyle().LongLineLength; }
    }
    public float ShortLineLength {
      get { return this.GetGppLineStyle().ShortLineLength; }
    }
    /// <summary>
    /// The value non means not specified: OutputXml writes no attribute for it, and the XML reader
    /// maps an empty attribute value back to non.
    /// </summary>
    private GppDrawDirection _drawDirection = GppDrawDirection.non;
    private GppBasePosition  _basePosition  = GppBasePosition.non;
    private GppSidePosition  _sidePosition  = GppSidePosition.non;
    private int    _fillBrushID     = 0;      // 内部塗りつぶしブラシのbrushID（0以下はブラシ無し）
    private int    _shadowColorID   = 0;      // 影色のcolorID（0は影無し）
    private float  _shadowOffsetX   = 0;      // 影コントロール文字列のX方向オフセット
    private float  _shadowOffsetY   = 0;      // 影コントロール文字列のY方向オフセット
    private int    _frameColorID    = 0;      // 枠線色のcolorID（0は枠線表示無し）
    private float  _frameWidth      = 0;      // 枠線幅
    /// <summary>
    /// Unlike the other IDs, this one has three states: positive is a brush, 0 is unspecified, and
    /// -1 (set by the SetFillBrush overloads) is an explicit "no fill" that OutputXml writes as an
    /// empty fill-color.
    /// </summary>
    public int FillBrushID {
      get { return _fillBrushID; }
    }
    /// <summary>
    /// Returns null when the fill ID is 0 or negative; the default pen is never consulted for fill.
    /// </summary>
    public Brush FillBrush {
      get {
        GppBrush Brush = this.GetGppFillBrush();
        if (Brush != null) {
          return Brush.Brush;
        }
        return null;
      }
    }
    /// <summary>
    /// The getter yields Color.Empty when there is no fill brush. The setter stores -1 for
    /// Color.Empty rather than 0, which marks the fill as explicitly turned off.
    /// </summary>
    public Color FillColor {
      get {
        GppBrush Brush = this.GetGppFillBrush();
        if (Brush != null) {
          return Brush.Color;
        }
        return Color.Empty;
      }
      set { SetFillBrush(value); }
    }
    public int FrameColorID {
      get { return _frameColorID; }
    }
    /// <summary>
    /// The frame color has no default-pen fallback; ID 0 means no frame and reads as Color.Empty.
    /// </summary>
    public Color FrameColor {
      get {
        GppColor Color = this.GetGppFrameColor();
        if (Color != null) {
          return Color.Color;
        }
        return System.Drawing.Color.Empty;
      }
      set { SetFrameColor(value); }
    }
    /// <summary>
    /// Width changes reset _penID because frame width is one of the fields CompareTo distinguishes
    /// pens by.
    /// </summary>
    public float FrameWidth {
      get { return _frameWidth; }
      set { this._frameWidth = value; this._penID = 0; }
    }
    /// <summary>
    /// Like the frame, the shadow has no default fallback, and an ID of 0 means no shadow is drawn.
    /// </summary>
    public int ShadowColorID {
      get { return _shadowColorID; }
    }
    public Color ShadowColor {
      get {
        GppColor Color = this.GetGppShadowColor();
        if (Color != null) {
          return Color.Color;
        }
        return System.Drawing.Color.Empty;
      }
      set { SetShadowColor(value); }
    }
    /// <summary>
    /// The offsets are stored even when there is no shadow color, but OutputXml writes them only
    /// when a shadow color is set.
    /// </summary>
    public float ShadowOffsetX {
      get { return _shadowOffsetX; }
      set { this._shadowOffsetX = value; this._penID = 0; }
    }
    public float ShadowOffsetY {
      get { return _shadowOffsetY; }
      set { this._shadowOffsetY = value; this._penID = 0; }
    }
    /// <summary>
    /// The direction also decides which enum names BasePosition and SidePosition are read and
    /// written with in XML, so it has to be set before them.
    /// </summary>
    public GppDrawDirection DrawDirection {
      get { return _drawDirection; }
      set { this._drawDirection = value; this._penID = 0; }
    }
    public GppBasePosition BasePosition {
      get { return _basePosition; }
      set { this._basePosition = value; this._penID = 0; }
    }
    public GppSidePosition SidePosition {
      get { return _sidePosition; }
      set { this._sidePosition = value; this._penID = 0; }
    }

    // 外でいじる機会はほとんどない筈
    internal GppRoot root {
      get { return _root; }
      set { _root = value; }
    }
    /// <summary>
    /// These internal setters write raw IDs, without any factor lookup, and still clear _penID. The
    /// Get(GppParts)/Get(GppLayout) merges use them to copy a parent's ID onto a cloned pen.
    /// </summary>
    internal int colorID {
      get { return _colorID; }
      set { _colorID = value; _penID = 0; }
    }
    internal int brushID {
      get { return _brushID; }
      set { _brushID = value; _penID = 0; }
    }
    internal int fontID {
      get { return _fontID; }
      set { _fontID = value; _penID = 0; }
    }
    internal int lineStyleID {
      get { return _lineStyleID; }
      set { _lineStyleID = value; _penID = 0; }
    }
    internal int fillBrushID {
      get { return _fillBrushID; }
      set { _fillBrushID = value; _penID = 0; }
    }
    internal int frameColorID {
      get { return _frameColorID; }
      set { _frameColorID = value; _penID = 0; }
    }
    internal int shadowColorID {
      get { return _shadowColorID; }
      set { _shadowColorID = value; _penID = 0; }
    }

    // コンストラクタ
    public GppPen(GppRoot Root) {                   // pen()
      if (Root != null) {
        _type = GppFactorType.Pen;
        _root = Root;
      } else {
        throw new InvalidProgramException("GppPen: ルートオブジェクト指定無し(null)");
      }
    }
    /// <summary>
    /// Starts from the pen of Parts.currentObject and preloads _penID with that pen's ID, so PenID
    /// needs no lookup until a setter changes something. When the ID is not found in the table, the
    /// result is an empty pen of this root.
    /// </summary>
    public GppPen(GppParts Parts) {                 // pen(handle)
      if (Parts != null) {
        int Id = Parts.currentObject.PenID;
        GppPen Pen = Parts.Root.pens.Get(Id);
        if (Pen != null) {
          this._copyFrom(Pen);
          _root = Parts.Root;
          // Pensには入れないでおく（項目個々を書き換えるので）
          _penID = Id;
        } else {
          _type = GppFactorType.Pen;
          _root = Parts.Root;
        }
      } else {
        throw new InvalidProgramException("GppPen: 部品ハンドル指定無し(null)");
      }
    }
    /// <summary>
    /// Resolves path relative to a fresh GppParts of Root with the += operator and copies the pen
    /// of the object it reaches. A null path leaves an empty pen.
    /// </summary>
    public GppPen(GppRoot Root, string path) {      // pen(path)
      if (Root != null) {
        _type = GppFactorType.Pen;
        _root = Root;
        GppParts Parts = new GppParts(Root);
        if (path != null) {
          Parts += path;
          // The += operator result is checked for null before its currentObject is used.
          if (Parts != null) {
            int Id = Parts.currentObject.PenID;
            GppPen Pen = Root.pens.Get(Id);
            this._copyFrom(Pen);
            _penID = Id;
          }
        }
      } else {
        throw new InvalidProgramException("GppPen: ルートオブジェクト指定無し(null)");
      }
    }
    /// <summary>
    /// Copies another pen's settings into this root and makes sure a matching pen is registered
    /// there. An existing match supplies its ID; otherwise reading PenID registers a clone of this
    /// copy.
    /// </summary>
    public GppPen(GppRoot Root, GppPen Pen) {        // pen(pen)
      if (Root != null) {
        _root = Root;
        this._copyFrom(Pen);
        GppPen TargetPen = Root.pens.Get(this);
        if (TargetPen == null) {
          // _penID is still 0 right after _copyFrom, so this PenID read always performs the
          // lookup-or-add.
          _id = PenID;    // 写しを登録する
        } else {
          _id = TargetPen._id;
        }
        _penID = _id;
      } else {
        throw new InvalidProgramException("GppPen: ルートオブジェクト指定無し(null)");
      }
    }
    /// <summary>
    /// MemberwiseClone is shallow, but every field except _root is a value type. The copy shares
    /// the root and keeps _id and _penID until its own setters clear them.
    /// </summary>
    public object Clone() {
      return this.MemberwiseClone();
    }
    /// <summary>
    /// Orders pens by colorID, fontID, lineStyleID, brushID, then fill brush, shadow color and
    /// offsets, frame color and width, and finally the three placement enums; the first field that
    /// differs decides. Example: colorID 3 against 5 gives -2; with equal colors, fontID 2 against
    /// 1 gives 1; all equal gives 0.
    /// </summary>
    public override int CompareTo(object Factor) {
      GppPen Pen1 = this;
      GppPen Pen2 = Factor as GppPen;
      if (Pen1._colorID != Pen2._colorID)
        return Pen1._colorID - Pen2._colorID;
      if (Pen1._fontID != Pen2._fontID)
        return Pen1._fontID - Pen2._fontID;
      if (Pen1._lineStyleID != Pen2._lineStyleID)
        return Pen1._lineStyleID - Pen2._lineStyleID;
      if (Pen1._brushID != Pen2._brushID)
        return Pen1._brushID - Pen2._brushID;
      if (Pen1._fillBrushID != Pen2._fillBrushID)
        return Pen1._fillBrushID.CompareTo(Pen2._fillBrushID);
      if (Pen1._shadowColorID != Pen2._shadowColorID)
        return Pen1._shadowColorID.CompareTo(Pen2._shadowColorID);
      if (Pen1._shadowOffsetX != Pen2._shadowOffsetX)
        return Pen1._shadowOffsetX.CompareTo(Pen2._shadowOffsetX);
      if (Pen1._shadowOffsetY != Pen2._shadowOffsetY)
        return Pen1._shadowOffsetY.CompareTo(Pen2._shadowOffsetY);
      if (Pen1._frameColorID != Pen2._frameColorID)
        return Pen1._frameColorID.CompareTo(Pen2._frameColorID);
      if (Pen1._frameWidth != Pen2._frameWidth)
        return Pen1._frameWidth.CompareTo(Pen2._frameWidth);
      if (Pen1._drawDirection != Pen2._drawDirection)
        return Pen1._drawDirection.CompareTo(Pen2._drawDirection);
      if (Pen1._basePosition != Pen2._basePosition)
        return Pen1._basePosition.CompareTo(Pen2._basePosition);
      if (Pen1._sidePosition != Pen2._sidePosition)
        return Pen1._sidePosition.CompareTo(Pen2._sidePosition);
      return 0;
    }
    /// <summary>
    /// Builds a color entry, makes it this pen's color, and, when Name is non-empty, also registers
    /// it as a named color that later SetColor(Name) calls or "color" attributes can look up.
    /// </summary>
    public void AddColor(string Name, Color Color) {
      if (Name == null) {
        Name = String.Empty;
      }
      // The new GppColor is built over the root's color table and supplies the ID stored below.
      GppColor targetColor = new GppColor(_root.factors.Colors, Color);
      this._colorID = targetColor.ID;
      if (Name != String.Empty) {
        // The named entry records the factor type, the name, the color object and the factor
        // table's current ElementNo.
        GppFactorsValue colorName = new GppFactorsValue(GppFactorType.Color, Name, targetColor, _root.factors.ElementNo);
        _root.factors.AddFactor(colorName);
      }
      this._penID = 0;
    }
    /// <summary>
    /// Color.FromArgb throws ArgumentException when any component is outside 0 to 255.
    /// </summary>
    public void AddColor(string Name, int Alpha, int R, int G, int B) {
      AddColor(Name, Color.FromArgb(Alpha, R, G, B));
    }
    public void AddColor(string Name, int R, int G, int B) {
      AddColor(Name, Color.FromArgb(R, G, B));
    }
    /// <summary>
    /// The color comes from Color.FromName, so ColorName is a System.Drawing color name.
    /// </summary>
    public void AddColor(string Name, string ColorName) {
      AddColor(Name, Color.FromName(ColorName));
    }
    /// <summary>
    /// Looks up a named color. A name that is not found, or not a color, leaves colorID unchanged
    /// but still clears _penID. Null or empty resets the color to unset (0).
    /// </summary>
    public void SetColor(string Name) {
      if (Name != null && Name != String.Empty) {
        GppColor targetColor = _root.factors.Get(GppFactorType.Color, Name) as GppColor;
        if (targetColor != null) {
          this._colorID = targetColor.ID;
        }
      } else {
        this._colorID = 0;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Color.Empty resets to unset (0); any other value creates a color entry and uses its ID.
    /// </summary>
    public void SetColor(Color color) {
      if (color.IsEmpty) {
        this._colorID = 0;
      } else {
        GppColor targetColor = new GppColor(_root.factors.Colors, color);
        this._colorID = targetColor.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Same pattern as AddColor(Name, Color), for a solid brush.
    /// </summary>
    public void AddBrush(string Name, Color Color) {
      if (Name == null) {
        Name = String.Empty;
      }
      GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Color);
      this._brushID = targetBrush.ID;
      if (Name != String.Empty) {
        GppFactorsValue brushName = new GppFactorsValue(GppFactorType.Brush, Name, targetBrush, _root.factors.ElementNo);
        _root.factors.AddFactor(brushName);
      }
      this._penID = 0;
    }
    /// <summary>
    /// Colors takes one of these shapes. One Color gives a solid brush. Two Colors give a two-color
    /// gradient at Angle. Three Colors give positions 0, 0.5 and 1. Four or more give a start
    /// color, then (Color, float position) pairs, then an end color. Example: (red, blue, 0.3f,
    /// green, 0.7f, white) gives four stops at 0, 0.3, 0.7 and 1.
    /// </summary>
    public void AddBrush(string Name, float Angle, params object[] Colors) {
      if (Name == null) {
        Name = String.Empty;
      }
      // Unlike SetBrush, an empty color list here throws instead of clearing the brush.
      if (Colors.Length == 0) {
        throw new InvalidProgramException("AddBrush: ブラシの色指定が不足しています。");
      } else if (Colors.Length == 1) {
        // The check compares exact runtime types, so only boxed System.Drawing.Color values pass.
        if (Colors[0].GetType() == typeof(Color)) {
          Color color = (Color)Colors[0];
          this.AddBrush(Name, color);
        } else {
          throw new InvalidProgramException("AddBrush: 単色ブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 2) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color)) {
          Color[] BrushColors = new Color[2];
          BrushColors[0] = (Color)Colors[0];
          BrushColors[1] = (Color)Colors[1];
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors);
          this._brushID = targetBrush.ID;
          if (Name != String.Empty) {
            GppFactorsValue brushName = new GppFactorsValue(GppFactorType.Brush, Name, targetBrush, _root.factors.ElementNo);
            _root.factors.AddFactor(brushName);
          }
        } else {
          throw new InvalidProgramException("AddBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 3) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color) && Colors[2].GetType() == typeof(Color)) {
          Color[] BrushColors  = new Color[3];
          float[] BrushPositon = new float[3];
          BrushColors[0]  = (Color)Colors[0];
          BrushColors[1]  = (Color)Colors[1];
          BrushColors[2]  = (Color)Colors[2];
          // With three colors the middle one is placed at 0.5, halfway along the gradient.
          BrushPositon[0] = 0.0f;
          BrushPositon[1] = 0.5f;
          BrushPositon[2] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          _brushID = targetBrush.ID;
          if (Name != String.Empty) {
            GppFactorsValue brushName = new GppFactorsValue(GppFactorType.Brush, Name, targetBrush, _root.factors.ElementNo);
            _root.factors.AddFactor(brushName);
          }
        } else {
          throw new InvalidProgramException("AddBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length >= 4) {
        // midLength counts the (color, position) pairs between the start and end colors. Example:
        // 6 arguments give (6 - 2) / 2 = 2 pairs, so both arrays have 4 slots.
        int midLength = ((Colors.Length - 2) / 2);
        Color[] BrushColors  = new Color[midLength + 2];
        float[] BrushPositon = new float[midLength + 2];
        if (Colors[0].GetType() == typeof(Color)) {
          BrushColors[0]  = (Color)Colors[0];
          BrushPositon[0] = 0.0f;
        } else {
          throw new InvalidProgramException("AddBrush: グラデーションブラシの開始色指定が有りません。");
        }
        for (int i = 0; i < midLength; i++) {
          // Positions must be boxed float; a double such as 0.3 fails this type check and throws,
          // so callers pass 0.3f.
          if (Colors[i * 2 + 1].GetType() == typeof(Color) && Colors[i * 2 + 2].GetType() == typeof(float)) {
            BrushColors[i + 1]  = (Color)Colors[i * 2 + 1];
            BrushPositon[i + 1] = (float)Colors[i * 2 + 2];
          } else {
            throw new InvalidProgramException("AddBrush: グラデーションブラシの中間色指定が異常です。");
          }
        }
        // The last argument is always the end color, placed at position 1.0 in the slot after the
        // pairs.
        int finishIndex = Colors.Length - 1;
        if (Colors[finishIndex].GetType() == typeof(Color)) {
          int finishPos = midLength + 1;
          BrushColors[finishPos]  = (Color)Colors[finishIndex];
          BrushPositon[finishPos] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          this._brushID = targetBrush.ID;
          if (Name != String.Empty) {
            GppFactorsValue brushName = new GppFactorsValue(GppFactorType.Brush, Name, targetBrush, _root.factors.ElementNo);
            _root.factors.AddFactor(brushName);
          }
        } else {
          throw new InvalidProgramException("AddBrush: グラデーションブラシの終了色指定が有りません。");
        }
      }
      // This reset runs only when no branch has thrown.
      this._penID = 0;
    }
    /// <summary>
    /// Named brush lookup with the same rules as SetColor(string): an unknown name leaves the ID
    /// unchanged, and null or empty clears it to 0.
    /// </summary>
    public void SetBrush(string Name) {
      if (Name != null && Name != String.Empty) {
        GppBrush targetBrush = _root.factors.Get(GppFactorType.Brush, Name) as GppBrush;
        if (targetBrush != null) {
          this._brushID = targetBrush.ID;
        }
      } else {
        this._brushID = 0;
      }
      this._penID = 0;
    }
    public void SetBrush(Color color) {
      if (color.IsEmpty) {
        this._brushID = 0;
      } else {
        GppBrush targetBrush = new GppBrush(_root.factors.Brushes, color);
        this._brushID = targetBrush.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Takes the same argument layout as AddBrush(Name, Angle, ...) but registers no name, and an
    /// empty list clears the brush to unset instead of throwing.
    /// </summary>
    public void SetBrush(float Angle, params object[] Colors) {
      if (Colors.Length == 0) {
        _brushID = 0;
      } else if (Colors.Length == 1) {
        if (Colors[0].GetType() == typeof(Color)) {
          Color color = (Color)Colors[0];
          this.SetBrush(color);
        } else {
          throw new InvalidProgramException("SetBrush: 単色ブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 2) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color)) {
          Color[] BrushColors = new Color[2];
          BrushColors[0] = (Color)Colors[0];
          BrushColors[1] = (Color)Colors[1];
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors);
          this._brushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 3) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color) && Colors[2].GetType() == typeof(Color)) {
          Color[] BrushColors  = new Color[3];
          float[] BrushPositon = new float[3];
          BrushColors[0]  = (Color)Colors[0];
          BrushColors[1]  = (Color)Colors[1];
          BrushColors[2]  = (Color)Colors[2];
          BrushPositon[0] = 0.0f;
          BrushPositon[1] = 0.5f;
          BrushPositon[2] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          _brushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length >= 4) {
        int midLength = ((Colors.Length - 2) / 2);
        Color[] BrushColors  = new Color[midLength + 2];
        float[] BrushPositon = new float[midLength + 2];
        if (Colors[0].GetType() == typeof(Color)) {
          BrushColors[0]  = (Color)Colors[0];
          BrushPositon[0] = 0.0f;
        } else {
          throw new InvalidProgramException("SetBrush: グラデーションブラシの開始色指定が有りません。");
        }
        for (int i = 0; i < midLength; i++) {
          if (Colors[i * 2 + 1].GetType() == typeof(Color) && Colors[i * 2 + 2].GetType() == typeof(float)) {
            BrushColors[i + 1]  = (Color)Colors[i * 2 + 1];
            BrushPositon[i + 1] = (float)Colors[i * 2 + 2];
          } else {
            throw new InvalidProgramException("SetBrush: グラデーションブラシの中間色指定が異常です。");
          }
        }
        int finishIndex = Colors.Length - 1;
        if (Colors[finishIndex].GetType() == typeof(Color)) {
          int finishPos = midLength + 1;
          BrushColors[finishPos]  = (Color)Colors[finishIndex];
          BrushPositon[finishPos] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          this._brushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetBrush: グラデーションブラシの終了色指定が有りません。");
        }
      }
      this._penID = 0;
    }
    /// <summary>
    /// A null Font is ignored entirely: the font ID, the name table and _penID all stay as they
    /// were.
    /// </summary>
    public void AddFont(string Name, Font Font) {
      if (Font != null) {
        if (Name == null) {
          Name = String.Empty;
        }
        GppFont targetFont = new GppFont(_root.factors.Fonts, Font);
        this._fontID = targetFont.ID;
        if (Name != String.Empty) {
          GppFactorsValue fontName = new GppFactorsValue(GppFactorType.Font, Name, targetFont, _root.factors.ElementNo);
          _root.factors.AddFactor(fontName);
        }
        this._penID = 0;
      }
    }
    /// <summary>
    /// The System.Drawing.Font constructor can throw for invalid sizes or units before anything is
    /// stored.
    /// </summary>
    public void AddFont(string Name, string Family, float Points, FontStyle Style, GraphicsUnit gUnit) {
      AddFont(Name, new Font(Family, Points, Style, gUnit));
    }
    /// <summary>
    /// Named font lookup; an unknown name leaves fontID unchanged, and null or empty clears it to
    /// 0.
    /// </summary>
    public void SetFont(string Name) {
      if (Name != null && Name != String.Empty) {
        GppFont targetFont = _root.factors.Get(GppFactorType.Font, Name) as GppFont;
        if (targetFont != null) {
          this._fontID = targetFont.ID;
        }
      } else {
        this._fontID = 0;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Used by the font-value XML attribute, which gives family, size, style and unit separately.
    /// </summary>
    public void SetFont(string Family, float Points, FontStyle Style, GraphicsUnit gUnit) {
      GppFont targetFont = new GppFont(_root.factors.Fonts, new Font(Family, Points, Style, gUnit));
      this._fontID = targetFont.ID;
      this._penID = 0;
    }
    /// <summary>
    /// Null clears the font to unset, unlike AddFont, which ignores null.
    /// </summary>
    public void SetFont(Font font) {
      if (font == null) {
        this._fontID = 0;
      } else {
        GppFont targetFont = new GppFont(_root.factors.Fonts, font);
        this._fontID = targetFont.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Builds a width-only line style entry, makes it this pen's style and, when Name is non-empty,
    /// registers it for lookup by name.
    /// </summary>
    public void AddLineStyle(string Name, float LineWidth) {
      if (Name == null) {
        Name = String.Empty;
      }
      GppLineStyle targetLineStyle = new GppLineStyle(_root.factors.LineStyles, LineWidth);
      this._lineStyleID = targetLineStyle.ID;
      if (Name != String.Empty) {
        GppFactorsValue lineStyleName = new GppFactorsValue(GppFactorType.LineStyle, Name, targetLineStyle, _root.factors.ElementNo);
        _root.factors.AddFactor(lineStyleName);
      }
      this._penID = 0;
    }
    /// <summary>
    /// This overload also stores a dash style and the long and short dash lengths, which OutputXml
    /// writes for every non-Solid style.
    /// </summary>
    public void AddLineStyle(string Name, float LineWidth, DashStyle DashStyle, float LongLineLength, float ShortLineLength) {
      if (Name == null) {
        Name = String.Empty;
      }
      GppLineStyle targetLineStyle = new GppLineStyle(_root.factors.LineStyles, LineWidth, DashStyle, LongLineLength, ShortLineLength);
      this._lineStyleID = targetLineStyle.ID;
      if (Name != String.Empty) {
        GppFactorsValue lineStyleName = new GppFactorsValue(GppFactorType.LineStyle, Name, targetLineStyle, _root.factors.ElementNo);
        _root.factors.AddFactor(lineStyleName);
      }
      this._penID = 0;
    }
    /// <summary>
    /// Named line style lookup; an unknown name leaves lineStyleID unchanged, and null or empty
    /// clears it to 0.
    /// </summary>
    public void SetLineStyle(string Name) {
      if (Name != null && Name != String.Empty) {
        GppLineStyle targetLineStyle = _root.factors.Get(GppFactorType.LineStyle, Name) as GppLineStyle;
        if (targetLineStyle != null) {
          this._lineStyleID = targetLineStyle.ID;
        }
      } else {
        this._lineStyleID = 0;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Backs the Solid form of the line-style-value attribute, which carries only a width.
    /// </summary>
    public void SetLineStyle(float LineWidth) {
      GppLineStyle targetLineStyle = new GppLineStyle(_root.factors.LineStyles, LineWidth);
      this._lineStyleID = targetLineStyle.ID;
      this._penID = 0;
    }
    public void SetLineStyle(float LineWidth, DashStyle DashStyle, float LongLineLength, float ShortLineLength) {
      GppLineStyle targetLineStyle = new GppLineStyle(_root.factors.LineStyles, LineWidth, DashStyle, LongLineLength, ShortLineLength);
      this._lineStyleID = targetLineStyle.ID;
      this._penID = 0;
    }
    /// <summary>
    /// An unknown name leaves the fill unchanged, while null or empty marks the fill as explicitly
    /// off (-1), not merely unset.
    /// </summary>
    public void SetFillBrush(string Name) {
      if (Name != null && Name != String.Empty) {
        GppBrush targetBrush = _root.factors.Get(GppFactorType.Brush, Name) as GppBrush;
        if (targetBrush != null) {
          this._fillBrushID = targetBrush.ID;
        }
      } else {
        this._fillBrushID = -1;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Color.Empty stores -1, so "no fill" is kept and written out, not inherited.
    /// </summary>
    public void SetFillBrush(Color Color) {
      if (Color.IsEmpty) {
        this._fillBrushID = -1;
      } else {
        GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Color);
        this._fillBrushID = targetBrush.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Uses the same argument layout as AddBrush(Name, Angle, ...); an empty list turns the fill
    /// off with -1.
    /// </summary>
    public void SetFillBrush(float Angle, params object[] Colors) {
      if (Colors.Length == 0) {
        this._fillBrushID = -1;
      } else if (Colors.Length == 1) {
        if (Colors[0].GetType() == typeof(Color)) {
          Color color = (Color)Colors[0];
          this.SetFillBrush(color);
        } else {
          throw new InvalidProgramException("SetFillBrush: 単色ブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 2) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color)) {
          Color[] BrushColors = new Color[2];
          BrushColors[0] = (Color)Colors[0];
          BrushColors[1] = (Color)Colors[1];
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors);
          this._fillBrushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetFillBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length == 3) {
        if (Colors[0].GetType() == typeof(Color) && Colors[1].GetType() == typeof(Color) && Colors[2].GetType() == typeof(Color)) {
          Color[] BrushColors  = new Color[3];
          float[] BrushPositon = new float[3];
          BrushColors[0]  = (Color)Colors[0];
          BrushColors[1]  = (Color)Colors[1];
          BrushColors[2]  = (Color)Colors[2];
          BrushPositon[0] = 0.0f;
          BrushPositon[1] = 0.5f;
          BrushPositon[2] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          _fillBrushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetFillBrush: グラデーションブラシの色指定が有りません。");
        }
      } else if (Colors.Length >= 4) {
        int midLength = ((Colors.Length - 2) / 2);
        Color[] BrushColors  = new Color[midLength + 2];
        float[] BrushPositon = new float[midLength + 2];
        if (Colors[0].GetType() == typeof(Color)) {
          BrushColors[0]  = (Color)Colors[0];
          BrushPositon[0] = 0.0f;
        } else {
          throw new InvalidProgramException("SetFillBrush: グラデーションブラシの開始色指定が有りません。");
        }
        for (int i = 0; i < midLength; i++) {
          if (Colors[i * 2 + 1].GetType() == typeof(Color) && Colors[i * 2 + 2].GetType() == typeof(float)) {
            BrushColors[i + 1]  = (Color)Colors[i * 2 + 1];
            BrushPositon[i + 1] = (float)Colors[i * 2 + 2];
          } else {
            throw new InvalidProgramException("SetFillBrush: グラデーションブラシの中間色指定が異常です。");
          }
        }
        int finishIndex = Colors.Length - 1;
        if (Colors[finishIndex].GetType() == typeof(Color)) {
          int finishPos = midLength + 1;
          BrushColors[finishPos]  = (Color)Colors[finishIndex];
          BrushPositon[finishPos] = 1.0f;
          GppBrush targetBrush = new GppBrush(_root.factors.Brushes, Angle, BrushColors, BrushPositon);
          this._fillBrushID = targetBrush.ID;
        } else {
          throw new InvalidProgramException("SetFillBrush: グラデーションブラシの終了色指定が有りません。");
        }
      }
      this._penID = 0;
    }
    /// <summary>
    /// An unknown name leaves the shadow unchanged; null or empty removes the shadow (0).
    /// </summary>
    public void SetShadowColor(string Name) {
      if (Name != null && Name != String.Empty) {
        GppColor targetColor = _root.factors.Get(GppFactorType.Color, Name) as GppColor;
        if (targetColor != null) {
          this._shadowColorID = targetColor.ID;
        }
      } else {
        this._shadowColorID = 0;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Color.Empty removes the shadow; any other color creates a color entry for it.
    /// </summary>
    public void SetShadowColor(Color color) {
      if (color.IsEmpty) {
        this._shadowColorID = 0;
      } else {
        GppColor targetColor = new GppColor(_root.factors.Colors, color);
        this._shadowColorID = (targetColor == null) ? 0 : targetColor.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// Color.Empty removes the frame (0); the frame width is kept and is written out again only
    /// once a frame color is set.
    /// </summary>
    public void SetFrameColor(Color color) {
      if (color.IsEmpty) {
        this._frameColorID = 0;
      } else {
        GppColor targetColor = new GppColor(_root.factors.Colors, color);
        this._frameColorID = (targetColor == null) ? 0 : targetColor.ID;
      }
      this._penID = 0;
    }
    /// <summary>
    /// An unknown name leaves the frame color unchanged; null or empty removes the frame.
    /// </summary>
    public void SetFrameColor(string Name) {
      if (Name != null && Name != String.Empty) {
        GppColor targetColor = _root.factors.Get(GppFactorType.Color, Name) as GppColor;
        if (targetColor != null) {
          this._frameColorID = targetColor.ID;
        }
      } else {
        this._frameColorID = 0;
      }
      this._penID = 0;
    }

    // 内部利用向け
    internal GppPen(GppRoot Root, int PenID) {
      if (Root != null) {
        GppPen Pen = Root.pens.Get(PenID);
        if (Pen != null) {
          this._copyFrom(Pen);
          _root = Root;
          // Pensには入れないでおく（項目個々を書き換えるので）
          _penID = Pen._penID;
        } else {
          _type = GppFactorType.Pen;
          _root = Root;
        }
      } else {
        throw new InvalidProgramException("GppPen: ルートオブジェクト指定無し(null)");
      }
    }
    /// <summary>
    /// Plain table lookup by ID, passed through to the root's pen table.
    /// </summary>
    internal GppPen Get(int PenID) {
      return _root.pens.Get(PenID);
    }
    /// <summary>
    /// Computes the effective pen of parts.currentLayout: any of color, font, line style and brush
    /// that is still 0 is taken from the nearest ancestor layout's pen that sets it. Fill, frame,
    /// shadow and placement are not inherited. Without a current layout the result is null.
    /// </summary>
    internal GppPen Get(GppParts parts) {
      GppLayout layout = parts.currentLayout;
      if (layout != null) {
        GppPen Pen = this.Get(layout.Object.PenID);
        // When all four IDs are already set, the stored pen itself is returned, not a copy, so
        // changes to the result would change the table entry.
        if (Pen.colorID != 0 && Pen.fontID != 0 && Pen.lineStyleID != 0 && Pen.brushID != 0) {
          return Pen;
        }
        // From here on, a clone receives the inherited IDs so that the stored pen keeps its own
        // zeros.
        Pen = Pen.Clone() as GppPen;
        layout = layout.ParentLayout;
        while (layout != null) {
          GppObject Object = layout.Object;
          // The walk stops at a layout with no object, keeping whatever has been filled so far.
          if (Object == null) {
            break;
          }
          GppPen orgPen = this.Get(Object.PenID);
          // Only fields that are still 0 take the ancestor's value, so nearer ancestors win.
          // Example: own color 0 and font 4, parent color 2 and font 5, gives color 2 and font 4.
          if (Pen.colorID == 0 && orgPen.colorID != 0) {
            Pen.colorID = orgPen.colorID;
          }
          if (Pen.fontID == 0 && orgPen.fontID != 0) {
            Pen.fontID = orgPen.fontID;
          }
          if (Pen.lineStyleID == 0 && orgPen.lineStyleID != 0) {
            Pen.lineStyleID = orgPen.lineStyleID;
          }
          if (Pen.brushID == 0 && orgPen.brushID != 0) {
            Pen.brushID = orgPen.brushID;
          }
          // Stops as soon as all four are set; fields still 0 after the walk fall back to the
          // default pen when read through GetGpp*.
          if (Pen.colorID != 0 && Pen.fontID != 0 && Pen.lineStyleID != 0 && Pen.brushID != 0) {
            break;
          }
          layout = layout.ParentLayout;
        }
        return Pen;
      }
      return null;
    }
    /// <summary>
    /// Performs the same nearest-ancestor merge as Get(GppParts), starting from Layout itself and
    /// moving up through Layout.ParentLayout.
    /// </summary>
    internal GppPen Get(GppLayout Layout) {
      GppPen Pen = this.Get(Layout.Object.PenID);
      if (Pen.colorID != 0 && Pen.fontID != 0 && Pen.lineStyleID != 0 && Pen.brushID != 0) {
        return Pen;
      }
      Pen = Pen.Clone() as GppPen;
      while (Layout.ParentLayout != null) {
        GppPen orgPen = this.Get(Layout.ParentLayout.Object.PenID);
        if (Pen.colorID == 0 && orgPen.colorID != 0) {
          Pen.colorID = orgPen.colorID;
        }
        if (Pen.fontID == 0 && orgPen.fontID != 0) {
          Pen.fontID = orgPen.fontID;
        }
        if (Pen.lineStyleID == 0 && orgPen.lineStyleID != 0) {
          Pen.lineStyleID = orgPen.lineStyleID;
        }
        if (Pen.brushID == 0 && orgPen.brushID != 0) {
          Pen.brushID = orgPen.brushID;
        }
        if (Pen.colorID != 0 && Pen.fontID != 0 && Pen.lineStyleID != 0 && Pen.brushID != 0) {
          break;
        }
        Layout = Layout.ParentLayout;
      }
      return Pen;
    }
    /// <summary>
    /// An unset color ID is replaced by the root default pen's color ID before the table lookup.
    /// </summary>
    internal GppColor GetGppColor() {
      return _root.factors.Colors.Get(this._colorID == 0 ? _root.defaultPen._colorID : this._colorID);
    }
    /// <summary>
    /// Same fallback; the view is passed through to the color table's view-aware Get.
    /// </summary>
    internal GppColor GetGppColor(GppView view) {
      return _root.factors.Colors.Get(view, this._colorID == 0 ? _root.defaultPen._colorID : this._colorID);
    }
    /// <summary>
    /// Returns null for a null or empty name, and also when the named factor is missing or is not a
    /// GppColor, because of the as cast.
    /// </summary>
    internal GppColor GetColor(string Name) {
      GppColor color = null;
      if (Name != null && Name != String.Empty) {
        color = _root.factors.Get(GppFactorType.Color, Name) as GppColor;
      }
      return color;
    }
    /// <summary>
    /// An unset brush ID is replaced by the default pen's brush ID before the table lookup.
    /// </summary>
    internal GppBrush GetGppBrush() {
      return _root.factors.Brushes.Get(this._brushID == 0 ? _root.defaultPen._brushID : this._brushID);
    }
    internal GppBrush GetGppBrush(GppView view) {
      return _root.factors.Brushes.Get(view, this._brushID == 0 ? _root.defaultPen._brushID : this._brushID);
    }
    internal GppBrush GetBrush(string Name) {
      GppBrush brush = null;
      if (Name != null && Name != String.Empty) {
        brush = _root.factors.Get(GppFactorType.Brush, Name) as GppBrush;
      }
      return brush;
    }
    /// <summary>
    /// An unset font ID falls back to the default pen's font ID.
    /// </summary>
    internal GppFont GetGppFont() {
      return _root.factors.Fonts.Get(this._fontID == 0 ? _root.defaultPen._fontID : this._fontID);
    }
    internal GppFont GetFont(string Name) {
      GppFont font = null;
      if (Name != null && Name != String.Empty) {
        font = _root.factors.Get(GppFactorType.Font, Name) as GppFont;
      }
      return font;
    }
    /// <summary>
    /// An unset line style ID falls back to the default pen's line style ID; LineWidth, DashStyle
    /// and OutputXml all read through here.
    /// </summary>
    internal GppLineStyle GetGppLineStyle() {
      return _root.factors.LineStyles.Get(this._lineStyleID == 0 ? _root.defaultPen._lineStyleID : this._lineStyleID);
    }
    internal GppLineStyle GetLineStyle(string Name) {
      GppLineStyle lineStyle = null;
      if (Name != null && Name != String.Empty) {
        lineStyle = _root.factors.Get(GppFactorType.LineStyle, Name) as GppLineStyle;
      }
      return lineStyle;
    }
    /// <summary>
    /// Only positive IDs are looked up, so both unspecified (0) and explicit "no fill" (-1) return
    /// null.
    /// </summary>
    internal GppBrush GetGppFillBrush() {
      if (this._fillBrushID > 0) {
        return _root.factors.Brushes.Get(this._fillBrushID);
      }
      return null;
    }
    internal GppBrush GetGppFillBrush(GppView view) {
      if (this._fillBrushID > 0) {
        return _root.factors.Brushes.Get(view, this._fillBrushID);
      }
      return null;
    }
    /// <summary>
    /// No default fallback: a frame exists only when this pen sets a frame color.
    /// </summary>
    internal GppColor GetGppFrameColor() {
      if (this._frameColorID != 0) {
        return _root.factors.Colors.Get(this._frameColorID);
      }
      return null;
    }
    internal GppColor GetGppFrameColor(GppView view) {
      if (this._frameColorID != 0) {
        return _root.factors.Colors.Get(view, this._frameColorID);
      }
      return null;
    }
    /// <summary>
    /// No default fallback: a shadow exists only when this pen sets a shadow color.
    /// </summary>
    internal GppColor GetGppShadowColor() {
      if (this._shadowColorID != 0) {
        return _root.factors.Colors.Get(this._shadowColorID);
      }
      return null;
    }
    internal GppColor GetGppShadowColor(GppView view) {
      if (this._shadowColorID != 0) {
        return _root.factors.Colors.Get(view, this._shadowColorID);
      }
      return null;
    }
    /// <summary>
    /// Reads one &lt;pen&gt; element into a pen. PenID 0 starts empty; otherwise the pen starts as
    /// a copy of the stored pen with that ID. Attributes are applied in document order, then child
    /// elements such as &lt;color&gt; or &lt;brush&gt; add named factors and set this pen to use
    /// them.
    /// </summary>
    internal static GppPen InputXml(GppParts parts, System.Xml.XmlReader xml, int PenID) {
      // The parts copy is extended with ".pen" for error messages, so the caller's path is left as
      // it was.
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".pen";
      GppPen gpen = null;
      if (PenID == 0) {
        gpen = new GppPen(parts.Root);
      } else {
        gpen = new GppPen(parts.Root, PenID);
      }
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          // item and value keep the attribute being handled, so the error messages below name the
          // one that failed.
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            // A parts attribute replaces gpen with a copy of the referenced object's pen.
            // Attributes read before it are dropped, and those after it apply to that copy.
            if (item == "parts") {
              GppParts Parts = new GppParts(parts.Root);
              Parts += value;
              if (Parts != null) {
                gpen = new GppPen(Parts);
              } else {
                parts.Abort(parts.path + ": parts相手無し " + item + "=" + value);
              }
            } else {  // (共通項目をチェック)
              // InputXmlPenAttributes consumes a run of known attributes starting with the current
              // one. On an unknown one it steps back, so this loop's MoveToNextAttribute lands on
              // it and it is tried again on its own.
              if (!GppPen.InputXmlPenAttributes(parts, xml, ref gpen, ref item, ref value)) {		// true = (itemをチェック)							
                throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);    // false = 不正属性値
              }
            }
          }
        } catch (System.FormatException) {
          parts.Abort(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        // The reader must be back on the element before IsEmptyElement and Read are used.
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<pen>で終わり
          } else if (xml.NodeType == System.Xml.XmlNodeType.Element) {
            if (xml.Name == "color") {
              GppPen.InputXmlColor(parts, xml, ref gpen);
            } else if (xml.Name == "font") {
              GppPen.InputXmlFont(parts, xml, ref gpen);
            } else if (xml.Name == "line-style") {
              GppPen.InputXmlLineStyle(parts, xml, ref gpen);
            } else if (xml.Name == "brush") {
              GppPen.InputXmlBrush(parts, xml, ref gpen);
            } else if (xml.Name == "fill") {
              GppPen.InputXmlFill(parts, xml, ref gpen);
            } else if (xml.Name == "frame") {
              GppPen.InputXmlFrame(parts, xml, ref gpen);
            } else if (xml.Name == "shadow") {
              GppPen.InputXmlShadow(parts, xml, ref gpen);
            } else {
              parts.Abort(parts.path + ": 要素定義異常 <" + xml.Name + ">");
            }
          } else {
            // Any other node type inside <pen> is reported through parts.Abort.
            parts.Abort(parts.path + ": 内容定義不要");
          }
        }
      }
      return gpen;
    }
    /// <summary>
    /// Applies pen attributes to gpen, starting at the attribute the reader is on. It returns true
    /// if at least one was recognised and leaves the reader on the last recognised attribute. A
    /// null gpen is replaced with a copy of parts.currentObject's pen.
    /// </summary>
    internal static bool InputXmlPenAttributes(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen, ref String item, ref String value) {
      String lastItem = null;
      if (gpen == null) {
        gpen = new GppPen(parts.Root, parts.currentObject.PenID);
      }
      // 属性
      if (xml.HasAttributes) {
        // The first pass handles the current attribute without moving, and each later pass moves
        // on; the loop ends when there are no more attributes.
        for (bool amove = true; amove; amove = xml.MoveToNextAttribute()) {
          item = xml.Name;
          value = xml.Value;
          // A named color reference is looked up among factors registered earlier, for example by
          // a <color name=...> element.
          if (item == "color") {
            gpen.SetColor(value);
          } else if (item == "color-value") {
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            Color color = System.Drawing.Color.Empty;
            if (vv.Length == 1) {
              color = GppPen.GetColorAttribute(vv[0].Trim());
            } else {
              throw new System.Exception(parts.path + ": 色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
            }
            gpen.Color = color;
          } else if (item == "line-style") {
            gpen.SetLineStyle(value);
          } else if (item == "line-width") {
            // Only the width changes; the current dash settings are kept through the LineWidth
            // setter.
            float linewidth = float.Parse(value);
            gpen.LineWidth = linewidth;
          } else if (item == "line-style-value") {
            System.Drawing.Drawing2D.DashStyle dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length > 0) {
              String style = vv[0].Trim();
              try {
                // Only the first letter is upper-cased and Enum.Parse is case-sensitive here, so
                // "dashDot" works but "DASHDOT" throws.
                style = style.Substring(0, 1).ToUpper() + style.Substring(1);
                dashstyle = (System.Drawing.Drawing2D.DashStyle)System.Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), style);
              } catch {
                throw new System.Exception(parts.path + ": DashStyle指定異常 " + item + "=" + value);
              }
            }
            // The number of fields has to match the style: 2 for Solid, 4 for every other style.
            if ((dashstyle == System.Drawing.Drawing2D.DashStyle.Solid) && (vv.Length == 2)) {
              float linewidth = float.Parse(vv[1].Trim());
              gpen.SetLineStyle(linewidth);
            } else if ((dashstyle != System.Drawing.Drawing2D.DashStyle.Solid) && (vv.Length == 4)) {
              float linewidth = float.Parse(vv[1].Trim());
              float longlinelength = float.Parse(vv[2].Trim());
              float shortlinelength = float.Parse(vv[3].Trim());
              gpen.SetLineStyle(linewidth, dashstyle, longlinelength, shortlinelength);
            } else {
              throw new System.Exception(parts.path + ": 線種定義異常(線幅 [長線長 短線長]) " + item + "=" + value);
            }
          } else if (item == "brush") {
            gpen.SetBrush(value);
          } else if (item == "brush-value") {
            // Format: "Solid,color", or "LinearGradient,angle,start,end", or a three-color
            // gradient with a middle color, or stops given as color and position pairs between
            // start and end.
            GppBrushFactorType brushtype = GppBrushFactorType.Solid;
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length > 0) {
              String style = vv[0].Trim();
              try {
                style = style.Substring(0, 1).ToUpper() + style.Substring(1);
                brushtype = (GppBrushFactorType)System.Enum.Parse(typeof(GppBrushFactorType), style);
              } catch {
                throw new System.Exception(parts.path + ": ブラシタイプ定義異常 " + item + "=" + value);
              }
            }
            if ((brushtype == GppBrushFactorType.Solid) && (vv.Length == 2)) {
              Color color = GppPen.GetColorAttribute(vv[1].Trim());
              gpen.SetBrush(color);
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 4)) {
              float  angle = float.Parse(vv[1].Trim());
              Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
              Color endcolor   = GppPen.GetColorAttribute(vv[3].Trim());
              gpen.SetBrush(angle, startcolor, endcolor);
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 5)) {
              float  angle = float.Parse(vv[1].Trim());
              Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
              Color midcolor   = GppPen.GetColorAttribute(vv[3].Trim());
              Color endcolor   = GppPen.GetColorAttribute(vv[4].Trim());
              gpen.SetBrush(angle, startcolor, midcolor, endcolor);
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length >= 6)) {
              float  angle = float.Parse(vv[1].Trim());
              int mids = (vv.Length - 4) / 2;
              // An odd field count (7, 9, ...) leaves a position without its color, so it is
              // rejected.
              if (!((mids * 2 + 4) == vv.Length)) {
                throw new System.Exception(parts.path + ": グラデーションブラシ定義異常(Angle, StartColor, [MidColor, 位置 ...], EndColor) " + item + "=" + value);
              }
              object [] param = new object[mids * 2 + 2];
              param[0] = GppPen.GetColorAttribute(vv[2].Trim());
              for (int i = 0; i < mids; i++) {
                param[i * 2 + 1] = GppPen.GetColorAttribute(vv[i * 2 + 3].Trim());
                param[i * 2 + 2] = float.Parse(vv[i * 2 + 4].Trim());
              }
              int finIndex = mids * 2 + 1;
              param[finIndex] = GppPen.GetColorAttribute(vv[vv.Length - 1].Trim());
              gpen.SetBrush(angle, param);
            } else {
              throw new System.Exception(parts.path + ": ブラシ定義異常({[A] R G B} or 色名称 or グラデーション色指定) " + item + "=" + value);
            }
          } else if (item == "brush-color-value") {
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length == 1) {
              Color color = GppPen.GetColorAttribute(vv[0].Trim());
              gpen.BrushColor = color;
            } else {
              throw new System.Exception(parts.path + ": ブラシ定義異常({[A] R G B} or 色名称) " + item + "=" + value);
            }
          } else if (item == "font") {
            gpen.SetFont(value);
          } else if (item == "font-value") {
            // Format: "family,size,style,unit", with the style parts joined by "|", for example
            // "Arial,10.5,Bold|Italic,Point".
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length == 4) {
              String family = vv[0].Trim();
              float size = float.Parse(vv[1].Trim());
              FontStyle style = FontStyle.Regular;
              char[] delim1 = { '|' };
              String[] vv1 = vv[2].Split(delim1);
              for (int i = 0; i < vv1.Length; i++) {
                try {
                  String s = vv1[i].Trim();
                  // Each style part is normalised to an initial capital and lower-case rest, then
                  // OR-ed into Regular; the combination has to name FontStyle members.
                  s = s.Substring(0, 1).ToUpper() + s.Substring(1).ToLower();
                  FontStyle fstyle = (FontStyle)System.Enum.Parse(typeof(FontStyle), s);
                  style |= fstyle;
                } catch {
                  throw new System.Exception(parts.path + ": スタイル定義異常 " + item + "=" + value);
                }
              }
              GraphicsUnit GUnit = GraphicsUnit.Millimeter;
              try {
                String s = vv[3].Trim();
                // The unit is normalised the same way, so "point" and "POINT" both become Point.
                s = s.Substring(0, 1).ToUpper() + s.Substring(1).ToLower();
                GUnit = (GraphicsUnit)System.Enum.Parse(typeof(GraphicsUnit), s);
              } catch {
                throw new System.Exception(parts.path + ": サイズ単位定義異常 " + item + "=" + value);
              }
              gpen.SetFont(family, size, style, GUnit);
            } else {
              throw new System.Exception(parts.path + ": フォント定義異常(フォントファミリー名 ポイント スタイル ポイント単位) " + item + "=" + value);
            }
          } else if (item == "fill-brush") {
            // Fill brush by name; an empty value turns the fill explicitly off (-1).
            gpen.SetFillBrush(value);
          } else if (item == "fill-brush-value") {
            GppBrushFactorType brushtype = GppBrushFactorType.Solid;
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length > 0) {
              String style = vv[0].Trim();
              try {
                style = style.Substring(0, 1).ToUpper() + style.Substring(1);
                brushtype = (GppBrushFactorType)System.Enum.Parse(typeof(GppBrushFactorType), style);
              } catch {
                throw new System.Exception(parts.path + ": ブラシタイプ定義異常 " + item + "=" + value);
              }
            }
            if ((brushtype == GppBrushFactorType.Solid) && (vv.Length == 2)) {
              Color color = GppPen.GetColorAttribute(vv[1].Trim());
              gpen.FillColor = color;
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 4)) {
              float  angle = float.Parse(vv[1].Trim());
              Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
              Color endcolor   = GppPen.GetColorAttribute(vv[3].Trim());
              gpen.SetFillBrush(angle, startcolor, endcolor);
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 5)) {
              float  angle = float.Parse(vv[1].Trim());
              Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
              Color midcolor   = GppPen.GetColorAttribute(vv[3].Trim());
              Color endcolor   = GppPen.GetColorAttribute(vv[4].Trim());
              gpen.SetFillBrush(angle, startcolor, midcolor, endcolor);
            } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length >= 6)) {
              float  angle = float.Parse(vv[1].Trim());
              int mids = (vv.Length - 4) / 2;
              if (!((mids * 2 + 4) == vv.Length)) {
                throw new System.Exception(parts.path + ": グラデーションブラシ定義異常(Angle, StartColor, [MidColor, 位置 ...], EndColor) " + item + "=" + value);
              }
              object [] param = new object[mids * 2 + 2];
              param[0] = GppPen.GetColorAttribute(vv[2].Trim());
              for (int i = 0; i < mids; i++) {
                param[i * 2 + 1] = GppPen.GetColorAttribute(vv[i * 2 + 3].Trim());
                param[i * 2 + 2] = float.Parse(vv[i * 2 + 4].Trim());
              }
              int finIndex = mids * 2 + 1;
              param[finIndex] = GppPen.GetColorAttribute(vv[vv.Length - 1].Trim());
              gpen.SetFillBrush(angle, param);
            } else {
              throw new System.Exception(parts.path + ": ブラシ定義異常({[A] R G B} or 色名称 or グラデーション色指定) " + item + "=" + value);
            }
          } else if (item == "fill-color") {
            // Handled exactly like fill-brush, as a named brush lookup; OutputXml writes an empty
            // fill-color for a fill that is turned off.
            gpen.SetFillBrush(value);
          } else if (item == "fill-color-value") {
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length == 1) {
              Color color = GppPen.GetColorAttribute(vv[0].Trim());
              gpen.FillColor = color;
            } else {
              throw new System.Exception(parts.path + ": 塗りつぶし色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
            }
          } else if (item == "frame-color") {
            gpen.SetFrameColor(value);
          } else if (item == "frame-color-value") {
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length == 1) {
              Color color = GppPen.GetColorAttribute(vv[0].Trim());
              gpen.FrameColor = color;
            } else {
              throw new System.Exception(parts.path + ": 色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
            }
          } else if (item == "frame-width") {
            gpen.FrameWidth = float.Parse(value);
          } else if (item == "shadow-color") {
            gpen.SetShadowColor(value);
          } else if (item == "shadow-color-value") {
            char[] delim = { ',' };
            String[] vv = value.Split(delim);
            if (vv.Length == 1) {
              Color color = GppPen.GetColorAttribute(vv[0].Trim());
              gpen.ShadowColor = color;
            } else {
              throw new System.Exception(parts.path + ": 色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
            }
          } else if (item == "shadow-offset") {
            // A single offset value sets both axes.
            gpen.ShadowOffsetX = gpen.ShadowOffsetY = float.Parse(value);
          } else if (item == "shadow-offset-x") {
            gpen.ShadowOffsetX = float.Parse(value);
          } else if (item == "shadow-offset-y") {
            gpen.ShadowOffsetY = float.Parse(value);
          } else if (item == "direction") {
            // An empty value resets to non, which also makes base and side positions use the
            // horizontal enum names.
            if (value.Length == 0) {
              gpen.DrawDirection = GppDrawDirection.non;
            } else {
              try {
                String attr = value.Substring(0, 1).ToUpper() + value.Substring(1).ToLower();
                gpen.DrawDirection = (GppDrawDirection)System.Enum.Parse(typeof(GppDrawDirection), attr);
              } catch {
                throw new System.Exception(parts.path + ": 描画方向指定異常(Horizontal | Vertical) " + item + "=" + value);
              }
            }
          } else if (item == "base-position") {
            if (value.Length == 0) {
              gpen.BasePosition = GppBasePosition.non;
            } else {
              try {
                String attr = value.Substring(0, 1).ToUpper() + value.Substring(1).ToLower();
                // The name is parsed against the horizontal or vertical enum depending on the
                // direction already read, so direction has to come before base-position in the
                // element.
                if ((gpen.DrawDirection == GppDrawDirection.Horizontal) || (gpen.DrawDirection == GppDrawDirection.non)) {
                  gpen.BasePosition = (GppBasePosition)(Enum.Parse(typeof(GppHorizontalBasePosition), attr));
                } else {
                  gpen.BasePosition = (GppBasePosition)(Enum.Parse(typeof(GppVerticalBasePosition), attr));
                }
              } catch {
                throw new System.Exception(parts.path + ": 基準位置指定異常(Center | Left | Right | Top | Bottom) " + item + "=" + value);
              }
            }
          } else if (item == "side-position") {
            if (value.Length == 0) {
              gpen.SidePosition = GppSidePosition.non;
            } else {
              try {
                String attr = value.Substring(0, 1).ToUpper() + value.Substring(1).ToLower();
                // Same rule as base-position: the side-position name set follows the current
                // DrawDirection.
                if ((gpen.DrawDirection == GppDrawDirection.Horizontal) || (gpen.DrawDirection == GppDrawDirection.non)) {
                  gpen.SidePosition = (GppSidePosition)(Enum.Parse(typeof(GppHorizontalSidePosition), attr));
                } else {
                  gpen.SidePosition = (GppSidePosition)(Enum.Parse(typeof(GppVerticalSidePosition), attr));
                }
              } catch {
                throw new System.Exception(parts.path + ": 寄せ位置指定異常(Center | Left | Right | Top | Bottom | Equal | Fequal) " + item + "=" + value);
              }
            }
          } else {
            // Stepping back to the last recognised attribute leaves the unknown one for the
            // caller's next MoveToNextAttribute. With no recognised attribute the reader is not
            // moved and false is returned.
            if (lastItem != null) {
              xml.MoveToAttribute(lastItem);
            }
            break;
          }
          lastItem = item;
        }
      }
      return lastItem != null;
    }
    /// <summary>
    /// Reads a &lt;color&gt; child: value sets this pen's color and, when name is present,
    /// registers it under that name. It takes no content.
    /// </summary>
    private static void InputXmlColor(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".color";
      // The name is read up front so that a value attribute written before name still gets
      // registered under it.
      String name = xml.GetAttribute("name");
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "name") {
              name = value;
            } else if (item == "value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length == 1) {
                Color color = GppPen.GetColorAttribute(vv[0].Trim());
                gpen.AddColor(name, color);
              } else {
                throw new System.Exception(parts.path + ": 色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
              }
            } else {
              // Any attribute other than name or value is rejected with an exception.
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        // A non-empty <color> may contain only its end tag; any other node throws.
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<color>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;font&gt; child whose value uses the same "family,size,style,unit" format as the
    /// font-value attribute.
    /// </summary>
    private static void InputXmlFont(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".font";
      String name = xml.GetAttribute("name");
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "name") {
              name = value;
            } else if (item == "value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length == 4) {
                String family = vv[0].Trim();
                float size = float.Parse(vv[1].Trim());
                FontStyle style = FontStyle.Regular;
                char[] delim1 = { '|' };
                String[] vv1 = vv[2].Split(delim1);
                for (int i = 0; i < vv1.Length; i++) {
                  try {
                    String s = vv1[i].Trim();
                    s = s.Substring(0, 1).ToUpper() + s.Substring(1).ToLower();
                    FontStyle fstyle = (FontStyle)System.Enum.Parse(typeof(FontStyle), s);
                    style |= fstyle;
                  } catch {
                    throw new System.Exception(parts.path + ": スタイル定義異常 " + item + "=" + value);
                  }
                }
                GraphicsUnit GUnit = GraphicsUnit.Millimeter;
                try {
                  String s = vv[3].Trim();
                  s = s.Substring(0, 1).ToUpper() + s.Substring(1).ToLower();
                  GUnit = (GraphicsUnit)System.Enum.Parse(typeof(GraphicsUnit), s);
                } catch {
                  throw new System.Exception(parts.path + ": サイズ単位定義異常 " + item + "=" + value);
                }
                gpen.AddFont(name, family, size, style, GUnit);
              } else {
                throw new System.Exception(parts.path + ": フォント定義異常(フォントファミリー名 サイズ スタイル サイズ単位) " + item + "=" + value);
              }
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<font>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;line-style&gt; child with a value of "Solid,width" or
    /// "&lt;style&gt;,width,long,short".
    /// </summary>
    private static void InputXmlLineStyle(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".line-style";
      String name = xml.GetAttribute("name");
      System.Drawing.Drawing2D.DashStyle dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "name") {
              name = value;
            } else if (item == "value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length > 0) {
                String style = vv[0].Trim();
                try {
                  style = style.Substring(0, 1).ToUpper() + style.Substring(1).ToLower();
                  // This parse ignores case, so any capitalisation of the style name is accepted
                  // here, unlike the line-style-value attribute.
                  dashstyle = (System.Drawing.Drawing2D.DashStyle)System.Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), style, true);
                } catch {
                  throw new System.Exception(parts.path + ": DashStyle指定異常 " + item + "=" + value);
                }
              }
              if ((dashstyle == System.Drawing.Drawing2D.DashStyle.Solid) && (vv.Length == 2)) {
                float linewidth = float.Parse(vv[1].Trim());
                gpen.AddLineStyle(name, linewidth);
              } else if ((dashstyle != System.Drawing.Drawing2D.DashStyle.Solid) && (vv.Length == 4)) {
                float linewidth = float.Parse(vv[1].Trim());
                float longlinelength = float.Parse(vv[2].Trim());
                float shortlinelength = float.Parse(vv[3].Trim());
                gpen.AddLineStyle(name, linewidth, dashstyle, longlinelength, shortlinelength);
              } else {
                throw new System.Exception(parts.path + ": 線種定義異常(線幅 [長線長 短線長]) " + item + "=" + value);
              }
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<line-style>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;brush&gt; child with a typed value or a plain color-value; a non-empty name
    /// registers the brush.
    /// </summary>
    private static void InputXmlBrush(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".brush";
      String name = xml.GetAttribute("name");
      GppBrushFactorType brushtype = GppBrushFactorType.Solid;
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "name") {
              name = value;
            } else if (item == "value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length > 0) {
                String style = vv[0].Trim();
                try {
                  style = style.Substring(0, 1).ToUpper() + style.Substring(1);
                  brushtype = (GppBrushFactorType)System.Enum.Parse(typeof(GppBrushFactorType), style);
                } catch {
                  throw new System.Exception(parts.path + ": ブラシタイプ定義異常 " + item + "=" + value);
                }
              }
              if ((brushtype == GppBrushFactorType.Solid) && (vv.Length == 2)) {
                Color color = GppPen.GetColorAttribute(vv[1].Trim());
                gpen.AddBrush(name, color);
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 4)) {
                float  angle = float.Parse(vv[1].Trim());
                Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
                Color endcolor   = GppPen.GetColorAttribute(vv[3].Trim());
                gpen.AddBrush(name, angle, startcolor, endcolor);
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 5)) {
                float  angle = float.Parse(vv[1].Trim());
                Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
                Color midcolor   = GppPen.GetColorAttribute(vv[3].Trim());
                Color endcolor   = GppPen.GetColorAttribute(vv[4].Trim());
                gpen.AddBrush(name, angle, startcolor, midcolor, endcolor);
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length >= 6)) {
                float  angle = float.Parse(vv[1].Trim());
                int mids = (vv.Length - 4) / 2;
                if (!((mids * 2 + 4) == vv.Length)) {
                  throw new System.Exception(parts.path + ": グラデーションブラシ定義異常(Angle, StartColor, [MidColor, 位置 ...], EndColor) " + item + "=" + value);
                }
                object [] param = new object[mids * 2 + 2];
                param[0] = GppPen.GetColorAttribute(vv[2].Trim());
                for (int i = 0; i < mids; i++) {
                  param[i * 2 + 1] = GppPen.GetColorAttribute(vv[i * 2 + 3].Trim());
                  param[i * 2 + 2] = float.Parse(vv[i * 2 + 4].Trim());
                }
                int finIndex = mids * 2 + 1;
                param[finIndex] = GppPen.GetColorAttribute(vv[vv.Length - 1].Trim());
                gpen.AddBrush(name, angle, param);
              } else {
                throw new System.Exception(parts.path + ": ブラシ定義異常(ブラシタイプ,...) " + item + "=" + value);
              }
            } else if (item == "color-value") {
              brushtype = GppBrushFactorType.Solid;
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length == 1) {
                Color color = GppPen.GetColorAttribute(vv[0].Trim());
                gpen.AddBrush(name, color);
              } else {
                throw new System.Exception(parts.path + ": ブラシ色定義異常({[A] R G B} or 色名称) " + item + "=" + value);
              }
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<brush>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;fill&gt; child. It has no name attribute, so fill brushes are set on this pen
    /// only and are never registered for lookup.
    /// </summary>
    private static void InputXmlFill(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".fill";
      GppBrushFactorType brushtype = GppBrushFactorType.Solid;
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "brush-value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length > 0) {
                String style = vv[0].Trim();
                try {
                  style = style.Substring(0, 1).ToUpper() + style.Substring(1);
                  brushtype = (GppBrushFactorType)System.Enum.Parse(typeof(GppBrushFactorType), style);
                } catch {
                  throw new System.Exception(parts.path + ": ブラシタイプ定義異常 " + item + "=" + value);
                }
              }
              if ((brushtype == GppBrushFactorType.Solid) && (vv.Length == 2)) {
                Color color = GppPen.GetColorAttribute(vv[1].Trim());
                gpen.FillColor = color;
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 4)) {
                float  angle = float.Parse(vv[1].Trim());
                Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
                Color endcolor   = GppPen.GetColorAttribute(vv[3].Trim());
                gpen.SetFillBrush(angle, startcolor, endcolor);
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length == 5)) {
                float  angle = float.Parse(vv[1].Trim());
                Color startcolor = GppPen.GetColorAttribute(vv[2].Trim());
                Color midcolor   = GppPen.GetColorAttribute(vv[3].Trim());
                Color endcolor   = GppPen.GetColorAttribute(vv[4].Trim());
                gpen.SetFillBrush(angle, startcolor, midcolor, endcolor);
              } else if ((brushtype == GppBrushFactorType.LinearGradient) && (vv.Length >= 6)) {
                float  angle = float.Parse(vv[1].Trim());
                int mids = (vv.Length - 4) / 2;
                if (!((mids * 2 + 4) == vv.Length)) {
                  throw new System.Exception(parts.path + ": グラデーションブラシ定義異常(Angle, StartColor, [MidColor, 位置 ...], EndColor) " + item + "=" + value);
                }
                object [] param = new object[mids * 2 + 2];
                param[0] = GppPen.GetColorAttribute(vv[2].Trim());
                for (int i = 0; i < mids; i++) {
                  param[i * 2 + 1] = GppPen.GetColorAttribute(vv[i * 2 + 3].Trim());
                  param[i * 2 + 2] = float.Parse(vv[i * 2 + 4].Trim());
                }
                int finIndex = mids * 2 + 1;
                param[finIndex] = GppPen.GetColorAttribute(vv[vv.Length - 1].Trim());
                gpen.SetFillBrush(angle, param);
              } else {
                // Reached when the brush type and field count do not match any supported form.
                throw new System.Exception(parts.path + ": 塗りつぶしブラシ定義異常({[A] R G B} or 色名称)");
              }
            } else if (item == "color-value") {
              brushtype = GppBrushFactorType.Solid;
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if ((brushtype == GppBrushFactorType.Solid) && (vv.Length == 1)) {
                Color color = GppPen.GetColorAttribute(vv[0].Trim());
                gpen.FillColor = color;
              } else {
                throw new System.Exception(parts.path + ": 塗りつぶしブラシ色定義異常({[A] R G B} or 色名称)");
              }
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<fill>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;frame&gt; child: a named color, a color value and the frame width.
    /// </summary>
    private static void InputXmlFrame(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".frame";
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "color") {
              gpen.SetFrameColor(value);
            } else if (item == "color-value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length == 1) {
                Color color = GppPen.GetColorAttribute(vv[0].Trim());
                gpen.FrameColor = color;
              } else {
                throw new System.Exception(parts.path + ": 枠線色定義異常({[A] R G B} or 色名称)");
              }
            } else if (item == "width") {
              gpen.FrameWidth = float.Parse(value);
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<frame>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// Reads a &lt;shadow&gt; child: the color by name or value, and one shared or two separate
    /// offsets.
    /// </summary>
    private static void InputXmlShadow(GppParts parts, System.Xml.XmlReader xml, ref GppPen gpen) {
      parts = new GppParts(parts);
      if (parts.path.Length == 0) {
        parts.path = parts.ToString();
      }
      parts.path += ".shadow";
      // 属性
      if (xml.HasAttributes) {
        String item = "?";
        String value = "?";
        try {
          while (xml.MoveToNextAttribute()) {
            item = xml.Name;
            value = xml.Value;
            if (item == "color") {
              gpen.SetShadowColor(value);
            } else if (item == "color-value") {
              char[] delim = { ',' };
              String[] vv = value.Split(delim);
              if (vv.Length == 1) {
                Color color = GppPen.GetColorAttribute(vv[0].Trim());
                gpen.ShadowColor = color;
              } else {
                throw new System.Exception(parts.path + ": 影色定義異常({[A] R G B} or 色名称)");
              }
            } else if (item == "offset") {
              gpen.ShadowOffsetX = gpen.ShadowOffsetY = float.Parse(value);
            } else if (item == "offset-x") {
              gpen.ShadowOffsetX = float.Parse(value);
            } else if (item == "offset-y") {
              gpen.ShadowOffsetY = float.Parse(value);
            } else {
              throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
            }
          }
        } catch (System.FormatException) {
          throw new System.Exception(parts.path + ": 属性定義異常 " + item + "=" + value);
        }
        xml.MoveToElement();
      }
      // 要素内容
      if (xml.IsEmptyElement == false) {
        while (xml.Read()) {
          if (xml.NodeType == System.Xml.XmlNodeType.EndElement) {
            break;  // 終了タグ<shadow>で終わり
          } else {
            throw new System.Exception(parts.path + ": 内容定義不要");
          }
        }
      }
    }
    /// <summary>
    /// A value starting with a digit is numbers split on ':': one number is a gray level, three are
    /// R:G:B, four are A:R:G:B. For example "128" gives (128,128,128) and "128:255:0:0" gives
    /// half-transparent red. Anything else goes to Color.FromName.
    /// </summary>
    private static Color GetColorAttribute(String value) {
      if ((value[0] >= '0') && (value[0] <= '9')) {
        // 数値
        char[] delim = { ':' };
        String[] vv = value.Split(delim);
        if (vv.Length == 1) {
          int r = int.Parse(vv[0]);
          return System.Drawing.Color.FromArgb(r, r, r);
        } else if (vv.Length == 3) {
          int r = int.Parse(vv[0]);
          int g = int.Parse(vv[1]);
          int b = int.Parse(vv[2]);
          return System.Drawing.Color.FromArgb(r, g, b);
        } else if (vv.Length == 4) {
          int a = int.Parse(vv[0]);
          int r = int.Parse(vv[1]);
          int g = int.Parse(vv[2]);
          int b = int.Parse(vv[3]);
          return System.Drawing.Color.FromArgb(a, r, g, b);
        } else {
          // A FormatException is used here so that the callers' FormatException handlers turn it
          // into an attribute error.
          throw new System.FormatException("RGB値指定異常");
        }
      } else {
        return System.Drawing.Color.FromName(value);
      }
    }
    /// <summary>
    /// Writes the pen as one &lt;pen&gt; element with attributes only, using literal values instead
    /// of factor names. Unset fields are skipped, so a pen with nothing set writes no element at
    /// all.
    /// </summary>
    internal static void OutputXml(GppPen gpen, System.Xml.XmlWriter xml) {
      // The element is opened by whichever attribute is written first, so an empty pen produces no
      // <pen> element.
      bool started = false;   // 要素開始済み判定
      if (gpen != null) {
        if (gpen._colorID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          // Color resolves through GetGppColor; since _colorID is non-zero here, this is the pen's
          // own color.
          Color color = gpen.Color;
          if (color.IsEmpty)
            xml.WriteAttributeString("color", "");
          else
            xml.WriteAttributeString("color-value", GppPen.GetColorAttributeString(color));
        }
        if (gpen._lineStyleID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          GppLineStyle lineStyle = gpen.GetGppLineStyle();
          // Writes the forms that line-style-value reads back: two fields for Solid, four for
          // every other style.
          String dashstyle = Enum.GetName(typeof(System.Drawing.Drawing2D.DashStyle), lineStyle.DashStyle);
          switch (lineStyle.DashStyle) {
            case System.Drawing.Drawing2D.DashStyle.Solid:
              xml.WriteAttributeString("line-style-value", dashstyle + "," + gpen.LineWidth.ToString());
              break;
            default:
              xml.WriteAttributeString(
                "line-style-value",
                dashstyle + "," + gpen.LineWidth.ToString() + "," +
                gpen.LongLineLength.ToString() + "," + gpen.ShortLineLength.ToString()
              );
              break;
          }
        }
        if (gpen._brushID != 0) {
          GppBrush brush = gpen.GetGppBrush();
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          // Solid brushes are written as brush-color-value and linear gradients as brush-value.
          if (brush._brushType == GppBrushFactorType.Solid) {
            Color color = gpen.BrushColor;
            if (color.IsEmpty)
              xml.WriteAttributeString("brush", "");
            else
              xml.WriteAttributeString("brush-color-value", GppPen.GetColorAttributeString(color));
          } else if (brush._brushType == GppBrushFactorType.LinearGradient) {
            GppBrushLinearGradient info = brush._brushInfo as GppBrushLinearGradient;
            if (info == null || info.Colors.Length == 0) {
              xml.WriteAttributeString("brush", "");
            } else {
              if (info.Colors.Length == 1) {
                xml.WriteAttributeString("brush-value", "LinearGradient" + "," + GppPen.GetColorAttributeString(info.Colors[0]));
              } else {
                // Builds "angle,start,[color,position]...,end" from the stored stops. A three-stop
                // brush comes out as "LinearGradient,90,Red,Blue,0.5,Green", which reads back as
                // the same stops through the six-field form.
                String brushvalue = info.Angle.ToString();
                brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[0]);
                for (int i = 1; i < info.Colors.Length - 1; i++) {
                  brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[i]);
                  brushvalue = brushvalue + "," + info.Positions[i].ToString();
                }
                brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[info.Colors.Length - 1]);
                xml.WriteAttributeString("brush-value", "LinearGradient" + "," + brushvalue);
              }
            }
          }
        }        
        if (gpen._fontID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          Font font = gpen.Font;
          // GetName(0) gives the family name for the neutral language, and the style text "Bold,
          // Italic" becomes "Bold|Italic" to match the font-value format.
          String Family  = font.FontFamily.GetName(0);
          float  Size    = font.Size;
          String Style   = font.Style.ToString().Replace(", ", "|");
          String SUnit   = font.Unit.ToString();
          xml.WriteAttributeString("font-value", Family + "," + Size.ToString() + "," + Style + "," + SUnit);
        }
        // A fill of -1 gets here with no brush and is written as an empty fill-color, which the
        // reader turns back into -1.
        if (gpen._fillBrushID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          GppBrush brush = gpen.GetGppFillBrush();
          if (brush == null) {
            xml.WriteAttributeString("fill-color", "");
          } else if (brush._brushType == GppBrushFactorType.Solid) {
            Color color = gpen.FillColor;
            if (color.IsEmpty)
              xml.WriteAttributeString("fill-color", "");
            else
              xml.WriteAttributeString("fill-color-value", GppPen.GetColorAttributeString(color));
          } else if (brush._brushType == GppBrushFactorType.LinearGradient) {
            GppBrushLinearGradient info = brush._brushInfo as GppBrushLinearGradient;
            if (info == null) {
              xml.WriteAttributeString("fill-brush", "");
            } else {
              if (info.Colors.Length == 1) {
                xml.WriteAttributeString("fill-brush-value", "LinearGradient" + "," + GppPen.GetColorAttributeString(info.Colors[0]));
              } else {
                String brushvalue = info.Angle.ToString();
                brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[0]);
                for (int i = 1; i < info.Colors.Length - 1; i++) {
                  brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[i]);
                  brushvalue = brushvalue + "," + info.Positions[i].ToString();
                }
                brushvalue = brushvalue + "," + GppPen.GetColorAttributeString(info.Colors[info.Colors.Length - 1]);
                xml.WriteAttributeString("fill-brush-value", "LinearGradient" + "," + brushvalue);
              }
            }
          }
        }
        if (gpen._frameColorID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          Color color = gpen.FrameColor;
          if (color.IsEmpty)
            xml.WriteAttributeString("frame-color", "");
          else
            xml.WriteAttributeString("frame-color-value", GppPen.GetColorAttributeString(color));
          // The frame width is written only together with a frame color.
          xml.WriteAttributeString("frame-width", gpen.FrameWidth.ToString());
        }
        if (gpen._shadowColorID != 0) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          Color color = gpen.ShadowColor;
          if (color.IsEmpty)
            xml.WriteAttributeString("shadow-color", "");
          else
            xml.WriteAttributeString("shadow-color-value", GppPen.GetColorAttributeString(color));
          // Equal offsets are written as one shadow-offset attribute, which sets both axes when
          // read back.
          if (gpen.ShadowOffsetX == gpen.ShadowOffsetY) {
            xml.WriteAttributeString("shadow-offset", gpen.ShadowOffsetX.ToString());
          } else {
            xml.WriteAttributeString("shadow-offset-x", gpen.ShadowOffsetX.ToString());
            xml.WriteAttributeString("shadow-offset-y", gpen.ShadowOffsetY.ToString());
          }
        }
        // Direction is written before base-position and side-position because the reader uses it
        // to pick their enum names.
        if (gpen.DrawDirection != GppDrawDirection.non) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          xml.WriteAttributeString("direction", Enum.GetName(typeof(GppDrawDirection), gpen.DrawDirection));
        }
        if (gpen.BasePosition != GppBasePosition.non) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          // The enum type used for the name follows DrawDirection, the same as when reading.
          if ((gpen.DrawDirection == GppDrawDirection.Horizontal) || (gpen.DrawDirection == GppDrawDirection.non)) {
            xml.WriteAttributeString("base-position", Enum.GetName(typeof(GppHorizontalBasePosition), gpen.BasePosition));
          } else {
            xml.WriteAttributeString("base-position", Enum.GetName(typeof(GppVerticalBasePosition), gpen.BasePosition));
          }
        }
        if (gpen.SidePosition != GppSidePosition.non) {
          if (started == false) {
            xml.WriteStartElement("pen");
            started = true;
          }
          if ((gpen.DrawDirection == GppDrawDirection.Horizontal) || (gpen.DrawDirection == GppDrawDirection.non)) {
            xml.WriteAttributeString("side-position", Enum.GetName(typeof(GppHorizontalSidePosition), gpen.SidePosition));
          } else {
            xml.WriteAttributeString("side-position", Enum.GetName(typeof(GppVerticalSidePosition), gpen.SidePosition));
          }
        }
        // The end tag is written only if some attribute opened the element.
        if (started) {
          xml.WriteEndElement();
        }
      }
    }
    /// <summary>
    /// Produces the inverse of GetColorAttribute: "" for Color.Empty, the name for named colors,
    /// "R:G:B" when fully opaque, otherwise "A:R:G:B". Example: FromArgb(128, 10, 20, 30) gives
    /// "128:10:20:30".
    /// </summary>
    private static string GetColorAttributeString(Color color) {
      String ret = null;
      if (color.IsEmpty)
        ret = "";
      else if (color.IsNamedColor) {
        ret = color.Name;
      } else {
        if (color.A != 255)
          ret = color.A.ToString() + ":" + color.R.ToString() + ":" + color.G.ToString() + ":" + color.B.ToString();
        else
          ret = color.R.ToString() + ":" + color.G.ToString() + ":" + color.B.ToString();
      }
      return ret;
    }
    /// <summary>
    /// Copies every setting but not _root or _penID and clears _id, so callers set the root and
    /// decide whether to preload a known pen ID.
    /// </summary>
    private void _copyFrom(GppPen Pen) {
      this._type = GppFactorType.Pen;
      this._id               = 0;
      this._colorID          = Pen._colorID;
      this._fontID           = Pen._fontID;
      this._lineStyleID      = Pen._lineStyleID;
      this._brushID          = Pen._brushID;
      this._drawDirection    = Pen._drawDirection;
      this._basePosition     = Pen._basePosition;
      this._sidePosition     = Pen._sidePosition;
      this._fillBrushID      = Pen._fillBrushID;
      this._shadowColorID    = Pen._shadowColorID;
      this._shadowOffsetX    = Pen._shadowOffsetX;
      this._shadowOffsetY    = Pen._shadowOffsetY;
      this._frameColorID     = Pen._frameColorID;
      this._frameWidth       = Pen._frameWidth;
    }
  }
}
