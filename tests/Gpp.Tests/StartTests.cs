/*
 * Opens the sample form and checks that the loaded parts definition supplies every figure, switch
 * mark, text style and named brush, font, colour and line style the program looks up. Each must
 * also be of the expected type. It also checks that the parts the program builds later are not
 * there yet, and that StName starts with no children.
 */
using System;
using System.Drawing;
using Gpp;
using Xunit;

// 起動：部品定義ファイルにプログラムが参照する名前がすべて揃っている
public class StartTests
{
    [Fact]
    public void PartsFileHoldsEveryNameTheProgramLooksUp()
    {
        using (SampleDiaForm f = new SampleDiaForm())
        {
            GppParts root = f.Form.ダイヤ図部品;
            foreach (string name in new[] { "Dia", "Time", "StName", "SideBar", "VertBar", "列車スジ図形", "スジ図形" })
                Assert.IsType<GppObjectFigure>((root + name).Get());
            Assert.Equal(0, (root + "StName").NumberOfChild);
            foreach (string name in new[] { "時刻文字", "30分目文字", "10分目文字", "駅名文字", "列番図形" })
            {
                // as gives null for another type, so text.Pen then throws.
                GppObjectTextFigure text = (root + name).Get() as GppObjectTextFigure;
                Assert.Equal(GraphicsUnit.Millimeter, text.Pen.Font.Unit);
            }
            foreach (string color in new[] { "赤", "青" })
                foreach (string dir in new[] { "下り", "上り" })
                    foreach (string kind in new[] { "出庫", "入庫" })
                    {
                        // 2 colours x 2 directions x 2 kinds gives 8 marks. Each has a switch
                        // child "mode" with a screen variant and a print variant.
                        GppParts mark = root + (color + dir + kind + "マーク");
                        Assert.IsType<GppObjectFigure>(mark.Get());
                        Assert.IsType<GppObjectSwitchFigure>((mark + "mode").Get());
                        Assert.Equal(GppObjectType.PartsLine, ((mark + "mode") + "画面用").Type);
                        Assert.Equal(GppObjectType.PartsLine, ((mark + "mode") + "印刷用").Type);
                    }
            // A pen on the root reads the name tables that the parts file filled.
            GppPen pen = new GppPen(root.Root);
            foreach (string brush in new[] { "ダイヤ図欄背景色", "時刻欄背景色", "駅名欄背景色", "スクロールバー背景色", "横バー時刻文字", "縦バー駅名文字" })
                Assert.NotNull(pen.GetBrush(brush));
            foreach (string font in new[] { "横バー時刻文字", "縦バー駅名文字" })
                Assert.NotNull(pen.GetFont(font));
            foreach (string line in new[] { "時刻線", "30分目線", "10分目線", "5分目線", "1分目線", "駅線" })
            {
                Assert.NotNull(pen.GetColor(line));
                Assert.NotNull(pen.GetLineStyle(line));
            }
            Assert.NotNull(pen.GetColor("選択色"));
            foreach (string made in new[] { "時間背景", "ダイヤ時間背景", "Print" })
                Assert.Null(root + made);
        }
    }
}
