/*
 * Shows hint labels next to taskbar buttons and on windows in one borderless, topmost overlay form
 * whose background color is also its transparency key. SetHintList clears the form, gives every
 * hint an empty HintLabels slot, and fills these with labels from a reusable pool at screen
 * positions. It then moves overlapping labels apart, resizes the form to the bounding box of all
 * labels, shifts them into client coordinates and adds them as controls. Later calls recolor the
 * current entry, hide unselected entries, or hide everything, all by the same index as the hint
 * list. Clicking a label raises HintClick with that index, and OnReloadConfig must have created
 * the fonts before labels are built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CommandPlugin;
using SwitchWindow.Properties;
using WinAPI = CommandPlugin.WinAPI;

namespace SwitchWindow
{
  public partial class HintLabelsForm: Form, IDisposable
  {
    #region プログラム用定数
    /// <summary>
    /// Distance of a desktop hint from the window's top-left corner; the same offset decides
    /// whether a window is too far off-screen to get a hint.
    /// </summary>
    private const int DESKTOP_HINT_TOPLEFT_MARGIN = 20;
    /// <summary>
    /// Vertical gap left between labels after they have been moved apart.
    /// </summary>
    private const int OVERRAP_MARGIN = 5;
    /// <summary>
    /// Horizontal gap between a hint and its title.
    /// </summary>
    private const int HINT_TITLE_MARGIN = 10;
    #endregion

    #region 設定ファイル関連
    #region クリックイベント
    /// <summary>
    /// clicked_index is the position of the clicked entry in the hint list passed to SetHintList.
    /// </summary>
    public class HintClickArgs : EventArgs
    {
      public int clicked_index;
    }
    public delegate void HintClickEventHandler(object sender, HintClickArgs e);
    public event HintClickEventHandler HintClick;

    protected virtual void OnClickHint(HintClickArgs e)
    {
      if(HintClick != null){
        HintClick(this, e);
      }
    }

    /// <summary>
    /// Every label that gets this handler has its Tag set to an int index, which the cast depends
    /// on.
    /// </summary>
    private void hint_label_MouseClick(object sender, MouseEventArgs e)
    {
      Label clicked_label = (Label)sender;
      HintClickArgs args = new HintClickArgs();
      args.clicked_index = (int)clicked_label.Tag;
      OnClickHint(args);
    }
    #endregion

    private Font taskbar_font;
    private Font desktop_font;
    #endregion

    #region フォーム
    /// <summary>
    /// Entry i holds the labels for hint i; any of its four labels may be null when that kind of
    /// label was not built.
    /// </summary>
    private List<HintLabels> label_list = new List<HintLabels>();
    /// <summary>
    /// The pool starts with 64 labels, hands them out again from the first after each clear, and
    /// grows when one showing takes more.
    /// </summary>
    private LabelPool label_pool = new LabelPool(64);

    /// <summary>
    /// The form starts hidden; showing and positioning it happen elsewhere.
    /// </summary>
    public HintLabelsForm()
    {
      Visible = false;
      InitializeComponent();
      Text = Properties.Resources.LabelsWndName;
    }

    /// <summary>
    /// Both fonts are rebuilt at 12 point bold from the configured names, and the old ones are
    /// disposed first.
    /// </summary>
    public void OnReloadConfig(){
      if (taskbar_font != null){
        taskbar_font.Dispose();
      }
      if (desktop_font != null){
        desktop_font.Dispose();
      }
      taskbar_font = new Font(Config.TaskbarFontName, 12, FontStyle.Bold);
      desktop_font = new Font(Config.DesktopFontName, 12, FontStyle.Bold);
    }

    /// <summary>
    /// 現在位置ハイライトを変更します
    /// </summary>
    public void UpdateCurrentIndex(int next_current)
    {
      // LockWindowUpdate pauses drawing of this window while every entry is recolored, and Refresh
      // then repaints once after the lock is released.
      WinAPI.LockWindowUpdate(this.Handle);
      for (int i = 0; i < label_list.Count; i++)
      {
        if (i == next_current)
        {
          label_list[i].SetCurrent();
        }
        else
        {
          label_list[i].SetNoCurrent();
        }
      }
      WinAPI.LockWindowUpdate(IntPtr.Zero);

      this.Refresh();
    }

    /// <summary>
    /// 選択状態にないヒント・タイトルを隠します
    /// </summary>
    public void UpdateSelected(List<int> selected_indices)
    {
      // An entry is shown only if its index is in the list; all other entries are hidden,
      // including ones that were visible before.
      WinAPI.LockWindowUpdate(this.Handle);
      for(int i = 0; i < label_list.Count; i++){
        if(selected_indices.Contains(i)){
          label_list[i].Show();
        }else{
          label_list[i].Hide();
        }
      }
      WinAPI.LockWindowUpdate(IntPtr.Zero);

      this.Refresh();
    }

    /// <summary>
    /// ヒント・タイトルを隠します
    /// </summary>
    public void HideHintLabels()
    {
      // Labels are hidden and repainted first, and then the form itself is hidden under a second
      // lock.
      WinAPI.LockWindowUpdate(this.Handle);
      foreach (HintLabels ct in label_list){
        ct.Hide();
      }
      WinAPI.LockWindowUpdate(IntPtr.Zero);
      this.Refresh();

      WinAPI.LockWindowUpdate(this.Handle);
      this.Hide();
      WinAPI.LockWindowUpdate(IntPtr.Zero);
    }

    /// <summary>
    /// カウントヒント・ウィンドウタイトルラベルを配置します
    /// </summary>
    public void ShowTaskbarHint(TaskbarStatus taskbar,
                                List<string>  hint_list,
                                List<string>  title_list)
    {
      // The window list is indexed with the same i as hint_list, so it must hold at least as many
      // entries as there are hints.
      List<TaskWindow> taskbar_list = taskbar.GetTaskbarWindowList();
      Point taskbar_point = taskbar.GetTaskbarPoint();

      for (int i = 0; i < hint_list.Count; i++)
      {
        Rectangle buttonRect = taskbar_list[i].buttonRect;

        Label taskbarHintLabel = label_pool.GetNewLabel();
        taskbarHintLabel.Text = hint_list[i];
        taskbarHintLabel.Font = taskbar_font;
        taskbarHintLabel.Size = new Size(taskbarHintLabel.PreferredWidth, taskbarHintLabel.PreferredHeight);
        taskbarHintLabel.ForeColor = Config.TaskbarHintColor;
        taskbarHintLabel.BackColor = Config.TaskbarHintBackColor;
        taskbarHintLabel.Tag = i;

        // Pooled labels are reused between showings, so the handler is removed before it is added
        // to keep exactly one subscription per label.
        taskbarHintLabel.MouseClick -= hint_label_MouseClick;
        taskbarHintLabel.MouseClick += hint_label_MouseClick;

        // Positions here are in screen coordinates; SetHintList converts them to form coordinates
        // later.
        Point pt = GetTaskbarHintTopLeft(taskbar_point, buttonRect, taskbarHintLabel.Size);
        taskbarHintLabel.Left = pt.X;
        taskbarHintLabel.Top = pt.Y;

        label_list[i].taskbar_hint = taskbarHintLabel;

        // An empty title format means no taskbar title label is built and taskbar_title stays
        // null.
        if (Config.TaskbarTitleFormat != "")
        {
          Label taskbarTitleLabel = label_pool.GetNewLabel();
          taskbarTitleLabel.Text = title_list[i];
          taskbarTitleLabel.Font = taskbar_font;
          taskbarTitleLabel.Size = new Size(taskbarTitleLabel.PreferredWidth, taskbarTitleLabel.PreferredHeight);
          taskbarTitleLabel.ForeColor = Config.TaskbarTitleColor;
          taskbarTitleLabel.BackColor = Config.TaskbarTitleBackColor;

          Rectangle rect = new Rectangle(pt, taskbarHintLabel.Size);
          pt = GetTaskbarTitleTopLeft(rect, taskbarTitleLabel.Size);
          taskbarTitleLabel.Left = pt.X;
          taskbarTitleLabel.Top = pt.Y;
          taskbarTitleLabel.Tag = i;

          taskbarTitleLabel.MouseClick -= hint_label_MouseClick;
          taskbarTitleLabel.MouseClick += hint_label_MouseClick;

          label_list[i].taskbar_title = taskbarTitleLabel;
        }
      }
    }

    /// <summary>
    /// Same steps as the taskbar version, but uses window rectangles, the desktop font and desktop
    /// colors, and may leave an entry without desktop labels.
    /// </summary>
    private void ShowDesktopHint(TaskbarStatus taskbar,
                                 List<string>  hint_list,
                                 List<string>  title_list)
    {
      List<TaskWindow> taskbar_list = taskbar.GetTaskbarWindowList();

      //処理範囲は画面を超えない（系内で完結する）
      for (int i = 0; i < hint_list.Count; i++)
      {
        Rectangle winRect = taskbar_list[i].winRect;

        // Windows whose offset corner would fall left of or above zero get no desktop label; for
        // example a window at left -30 gives -10 and is skipped.
        if(winRect.Top + DESKTOP_HINT_TOPLEFT_MARGIN >= 0 &&
           winRect.Left + DESKTOP_HINT_TOPLEFT_MARGIN >= 0){
          Label desktopHintLabel = label_pool.GetNewLabel();
          desktopHintLabel.Text = hint_list[i];
          desktopHintLabel.Font = desktop_font;
          desktopHintLabel.Size = new Size(desktopHintLabel.PreferredWidth, desktopHintLabel.PreferredHeight);
          desktopHintLabel.ForeColor = Config.DesktopHintColor;
          desktopHintLabel.BackColor = Config.DesktopHintBackColor;
          desktopHintLabel.Tag = i;

          desktopHintLabel.MouseClick -= hint_label_MouseClick;
          desktopHintLabel.MouseClick += hint_label_MouseClick;

          Point pt = GetDesktopHintTopLeft(winRect);
          desktopHintLabel.Left = pt.X;
          desktopHintLabel.Top = pt.Y;

          label_list[i].desktop_hint = desktopHintLabel;

          Point title_pt;

          if(Config.DesktopTitleFormat != ""){
            Label desktopTitleLabel = label_pool.GetNewLabel();
            desktopTitleLabel.Text = title_list[i];
            desktopTitleLabel.Font = desktop_font;
            desktopTitleLabel.Size = new Size(desktopTitleLabel.PreferredWidth, desktopTitleLabel.PreferredHeight);
            desktopTitleLabel.ForeColor = Config.DesktopTitleColor;
            desktopTitleLabel.BackColor = Config.DesktopTitleBackColor;

            Rectangle rect = new Rectangle(pt, desktopHintLabel.Size);
            title_pt = GetDesktopTitleTopLeft(rect);
            desktopTitleLabel.Left = title_pt.X;
            desktopTitleLabel.Top = title_pt.Y;
            desktopTitleLabel.Tag = i;

            desktopTitleLabel.MouseClick -= hint_label_MouseClick;
            desktopTitleLabel.MouseClick += hint_label_MouseClick;

            label_list[i].desktop_title = desktopTitleLabel;
          }
        }
      }
    }

    /// <summary>
    /// ヒント・タイトルのデスクトップ上での重複処理
    /// </summary>
    private void SetNoDesktopOverlapping()
    {
      // Only entries with both a desktop hint and a title take part; entries with a hint alone are
      // never moved.
      List<HintLabels> sorted_list = new List<HintLabels>();

      //ヒント及びタイトルそれぞれ有効な要素だけ取り出してソート
      foreach(HintLabels hl in label_list){
        if(hl.desktop_hint != null && hl.desktop_title != null){
          sorted_list.Add(hl);
        }
      }

      // Sorting by hint top lets each entry push down only the entries that sort below it.
      sorted_list.Sort(delegate(HintLabels a, HintLabels b) {
          return a.desktop_hint.Top - b.desktop_hint.Top;
        });//要素の上からソート

      for (int i = 0; i < sorted_list.Count - 1; i++)
      {
        Label info_label = sorted_list[i].desktop_hint;
        Label title_label = sorted_list[i].desktop_title;

        // The tested area runs from the hint's left edge to the title's right edge, with the
        // title's height.
        RectUtil info_rect = new RectUtil(new Point(info_label.Left, info_label.Top),
                                          new Size(title_label.Right - info_label.Left,
                                                   title_label.Height));

        for (int j = i + 1; j < sorted_list.Count; j++)
        {
          Label info = sorted_list[j].desktop_hint;
          Label title = sorted_list[j].desktop_title;
          RectUtil test_rect = new RectUtil(new Point(info.Left, info.Top),
                                            new Size(title.Right - info.Left,
                                                     title.Height));

          if (info_rect.Collide(test_rect))
          {
            // A colliding pair is placed just below the current pair; later outer passes read
            // these moved positions, so a chain of collisions stacks downward.
            info.Top = info_label.Bottom + OVERRAP_MARGIN;
            title.Top = title_label.Bottom + OVERRAP_MARGIN;
          }
        }
      }
    }

    /// <summary>
    /// カウント・ウィンドウタイトルラベルのタスクバー上での重複処理
    /// </summary>
    private void SetNoTaskbarOverlapping()
    {
      // For every entry from the last down to the second, counts the earlier entries whose hint
      // has the same center and shifts by that count. Earlier entries have not been moved yet when
      // they are compared, so the count reflects the original positions: three hints on one point
      // give shifts of 2, 1 and 0. Each entry must have a taskbar hint, which ShowTaskbarHint
      // provides for every index.
      int overlapped = 0;     //何層目かを保持

      RectUtil a = new RectUtil();
      RectUtil b = new RectUtil();

      // The first entry is never moved, since it has no earlier entry to collide with.
      for (int i = label_list.Count - 1; i > 0; --i)
      {
        Label a_label = label_list[i].taskbar_hint;
        Label a_title = label_list[i].taskbar_title;

        a.SetRect(a_label.Left, a_label.Top,
                    a_label.Width, a_label.Height);

        overlapped = 0;

        //一つ上のボタンから重複しているかチェック
        for (int j = i - 1; j >= 0; --j)
        {
          Label b_info = label_list[j].taskbar_hint;
          Label b_title = label_list[j].taskbar_title;

          b.SetRect(b_info.Left, b_info.Top,
                     b_info.Width, b_info.Height);

          //中央が重複したら
          if (a.CenterX == b.CenterX && a.CenterY == b.CenterY)
          {
            ++overlapped;
          }
        }

        // 重複回数分だけヒントを移動
        if (Config.TaskbarPosition == TaskbarPosition.Bottom)
        {
          // The nth duplicate moves n times the label height plus the margin into the screen. For
          // example, with height 20 and overlapped 2, it moves 50 pixels.
          a_label.Top = a_label.Top - (overlapped * (a_label.Height + OVERRAP_MARGIN));
          if (a_title != null)
          {
            a_title.Top = a_title.Top - (overlapped * (a_title.Height + OVERRAP_MARGIN));
          }
        }
        else if (Config.TaskbarPosition == TaskbarPosition.Top)
        {
          a_label.Top = a_label.Top + (overlapped * (a_label.Height + OVERRAP_MARGIN));
          if (a_title != null)
          {
            a_title.Top = a_title.Top + (overlapped * (a_title.Height + OVERRAP_MARGIN));
          }
        }
      }
    }

    /// <summary>
    /// Rewind makes the pool give out the same Label objects again instead of creating new ones.
    /// </summary>
    private void ClearLabels()
    {
      this.Controls.Clear();
      label_list.Clear();
      label_pool.Rewind();
    }

    public void SetHintList(TaskbarStatus taskbar,
                            List<string> hint_list,
                            List<string> taskbar_title_list,
                            List<string> desktop_title_list)
    {
      // The slots are created before any labels, so the Show methods can assign into label_list by
      // index.
      ClearLabels();

      for(int i = 0; i < hint_list.Count; ++i){
        label_list.Add(new HintLabels());
      }

      if (Config.ShowTaskbarHint)
      {
        ShowTaskbarHint(taskbar, hint_list, taskbar_title_list);
        SetNoTaskbarOverlapping();
      }

      if (Config.ShowDesktopHint)
      {
        ShowDesktopHint(taskbar, hint_list, desktop_title_list);
        SetNoDesktopOverlapping();
      }
      
      //描画範囲を調整
      RectUtil rect = new RectUtil();
      // The union of every label's bounds, in screen coordinates, decides where the form sits and
      // how large it is.
      foreach(HintLabels ct in label_list){
        foreach(Label lab in ct.GetLabels()){
          rect.Union(lab.Left, lab.Top, lab.Width, lab.Height);
        }
      }

      this.Top = rect.Top;
      this.Left = rect.Left;
      this.Width = rect.Width;
      this.Height = rect.Height;

      foreach (HintLabels ct in label_list)
      {
        // Subtracting the form origin turns screen positions into client positions; a label at
        // (500, 300) in a form at (480, 290) ends up at (20, 10).
        ct.AdjustClientRect(this.Left, this.Top);
      }
      
      // Labels are added only after their final positions are set.
      foreach(HintLabels ct in label_list){
        foreach(Label lab in ct.GetLabels()){
          this.Controls.Add(lab);
        }
      }
    }

    /// <summary>
    /// デスクトップ上でのヒント配置ルールをここに記述
    /// </summary>
    private Point GetDesktopHintTopLeft(Rectangle win_rect)
    {
      // A window at (100, 50) gets its hint at (120, 70).
      return new Point(win_rect.Left + DESKTOP_HINT_TOPLEFT_MARGIN, win_rect.Top + DESKTOP_HINT_TOPLEFT_MARGIN);
    }

    /// <summary>
    /// デスクトップ上でのタイトル配置ルールをここに記述
    /// </summary>
    private Point GetDesktopTitleTopLeft(Rectangle hint_rect)
    {
      // A hint spanning x 120 to 140 puts the title's left edge at 150, on the same top line.
      return new Point(hint_rect.Right + HINT_TITLE_MARGIN,         // +10
                        hint_rect.Top);
    }

    /// <summary>
    /// カウントヒント配置ルールをここに記述
    /// </summary>
    private Point GetTaskbarHintTopLeft(Point taskbar_pos, Rectangle win_rect, Size hint_size)
    {
      // Places the hint's center on a corner of the button, offset by the taskbar's position: the
      // top-left corner for a top or left taskbar, the top-right for a right taskbar, and the
      // bottom-left otherwise.
      RectUtil rect = new RectUtil(new Point(0, 0), hint_size);

      if (Config.TaskbarPosition == TaskbarPosition.Top ||
        Config.TaskbarPosition == TaskbarPosition.Left)
      {
        rect.CenterX = taskbar_pos.X + win_rect.Left;   // ボタンの左端座標＋タスクバー位置を加算
        rect.CenterY = taskbar_pos.Y + win_rect.Top;    // ボタンの上端座標＋タスクバー位置を加算
      }
      else if(Config.TaskbarPosition == TaskbarPosition.Right)
      {
        rect.CenterX = taskbar_pos.X + win_rect.Right;  // ボタンの右端座標＋タスクバー位置を加算
        rect.CenterY = taskbar_pos.Y + win_rect.Top;    // ボタンの上端座標＋タスクバー位置を加算
      }
      else
      {
        rect.CenterX = taskbar_pos.X + win_rect.Left;   // ボタンの左端座標＋タスクバー位置を加算
        rect.CenterY = taskbar_pos.Y + win_rect.Bottom; // ボタンの下端座標＋タスクバー位置を加算
      }

      return rect.TopLeft;
    }

    /// <summary>
    /// ウィンドウタイトル配置ルールをここに記述
    /// </summary>
    private Point GetTaskbarTitleTopLeft(Rectangle hint_rect, Size title_size)
    {
      // The title sits on the hint's top line, beside it on the side away from the screen edge.
      RectUtil rect = new RectUtil(new Point(0, 0), title_size);

      if (Config.TaskbarPosition == TaskbarPosition.Right)
      {
        rect.Top = hint_rect.Top; 
        // On a right taskbar the title goes to the left of the hint, into the screen, with its
        // right edge HINT_TITLE_MARGIN away.
        rect.Right = hint_rect.Left - HINT_TITLE_MARGIN;      // -10
      }
      else
      {
        rect.Top = hint_rect.Top;
        rect.Left = hint_rect.Right + HINT_TITLE_MARGIN;      // +10
      }

      return rect.TopLeft;
    }
    #endregion

    #region IDisposable メンバ

    /// <summary>
    /// This explicit implementation runs only through an IDisposable reference; it disposes the
    /// pooled labels and does not call the base Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
      label_pool.Dispose();
    }

    #endregion


  }

  #region ラベルプール
  /// <summary>
  /// Hands out Label objects in order and lets callers reuse them after Rewind instead of creating
  /// new ones for every showing.
  /// </summary>
  class LabelPool : IDisposable
  {
    // ラベル配列
    private List<Label>label_pool = new List<Label>();
    /// <summary>
    /// use_index is the next slot to hand out; a new label is added once it reaches pool_num.
    /// </summary>
    private int pool_num;
    private int use_index;

    public LabelPool(int _pool_num)
    {
      use_index = 0;
      pool_num = _pool_num;
      for (int i = 0; i < pool_num; i++)
      {
        label_pool.Add(new Label());
      }
    }

    /// <summary>
    /// When every label is in use, one new label is added and counted, so a 65th request on a pool
    /// of 64 makes the pool 65 labels long.
    /// </summary>
    public Label GetNewLabel()
    {
      if(use_index >= pool_num){
        label_pool.Add(new Label());
        pool_num++;
      }
      Label ret = label_pool[use_index];
      // A reused label may have been hidden last time, so it is made visible again.
      ret.Visible = true;

      use_index++;

      return ret;
    }

    /// <summary>
    /// Labels handed out earlier are not reset; their text, colors and position are overwritten by
    /// the next user.
    /// </summary>
    public void Rewind()
    {
      use_index = 0;
    }

    /// <summary>
    /// Disposes every label the pool has created, including ones added after construction.
    /// </summary>
    public void Dispose()
    {
      for (int i = 0; i < pool_num; i++)
      {
        label_pool[i].Dispose();
      }
      label_pool.Clear();
    }
  }
  #endregion

  #region ラベル４つセット格納クラス
  /// <summary>
  /// Groups the up to four labels that belong to one hint: taskbar hint and title, desktop hint and
  /// title.
  /// </summary>
  class HintLabels
  {
    public Label taskbar_hint;
    public Label taskbar_title;
    public Label desktop_hint;
    public Label desktop_title;

    /// <summary>
    /// Collects the desktop labels of all entries into one flat list, in entry order.
    /// </summary>
    public static List<Label> GetDesktopLabels(List<HintLabels> labels_list)
    {
      List<Label> rt = new List<Label>();

      foreach(HintLabels hl in labels_list){
        rt.AddRange(hl.DesktopLabels());
      }
      return rt;
    }

    /// <summary>
    /// デスクトップラベルのリスト化
    /// </summary>
    public List<Label> DesktopLabels()
    {
      List<Label> rt = new List<Label>();

      // A desktop title is returned only together with a non-empty desktop hint.
      if(desktop_hint != null && desktop_hint.Text != ""){
        rt.Add(desktop_hint);
        if(desktop_title != null){
          rt.Add(desktop_title);
        }
      }

      return rt;
    }

    /// <summary>
    /// The taskbar pair needs a non-empty hint text, while the desktop pair needs only a non-null
    /// hint.
    /// </summary>
    public List<Label> GetLabels()
    {
      List<Label> rt = new List<Label>();
      
      if(taskbar_hint != null && taskbar_hint.Text != ""){
        rt.Add(taskbar_hint);
        if(taskbar_title != null){
          rt.Add(taskbar_title);
        }
      }

      if(desktop_hint != null){
        rt.Add(desktop_hint);
        if(desktop_title != null){
          rt.Add(desktop_title);
        }
      }

      return rt;
    }

    public void Hide()
    {
      foreach (Label ct in GetLabels()){
        ct.Hide();
      }
    }

    public void Show()
    {
      foreach (Label ct in GetLabels()){
        ct.Show();
      }
    }

    /// <summary>
    /// Subtracts the form origin from every label present, converting screen positions into form
    /// client positions.
    /// </summary>
    public void AdjustClientRect(int left, int top)
    {
      if(taskbar_hint != null){
        taskbar_hint.Left -= left;
        taskbar_hint.Top -= top;
      }

      if(taskbar_title != null){
        taskbar_title.Left -= left;
        taskbar_title.Top -= top;
      }

      if(desktop_hint != null){
        desktop_hint.Left -= left;
        desktop_hint.Top -= top;
      }


      if(desktop_title != null){
        desktop_title.Left -= left;
        desktop_title.Top -= top;
      }
    }

    #region 色変更系
    /// <summary>
    /// Applies the configured current colors to each label present; SetNoCurrent restores the
    /// normal colors.
    /// </summary>
    public void SetCurrent()
    {
      if(taskbar_hint != null){
        taskbar_hint.ForeColor = Config.TaskbarHintCurrentColor;
        taskbar_hint.BackColor = Config.TaskbarHintCurrentBackColor;
      }
      if(taskbar_title != null){
        taskbar_title.ForeColor = Config.TaskbarTitleCurrentColor;
        taskbar_title.BackColor = Config.TaskbarTitleCurrentBackColor;
      }

      if(desktop_hint != null){
        desktop_hint.ForeColor = Config.DesktopHintCurrentColor;
        desktop_hint.BackColor = Config.DesktopHintCurrentBackColor;
      }
      if(desktop_title != null){
        desktop_title.ForeColor = Config.DesktopTitleCurrentColor;
        desktop_title.BackColor = Config.DesktopTitleCurrentBackColor;        
      }
    }

    public void SetNoCurrent()
    {
      if(taskbar_hint != null){
        taskbar_hint.ForeColor = Config.TaskbarHintColor;
        taskbar_hint.BackColor = Config.TaskbarHintBackColor;
      }
      if(taskbar_title != null){
        taskbar_title.ForeColor = Config.TaskbarTitleColor;
        taskbar_title.BackColor = Config.TaskbarTitleBackColor;
      }
      
      if(desktop_hint != null){
        desktop_hint.ForeColor = Config.DesktopHintColor;
        desktop_hint.BackColor = Config.DesktopHintBackColor;
      }
      if(desktop_title != null){
        desktop_title.ForeColor = Config.DesktopTitleColor;
        desktop_title.BackColor = Config.DesktopTitleBackColor;
      }
    }
    #endregion
  }
  #endregion
}
