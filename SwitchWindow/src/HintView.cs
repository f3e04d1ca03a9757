/*
 * Runs the small top-most hint popup and the typed or clicked choice of a target window. DrawHint
 * resets the shared state in InfoBuilder.CommandInfo, shows the label form and the optional
 * dimming back form, and moves this form to the bottom-right corner. Keys arrive through KeyDown
 * and ProcessDialogKey and go to NormalKeyProcess. UpdateIndices narrows selected_indices one
 * character at a time, and the timer settles hints that are a prefix of other hints. Every path
 * ends in WindowSelected, which either activates the window or runs a hint command. HideHintView
 * tears the display down, and closing the form is refused until finish is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CommandPlugin;

namespace SwitchWindow
{
    public partial class HintView : Form
    {
        HintLabelsForm label_form = new HintLabelsForm();
        HintLabelsBackForm label_back_form;
        Form1 main_form;
        HintCommand hint_command = new HintCommand();
        /// <summary>
        /// input_key holds the keys accepted so far for the current hint. Its Count is the position
        /// compared next in UpdateIndices, and input_key[0] decides in WindowSelected whether a
        /// command runs.
        /// </summary>
        ModifiedKey key_down_data;
        List<ModifiedKey> input_key = new List<ModifiedKey>();
        /// <summary>
        /// Environment.TickCount at the last key that left more than one candidate. The timer
        /// compares the time elapsed since then with Config.DetermineTime.
        /// </summary>
        int last_input_time;
        /// <summary>
        /// This is set by Finish() or by one message code in WndProc. While it is false,
        /// FormClosing cancels the close.
        /// </summary>
        bool finish = false;

        /// <summary>
        /// ヒント表示ウィンドウに移動時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void label_form_HintClick(object sender, HintLabelsForm.HintClickArgs e)
        {
            // A click carries no key, so the current Alt, Control and Shift states are packed into
            // one ModifiedKey. It becomes input_key[0], and WindowSelected then runs a command
            // when a modifier was held.
            ModifiedKey key = new ModifiedKey();
            key.Alt = WinAPI.GetKeyState((int)Keys.Menu);
            key.Control = WinAPI.GetKeyState((int)Keys.ControlKey);
            key.Shift = WinAPI.GetKeyState((int)Keys.ShiftKey);
            input_key.Clear();
            input_key.Add(key);

            WindowSelected(e.clicked_index);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_main_form">メイン画面のフォーム</param>
        public HintView(Form1 _main_form)
        {
            this.Visible = false;

            InitializeComponent();

            main_form = _main_form;

            label_form.HintClick += new HintLabelsForm.HintClickEventHandler(label_form_HintClick);

            this.Text = Properties.Resources.HintWndName;
            // The back form gets the main form so that clicking the overlay can put the main form
            // back into wait mode.
            label_back_form = new HintLabelsBackForm(_main_form);
        }

        #region "Public method"

        /// <summary>
        /// 常駐モードのチェックボックスのプロパティ
        /// </summary>
        public CheckBox ContinuousCheck
        {
            get { return checkBox1; }
        }


        /// <summary>
        /// ヒントを表示する
        /// </summary>
        public void DrawHint()
        {
            // The checkbox is reloaded from the config on every display. HideHintView passes its
            // state back through ChangeContinuousMode.
            ContinuousCheck.Checked = Config.ContinuousMode;            

            // This must run before PlaceAtCorner, which reads Config.TaskbarPosition.
            CheckTaskbar();

            // Clearing the typed keys makes the next key compare against the first character of
            // each hint, and every window starts out selected.
            input_key.Clear();
            ResetIndices();

            ShowHintLabel();

            PlaceAtCorner();
        }

        /// <summary>
        /// タスクバー自動設定をチェックしてタスクバーを作成
        /// </summary>
        public void CheckTaskbar()
        {
            if (Config.TaskbarAutoSetting)
            {
                Config.TaskbarPosition = InfoBuilder.Taskbar.GetTaskbarPosition();
            }
        }
        #endregion



        #region Private method

        /// <summary>
        /// ヒントラベルを表示する
        /// </summary>
        private void ShowHintLabel()
        {
            // This reads the lists filled by InfoBuilder.SetHintInfo, so that method must have run
            // before DrawHint.
            CommandInfo info = InfoBuilder.CommandInfo;
            label_form.SetHintList(InfoBuilder.Taskbar, info.hint_list, 
                info.taskbar_title_list, info.desktop_title_list);
            label_form.UpdateCurrentIndex(info.current_index);

            if (Config.EnableHintBack)
            {
                // The overlay covers the primary screen minus 5 px on each side. For example, a
                // 1920x1080 screen gives a 1910x1070 overlay at (5,5).
                label_back_form.Left = 5;
                label_back_form.Top = 5;
                label_back_form.Width = Screen.PrimaryScreen.Bounds.Width - 10;
                label_back_form.Height = Screen.PrimaryScreen.Bounds.Height - 10;
                label_back_form.ShowPopup();
            }

            label_form.Show();
        }

        /// <summary>
        /// 選択されているヒントラベルを更新
        /// </summary>
        private void UpdateSelectHintLabel()
        {
            CommandInfo info = InfoBuilder.CommandInfo;
            label_form.UpdateCurrentIndex(info.current_index);
            label_form.UpdateSelected(info.selected_indices);
        }

        /// <summary>
        /// 選択されているヒントラベルのインデックスを全て選択状態に
        /// </summary>
        private void ResetIndices()
        {
            CommandInfo info = InfoBuilder.CommandInfo;
            info.selected_indices.Clear();
            // The count comes from the taskbar window list, not from CommandInfo.window_list.
            // Indices 0 to count-1 are all selected.
            for (int i = 0; i < InfoBuilder.Taskbar.GetTaskbarWindowList().Count; i++)
            {
                info.selected_indices.Add(i);
            }

        }


        /// <summary>
        /// ヒント表示ウィンドウを隠す
        /// </summary>
        /// <param name="fore_last_window">直近のウィンドウを前面に表示するならtrue</param>
        public void HideHintView(bool fore_last_window)
        {
            CommandInfo info = InfoBuilder.CommandInfo;
            // The visuals are hidden first, then the continuous-mode choice and the close are
            // reported to the main form. Last, the window that was in front when SetHintInfo ran
            // is brought forward, but only when asked and when a handle was recorded.
            label_back_form.HidePopup();

            label_form.HideHintLabels();
            this.Visible = false;

            main_form.ChangeContinuousMode(ContinuousCheck.Checked);

            main_form.PopupClosed();

            if (fore_last_window && info.last_fore_window != IntPtr.Zero)
            {
                WinAPI.SetForegroundWindow(info.last_fore_window);
            }
        }

        /// <summary>
        /// ヒント表示ウィンドウをタスクバーを避けて画面の隅に配置する
        /// </summary>
        private void PlaceAtCorner()
        {
            // Anchors the form to the bottom-right corner of the primary screen and only adds a
            // margin for a right or bottom taskbar. For example, with a 1920-wide screen, a
            // 180-wide form and a 60-wide tray on the right, Left = 1920 - 180 - 60 = 1680.
            Rectangle tray_rect = InfoBuilder.Taskbar.GetShellTrayRect();
            int screen_height = Screen.PrimaryScreen.Bounds.Height;
            int screen_width = Screen.PrimaryScreen.Bounds.Width;
            int right_margin = 0;
            int bottom_margin = 0;

            switch (Config.TaskbarPosition)
            {
                case TaskbarPosition.Right:
                    right_margin = tray_rect.Width;
                    break;
                case TaskbarPosition.Bottom:
                    bottom_margin = tray_rect.Height;
                    break;
            }

            this.Left = screen_width - this.Width - right_margin;
            this.Top = screen_height - this.Height - bottom_margin;
        }

        /// <summary>
        /// タスクバーのアニメーション時に不具合が起きるため、タスクバーが非アクティブになるとコマンドモードを解除する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HintView_Deactivate(object sender, EventArgs e)
        {
            // Command mode ends only when the new foreground window's title differs from this
            // form's own title and the form is visible. The desktop is then redrawn.
            IntPtr foreHandle = WinAPI.GetForegroundWindow();
            string title = WinAPI.GetWindowTitle(foreHandle);
            if (title != Properties.Resources.HintWndName && this.Visible == true)
            {
                main_form.SetWaitMode(false);
                WinAPI.RedrawDesktop();
            }
        }

        /// <summary>
        /// ヒントラベルの選択状態をキー入力に基づいて更新する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int UpdateIndices(ModifiedKey key)
        {
            // Keeps each selected hint whose character at position num (the number of keys typed
            // so far) equals KEY[0]. For example, with hints "A1", "A2" and "B", typing "A" leaves
            // indices [0,1], and then typing "2" leaves only "A2", whose length 2 equals 1 + 1, so
            // it is selected.
            String KEY = key.KeyStr;
            CommandInfo info = InfoBuilder.CommandInfo;
            int num = input_key.Count;

            // 選択されているヒントラベルのインデックスを更新
            List<string> hint_list = info.hint_list;
            List<int> indices = new List<int>();
            foreach (int index in info.selected_indices)
            {
                if (num < hint_list[index].Length && hint_list[index][num] == KEY[0])
                {
                    indices.Add(index);
                }
            }

            // 選択されているヒントラベルが1個の場合
            if (indices.Count == 1 && hint_list[indices[0]].Length == input_key.Count + 1)
            {
                // このキーで確定した
                input_key.Add(key);

                WindowSelected(indices[0]);
            }
            else if (indices.Count > 0)
            {
                // 更新された
                input_key.Add(key);
                // The first survivor becomes current. A key that matches nothing is not recorded
                // and changes nothing.
                info.selected_indices = indices;
                info.current_index = info.selected_indices[0];

                // ヒントラベルの表示を更新する
                UpdateSelectHintLabel();
            }

            // The caller starts the timer when this count is above one.
            return indices.Count;
        }


        /// <summary>
        /// 指定時間が過ぎたらキー確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            CommandInfo info = InfoBuilder.CommandInfo;

            // Nothing happens while every hint is still selected, that is, before any key has
            // narrowed the list.
            if (info.selected_indices.Count == info.hint_list.Count || !timer1.Enabled)
            {
                return;
            }

            int diff = Environment.TickCount - last_input_time;

            if ( diff > Config.DetermineTime )
            {
                System.Console.WriteLine(diff);
                // After DetermineTime has passed, the first selected hint whose length equals the
                // typed count is chosen, for example "A" among "A" and "A1". If there is none, the
                // timer keeps ticking every 20 ms.
                foreach (int index in info.selected_indices)
                {
                    if (info.hint_list[index].Length == input_key.Count)
                    {
                        WindowSelected(index);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// 何かのキーが押されたときの処理
        /// </summary>
        /// <param name="key"></param>
        private void NormalKeyProcess(ModifiedKey key)
        {
            String KEY = key.KeyStr;
            CommandInfo info = InfoBuilder.CommandInfo;

            // The cases include combinations such as Control|OemOpenBrackets, so KeyCode here
            // carries modifier bits as well.
            switch (key.KeyCode)
            {
                // Backspaceキー/Escキー/Ctrl-[キー
                case Keys.Back:
                case Keys.Escape:
                case Keys.Control | Keys.OemOpenBrackets:
                    // 入力されているキーが空ならコマンドモードに戻る
                    if (input_key.Count == 0)
                    {
                        main_form.SetWaitMode(true);
                        return;
                    }

                    // キーが消去され、全ウィンドウが選ばれた状態に
                    input_key.Clear();
                    ResetIndices();
                    UpdateSelectHintLabel();

                    break;

                // スペースキー/エンターキーの場合 
                case Keys.Space:
                case Keys.Return:
                    // The key is recorded so that input_key[0] exists for WindowSelected. The
                    // current index is chosen even when several hints remain.
                    input_key.Add(key);

                    // 選択されているのが１つなら、そのウィンドウにジャンプ
                    WindowSelected(info.current_index);
                    break;

                // 右／下矢印
                case Keys.Down:
                case Keys.Right:
                case Keys.Tab:
                    // Moves forward through the selected windows, while the next group moves
                    // backward. SlideCurrentIndex wraps around at either end.
                    SlideCurrentIndex(false);
                    UpdateSelectHintLabel();
                    break;

                // 左／上矢印
                case Keys.Up:
                case Keys.Left:
                case Keys.Shift | Keys.Tab:
                    SlideCurrentIndex(true);
                    UpdateSelectHintLabel();
                    break;

                default:
                    // Keys that ReplaceKeyCode maps to an empty string are ignored.
                    if (KEY != "")
                    {
                        int num = UpdateIndices(key);

                        // Each ambiguous key restarts the waiting period by refreshing
                        // last_input_time.
                        if (num > 1)
                        {
                            // タイマを開始
                            timer1.Start();
                            last_input_time = Environment.TickCount;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// ウィンドウが選択時の挙動
        /// </summary>
        /// <param name="index"></param>
        private void WindowSelected(int index)
        {
            System.Console.WriteLine("WindowSelected Key: {0}", input_key[0]);

            // キーバインド決定により不要となったタイマを停止
            timer1.Stop();

            // A modifier on the first key decides between running the hint command and just
            // bringing the window up.
            if (input_key.Count > 0 && input_key[0].Modified)
            {
                // ヒントに対応したコマンドを実行
                InvokeHintCommand(index);
            }
            else
            {
                // ターゲットウィンドウを表示するだけ
                PopupWindow(index);
            }
        }

        private void PopupWindow(int index)
        {
            // コマンドモードを抜けてから表示
            main_form.SetWaitMode(false);

            IntPtr handle = InfoBuilder.CommandInfo.window_list[index].hwnd;
            WinAPI.WakeupWindow(handle);
            WinAPI.RedrawWindow(handle);
        }

        private void InvokeHintCommand(int index)
        {
            // コマンドモードを抜けてから表示
            main_form.SetWaitMode(false);

            // The hint command receives the first key and the hint string of the chosen window.
            string hint = InfoBuilder.CommandInfo.hint_list[index];
            hint_command.Invoke(input_key[0], hint);
        }

        /// <summary>
        /// 何かのキーが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HintView_KeyDown(object sender, KeyEventArgs e)
        {
            // The key code becomes a hint character through ReplaceKeyCode and is wrapped with the
            // full KeyData.
            String KEY = ReplaceKeyCode.GetInputString(e.KeyCode);

            System.Console.WriteLine("KeyDown:{0}, {1}, {2}, str={3}", e.KeyData, e.KeyValue, e.KeyCode, KEY);

            key_down_data = new ModifiedKey(e.KeyData, KEY);

            NormalKeyProcess(key_down_data);
        }


        /// <summary>
        /// 押されたキーが画面に出力されるとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HintView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The characters ';' and ':' switch the main form into immediate mode and command
            // mode.
            if (e.KeyChar == ';')
            {
                main_form.SetImmediateMode();
            }
            else if (e.KeyChar == ':')
            {
                main_form.SetCommandMode();
            }
        }

        /// <summary>
        /// ProcessDialogKeyのコードをそのまま移動させた
        /// 
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            System.Console.WriteLine("ProcessDialogKey:{0}", keyData);

            // The listed keys are handed straight to NormalKeyProcess with an empty string and
            // reported as handled, so base dialog handling such as moving focus does not act on
            // them.
            switch (keyData)
            {
                case Keys.Tab:
                case Keys.Return:
                case Keys.Escape:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Shift | Keys.Tab:
                    NormalKeyProcess(new ModifiedKey(keyData, ""));

                    return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// カレントインデックスをスライドさせる
        /// </summary>
        /// <param name="reverse"></param>
        private void SlideCurrentIndex(bool reverse)
        {
            // Moves current_index to the next or previous entry of selected_indices, wrapping
            // around. With [2,5,7], forward from 7 goes to 2 and backward from 2 goes to 7. If the
            // current index is not in the list, IndexOf gives -1, so forward lands on the first
            // entry and backward on the last.
            int new_index = InfoBuilder.CommandInfo.current_index;
            List<int> selected_indices = InfoBuilder.CommandInfo.selected_indices;
            int index = selected_indices.IndexOf(new_index);
            if (!reverse)
            {
                index++;
                if (index < selected_indices.Count)
                {
                    // 次の選択要素
                    new_index = selected_indices[index];
                }
                else
                {
                    // 最初の選択要素
                    new_index = selected_indices[0];
                }
            }
            else
            {
                index--;
                if (index >= 0)
                {
                    // 次の選択要素
                    new_index = selected_indices[index];
                }
                else
                {
                    // 最後の選択の要素
                    new_index = selected_indices[selected_indices.Count - 1];
                }
            }

            InfoBuilder.CommandInfo.current_index = new_index;
        }



        /// <summary>
        /// Altキーは処理を先送りしないとポップアップウィンドウの表示に失敗するので、とりあえずここにハックを書く…
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // One message code sets finish and answers 1. For the four listed key message codes, a
            // WParam equal to Keys.Menu is dropped before base processing, and everything else
            // passes through.
            switch (m.Msg)
            {
                case 0x011:
                    finish = true;
                    m.Result = new IntPtr(1);
                    break;
                case 0x104:
                case 0x105:
                case 0x100:
                case 0x101:
                    if (m.WParam == (IntPtr)Keys.Menu)
                    {
                        System.Console.WriteLine("Ignore ALT key"); 
                        return;
                    }
                    base.WndProc(ref m);
                    break;
                case 0x102:
                case 0x103:
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// コンフィグがリロードされた場合。ホットキーは先に変更してあるので、字体などのユーザーインタフェースを変更する。
        /// </summary>
        internal void OnReloadConfig()
        {
            // Refreshes the label form and reloads the hint command settings from
            // Config.TaskbarHintCommand.
            label_form.OnReloadConfig();
            hint_command.LoadConfig(Config.TaskbarHintCommand);
        }


        /// <summary>
        /// Alt-F4などのショートカットキーの問題を防ぐため、正当な理由ではHintViewを終了しないようにする。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HintView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close that was not prepared by Finish() is cancelled, and the main form returns to
            // wait mode instead.
            if (finish == false)
            {
                e.Cancel = true;
                main_form.SetWaitMode(true);
            }
        }

        /// <summary>
        /// Must be called before the form is closed for good.
        /// </summary>
        internal void Finish()
        {
            finish = true;
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // The button switches the main form to command mode.
            main_form.SetCommandMode();
        }
    }
}
