/*
 * Tests hit-testing across layers, list lookup by shared object, child reordering and removal, and
 * layout clones, path names and bounds. Most tests load one small tree: a 2-wide line at y=20 on
 * layer 0, and a figure on layer 3 placed at (30,20) holding a "■" text. At (30,20) the text
 * therefore sits on top of the line. Hit lists are expected top layer first. Removing or
 * reordering children renumbers the remaining ones.
 */
using System.Drawing;
using Gpp;
using Xunit;

public class PartsListTests
{
	// 線（層 0）と、その上に重なる文字（層 3 の図形の子）
	const string Xml =
		"<parts><figure name=\"Top\">" +
		"<line-figure name=\"line\" line-style-value=\"Solid,2\"><line point=\"0,20,80,20\"/></line-figure>" +
		"<figure name=\"label\" layer=\"3\" location=\"30,20\"><text name=\"text\" string=\"■\" font-value=\"IPAGothic,16,Regular,Pixel\"/></figure>" +
		"</figure></parts>";

	/// <summary>
	/// Returns the "Top" child, not the root parts, so paths in the tests start below Top.
	/// </summary>
	static GppParts Load()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		parts.InputXml(Xml);
		return parts + "Top";
	}

	[Fact]
	public void GetPartsOnPointer_ReturnsLineAndTextTopLayerFirst()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		// Adds an empty clipping frame as a last child of Top. The later checks show it adds no
		// hits.
		parts.InputXml(Xml.Replace("</figure></parts>", "<figure name=\"frame\" rect=\"50,22,20,10\" clipping=\"true\"/></figure></parts>"));	// 中身の無いクリッピング枠
		GppView view = new GppView(parts + "Top");
		view.SetBitmapDevice(new Bitmap(100, 50), GraphicsUnit.Pixel);
		view.SetView(new RectangleF(0, 0, 100, 50));
		view.Draw(null);

		// PartsAll1ParentOnly returns the parts under the pointer, ordered from the highest layer
		// down.
		GppPartsList hits = view.GetPartsOnPointer(null, GppSelectedObject.PartsAll1ParentOnly, new Point(30, 20));
		Assert.Equal(2, hits.Count);
		Assert.Equal(GppObjectType.PartsForegroundText, hits[0].Type);
		// hits[0] is the text part; subtracting 1 steps up to its parent figure, "label".
		Assert.Equal("label", (hits[0] - 1).Name);
		Assert.Equal(GppObjectType.PartsForeground, hits[1].Type);
		Assert.Equal("line", hits[1].Name);
		// (60,40) is clear of the line at y=20 and of the text.
		Assert.Equal(0, view.GetPartsOnPointer(null, GppSelectedObject.PartsAll1ParentOnly, new Point(60, 40)).Count);
		// With GppSelectedObject.None nothing is reported, even at a point inside the frame's rect
		// values.
		Assert.Equal(0, view.GetPartsOnPointer(null, GppSelectedObject.None, new Point(60, 27)).Count);

		GppView hidden = view.New();                                   // 層 3 を隠した別のビュー
		// hidden is a separate view made from view. Turning off layer 3 there must not change what
		// view reports.
		hidden.LayerDisplayFlag[3] = false;
		Assert.Equal(2, view.GetPartsOnPointer(null, GppSelectedObject.PartsAll1ParentOnly, new Point(30, 20)).Count);
		// With the text hidden, the line becomes the first hit in hidden.
		Assert.Equal("line", hidden.GetPartsOnPointer(null, GppSelectedObject.PartsAll1ParentOnly, new Point(30, 20))[0].Name);
	}

	[Fact]
	public void PartsList_FindsBySameObject_ChildRemoveShifts()
	{
		GppParts top = Load();
		GppPartsList list = new GppPartsList();
		list.Add(top + "line");
		list.Add(top + "label");
		// This reaches the label figure through its child, giving a different GppParts that refers
		// to the same object. list.Get finds the entry already stored by object.
		GppParts label = (top + "label.text") - 1;		// 同じオブジェクトの別の部品
		Assert.Same(list[1], list.Get(label));
		// An empty segment in a dotted path resolves to nothing.
		Assert.Null(top + "label..text");

		(top + "line").OrderToTop();
		(top + 0).Remove();
		// OrderToTop moved line after label, so index 0 removed label. The remaining child then
		// moves to index 0 in both the indexer and Childs.
		Assert.Equal(1, top.NumberOfChild);
		Assert.Equal("line", (top + 0).Name);
		Assert.Equal("line", top.Childs(0).Name);
		(top + "line").Remove();
		Assert.Equal(0, top.NumberOfChild);
	}

	[Fact]
	public void ObjectAndLayoutLists_EnumerateAfterRemove_LayoutCloneHasEachChildOnce()
	{
		GppParts top = Load();
		GppParentLayout layout = (GppParentLayout)top.currentLayout;
		GppObjectList objects = new GppObjectList();
		GppLayoutList layouts = new GppLayoutList();
		// Adds the same object and the same layout three times each. After one removal from each
		// list, enumeration must yield 2 + 2.
		for (int i = 0; i < 3; i++) { objects.Add(top.Get()); layouts.Add(layout); }
		objects.Remove(0);
		layouts.Remove(0);
		int n = 0;
		foreach (GppObject o in objects) n++;
		foreach (GppLayout l in layouts) n++;
		Assert.Equal(4, n);

		// 複写したレイアウトの子は 1 回ずつで、親は複写先
		GppParentLayout clone = (GppParentLayout)layout.Clone(null);
		// Top has two children, line and label, so the clone must hold each once. The clone's
		// children point to the clone as their parent, not to the original.
		Assert.Equal(2, clone.Count);
		Assert.Same(clone, clone[1].ParentLayout);
	}

	[Fact]
	public void LayoutPathNamesUnnamedParentByItsIndex_RectAndBoundsApart_EmptyBoundsStayEmpty()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		parts.InputXml("<parts><figure name=\"Top\"><figure/><figure>" +
			"<line-figure name=\"line\" line-style-value=\"Solid,2\"><line point=\"0,20,80,20\"/></line-figure>" +
			"<fill-figure name=\"flat\"><polygon point=\"10,10,20,10,30,10\"/></fill-figure></figure></figure></parts>");
		// The integer 1 picks Top's second child, which is an unnamed figure.
		GppParts line = parts + "Top" + 1 + "line";
		Assert.Equal("ROOT.Top.[1].line", line.ToString());          // 名前の無い親は親自身の位置で
		// Removing a key from an empty dictionary returns false rather than throwing.
		Assert.False(new GppNameToLayoutDictionary().Remove(""));

		GppView view = new GppView(parts + "Top");
		view.SetBitmapDevice(new Bitmap(100, 50), GraphicsUnit.Pixel);
		view.SetView(new RectangleF(0, 0, 100, 50));
		GppBounds rect = line.currentLayout.GetRect(view);
		// The comparison is to 3 decimal places.
		Assert.Equal(rect.Width + 2, line.currentLayout.GetBounds(view).Width, 3);   // 境界は領域の外側 1 ずつ
		// The polygon's points all lie on y=10, so it has no area. Its bounds are expected to stay
		// empty rather than grow by the margin.
		Assert.True((parts + "Top" + 1 + "flat").currentLayout.GetBounds(view).IsEmpty);

		Assert.Throws<System.InvalidProgramException>(() => new GppView(null));
		Assert.Throws<System.InvalidProgramException>(() => new GppView(line));
		// Besides throwing, the failed view construction leaves its message in the root's
		// ErrorMessage.
		Assert.Contains("親型ではありません", parts.Root.ErrorMessage);
	}

	[Fact]
	public void BoundsFollowPenChanges_TextAlignmentAndLineShadow()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		parts.InputXml("<parts><text name=\"T\" rect=\"0,0,60,10\" string=\"Ab\" font-value=\"IPAGothic,4,Regular,Millimeter\"/>" +
			"<line-figure name=\"L\" line-width=\"1\"><line point=\"0,0,10,0\"/></line-figure></parts>");
		GppParts text = parts + "T", line = parts + "L";
		// These are recorded before any change: the left edge of the centred text and the right
		// end of the line.
		float centred = text.Bounds.xs, end = line.Bounds.xe;
		GppObject fig = text.Renew();
		GppPen pen = fig.Pen;
		pen.SidePosition = GppSidePosition.Left;
		// The pen is read, changed and assigned back. The test expects Bounds to follow only after
		// this assignment.
		fig.Pen = pen;
		Assert.True(text.Bounds.xs < centred);                       // 左寄せに組み直す
		fig = line.Renew();
		pen = fig.Pen;
		pen.ShadowColor = Color.Gray;
		pen.ShadowOffsetX = pen.ShadowOffsetY = 3;
		fig.Pen = pen;
		// A shadow offset of 3 moves the right edge out by exactly 3.
		Assert.Equal(end + 3, line.Bounds.xe, 3);                    // 影の分広がる
	}
}
