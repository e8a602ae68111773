/*
 * Builds parts trees from XML, writes them to a file and reads them back. It compares names,
 * types, pens and children recursively, and compares pixels rendered from the original and reread
 * trees. It also checks that drawing to a bitmap in millimetres puts figures at their coordinates
 * and erases old positions after changes. On input, it checks element locations and rejects layers
 * out of range.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Gpp;
using Xunit;

// 部品木の XML 出力 → 再入力（OutputXmlFile / InputXmlFile）と、ビットマップへの描画（SetBitmapDevice / SetView / Draw）
public class XmlRoundTripTests
{
	/// <summary>
	/// Each call with the same name gives the same path in the temp folder, and WriteAndRead
	/// deletes its file after reading it back.
	/// </summary>
	static string Temp(string name) { return Path.Combine(Path.GetTempPath(), "gpp-xml-" + name); }

	static GppParts WriteAndRead(GppParts parts)
	{
		string file = Temp("tree.xml");
		Assert.True(parts.OutputXmlFile(file));
		Assert.Contains("<root>", File.ReadAllText(file));
		// The file is read into a fresh tree with its own root, so the comparison sees only what
		// the file carried.
		GppParts read = new GppParts(new GppRoot("ROOT"));
		Assert.True(read.InputXmlFile(file));
		File.Delete(file);
		return read;
	}

	static string PenText(GppPen p)
	{
		// Joining every pen field into one string lets a single Assert.Equal show all differing
		// fields together.
		return p.Color.ToArgb() + " " + p.BrushColor.ToArgb() + " " + p.LineWidth + " " + p.DashStyle + " " + p.Font.Name + " " + p.Font.Size + " " + p.Font.Style + " " + p.Font.Unit;
	}

	// 名前・型・ペンが子まで同じ
	static void AssertSameTree(GppParts a, GppParts b)
	{
		Assert.Equal(a.Name + " " + a.Type + " " + PenText(a.Pen), b.Name + " " + b.Type + " " + PenText(b.Pen));
		Assert.Equal(a.NumberOfChild, b.NumberOfChild);
		// a + i is child i, so the recursion walks both trees in the same child order.
		for (int i = 0; i < a.NumberOfChild; i++) AssertSameTree(a + i, b + i);
	}

	static Bitmap Draw(GppParts top, float scale)
	{
		Bitmap bmp = new Bitmap(160, 120);
		GppView view = new GppView(top);
		view.SetBitmapDevice(bmp, GraphicsUnit.Millimeter);
		view.SetView(new RectangleF(0, 0, 40, 30), GraphicsUnit.Millimeter);
		// Both trees are drawn with the same bitmap size, view rectangle, scale and origin, so
		// only the tree contents can make the pixels differ.
		view.ViewScaleX = view.ViewScaleY = scale;
		view.ViewX = view.ViewY = -2;
		view.Draw(null);
		return bmp;
	}

	static void AssertSamePixels(GppParts top1, GppParts top2, float scale)
	{
		Bitmap a = Draw(top1, scale), b = Draw(top2, scale);
		int differ = 0, drawn = 0;
		for (int x = 0; x < a.Width; x++)
			for (int y = 0; y < a.Height; y++) {
				if (a.GetPixel(x, y).ToArgb() != b.GetPixel(x, y).ToArgb()) differ++;
				// drawn counts non-white pixels of the first image, so two blank drawings cannot
				// pass as equal.
				if (a.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) drawn++;
			}
		Assert.NotEqual(0, drawn);
		Assert.Equal(0, differ);
	}

	[Fact]
	public void EveryObjectTypeRoundTrips()
	{
		string image = Temp("image.png");
		// A small green PNG gives the image element a real file to load.
		using (Bitmap bmp = new Bitmap(4, 4)) { using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Green); bmp.Save(image); }
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		Assert.True(parts.InputXml(
			"<parts><pen color-value=\"Navy\" line-width=\"0.3\"/>" +                        // ルートのペン
			"<figure name=\"Top\" location=\"1,1\" brush-color-value=\"0:128:0\">" +           // 名前の無い色のブラシ
			"<switch name=\"mode\" selection=\"a\">" +
			"<fill-figure name=\"a\" brush-color-value=\"Red\"><ellipse rect=\"0,0,6,4\"/></fill-figure>" +
			"<fill-figure name=\"b\"><rectangle rect=\"0,0,6,4\"/></fill-figure></switch>" +
			"<line-figure name=\"L\" color-value=\"10:20:30\"><line point=\"0,8,10,8,10,12\"/><curve point=\"10,12,12.5,14,14,14,16,12\"/><line point=\"16,12,16,16,10,16\"/><close/>" +   // 線に続く曲線と、閉じる線
			"<polygon point=\"12,0,16,0,16,4,14,6,12,4\"/><ellipse rect=\"18,0,6,4\"/><curve point=\"0,20,4,20,4,24,0,24\"/><close/></line-figure>" +
			"<line-figure name=\"H\" transparent=\"true\"><line point=\"0,0,1,1\"/></line-figure>" +
			"<fill-figure name=\"F\" brush-color-value=\"200:100:0\"><rectangle rect=\"0,14,4,4\"/><ellipse rect=\"6,14,8,4\"/></fill-figure>" +
			"<text name=\"T\" location=\"20.5,10\" string=\"Ab\" font-value=\"IPAGothic,4,Bold|Italic,Millimeter\"/>" +
			"<image name=\"I\" rect=\"20,16.5,4,4\" bitmap=\"" + image + "\"/></figure>" +
			"<figure clone=\"Top\" name=\"Top2\"/></parts>"));
		(parts + "Top2.I").Renew();                                                         // 複写された画像
		((GppObjectSwitchFigure)(parts + "Top2.mode").Renew()).SelectionName = "b";

		(parts + "Top.H").Get().Attribute = "H";
		GppObject copy = (parts + "Top2.H").Renew();
		Assert.True(copy.Transparent);                                                      // 複写しても透過と独自情報はそのまま
		Assert.Equal("H", copy.Attribute);
		// Writing and reading under a culture whose decimal separator is a comma checks that
		// values such as 0.3 and 12.5 survive. finally restores the culture for later code.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");                               // 小数点が "," の地域設定
		GppParts read;
		try { read = WriteAndRead(parts); } finally { CultureInfo.CurrentCulture = culture; }
		AssertSameTree(parts, read);
		Assert.Equal(Color.Navy.ToArgb(), read.Pen.Color.ToArgb());
		// The clone's image was renewed before writing, so this checks that the clone's own image
		// is written and loaded again.
		Assert.NotNull(((GppObjectImageFigure)(read + "Top2.I").Get()).Image);
		AssertSamePixels(parts + "Top", read + "Top", 1);
		// Top2's switch selects b, so each tree is compared only with its own reread copy, not
		// with Top.
		AssertSamePixels(parts + "Top2", read + "Top2", 1);
	}

	[Fact]
	public void BitmapDeviceDrawsFigureAtItsMillimetres()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		// Red box from (10,5) to (20,15) mm; the blue 4x3 rectangle at (10,16) sits in a figure
		// offset by 20, so it shows at x 30 to 34.
		Assert.True(parts.InputXml("<parts><figure name=\"Top\"><fill-figure name=\"box\" brush-color-value=\"Red\"><rectangle rect=\"10,5,10,10\"/></fill-figure>" +
			"<figure offset=\"20,0\"><fill-figure brush-color-value=\"Blue\"><rectangle rect=\"10,16,4,3\"/></fill-figure></figure></figure></parts>"));
		Bitmap bmp = new Bitmap(200, 100);
		GppView view = new GppView(parts + "Top");
		view.SetBitmapDevice(bmp, GraphicsUnit.Millimeter);
		view.SetView(new RectangleF(0, 0, 40, 20), GraphicsUnit.Millimeter);
		view.BackgroundColor = Color.Yellow;
		view.Draw(null);
		float dpmm = Graphics.FromImage(bmp).DpiX / 25.4f;                                // 1mm のドット数
		// If DpiX is 96, dpmm is about 3.78, so at(11,6) reads pixel (41,22).
		Func<float, float, int> at = (x, y) => bmp.GetPixel((int)(x * dpmm), (int)(y * dpmm)).ToArgb();
		Assert.Equal(Color.Red.ToArgb(), at(11, 6));
		Assert.Equal(Color.Red.ToArgb(), at(19, 14));
		// These points lie just left of, right of and below the box, so they show the yellow
		// background.
		Assert.Equal(Color.Yellow.ToArgb(), at(9, 10));
		Assert.Equal(Color.Yellow.ToArgb(), at(21, 10));
		Assert.Equal(Color.Yellow.ToArgb(), at(15, 16));
		Assert.Equal(Color.Blue.ToArgb(), at(31, 17));                                        // 移動位置 offset だけの図形

		// 変えてから描く前に消す
		GppParts top = new GppParts(parts + "Top", view);
		(top + "box").Renew();
		(top + "box").Remove();
		view.Draw(null);
		Assert.Equal(Color.Yellow.ToArgb(), at(11, 6));

		// Get で動かして再表示すると元の所は消える
		((GppObjectFigure)(top + 0).Get()).OffsetX = 0;
		(top + 0).ReDisplay();
		view.Draw(null);
		// With the offset set to 0, the blue rectangle moves back to x 10 to 14 and its old spot
		// at x 31 is cleared.
		Assert.Equal(Color.Yellow.ToArgb(), at(31, 17));
		Assert.Equal(Color.Blue.ToArgb(), at(11, 17));
		view.SetBitmapDevice(new Bitmap(10, 10), GraphicsUnit.Millimeter);              // 描いた絵は呼び出し側のもの
		// at still reads bmp, so giving the view a new device leaves the earlier picture
		// unchanged.
		Assert.Equal(Color.Blue.ToArgb(), at(11, 17));

		// ビューのトップの図形自身を動かしても元の所は消える
		GppView own = new GppView(top + 0);
		own.SetBitmapDevice(bmp, GraphicsUnit.Millimeter);
		own.SetView(new RectangleF(0, 0, 40, 20), GraphicsUnit.Millimeter);
		own.Draw(null);
		((GppObjectFigure)new GppParts(top + 0, own).Renew()).OffsetX = 20;
		own.Draw(null);
		// This view sets no background colour, and the spot the figure left is expected to read
		// white.
		Assert.Equal(Color.White.ToArgb(), at(11, 17));
		Assert.Equal(Color.Blue.ToArgb(), at(31, 17));

		// バッファ無しのデバイスのままピクチャボックスへ
		PictureBox box = new PictureBox();
		box.Size = new Size(200, 100);
		view = new GppView(parts + "Top");
		// Nothing is asserted here; the test only requires Draw to finish on a window's Graphics.
		view.SetDevice(box.CreateGraphics(), GraphicsUnit.Millimeter);
		view.SetView(box);
		view.Draw(null);
	}

	[Fact]
	public void ElementLocationIsAddedOnce_LayerOutOfRangeIsReported()
	{
		GppParts parts = new GppParts(new GppRoot("ROOT"));
		Assert.True(parts.InputXml("<parts><line-figure name=\"L\"><line location=\"10,0\" point=\"0,0,5,0\"/>" +
			"<line location=\"10,0\" point=\",5,,8\"/></line-figure></parts>"));                // 省いた x はペン位置のまま
		// The first line ends at (15,0). In the second, the omitted x keeps 15 rather than gaining
		// the location again, and y is 8, giving (15,8).
		Assert.Equal(new PointF(15, 8), ((GppObjectLineFigure)(parts + "L").Get()).LinePath.GetLastPoint());

		// Layer 300 on the root or on a figure makes InputXml fail, and the root's error message
		// names the attribute and value.
		foreach (string xml in new string[] { "<parts><root layer=\"300\"/></parts>", "<parts><figure layer=\"300\"/></parts>" }) {
			parts = new GppParts(new GppRoot("ROOT"));
			Assert.False(parts.InputXml(xml));
			Assert.Contains("属性定義異常 layer=300", parts.Root.ErrorMessage);
		}
	}
}
