/*
 * Exercises selection on the diagram picture box. Its protected mouse handlers are called through
 * SampleDiaForm.Raise, at points taken from each segment's drawn region. Each test opens a form
 * with the diagram and trains already built, then hovers, clicks or uses the context menu. It then
 * checks SelParts, the segment pens and the figure positions. Moves are checked by turning a
 * 30-pixel drag into millimetres with pixToMM and scaleX.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Gpp;
using Xunit;

// ダイヤ図欄でのスジの選択とメニュー操作（ホバー、クリック選択、右クリックメニュー、列番移動）
public class SelectionTests
{
	// ダイヤ作成とスジ表示を済ませたフォーム
	static SampleDiaForm Open()
	{
		SampleDiaForm f = new SampleDiaForm();
		f.Click("ダイヤ作成ボタン");
		f.Click("スジ追加ボタン");
		return f;
	}

	static GppParts Train(SampleDiaForm f, string name)
	{
		// Resolves to null once the train has been deleted, which the delete tests rely on.
		return f.Form.ダイヤ図部品 + ("Dia.SUJI." + name);
	}

	// 区間の中点
	static Point Mid(SampleDiaForm f, GppParts segment)
	{
		// Centre of the segment's drawn region, rounded to whole pixels for the mouse event.
		RectangleF r = f.Form.ダイヤ図描画.GetRegion(segment).GetBounds();
		return Point.Round(new PointF(r.X + r.Width / 2, r.Y + r.Height / 2));
	}

	// 列車の最初の区間（子の [0] は SUJI、[1] が最初の SEL-SUJI）の中点
	static Point OnTrain(SampleDiaForm f, string name)
	{
		return Mid(f, Train(f, name) + 1);
	}

	static void Mouse(SampleDiaForm f, string on, MouseButtons button, Point p)
	{
		// Sends a single click count and zero wheel delta at p.
		f.Raise(f.Field<PictureBox>("ダイヤ図欄"), on, new MouseEventArgs(button, 1, p.X, p.Y, 0));
	}

	// 列車にカーソルを合わせ、右クリックしてメニュー項目を選ぶ
	static void Menu(SampleDiaForm f, Point p, int item)
	{
		// Leaving the train first clears the hover, which drops the menu. The next move then
		// prepares the menu for p.
		Mouse(f, "OnMouseMove", MouseButtons.None, Empty);
		Mouse(f, "OnMouseMove", MouseButtons.None, p);
		Mouse(f, "OnMouseDown", MouseButtons.Right, p);
		// Menu items are chosen by position, and the items shown depend on what is selected.
		f.Field<ContextMenuStrip>("PopupMenu").Items[item].PerformClick();
		SampleDiaForm.Pump();
	}

	/// <summary>
	/// A point the tests rely on to hit no train.
	/// </summary>
	static readonly Point Empty = new Point(20, 100);

	[Fact]
	public void Hover_ShowsTrainNumberAndPreparesMenu()
	{
		using (SampleDiaForm f = Open())
		{
			PictureBox dia = f.Field<PictureBox>("ダイヤ図欄");
			Mouse(f, "OnMouseMove", MouseButtons.None, OnTrain(f, "3M"));
			Assert.Equal("3M", f.Field<ToolTip>("DiaToolTip").GetToolTip(dia));
			Assert.Same(f.Field<ContextMenuStrip>("PopupMenu"), dia.ContextMenuStrip);
			// The first item's text starts with the train number and a space.
			Assert.StartsWith("3M ", dia.ContextMenuStrip.Items[0].Text);
			Assert.Equal("全 選 択", dia.ContextMenuStrip.Items[2].Text);

			Mouse(f, "OnMouseMove", MouseButtons.None, Empty);
			Assert.Equal("", f.Field<ToolTip>("DiaToolTip").GetToolTip(dia));
			// Leaving the train removes the tooltip and detaches the menu.
			Assert.Null(dia.ContextMenuStrip);
		}
	}

	[Fact]
	public void Click_SelectsSegmentInSelectionColorBlinking_AgainReleases()
	{
		using (SampleDiaForm f = Open())
		{
			GppParts seg = Train(f, "3M") + 1;
			GppObjectLineFigure line = (GppObjectLineFigure)seg.Get();
			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "3M"));
			Assert.Equal(1, f.Form.SelParts.Count);
			Assert.Equal(seg.ID, f.Form.SelParts[0].ID);
			// The selected segment is drawn in Lime.
			Assert.Equal(Color.Lime.ToArgb(), line.Pen.Color.ToArgb());

			// The blink handler is called directly with null sender and args. The test expects
			// each call to flip Transparent.
			MethodInfo tick = typeof(GppSampleDia.GppSampleDia).GetMethod("IntervalTimerCall", BindingFlags.Instance | BindingFlags.NonPublic);
			tick.Invoke(f.Form, new object[] { null, null });
			bool first = line.Transparent;
			tick.Invoke(f.Form, new object[] { null, null });
			Assert.NotEqual(first, line.Transparent);

			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "3M"));
			Assert.Equal(0, f.Form.SelParts.Count);
			// A second click releases the segment, and the test expects it to be left transparent.
			Assert.True(line.Transparent);
		}
	}

	[Fact]
	public void ClickOnEmptyPlace_SelectsNothing_AndEndsStartedMove()
	{
		using (SampleDiaForm f = Open())
		{
			Mouse(f, "OnMouseDown", MouseButtons.Left, Empty);
			Assert.Equal(0, f.Form.SelParts.Count);

			// Item 4 starts a move, which selects segments. A click on empty space ends the move,
			// clears the selection and resets SujiOpeFlag to 0.
			Menu(f, OnTrain(f, "3M"), 4);		// 移　動
			Assert.NotEqual(0, f.Form.SelParts.Count);
			Mouse(f, "OnMouseDown", MouseButtons.Left, Empty);
			Assert.Equal(0, f.Form.SelParts.Count);
			Assert.Equal(0, f.Form.SujiOpeFlag);
		}
	}

	[Fact]
	public void Menu_SelectAllCancelMoveDelete()
	{
		using (SampleDiaForm f = Open())
		{
			GppParts train = Train(f, "3M");
			int segments = 0;
			// Counts the train's SEL- children, which select-all is expected to select.
			for (int i = 0; i < train.NumberOfChild; i++)
			{
				if ((train + i).Name.StartsWith("SEL-")) segments++;
			}
			Menu(f, OnTrain(f, "3M"), 2);		// 全 選 択
			Assert.Equal(segments, f.Form.SelParts.Count);
			// On a segment that is already selected, item 0 releases the selection.
			Menu(f, OnTrain(f, "3M"), 0);		// 選択解除（選択済みの区間のメニュー）
			Assert.Equal(0, f.Form.SelParts.Count);

			// 一区間を選択した列車を、別の区間（名前で引くと最後の SEL-SUJI）のメニューで削除
			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "15M"));
			Menu(f, Mid(f, Train(f, "15M") + "SEL-SUJI"), 5);	// 削　除
			Assert.Null(Train(f, "15M"));
			Assert.Equal(0, f.Form.SelParts.Count);

			Point p = OnTrain(f, "3M");
			Menu(f, p, 4);						// 移　動
			Mouse(f, "OnMouseDown", MouseButtons.Left, p);
			Mouse(f, "OnMouseMove", MouseButtons.Left, new Point(p.X + 30, p.Y));
			Mouse(f, "OnMouseUp", MouseButtons.Left, new Point(p.X + 30, p.Y));
			// A 30-pixel drag must move the train's figure by 30 * pixToMM / scaleX, to 3 decimal
			// places.
			Assert.Equal(30 * f.Form.pixToMM / f.Form.scaleX, ((GppObjectFigure)train.Get()).Sx, 3);
			Assert.Equal(0, f.Form.SelParts.Count);
		}
	}

	[Fact]
	public void Menu_MoveAndDeleteSelected()
	{
		using (SampleDiaForm f = Open())
		{
			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "3M"));
			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "15M"));
			Point p = OnTrain(f, "3M");
			// With two trains selected, the menu offers the bulk items instead.
			Menu(f, p, 1);						// 一括移動
			Mouse(f, "OnMouseDown", MouseButtons.Left, p);
			Mouse(f, "OnMouseMove", MouseButtons.Left, new Point(p.X + 30, p.Y));
			Mouse(f, "OnMouseUp", MouseButtons.Left, new Point(p.X + 30, p.Y));
			Assert.Equal(0, f.Form.SelParts.Count);
			Assert.Equal(30 * f.Form.pixToMM / f.Form.scaleX, ((GppObjectFigure)Train(f, "3M").Get()).Sx, 3);
			Assert.Equal(30 * f.Form.pixToMM / f.Form.scaleX, ((GppObjectFigure)Train(f, "15M").Get()).Sx, 3);

			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "3M"));
			Mouse(f, "OnMouseDown", MouseButtons.Left, OnTrain(f, "15M"));
			Menu(f, OnTrain(f, "3M"), 2);		// 一括削除
			Assert.Null(Train(f, "3M"));
			Assert.Null(Train(f, "15M"));
			Assert.Equal(0, f.Form.SelParts.Count);
		}
	}

	[Fact]
	public void DragTrainNumber_MovesLabel()
	{
		using (SampleDiaForm f = Open())
		{
			// 列番のある最初の列車の列番図形（名前 "NN-N"）と、その文字の上の一点
			GppParts suji = f.Form.ダイヤ図部品 + "Dia.SUJI", name = null;
			// Scans trains in order. The inner loop keeps the last "-N" child of the first train
			// that has one.
			for (int i = 0; name == null; i++)
			{
				for (int j = 0; j < (suji + i).NumberOfChild; j++)
				{
					if ((suji + i + j).Name.EndsWith("-N")) name = suji + i + j;
				}
			}
			// Child 0 of the label figure is its text.
			GraphicsPath text = f.Form.ダイヤ図描画.GetRegion(name + 0);
			RectangleF r = text.GetBounds();
			Point p = Point.Empty;
			// Rows are scanned from the top and each row left to right. The first pixel inside the
			// text path becomes the grab point.
			for (int y = (int)r.Top; p.IsEmpty; y++)
			{
				for (int x = (int)r.Left; x < r.Right && p.IsEmpty; x++)
				{
					if (text.IsVisible(x, y)) p = new Point(x, y);
				}
			}
			GppObjectFigure label = (GppObjectFigure)name.Get();
			PointF start = new PointF(label.Sx, label.Sy);

			Mouse(f, "OnMouseDown", MouseButtons.Left, p);
			// The test expects the label on layer 4 while dragged and back on layer 3 after the
			// drop.
			Assert.Equal(4, label.LayerNo);
			Mouse(f, "OnMouseMove", MouseButtons.Left, new Point(p.X + 20, p.Y + 10));
			Mouse(f, "OnMouseUp", MouseButtons.Left, new Point(p.X + 20, p.Y + 10));
			Assert.Equal(3, label.LayerNo);
			// Converts the moved millimetres back to pixels. The range allows about one pixel for
			// rounding of the start point.
			Assert.InRange((label.Sx - start.X) * f.Form.mmToPix * f.Form.scaleX, 19, 21);		// 画素単位（開始位置の丸め分）
			Assert.InRange((label.Sy - start.Y) * f.Form.mmToPix * f.Form.scaleY, 9, 11);
			Assert.Equal(0, f.Form.SelParts.Count);
		}
	}
}
