/*
 * Shows a train timetable chart in a form with linked panes: an hour ruler on top, a station
 * column on the left, the chart body, and two scrollbars that are drawn into picture boxes rather
 * than being standard controls. The constructor generates 27 stations and two pseudo-random train
 * lists, loads figure definitions from an XML resource, and creates one GppView per pane. Pressing
 * the create button builds each pane's figure parts, and pressing it again tears them down.
 * Scrolling moves the oversized picture boxes inside their panels by giving them negative
 * Locations. Zooming changes scaleX/scaleY and goes through ダイヤ図スケール変更時処理, which rebuilds the
 * parts and clamps the position. Train segments clicked on the chart are collected in SelParts,
 * blinked by the timer, and moved or deleted through menu states kept in SujiOpeFlag; printing
 * assembles a temporary "Print" part from the three panes and draws it through a separate view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using Gpp;

namespace GppSampleDia {

  /// <summary>
  /// ダイヤ図クラス
  /// </summary>
  public class GppSampleDia : Form {
    /// <summary>
    /// First hour on the ruler; train times are seconds counted from this hour, so a time of 0 is
    /// drawn at x 0, the left edge of the chart.
    /// </summary>
    public int 開始時刻 = 4;
    /// <summary>
    /// Last hour on the ruler; hours from 24 up are wrapped for display, so 29 is labelled 5, and
    /// with 開始時刻 4 the chart spans 25 hours.
    /// </summary>
    public int 終了時刻 = 29;
    /// <summary>
    /// Horizontal zoom factor applied to every time width; the wheel and the text box keep it
    /// between 0.25 and 3 and set it equal to scaleY, while an edge drag on the horizontal bar
    /// changes it alone.
    /// </summary>
    public float scaleX = 1f;
    /// <summary>
    /// Vertical zoom factor multiplied into station positions; an edge drag on the vertical bar
    /// changes it independently of scaleX.
    /// </summary>
    public float scaleY = 1f;
    /// <summary>
    /// Set from the panel's DpiX during initialisation and 0 until then; at 96 DPI it is 96 / 25.4,
    /// about 3.78.
    /// </summary>
    public float mmToPix;        // mmをピクセルに変換する時に乗算する値
    /// <summary>
    /// Reciprocal of mmToPix, about 0.2646 at 96 DPI; mouse pixel distances are turned into figure
    /// millimetres with it.
    /// </summary>
    public float pixToMM;        // ピクセルをmmに変換する時に乗算する値
    /// <summary>
    /// Rounded pixel width of the whole chart at the current scale, e.g. about 2494.5 mm × 3.78 ≈
    /// 9428 px at scale 1 and 96 DPI; the bars divide the scroll offset by it to place their
    /// thumbs.
    /// </summary>
    public int ダイヤ表示幅;     //　現在のスケールで表示した時の横幅
    /// <summary>
    /// Rounded pixel height at the current scale: 290.5 mm gives about 1098 px at scale 1 and 96
    /// DPI; the vertical bar uses it as its denominator.
    /// </summary>
    public int ダイヤ表示高さ;　  //　現在のスケールで表示した時の縦幅
    /// <summary>
    /// The four margins are measured from the designer layout once, before the form is resized, and
    /// the resize handler keeps these gaps at any window size.
    /// </summary>
    public int 左余白;
    public int 右余白;
    public int 上余白;
    public int 下余白;
    /// <summary>
    /// Press point of a right-button pan in panel coordinates (mouse position plus the chart's
    /// Location), so the moving picture box does not skew the drag.
    /// </summary>
    public Point DiaScrollStart = new Point();
    /// <summary>
    /// Chart Location when the pan started; the move handler adds the mouse travel to it.
    /// </summary>
    public Point DiaViewStart = new Point();
    /// <summary>
    /// Last applied pan offset in positive pixels; a move yielding the same offset returns without
    /// repainting.
    /// </summary>
    public Point DiaScrollPos = new Point();
    /// <summary>
    /// Root handed to every figure and pen; it is created in ダイヤ図形初期化処理 before the XML is read.
    /// </summary>
    public GppRoot Root;
    /// <summary>
    /// Part tree loaded from the XML definition; the panes address their subtrees through it by
    /// name, such as "Time", "StName", "Dia", "SideBar" and "VertBar".
    /// </summary>
    public GppParts ダイヤ図部品;
    /// <summary>
    /// Views, one per pane, each bound to a subtree of ダイヤ図部品 and to a picture box; they stay null
    /// until ダイヤ画面初期化処理 creates them, which is why the resize handler checks them.
    /// </summary>
    public GppView ダイヤ図描画;
    public GppView 時刻欄描画;
    public GppView 駅名欄描画;
    public GppView 横バー描画;
    public GppView 縦バー描画;
    /// <summary>
    /// Non-null only while the print handler is running, between building the "Print" part and
    /// disposing the view; the handler does nothing while it is set.
    /// </summary>
    public GppView ダイヤ図印刷;
    /// <summary>
    /// Selected SEL- overlay parts; the timer blinks every entry, and entries are compared by ID
    /// rather than by reference.
    /// </summary>
    public GppPartsList SelParts = new GppPartsList();
    /// <summary>
    /// Pixel offset from the mouse to the dragged train's origin, recorded on the press that starts
    /// a move so the train does not jump to the cursor.
    /// </summary>
    public Point SujiMoveStartPos = new Point();
    /// <summary>
    /// Offset from a label's origin to the mouse, so the label keeps its grab point while dragged.
    /// </summary>
    public Point NamePointOffset = new Point();

    #region フォームデザイン
    /// <summary>
    /// Container for the tooltip, context menu and timer, so Dispose releases the three together.
    /// </summary>
    private IContainer components;

    private System.Windows.Forms.Panel 時刻欄パネル;
    private System.Windows.Forms.Panel ダイヤ図欄パネル;
    private System.Windows.Forms.Panel 駅名欄パネル;
    private System.Windows.Forms.Button ダイヤ作成ボタン;
    /// <summary>
    /// The picture boxes are larger than their panels and are scrolled by negative Locations; the
    /// ruler moves only in X and the station column only in Y, in step with the chart.
    /// </summary>
    private System.Windows.Forms.PictureBox 時刻欄;
    private System.Windows.Forms.PictureBox ダイヤ図欄;
    private System.Windows.Forms.PictureBox 駅名欄;
    /// <summary>
    /// Both bars are picture boxes drawn by their own views; the thumb and its hidden edge lines
    /// are figures that the mouse handlers hit-test by name.
    /// </summary>
    private System.Windows.Forms.PictureBox 縦スクロールバー;
    private System.Windows.Forms.PictureBox 横スクロールバー;
    private System.Windows.Forms.Button 印刷ボタン;
    private System.Windows.Forms.Button スジ追加ボタン;
    private System.Windows.Forms.Button スジ削除ボタン;
    private System.Windows.Forms.TextBox ガイドメッセージ;
    private System.Windows.Forms.TextBox tbx拡大縮小率;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ToolTip DiaToolTip;
    /// <summary>
    /// Ticks every 500 ms as set in the designer; each tick flips the blink phase and ends omitted
    /// drawing once its 500 ms window has passed.
    /// </summary>
    private System.Windows.Forms.Timer IntervalTimer;
    /// <summary>
    /// Rebuilt by the chart's mouse-move handler whenever the hovered segment changes, so its items
    /// and handlers match the segment under the mouse.
    /// </summary>
    private System.Windows.Forms.ContextMenuStrip PopupMenu;
    private System.Windows.Forms.PictureBox Logo;
    private System.Windows.Forms.Button 単色描画;
    private System.Windows.Forms.Button 赤描画;
    private System.Windows.Forms.Button 青描画;
    /// <summary>
    /// The preview dialog and document are created anew for each print and disposed at the end of
    /// the print handler.
    /// </summary>
    private System.Windows.Forms.PrintPreviewDialog ppd;
    private System.Drawing.Printing.PrintDocument doc;

    #endregion

    #region データ
    /// <summary>
    /// 駅情報リスト
    /// </summary>
    public List<駅情報クラス> 駅情報リスト;
    
    /// <summary>
    /// 下り列車情報リスト
    /// </summary>
    public List<スジクラス> 下りスジリスト;
    
    /// <summary>
    /// 上り列車情報リスト
    /// </summary>
    public List<スジクラス> 上りスジリスト;
    #endregion
    
    #region 制御変数

    /// <summary> 画面描画モード  0:表示前 1:表示中 </summary>
    public int 画面描画状態; 

    /// <summary>ダイヤ図台帳にマウスカーソルが入ったか</summary>
    public bool DiaCanvasEnter = false;

    /// <summary>ダイヤ図台帳をスクロール中か</summary>
    public bool DiaScrollDrag = false;

    /// <summary>拡大縮小が100%になったときのタイミング</summary>
    public long DiaMagTiming = 0;

    /// <summary>マウスが指し示すスジパーツ</summary>
    public GppParts SelectParts = null;

    /// <summary>スジ操作対象パーツ</summary>
    public GppParts SingleSelParts = null;

    /// <summary>スジ駅名のパーツ</summary>
    public GppParts NameParts = null;

    // スジ編集状態  0:移動なし 1:一つのみ移動前 2:多重Selのみ移動前
    //               3:一つのみ移動中 4:多重Selのみ移動中    
    public int SujiOpeFlag =  0;

    /// <summary>軽量描画の開始時間</summary>
    public long OmittedStart = 0;

    /// <summary> 横スクロールバーにマウスカーソルが入ったか </summary>
    public bool SideScrollbarEnter = false;

    /// <summary> 横スクロールバーをドラッグ中か </summary>
    public bool SideMouseDrag = false;

    /// <summary> 横スクロールバーをドラッグを始めたマウスの位置 </summary>
    public int SideMousePos = 0;
    
    /// <summary> 横スクロールバーを拡大縮小中か 0:なし -1:左側 1:右側 </summary>
    public int SideMagnifyDrag = 0;

    /// <summary>　横スクロールバーのカーソル </summary>
    public Cursor SideMouseCursor = null;

    /// <summary> 縦スクロールバーにマウスカーソルが入ったか </summary>
    public bool VertScrollbarEnter = false;
    
    /// <summary> 縦スクロールバーをドラッグ中か </summary>
    public bool VertMouseDrag = false;

    /// <summary> 縦スクロールバーをドラッグを始めたマウスの位置 </summary>
    public int VertMousePos = 0;
    
    /// <summary> 縦スクロールバーを拡大縮小中か 0:なし -1:上側 1:下側 </summary>
    public int VertMagnifyDrag = 0;

    /// <summary>　縦スクロールバーのカーソル </summary>
    public Cursor VertMouseCursor = null;
    
    /// <summary>
    /// Blink phase 0 or 1, shared by the timer and by callers that reset it to 0 and invoke the
    /// timer handler directly; that call advances it to 1, which hides every selected overlay.
    /// </summary>
    private static int tickc;
    #endregion

    #region 初期化処理
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GppSampleDia() {
      // Controls must exist before ダイヤ画面初期化処理, which reads their positions to compute the margins.
      InitializeComponent();
      // Builds data, parts and views; the chart stays empty until the create button is pressed.
      ダイヤ画面初期化処理();
    }

    /// <summary>
    /// 実１時間に対応する幅（mm単位）
    /// </summary>
    public float 実時間単位幅mm {
      // Width of one hour at scale 1 in millimetres; every time position derives from it.
      get { return 100; }
    }

    /// <summary>
    /// スケールを考慮した１時間に対応する幅（mm単位）
    /// </summary>
    public float 時間単位幅mm {
      // E.g. scaleX 1.5 gives 150 mm per hour.
      get { return 実時間単位幅mm * scaleX; }
    }

    /// <summary>
    /// 指定した時間内の時間数
    /// </summary>
    public int 時間数 {
      // 29 − 4 = 25 hours with the default fields.
      get { return 終了時刻 - 開始時刻; }
    }

    /// <summary>
    /// 実ダイヤ図欄の幅さ（mm単位）
    /// </summary>
    public float 実ダイヤ図欄幅mm {
      // 25 × 100 = 2500 mm with the defaults.
      get { return 時間数 * 実時間単位幅mm; }
    }

    /// <summary>
    /// スケールを考慮した端数処理をしない場合のダイヤ欄幅（mm単位）
    /// </summary>
    public float ダイヤ図欄幅mm {
      // E.g. 25 × 150 = 3750 mm at scaleX 1.5; unlike ダイヤ図欄幅 it is not snapped to pixels.
      get { return 時間数 * 時間単位幅mm; }
    }

    /// <summary>
    /// 実ダイヤ図欄高さ高さ（mm単位）
    /// </summary>
    public float 実ダイヤ図欄高さmm {
      get { 
        // 実際のダイヤ図面高さを更新
        if (駅情報リスト != null) {
          // The last station's position plus a 10.5 mm bottom margin, 280 + 10.5 = 290.5 mm for
          // the generated list; it reads the last element, so a non-null list must hold at least
          // one station.
          return 駅情報リスト[駅情報リスト.Count - 1].表示位置 + 10.5F; 
        } 
        // Zero before the station list exists.
        return 0F;
      }
    }

    /// <summary>
    /// 端数処理をしない場合のダイヤ欄高さ（mm単位）
    /// </summary>
    public float ダイヤ図欄高さmm {
      get { 
        // スケールを考慮したダイヤ図面高さを更新
        if (駅情報リスト != null) {
          // Same height scaled, e.g. 290.5 × 2 = 581 mm at scaleY 2.
          return (駅情報リスト[駅情報リスト.Count - 1].表示位置 + 10.5F) * scaleY; 
        } 
        return 0F;
      }
    }

    /// <summary>
    /// 実ダイヤ図欄の１時間の幅さ（ピクセル単位）
    /// </summary>
    public float 実時間単位幅 {
      // DevicePos returns millimetres that land on whole device pixels: at 96 DPI 100 mm is 377.95
      // px, cut to 377 px, i.e. about 99.75 mm.
      get { return DevicePos(実時間単位幅mm); }
    }

    /// <summary>
    /// スケールを考慮した１時間の時間単位幅（ピクセル単位）
    /// </summary>
    public float 時間単位幅 {
      // Snapping happens before scaling, so the hour width is about 99.75 × scaleX mm at 96 DPI,
      // the same product CreateSujiDrawData uses for train times, keeping trains on the ticks.
      get { return 実時間単位幅 * scaleX; }    // スジ（実時間単位幅で作り scaleX 倍）と同じ刻み
    }
    
    /// <summary>
    /// 実ダイヤ図欄の幅さ（ピクセル単位）
    /// </summary>
    public float 実ダイヤ図欄幅 {
      // The extra DevicePos(1F), about 0.79 mm (3 px at 96 DPI), leaves room for the closing hour
      // line at the right edge: 25 × 99.75 + 0.79 ≈ 2494.5 mm.
      get { return 実時間単位幅 * 時間数 + DevicePos(1F); }
    }

    /// <summary>
    /// 端数処理をしない場合のダイヤ欄幅（ピクセル単位）
    /// </summary>
    public float ダイヤ図欄幅 {
      // Scaled counterpart; ダイヤ表示幅 and every scroll clamp multiply this by mmToPix.
      get { return 時間単位幅 * 時間数 + DevicePos(1F); }
    }

    /// <summary>
    /// 実ダイヤ図欄高さ端数処理をしない場合の実ダイヤ図欄高さ高さ（ピクセル単位）
    /// </summary>
    public float 実ダイヤ図欄高さ {
      // Returns the unscaled height in millimetres; callers multiply by mmToPix when they need
      // pixels.
      get { return 実ダイヤ図欄高さmm; }
    }

    /// <summary>
    /// 端数処理をしない場合のダイヤ欄高さ（ピクセル単位）
    /// </summary>
    public float ダイヤ図欄高さ {
      // Height in millimetres at scaleY; multiplied by mmToPix it gives the pixel height used by
      // the vertical clamps.
      get { return ダイヤ図欄高さmm; }
    }

    /// <summary>
    /// スケールを考慮した端数処理をしない場合のダイヤ欄幅（ピクセル単位）
    /// </summary>
    public float ダイヤスケール幅(float scale) {
      // Snaps one scaled hour first and then multiplies, without the extra pixel: at scale 3 and
      // 96 DPI, 300 mm snaps to about 299.77 mm, times 25 gives about 7494 mm.
      return DevicePos(実時間単位幅mm * scale) * 時間数;
    }

    /// <summary>
    /// 端数処理をしない場合のダイヤ欄高さ（ピクセル単位）
    /// </summary>
    public float ダイヤスケール高さ(float scale) {
      // 実際のダイヤ図面高さを更新
      if (駅情報リスト != null) {
        // Used with scale 3 at start-up to size the picture boxes for the largest zoom: 290.5 × 3
        // = 871.5 mm.
        return (駅情報リスト[駅情報リスト.Count - 1].表示位置 + 10.5F) * scale; 
      } 
      return 0F;
    }

    #region リソースのクリーンアップ
    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing) {
      // components holds the tooltip, the context menu and the timer, so disposing it releases
      // those three.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region フォーム デザイナで生成されたコード
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.時刻欄パネル = new System.Windows.Forms.Panel();
      this.時刻欄 = new System.Windows.Forms.PictureBox();
      this.ダイヤ図欄パネル = new System.Windows.Forms.Panel();
      this.ダイヤ図欄 = new System.Windows.Forms.PictureBox();
      this.PopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.駅名欄パネル = new System.Windows.Forms.Panel();
      this.駅名欄 = new System.Windows.Forms.PictureBox();
      this.ダイヤ作成ボタン = new System.Windows.Forms.Button();
      this.縦スクロールバー = new System.Windows.Forms.PictureBox();
      this.横スクロールバー = new System.Windows.Forms.PictureBox();
      this.印刷ボタン = new System.Windows.Forms.Button();
      this.スジ追加ボタン = new System.Windows.Forms.Button();
      this.スジ削除ボタン = new System.Windows.Forms.Button();
      this.ガイドメッセージ = new System.Windows.Forms.TextBox();
      this.tbx拡大縮小率 = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.DiaToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.単色描画 = new System.Windows.Forms.Button();
      this.赤描画 = new System.Windows.Forms.Button();
      this.青描画 = new System.Windows.Forms.Button();
      this.IntervalTimer = new System.Windows.Forms.Timer(this.components);
      this.Logo = new System.Windows.Forms.PictureBox();
      this.時刻欄パネル.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.時刻欄)).BeginInit();
      this.ダイヤ図欄パネル.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ダイヤ図欄)).BeginInit();
      this.駅名欄パネル.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.駅名欄)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.縦スクロールバー)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.横スクロールバー)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
      this.SuspendLayout();
      // 
      // 時刻欄パネル
      // 
      this.時刻欄パネル.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.時刻欄パネル.Controls.Add(this.時刻欄);
      this.時刻欄パネル.Location = new System.Drawing.Point(130, 40);
      this.時刻欄パネル.Name = "時刻欄パネル";
      this.時刻欄パネル.Size = new System.Drawing.Size(454, 60);
      this.時刻欄パネル.TabIndex = 0;
      // 
      // 時刻欄
      // 
      this.時刻欄.Location = new System.Drawing.Point(0, 0);
      this.時刻欄.Name = "時刻欄";
      this.時刻欄.Size = new System.Drawing.Size(242, 60);
      this.時刻欄.TabIndex = 1;
      this.時刻欄.TabStop = false;
      this.時刻欄.Paint += new System.Windows.Forms.PaintEventHandler(this.時刻欄再描画処理);
      // 
      // ダイヤ図欄パネル
      // 
      this.ダイヤ図欄パネル.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
      this.ダイヤ図欄パネル.Controls.Add(this.ダイヤ図欄);
      this.ダイヤ図欄パネル.Location = new System.Drawing.Point(131, 100);
      this.ダイヤ図欄パネル.Name = "ダイヤ図欄パネル";
      this.ダイヤ図欄パネル.Size = new System.Drawing.Size(454, 264);
      this.ダイヤ図欄パネル.TabIndex = 1;
      // 
      // ダイヤ図欄
      // 
      this.ダイヤ図欄.Location = new System.Drawing.Point(0, 0);
      this.ダイヤ図欄.Name = "ダイヤ図欄";
      this.ダイヤ図欄.Size = new System.Drawing.Size(242, 130);
      this.ダイヤ図欄.TabIndex = 0;
      this.ダイヤ図欄.TabStop = false;
      this.ダイヤ図欄.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ダイヤ図欄_MouseWheel);
      this.ダイヤ図欄.MouseLeave += new System.EventHandler(this.ダイヤ図欄_MouseLeave);
      this.ダイヤ図欄.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ダイヤ図欄_MouseMove);
      this.ダイヤ図欄.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ダイヤ図欄_MouseDown);
      this.ダイヤ図欄.Paint += new System.Windows.Forms.PaintEventHandler(this.ダイヤ図欄再描画処理);
      this.ダイヤ図欄.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ダイヤ図欄_MouseUp);
      this.ダイヤ図欄.MouseEnter += new System.EventHandler(this.ダイヤ図欄_MouseEnter);
      // 
      // PopupMenu
      // 
      this.PopupMenu.Name = "スジ編集メニュー";
      this.PopupMenu.Size = new System.Drawing.Size(61, 4);
      // 
      // 駅名欄パネル
      // 
      this.駅名欄パネル.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.駅名欄パネル.Controls.Add(this.駅名欄);
      this.駅名欄パネル.Location = new System.Drawing.Point(13, 99);
      this.駅名欄パネル.Name = "駅名欄パネル";
      this.駅名欄パネル.Size = new System.Drawing.Size(118, 265);
      this.駅名欄パネル.TabIndex = 1;
      // 
      // 駅名欄
      // 
      this.駅名欄.Location = new System.Drawing.Point(0, 0);
      this.駅名欄.Name = "駅名欄";
      this.駅名欄.Size = new System.Drawing.Size(118, 130);
      this.駅名欄.TabIndex = 2;
      this.駅名欄.TabStop = false;
      this.駅名欄.Paint += new System.Windows.Forms.PaintEventHandler(this.駅名欄再描画処理);
      // 
      // ダイヤ作成ボタン
      // 
      this.ダイヤ作成ボタン.Image = global::GppSampleDia.Properties.Resources.button;
      this.ダイヤ作成ボタン.Location = new System.Drawing.Point(12, 3);
      this.ダイヤ作成ボタン.Name = "ダイヤ作成ボタン";
      this.ダイヤ作成ボタン.Size = new System.Drawing.Size(78, 30);
      this.ダイヤ作成ボタン.TabIndex = 2;
      this.ダイヤ作成ボタン.Text = "ダイヤ作成";
      this.DiaToolTip.SetToolTip(this.ダイヤ作成ボタン, "ダイヤ図を作成します。");
      this.ダイヤ作成ボタン.UseVisualStyleBackColor = true;
      this.ダイヤ作成ボタン.Click += new System.EventHandler(this.ダイヤ作成ボタン処理);
      // 
      // 縦スクロールバー
      // 
      this.縦スクロールバー.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.縦スクロールバー.Cursor = System.Windows.Forms.Cursors.NoMoveVert;
      this.縦スクロールバー.Location = new System.Drawing.Point(591, 100);
      this.縦スクロールバー.Name = "縦スクロールバー";
      this.縦スクロールバー.Size = new System.Drawing.Size(30, 264);
      this.縦スクロールバー.TabIndex = 3;
      this.縦スクロールバー.TabStop = false;
      this.DiaToolTip.SetToolTip(this.縦スクロールバー, "四角形の左右端にカーソルを合わせてドラッグする事で拡大・縮小ができます。");
      this.縦スクロールバー.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.縦バーMouseWheel);
      this.縦スクロールバー.MouseLeave += new System.EventHandler(this.縦バーMouseLeave);
      this.縦スクロールバー.MouseMove += new System.Windows.Forms.MouseEventHandler(this.縦バーMouseMove);
      this.縦スクロールバー.MouseDown += new System.Windows.Forms.MouseEventHandler(this.縦バーMouseDown);
      this.縦スクロールバー.Paint += new System.Windows.Forms.PaintEventHandler(this.縦バー再描画処理);
      this.縦スクロールバー.MouseUp += new System.Windows.Forms.MouseEventHandler(this.縦バーMouseUp);
      this.縦スクロールバー.MouseEnter += new System.EventHandler(this.縦バーMouseEnter);
      // 
      // 横スクロールバー
      // 
      this.横スクロールバー.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.横スクロールバー.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
      this.横スクロールバー.Location = new System.Drawing.Point(130, 370);
      this.横スクロールバー.Name = "横スクロールバー";
      this.横スクロールバー.Size = new System.Drawing.Size(463, 30);
      this.横スクロールバー.TabIndex = 4;
      this.横スクロールバー.TabStop = false;
      this.DiaToolTip.SetToolTip(this.横スクロールバー, "四角形の左右端にカーソルを合わせてドラッグする事で拡大・縮小ができます。");
      this.横スクロールバー.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.横バーMouseWheel);
      this.横スクロールバー.MouseLeave += new System.EventHandler(this.横バーMouseLeave);
      this.横スクロールバー.MouseMove += new System.Windows.Forms.MouseEventHandler(this.横バーMouseMove);
      this.横スクロールバー.MouseDown += new System.Windows.Forms.MouseEventHandler(this.横バーMouseDown);
      this.横スクロールバー.Paint += new System.Windows.Forms.PaintEventHandler(this.横バー再描画処理);
      this.横スクロールバー.MouseUp += new System.Windows.Forms.MouseEventHandler(this.横バーMouseUp);
      this.横スクロールバー.MouseEnter += new System.EventHandler(this.横バーMouseEnter);
      // 
      // 印刷ボタン
      // 
      this.印刷ボタン.Image = global::GppSampleDia.Properties.Resources.button;
      this.印刷ボタン.Location = new System.Drawing.Point(554, 3);
      this.印刷ボタン.Name = "印刷ボタン";
      this.印刷ボタン.Size = new System.Drawing.Size(66, 30);
      this.印刷ボタン.TabIndex = 5;
      this.印刷ボタン.Text = "印刷";
      this.DiaToolTip.SetToolTip(this.印刷ボタン, "ダイヤ図を印刷します。");
      this.印刷ボタン.UseVisualStyleBackColor = true;
      this.印刷ボタン.Click += new System.EventHandler(this.印刷ボタン処理);
      // 
      // スジ追加ボタン
      // 
      this.スジ追加ボタン.Image = global::GppSampleDia.Properties.Resources.button;
      this.スジ追加ボタン.Location = new System.Drawing.Point(130, 3);
      this.スジ追加ボタン.Name = "スジ追加ボタン";
      this.スジ追加ボタン.Size = new System.Drawing.Size(78, 30);
      this.スジ追加ボタン.TabIndex = 6;
      this.スジ追加ボタン.Text = "スジ表示";
      this.DiaToolTip.SetToolTip(this.スジ追加ボタン, "サンプルスジを表示します。");
      this.スジ追加ボタン.UseVisualStyleBackColor = true;
      this.スジ追加ボタン.Click += new System.EventHandler(this.スジ追加ボタン処理);
      // 
      // スジ削除ボタン
      // 
      this.スジ削除ボタン.Image = global::GppSampleDia.Properties.Resources.button;
      this.スジ削除ボタン.Location = new System.Drawing.Point(214, 3);
      this.スジ削除ボタン.Name = "スジ削除ボタン";
      this.スジ削除ボタン.Size = new System.Drawing.Size(78, 30);
      this.スジ削除ボタン.TabIndex = 7;
      this.スジ削除ボタン.Text = "スジ消去";
      this.DiaToolTip.SetToolTip(this.スジ削除ボタン, "サンプルスジを消去します。");
      this.スジ削除ボタン.UseVisualStyleBackColor = true;
      this.スジ削除ボタン.Click += new System.EventHandler(this.スジ削除ボタン処理);
      // 
      // ガイドメッセージ
      // 
      this.ガイドメッセージ.BackColor = System.Drawing.SystemColors.ControlLight;
      this.ガイドメッセージ.Location = new System.Drawing.Point(12, 414);
      this.ガイドメッセージ.Name = "ガイドメッセージ";
      this.ガイドメッセージ.Size = new System.Drawing.Size(608, 20);
      this.ガイドメッセージ.TabIndex = 8;
      // 
      // tbx拡大縮小率
      // 
      this.tbx拡大縮小率.Location = new System.Drawing.Point(44, 67);
      this.tbx拡大縮小率.Name = "tbx拡大縮小率";
      this.tbx拡大縮小率.Size = new System.Drawing.Size(30, 20);
      this.tbx拡大縮小率.TabIndex = 9;
      this.tbx拡大縮小率.Text = "100";
      this.tbx拡大縮小率.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.DiaToolTip.SetToolTip(this.tbx拡大縮小率, "300%～25%まで入力できます。");
      this.tbx拡大縮小率.TextChanged += new System.EventHandler(this.tbx拡大縮小率_TextChanged);
      this.tbx拡大縮小率.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbx拡大縮小率_KeyPress);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(29, 51);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(79, 13);
      this.label1.TabIndex = 10;
      this.label1.Text = "拡大・縮小率";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(76, 70);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(14, 13);
      this.label2.TabIndex = 11;
      this.label2.Text = "%";
      // 
      // 単色描画
      // 
      this.単色描画.Image = global::GppSampleDia.Properties.Resources.button;
      this.単色描画.Location = new System.Drawing.Point(320, 4);
      this.単色描画.Name = "単色描画";
      this.単色描画.Size = new System.Drawing.Size(41, 30);
      this.単色描画.TabIndex = 13;
      this.単色描画.Text = "単色";
      this.DiaToolTip.SetToolTip(this.単色描画, "全図形を黒で描画します。");
      this.単色描画.UseVisualStyleBackColor = true;
      this.単色描画.Click += new System.EventHandler(this.単色描画ボタン処理);
      // 
      // 赤描画
      // 
      this.赤描画.ForeColor = System.Drawing.Color.Red;
      this.赤描画.Image = global::GppSampleDia.Properties.Resources.button;
      this.赤描画.Location = new System.Drawing.Point(365, 4);
      this.赤描画.Name = "赤描画";
      this.赤描画.Size = new System.Drawing.Size(57, 30);
      this.赤描画.TabIndex = 14;
      this.赤描画.Text = "赤スジ";
      this.DiaToolTip.SetToolTip(this.赤描画, "赤色の図形のみ描画します。");
      this.赤描画.UseVisualStyleBackColor = true;
      this.赤描画.Click += new System.EventHandler(this.赤描画ボタン処理);
      // 
      // 青描画
      // 
      this.青描画.ForeColor = System.Drawing.Color.Blue;
      this.青描画.Image = global::GppSampleDia.Properties.Resources.button;
      this.青描画.Location = new System.Drawing.Point(426, 4);
      this.青描画.Name = "青描画";
      this.青描画.Size = new System.Drawing.Size(56, 30);
      this.青描画.TabIndex = 15;
      this.青描画.Text = "青スジ";
      this.DiaToolTip.SetToolTip(this.青描画, "青色の図形のみ描画します。");
      this.青描画.UseVisualStyleBackColor = true;
      this.青描画.Click += new System.EventHandler(this.青描画ボタン処理);
      // 
      // IntervalTimer
      // 
      this.IntervalTimer.Interval = 500;
      // 
      // Logo
      // 
      this.Logo.Image = global::GppSampleDia.Properties.Resources.logo;
      this.Logo.Location = new System.Drawing.Point(32, 375);
      this.Logo.Name = "Logo";
      this.Logo.Size = new System.Drawing.Size(76, 27);
      this.Logo.TabIndex = 12;
      this.Logo.TabStop = false;
      // 
      // GppSampleDia
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(632, 446);
      this.Controls.Add(this.青描画);
      this.Controls.Add(this.単色描画);
      this.Controls.Add(this.赤描画);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.Logo);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.tbx拡大縮小率);
      this.Controls.Add(this.ガイドメッセージ);
      this.Controls.Add(this.スジ削除ボタン);
      this.Controls.Add(this.スジ追加ボタン);
      this.Controls.Add(this.印刷ボタン);
      this.Controls.Add(this.横スクロールバー);
      this.Controls.Add(this.縦スクロールバー);
      this.Controls.Add(this.ダイヤ作成ボタン);
      this.Controls.Add(this.駅名欄パネル);
      this.Controls.Add(this.ダイヤ図欄パネル);
      this.Controls.Add(this.時刻欄パネル);
      this.DoubleBuffered = true;
      this.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.MinimumSize = new System.Drawing.Size(640, 480);
      this.Name = "GppSampleDia";
      this.Text = "Gpp Sample Dia";
      this.SizeChanged += new System.EventHandler(this.ダイヤ図サイズ変更時処理);
      this.時刻欄パネル.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.時刻欄)).EndInit();
      this.ダイヤ図欄パネル.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ダイヤ図欄)).EndInit();
      this.駅名欄パネル.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.駅名欄)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.縦スクロールバー)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.横スクロールバー)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// デバイスが対応している範囲で抜けを少なくする
    /// </summary>
    public float DevicePos(float mm) {
      // Truncates to whole pixels and converts back: 10 mm at 96 DPI is 37.8 px, cut to 37 px and
      // returned as about 9.79 mm; negative values truncate toward zero.
      return (int)(mm * mmToPix) * pixToMM;
    }

    #endregion

    /// <summary>
    /// ダイヤ画面初期化処理
    /// </summary>
    public void ダイヤ画面初期化処理() {
      // ダイヤ図の初期化
      ダイヤ図形初期化処理();

      // Margins are taken from the designer placement before the size is forced below, so they
      // describe the intended gaps rather than the resized layout.
      左余白 = 駅名欄パネル.Left;
      右余白 = this.Width - 縦スクロールバー.Right;
      上余白 = 時刻欄パネル.Top;
      下余白 = this.Height - 横スクロールバー.Bottom;

      // 初期サイズを設定して各欄を配置する
      this.Width = 640;
      // After setting the size, the resize handler is called directly with null arguments; it
      // ignores both, and since the views are still null at this point it skips every view call.
      this.Height = 480;
      ダイヤ図サイズ変更時処理(null, null);

      // 平滑化描画モードの指定
      SmoothingMode AntiAlias = SmoothingMode.AntiAlias;
      
      //FontとBrushのファクトリ
      GppPen fp = new GppPen(ダイヤ図部品.Root);

      // グラフィックスオブジェクトの取得
      Graphics g = ダイヤ図欄パネル.CreateGraphics();
      
      // 単位変換倍率
      mmToPix = g.DpiX / 25.4F; 
      // mmToPix and pixToMM are assigned only here; pixel sizes computed before this line used 0.
      pixToMM = 25.4F / g.DpiX;
      // The temporary Graphics serves only to read the DPI and is released at once.
      g.Dispose();
      // The chart picture box is sized once for the largest zoom of 3 so zooming never resizes it:
      // at 96 DPI roughly 28,300 × 3,300 px; smaller zooms use only its upper-left part.
      int w = (int)(ダイヤスケール幅(3.0F) * mmToPix + 0.5F);
      int h = (int)(ダイヤスケール高さ(3.0F) * mmToPix + 0.5F);
      // Display size at scale 1, used by the thumbs and clamps until the next scale change.
      ダイヤ表示幅 = (int)(ダイヤ図欄幅 * mmToPix + 0.5F);
      ダイヤ表示高さ = (int)(ダイヤ図欄高さ * mmToPix + 0.5F);
      ダイヤ図欄.Width = w;
      ダイヤ図欄.Height = h;
      // ダイヤ図描画部の初期化
      ダイヤ図描画 = new GppView(ダイヤ図部品 + "Dia");
      // Each view gets anti-aliasing, a buffering device in millimetre units taken from its own
      // picture box, and the panel as viewport, so figure coordinates everywhere are millimetres.
      ダイヤ図描画.SmoothingMode = AntiAlias;
      ダイヤ図描画.SetBufferingDevice(ダイヤ図欄.CreateGraphics(), GraphicsUnit.Millimeter); 
      ダイヤ図描画.SetView(ダイヤ図欄.Parent, ダイヤ図欄);       
      // Background colours are named brushes from the XML definition, resolved through the pen
      // factory.
      fp.SetBrush("ダイヤ図欄背景色");
      ダイヤ図描画.BackgroundColor = fp.BrushColor;

      // 時刻欄描画部初期化
      時刻欄.Width = ダイヤ図欄.Width;
      // The ruler view is bound to the "Time" subtree; the ruler is as wide as the chart, so both
      // scroll by the same X.
      時刻欄描画 = new GppView(ダイヤ図部品 + "Time");
      時刻欄描画.SmoothingMode = AntiAlias;
      時刻欄描画.SetBufferingDevice(時刻欄.CreateGraphics(), GraphicsUnit.Millimeter); 
      時刻欄描画.SetView(時刻欄.Parent, 時刻欄);       
      fp.SetBrush("時刻欄背景色");
      時刻欄描画.BackgroundColor = fp.BrushColor;

      // The station column is as tall as the chart, so both scroll by the same Y.
      駅名欄.Height = ダイヤ図欄.Height;
      駅名欄描画 = new GppView(ダイヤ図部品 + "StName");
      駅名欄描画.SmoothingMode = AntiAlias;
      駅名欄描画.SetBufferingDevice(駅名欄.CreateGraphics(), GraphicsUnit.Millimeter); 
      駅名欄描画.SetView(駅名欄.Parent, 駅名欄);       
      fp.SetBrush("駅名欄背景色");
      駅名欄描画.BackgroundColor = fp.BrushColor;

      // 縦、横バー描画部初期化
      横バー描画 = new GppView(ダイヤ図部品 + "SideBar");
      // The bar views get no parent panel: the bar picture box itself is the viewport.
      横バー描画.SmoothingMode = AntiAlias;
      横バー描画.SetBufferingDevice(横スクロールバー.CreateGraphics(), GraphicsUnit.Millimeter); 
      横バー描画.SetView(横スクロールバー);       
      fp.SetBrush("スクロールバー背景色");
      横バー描画.BackgroundColor = fp.BrushColor;

      縦バー描画 = new GppView(ダイヤ図部品 + "VertBar");
      縦バー描画.SmoothingMode = AntiAlias;
      縦バー描画.SetBufferingDevice(縦スクロールバー.CreateGraphics(), GraphicsUnit.Millimeter); 
      縦バー描画.SetView(縦スクロールバー);       
      fp.SetBrush("スクロールバー背景色");
      縦バー描画.BackgroundColor = fp.BrushColor;

      // 点滅制御タイマの設定
      this.IntervalTimer.Tick -= new System.EventHandler(this.IntervalTimerCall);
      // Removing the handler before adding it keeps a single subscription if initialisation runs
      // again.
      this.IntervalTimer.Tick += new System.EventHandler(this.IntervalTimerCall);

      // ツールチップ表示時の処理
      DiaToolTip.Popup += new PopupEventHandler(PopUpDiaToolTip);
    }

    /// <summary>
    /// ダイヤ図形初期化処理
    /// </summary>
    public void ダイヤ図形初期化処理() {
      // 駅情報リストの作成
      駅情報リスト = 駅情報リスト作成処理();
      // 下りスジリストの作成
      下りスジリスト = スジ情報リスト作成処理(1);
      // 上りスジリストの作成
      上りスジリスト = スジ情報リスト作成処理(2);

      // ダイヤ図およびスジ部品の読み込み
      Root = new GppRoot("ROOT");
      // Parts are created under the fresh root, so rerunning this replaces the whole part tree.
      ダイヤ図部品 = new GppParts(Root);
      // Relative path resolved against the working directory; every figure, pen and mark name
      // looked up later must be defined in this file.
      ダイヤ図部品.InputXmlFile("resource/ダイヤ図部品定義.xml");
    }
    #endregion

    #region ダイヤ欄処理
    /// <summary>
    /// ダイヤ図台帳のサイズが変更された時の処理
    /// </summary>
    private void ダイヤ図サイズ変更時処理(object sender, EventArgs e) {
      // The chart panel gets what remains after the margins, the station column and the vertical
      // bar; the −2 lets adjoining borders overlap by a pixel on each side.
      ダイヤ図欄パネル.Width = (this.Width - (左余白 + 駅名欄パネル.Width + 縦スクロールバー.Width + 右余白 - 2));
      ダイヤ図欄パネル.Height = (this.Height - (上余白 + 時刻欄パネル.Height + 横スクロールバー.Height + 下余白 - 2));

      // Ruler and station panels are 2 px larger than the chart panel to cover its borders.
      時刻欄パネル.Width = ダイヤ図欄パネル.Width + 2;
      駅名欄パネル.Height = ダイヤ図欄パネル.Height + 2;

      // ダイヤ図欄相対位置の変更（X座標更新）
      int x = 時刻欄.Location.X;
      // Keeps the horizontal scroll valid after a resize: offsets at or above 0 become 0, and if
      // the chart's right edge would end left of the panel's right edge, the chart is shifted so
      // the two edges meet.
      if (x < 0) {
        float w = ダイヤ図欄幅 * mmToPix;
        if ((x - 時刻欄.Parent.Size.Width) + w < 0) {
          // E.g. panel 454 px, chart 2000 px, x −1800: (−1800 − 454) + 2000 = −254 < 0, so x
          // becomes −2000 + 454 = −1546; a chart narrower than the panel gives a positive value,
          // which is reset to 0.
          x =  (int)(-w) + 時刻欄.Parent.Size.Width;
          if (x > 0) {
            x = 0;
          }
        }
      } else {
        x = 0;
      }
      // ダイヤ図欄相対位置の変更（Y座標更新）
      int y = 駅名欄.Location.Y;
      // Same rule vertically, using the station column's offset and ダイヤ図欄高さ.
      if (y < 0) {
        float h = ダイヤ図欄高さ * mmToPix;
        if ((y - 駅名欄.Parent.Size.Height) + h < 0) {
          y =  (int)(-h) + 駅名欄.Parent.Size.Height;
          if (y > 0) {
            y = 0;
          }
        }
      } else {
        y = 0;
      }

      // ダイヤ図欄相対位置の変更
      ダイヤ図欄.Location = new Point(x, y);
      // The view is told about the new Location so its pixel-to-millimetre mapping follows the
      // moved picture box.
      if (ダイヤ図描画 != null) {
        ダイヤ図描画.SetView(ダイヤ図欄.Parent, ダイヤ図欄);       
      }
      // Ruler and station column copy the chart's X and Y respectively, keeping the panes aligned.
      時刻欄.Location = new Point(x, 時刻欄.Location.Y);
      if (時刻欄描画 != null) {
        時刻欄描画.SetView(時刻欄.Parent, 時刻欄);       
      }
      駅名欄.Location = new Point(駅名欄.Location.X, y);
      if (駅名欄描画 != null) {
        駅名欄描画.SetView(駅名欄.Parent, 駅名欄);       
      }

      // The horizontal bar sits under the station panel, overlapping it by a pixel, and spans the
      // ruler panel's width.
      横スクロールバー.Location = new Point(時刻欄パネル.Left, 駅名欄パネル.Bottom - 1);
      横スクロールバー.Width = 時刻欄パネル.Width;
      if (横バー描画 != null) { 
        横バー描画.SetView(横スクロールバー);       
        // 横スクロールバー用の部品を作成する
        GppParts sidePart = ダイヤ図部品 + "SideBar.描画枠線図形";
        if (sidePart != null) {
          横バー部品作成処理();
        }
      }

      // The vertical bar sits at the ruler panel's right edge and spans the station panel's
      // height.
      縦スクロールバー.Location = new Point(時刻欄パネル.Right - 1, 時刻欄パネル.Bottom - 1);
      縦スクロールバー.Height = 駅名欄パネル.Height;
      if (縦バー描画 != null) { 
        縦バー描画.SetView(縦スクロールバー);       
        // 縦スクロールバー用の部品を作成する
        GppParts vertPart = ダイヤ図部品 + "VertBar.描画枠線図形";
        if (vertPart != null) {
          縦バー部品作成処理();
        }
      }

      // The print button stays aligned to the right margin.
      印刷ボタン.Location = new Point(this.Width - 右余白 - 印刷ボタン.Width, 印刷ボタン.Top);
      // The guide text sits 14 px below the bar and spans between the margins; the logo follows
      // it, placed just above.
      ガイドメッセージ.Location = new Point(左余白, 横スクロールバー.Bottom + 14); 
      ガイドメッセージ.Width = (this.Width - (左余白 + 右余白));

      Logo.Location = new Point(ガイドメッセージ.Location.X + 2, ガイドメッセージ.Location.Y - Logo.Height - 2);
    }

    /// <summary>
    /// ダイヤ図スケール変更時処理
    /// </summary>
    public void ダイヤ図スケール変更時処理(int LocationX, int LocationY) {
      // Display sizes are recomputed first because the thumb positions and clamps below divide by
      // them.
      ダイヤ表示幅 = (int)(ダイヤ図欄幅 * mmToPix + 0.5F);
      ダイヤ表示高さ = (int)(ダイヤ図欄高さ * mmToPix + 0.5F);

      // ダイヤ図に関わる部品を再生成
      時刻欄部品作成処理();
      // Each pane's parts are rebuilt for the new scale; the three methods reuse existing figures
      // where they can and only move them.
      駅名欄部品作成処理();
      ダイヤ欄部品作成処理();

      // 列車スジ部分の部品およびバッファを再生成
      GppParts dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
      GppParts suji = dia + "SUJI";
      if (suji != null) {
        GppObjectFigure sujiPart = suji.Renew() as GppObjectFigure;
        sujiPart.ScaleX = scaleX;
        sujiPart.ScaleY = scaleY;
      }

       // ダイヤ図欄相対位置の変更（X座標更新）
      float w;
      // The requested offset is clamped with the same rule as in the resize handler, now against
      // the new scaled size.
      if (LocationX < 0) {
        w = ダイヤ図欄幅 * mmToPix;
        if ((LocationX - 時刻欄.Parent.Size.Width) + w < 0) {
          LocationX =  (int)(-w) + 時刻欄.Parent.Size.Width;
          if (LocationX > 0) {
            LocationX = 0;
          }
        }
      } else {
        LocationX = 0;
      }
      // ダイヤ図欄相対位置の変更（Y座標更新）
      float h;
      if (LocationY < 0) {
        h = ダイヤ図欄高さ * mmToPix;
        if ((LocationY - 駅名欄.Parent.Size.Height) + h < 0) {
          LocationY =  (int)(-h) + 駅名欄.Parent.Size.Height;
          if (LocationY > 0) {
            LocationY = 0;
          }
        }
      } else {
        LocationY = 0;
      }

      // The panes are invalidated before moving so both the old and the new content are repainted.
      時刻欄.Invalidate();
      駅名欄.Invalidate();
      ダイヤ図欄.Invalidate();

      // ダイヤ図欄相対位置の変更
      if (LocationX != 時刻欄.Location.X) {
        // Only coordinates that actually changed are written.
        時刻欄.Location = new Point(LocationX, 時刻欄.Location.Y);
      }
      if (LocationY != 駅名欄.Location.Y) {
        駅名欄.Location = new Point(駅名欄.Location.X, LocationY);
      }
      if (LocationX != ダイヤ図欄.Location.X ||
          LocationY != ダイヤ図欄.Location.Y) {
        ダイヤ図欄.Location = new Point(LocationX, LocationY);
      }

      // 横、縦バーを再表示する
      横バー部品作成処理();
      // Both thumbs are recomputed from the new Locations and display sizes.
      縦バー部品作成処理();

      // これで画面更新
      ダイヤ図欄.Update();
    }

    /// <summary>
    /// Flushes pending paints of the ruler, station column and both bars before drawing the chart,
    /// so all panes show the same scroll state.
    /// </summary>
    private void ダイヤ図欄再描画処理(object sender, PaintEventArgs e) {
      // バックアップバッファにたまった内容を画面に転送する
      時刻欄.Update();
      駅名欄.Update();
      横スクロールバー.Update();
      縦スクロールバー.Update();
      // The view transfers its buffered drawing for this picture box to the paint graphics.
      ダイヤ図描画.Draw(e.Graphics,ダイヤ図欄);
    }

    private void 時刻欄再描画処理(object sender, PaintEventArgs e) {
      // バックアップバッファにたまった内容を画面に転送する
      時刻欄描画.Draw(e.Graphics,時刻欄);
    }

    private void 駅名欄再描画処理(object sender, PaintEventArgs e) {
      // バックアップバッファにたまった内容を画面に転送する
      駅名欄描画.Draw(e.Graphics,駅名欄);
    }

    private void 横バー再描画処理(object sender, PaintEventArgs e) {
      // バックアップバッファにたまった内容を画面に転送する
      横バー描画.Draw(e.Graphics,横スクロールバー);
    }

    private void 縦バー再描画処理(object sender, PaintEventArgs e) {
      // バックアップバッファにたまった内容を画面に転送する
      縦バー描画.Draw(e.Graphics,縦スクロールバー);
    }

    /// <summary>
    /// 時刻欄部品作成処理
    /// </summary>
    private void 時刻欄部品作成処理() {
      // Wraps the "Time" subtree with the ruler view so additions and ReDisplay reach the ruler.
      GppParts time = new GppParts(ダイヤ図部品 + "Time", 時刻欄描画);

      // 時間背景部分の取得
      GppParts 時間背景 = ダイヤ図部品 + "時間背景";

      // スケールが1未満、もしくは前回のスケールが1未満だった
      // 場合は各時間背景部品を削除する。
      if (scaleX < 1 || ((time.Attribute != null) && ((float)time.Attribute < 1F))) {
        // Label widths depend on scaleX only below 1 (1.5 × scaleX), so when the current or the
        // previously stored scale is below 1, all hour columns and the shared minute template are
        // discarded and rebuilt; between scales of 1 and above they are reused and only moved.
        time.Clear();
        if (時間背景 != null) {
          時間背景.Remove();
          時間背景 = null;
        }
      }

      // 時刻欄の表示に使用する図形パーツにスケールを記憶
      time.Get().Attribute = scaleX;

      // 時刻欄の下端位置を求める
      float DiaTime_Y = 時刻欄.Height * pixToMM;

      // The hour-label template comes from the XML; its pen supplies the font size that positions
      // the labels above the ticks.
      GppObjectTextFigure TimeTextFigure = (ダイヤ図部品 + "時刻文字").Get() as GppObjectTextFigure;
      GppPen TimePen = TimeTextFigure.Pen;
      GppObjectFigure 時間背景図形 = null;
      // The minute-tick template is built once and shared by every hour column; each column only
      // references it and offsets it with Sx.
      if (時間背景 == null) {
        GppPen fp0 = new GppPen(ダイヤ図部品.Root);
        fp0.SetColor("時刻線");
        fp0.SetLineStyle("時刻線");
        GppPen fp1 = new GppPen(ダイヤ図部品.Root);
        fp1.SetColor("30分目線");
        fp1.SetLineStyle("30分目線");
        GppPen fp2 = new GppPen(ダイヤ図部品.Root);
        fp2.SetColor("10分目線");
        fp2.SetLineStyle("10分目線");
        GppPen fp3 = new GppPen(ダイヤ図部品.Root);
        fp3.SetColor("5分目線");
        fp3.SetLineStyle("5分目線");
        GppPen fp4 = new GppPen(ダイヤ図部品.Root);
        fp4.SetColor("1分目線");
        fp4.SetLineStyle("1分目線");

        GppObjectTextFigure TimeTextFigure2 = (ダイヤ図部品 + "30分目文字").Get() as GppObjectTextFigure;
        GppPen TimePen2 = TimeTextFigure2.Pen;
        GppObjectTextFigure TimeTextFigure3 = (ダイヤ図部品 + "10分目文字").Get() as GppObjectTextFigure;
        GppPen TimePen3 = TimeTextFigure3.Pen;

        // 時刻欄 背景画像 部品
        時間背景図形 = new GppObjectFigure(Root, "時間背景");
        ダイヤ図部品.Add(時間背景図形);
        時間背景図形.Buffering = true;
        時間背景 = ダイヤ図部品 + "時間背景";

        // Minutes 1 to 59 get ticks; at scale 1 and 96 DPI minute 30 lies at 99.75 / 60 × 30 ≈
        // 49.9 mm.
        for (int i = 1; i < 60; i++) {
          float x = (時間単位幅 / 60F) * i;
          string name = i.ToString() ;

          GppObjectLineFigure Line = new GppObjectLineFigure(Root, "LH");
          Line.Pen = fp0;
          Line.AddLine(0F, DiaTime_Y - 6, 0F, DiaTime_Y);
          時間背景.Add(Line);

          // Tick height encodes the minute: 30 gives 5 mm, other multiples of 10 give 4 mm,
          // multiples of 5 give 3 mm, the rest 2 mm; only the 30 and 10 cases get labels.
          if (i % 30 == 0) {
            // 線
            GppObjectLineFigure Line2 = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            Line2.AddLine(x, DiaTime_Y - 5, x, DiaTime_Y);
            Line2.Pen = fp1;
            時間背景.Add(Line2);

            // 文字+背景
            GppObjectFigure Text2 = new GppObjectFigure(Root, "TM" + i.ToString("00"));
            Text2.Sx = x;
            Text2.Sy = DiaTime_Y - 5 - TimePen2.Font.Size / 2F;
            // Label width factor 1.5, shrunk with scaleX below 1 so labels do not overlap: scaleX
            // 0.5 gives 0.75.
            Text2.ScaleX = 1.5F * (scaleX >= 1 ? 1 : scaleX);
            時間背景.Add(Text2);

            // Each label holder gets a clone of the template text at its local origin, so the
            // holder's Sx and Sy alone place it.
            GppParts Parts2 = 時間背景 + Text2.Name;
            GppObjectTextFigure TextFigure2 = TimeTextFigure2.Clone() as GppObjectTextFigure;
            TextFigure2.Location = new PointF(0F,0F);
            TextFigure2.String = name;
            Parts2.Add(TextFigure2);

          } else if (i % 10 == 0) {
            // 線
            GppObjectLineFigure Line2 = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            Line2.AddLine(x, DiaTime_Y - 4, x, DiaTime_Y);
            Line2.Pen = fp2;
            時間背景.Add(Line2);

            // 文字+背景
            GppObjectFigure Text3 = new GppObjectFigure(Root, "TM" + i.ToString("00"));
            Text3.Sx = x;
            Text3.Sy = DiaTime_Y - 5 - TimePen3.Font.Size / 2F;
            Text3.ScaleX = 1.5F * (scaleX >= 1 ? 1 : scaleX);
            時間背景.Add(Text3);

            GppParts Parts3 = 時間背景 + Text3.Name;
            GppObjectTextFigure TextFigure3 = TimeTextFigure3.Clone() as GppObjectTextFigure;
            TextFigure3.Location = new PointF(0F,0F);
            TextFigure3.String = name;
            Parts3.Add(TextFigure3);

          } else if (i % 5 == 0) {
            // 線のみ
            GppObjectLineFigure Line2 = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            Line2.AddLine(x, DiaTime_Y - 3, x, DiaTime_Y);
            Line2.Pen = fp3;
            時間背景.Add(Line2);

          } else {
            // 線のみ
            GppObjectLineFigure Line2 = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            Line2.AddLine(x, DiaTime_Y - 2, x, DiaTime_Y);
            Line2.Pen = fp4;
            時間背景.Add(Line2);
          }
        }
      } else {
        // Reuse path: the template's buffer is reset and each tick is redrawn at its new x; names
        // such as "LM30" and "TM30" must match the ones created above.
        時間背景図形 = 時間背景.Get() as GppObjectFigure;
        時間背景図形.ResetBuffer();
        for (int i = 1; i < 60; i++) {
          float x = (時間単位幅 / 60F) * i;

          if (i % 30 == 0) {
            // 線
            GppObjectLineFigure tempLine = (時間背景 + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            tempLine.Clear();
            tempLine.AddLine(x, DiaTime_Y - 5, x, DiaTime_Y);

            // 文字+背景
            GppObjectFigure tempText = (時間背景 + ("TM" + i.ToString("00"))).Get() as GppObjectFigure;
            // Only the label's x moves; its y depends on the ruler height, which zoom does not
            // change.
            tempText.Sx = x;
          } else if (i % 10 == 0) {
            // 線
            GppObjectLineFigure tempLine = (時間背景 + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            tempLine.Clear();
            tempLine.AddLine(x, DiaTime_Y - 4, x, DiaTime_Y);

            // 文字+背景
            GppObjectFigure tempText = (時間背景 + ("TM" + i.ToString("00"))).Get() as GppObjectFigure;
            tempText.Sx = x;
          } else if (i % 5 == 0) {
            // 線のみ
            GppObjectLineFigure tempLine = (時間背景 + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            tempLine.Clear();
            tempLine.AddLine(x, DiaTime_Y - 3, x, DiaTime_Y);
          } else {
            // 線のみ
            GppObjectLineFigure tempLine = (時間背景 + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            tempLine.Clear();
            tempLine.AddLine(x, DiaTime_Y - 2, x, DiaTime_Y);
          }
        }
      }

      // 時刻欄
      for (int index = 0; index <= 終了時刻 - 開始時刻; index++) {
        // One column per hour including both ends: index 0 to 25 gives 26 columns for hours 4 to
        // 29, each at index × hour width.
        float x0 = index * 時間単位幅;
        // Columns are looked up by name, e.g. "HS4", to choose between creating and moving.
        GppParts tempParts = time + ("HS" + (index + 開始時刻));
        if (tempParts == null) {
          GppObjectFigure hsFigure = new GppObjectFigure(Root, "HS" + (index + 開始時刻));
          time.Add(hsFigure);
          hsFigure.Sx = x0;
          hsFigure.Sy = 0F;
          GppParts hsParts = time + hsFigure;
          // The shared template is added to every column; only the column's Sx differs.
          hsParts.Add(時間背景図形);

          // アイキャッチ
          GppObjectFigure thFigure = new GppObjectFigure(Root, "TH" + (index + 開始時刻));
          thFigure.Buffering = true;
          thFigure.Sx = 0F;
          thFigure.Sy = DiaTime_Y - 5 - TimePen.Font.Size / 2F;
          // 1.5 at scale 1 and above, 1.5 × scaleX below, the same rule as the minute labels.
          thFigure.ScaleX = 1.5F * (scaleX >= 1 ? 1 : scaleX);   // 縮み過ぎないように対処
          hsParts.Add(thFigure);
          GppParts thParts = hsParts + thFigure.Name;
          System.String name = "";

          // 時刻欄 表示文字列の作成
          if (index + 開始時刻 < 24) {
            name = (index + 開始時刻).ToString();
          } else {
            // Hours from 24 up wrap: hour 27 is labelled "3".
            name =  (index + 開始時刻 - 24).ToString();
          }

          GppObjectTextFigure TextFigure = TimeTextFigure.Clone() as GppObjectTextFigure;
          TextFigure.Location = new PointF(0F,0F);
          TextFigure.String = name;
          thParts.Add(TextFigure);

          // The first label is shifted right and the last left by half their width, so they stay
          // inside the ruler instead of being cut at its edges.
          if (index == 0) {
            // 先頭の時刻は文字列を半分にし左側に合わせる
            GppBounds bd0 = thParts.Bounds;
            if (!bd0.IsEmpty) {
              thFigure.Sx += (bd0.Width / 2F);
            }
          } else if (index == (終了時刻 - 開始時刻)) {
            // 最終時刻は文字列を半分にし右側に合わせる
            GppBounds bd1 = thParts.Bounds;
            if (!bd1.IsEmpty) {
              thFigure.Sx -= (bd1.Width / 2F);
            }
          }
        } else {
          // Existing columns only get their new x and are redisplayed.
          GppObjectFigure hsFigure = (time + ("HS" + (index + 開始時刻))).Get() as GppObjectFigure;
          hsFigure.Sx = x0;
          tempParts.ReDisplay();
        }
      }
    }

    /// <summary>
    /// 駅名欄部品作成処理
    /// </summary>
    private void 駅名欄部品作成処理() {
      // Column width in millimetres, used for the station line length and to centre the names.
      float EkiNameWidth = 駅名欄.Width * pixToMM; 
      GppParts station = new GppParts(ダイヤ図部品 + "StName", 駅名欄描画);
      // スケールが1未満になった場合は各駅名部品を削除する。
      if (scaleY < 1 || 
        ((station.Attribute != null) && ((float)station.Attribute < 1F))) {
        // Same crossing rule as the ruler, with scaleY: names are squeezed vertically below 1, so
        // they are rebuilt whenever the current or previous scale is below 1.
        station.Clear();
      }

      // 駅名欄の表示に使用する図形パーツにスケールを記憶
      station.Get().Attribute = scaleY;

      GppObjectTextFigure EkiNameTextFigure = (ダイヤ図部品 + "駅名文字").Get() as GppObjectTextFigure;
      GppPen EkiNamePen = EkiNameTextFigure.Pen;
      // An empty subtree means first creation or a rebuild after Clear; otherwise lines and names
      // are only moved.
      if (station.NumberOfChild == 0) {
        GppPen fp0 = new GppPen(station.Root);
        fp0.SetColor("駅線");
        fp0.SetLineStyle("駅線");
        for (int i = 0; i < 駅情報リスト.Count; i++) {
          // 駅情報リストから駅情報を取得し、駅線と駅名を作成する
          駅情報クラス Eki = 駅情報リスト[i];
          // Station y at the current scale, e.g. 20 mm × 1.5 = 30 mm.
          float DiaStation_Y = Eki.表示位置 * scaleY;
          // Lines and names are named by list index ("EL0", "EN0"), which the update branch relies
          // on.
          GppObjectLineFigure Line = new GppObjectLineFigure(Root, "EL" + i.ToString());
          Line.Pen = fp0;
          Line.AddLine(0F, DiaStation_Y, EkiNameWidth, DiaStation_Y);
          station.Add(Line);

          GppObjectFigure Text = new GppObjectFigure(Root, "EN" + i.ToString());
          // Names are centred on a pixel-snapped half width, e.g. 118 px ≈ 31.2 mm gives 15.6 mm.
          Text.Sx = DevicePos(EkiNameWidth / 2F);
          Text.Sy = 0F;
          // Names shrink vertically with scaleY below 1 and keep full height otherwise.
          Text.ScaleY = (scaleY >= 1 ? 1 : scaleY);
          station.Add(Text);
          GppParts stationNameParts = station + Text.Name;
          GppObjectTextFigure TextFigure = EkiNameTextFigure.Clone() as GppObjectTextFigure;
          TextFigure.Location = new PointF(0F, 0F);
          TextFigure.String = Eki.名称;
          stationNameParts.Add(TextFigure);

          // 駅名位置修正
          GppBounds bd = stationNameParts.Bounds;
          if (!bd.IsEmpty) {
            // Centres the name on its line with a 0.2 mm nudge: y 30 mm and text height 4 mm give
            // 28.2 mm, snapped to a pixel.
            Text.Sy = DevicePos(DiaStation_Y - bd.Height / 2F + 0.2F); 
          }
        }
      } else {
        for (int i = 0; i < 駅情報リスト.Count; i++) {
          // 駅情報リストから駅情報を取得し、駅線と駅名の位置を更新する
          駅情報クラス Eki = 駅情報リスト[i];
          float DiaStation_Y = Eki.表示位置 * scaleY;

          // Update path: each line is cleared and redrawn across the column at the new y.
          GppObjectLineFigure stationLine = (station + ("EL" + i.ToString())).Renew() as GppObjectLineFigure;
          stationLine.Clear();
          stationLine.AddLine(0F, DiaStation_Y, EkiNameWidth, DiaStation_Y);

          GppParts stationNameParts = station + ("EN" + i.ToString());
          GppObjectFigure stationNameFigure = stationNameParts.Renew() as GppObjectFigure;

          // 駅名位置修正
          GppBounds bd = stationNameParts.Bounds;
          // The name is re-centred from its current bounds.
          stationNameFigure.Sy = DevicePos(DiaStation_Y - bd.Height / 2F + 0.2F);
        }
      }
    }

    /// <summary>
    /// ダイヤ欄部品作成処理
    /// </summary>
    private void ダイヤ欄部品作成処理() {
      // This lookup carries no view; it is rewrapped with the chart view before existing columns
      // are redisplayed.
      GppParts dia = ダイヤ図部品 + "Dia";
      // ダイヤ図面高さを求める
      float DiaHeight = 駅情報リスト[駅情報リスト.Count - 1].表示位置 * scaleY;

      // ダイヤ図 部品作成（現在のサイズ、スケールに合わせて位置・大きさを決める）
      float StationWidth = (終了時刻 - 開始時刻) * 時間単位幅;

      // ダイヤ時間背景部分の取得
      GppParts time = ダイヤ図部品 + "ダイヤ時間背景";
      // Whether the background template exists decides both the minute lines and the station lines
      // below: either everything is created or everything is moved.
      bool 新規作成 = (time == null);
      if (time == null) {
        GppPen fp0 = new GppPen(ダイヤ図部品.Root);
        fp0.SetColor("時刻線");
        fp0.SetLineStyle("時刻線");
        GppPen fp1 = new GppPen(ダイヤ図部品.Root);
        fp1.SetColor("30分目線");
        fp1.SetLineStyle("30分目線");
        GppPen fp2 = new GppPen(ダイヤ図部品.Root);
        fp2.SetColor("10分目線");
        fp2.SetLineStyle("10分目線");
        GppPen fp3 = new GppPen(ダイヤ図部品.Root);
        fp3.SetColor("5分目線");
        fp3.SetLineStyle("5分目線");
        GppPen fp4 = new GppPen(ダイヤ図部品.Root);
        fp4.SetColor("1分目線");
        fp4.SetLineStyle("1分目線");

        // ダイヤ時間背景 部品
        GppObjectFigure 時間背景図形 = new GppObjectFigure(Root, "ダイヤ時間背景");
        // One template of hour and minute lines at full chart height is shared by every hour
        // column of the chart.
        ダイヤ図部品.Add(時間背景図形);
        時間背景図形.Buffering = true;
        time = ダイヤ図部品 + "ダイヤ時間背景";

        // The hour line runs from 0 to DiaHeight, the last station's scaled position, e.g. 280 mm
        // at scale 1.
        GppObjectLineFigure hourLine = new GppObjectLineFigure(Root, "LH");
        hourLine.Pen = fp0;
        hourLine.AddLine(0F, 0F, 0F, DiaHeight);
        time.Add(hourLine);

        // Minute lines run the full height; their pen grades with the minute as on the ruler.
        for (int i = 1; i < 60; i++) {
          float x = (時間単位幅 / 60F) * i;

          if (i % 30 == 0) {
            // 線
            GppObjectLineFigure minuteLine = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            minuteLine.AddLine(x, 0F, x, DiaHeight);
            minuteLine.Pen = fp1;
            time.Add(minuteLine);
          } else if (i % 10 == 0) {
            // 線
            GppObjectLineFigure minuteLine = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            minuteLine.AddLine(x, 0F, x, DiaHeight);
            minuteLine.Pen = fp2;
            time.Add(minuteLine);
          } else if (i % 5 == 0) {
            // 線のみ
            GppObjectLineFigure minuteLine = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            minuteLine.AddLine(x, 0F, x, DiaHeight);
            minuteLine.Pen = fp3;
            time.Add(minuteLine);
          } else {
            // 線のみ
            GppObjectLineFigure minuteLine = new GppObjectLineFigure(Root, "LM" + i.ToString("00"));
            minuteLine.AddLine(x, 0F, x, DiaHeight);
            minuteLine.Pen = fp4;
            time.Add(minuteLine);
          }
        }

        // ダイヤ図の時間帯背景を作成
        for (int index = 0; index <= 終了時刻 - 開始時刻; index++) {
          // Columns "DHS4" to "DHS29" each reference the template at index × hour width.
          float x0 = index * 時間単位幅;
          GppObjectFigure dhsFigure = new GppObjectFigure(Root, "DHS" + (index + 開始時刻));
          dia.Add(dhsFigure);
          dhsFigure.Sx = x0;
          dhsFigure.Sy = 0F;
          GppParts dhsParts = dia + dhsFigure;
          dhsParts.Add(時間背景図形);
        }
      } else {
        // Reuse path: the template's buffer is reset, then the hour and minute lines are redrawn
        // at the new height and spacing.
        GppObjectFigure 時間背景図形 = time.Get() as GppObjectFigure;
        時間背景図形.ResetBuffer();

        // 背景の時刻線表示の線端座標のみ再描画
        GppObjectLineFigure hourLine = (time + "LH").Get() as GppObjectLineFigure;
        hourLine.Clear();
        hourLine.AddLine(0F, 0F, 0F, DiaHeight);

        for (int i = 1; i < 60; i++) {
          float x = (時間単位幅 / 60F) * i;

          if (i % 30 == 0) {
            // 線
            GppObjectLineFigure minuteLine = (time + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            minuteLine.Clear();
            minuteLine.AddLine(x, 0F, x, DiaHeight);
          } else if (i % 10 == 0) {
            // 線
            GppObjectLineFigure minuteLine = (time + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            minuteLine.Clear();
            minuteLine.AddLine(x, 0F, x, DiaHeight);
          } else if (i % 5 == 0) {
            // 線のみ
            GppObjectLineFigure minuteLine = (time + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            minuteLine.Clear();
            minuteLine.AddLine(x, 0F, x, DiaHeight);
          } else {
            // 線のみ
            GppObjectLineFigure minuteLine = (time + ("LM" + i.ToString("00"))).Get() as GppObjectLineFigure;
            minuteLine.Clear();
            minuteLine.AddLine(x, 0F, x, DiaHeight);
          }
        }

        // ダイヤ図の時間帯を再表示する
        dia = new GppParts(ダイヤ図部品 + "Dia", ダイヤ図描画);
        // dia has just been rewrapped with the chart view so the redisplay below reaches the
        // screen.
        for (int index = 0; index <= 終了時刻 - 開始時刻; index++) {
          float x0 = index * 時間単位幅;
          // Columns must exist under these names from the first creation; only Sx changes.
          GppObjectFigure dhsFigure = (dia + ("DHS" + (index + 開始時刻))).Renew() as GppObjectFigure;
          dhsFigure.Sx = x0;
          GppParts dhsParts = dia + dhsFigure;
          dhsParts.ReDisplay();
        }
      }

      // ダイヤ欄 横線の作成
      GppPen fp5 = new GppPen(dia.Root);
      // Station lines "DEL0" onward span the full 25-hour width at each station's scaled y.
      fp5.SetColor("駅線");
      fp5.SetLineStyle("駅線");
      for (int i = 0; i < 駅情報リスト.Count; i++) {
        駅情報クラス Eki = 駅情報リスト[i];
        float DiaStation_Y = Eki.表示位置 * scaleY;
        if (新規作成) {
          GppObjectLineFigure stationLine = new GppObjectLineFigure(Root, "DEL" + i.ToString());
          stationLine.Pen = fp5;
          stationLine.AddLine(0F, DiaStation_Y, StationWidth, DiaStation_Y);
          dia.Add(stationLine);
        } else {
          GppObjectLineFigure stationLine = (dia + ("DEL" + i.ToString())).Renew() as GppObjectLineFigure;
          stationLine.Clear();
          stationLine.AddLine(0F, DiaStation_Y, StationWidth, DiaStation_Y);
        }
      }
    }

    /// <summary>
    /// 横バー部品作成処理
    /// </summary>
    public void 横バー部品作成処理() {
      // The viewport is reset first because the bar may have been moved or resized.
      横バー描画.SetView(横スクロールバー);       
      // 横スクロールバーの高さ指定
      float BarHeight = (横スクロールバー.Height - 2) * pixToMM; 
      // Inner bar size in millimetres, minus the border pixels.
      float BarWidth = (横スクロールバー.Width - 4) * pixToMM; 
      // Maps unscaled chart millimetres to bar millimetres: 459 px ≈ 121.4 mm over 2494.5 mm gives
      // about 0.049, which squeezes the hour labels into the bar.
      float LocationScaleX = BarWidth / 実ダイヤ図欄幅; 

      // 横スクロールバー部品
      GppParts parts = new GppParts(ダイヤ図部品 + "SideBar", 横バー描画);

      // スライダ定義
      float left = ((float)-時刻欄.Location.X / (float)ダイヤ表示幅);
      // The thumb covers the visible fraction of the chart: with Location.X −1000, panel 454 px
      // and display width 9428 px, left ≈ 0.106 and right ≈ 0.154 of the bar width.
      float right = ((float) (-時刻欄.Location.X + 時刻欄.Parent.Width) / (float)ダイヤ表示幅);
      float x0 = (BarWidth - 0F) * left;
      float x1 = (BarWidth - 0F) * right;
      // The thumb is inset half a millimetre from top and bottom.
      float y0 = 0 + 0.5F;
      float y1 = BarHeight - 0.5F;

      // スライダ描画
      GppParts wparts = parts + "描画枠線図形";
      // The first call creates the thumb image and the two edge lines "L" and "R"; later calls
      // only move them.
      if (wparts == null) {
        // 部品を作る
        // スライダは環境で異なるため外部ファイルで読み込む
        System.Drawing.Bitmap img = new System.Drawing.Bitmap("resource/hslider.png");
        // The image file is read from the working directory on first creation only.
        GppObjectImageFigure Image = new GppObjectImageFigure(Root, "描画枠線図形", img);
        Image.Rect = new RectangleF(x0, y0, x1 - x0, y1 - y0);
        parts.Add(Image);

        GppPen fp = new GppPen(ダイヤ図部品.Root);
        fp.LineWidth = 1F;
        GppObjectLineFigure left_line = new GppObjectLineFigure(Root, "L");
        // The edge lines are hidden but still hit-tested: the mouse handlers look them up by name
        // to start an edge drag.
        left_line.Display = false;
        left_line.AddLine(x0, y0, x0, y1);
        left_line.Pen = fp;
        parts.Add(left_line);

        GppObjectLineFigure right_line = new GppObjectLineFigure(Root, "R");
        right_line.Display = false;
        right_line.AddLine(x1, y0, x1, y1);
        right_line.Pen = fp;
        parts.Add(right_line);
      } else {
        // 拡大中はマウス位置を使用する
        if (SideMagnifyDrag == -1) {
          // During an edge drag the dragged edge follows the mouse instead of the scroll position,
          // previewing the new zoom before release.
          x0 = SideMousePos * pixToMM;
        } else if (SideMagnifyDrag == 1) {
          x1 = SideMousePos * pixToMM;
        }

        // 座標を修正する
        GppObjectImageFigure Image = wparts.Renew() as GppObjectImageFigure;
        Image.Rect = new RectangleF(x0, y0, x1 - x0, y1 - y0);
        GppObjectLineFigure left_line = (parts + "L").Renew() as GppObjectLineFigure;
        left_line.Clear();
        left_line.AddLine(x0, y0, x0, y1);
        GppObjectLineFigure right_line = (parts + "R").Renew() as GppObjectLineFigure;
        right_line.Clear();
        right_line.AddLine(x1, y0, x1, y1);
      }

      // 横スクロールバーの刻み準備
      GppParts wparts2 = parts + "横バー背景";
      if (wparts2 == null) {
        // 部品作り
        GppObjectFigure 横バー背景図形 = new GppObjectFigure(Root, "横バー背景");
        // The label strip starts one pixel in and is squeezed by LocationScaleX, so labels are
        // laid out in chart millimetres and shrunk to fit.
        横バー背景図形.Sx = 1 * pixToMM;
        横バー背景図形.ScaleX = LocationScaleX;
        parts.Add(横バー背景図形);

        wparts2 = parts + "横バー背景";
        // One label per hour, 26 with the defaults, laid out like the ruler's.
        for (int index = 0; index <= 終了時刻 - 開始時刻; index++) { 
          float x0_ = index * 時間単位幅;

          GppPen fp = new GppPen(ダイヤ図部品.Root); 
          fp.SetFont("横バー時刻文字");
          fp.SetBrush("横バー時刻文字");

          GppObjectFigure Text2 = new GppObjectFigure(Root, "TH" + (index + 開始時刻));
          Text2.Sx = x0_;
          // Labels are centred vertically, nudged 0.5 mm down.
          Text2.Sy = BarHeight / 2F + 0.5F;
          // Text is stretched by 5 before the strip's squeeze so it stays readable: 5 × 0.049 ≈
          // 0.25 net width.
          Text2.ScaleX = 5;
          wparts2.Add(Text2);
          
          GppParts Parts2 = wparts2 + Text2.Name;
          
          System.String name_ = "";

          // 横バー欄 表示文字列の作成
          if (index + 開始時刻 < 24) { 
            name_ = (index + 開始時刻).ToString();
          } else { 
            name_ =  (index + 開始時刻 - 24).ToString();
          }

          GppObjectTextFigure TextFigure = new GppObjectTextFigure(Root);
          TextFigure.Location = new PointF(0F,0F);
          TextFigure.String = name_;
          TextFigure.Pen = fp;
          Parts2.Add(TextFigure);
          
          // End labels are pulled inside by half their width, as on the ruler.
          if (index == 0) { 
            // 先頭の時刻は文字列を半分にし左側に合わせる
            GppBounds bd = Parts2.Bounds;
            if (!bd.IsEmpty) {
              Text2.Sx += (bd.Width / 2F);
            }
          } else if (index == (終了時刻 - 開始時刻)) { 
            // 最終時刻は文字列を半分にし右側に合わせる
            GppBounds bd2 = Parts2.Bounds;
            if (!bd2.IsEmpty) {
              Text2.Sx -= (bd2.Width / 2F);
            }
          }
        }
      } else {

        // スライダ背景部分の再作成
        parts = new GppParts(ダイヤ図部品 + "SideBar.横バー背景", 横バー描画);
        // Later calls only update the squeeze factor, since the bar or the chart width may have
        // changed.
        GppObjectFigure 横バー背景図形 = parts.Renew() as GppObjectFigure;
        横バー背景図形.ScaleX = LocationScaleX;
      }

      // Invalidates the region the view reports as changed.
      横バー欄表示更新処理();
    }

    /// <summary>
    /// 縦バー部品作成処理
    /// </summary>
    public void 縦バー部品作成処理() {
      // The viewport is reset first because the bar may have been moved or resized.
      縦バー描画.SetView(縦スクロールバー);       

      // 縦スクロールバーの高さ指定
      float BarHeight = (縦スクロールバー.Height - 4) * pixToMM; 
      float BarWidth = (縦スクロールバー.Width - 2) * pixToMM; 
      // Maps unscaled chart height to bar height: 260 px ≈ 68.8 mm over 290.5 mm gives about
      // 0.237.
      float LocationScaleY = BarHeight / 実ダイヤ図欄高さ; 

      // 縦スクロールバー部品
      GppParts parts = new GppParts(ダイヤ図部品 + "VertBar", 縦バー描画);

      // スライダ定義
      float top = ((float)-駅名欄.Location.Y / (float)ダイヤ表示高さ);
      // The thumb covers the visible vertical fraction, computed from the station column's offset
      // as the horizontal bar does from the ruler's.
      float bottom = ((float) (-駅名欄.Location.Y + 駅名欄.Parent.Height) / (float)ダイヤ表示高さ);
      float y0 = (BarHeight - 0F) * top;
      float y1 = (BarHeight - 0F) * bottom;
      float x0 = 0 + 0.5F;
      float x1 = BarWidth - 0.5F;

      // スライダ描画
      GppParts wparts = parts + "描画枠線図形";
      // The first call creates the image and the hidden edge lines "U" and "D"; later calls move
      // them.
      if (wparts == null) {
        // 部品を作る
        // スライダ描画
        // スライダは環境で異なるため外部ファイルで読み込む
        System.Drawing.Bitmap img = new System.Drawing.Bitmap("resource/vslider.png");
        GppObjectImageFigure Image = new GppObjectImageFigure(Root, "描画枠線図形", img);
        Image.Rect = new RectangleF(x0, y0, x1 - x0, y1 - y0);
        parts.Add(Image);

        GppPen fp = new GppPen(ダイヤ図部品.Root);
        fp.LineWidth = 1F;
        GppObjectLineFigure top_line = new GppObjectLineFigure(Root, "U");
        top_line.Display = false;
        top_line.AddLine(x0, y0, x1, y0);
        top_line.Pen = fp;
        parts.Add(top_line);

        GppObjectLineFigure bottom_line = new GppObjectLineFigure(Root, "D");
        bottom_line.Display = false;
        bottom_line.AddLine(x0, y1, x1, y1);
        bottom_line.Pen = fp;
        parts.Add(bottom_line);
      } else {
        // 拡大中はマウス位置を使用する
        if (VertMagnifyDrag == -1) {
          // During an edge drag the dragged edge follows the mouse.
          y0 = VertMousePos * pixToMM;
        } else if (VertMagnifyDrag == 1) {
          y1 = VertMousePos * pixToMM;
        }

        // 座標を修正する
        GppObjectImageFigure Image = wparts.Renew() as GppObjectImageFigure;
        Image.Rect = new RectangleF(x0, y0, x1 - x0, y1 - y0);
        GppObjectLineFigure top_line = (parts + "U").Renew() as GppObjectLineFigure;
        top_line.Clear();
        top_line.AddLine(x0, y0, x1, y0);
        GppObjectLineFigure bottom_line = (parts + "D").Renew() as GppObjectLineFigure;
        bottom_line.Clear();
        bottom_line.AddLine(x0, y1, x1, y1);
      }

      // 縦スクロールバーの刻み準備
      GppParts wparts2 = parts + "縦バー背景";
      if (wparts2 == null) {
        // 部品作り
        GppObjectFigure 縦バー背景図形 = new GppObjectFigure(Root, "縦バー背景");
        縦バー背景図形.Sy = 1 * pixToMM;
        縦バー背景図形.ScaleY = LocationScaleY;
        parts.Add(縦バー背景図形);

        wparts2 = parts + "縦バー背景";
        for (int index = 0; index < 駅情報リスト.Count; index++) { 
          駅情報クラス Eki = 駅情報リスト[index];
          // Labels sit at each station's y times scaleY as it is when the strip is first built;
          // later only the strip's squeeze changes.
          float DiaStation_Y = Eki.表示位置 * scaleY;

          GppPen fp = new GppPen(ダイヤ図部品.Root); 
          fp.SetFont("縦バー駅名文字");
          fp.SetBrush("縦バー駅名文字");

          GppObjectFigure Text2 = new GppObjectFigure(Root, "EN" + index.ToString());
          Text2.Sx = DevicePos(BarWidth / 2F);
          Text2.Sy = DiaStation_Y;
          // Text is stretched by 3 before the strip's squeeze.
          Text2.ScaleY = 3;
          wparts2.Add(Text2);
          
          GppParts Parts2 = wparts2 + Text2.Name;
          
          GppObjectTextFigure TextFigure = new GppObjectTextFigure(Root);
          TextFigure.Location = new PointF(0F,0F);
          // The bar shows the short kana abbreviation rather than the full name.
          TextFigure.String = Eki.カナ名称;
          TextFigure.Pen = fp;
          Parts2.Add(TextFigure);
        }
      } else { 
        // リサイズ時はＹ方向のスケールのみ変更
        parts = new GppParts(ダイヤ図部品 + "VertBar.縦バー背景", 縦バー描画);
        // Later calls update only the squeeze factor.
        GppObjectFigure 縦バー背景図形 = parts.Renew() as GppObjectFigure;
        縦バー背景図形.ScaleY = LocationScaleY;
      }

      縦バー欄表示更新処理();
    }

    /// <summary>
    /// ダイヤ図表示更新処理
    /// </summary>
    public void ダイヤ図表示更新処理(int mode) {
      // The view reports the area changed since its last draw; that area is invalidated and the
      // region disposed, and a non-zero mode also paints at once, which the mouse handlers use for
      // immediate feedback.
      Region rg = ダイヤ図描画.ReDrawRegion;
      if (rg != null) {
        ダイヤ図欄.Invalidate(rg); 
        rg.Dispose();
        if (mode != 0) {
          ダイヤ図欄.Update();
        }
      }
    }

    /// <summary>
    /// 時刻欄表示更新処理
    /// </summary>
    public void 時刻欄表示更新処理() {
      // Same pattern without the immediate Update; the chart's paint handler flushes this pane.
      Region rg = 時刻欄描画.ReDrawRegion;
      if (rg != null) {
        時刻欄.Invalidate(rg); 
        rg.Dispose();
      }
    }

    /// <summary>
    /// 駅名欄表示更新処理
    /// </summary>
    public void 駅名欄表示更新処理() {
      Region rg = 駅名欄描画.ReDrawRegion;
      if (rg != null) {
        駅名欄.Invalidate(rg); 
        rg.Dispose();
      }
    }

    /// <summary>
    /// 横バー欄表示更新処理
    /// </summary>
    public void 横バー欄表示更新処理() {
      // The bars follow the same pattern.
      Region rg = 横バー描画.ReDrawRegion;
      if (rg != null) {
        横スクロールバー.Invalidate(rg); 
        rg.Dispose();
      }
    }
    /// <summary>
    /// 縦バー欄表示更新処理
    /// </summary>
    public void 縦バー欄表示更新処理() {
      Region rg = 縦バー描画.ReDrawRegion;
      if (rg != null) {
        縦スクロールバー.Invalidate(rg); 
        rg.Dispose();
      }
    }
    #endregion

    #region ボタン処理

    /// <summary>
    /// ダイヤ作成ボタン処理
    /// </summary>
    private void ダイヤ作成ボタン処理(object sender, EventArgs e) {
      // The button toggles: state 0 builds every pane and starts the timer, state 1 stops the
      // timer, drops the selection, clears all pane parts and scrolls back to the origin.
      if (画面描画状態 == 0) {
        // 時刻欄部品作成
        時刻欄部品作成処理();

        // 駅名欄部品作成
        駅名欄部品作成処理();

        // ダイヤ欄部品作成
        ダイヤ欄部品作成処理();

        // 横バー部品作成
        横バー部品作成処理();

        // 縦バー部品作成
        縦バー部品作成処理();

        // 現状の状態描画
        GppParts t = new GppParts(ダイヤ図部品, 時刻欄描画) + "Time";
        // ReDisplay draws the built subtrees into their views; the bars were already invalidated
        // by their build methods.
        t.ReDisplay();

        GppParts st = new GppParts(ダイヤ図部品, 駅名欄描画) + "StName";
        st.ReDisplay();

        GppParts di = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
        di.ReDisplay();

        // 点滅処理
        IntervalTimer.Start();

        // 表示中とする
        画面描画状態 = 1;
      } else {
        // 点滅処理
        IntervalTimer.Stop();

        // マークを画面用に戻す
        ChangeMark(0);

        // ダイヤ図で選択要素を解除
        ダイヤ図描画.SolidColor = Color.Empty;
        // Colour filters and every selection and move state are reset so no stale part reference
        // survives the clear below.
        ダイヤ図描画.SpecifyColor = Color.Empty;
        NameParts = null;
        SelParts.Clear();
        SingleSelParts = null;
        SujiOpeFlag = 0;

        // 各欄の部品をクリアする
        GppParts tp = new GppParts(ダイヤ図部品, 時刻欄描画) + "Time";
        tp.Clear();

        GppParts stp = new GppParts(ダイヤ図部品, 駅名欄描画) + "StName";
        stp.Clear();

        GppParts dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
        dia.Clear();

        GppParts sides = new GppParts(ダイヤ図部品, 横バー描画) + "SideBar";
        sides.Clear();

        GppParts verts = new GppParts(ダイヤ図部品, 縦バー描画) + "VertBar";
        verts.Clear();

        // ダイヤ図背景の時刻線を削除
        GppParts time = ダイヤ図部品 + "ダイヤ時間背景";
        // Both background templates are removed so the next creation rebuilds them, since the
        // build methods create them only when missing.
        time.Remove();

        // 時刻欄背景の時間線を削除
        GppParts btime = ダイヤ図部品 + "時間背景";
        btime.Remove();

        // スケールと表示位置を初期化
        scaleX = 1;
        scaleY = 1;

        // The picture boxes return to the origin.
        時刻欄.Location = new Point();
        駅名欄.Location = new Point();
        ダイヤ図欄.Location = new Point();

        画面描画状態 = 0;
      }
      // Both branches end at scale 1 and text "100", and the display sizes follow.
      scaleX = 1;
      scaleY = 1;
      tbx拡大縮小率.Text = "100";
      ダイヤ表示幅 = (int)(ダイヤ図欄幅 * mmToPix + 0.5F);
      ダイヤ表示高さ = (int)(ダイヤ図欄高さ * mmToPix + 0.5F);

      // Pending regions of all panes are invalidated.
      ダイヤ図表示更新処理(0);
      時刻欄表示更新処理();
      駅名欄表示更新処理();
      横バー欄表示更新処理();
      縦バー欄表示更新処理();
    }

    /// <summary>
    /// スジ追加ボタン処理
    /// </summary>
    private void スジ追加ボタン処理(object sender, EventArgs e) {
      // ダイヤ図が出ていない時は無効
      if (画面描画状態 == 0) {
        // Nothing happens before the chart is built.
        return; 
      }

      // すじ部品を一つ作成する
      GppParts dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
      // Only one "SUJI" group exists at a time; pressing again while it is shown does nothing.
      if (dia["SUJI"] != null) {
        return;
      }
      
      // 点滅部は点滅を中止する
      ChangeMark(0);
      // Colour filters are cleared and marks return to their screen variant.
      ダイヤ図描画.SolidColor = Color.Empty;
      ダイヤ図描画.SpecifyColor = Color.Empty;

      // スケールをとりあえず１に戻す
      float scaleXBkup = scaleX;
      // Trains are generated at scale 1 so their millimetre coordinates are scale-free; the
      // container's ScaleX/ScaleY then apply the current zoom, as ダイヤ図スケール変更時処理 does.
      float scaleYBkup = scaleY;
      scaleX = 1.0F;
      scaleY = 1.0F;

      // すじ部品
      GppObjectFigure Suji = new GppObjectFigure(Root, "SUJI");
      dia.Add(Suji);
      GppParts parts = dia + "SUJI";

      // サンプルスジ作成スタート
      for (int i = 1; i <= 2; i++) {
        // Pass 1 draws the down list and pass 2 the up list; the pass number picks the mark
        // figures.
        List<スジクラス> list = i == 1 ? 下りスジリスト : 上りスジリスト;
        for (int j = 0; j < list.Count; j++ ) {
          スジクラス Ressya = list[j];
          CreateSujiDrawData(i, Ressya, parts);
        }
      }
      
      // スケール率を戻す
      scaleX = scaleXBkup;
      // The saved scales are restored before being written into the container.
      scaleY = scaleYBkup;

      // スジ座標のみ更新
      GppParts sujiParts = dia + "SUJI";
      GppObjectFigure sujiFrame = sujiParts.Renew() as GppObjectFigure;
      sujiFrame.ScaleX = scaleX;
      sujiFrame.ScaleY = scaleY;

      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// １スジのパーツを作成する
    /// </summary>
    private void CreateSujiDrawData(int ud, スジクラス suji, GppParts 全スジ部品) {
      // Only pure red counts as red; every other colour, including the generator's DarkBlue,
      // selects the "青" figures.
      string col = suji.st[0].lcolor == Color.Red ? "赤" : "青";

      // 列車線属性
      GppPen fp0 = new GppPen(全スジ部品.Root);
      // Widths up to 0.2 mm are drawn dashed with 1.0 on and 0.5 off; the generator yields 0.2,
      // 0.4, 0.6 or 0.8.
      if (suji.st[0].lwidth <= 0.2F) {
        fp0.SetLineStyle(suji.st[0].lwidth, System.Drawing.Drawing2D.DashStyle.Dash, 1.0F, 0.5F);
      } else {
        fp0.SetLineStyle(suji.st[0].lwidth);
      }         
      fp0.Color = suji.st[0].lcolor;
      fp0.BrushColor = suji.st[0].lcolor;

      GppPen fp1 = fp0.Clone() as GppPen;
      // Selection overlays use a copy 0.2 mm wider than the train line so they show around it when
      // made visible.
      fp1.SetLineStyle(suji.st[0].lwidth + 0.2F);

      // 列番図形部品
      GppParts Part = ダイヤ図部品 + "列番図形";
      // One train-number text is cloned per train and shared by every labelled segment of that
      // train.
      GppObjectTextFigure TextFigure = Part.GetClone() as GppObjectTextFigure;
      TextFigure.Attribute = suji;
      TextFigure.String = suji.name;
      GppPen fp2 = TextFigure.Pen;
      fp2.BrushColor = suji.st[0].lcolor;
      TextFigure.Pen = fp2;

      // 列車スジ図形部品
      GppParts Part2 = ダイヤ図部品 + "列車スジ図形";
      // Train figure cloned from the XML template and named after the train, e.g. "1M", then added
      // under "SUJI".
      GppObjectFigure Suji = Part2.GetClone(suji.name) as GppObjectFigure;
      全スジ部品.Add(Suji);
      GppParts Parts = 全スジ部品 + Suji;
      // スジパーツ
      GppParts Part3 = ダイヤ図部品 + "スジ図形";
      // Inner container cloned from "スジ図形"; it holds the single visible polyline.
      GppObjectFigure Suji2 = Part3.GetClone("SUJI") as GppObjectFigure;
      Parts.Add(Suji2);
      GppParts Parts2 = Parts + Suji2;

      // End point of the previous segment, compared with the next start to detect a stop.
      float lpx = 0F;
      float lpy = 0F;

      // 識別用オブジェクト
      GppObjectLineFigure DrawSujiObj = new GppObjectLineFigure(Root, "DRAW-SUJI");
      // All visible segments and stop lines accumulate in this one polyline; its attribute is the
      // whole train rather than a segment, so the mouse handlers, which look for 駅間スジクラス, pass
      // over it.
      DrawSujiObj.Pen = fp0;
      DrawSujiObj.Attribute = suji;
      Parts2.Add(DrawSujiObj);

      // スジの折れ線および出発到着マークの部品を作る
      for (int i = 0; i < suji.st.Count; i++) {
        駅間スジクラス st = suji.st[i];

        // Prefix such as "00-" ties mark and label names to the segment index.
        string piname = i.ToString("00") + "-";

        // 時刻と駅位置から座標を求める
        float x0 = (float)st.stime * (時間単位幅 / 3600F);
        // x is seconds from the chart start × hour width / 3600, e.g. 1800 s at 99.75 mm per hour
        // gives about 49.9 mm; y is the unscaled station position.
        float y0 = 駅情報リスト[st.sindex].表示位置;
        float x1 = (float)st.etime * (時間単位幅 / 3600F);
        float y1 = 駅情報リスト[st.eindex].表示位置;
        // The vector supplies the segment's angle for rotating its label.
        CVector vec = new CVector(x0, y0, x1, y1);
        
        // 渡り線の作成
        if (i > 0) {
          // A gap between the previous arrival and this departure is a stop, drawn as a connecting
          // line: a 120 s dwell gives a horizontal line of about 3.3 mm.
          if (!(lpx == x0 && lpy == y0)) {
            // 渡り線用オブジェクトへ登録
            DrawSujiObj.AddLine(lpx, lpy, x0, y0);

            GppObjectLineFigure WatariObj = new GppObjectLineFigure(Root, "SEL-WATARI");
            // Each stop line also gets its own transparent, wider overlay named "SEL-WATARI",
            // carrying the segment that follows it, so it can be selected separately.
            WatariObj.Transparent = true;
            WatariObj.Pen = fp1;
            WatariObj.Attribute = st;
            WatariObj.AddLine(lpx, lpy, x0, y0);
            Parts.Add(WatariObj);
          }
        }

        // 列車線用オブジェクトへ登録
        DrawSujiObj.AddLine(x0, y0, x1, y1);

        // Each running segment gets a transparent "SEL-SUJI" overlay; selection makes it visible
        // in the selection colour, and its attribute lets the mouse handlers find the segment.
        GppObjectLineFigure SujiObj = new GppObjectLineFigure(Root, "SEL-SUJI");
        SujiObj.Transparent = true;
        SujiObj.Pen = fp1;
        SujiObj.Attribute = st;
        SujiObj.AddLine(x0, y0, x1, y1);
        Parts.Add(SujiObj);

        lpx = x1;
        lpy = y1;

        // スジの起点、終点を目印をつけた部品を作る
        if (i == 0) { 
          // Start mark on layer 1 at the first departure, named "00-I"; its figure is picked by
          // colour and direction, e.g. "赤下り出庫マーク".
          GppObjectFigure Mark = new GppObjectFigure(Root, piname + "I");
          Mark.LayerNo = 1;
          Mark.Sx = x0;
          Mark.Sy = y0;
          Mark.Attribute = st;
          Parts.Add(Mark);
          GppParts Parts3 = Parts + Mark;
          string FigName = col + (ud == 1 ? "下り出庫マーク" : "上り出庫マーク");
          GppObjectFigure Mark2 = (ダイヤ図部品 + FigName).Get() as GppObjectFigure;
          Parts3.Add(Mark2);
        }
        if (i ==  suji.st.Count - 1) { 
          // End mark on layer 2 at the last arrival.
          GppObjectFigure Mark = new GppObjectFigure(Root, piname + "O");
          Mark.LayerNo = 2;
          Mark.Sx = x1;
          Mark.Sy = y1;
          Mark.Attribute = st;
          Parts.Add(Mark);
          GppParts Parts3 = Parts + Mark;
          string FigName = col + (ud == 1 ? "下り入庫マーク" : "上り入庫マーク");
          GppObjectFigure Mark2 = (ダイヤ図部品 + FigName).Get() as GppObjectFigure;
          Parts3.Add(Mark2);
        }

        // 列車名の部品を作成する
        if (st.name != null) {
          // Label on layer 3, raised to 4 while dragged, placed at the segment's midpoint.
          GppObjectFigure Name = new GppObjectFigure(Root, piname + "N");
          Name.LayerNo = 3;

          // 属性
          Name.Attribute = st;

          // 文字の再描画をしないようにする
          Name.Buffering = true;

          // 列車スジバッファ座標に変換する
          Name.Sx = x0 + (x1 - x0) / 2F;
          Name.Sy = y0 + (y1 - y0) / 2F;
          Parts.Add(Name);

          GppParts NamePart2 = Parts + Name;

          // 文字は列車名 
          NamePart2.Add(TextFigure);

          // The label is rotated to the segment angle and lifted by half its height so it sits
          // above the line; both directions use the same rule.
          GppBounds bd = NamePart2.Bounds;
          if (ud == 1) {
            Name.Angle = (float)vec.ang;
            Name.OffsetY -= (bd.Height / 2F);
          } else {
            Name.Angle = (float)vec.ang;
            Name.OffsetY -= (bd.Height / 2F);
          }
        }
      }
    }

    /// <summary>
    /// スジ削除ボタン処理
    /// </summary>
    private void スジ削除ボタン処理(object sender, EventArgs e) {
      // すじ部品を削除
      GppParts dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";

      // スジ表示は削除するだけ
      IntervalTimer.Stop(); 
      // Selection and move state are cleared before the group disappears, since they point into
      // it.
      NameParts = null;
      SelParts.Clear();
      SingleSelParts = null;
      SujiOpeFlag = 0;

      if (dia["SUJI"] != null) { 
        // Removing "SUJI" drops every train at once.
        dia.Remove("SUJI");
      }
      ChangeMark(0);
      ダイヤ図描画.SolidColor = Color.Empty;
      ダイヤ図描画.SpecifyColor = Color.Empty;
      // The timer is restarted so omitted drawing still times out.
      IntervalTimer.Start();
      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// 単色描画ボタン処理
    /// </summary>
    private void 単色描画ボタン処理(object sender, EventArgs e) {
      GppParts Dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
      // Nothing toggles until trains are shown, but the chart region is still refreshed.
      if (Dia["SUJI"] != null) { 
        if (ダイヤ図描画.IsDrawSolidColor == false) { 
          // 点滅部は黒に戻る
          ChangeMark(1);
          // Solid black switches marks to their print variant; turning it off restores screen
          // marks only when no colour filter remains.
          ダイヤ図描画.SolidColor = Color.Black;
        } else { 
          ダイヤ図描画.SolidColor = Color.Empty;

          // 色指定指示がのこっている場合は通常色に戻す
          if (ダイヤ図描画.IsDrawSpecifyColor == false) { 
            ChangeMark(0);
          }
        }
      }
      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// 赤描画ボタン処理
    /// </summary>
    private void 赤描画ボタン処理(object sender, EventArgs e) {
      GppParts Dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
      if (Dia["SUJI"] != null) { 
        if (ダイヤ図描画.IsDrawSpecifyColor == false) { 
          ChangeMark(1);
          // The red filter cycles off to red, red to off, blue to red; marks switch to print
          // variant when a filter starts and back only when neither a filter nor solid black
          // remains.
          ダイヤ図描画.SpecifyColor = Color.Red;
        } else if (ダイヤ図描画.SpecifyColor == Color.Red) {
          if (ダイヤ図描画.IsDrawSolidColor == false) { 
            ChangeMark(0);
          }
          ダイヤ図描画.SpecifyColor = Color.Empty;
        } else {
          ダイヤ図描画.SpecifyColor = Color.Red;
        }
      }
      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// 青描画ボタン処理
    /// </summary>
    private void 青描画ボタン処理(object sender, EventArgs e) {
      GppParts Dia = new GppParts(ダイヤ図部品, ダイヤ図描画) + "Dia";
      if (Dia["SUJI"] != null) { 
        if (ダイヤ図描画.IsDrawSpecifyColor == false) { 
          ChangeMark(1);
          // Same cycle for DarkBlue, the colour the generator uses for blue trains.
          ダイヤ図描画.SpecifyColor = Color.DarkBlue;
        } else if (ダイヤ図描画.SpecifyColor == Color.DarkBlue) {
          if (ダイヤ図描画.IsDrawSolidColor == false) { 
            ChangeMark(0);
          }
          ダイヤ図描画.SpecifyColor = Color.Empty;
        } else {
          ダイヤ図描画.SpecifyColor = Color.DarkBlue;
        }
      }
      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// 印刷ボタン処理
    /// </summary>
    private void 印刷ボタン処理(object sender, EventArgs e) {
      // A non-null print view means a print is already running, so the handler returns.
      if (ダイヤ図印刷 == null) { 
        // 表示対象が無い場合は処理を抜ける
        GppParts Time = new GppParts(ダイヤ図部品 + "Time");    // 時刻欄
        // Lookups without views; they only supply figures and bounds for the paper layout.
        GppParts Station = new GppParts(ダイヤ図部品 + "StName");
        GppParts Dia = new GppParts(ダイヤ図部品 + "Dia");
        GppObjectFigure PrintObj = null;

        // 前回の印刷用部品が残っている場合は削除する
        GppParts PrintObjParts = ダイヤ図部品 + "Print";
        // A "Print" part left from an earlier run is removed first.
        if (PrintObjParts != null) {
          PrintObjParts.Remove();
        }
        // Printing needs all three panes built.
        if (Time != null && Station != null && Dia != null &&
            Time.NumberOfChild > 0 && Station.NumberOfChild > 0 && Dia.NumberOfChild > 0) { 
          GppObjectFigure timeFig = Time.Get() as GppObjectFigure;
          GppBounds TimeSize = Time.Bounds;
          GppObjectFigure stationFig = Station.Get() as GppObjectFigure;
          GppBounds StationSize = Station.Bounds;
          GppObjectFigure diaFig = Dia.Get() as GppObjectFigure;

          // 印刷用部品を作る
          PrintObj = new GppObjectFigure(Root, "Print");
          ダイヤ図部品.Add(PrintObj);
          PrintObjParts = new GppParts(ダイヤ図部品 + PrintObj, ダイヤ図印刷);

          // 各欄の表示位置からの相対座標を求める
          int int_x = -時刻欄.Location.X;
          int int_y = -駅名欄.Location.Y;
          // Converts the scroll offset to chart millimetres at the current scale: 1000 px of 9428
          // px over 2494.5 mm gives about 264.6 mm, so the printout starts at the scrolled
          // position.
          float x = ((float)(int_x) / (float)ダイヤ表示幅) * ダイヤ図欄幅;
          float y = ((float)(int_y) / (float)ダイヤ表示高さ) * ダイヤ図欄高さ;

          GppObjectFigure PrintTime = new GppObjectFigure(Root, "時刻欄");
          PrintObjParts.Add(PrintTime);
          // Paper layout with a 5 mm margin: ruler right of the station column, station column
          // below the ruler, chart in the remaining corner; ruler and chart shift by −x, station
          // column and chart by −y.
          PrintTime.Sx = 5F + StationSize.Width;
          PrintTime.Sy = 5F;
          PrintTime.OffsetX = -x;
          // The ruler is shifted by its own top so its bounds start at 0.
          PrintTime.OffsetY = -TimeSize.Y;
          PrintTime.Height = TimeSize.Height;
          GppParts PrintTimeParts = PrintObjParts + PrintTime;
          PrintTimeParts.Add(timeFig);

          GppObjectFigure PrintStation = new GppObjectFigure(Root, "駅名欄");
          PrintObjParts.Add(PrintStation);
          PrintStation.Sx = 5F;
          PrintStation.Sy = 5F + TimeSize.Height;
          PrintStation.OffsetY = -y;
          PrintStation.Width = StationSize.Width;
          GppParts PrintStationParts = PrintObjParts + PrintStation;
          PrintStationParts.Add(stationFig);

          GppObjectFigure PrintDia = new GppObjectFigure(Root, "ダイヤ欄");
          PrintObjParts.Add(PrintDia);
          PrintDia.Sx = 5F + StationSize.Width;
          PrintDia.Sy = 5F + TimeSize.Height;
          PrintDia.OffsetX = -x;
          PrintDia.OffsetY = -y;
          GppParts PrintDiaParts = PrintObjParts + PrintDia;
          PrintDiaParts.Add(diaFig);

          // 印刷処理
          ダイヤ図印刷 = new GppView(PrintObjParts);
          // The print view has a white background and copies the screen's solid-black and colour
          // filters.
          ダイヤ図印刷.BackgroundColor = Color.White;
          if (ダイヤ図描画.IsDrawSolidColor) {
            ダイヤ図印刷.SolidColor = ダイヤ図描画.SolidColor;
          }
          if (ダイヤ図描画.IsDrawSpecifyColor) {
            ダイヤ図印刷.SpecifyColor = ダイヤ図描画.SpecifyColor;
          }
          ppd = new PrintPreviewDialog();
          doc = new PrintDocument();
          doc.PrintPage += new PrintPageEventHandler(PrintPage);
          doc.DocumentName = "GppSampleDia";

          PrintDialog pd = new PrintDialog();
          pd.Document = doc;
          // The preview opens only after the print dialog is accepted; the same document serves
          // both.
          if (pd.ShowDialog() == DialogResult.OK) {
            doc.PrintController = null;    // Mono の PrintDialog が OK で差し替えた印刷コントローラを既定に戻す（プレビューが印刷してしまうため）
            ppd.Document = doc;
            ppd.ShowDialog();
          }
          // Everything created for printing is released, and the print view is reset to null so
          // the button works again.
          ppd.Dispose();
          doc.Dispose();

          // 印刷用部品を消す
          PrintObjParts.Remove();
          ダイヤ図印刷.Dispose();
          ダイヤ図印刷 = null;
        
        }
      }
    }

    /// <summary>
    /// 印刷動作
    /// </summary>
    private void PrintPage(object sender, PrintPageEventArgs e) {
      // Drawing goes straight to the printer graphics in millimetres.
      ダイヤ図印刷.SetDevice(e.Graphics, GraphicsUnit.Millimeter);
      // 用紙サイズ（1/100インチ単位）をmm単位に変換する
      float cw = e.PageBounds.Width / 100F * 25.4F;
      // PageBounds is in hundredths of an inch: 827 gives 8.27 × 25.4 ≈ 210 mm.
      float ch = e.PageBounds.Height / 100F * 25.4F;
      System.Drawing.RectangleF rect = new RectangleF(0F, 0F, cw, ch);
      ダイヤ図印刷.SetView(rect, GraphicsUnit.Millimeter);      
      GppParts PDia = ダイヤ図部品 + "Print" + "ダイヤ欄";
      if (PDia != null) {
        GppObjectFigure PrintDia = PDia.Renew() as GppObjectFigure;
        // The chart frame fills the page to a 5 mm right and bottom margin and is clipped; the
        // ruler takes its width and the station column its height so the three stay aligned.
        PrintDia.Width = rect.Width - PrintDia.Sx - 5F;
        PrintDia.Height = rect.Height - PrintDia.Sy - 5F;
        PrintDia.Clipping = true;

        GppParts PTime = ダイヤ図部品 + "Print" + "時刻欄";
        GppObjectFigure PrintTime = PTime.Renew() as GppObjectFigure;
        PrintTime.Width = PrintDia.Width;
        PrintTime.Clipping = true;

        GppParts PStation = ダイヤ図部品 + "Print" + "駅名欄";
        GppObjectFigure PrintStation = PStation.Renew() as GppObjectFigure;
        PrintStation.Height = PrintDia.Height;
        PrintStation.Clipping = true;
      }

      // Marks use their print variant only for this draw and switch back to the screen variant
      // afterwards.
      ChangeMark(1);
      ダイヤ図印刷.Draw(e.Graphics); 
      ChangeMark(0);
     
      // The whole layout fits on one page.
      e.HasMorePages = false;
    }

    /// <summary>
    /// マークの色を変更する
    /// </summary>
    private void ChangeMark(int mode) {
      // Switches all eight mark figures, red or blue × down or up × departure or arrival, to "印刷用"
      // for mode 1 and to "画面用" for any other mode; names missing from the XML are skipped.
      if (mode == 1) {
        for(int colorNo = 0; colorNo < 2; colorNo = colorNo + 1) {
          string colorName = colorNo == 0 ? "赤" : "青";
          for(int dirNo = 0; dirNo < 2; dirNo = dirNo + 1) {
            string dirName = dirNo == 0 ? "下り" : "上り";
            for(int kindNo = 0; kindNo < 2; kindNo = kindNo + 1) {
              string kindName = kindNo == 0 ? "出庫" : "入庫";
              GppParts mark = ダイヤ図部品 + (colorName + dirName + kindName + "マーク" + ".mode");
              if (mark != null) {
                GppObjectSwitchFigure markSwitch = mark.Get() as GppObjectSwitchFigure;
                markSwitch.SelectionName = "印刷用";
              }
            }
          }
        }
      } else {
        for(int colorNo = 0; colorNo < 2; colorNo = colorNo + 1) {
          string colorName = colorNo == 0 ? "赤" : "青";
          for(int dirNo = 0; dirNo < 2; dirNo = dirNo + 1) {
            string dirName = dirNo == 0 ? "下り" : "上り";
            for(int kindNo = 0; kindNo < 2; kindNo = kindNo + 1) {
              string kindName = kindNo == 0 ? "出庫" : "入庫";
              GppParts mark = ダイヤ図部品 + (colorName + dirName + kindName + "マーク" + ".mode");
              if (mark != null) {
                GppObjectSwitchFigure markSwitch = mark.Get() as GppObjectSwitchFigure;
                markSwitch.SelectionName = "画面用";
              }
            }
          }
        }
      }
    }

    #endregion

    #region ダイヤ図台帳へのマウスイベント
    /// <summary>
    /// ダイヤ図欄、マウスが押された時の処理
    /// </summary>
    private void ダイヤ図欄_MouseDown(object sender, MouseEventArgs e) {
      GppParts dia = ダイヤ図部品 + "Dia";
      // Hit-test at the press point; at most one segment or one label is taken, the first accepted
      // match.
      GppPartsList pl = ダイヤ図描画.GetPartsOnPointer(dia, GppSelectedObject.PartsAll1ParentOnly, new Point(e.X, e.Y));

      // スジ本体のパーツを検索し起点情報と存在チェックを確認する
      駅間スジクラス st = null;
      GppParts SujiParts = null;
      GppParts ResParts = null;
      GppParts NameHitParts = null;
      if (pl.Count > 0) {
        foreach(GppParts parts in pl) {
          // A foreground hit is taken as is, a line hit as "parts - 3"; either is accepted only if
          // its attribute is a segment, otherwise the search continues.
          if (parts.Type == GppObjectType.PartsForeground ||
              parts.Type == GppObjectType.PartsLine) {
            GppParts p = null;
            if (parts.Type == GppObjectType.PartsForeground) {
              p = parts;
            } else {
              p = parts - 3;
            }
            st = p.Attribute as 駅間スジクラス;
            if (st == null) {
              continue;
            }
            ResParts = p;
            // "p - 1" becomes SujiParts, which the menu handlers later treat as the train owning
            // the SEL- overlays.
            SujiParts = p - 1;
            break;
          } else if (parts.Type == GppObjectType.PartsForegroundText) {
            // A text hit is taken as "parts - 1"; if that carries no segment the search stops.
            GppParts p = parts - 1;
            st = p.Attribute as 駅間スジクラス;
            if (st == null) {
              break;
            }
            NameHitParts = p;
            SujiParts = p - 1;
            break;
          }
        }
      }

      // スジ操作動作中の場合は選択済みのスジに関連している物をターゲットとする
      if (SujiOpeFlag != 0) {
        // While a move is armed, anything but a left press on a segment cancels it: the selected
        // overlays are hidden and the selection and move state cleared.
        if (e.Button != MouseButtons.Left || ResParts == null) {
          tickc = 0;
          // tickc 0 plus the call's increment gives phase 1, which makes SetPartsColor hide every
          // selected overlay.
          IntervalTimerCall(null, null);
          for (int i = 0; i < SelParts.Count; i++) {
            GppParts parts = SelParts[i];
            if (parts.Name.Length >= 4 && parts.Name.Substring(0,4) == "SEL-") {
              GppObject hObj = parts.Renew();
              hObj.Transparent = true;
            }
          }
          SelParts.Clear();
          SingleSelParts = null;
          SujiOpeFlag = 0;
        } else {
          if (SujiOpeFlag == 1) {
            // Single move armed (1): a press on the same train starts moving it (3); with Sx 10 mm
            // at 96 DPI, about 38 px, and the mouse at 100, the offset is −62, keeping the grab
            // point under the cursor.
            if (SingleSelParts.ID == SujiParts.ID) {
              // 単一スジの移動
              SujiOpeFlag = 3;
              GppObjectFigure sujiFig0 = SingleSelParts.Get() as GppObjectFigure;
              SujiMoveStartPos.X = (int)(sujiFig0.Sx * mmToPix * scaleX + 0.5F) - e.X;
              SujiMoveStartPos.Y = (int)(sujiFig0.Sy * mmToPix * scaleY + 0.5F) - e.Y;
              return;
            }
          } else if (SujiOpeFlag == 2) {
            // Multi move armed (2): only a press on a selected segment counts; its train becomes
            // the reference for the move (4).
            if (SelParts.Count > 0) {
              // 多重スジの移動
              SingleSelParts = null;
              for (int i = 0; i < SelParts.Count; i++) {
                GppParts parts = SelParts[i];
                if (parts.ID == ResParts.ID) {
                  SingleSelParts = SujiParts;
                  break;
                }
              }
              if (SingleSelParts != null) {
                SujiOpeFlag = 4;
                GppObjectFigure sujiFig1 = SingleSelParts.Get() as GppObjectFigure;
                SujiMoveStartPos.X = (int)(sujiFig1.Sx * mmToPix * scaleX + 0.5F) - e.X;
                SujiMoveStartPos.Y = (int)(sujiFig1.Sy * mmToPix * scaleY + 0.5F) - e.Y;
                return;
              }
            }
          }
          // A press that did not start a move disarms it but keeps the selection, then falls
          // through to normal handling.
          SujiOpeFlag = 0;
        }
      }

      // 監視対象以外の描画物が押された場合は基本的に何もしない
      if (e.Button == MouseButtons.Left && ResParts != null) {   
        // 選択済みか
        GppParts wp = null;
        // A left press on a segment toggles it: already selected means hidden and removed,
        // otherwise it is made visible, added and coloured.
        for (int i = 0; i < SelParts.Count; i++) {
          GppParts parts = SelParts[i];
          if (parts.ID == ResParts.ID) { 
            wp = parts;
            // 選択解除を行う
            if (parts.Name.Length >= 4 && parts.Name.Substring(0,4) == "SEL-") {
              GppObject hObj = parts.Renew();
              hObj.Transparent = true;
            }
            SelParts.Remove(i);
            break;
          }
        }
        if (wp != null) { 
          // 選択済みの時は外観を戻す
          SetPartsColor(wp, null);
        } else {
          // 未選択の場合は表示する
          GppObject hObj = ResParts.Renew();
          hObj.Transparent = false;
          SelParts.Add(ResParts);
          SetPartsColor(ResParts, "選択色");
        }
        // Immediate repaint for feedback.
        ダイヤ図表示更新処理(1);
      } else if (e.Button == MouseButtons.Left && NameHitParts != null) {   
        // A left press on a label starts dragging it, raised to layer 4 until release.
        NameParts = NameHitParts;
        GppObjectFigure sujiName = NameParts.Renew() as GppObjectFigure;
        if (sujiName != null) {
          sujiName.LayerNo = 4;
          NamePointOffset.X = e.X - (int)(sujiName.Sx * mmToPix * scaleX + 0.5F);
          NamePointOffset.Y = e.Y - (int)(sujiName.Sy * mmToPix * scaleY + 0.5F);
          ダイヤ図表示更新処理(1);
        }
      } else if (e.Button == MouseButtons.Right && st != null && SujiOpeFlag == 0) {   
        // メニュー操作の対象として記憶
        SingleSelParts = SujiParts;
      } else if (e.Button == MouseButtons.Right && st == null) {   
        // A right press on empty space starts a pan; omitted drawing is turned on and the timer
        // turns it off 500 ms after the last start.
        DiaScrollDrag = true;
        DiaScrollStart.X = e.X + ダイヤ図欄.Location.X;
        DiaScrollStart.Y = e.Y + ダイヤ図欄.Location.Y;
        DiaViewStart = ダイヤ図欄.Location;

        // 軽量描画モードを有効にするため、
        // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
        ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
        OmittedStart = Environment.TickCount;
      }
    }

    /// <summary>
    /// ダイヤ図欄、マウスが移動された時の処理
    /// </summary>
    private void ダイヤ図欄_MouseMove(object sender, MouseEventArgs e) {
      // 画面スクロール動作
      if (DiaScrollDrag) {
        // outx is the pixel offset into the chart: starting at Location −100 and dragging 20 px
        // left gives −(−100 − 20) = 120, so the chart follows the mouse.
        int outx, outy;
        outx = -(DiaViewStart.X + (e.X + ダイヤ図欄.Location.X) - DiaScrollStart.X);
        outy = -(DiaViewStart.Y + (e.Y + ダイヤ図欄.Location.Y) - DiaScrollStart.Y);

        // 相対位置の判定
        if (outx >= 0) {
          // Clamped to 0 through chart width minus panel width, or 0 when the chart is narrower.
          int w = (int)(ダイヤ図欄幅 * mmToPix);
          if (outx + ダイヤ図欄.Parent.Width > w) {
            outx = w - ダイヤ図欄.Parent.Width;
            if (outx < 0) {
              outx = 0;
            }
          }
        } else {
          outx = 0;
        }
        // ダイヤ図欄相対位置の変更（Y座標更新）
        if (outy >= 0) {
          int h = (int)(ダイヤ図欄高さ * mmToPix);
          if (outy + ダイヤ図欄.Parent.Height > h) {
            outy = h - ダイヤ図欄.Parent.Height;
            if (outy < 0) {
              outy = 0;
            }
          }
        } else {
          outy = 0;
        }

        // An unchanged offset returns without repainting.
        if (outx == DiaScrollPos.X && outy == DiaScrollPos.Y) { 
          // 変化なしの場合はそのまま処理を抜ける
          return;
        }

        // スクロール量を収集
        DiaScrollPos = new Point(outx, outy);

        // 軽量描画モードを有効にするため、
        // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
        ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
        OmittedStart = Environment.TickCount;

        // 相対位置の変更
        時刻欄.Location = new Point(-outx, 時刻欄.Location.Y);
        // All three panes move together, then the thumbs follow.
        駅名欄.Location = new Point(駅名欄.Location.X, -outy);
        ダイヤ図欄.Location = new Point(-outx, -outy);

        // 横、縦バーを再表示する
        横バー部品作成処理();
        縦バー部品作成処理();

        // これで画面更新
        ダイヤ図欄.Update();

        return;
      }
      
      // 現在位置のパーツを取得する

      // コメント属性の場合
      if (NameParts != null) { 
        GppObjectFigure sujiName = NameParts.Renew() as GppObjectFigure;
        if (sujiName != null) {
          // Mouse pixels minus the grab offset, divided by the zoom, become unscaled millimetres,
          // matching the scale-1 coordinates inside the train group.
          sujiName.Sx = ((float)(e.X - NamePointOffset.X) / scaleX) * pixToMM;
          sujiName.Sy = ((float)(e.Y - NamePointOffset.Y) / scaleY) * pixToMM;
          ダイヤ図表示更新処理(0);
        }
      // 単一スジ移動中の場合
      } else if (SujiOpeFlag == 3) {
        GppObjectFigure suji = SingleSelParts.Renew() as GppObjectFigure;
        if (suji != null) {
          // Only X follows the mouse, so the train shifts in time but stays on its stations.
          suji.Sx = ((float)(e.X + SujiMoveStartPos.X) / scaleX) * pixToMM;
          ダイヤ図表示更新処理(0);
        }
      // 多重スジ移動中の場合
      } else if (SujiOpeFlag == 4) {
        GppObjectFigure suji2 = SingleSelParts.Get() as GppObjectFigure;
        if (suji2 != null) { 
          // The change is measured on the reference train and added to every selected train;
          // several selected segments of one train collapse into one entry, so each train moves
          // once.
          float offset = (((float)(e.X + SujiMoveStartPos.X) / scaleX) * pixToMM) - suji2.Sx;

          // 同じスジが含まれる場合は一つのみにする
          GppPartsList WorkList = new GppPartsList();
          for (int i = 0; i < SelParts.Count; i++) { 
            GppParts work = SelParts[i] - 1;
            if (WorkList.Get(work) == null) { 
              WorkList.Add(work);
            }
          }
          for (int i = 0; i < WorkList.Count; i++) { 
            GppObjectFigure sele = WorkList[i].Renew() as GppObjectFigure;
            // 横座標のみ変更する
            sele.Sx += offset;
          }
          ダイヤ図表示更新処理(0);
        }
      } else {
        // ダイヤ図台帳座標のパーツを取る
        GppParts dia = ダイヤ図部品 + "Dia";
        // Hover path: finds the segment under the mouse as MouseDown does, and notes whether it is
        // selected.
        GppPartsList pl = ダイヤ図描画.GetPartsOnPointer(dia, GppSelectedObject.PartsAll1ParentOnly, new Point(e.X, e.Y));

        // スジ本体のパーツを検索し起点情報と存在チェックを確認する
        GppParts sp = null;
        駅間スジクラス st = null;
        bool selected = false;
        if (pl.Count > 0) {
          foreach(GppParts p in pl) {
            if (p.Type == GppObjectType.PartsForeground ||
                p.Type == GppObjectType.PartsLine) {
              if (p.Type == GppObjectType.PartsForeground) {
                sp = p;
              } else {
                sp = p - 3;
              }
              st = sp.Attribute as 駅間スジクラス;
              if (st != null) {
                // 選択済みかどうか判定する
                for (int i = 0; i < SelParts.Count; i++) {
                  GppParts parts = SelParts[i];
                  if (parts.ID == sp.ID) {
                    selected = true;
                    break;
                  }
                }
                break;
              }
            }
          }
        }

        // 前回検索と現在にスジの違いがある場合のみツールチップ表示とする
        if (SelectParts == null && sp != null || 
           (SelectParts != null && sp == null) ||
           (SelectParts != null && sp != null && SelectParts.ID != sp.ID)) { 
          // Tooltip and menu are rebuilt only when the hovered segment changes and no move is
          // armed; otherwise both are cleared.
          if (sp != null && st != null && SujiOpeFlag == 0) {
            // スジツールチップ表示
            SelectParts = sp;
            DiaToolTip.SetToolTip(ダイヤ図欄, st.suji.name);

            // メニュー準備
            if (selected) { 
              // Selected segments offer bulk actions on the whole selection.
              PopupMenu.Items.Clear();
              PopupMenu.Items.Add("選択解除");
              PopupMenu.Items.Add("一括移動");
              PopupMenu.Items.Add("一括削除");
              PopupMenu.Items[0].Click += new EventHandler(CancelSelect);
              PopupMenu.Items[1].Click += new EventHandler(SelSujiMoveStart);
              PopupMenu.Items[2].Click += new EventHandler(SelSujiDeleteStart);
            } else {
              PopupMenu.Items.Clear();
              // Unselected segments get a title item with the train name and its start and end
              // stations, a separator, then actions for this train; handlers are wired by item
              // index.
              PopupMenu.Items.Add(System.String.Format("{0} {1}～{2}", st.suji.name, 
                                                       駅情報リスト[st.sindex].名称, 
                                                       駅情報リスト[st.eindex].名称));
              PopupMenu.Items.Add("-");
              PopupMenu.Items.Add("全 選 択");
              PopupMenu.Items.Add("選択解除");
              PopupMenu.Items.Add(" 移　動 ");
              PopupMenu.Items.Add(" 削　除 ");
              PopupMenu.Items[2].Click += new EventHandler(SujiSelectAll);
              PopupMenu.Items[3].Click += new EventHandler(CancelSelect);
              PopupMenu.Items[4].Click += new EventHandler(SujiMoveStart);
              PopupMenu.Items[5].Click += new EventHandler(SujiDeleteStart);
            }
            ダイヤ図欄.ContextMenuStrip = PopupMenu;
          } else {
            DiaToolTip.SetToolTip(ダイヤ図欄, "");
            ダイヤ図欄.ContextMenuStrip = null;
            SelectParts = null;
          }
        }
      }
    }

    /// <summary>
    /// ダイヤ図欄、マウスボタンが離された時の処理
    /// </summary>
    private void ダイヤ図欄_MouseUp(object sender, MouseEventArgs e) {
      // スクロール処理
      if (DiaScrollDrag) {
        // Releasing the button ends panning.
        DiaScrollDrag = false;
      }
      // コメント位置記憶
      if (NameParts != null) { 
        GppObjectFigure sujiComent = NameParts.Renew() as GppObjectFigure;
        if (sujiComent != null) { 
          // The dragged label returns to layer 3.
          sujiComent.LayerNo = 3;
        }
        NameParts = null;
      }

      // 単一スジを移動した
      if (SujiOpeFlag == 3) {
        // After a single move, the moved train's overlays are hidden and removed from the
        // selection; other trains stay selected.
        tickc = 0;
        IntervalTimerCall(null, null);
        SujiOpeFlag = 0;

        // 移動したスジを選択済みから除外する
        for (int i = SelParts.Count - 1; i >= 0; i--) {
          GppParts work = SelParts[i];
          // Each entry's train, "work - 1", is compared with the moved train.
          if ((work - 1).ID == SingleSelParts.ID) {
            if (work.Name.Length >= 4 && work.Name.Substring(0,4) == "SEL-") {
              GppObject hObj = work.Renew();
              hObj.Transparent = true;
            }
            SelParts.Remove(i);
          }
        }
        SingleSelParts = null;
      // 多重スジを移動した
      } else if (SujiOpeFlag == 4) {
        // After a multi move the whole selection is hidden and cleared.
        tickc = 0;
        IntervalTimerCall(null, null);
        SujiOpeFlag = 0;
        for (int i = 0; i < SelParts.Count; i++) {
          GppParts work = SelParts[i];
          if (work.Name.Length >= 4 && work.Name.Substring(0,4) == "SEL-") {
            GppObject hObj = work.Renew();
            hObj.Transparent = true;
          }
        }
        SelParts.Clear();
        SingleSelParts = null;
      }
      ダイヤ図表示更新処理(0);
    }

    /// <summary>
    /// ダイヤ図欄に入ったときの処理
    /// </summary>
    private void ダイヤ図欄_MouseEnter(object sender, EventArgs e) {
      // スクロール可能としておく
      ダイヤ図欄.Focus();
      // The focus call lets the picture box receive wheel events; the flag gates the wheel
      // handler.
      DiaCanvasEnter = true;
    }

    /// <summary>
    /// ダイヤ図欄から出た時の処理
    /// </summary>
    private void ダイヤ図欄_MouseLeave(object sender, EventArgs e) {
      DiaCanvasEnter = false;
      // Leaving the chart ends a pan.
      if (DiaScrollDrag) {
        DiaScrollDrag = false;
      }
    }

    /// <summary>
    /// ダイヤ図欄、マウスホイールが押された時の動作
    /// </summary>
    private void ダイヤ図欄_MouseWheel(object sender, MouseEventArgs e) {
      // マウスホイールを回した時は拡大率の変更とする
      if (DiaCanvasEnter && !DiaScrollDrag) {
        // Zoom works only once the thumb exists, that is after the chart is built.
        GppParts temp = ダイヤ図部品 + "SideBar.描画枠線図形";
        if (temp != null) {

          // ホイールの回転角度に応じた拡大率を求める
          int delta = e.Delta * SystemInformation.MouseWheelScrollLines / 120;
          // Zoom steps 25 % from the average of both scales and is clamped to 25–300: scaleX 2 and
          // scaleY 1 give 150 + 25 = 175, and both axes then become 1.75.
          int demagnify = (int)((scaleX + scaleY) / 2 * 100 + 0.5F) + (delta > 0 ? 25 : -25);
          if (demagnify > 300) { 
            demagnify = 300;
          } else if (demagnify < 25) { 
            demagnify = 25;
          }
          // マグネット機能
          if (demagnify == 100) { 
            // Reaching 100 stamps the time; further steps within one second are ignored, so the
            // zoom pauses at actual size, and after that the stamp is cleared.
            DiaMagTiming = Environment.TickCount;
          } else { 
            if (DiaMagTiming != 0) { 
              long tic = Environment.TickCount;
              if ((tic > DiaMagTiming) && (tic < DiaMagTiming + 1000)) { 
                return;
              }
              DiaMagTiming = 0;
            }
          }
          // Nothing happens when the new percentage equals both scales.
          if (scaleX != demagnify / 100F || scaleY != demagnify / 100F) {

            // xyは全体の比率から地点を抽出して矢印+地点を原点とした相対座標を引く
            float x = e.X + 時刻欄.Location.X;
            // x and y are panel coordinates; xRate and yRate are the fractions of the chart under
            // the cursor, taken at the old scale.
            float y = e.Y + 駅名欄.Location.Y;
            float xRate = e.X / (ダイヤ図欄幅 * mmToPix);
            float yRate = e.Y / (ダイヤ図欄高さ * mmToPix);
            // tbxの拡大率更新
            tbx拡大縮小率.Text = demagnify.ToString();

            // パーセンテージにあわせる
            scaleX = (demagnify) / 100F;
            scaleY = (demagnify) / 100F;

            // 軽量描画モードを有効にするため、
            // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
            ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
            OmittedStart = Environment.TickCount;

            // 座標の算出とスケール変更
            int PicCalsX = -(int)(xRate * ダイヤ図欄幅 * mmToPix - x);
            // The new offset keeps that fraction under the cursor: width 9428 px, e.X 2000 gives
            // 0.212; at 1.25 the width is about 11784 px, so 2500 − 100 gives about −2400.
            int PicCalsY = -(int)(yRate * ダイヤ図欄高さ * mmToPix - y);
            ダイヤ図スケール変更時処理(PicCalsX, PicCalsY);

            // 画面更新
            ダイヤ図欄.Update();
          }
        }
      }
    }
    #endregion

    #region 横スクロールバーへのマウスイベント
    /// <summary>
    /// 横スクロールバー、マウスが押された時の処理
    /// </summary>
    private void 横バーMouseDown(object sender, MouseEventArgs e) {
      // Active only after the thumb exists.
      GppParts sp = ダイヤ図部品 + "SideBar.描画枠線図形";
      if (sp != null) { 
        GppParts side = ダイヤ図部品 + "SideBar";
        GppObjectList sol = 横バー描画.GetObjectsOnPointer(side, GppSelectedObject.None, new Point(e.X, e.Y));
        // A press on a hidden edge line starts an edge drag (−1 left, 1 right); elsewhere the
        // thumb jumps to the click.
        if (sol.Get("L") != null) {
          SideMagnifyDrag = -1;
          SideMousePos = e.X;
        } else if (sol.Get("R") != null) {
          SideMagnifyDrag = 1;
          SideMousePos = e.X;
        } else {
          SideMouseDrag = true;
          // Jump offset is display width / bar width × mouse − half the bar width: 9428 / 463 ×
          // 231 ≈ 4703, minus 231 gives 4472 px.
          SideMousePos = e.X;

          // x座標算出
          int outx = (int)(((float)ダイヤ表示幅 / (float)(横スクロールバー.Width)) * SideMousePos) - (横スクロールバー.Width / 2);

          // ダイヤ図欄相対位置の変更（X座標更新）
          if (outx >= 0) {
            if (outx + 横スクロールバー.Width > ダイヤ表示幅) {
              // Clamped to display width minus bar width, and never below 0.
              outx = Math.Max(0, ダイヤ表示幅 - 横スクロールバー.Width);
            }
          } else {
            outx = 0;
          }
          // ダイヤ図欄相対位置の変更
          時刻欄.Location = new Point(-outx, 時刻欄.Location.Y);
          ダイヤ図欄.Location = new Point(時刻欄.Location.X, ダイヤ図欄.Location.Y);
          横バー部品作成処理();
        }
      }
    }

    /// <summary>
    /// 横スクロールバー、マウスが押された状態で移動した時の処理
    /// </summary>
    private void 横バーMouseMove(object sender, MouseEventArgs e) {
      // スクロールバーサイズ変更のハンドル位置を判定
      if (!SideMouseDrag && SideMagnifyDrag == 0) {
        // Hovering an edge swaps the cursor to a resize arrow, saving the original once; moving
        // off the edges restores it.
        GppParts side = ダイヤ図部品 + "SideBar";
        GppObjectList sol = 横バー描画.GetObjectsOnPointer(side, GppSelectedObject.None, new Point(e.X, e.Y));
        if (sol.Get("L") != null) {
          if (SideMouseCursor == null) {
            SideMouseCursor = 横スクロールバー.Cursor;
            横スクロールバー.Cursor = Cursors.SizeWE;
          }
        } else if (sol.Get("R") != null) {
          if (SideMouseCursor == null) {
            SideMouseCursor = 横スクロールバー.Cursor;
            横スクロールバー.Cursor = Cursors.SizeWE;
          }
        } else {
          if (SideMouseCursor != null) {
            横スクロールバー.Cursor = SideMouseCursor;
            SideMouseCursor = null;
          }
        }
      // スクロール展開中
      } else if (SideMouseDrag) {
        // Dragging uses the same jump formula as a click, so the thumb follows the mouse.
        SideMousePos = e.X;

        // x座標算出
        int outx = (int)(((float)ダイヤ表示幅 / (float)(横スクロールバー.Width)) * SideMousePos) - (横スクロールバー.Width / 2);

        // ダイヤ図欄相対位置の変更（X座標更新）
        if (outx >= 0) {
          if (outx + 横スクロールバー.Width > ダイヤ表示幅) {
            outx = Math.Max(0, ダイヤ表示幅 - 横スクロールバー.Width);
          }
        } else {
          outx = 0;
        }

        // 軽量描画モードを有効にするため、
        // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
        ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
        OmittedStart = Environment.TickCount;

        // ダイヤ図欄相対位置の変更
        時刻欄.Location = new Point(-outx, 時刻欄.Location.Y);
        ダイヤ図欄.Location = new Point(時刻欄.Location.X, ダイヤ図欄.Location.Y);
        横バー部品作成処理();
      // スクローバーのサイズ変更中（変更箇所は横スクロールバー描画枠線図形）
      } else if (SideMagnifyDrag != 0) {
        // Current thumb edges in pixels, used only for the bounds checks below.
        float left = ((float)-時刻欄.Location.X / (float)ダイヤ表示幅);
        float right = ((float) (-時刻欄.Location.X + 時刻欄.Parent.Width) / (float)ダイヤ表示幅);
        float x0 = (横スクロールバー.Width - 4) * left;
        float x1 = (横スクロールバー.Width - 4) * right;

        float pos = e.X;
        // Positions outside the bar interior are ignored, and the dragged edge keeps at least 2 px
        // from the other edge.
        if (pos < 1 || pos > (横スクロールバー.Width - 2)) {
          return;
        } else if (SideMagnifyDrag == -1 && pos >= x1 - 2) {
          return;
        } else if (SideMagnifyDrag == 1 && pos <= x0 + 2) {
          return;
        }
        // The stored position feeds the preview in 横バー部品作成処理.
        SideMousePos = (int)pos;
        横バー部品作成処理();
      }
    }

    /// <summary>
    /// 横スクロールバー、マウスが離された
    /// </summary>
    private void 横バーMouseUp(object sender, MouseEventArgs e) {
      // マウスカーソルを戻す
      if (SideMouseCursor != null) { 
        横スクロールバー.Cursor = SideMouseCursor;
        SideMouseCursor = null;
      }
      // 拡大縮小倍率を計算
      if (SideMagnifyDrag != 0) {
        // On release of an edge drag, the new thumb length in pixels decides the zoom.
        float left = ((float)-時刻欄.Location.X / (float)ダイヤ表示幅);
        float right = ((float) (-時刻欄.Location.X + 時刻欄.Parent.Width) / (float)ダイヤ表示幅);
        float x0 = (横スクロールバー.Width - 4) * left;
        float x1 = (横スクロールバー.Width - 4) * right;
        if (SideMagnifyDrag == -1) {
          x0 = SideMousePos;
        } else {
          x1 = SideMousePos;
        }
        // The thumb length at scale 1 over the new length gives the scale: 454 / 9428 × 463 ≈ 22.3
        // px, so an 11.15 px thumb gives 2.
        float diff = x1 - x0;

        // 拡大縮小率に合わせた現在の横幅を求める
        float nowWidth = 時刻欄.Parent.Width / (実ダイヤ図欄幅 * mmToPix) * 横スクロールバー.Width;

        // 拡大縮小率を出す
        float sc = nowWidth / diff;

        // 拡大率を適用した時のダイヤ図欄サイズを求める
        float dw = ダイヤスケール幅(sc) * mmToPix;
        // Limits: above 3 becomes 3; a chart wider than 32767 px gets the scale reaching that
        // width; narrower than the panel gets the next multiple of 25 hours above it, 454 / 25 →
        // 18, +1 → 475 px ≈ 125.7 mm over 2493.7 mm, about 0.05.
        if (sc > 3f || dw > 32767) {
          if (sc > 3f) {
            sc = 3f;
          } else { 
            float x32 = 32767F * pixToMM;
            sc = x32 / 実ダイヤ図欄幅mm;
          }
        } else if (dw < 時刻欄.Parent.Width) {
          float x32 = ((((int)(時刻欄.Parent.Width / (float)時間数)) + 1) * 時間数) * pixToMM;
          sc = x32 / ダイヤスケール幅(1F);
        }
        // Only the X zoom changes; the new offset puts the chart at the bar fraction of the
        // thumb's left edge x0.
        scaleX = sc;
        int locationX = -(int)(x0 / (float)(横スクロールバー.Width) * ダイヤ図欄幅 * mmToPix);
        int locationY = ダイヤ図欄.Location.Y;
        // The edge-drag flag is cleared before rebuilding so the thumb is drawn from the scroll
        // position again.
        SideMagnifyDrag = 0;
        ダイヤ図スケール変更時処理(locationX, locationY);
      }

      SideMouseDrag = false;
    }

    /// <summary>
    /// 横スクロールバーに入ったとき時の処理
    /// </summary>
    private void 横バーMouseEnter(object sender, EventArgs e) {
      // スクロールバーにフォーカスを移動する
      横スクロールバー.Focus();
      // The focus call lets the bar receive wheel events.
      SideScrollbarEnter = true;
    }

    /// <summary>
    /// 横スクロールバーから出たとき時の処理
    /// </summary>
    private void 横バーMouseLeave(object sender, EventArgs e) {
      SideScrollbarEnter = false;
      // Leaving the bar cancels drags without applying an edge drag's zoom.
      SideMouseDrag = false;
      SideMagnifyDrag = 0;
      
      // マウスカーソルを戻す
      if (SideMouseCursor != null) { 
        横スクロールバー.Cursor = SideMouseCursor;
        SideMouseCursor = null;
      }
    }

    /// <summary>
    /// 横スクロールバー、マウスホイールが押された時の動作
    /// </summary>
    private void 横バーMouseWheel(object sender, MouseEventArgs e) {
      // Each notch scrolls 20 px per wheel line: +120 with 3 lines moves 60 px toward later hours.
      if (SideScrollbarEnter && SideMagnifyDrag == 0) {
        GppParts temp = ダイヤ図部品 + "SideBar.描画枠線図形";
        if (temp != null) {
          // マウスホイールの回転に応じて処理する
          int set = (e.Delta * SystemInformation.MouseWheelScrollLines / 120) * 20;
          int outx = 時刻欄.Location.X;
          int w = (int)(ダイヤ図欄幅 * mmToPix);

          outx = outx - set;
          if (outx < 0) {
            // Clamped so the chart neither starts right of 0 nor ends before the panel's right
            // edge.
            if (outx - 時刻欄.Parent.Size.Width + w < 0) {
              outx = Math.Min(0, -w + 時刻欄.Parent.Size.Width);
            }
          } else {
            outx = 0;
          }

          // 軽量描画モードを有効にするため、
          // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
          ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
          OmittedStart = Environment.TickCount;

          // ダイヤ図欄相対位置の変更
          時刻欄.Location = new Point(outx, 時刻欄.Location.Y);
          ダイヤ図欄.Location = new Point(時刻欄.Location.X, ダイヤ図欄.Location.Y);

          横バー部品作成処理();
        }
      }
    }

    #endregion

    #region 縦スクロールバーへのマウスイベント
    /// <summary>
    /// 縦スクロールバー、マウスが押された時の処理
    /// </summary>
    private void 縦バーMouseDown(object sender, MouseEventArgs e) {
      // Vertical counterpart of the horizontal press: "U" and "D" start edge drags, elsewhere the
      // thumb jumps.
      GppParts sp = ダイヤ図部品 + "VertBar.描画枠線図形";
      if (sp != null) { 
        GppParts vert = ダイヤ図部品 + "VertBar";
        GppObjectList sol = 縦バー描画.GetObjectsOnPointer(vert, GppSelectedObject.None, new Point(e.X, e.Y));
        if (sol.Get("U") != null) {
          VertMagnifyDrag = -1;
          VertMousePos = e.Y;
        } else if (sol.Get("D") != null) {
          VertMagnifyDrag = 1;
          VertMousePos = e.Y;
        } else {
          VertMouseDrag = true;
          // Jump offset is display height / bar height × mouse − half the bar height, clamped like
          // the horizontal one.
          VertMousePos = e.Y;

          // y座標の算出
          int outy = (int)(((float)ダイヤ表示高さ / (float)(縦スクロールバー.Height)) * VertMousePos) - (縦スクロールバー.Height / 2);

          // ダイヤ図欄相対位置の変更（OutY座標更新）
          if (outy >= 0) {
            if (outy + 縦スクロールバー.Height > ダイヤ表示高さ) {
              outy = Math.Max(0, ダイヤ表示高さ - 縦スクロールバー.Height);
            }
          } else {
            outy = 0;
          }
          // ダイヤ図欄相対位置の変更
          駅名欄.Location = new Point(駅名欄.Location.X, -outy);
          ダイヤ図欄.Location = new Point(ダイヤ図欄.Location.X, 駅名欄.Location.Y);
          縦バー部品作成処理();
        }
      }
    }

    /// <summary>
    /// 縦スクロールバー、マウスが押された状態で移動した時の処理
    /// </summary>
    private void 縦バーMouseMove(object sender, MouseEventArgs e) {
      // スクロールバーサイズ変更のハンドル位置を判定
      if (!VertMouseDrag && VertMagnifyDrag == 0) {
        // Hovering "U" or "D" swaps the cursor to a vertical resize arrow, saving the original
        // once.
        GppParts vert = ダイヤ図部品 + "VertBar";
        GppObjectList sol = 縦バー描画.GetObjectsOnPointer(vert, GppSelectedObject.None, new Point(e.X, e.Y));
        if (sol.Get("U") != null) {
          if (VertMouseCursor == null) {
            VertMouseCursor = 縦スクロールバー.Cursor;
            縦スクロールバー.Cursor = Cursors.SizeNS;
          }
        } else if (sol.Get("D") != null) {
          if (VertMouseCursor == null) {
            VertMouseCursor = 縦スクロールバー.Cursor;
            縦スクロールバー.Cursor = Cursors.SizeNS;
          }
        } else {
          if (VertMouseCursor != null) {
            縦スクロールバー.Cursor = VertMouseCursor;
            VertMouseCursor = null;
          }
        }
      // スクロール展開中
      } else if (VertMouseDrag) {
        // Dragging uses the same jump formula, so the thumb follows the mouse.
        VertMousePos = e.Y;

        // y座標の算出
        int outy = (int)(((float)ダイヤ表示高さ / (float)(縦スクロールバー.Height)) * VertMousePos) - (縦スクロールバー.Height / 2);

        // ダイヤ図欄相対位置の変更（OutY座標更新）
        if (outy >= 0) {
          if (outy + 縦スクロールバー.Height > ダイヤ表示高さ) {
            outy = Math.Max(0, ダイヤ表示高さ - 縦スクロールバー.Height);
          }
        } else {
          outy = 0;
        }

        // 軽量描画モードを有効にするため、
        // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
        ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
        OmittedStart = Environment.TickCount;

        // ダイヤ図欄相対位置の変更
        駅名欄.Location = new Point(駅名欄.Location.X, -outy);
        ダイヤ図欄.Location = new Point(ダイヤ図欄.Location.X, 駅名欄.Location.Y);
        縦バー部品作成処理();
      // スクローバーのサイズ変更中（変更箇所は縦スクロールバー描画枠線図形）
      } else if (VertMagnifyDrag != 0) {
        float top = ((float)-駅名欄.Location.Y / (float)ダイヤ表示高さ);
        float bottom = ((float) (-駅名欄.Location.Y + 駅名欄.Parent.Height) / (float)ダイヤ表示高さ);
        float y0 = (縦スクロールバー.Height - 4) * top;
        float y1 = (縦スクロールバー.Height - 4) * bottom;

        float pos = e.Y;
        // Positions outside the interior are ignored, and the dragged edge keeps 2 px from the
        // other.
        if ((pos < 1) || (pos > (縦スクロールバー.Height - 2))) {
          return;
        } else if (VertMagnifyDrag == -1 && pos >= y1 - 2) {
          return;
        } else if (VertMagnifyDrag == 1 && pos <= y0 + 2) {
          return;
        }
        VertMousePos = (int)pos;
        縦バー部品作成処理();
      }
    }

    /// <summary>
    /// 縦スクロールバー、マウスが離された
    /// </summary>
    private void 縦バーMouseUp(object sender, MouseEventArgs e) {
      // マウスカーソルを戻す
      if (VertMouseCursor != null) { 
        縦スクロールバー.Cursor = VertMouseCursor;
        VertMouseCursor = null;
      }
      // 拡大縮小倍率を計算
      if (VertMagnifyDrag != 0) {
        // On release of an edge drag, the new thumb length decides the vertical zoom.
        float top = ((float)-駅名欄.Location.Y / (float)ダイヤ表示高さ);
        float bottom = ((float) (-駅名欄.Location.Y + 駅名欄.Parent.Height) / (float)ダイヤ表示高さ);
        float y0 = (縦スクロールバー.Height - 4) * top;
        float y1 = (縦スクロールバー.Height - 4) * bottom;
        if (VertMagnifyDrag == -1) {
          y0 = VertMousePos;
        } else {
          y1 = VertMousePos;
        }
        // Thumb length at scale 1 over the new length gives the scale, as on the horizontal bar.
        float diff = y1 - y0;

        // 拡大縮小率に合わせた現在の縦幅を求める
        float nowHeight = 駅名欄.Parent.Height / (実ダイヤ図欄高さ * mmToPix) * 縦スクロールバー.Height;

        // 拡大縮小率を出す
        float sc = nowHeight / diff;

        // 拡大率を適用した時のダイヤ図欄サイズを求める
        float dh = ダイヤスケール高さ(sc) * mmToPix;
        // Above 3 becomes 3; a chart shorter than the panel gets the scale that fills it: 264 px ≈
        // 69.85 mm over 290.5 mm, about 0.24.
        if (sc > 3f) {
          sc = 3f;
        } else if (dh < 駅名欄.Parent.Height) {
          float y32 = 駅名欄.Parent.Height * pixToMM;
          sc = y32 / 実ダイヤ図欄高さ;
        }
        scaleY = sc;
        int locationX = ダイヤ図欄.Location.X;
        // Only the Y zoom changes; the chart starts at the bar fraction of the top edge y0.
        int locationY = -(int)(y0 / (float)(縦スクロールバー.Height) * ダイヤ図欄高さ * mmToPix);
        VertMagnifyDrag = 0;
        ダイヤ図スケール変更時処理(locationX, locationY);
      }

      VertMouseDrag = false;
    }

    /// <summary>
    /// 縦スクロールバーに入ったとき時の処理
    /// </summary>
    private void 縦バーMouseEnter(object sender, EventArgs e) {
      // スクロールバーにフォーカスを移動する
      縦スクロールバー.Focus();
      // The focus call lets the bar receive wheel events.
      VertScrollbarEnter = true;
    }

    /// <summary>
    /// 縦スクロールバーから出たとき時の処理
    /// </summary>
    private void 縦バーMouseLeave(object sender, EventArgs e) {
      VertScrollbarEnter = false;
      VertMouseDrag = false;
      VertMagnifyDrag = 0;

      // マウスカーソルを戻す
      if (VertMouseCursor != null) { 
        縦スクロールバー.Cursor = VertMouseCursor;
        VertMouseCursor = null;
      }
    }

    /// <summary>
    /// 縦スクロールバー、マウスホイールが押された時の動作
    /// </summary>
    private void 縦バーMouseWheel(object sender, MouseEventArgs e) {
      // Each notch scrolls 10 px per line with the sign flipped, so +120 with 3 lines raises
      // Location.Y by 30 and shows stations nearer the top.
      if (VertScrollbarEnter && VertMagnifyDrag == 0) {
        GppParts parts = ダイヤ図部品 + "VertBar.描画枠線図形";
        if (parts != null) {
          // マウスホイールの回転に応じて処理する
          // yはそのまま割り当て、Ｙ軸向きは左上原点のため逆にしておく
          int set = (-e.Delta * SystemInformation.MouseWheelScrollLines / 120) * 10;
          int outy = 駅名欄.Location.Y;
          int h = (int)(ダイヤ図欄高さ * mmToPix);

          outy = outy - set;
          if (outy < 0) {
            // Clamped so the chart neither starts below 0 nor ends above the panel's bottom edge.
            if (outy - 駅名欄.Parent.Size.Height + h < 0) {
              outy = Math.Min(0, -h + 駅名欄.Parent.Size.Height);
            }
          } else {
            outy = 0;
          }

          // 軽量描画モードを有効にするため、
          // 拡大・縮小中はすじを半透明処理とする（0.5秒間の処理）
          ダイヤ図描画.OmittedDraw = GppOmittedFlag.Large | GppOmittedFlag.Small;
          OmittedStart = Environment.TickCount;

          // ダイヤ図欄相対位置の変更
          駅名欄.Location = new Point(駅名欄.Location.X, outy);
          ダイヤ図欄.Location = new Point(ダイヤ図欄.Location.X, 駅名欄.Location.Y);

          縦バー部品作成処理();
        }
      }
    }

    #endregion
    #region  tbx拡大縮小率のイベントリスナ
    /// <summary>
    /// tbx拡大縮小率の値変更
    /// </summary>
    private void tbx拡大縮小率_TextChanged(object sender, EventArgs e) {
    }

    /// <summary>
    /// tbx拡大縮小率の入力変更
    /// </summary>
    private void tbx拡大縮小率_KeyPress(object sender, KeyPressEventArgs e) {
      // 整数数値のみで処理する
      if (e.KeyChar == '\r') {
        // Only Enter applies the value, e.g. "150" zooms both axes to 1.5 about the panel centre.
        int demagnify = 100;
        // tryにてパース
        try {
          demagnify = int.Parse(tbx拡大縮小率.Text); 
        } catch {
          // Text that does not parse leaves scale and text unchanged.
          return;
        }

        // パースが正しくできたら、拡大率を調整
        if (demagnify > 300) { 
          // Clamped to 25–300 and written back to the box.
          demagnify = 300;
        } else if (demagnify < 25) { 
          demagnify = 25;
        }

        // どこを支点にして拡大縮小をするか
        float ctrX = 時刻欄.Parent.Width / 2F;
        // The panel centre is the fixed point of the zoom.
        float ctrY = 駅名欄.Parent.Height / 2F;

        // 支点から拡大してスケールしたら各座標を与えられた値にして端数処理
        float rateX = (-時刻欄.Location.X + ctrX) / (ダイヤ図欄幅 * mmToPix);
        // Fractions of the chart at the panel centre, taken at the old scale.
        float rateY = (-駅名欄.Location.Y + ctrY) / (ダイヤ図欄高さ * mmToPix);

        // tbxの拡大率更新
        tbx拡大縮小率.Text = demagnify.ToString();

        float demag = demagnify / 100F;
        scaleX = demag; 
        scaleY = demag; 

        // 端数処理
        int PicCalsX = -(int)(rateX * 実ダイヤ図欄幅 * scaleX * mmToPix - ctrX);
        // The new offset keeps that fraction at the centre: scale 1 to 2 from offset 0 with centre
        // 227 gives 227 / 9428 × 2494.5 × 2 × 3.78 ≈ 454, minus 227, so −227.
        int PicCalsY = -(int)(rateY * 実ダイヤ図欄高さ * scaleY * mmToPix - ctrY);

        // 拡大率変更
        ダイヤ図スケール変更時処理(PicCalsX, PicCalsY);
        e.Handled = true;  // エンターキーによるビープ音を消去
      }
    }

    #endregion

    #region 画面描画、入力管理系
    /// <summary>
    /// ツールチップ表示時の処理
    /// </summary>
    public void PopUpDiaToolTip(object sender, EventArgs e) {
    }

    /// <summary>
    /// インターバルタイマー処理
    /// </summary>
    private void IntervalTimerCall(object sender, EventArgs e) {

      // 点滅カウンタ更新
      tickc = (tickc + 1) % 2;

      // 軽量描画が有効の期間を超えていた場合は、
      // その旨をコントロールに知らせてから、再描画を行う
      if (ダイヤ図描画 != null && ダイヤ図描画.OmittedDraw != GppOmittedFlag.None) {
        // Omitted drawing ends 500 ms after its last start, or at once if the tick count went
        // backwards; the chart then repaints fully.
        long now = Environment.TickCount;
        if (now < OmittedStart || 
            now > OmittedStart + 500) {
          ダイヤ図描画.OmittedDraw = GppOmittedFlag.None;
          ダイヤ図欄.Invalidate();
        }
      }

      // 点滅チェック（選択メニュー）
      if (SelParts != null) { 
        // Each tick alternates every selected overlay between the selection colour on phase 0 and
        // hidden on phase 1, producing the blink.
        for(int i = 0; i < SelParts.Count; i++) {
          GppParts parts = SelParts[i];

          if (tickc == 0) {
            SetPartsColor(parts, "選択色");
          } else { 
            SetPartsColor(parts, null);
          }
        }
        // Immediate repaint so the blink shows without waiting.
        ダイヤ図表示更新処理(1);
      }
    }

    /// <summary>
    /// スジ表示操作、全て選択する
    /// </summary>
    private void SujiSelectAll(Object sender, EventArgs e) {
      // Adds every SEL-SUJI and SEL-WATARI child of the right-clicked train, skipping those
      // already selected by ID, and makes them visible.
      if (SingleSelParts != null) {
        // 選択範囲をセットする
        GppParts parts = SingleSelParts;
        if (parts != null) { 
          for (int i = 0; i < parts.NumberOfChild; i++) {
            GppParts work = parts + i;
            if (work != null && 
                (work.Name == "SEL-SUJI" || work.Name == "SEL-WATARI")) { 
              // スジのみの制御
              bool exists = false;
              for (int j = 0; j < SelParts.Count; j++) {
                GppParts p = SelParts[j];
                if (p.ID == work.ID) {
                  exists = true;
                  break;
                }
              }
              if (!exists) { 
                GppObject hObj = work.Renew();
                hObj.Transparent = false;
                SelParts.Add(work);
                SetPartsColor(work, "選択色");
              }
            }
          }
          ダイヤ図表示更新処理(1);
        }
      }
    }

    /// <summary>
    /// スジ表示操作、移動する
    /// </summary>
    private void SujiMoveStart(Object sender, EventArgs e) {
      // Selects the train's overlays as select-all does, then arms a single move (1); the next
      // left press on this train starts the drag.
      if (SingleSelParts != null) {
        // 選択範囲をセットする
        GppParts parts = SingleSelParts;
        if (parts != null) { 
          for (int i = 0; i < parts.NumberOfChild; i++) {
            GppParts work = parts + i;
            if (work != null && 
                (work.Name == "SEL-SUJI" || work.Name == "SEL-WATARI")) { 
              // スジのみの制御
              bool exists = false;
              for (int j = 0; j < SelParts.Count; j++) {
                GppParts p = SelParts[j];
                if (p.ID == work.ID) {
                  exists = true;
                  break;
                }
              }
              if (!exists) { 
                GppObject hObj = work.Renew();
                hObj.Transparent = false;
                SelParts.Add(work);
                SetPartsColor(work, "選択色");
              }
            }
          }
          SujiOpeFlag = 1;
          ダイヤ図表示更新処理(1);
        }
      }
    }

    /// <summary>
    /// スジ表示操作、削除する
    /// </summary>
    private void SujiDeleteStart(Object sender, EventArgs e) {
      if (SingleSelParts != null) {
        // スジ削除
        GppParts parts = SingleSelParts;
        // Selection entries whose train, "SelParts[i] - 1", is this one are dropped first, walking
        // backwards so removals do not skip entries.
        for (int i = SelParts.Count - 1; i >= 0; i--) {
          if ((SelParts[i] - 1).ID == parts.ID) {
            SelParts.Remove(i);
          }
        }
        parts.Remove();
        ダイヤ図表示更新処理(1);
        SingleSelParts = null;
        // Hover state is cleared so the tooltip and menu rebuild on the next move.
        SelectParts = null;
      }
    }

    /// <summary>
    /// スジ表示操作で選択解除する
    /// </summary>
    private void CancelSelect(object sender, EventArgs e) {
      if (SelParts.Count > 0) {
        // Forcing phase 1 hides the overlays before the selection is dropped.
        tickc = 0;
        IntervalTimerCall(null, null);

        // 選択表示を解除する
        for (int i = 0; i < SelParts.Count; i++) {
          GppParts parts = SelParts[i];
          if (parts.Name.Length >= 4 && parts.Name.Substring(0,4) == "SEL-") {
            GppObject hObj = parts.Renew();
            hObj.Transparent = true;
          }
        }
        SelParts.Clear();
        SingleSelParts = null;
        SujiOpeFlag = 0;
      }
    }

    /// <summary>
    /// スジ表示操作で選択範囲を移動する
    /// </summary>
    private void SelSujiMoveStart(object sender, EventArgs e) {
        // Arms a multi move; the next left press on a selected segment starts dragging every
        // selected train.
        SujiOpeFlag = 2;
    }

    /// <summary>
    /// スジ表示操作で選択範囲を削除する
    /// </summary>
    private void SelSujiDeleteStart(object sender, EventArgs e) {
      if (SelParts.Count > 0) {
        // 指定スジを集計
        GppPartsList s = new GppPartsList();
        // Each train is collected once from the selected overlays, so a train with several
        // selected segments is removed only once.
        foreach(GppParts partsWork in SelParts) {
          GppParts listParts = partsWork - 1;
          if (s.Get(listParts) == null) { 
            s.Add(listParts);
          }
        }

        // 指定スジ削除
        foreach(GppParts partsWork in s) {
          partsWork.Remove();
        }
        SelParts.Clear();
        ダイヤ図表示更新処理(1);
        SelectParts = null;
      }
    }

    /// <summary>
    /// パーツの選択色を設定する
    /// </summary>
    /// <param name="parts">選択した折れ線パーツ</param>
    /// <param name="ColorName">指定の色名（null の場合は透明にする）</param>
    private void SetPartsColor(GppParts parts, string ColorName) {
      // Only line figures are changed: null hides the overlay, a name sets the pen colour from the
      // XML and shows it, and the pen is written back afterwards.
      GppObjectLineFigure 線オブジェ = parts.Renew() as GppObjectLineFigure;
      if (線オブジェ != null) {
        // 指定位置のスジの線属性と座標取得
        GppPen fp = 線オブジェ.Pen;
        if (ColorName == null) {
          線オブジェ.Transparent = true;
        } else {
          線オブジェ.Transparent = false;
          fp.SetColor(ColorName);
        }
        線オブジェ.Pen = fp;
      }
    }

    #endregion

    #region リスト作成処理
    /// <summary>
    /// 駅情報リストの作成
    /// </summary>
    /// <returns>作成した駅情報リスト</returns>
    public List<駅情報クラス> 駅情報リスト作成処理() {
      // Accumulates positions in millimetres: the first station at 5 mm, steps of 5, 10 or 15 mm,
      // the 27th at 280 mm.
      float Height = 0.0F;
      // The field is assigned here as well as by the caller, so both refer to the same list.
      駅情報リスト =  new List<駅情報クラス>();
      for (int EkiCounter = 0; EkiCounter < 27; EkiCounter++) {
        駅情報クラス 新規駅情報 = new 駅情報クラス();
        switch (EkiCounter) {
          case 0:
            新規駅情報.名称 = "鳥栖";
            新規駅情報.カナ名称 = "トス";
            Height += 5.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 1:
            新規駅情報.名称 = "肥前麓";
            新規駅情報.カナ名称 = "フモ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 2:
            新規駅情報.名称 = "中原";
            新規駅情報.カナ名称 = "ナバ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 3:
            新規駅情報.名称 = "吉野ヶ里公園";
            新規駅情報.カナ名称 = "ヨノ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 4:
            新規駅情報.名称 = "神崎";
            新規駅情報.カナ名称 = "カザ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 5:
            新規駅情報.名称 = "伊賀屋";
            新規駅情報.カナ名称 = "イガ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 6:
            新規駅情報.名称 = "佐賀";
            新規駅情報.カナ名称 = "サガ";
            Height += 5.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 7:
            新規駅情報.名称 = "鍋島";
            新規駅情報.カナ名称 = "ナベ";
            Height += 5.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 8:
            新規駅情報.名称 = "バルーンさが";
            新規駅情報.カナ名称 = "バル";
            Height += 5.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 9:
            新規駅情報.名称 = "久保田";
            新規駅情報.カナ名称 = "クボ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 10:
            新規駅情報.名称 = "牛津";
            新規駅情報.カナ名称 = "ウシ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 11:
            新規駅情報.名称 = "肥前山口";
            新規駅情報.カナ名称 = "ヒヤ";
            Height += 15.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 12:
            新規駅情報.名称 = "肥前白石";
            新規駅情報.カナ名称 = "シロ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 13:
            新規駅情報.名称 = "肥前竜王";
            新規駅情報.カナ名称 = "ヒリ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 14:
            新規駅情報.名称 = "肥前鹿島";
            新規駅情報.カナ名称 = "カシ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 15:
            新規駅情報.名称 = "肥前浜";
            新規駅情報.カナ名称 = "ハマ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 16:
            新規駅情報.名称 = "肥前七浦";
            新規駅情報.カナ名称 = "ナナ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 17:
            新規駅情報.名称 = "肥前飯田";
            新規駅情報.カナ名称 = "イダ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 18:
            新規駅情報.名称 = "太良";
            新規駅情報.カナ名称 = "タラ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 19:
            新規駅情報.名称 = "肥前大浦";
            新規駅情報.カナ名称 = "オウ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 20:
            新規駅情報.名称 = "子長井";
            新規駅情報.カナ名称 = "コナ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 21:
            新規駅情報.名称 = "長里";
            新規駅情報.カナ名称 = "ナサ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 22:
            新規駅情報.名称 = "湯江";
            新規駅情報.カナ名称 = "ユエ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 23:
            新規駅情報.名称 = "小江";
            新規駅情報.カナ名称 = "コエ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 24:
            新規駅情報.名称 = "肥前長田";
            新規駅情報.カナ名称 = "ナタ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 25:
            新規駅情報.名称 = "東諫早";
            新規駅情報.カナ名称 = "ヒイ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
          case 26:
            新規駅情報.名称 = "諫早";
            新規駅情報.カナ名称 = "イサ";
            Height += 10.0F;
            新規駅情報.表示位置 = Height;
            break;
        }
        // Each pass adds one station in index order; the index is what segments and part names
        // refer to.
        駅情報リスト.Add(新規駅情報);
      }
      return 駅情報リスト;
    }

    /// <summary>
    /// スジ情報リストの作成
    /// </summary>
    /// <returns>作成したスジ情報リスト</returns>
    private List<スジクラス> スジ情報リスト作成処理(int ud) {
      // 常に同じ値を使用する
      Random rnd = new Random(0);

      // 上り、下りそれぞれサンプルスジを作る
      List<スジクラス> ReturnList = new List<スジクラス>();

      // サンプルスジを1・2列車同時に走らせても見やすく作る
      int bstime = 1800;
      // Trains start 1800 s after 開始時刻; after each train the start moves by (29 − 4 − 4) × 3600 /
      // 1000 = 75 s plus 0–135 s in 15 s steps, so 600 trains span roughly a day.
      int stime = bstime;
      // The Random is seeded with 0 on each call, so every run yields the same sample and both
      // directions draw from identical sequences; each direction has 600 trains.
      for (int trainIndex = 0; trainIndex < 600; trainIndex++) {
        int sindex = 0; 
        int eindex = 0;
        if (ud == 1) { 
          // 下りスジを作る

          // 駅数の1/2はずす
          sindex = rnd.Next(駅情報リスト.Count / 2) - (駅情報リスト.Count / 4);
          // With 27 stations the start is Next(13) − 6, from −6 to 6, clamped to 0–6.
          if (sindex < 0) {
            sindex = 0;
          }
          // The end adds 0 to 18 stations and is clamped to the last index, 26.
          eindex = sindex + rnd.Next(駅情報リスト.Count / 2 + 駅情報リスト.Count / 4);
          if (eindex >= 駅情報リスト.Count) {
            eindex = 駅情報リスト.Count - 1;
          }
          // Two trains in three are DarkBlue, the rest red; widths are 0.2 to 0.8 mm in 0.2 steps.
          Color lcolor = rnd.Next(3) < 2 ? Color.DarkBlue : Color.Red;
          float lwidth = 0.2F + rnd.Next(4) * 0.2F;
          // Down trains get odd numbers "1M", "3M"…, up trains even ones.
          string name = (trainIndex * 2 + 1).ToString() + "M";

          // 駅間の時刻
          int time = stime;
          スジクラス suji = new スジクラス();
          suji.name = name;
          int i = 0;
          for (int index = sindex; index <= eindex; index++) {
            駅間スジクラス st = new 駅間スジクラス();
            st.suji = suji;
            st.index = i;
            st.sindex = index;
            st.eindex = index + 1;
            st.stime = time;
            // Each segment runs 3600 / 27 = 133 s plus 0 to 4 whole minutes.
            st.etime = time + 3600 / 駅情報リスト.Count + 60 * rnd.Next(5);

            st.lwidth = lwidth;
            st.lcolor = lcolor;
            // About one segment in ten carries the train-number label.
            st.name = (rnd.Next(10) == 0 ? name : null);

            suji.st.Add(st);
            time = st.etime;
            // About one stop in five adds 0–4 minutes of dwell, which CreateSujiDrawData draws as
            // a connecting line.
            if (rnd.Next(5) == 0) { 
              // 滞在
              time += 60 * rnd.Next(5);
            }
            i++;
          }
          ReturnList.Add(suji);
        } else {
          // 上りスジを作る

          // 駅数の1/2足す
          eindex = 駅情報リスト.Count / 2 + rnd.Next(駅情報リスト.Count / 2) + (駅情報リスト.Count / 4);
          // Up trains start near the far end, 13 + Next(13) + 6 = 19 to 31, clamped to 26, and run
          // toward index 0.
          if (eindex >= 駅情報リスト.Count) {
            eindex = 駅情報リスト.Count - 1;
          }
          // The end lies 0 to 18 stations earlier, clamped at 0.
          sindex = eindex - rnd.Next(駅情報リスト.Count / 2 + 駅情報リスト.Count / 4);
          if (sindex < 0) {
            sindex = 0;
          }

          Color lcolor = rnd.Next(3) < 2 ? Color.DarkBlue : Color.Red;
          float lwidth = 0.2F + rnd.Next(4) * 0.2F;
          string name = (trainIndex * 2 + 2).ToString() + "M";

          // 駅間の時刻
          int time = stime;
          スジクラス suji = new スジクラス();
          suji.name = name;
          int i = 0;
          for (int index = eindex; index >= sindex; index--) {
            駅間スジクラス st = new 駅間スジクラス();
            st.suji = suji;
            st.index = i;
            st.sindex = index;
            st.eindex = index - 1;
            st.stime = time;
            st.etime = time + 3600 / 駅情報リスト.Count + 60 * rnd.Next(5);

            st.lwidth = lwidth;
            st.lcolor = lcolor;
            st.name = (rnd.Next(10) == 0 ? name : null);
            suji.st.Add(st);
            time = st.etime;
            if (rnd.Next(5) == 0) { 
              // 滞在
              time += 60 * rnd.Next(5);
            }
            i++;
          }
          ReturnList.Add(suji);
        }
        // 次の列車はバラバラに走る
        stime += ((終了時刻 - 開始時刻 - 4) * 3600 / 1000) + 15 * rnd.Next(10);
      }
      return ReturnList;
    }
    #endregion
  }
}
