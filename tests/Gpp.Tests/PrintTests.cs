/*
 * Runs the sample form's print button as a user would and checks the pixels of the first preview
 * page. The print dialog and the preview are modal, so f.Click does not return while they are
 * open. A 500 ms timer closes them from inside their message loops. After the click returns, the
 * test checks that the temporary "Print" part is gone and looks for dark text and for red and blue
 * lines in regions of the page.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// 印刷ボタン処理を画面の操作どおりに走らせる（プリンタが要る: cups と printer-driver-cups-pdf）。
// モーダルの印刷ダイアログは OK ボタンで閉じ、プレビューは PrintPage が描いた 1 ページ目を取り出してから閉じる。
public class PrintTests
{
    [Fact]
    public void PreviewPageHoldsTimeRowStationsAndTrains()
    {
        using (SampleDiaForm f = new SampleDiaForm())
        {
            f.Click("ダイヤ作成ボタン");
            f.Click("スジ追加ボタン");
            Bitmap page = null;
            Timer t = new Timer { Interval = 500 };
            t.Tick += (s, e) => {
                Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                // 印刷ダイアログは OK で閉じる（プリンタが無いときのエラー表示も閉じ、止まらずに失敗させる）
                Form dialog = forms.LastOrDefault(x => x.AcceptButton != null && x.Visible);
                if (dialog != null) {
                    ((IButtonControl)dialog.AcceptButton).PerformClick();
                    // Setting DialogResult ends the modal loop. return keeps this tick from also
                    // handling the preview.
                    dialog.DialogResult = DialogResult.OK;
                    return;
                }
                // プレビューは Mono の PrintPreviewControl が描いたページ（描画前は null）を取り出して閉じる
                PrintPreviewDialog ppd = forms.OfType<PrintPreviewDialog>().FirstOrDefault();
                // Reads the preview control's non-public page_infos field by reflection. It is
                // null until the preview has drawn, so the timer keeps ticking until then.
                PreviewPageInfo[] pages = ppd == null ? null : (PreviewPageInfo[])typeof(PrintPreviewControl)
                    .GetField("page_infos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ppd.PrintPreviewControl);
                if (pages == null) return;
                // The timer is stopped before closing, so no later tick handles the closing
                // preview.
                t.Stop();
                if (pages.Length > 0) page = new Bitmap(pages[0].Image);
                ppd.Close();
            };
            t.Start();
            f.Click("印刷ボタン");
            // Stopped again in case the click returned without reaching the preview branch.
            t.Stop();

            Assert.NotNull(page);
            // The print run must not leave its "Print" part under the diagram parts.
            Assert.Null(f.Form.ダイヤ図部品 + "Print");
            // 用紙 A4 (827 x 1169, 1/100 inch): 左上 5mm から駅名欄、その右に時刻欄、下にダイヤ欄（用紙の右端近くまで）
            Assert.True(Any(page, new Rectangle(140, 19, 680, 20), c => c.R < 100 && c.G < 100 && c.B < 100), "時刻欄の文字");
            Assert.True(Any(page, new Rectangle(19, 55, 115, 1050), c => c.R < 60 && c.G < 60 && c.B < 60), "駅名");
            Assert.True(Any(page, new Rectangle(600, 55, 200, 1100), c => c.R > 200 && c.G < 60 && c.B < 60), "赤スジ");
            Assert.True(Any(page, new Rectangle(600, 55, 200, 1100), c => c.R < 60 && c.G < 60 && c.B > 100), "青スジ");
        }
    }

    /// <summary>
    /// Scans the rectangle row by row and returns true at the first pixel that matches; an empty
    /// rectangle returns false. GetPixel throws if the rectangle runs off the bitmap.
    /// </summary>
    static bool Any(Bitmap b, Rectangle r, Func<Color, bool> match)
    {
        for (int y = r.Top; y < r.Bottom; y++)
            for (int x = r.Left; x < r.Right; x++)
                if (match(b.GetPixel(x, y))) return true;
        return false;
    }
}
