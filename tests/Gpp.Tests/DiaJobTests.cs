/*
 * Drives the sample diagram form by raising its control and key events by name, and checks the GPP
 * parts it builds and the pixels it paints. Colours renders the diagram box into a 450 by 260
 * bitmap and counts red, dark blue, black and other non-white pixels, which the tests compare
 * across colour modes. The cases cover creating and clearing the diagram, adding and removing
 * lines, zooming, scrolling and resizing.
 */
using System.Drawing;
using System.Windows.Forms;
using Gpp;
using Xunit;

// ダイヤ図の画面操作：ダイヤ作成、スジ表示・消去、単色・赤・青、拡大縮小、スクロール、ウィンドウのサイズ変更
public class DiaJobTests
{
	/// <summary>
	/// delta is the wheel amount, 120 per notch up and -120 per notch down; the click count is
	/// fixed at 1.
	/// </summary>
	static void Mouse(SampleDiaForm f, string box, string on, MouseButtons button, int x, int y, int delta = 0)
	{
		f.Raise(f.Field<PictureBox>(box), on, new MouseEventArgs(button, 1, x, y, delta));
	}

	static void Zoom(SampleDiaForm f, string text)
	{
		TextBox tbx = f.Field<TextBox>("tbx拡大縮小率");
		tbx.Text = text;
		// The zoom value is committed by raising a carriage-return key press on the box.
		f.Raise(tbx, "OnKeyPress", new KeyPressEventArgs('\r'));
	}

	// ダイヤ図欄に描かれた赤・紺・黒・その他（白以外）の画素数
	static int[] Colours(SampleDiaForm f)
	{
		int[] n = new int[4];
		using (Bitmap bmp = new Bitmap(450, 260))
		{
			f.Field<PictureBox>("ダイヤ図欄").DrawToBitmap(bmp, new Rectangle(0, 0, 450, 260));
			for (int x = 0; x < bmp.Width; x++)
				for (int y = 0; y < bmp.Height; y++)
				{
					// Pixels are matched by exact ARGB, so blended edge pixels of a red line count
					// as other, not as red.
					int c = bmp.GetPixel(x, y).ToArgb();
					if (c == Color.Red.ToArgb()) n[0]++;
					else if (c == Color.DarkBlue.ToArgb()) n[1]++;
					else if (c == Color.Black.ToArgb()) n[2]++;
					else if (c != Color.White.ToArgb()) n[3]++;
				}
		}
		return n;
	}

	[Fact]
	public void CreateDiagram_DrawsColumnsAndBars_AgainClearsAndResetsZoom()
	{
		using (SampleDiaForm f = new SampleDiaForm())
		{
			GppParts root = f.Form.ダイヤ図部品;
			// With no diagram yet, adding lines must leave Dia without children.
			f.Click("スジ追加ボタン");	// ダイヤ図が無い時は何もしない
			Assert.Equal(0, (root + "Dia").NumberOfChild);

			f.Click("ダイヤ作成ボタン");
			Assert.NotNull(root + "Time.HS4.TH4");
			Assert.NotNull(root + "StName.EN26");
			Assert.NotNull(root + "Dia.DEL26");
			Assert.NotNull(root + "SideBar.描画枠線図形");
			Assert.NotNull(root + "VertBar.縦バー背景");
			Assert.True(Colours(f)[3] > 0);

			Zoom(f, "200");
			// A second create at 200% clears all five groups, resets the scale to 1 and the box to
			// 100, and leaves a wholly white picture.
			f.Click("ダイヤ作成ボタン");
			foreach (string name in new[] { "Time", "StName", "Dia", "SideBar", "VertBar" })
				Assert.Equal(0, (root + name).NumberOfChild);
			Assert.Equal(1f, f.Form.scaleX);
			Assert.Equal("100", f.Field<TextBox>("tbx拡大縮小率").Text);
			Assert.Equal(new int[4], Colours(f));
		}
	}

	[Fact]
	public void Trains_ShowInColour_SingleColourRedBlue_Remove()
	{
		using (SampleDiaForm f = new SampleDiaForm())
		{
			f.Click("ダイヤ作成ボタン");
			f.Click("スジ追加ボタン");
			GppParts suji = f.Form.ダイヤ図部品 + "Dia.SUJI";
			GppObject first = suji.Get();
			// One add creates 1200 children under Dia.SUJI.
			Assert.Equal(1200, suji.NumberOfChild);
			Assert.NotNull(suji + "1M.00-I");
			Assert.NotNull(suji + "1M.15-O");
			Assert.NotNull(suji + "1M.10-N");
			int[] all = Colours(f);
			Assert.True(all[0] > 0 && all[1] > 0);
			f.Click("スジ追加ボタン");	// 二度目は何もしない
			// Getting the same first child back shows that the second add rebuilt nothing.
			Assert.Same(first, (f.Form.ダイヤ図部品 + "Dia.SUJI").Get());

			// Each mode button toggles, so a second click must give back exactly the full-colour
			// pixel counts.
			f.Click("単色描画");
			int[] black = Colours(f);
			Assert.True(black[0] == 0 && black[1] == 0 && black[2] > 0);
			f.Click("単色描画");
			Assert.Equal(all, Colours(f));

			f.Click("赤描画");
			int[] red = Colours(f);
			Assert.True(red[0] > 0 && red[1] == 0);
			f.Click("赤描画");
			Assert.Equal(all, Colours(f));
			f.Click("青描画");
			int[] blue = Colours(f);
			Assert.True(blue[0] == 0 && blue[1] > 0);
			f.Click("青描画");
			Assert.Equal(all, Colours(f));

			f.Click("スジ削除ボタン");
			Assert.Null(f.Form.ダイヤ図部品 + "Dia.SUJI");
			Assert.NotNull(f.Form.ダイヤ図部品 + "Dia.DEL0");
			int[] none = Colours(f);
			// After removal no red or dark blue remains, while other drawing stays.
			Assert.True(none[0] == 0 && none[1] == 0 && none[3] > 0);
		}
	}

