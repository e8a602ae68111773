/*
 * Wraps the sample form for tests: it creates and shows the form, reaches its private members by
 * reflection, and pumps the message queue after each action. This lets handlers and repaints
 * finish before the asserts run. Dispose closes and disposes the form, then pumps again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

// GppSampleDia のフォームを Program.Main と同じく作り、表示して操作するためのテスト用ヘルパ。
// resource/ はテストの出力フォルダにコピーされる（GppSampleDia.csproj）。
public sealed class SampleDiaForm : IDisposable
{
    public readonly GppSampleDia.GppSampleDia Form;

    public SampleDiaForm()
    {
        // Makes relative paths resolve against the test output folder, where the resource files
        // are copied.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        Form = new GppSampleDia.GppSampleDia();
        Form.Show();
        Pump();
    }

    // フォームの private フィールド（コントロールなど）を取得する
    public T Field<T>(string name)
    {
        // An unknown name makes GetField return null, so the call throws; a wrong T throws at the
        // cast.
        return (T)typeof(GppSampleDia.GppSampleDia).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
    }

    public void Click(string buttonName)
    {
        Field<Button>(buttonName).PerformClick();
        Pump();
    }

    // コントロールのイベント（OnMouseDown など protected の On～）を起こす
    public void Raise(Control control, string onMethod, EventArgs e)
    {
        // Looks up the protected method on Control by name. It is called with the single EventArgs
        // it takes.
        typeof(Control).GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        Pump();
    }

    public static void Pump()
    {
        // Several DoEvents passes let messages queued by earlier handlers run too.
        for (int i = 0; i < 5; i++) Application.DoEvents();
    }

    public void Dispose()
    {
        Form.Close();
        Form.Dispose();
        Pump();
    }
}
