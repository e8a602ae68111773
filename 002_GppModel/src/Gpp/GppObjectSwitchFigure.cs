/*
 * Reads and writes a figure that also holds a selection name, and marks its bounds for update
 * whenever that name changes. The XML reader creates a switch figure only for a new element whose
 * first attribute is not an operation or a path. In every case the ordinary figure reader parses
 * the rest, and output goes through the ordinary figure writer.
 */
using System.Xml;


namespace Gpp
{
	/// <summary>
	/// 選択図形オブジェクトクラス。子オブジェクトのうち、名前が選択名と一致するものだけを描画、外接長方形の計算、当たり判定の対象とします。
	/// </summary>
	public class GppObjectSwitchFigure : GppObjectFigure
	{
		/// <summary>有効にする子オブジェクトの名前（選択名）を取得または設定します。</summary>
		public string SelectionName { get { return _selectionName; } set { _selectionName = value; updateBounds = true; } }

		// 選択名
		private string _selectionName = null;



		/// <summary>
		/// オブジェクトクラスを初期化し、オブジェクト名を指定します。
		/// メソッド の終了時にこのオブジェクトは参照されにくい状態 (WeakReference) で親、ルートに登録されます。
		/// </summary>
		/// <param name="Root">登録先のGppRootクラスのインスタンス。</param>
		/// <param name="Name">オブジェクトの名前。</param>
		public GppObjectSwitchFigure(GppRoot Root, string Name)
		: base(Root, Name)
		{
			// Changes the object type after the base constructor runs, marking this figure as a
			// switch.
			_type = GppObjectType.Switch;
		}


		/// <summary>
		/// GppObjectSwitchFigureクラスのインスタンスをオブジェクトを指定してコピーしたオブジェクトを初期化し、オブジェクト名を指定します。
		/// </summary>
		/// <param name="Object">コピー元となるGppObjectSwitchFigureクラスのインスタンス。</param>
		/// <param name="Name">コピー後のオブジェクトの名前。</param>
		public GppObjectSwitchFigure(GppObjectSwitchFigure Object, string Name)
		: base(Object, Name)
		{
			_selectionName = Object._selectionName;
		}


		/// <summary>
		/// オブジェクトクラスをコピーする。
		/// </summary>
		/// <param name="Name">クローン後のオブジェクトの名前。</param>
		/// <returns>GppObject型で返却しますので、呼び出し側でGppObjectSwitchFigure型に変換する必要があります。</returns>
		public override GppObject Clone(string Name)
		{
			GppObjectSwitchFigure figure = new GppObjectSwitchFigure(this, Name);
			return(figure);
		}



		// XMLファイルから読み込む（selection 属性以外は図形と同じ）
		internal static void InputXml(GppParts pparts, XmlReader xml, GppObjectSwitchFigure figure)
		{
			// 選択図形オブジェクトを作成する
			if (figure == null) {
				string objectName = null;
				// Only the first attribute is examined. If it is name, the reader stays on it for
				// the figure reader; otherwise MoveToElement returns the reader to the element
				// first.
				if (xml.MoveToFirstAttribute()) {
					string aname = xml.Name;
					// 操作要求・オブジェクトパス名属性は図形と同じ処理に任せる
					if (aname == "clone" || aname == "add" || aname == "insert" || aname == "remove" || aname == "get" || aname == "order" || aname == "redraw" || aname == "path") {
						// Elements that start with an operation or path go back to the element and
						// to the figure reader with no figure, so no switch figure is created for
						// them.
						xml.MoveToElement();
						GppObjectFigure.InputXml(pparts, xml, 0, null);
						return;
					}
					// 名前属性（先頭属性の場合のみ有効）
					if (aname == "name")
						objectName = (xml.Value.Length > 0) ? xml.Value : null;
					else
						xml.MoveToElement();
				}
				// An empty or missing name is passed as null.
				figure = new GppObjectSwitchFigure(pparts.Root, objectName);
				// 図形生成
				pparts.Add(figure);
			}

			// 残りの属性定義部と要素定義部を図形と同じ処理で解析する
			GppObjectFigure.InputXml(pparts, xml, 0, figure);
		}


		// XMLファイルへ保存する（要素名 switch と selection 属性以外は図形と同じ）
		internal static void OutputXml(GppParts parts, XmlWriter xml)
		{
			GppObjectFigure.OutputXml(parts, xml);
		}
	}
}