	[Fact]
	public void Zoom_ByTextBoxKeptTo25To300_NotANumberIgnored_ByWheelOnDiagram()
	{
		using (SampleDiaForm f = new SampleDiaForm())
		{
			f.Click("ダイヤ作成ボタン");
			Zoom(f, "200");
			Assert.Equal(2f, f.Form.scaleX);
			Assert.Equal(2f, f.Form.scaleY);
			// Example: 200 gives scale 2 on both axes, "abc" leaves it at 2, and 500 is held at 3
			// with the box showing 300.
			Zoom(f, "abc");
			Assert.Equal(2f, f.Form.scaleX);
			Zoom(f, "500");
			Assert.Equal(3f, f.Form.scaleX);
			Assert.Equal("300", f.Field<TextBox>("tbx拡大縮小率").Text);
			Zoom(f, "300");	// 同じ倍率でもう一度
			Assert.Equal(3f, f.Form.scaleY);
			f.Click("スジ追加ボタン");                                     // スジは時刻の刻みどおりの所に
			GppParts mark = f.Form.ダイヤ図部品 + "Dia.SUJI.1101M.00-I";
			RectangleF r = f.Form.ダイヤ図描画.GetRegion(mark).GetBounds();
			// The expected centre x is stime / 3600 × 時間単位幅 × mmToPix. For example, stime 7200,
			// 時間単位幅 20 and mmToPix 4 give 2 × 20 × 4 = 160 pixels, and the mark's centre must be
			// within 3 of that.
			float grid = ((GppSampleDia.駅間スジクラス)mark.Attribute).stime / 3600F * f.Form.時間単位幅 * f.Form.mmToPix;
			Assert.InRange(r.X + r.Width / 2 - grid, -3, 3);

			// Mouse enter is raised first, as for a real pointer; one notch down then takes the
			// scale from 3 to 2.75, shown as 275.
			f.Raise(f.Field<PictureBox>("ダイヤ図欄"), "OnMouseEnter", System.EventArgs.Empty);
			Mouse(f, "ダイヤ図欄", "OnMouseWheel", MouseButtons.None, 100, 100, -120);
			Assert.Equal(2.75f, f.Form.scaleX);
			Assert.Equal("275", f.Field<TextBox>("tbx拡大縮小率").Text);
		}
	}

