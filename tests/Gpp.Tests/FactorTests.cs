/*
 * Checks that the colour, brush, font and line-style tables give one ID to each distinct value,
 * and that names registered on a root are found by factor type. Pens built on the same GppRoot
 * share its tables, so IDs from different pens can be compared. Each test makes its own root, so
 * IDs and names from one test never reach another. XML-defined names follow the same tables, but a
 * name defined inside an element is dropped when that element ends.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Gpp;
using Xunit;

// 要素テーブル（色・ブラシ・フォント・線種）と名前表
public class FactorTests
{
    [Fact]
    public void EqualFactorsShareOneIdAndDifferentOnesDoNot()
    {
        GppRoot root = new GppRoot("R");
        GppPen a = new GppPen(root), b = new GppPen(root), c = new GppPen(root);
        // Color's own equality treats the named Color.Red and the unnamed FromArgb(255,0,0) as
        // different. The test still expects one ColorID, so the table must match on the colour
        // value.
        a.Color = Color.Red; b.Color = Color.FromArgb(255, 0, 0); c.Color = Color.Blue;
        Assert.Equal(a.ColorID, b.ColorID);
        Assert.NotEqual(a.ColorID, c.ColorID);

        a.BrushColor = Color.Red; b.BrushColor = Color.Red; c.BrushColor = Color.Blue;
        Assert.Equal(a.BrushID, b.BrushID);
        Assert.NotEqual(a.BrushID, c.BrushID);

        a.SetFont("IPAGothic", 3, FontStyle.Regular, GraphicsUnit.Millimeter);
        b.SetFont("IPAGothic", 3, FontStyle.Regular, GraphicsUnit.Millimeter);
        // Only FontStyle differs between b and c, so a different FontID shows that style is part
        // of what is matched.
        c.SetFont("IPAGothic", 3, FontStyle.Bold, GraphicsUnit.Millimeter);
        Assert.Equal(a.FontID, b.FontID);
        Assert.NotEqual(a.FontID, c.FontID);

        // c gets the same 0.5 width as a but no dash settings. A different ID shows that dash
        // style and dash values count in the match, not just the width.
        a.SetLineStyle(0.5f, DashStyle.Dash, 1, 0.5f); b.SetLineStyle(0.5f, DashStyle.Dash, 1, 0.5f); c.SetLineStyle(0.5f);
        Assert.Equal(a.LineStyleID, b.LineStyleID);
        Assert.NotEqual(a.LineStyleID, c.LineStyleID);

        // 同じ設定のペンは同じペンID
        Assert.Equal(new GppPen(root, a).PenID, new GppPen(root, a.Clone() as GppPen).PenID);
        Assert.NotEqual(a.PenID, c.PenID);

        // 登録したペンは後から変えた写し元に引きずられない
        GppPen y = new GppPen(root);
        y.Color = Color.Yellow;
        GppPen q = new GppPen(root, y);
        // The ID is read while q is still yellow. The final check reads the table entry by that
        // ID, not q itself.
        int id = q.PenID;
        q.Color = Color.Green;
        Assert.Equal(Color.Yellow.ToArgb(), root.pens.Get(id).Color.ToArgb());

        // 線幅だけ変えても破線のまま
        a.LineWidth = 0.4f;
        // a was given DashStyle.Dash above; only the width changes here, and the dash settings
        // must survive it.
        Assert.Equal(DashStyle.Dash, a.DashStyle);
        Assert.Equal(0.4f, a.LineWidth);
    }

    [Fact]
    public void NamedFactorsAreFoundByNameAndType()
    {
        GppRoot root = new GppRoot("R");
        GppPen pen = new GppPen(root);
        // All four factors share the name "線". Lookup is by type and name, so they do not
        // overwrite each other.
        pen.AddColor("線", Color.Red);
        pen.AddBrush("線", Color.Green);
        pen.AddFont("線", "IPAGothic", 2, FontStyle.Italic, GraphicsUnit.Millimeter);
        pen.AddLineStyle("線", 0.7f);

        GppPen user = new GppPen(root);
        user.SetColor("線"); user.SetBrush("線"); user.SetFont("線"); user.SetLineStyle("線");
        Assert.Equal(Color.Red.ToArgb(), user.Color.ToArgb());
        Assert.Equal(Color.Green.ToArgb(), user.BrushColor.ToArgb());
        Assert.Equal(FontStyle.Italic, user.Font.Style);
        Assert.Equal(0.7f, user.LineWidth);
        // The same name returns a GppColor for the Color type and a GppBrush for the Brush type.
        // An unknown name returns null.
        Assert.IsType<GppColor>(root.factors.Get(GppFactorType.Color, "線"));
        Assert.IsType<GppBrush>(root.factors.Get(GppFactorType.Brush, "線"));
        Assert.Null(root.factors.Get(GppFactorType.Color, "無い"));

        // 未定義の名前は無視される
        user.SetColor("無い");
        // The unknown name leaves the colour set earlier in place; it is not reset.
        Assert.Equal(Color.Red.ToArgb(), user.Color.ToArgb());
    }

    [Fact]
    public void NameDefinedInAnElementIsGoneAfterIt()
    {
        GppParts parts = new GppParts(new GppRoot("R"));
        // The colour and line-style names are defined inside <element>. Figure A inside it can use
        // them; figure B after the element cannot.
        Assert.True(parts.InputXml(
            "<parts><element><pen><color name=\"一時\" value=\"Red\"/><line-style value=\"DashDot,0.1,1,0.5\" name=\"鎖線\"/></pen>" +
            "<figure name=\"A\" color=\"一時\" line-style=\"鎖線\" line-width=\"0.3\"/></element>" +
            "<figure name=\"B\" color=\"一時\"/></parts>"));
        Assert.Equal(Color.Red.ToArgb(), (parts + "A").Pen.Color.ToArgb());
        Assert.Equal(DashStyle.DashDot, (parts + "A").Pen.DashStyle);
        Assert.Equal(0.3f, (parts + "A").Pen.LineWidth);
        // B's colour name no longer resolves, so its pen keeps ColorID 0.
        Assert.Equal(0, (parts + "B").Pen.ColorID);
        // The name is also gone from the root's name table, not just hidden from B.
        Assert.Null(parts.Root.factors.Get(GppFactorType.Color, "一時"));
    }

    [Fact]
    public void GradientBrushFromXmlKeepsItsColours()
    {
        GppParts parts = new GppParts(new GppRoot("R"));
        // brush-value gives the angle 90, then colours with an optional position between them:
        // Red, Yellow at 0.3, Blue. The asserts expect the end colours to be placed at 0 and 1.
        Assert.True(parts.InputXml("<parts><text name=\"T\" string=\"x\" brush-value=\"LinearGradient,90,Red,Yellow,0.3,Blue\"/></parts>"));
        GppBrush brush = (parts + "T").Pen.GetGppBrush();
        GppBrushLinearGradient info = brush._brushInfo as GppBrushLinearGradient;
        Assert.Equal(GppBrushFactorType.LinearGradient, brush._brushType);
        Assert.Equal(90f, info.Angle);
        Assert.Equal(new[] { Color.Red.ToArgb(), Color.Yellow.ToArgb(), Color.Blue.ToArgb() },
                     System.Array.ConvertAll(info.Colors, c => c.ToArgb()));
        Assert.Equal(new[] { 0f, 0.3f, 1f }, info.Positions);
        // The .NET brush is only built for a given rectangle. Here a 10x10 area is used just to
        // check its type.
        Assert.IsType<LinearGradientBrush>(brush.GetLinearGradientBrush(new RectangleF(0, 0, 10, 10)));
    }
}
