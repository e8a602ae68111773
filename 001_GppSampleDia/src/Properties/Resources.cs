// プロジェクトのリソース（ボタンとロゴの画像）。
// Visual Studio が Resources.resx から作る Resources.Designer.cs の代わりに、
// アセンブリに埋め込んだ PNG 画像を読み込む。
using System.Drawing;

namespace GppSampleDia.Properties {
  /// <summary>
  /// リソースクラス
  /// </summary>
  internal class Resources {
    internal static Bitmap button {
      get { return Load("button.png"); }
    }

    internal static Bitmap logo {
      get { return Load("logo.png"); }
    }

    private static Bitmap Load(string name) {
      return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("GppSampleDia.Properties." + name));
    }
  }
}
