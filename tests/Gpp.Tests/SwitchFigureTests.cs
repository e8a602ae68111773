/*
 * Loads a parts tree whose figure holds a switch with two filled 20x20 squares, named 画面用 and 印刷用.
 * It draws the tree into a bitmap and checks that only the selected child is painted. After
 * changing the selection and redisplaying, the other child's colour appears, and a pointer hit
 * test reports only the visible child.
 */
using System.Drawing;
using Gpp;
using Xunit;

public class SwitchFigureTests
{
	const string Xml =
		"<parts><figure name=\"Top\">" +
		"<switch name=\"mode\" selection=\"画面用\">" +
		"<fill-figure name=\"画面用\" brush-color-value=\"Red\"><rectangle rect=\"0,0,20,20\"/></fill-figure>" +
		"<fill-figure name=\"印刷用\" brush-color-value=\"Blue\"><rectangle rect=\"0,0,20,20\"/></fill-figure>" +
		"</switch></figure></parts>";

	static GppParts Load()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		parts.InputXml(Xml);
		return parts;
	}

	[Fact]
	public void DrawsOnlySelectedChild()
	{
		GppParts parts = Load();
		GppView view = new GppView(parts + "Top");
		Bitmap bmp = new Bitmap(40, 40);
		view.SetBitmapDevice(bmp, GraphicsUnit.Pixel);
		view.Draw(null);
		Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 10).ToArgb());

		GppParts mode = new GppParts(parts + "Top.mode", view);
		((GppObjectSwitchFigure)mode.Get()).SelectionName = "印刷用";
		mode.ReDisplay();
		view.Draw(null);
		Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
		// The point (10,10) lies inside both squares, so a single hit shows that the unselected
		// child is left out of the hit test.
		GppPartsList hits = view.GetPartsOnPointer(mode, GppSelectedObject.FillFigure, new Point(10, 10));
		Assert.Equal(1, hits.Count);
		Assert.Equal("印刷用", hits[0].Name);
	}
}
