using System.Drawing;
using System.IO;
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
		GppPartsList hits = view.GetPartsOnPointer(mode, GppSelectedObject.FillFigure, new Point(10, 10));
		Assert.Equal(1, hits.Count);
		Assert.Equal("印刷用", hits[0].Name);
	}

	[Fact]
	public void XmlRoundTripKeepsSelectionAndChildren()
	{
		GppParts parts = Load();
		((GppObjectSwitchFigure)(parts + "Top.mode").Get()).SelectionName = "印刷用";
		string file = Path.GetTempFileName();
		parts.OutputXmlFile(file);

		GppParts parts2 = new GppParts(new GppRoot("ROOT"));
		parts2.InputXmlFile(file);
		File.Delete(file);
		GppObjectSwitchFigure sw = (parts2 + "Top.mode").Get() as GppObjectSwitchFigure;
		Assert.NotNull(sw);
		Assert.Equal("印刷用", sw.SelectionName);
		Assert.Equal(2, sw.Count);
		Assert.Equal("画面用", sw[0].Name);
		Assert.Equal(GppObjectType.FillFigure, sw[1].Type);
	}
}
