/*
 * Assigns short hint labels to a list of task windows and runs a small always-on-top command box.
 * HintString takes hints reserved by a temporary reserve and a file reserve, then fills the
 * remaining slots from a generator built over two configured candidate lists. CommandView tests
 * typed text through the main form's CommandInvoke. In normal mode, Return or the button runs the
 * command. In immediate mode, every text update is tested and the command runs as soon as it tests
 * as SuccessCommandOpen. A fast timer shows help for changed text, and closing is refused until
 * the finish flag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SwitchWindow
{
    public class HintString
    {
        /// <summary>
        /// Returned by the hint generator for every request after all candidate combinations are
        /// used up.
        /// </summary>
        public const string NOT_AVAILABLE_HINT = "-";
        KeyReserve file_reserve = new KeyReserve();
        WindowHandleReserve temp_reserve = new WindowHandleReserve();
        public HintString()
        {
        }
        /// <summary>予約ファイルを読み込みます</summary>
        public void LoadReserve()
        {
            // The temporary reserve is emptied on every load, while the file reserve is reloaded
            // only when file reservation is enabled.
            this.temp_reserve.Clear();
            if (Config.EnableFileReserve)
            {
                this.file_reserve.Load();
            }
        }
        /// <summary>指定のリストのヒント文字列を得ます</summary>
        public List<string> GetHintStringList(List<CommandPlugin.TaskWindow> window_list)
        {
            List<string> hint_list = null;

            if (Config.EnableTempReserve)
            {
                hint_list = this.temp_reserve.GetReserveList(window_list, hint_list);
            }
            hint_list = this.file_reserve.GetReserveList(window_list, hint_list);

            // The generator is lazy, so each MoveNext checks this same list as it stands at that
            // moment and skips any hint that is already reserved.
            IEnumerator<string> candidate_hints = this.GetNextHint(hint_list);
            for (int i = 0; i < window_list.Count; i++)
            {
                // Indexing by window position needs the reserve calls to return at least one entry
                // per window, with "" marking a window that has no reserved hint.
                if (hint_list[i] == "")
                {
                    // MoveNext always succeeds here because the generator ends in an endless loop;
                    // once the candidates run out, Current is "-".
                    candidate_hints.MoveNext();
                    hint_list[i] = candidate_hints.Current;
                }
            }
            if (Config.EnableTempReserve)
            {
                // Records the final assignment, generated hints included, in the temporary
                // reserve.
                this.temp_reserve.SetReserveCandidate(window_list, hint_list);
            }
            return hint_list;
        }
        /// <summary>ヒント文字列の候補を返す Iterator です</summary>
        private IEnumerator<string> GetNextHint(List<string> hint_list)
        {
            List<string> candidate_hints1 = Config.CandidateCharList1;
            List<string> candidate_hints2 = Config.CandidateCharList2;
            int count = 0;
            // Example with list1 = [a,s,d] and list2 = [j,k]: two-letter mode yields 3*2 = 6
            // candidates, while mixed mode yields 3 + 6 = 9, starting with the single letters.
            if (Config.AlwaysTwoHint)
            {
                count = candidate_hints1.Count * candidate_hints2.Count;
            }
            else
            {
                count = candidate_hints1.Count + candidate_hints1.Count * candidate_hints2.Count;
            }
            string hint_str = NOT_AVAILABLE_HINT;

            for (int i = 0; i < count; i++)
            {
                hint_str = "";
                // idx2 picks the prefix from list2 and advances after each full pass over list1;
                // in mixed mode idx2 = 0 gives no prefix, so i = 3 yields "j" + "a" = "ja".
                int idx2 = i / candidate_hints1.Count;
                if (Config.AlwaysTwoHint)
                {
                    hint_str = candidate_hints2[idx2];
                }
                else
                {
                    if (idx2 > 0)
                    {
                        hint_str = candidate_hints2[idx2 - 1];
                    }
                }
                hint_str = hint_str + candidate_hints1[i % candidate_hints1.Count];
                if (hint_list.Contains(hint_str))
                {
                    continue;
                }
                yield return hint_str;
            }
            // Keeps the caller's MoveNext/Current pattern valid for any number of windows.
            while (true)
            {
                yield return NOT_AVAILABLE_HINT;
            }
        }
    };
    public class CommandView : Form
    {
        /// <summary>
        /// Upper bound on stored history; AddCommandHistory drops the oldest entries beyond it.
        /// </summary>
        const int MAX_CMD_HISTORY = 100;
        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandView));
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.comboBox1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(42, 7);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(302, 20);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.comboBox1_PreviewKeyDown);
            this.comboBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBox1_KeyPress);
            this.comboBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox1_KeyDown);
            this.comboBox1.TextUpdate += new System.EventHandler(this.comboBox1_TextUpdate);
            this.comboBox1.TextChanged += new System.EventHandler(this.comboBox1_TextChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "これはツールチップです";
            this.toolTip1.UseAnimation = false;
            this.toolTip1.UseFading = false;
            // 
            // button1
            // 
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(10, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(26, 26);
            this.button1.TabIndex = 5;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // CommandView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 34);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.comboBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CommandView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SvitchCmdView";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.CommandView_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommandView_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Timer timer1;
        #endregion

        ComboBox InputBox
        {
            get { return this.comboBox1; }
        }
        /// <summary>コマンド実行キーをチェックに用いる正規表現</summary>
        System.Text.RegularExpressions.Regex command_key_check = new System.Text.RegularExpressions.Regex(@"[a-zA-Z,\./;:@-\[\]\\]");
        /// <summary>メインフォーム</summary>
        Form1 main_form;
        /// <summary>閉じて良いかどうか</summary>
        bool finish;
        /// <summary>入力モード</summary>
        CommandMode mode;

        /// <summary>コマンド履歴</summary>
        List<string> cmd_history = new List<string>();
        /// <summary>自動補完の候補</summary>
        List<string> auto_complete_list;

        /// <summary>
        /// Text most recently seen by the timer; the timer shows help only when the box text
        /// differs from it.
        /// </summary>
        string last_input_text = "";

        public enum CommandMode
        {
            Normal,     //通常モード:リターンキーが押されるまでは決定されない
            Immediate,  //即時モード:一致するコマンドが一つになれば即座に決定される
        }

        public CommandView(Form1 form1)
        {
            this.InitializeComponent();
            this.main_form = form1;
        }
        internal void SetCommandMode()
        {
            // Background colour shows the user which mode is active: white for normal, light blue
            // for immediate.
            this.InputBox.BackColor = Color.White;
            this.mode = CommandMode.Normal;
            this.ShowCommandForm();
        }
        internal void SetImmediateMode()
        {
            this.InputBox.BackColor = Color.LightSkyBlue;
            this.mode = CommandMode.Immediate;
            this.ShowCommandForm();
        }
        /// <summary>コマンドフォームを表示します</summary>
        private void ShowCommandForm()
        {
            this.InputBox.Text = "";
            this.Show();
            // The timer runs only while the form is shown; HideCommandInput stops it.
            this.timer1.Start();    //ヘルプ表示に使う高速タイマをかける
            this.InputBox.Text = "";
        }
        /// <summary>コマンドフォームを隠します</summary>
        public void HideCommandInput()
        {
            this.timer1.Stop();     //アイドル時にタイマをかけないように
            this.Hide();
        }
        void CommandView_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.finish)
            {
                //明示的な「Finish」以外では閉じてはいけない
                e.Cancel = true;
                // A refused close hides nothing itself; it puts the main form back into wait mode
                // instead.
                this.main_form.SetWaitMode(true);
            }
        }
        void InputCommandMode()
        {
            CommandInvoke command_invoke = this.main_form.CommandInvoke;
            Console.WriteLine("InputCommandMode InputBoxText:{0}", this.InputBox.Text);
            string inputted_command = this.InputBox.Text;
            // Runs in both modes when Return or the button is used; a failure leaves the text in
            // place for correction and explains the error in a tooltip.
            TestCommandResult result = command_invoke.TestCommand(inputted_command);

            // SuccessFileOpen runs the command here in command mode, but immediate mode runs only
            // on SuccessCommandOpen.
            if (result == TestCommandResult.SuccessCommandOpen || result == TestCommandResult.SuccessFileOpen)
            {
                this.main_form.SetWaitMode(false);
                command_invoke.Invoke(inputted_command, InfoBuilder.CommandInfo);
                // The command is added to history only after it has been invoked.
                this.AddCommandHistory(inputted_command);
                return;
            }
            else
            {
                if (result == TestCommandResult.FailedFileNotExist)
                {
                    ShowToolTip(ToolTipIcon.Warning, "該当するファイルまたはディレクトリが存在しません", string.Format("入力: {0}", inputted_command));
                }
                else if (result == TestCommandResult.FailedCommandNotExist)
                {
                    ShowToolTip(ToolTipIcon.Warning, "該当するコマンドが存在しません", string.Format("入力: {0}", inputted_command));
                }
                else if (result == TestCommandResult.FailedArgumentError)
                {
                    ShowToolTip(ToolTipIcon.Warning, "該当するコマンドの引数が足りません", string.Format("入力: {0}", inputted_command));
                }
                else
                {
                    //キャンセル終了
                    this.main_form.SetWaitMode(true);
                    //ここでメッセージボックスなどを出すと，AutoHideMode時などに，正常に動作しなくなる.

                }
            }
        }

        /// <summary>
        /// This runs on every text update in immediate mode, so a command runs as soon as the
        /// partial text tests as SuccessCommandOpen.
        /// </summary>
        void InputImmediateMode()
        {
            string cmd = this.InputBox.Text;
            CommandInvoke inv = this.main_form.CommandInvoke;
            // Any result other than SuccessCommandOpen does nothing, so the user can keep typing.
            TestCommandResult test_result = inv.TestCommand(cmd);
            if (test_result == TestCommandResult.SuccessCommandOpen)
            {
                this.InputBox.DroppedDown = false;
                this.main_form.SetWaitMode(false);
                //文字列を入力する前に表示されていた窓に対して効果をかける.
                inv.Invoke(cmd, InfoBuilder.CommandInfo);
                AddCommandHistory(cmd);
            }
        }

        private void AddCommandHistory(string command)
        {
            // Newest entry first; with 101 entries, RemoveRange(100, 1) drops the oldest.
            this.cmd_history.Insert(0, command);    //コマンド履歴へ追加
            if (this.cmd_history.Count > MAX_CMD_HISTORY)
            {    //指定以上のコマンド履歴があったら超えた分削除
                this.cmd_history.RemoveRange(MAX_CMD_HISTORY, this.cmd_history.Count - MAX_CMD_HISTORY);
            }
            if (Config.StoreCommandItem == StoreCommandItem.History)
            {
                // Resetting to null first makes the combo box rebind to the same list instance, so
                // the new entry shows up.
                this.InputBox.DataSource = null;
                this.InputBox.DataSource = this.cmd_history;
            }

        }

        /// <summary>明示的に閉じられたことをマークする. この後に閉じようとした場合, 閉じられず代わりに WaitMode にする</summary>
        internal void Finish()
        {
            this.finish = true;
        }

        #region プラットフォームの呼び出し
        protected override void WndProc(ref Message m)
        {
            // On this query, base.WndProc is not called and a result of 1 lets the session end,
            // while finish stops FormClosing from cancelling the shutdown close.
            const int WM_QUERYENDSESSION = 0x11;
            switch (m.Msg)
            {
                case WM_QUERYENDSESSION:
                    {
                        //明示的に閉じられたことをマーク
                        this.finish = true;
                        //特に何も行わない
                        m.Result = new IntPtr(1);
                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #endregion

        private void comboBox1_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("KeyDown:{0},{1},{2}", e.KeyCode, e.KeyData, e.KeyValue);
            Console.WriteLine(" -- ComboBox.Text = {0}", this.comboBox1.Text);
            // Escape or Ctrl+[ returns to wait mode, Up/Down opens the drop-down list, and Return
            // submits in either mode.
            if (e.KeyCode == Keys.Escape || e.KeyData == (Keys.OemOpenBrackets | Keys.Control))
            {
                this.main_form.SetWaitMode(true);
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                this.InputBox.DroppedDown = true;
            }
            else if (e.KeyCode == Keys.Return)
            {
                this.InputCommandMode();
            }
        }

        private void comboBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Console.WriteLine("PreviewKeyDown:{0},{1},{2}", e.KeyCode, e.KeyData, e.KeyValue);
            Console.WriteLine(" -- ComboBox.Text = {0}", this.comboBox1.Text);
            // Closes the drop-down list when Return is pressed, before KeyDown submits the
            // command.
            if (e.KeyCode == Keys.Return)
            {
                this.InputBox.DroppedDown = false;
            }
        }

        private void comboBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void comboBox1_TextUpdate(object sender, EventArgs e)
        {
            Console.WriteLine("ComboBox TextUpdated: {0}", this.InputBox.Text);
            if (this.mode == CommandMode.Immediate)
            {
                // A trailing space means arguments will follow, which immediate mode cannot take,
                // so the box switches to normal mode.
                if (this.InputBox.Text.EndsWith(" "))
                {
                    string text_backup = this.InputBox.Text;
                    // Setting this first makes the next timer tick see no change, so the
                    // mode-change tooltip is not replaced at once by help.
                    this.last_input_text = text_backup;
                    ShowToolTip(ToolTipIcon.Warning, "モード変更", "引数を入力できるようにコマンドモードに移行しました");
                    this.SetCommandMode();
                    // SetCommandMode clears the box through ShowCommandForm, so the typed text is
                    // restored and the caret is moved to its end.
                    this.InputBox.Text = text_backup;
                    this.InputBox.Select(this.InputBox.Text.Length, 0);
                    return;
                }
                this.InputImmediateMode();
            }
        }

        private void comboBox1_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>ツールチップ表示</summary>
        private void ShowToolTip(ToolTipIcon icon, string title, string text)
        {
            this.toolTip1.ToolTipTitle = title;
            this.toolTip1.ToolTipIcon = icon;
            // Shown 65 pixels above the input box for 5000 ms, and reused for errors, mode changes
            // and help.
            this.toolTip1.Show(text, this.InputBox, 0, -65, 5000);
        }

        /// <summary>
        /// Rebuilds the autocomplete source from the complement list, then binds the drop-down to
        /// either the command list or the history, depending on configuration.
        /// </summary>
        internal void OnReloadConfig()
        {
            //自動補完候補リストの更新
            this.auto_complete_list = this.main_form.CommandInvoke.Complement.GetComplement();
            AutoCompleteStringCollection col = new AutoCompleteStringCollection();
            foreach (string s in this.auto_complete_list)
            {
                col.Add(s);
            }
            this.InputBox.AutoCompleteCustomSource = col;

            if (Config.StoreCommandItem == StoreCommandItem.Command)
            {
                this.InputBox.DataSource = this.auto_complete_list;
            }
            else
            {
                this.InputBox.DataSource = this.cmd_history;
            }

        }

        private void CommandView_Deactivate(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Console.WriteLine("Clicked: {0}", this.InputBox.Text);
            // Clicking the button follows the same path as pressing Return.
            this.InputCommandMode();
        }
        /// <summary>ヘルプ表示などの定期動作判定用のタイマ</summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            CommandInvoke inv = this.main_form.CommandInvoke;
            string text = this.InputBox.Text;
            // Comparing with the last seen text keeps the help tooltip from being shown again on
            // every tick when nothing has changed.
            if (text != last_input_text)
            {
                string help = inv.Complement.GetHelp(text);
                // The typed text is the tooltip title and its help string is the body.
                this.ShowToolTip(ToolTipIcon.Info, text, help);
                last_input_text = text;
            }
        }
    }
}