	[Fact]
	public void Scroll_ByRightDragOnDiagram_ScrollBarsClickDragWheel_SliderEndZooms()
	{
		using (SampleDiaForm f = new SampleDiaForm())
		{
			f.Click("ダイヤ作成ボタン");
			PictureBox time = f.Field<PictureBox>("時刻欄"), station = f.Field<PictureBox>("駅名欄"), dia = f.Field<PictureBox>("ダイヤ図欄");
			// A right drag from (200, 150) to (140, 110) moves the diagram by (-60, -40). The time
			// column follows in x and the station column in y.
			Mouse(f, "ダイヤ図欄", "OnMouseDown", MouseButtons.Right, 200, 150);
			Mouse(f, "ダイヤ図欄", "OnMouseMove", MouseButtons.Right, 140, 110);
			Mouse(f, "ダイヤ図欄", "OnMouseUp", MouseButtons.Right, 140, 110);
			Assert.Equal(new Point(-60, -40), dia.Location);
			Assert.Equal(-60, time.Left);
			Assert.Equal(-40, station.Top);

			// 横バー：クリック位置へ、ドラッグで追従、ホイールで左右
			Mouse(f, "横スクロールバー", "OnMouseDown", MouseButtons.Left, 200, 15);
			// A click on the bar to the right jumps the view further left than the drag did.
			int x = time.Left;
			Assert.True(x < -60);
			Mouse(f, "横スクロールバー", "OnMouseMove", MouseButtons.Left, 250, 15);
			Mouse(f, "横スクロールバー", "OnMouseUp", MouseButtons.Left, 250, 15);
			Assert.True(time.Left < x);
			Assert.Equal(time.Left, dia.Left);
			f.Raise(f.Field<PictureBox>("横スクロールバー"), "OnMouseEnter", System.EventArgs.Empty);
			x = time.Left;
			// One notch up on the horizontal bar moves the content left, while the same notch on
			// the vertical bar moves it down.
			Mouse(f, "横スクロールバー", "OnMouseWheel", MouseButtons.None, 250, 15, 120);
			Assert.True(time.Left < x);

			// 縦バー
			Mouse(f, "縦スクロールバー", "OnMouseDown", MouseButtons.Left, 15, 150);
			int y = station.Top;
			Mouse(f, "縦スクロールバー", "OnMouseMove", MouseButtons.Left, 15, 200);
			Mouse(f, "縦スクロールバー", "OnMouseUp", MouseButtons.Left, 15, 200);
			Assert.True(station.Top < y);
			Assert.Equal(station.Top, dia.Top);
			f.Raise(f.Field<PictureBox>("縦スクロールバー"), "OnMouseEnter", System.EventArgs.Empty);
			y = station.Top;
			Mouse(f, "縦スクロールバー", "OnMouseWheel", MouseButtons.None, 15, 200, 120);
			Assert.True(station.Top > y);

			// スライダの右端・下端を広げると縮小
			GppObjectImageFigure h = (f.Form.ダイヤ図部品 + "SideBar.描画枠線図形").Get() as GppObjectImageFigure;
			// The slider rectangle is in mm, so its right edge in pixels is Right × mmToPix.
			// Dragging that edge 40 pixels wider zooms out below 1, and dragging the bottom edge
			// does the same vertically.
			int right = (int)(h.Rect.Right * f.Form.mmToPix);
			Mouse(f, "横スクロールバー", "OnMouseDown", MouseButtons.Left, right, 15);
			Mouse(f, "横スクロールバー", "OnMouseMove", MouseButtons.Left, right + 40, 15);
			Mouse(f, "横スクロールバー", "OnMouseUp", MouseButtons.Left, right + 40, 15);
			Assert.True(f.Form.scaleX < 1f);
			GppObjectImageFigure v = (f.Form.ダイヤ図部品 + "VertBar.描画枠線図形").Get() as GppObjectImageFigure;
			int bottom = (int)(v.Rect.Bottom * f.Form.mmToPix);
			Mouse(f, "縦スクロールバー", "OnMouseDown", MouseButtons.Left, 15, bottom);
			Mouse(f, "縦スクロールバー", "OnMouseMove", MouseButtons.Left, 15, bottom + 20);
			Mouse(f, "縦スクロールバー", "OnMouseUp", MouseButtons.Left, 15, bottom + 20);
			Assert.True(f.Form.scaleY < 1f);

			// 図が欄より低いときは上端のまま
			f.Form.Size = new Size(f.Form.Width, f.Form.Height + 200);
			// With a taller window and 25% zoom the diagram is shorter than its box, so a wheel
			// down keeps both columns at top 0.
			Zoom(f, "25");
			Mouse(f, "縦スクロールバー", "OnMouseWheel", MouseButtons.None, 15, 200, -120);
			Assert.Equal(0, station.Top);
			Assert.Equal(0, dia.Top);
		}
	}

	[Fact]
	public void Resize_ColumnsBarsButtonsAndGuideLineFollow()
	{
		using (SampleDiaForm f = new SampleDiaForm())
		{
			f.Click("ダイヤ作成ボタン");
			Panel timePanel = f.Field<Panel>("時刻欄パネル"), stationPanel = f.Field<Panel>("駅名欄パネル");
			// right is the gap between the print button and the form's right edge, which must stay
			// the same after resizing.
			int w = timePanel.Width, h = stationPanel.Height, right = f.Form.Width - f.Field<Button>("印刷ボタン").Right;
			float slider = ((f.Form.ダイヤ図部品 + "SideBar.描画枠線図形").Get() as GppObjectImageFigure).Rect.Width;
			f.Form.Size = new Size(f.Form.Width + 200, f.Form.Height + 100);
			SampleDiaForm.Pump();
			Assert.Equal(w + 200, timePanel.Width);
			Assert.Equal(h + 100, stationPanel.Height);
			// The diagram panel ends up 2 pixels narrower than the time panel.
			Assert.Equal(w + 200, f.Field<Panel>("ダイヤ図欄パネル").Width + 2);
			PictureBox side = f.Field<PictureBox>("横スクロールバー"), vert = f.Field<PictureBox>("縦スクロールバー");
			// The bars are 30 pixels thick and overlap the panels by one pixel; the guide text
			// sits 14 pixels below the horizontal bar.
			Assert.Equal(new Rectangle(timePanel.Left, stationPanel.Bottom - 1, timePanel.Width, 30), side.Bounds);
			Assert.Equal(new Rectangle(timePanel.Right - 1, timePanel.Bottom - 1, 30, stationPanel.Height), vert.Bounds);
			Assert.Equal(right, f.Form.Width - f.Field<Button>("印刷ボタン").Right);
			Assert.Equal(side.Bottom + 14, f.Field<TextBox>("ガイドメッセージ").Top);
			// スライダは広がった表示幅に合わせて作り直される
			Assert.True(((f.Form.ダイヤ図部品 + "SideBar.描画枠線図形").Get() as GppObjectImageFigure).Rect.Width > slider);
		}
	}
}
