using System;
using System.Collections.Generic;
using System.Drawing;

using CommandPlugin;

namespace SwitchWindow
{
    /// <summary>
    /// 設定。config.ini のセクション config から、キーはプロパティ名で読み込む。ないキーはコード上の既定値。
    /// </summary>
    public static class Config
    {
        const string FILE_NAME = "config.ini";
        const string SECTION = "config";
        const string HINT_COMMAND_SECTION = "hint_command";

        public static bool AlwaysTwoHint { get; private set; }
        public static List<string> CandidateCharList1 { get; private set; }
        public static List<string> CandidateCharList2 { get; private set; }
        public static bool ContinuousMode { get; set; }
        public static string DefaultFiler { get; private set; }
        public static string DesktopFontName { get; private set; }
        public static string TaskbarFontName { get; private set; }
        public static Color DesktopHintColor { get; private set; }
        public static Color DesktopHintBackColor { get; private set; }
        public static Color DesktopHintCurrentColor { get; private set; }
        public static Color DesktopHintCurrentBackColor { get; private set; }
        public static Color DesktopTitleColor { get; private set; }
        public static Color DesktopTitleBackColor { get; private set; }
        public static Color DesktopTitleCurrentColor { get; private set; }
        public static Color DesktopTitleCurrentBackColor { get; private set; }
        public static Color TaskbarHintColor { get; private set; }
        public static Color TaskbarHintBackColor { get; private set; }
        public static Color TaskbarHintCurrentColor { get; private set; }
        public static Color TaskbarHintCurrentBackColor { get; private set; }
        public static Color TaskbarTitleColor { get; private set; }
        public static Color TaskbarTitleBackColor { get; private set; }
        public static Color TaskbarTitleCurrentColor { get; private set; }
        public static Color TaskbarTitleCurrentBackColor { get; private set; }
        /// <summary>%1 = ウィンドウタイトル, %2 = プログラムのファイル名。"" ならタイトルを出さない</summary>
        public static string DesktopTitleFormat { get; private set; }
        public static string TaskbarTitleFormat { get; private set; }
        /// <summary>短いヒントを確定するまでの待ち時間 (ms)</summary>
        public static uint DetermineTime { get; private set; }
        public static bool EnableFileReserve { get; private set; }
        public static bool EnableTempReserve { get; private set; }
        public static bool EnableHintBack { get; private set; }
        public static bool ShowDesktopHint { get; private set; }
        public static bool ShowTaskbarHint { get; private set; }
        public static StoreCommandItem StoreCommandItem { get; private set; }
        public static bool TaskbarAutoSetting { get; private set; }
        public static TaskbarPosition TaskbarPosition { get; set; }
        /// <summary>"修飾キー = コマンド" の行。セクション hint_command から</summary>
        public static string[] TaskbarHintCommand { get; private set; }
        /// <summary>ヒントを再表示するホットキー (ModifiedKey の文字列形式)</summary>
        public static string HotKey { get; private set; }

        public static void Load()
        {
            IniFile ini = new IniFile(FILE_NAME);
            Func<string, string, string> text = (key, def) => ini.LoadString(SECTION, key, def);
            Func<string, bool, bool> flag = (key, def) => bool.Parse(text(key, def.ToString()));
            Func<string, string, Color> color = (key, def) => ColorTranslator.FromHtml(text(key, def));

            AlwaysTwoHint = flag("AlwaysTwoHint", false);
            CandidateCharList1 = CharList(text("CandidateCharList1", "ASDFGHJKL"));
            CandidateCharList2 = CharList(text("CandidateCharList2", "QWERTYUIOP"));
            ContinuousMode = flag("ContinuousMode", false);
            DefaultFiler = text("DefaultFiler", "explorer.exe");
            DesktopFontName = text("DesktopFontName", "Arial");
            TaskbarFontName = text("TaskbarFontName", "Arial");
            DesktopHintColor = color("DesktopHintColor", "Black");
            DesktopHintBackColor = color("DesktopHintBackColor", "Yellow");
            DesktopHintCurrentColor = color("DesktopHintCurrentColor", "White");
            DesktopHintCurrentBackColor = color("DesktopHintCurrentBackColor", "Red");
            DesktopTitleColor = color("DesktopTitleColor", "White");
            DesktopTitleBackColor = color("DesktopTitleBackColor", "DimGray");
            DesktopTitleCurrentColor = color("DesktopTitleCurrentColor", "White");
            DesktopTitleCurrentBackColor = color("DesktopTitleCurrentBackColor", "Red");
            TaskbarHintColor = color("TaskbarHintColor", "Black");
            TaskbarHintBackColor = color("TaskbarHintBackColor", "Yellow");
            TaskbarHintCurrentColor = color("TaskbarHintCurrentColor", "White");
            TaskbarHintCurrentBackColor = color("TaskbarHintCurrentBackColor", "Red");
            TaskbarTitleColor = color("TaskbarTitleColor", "White");
            TaskbarTitleBackColor = color("TaskbarTitleBackColor", "DimGray");
            TaskbarTitleCurrentColor = color("TaskbarTitleCurrentColor", "White");
            TaskbarTitleCurrentBackColor = color("TaskbarTitleCurrentBackColor", "Red");
            DesktopTitleFormat = text("DesktopTitleFormat", "%1");
            TaskbarTitleFormat = text("TaskbarTitleFormat", "");
            DetermineTime = ini.LoadInt(SECTION, "DetermineTime", 500);
            EnableFileReserve = flag("EnableFileReserve", true);
            EnableTempReserve = flag("EnableTempReserve", true);
            EnableHintBack = flag("EnableHintBack", false);
            ShowDesktopHint = flag("ShowDesktopHint", true);
            ShowTaskbarHint = flag("ShowTaskbarHint", true);
            StoreCommandItem = (StoreCommandItem)Enum.Parse(typeof(StoreCommandItem), text("StoreCommandItem", "History"), true);
            TaskbarAutoSetting = flag("TaskbarAutoSetting", true);
            TaskbarPosition = (TaskbarPosition)Enum.Parse(typeof(TaskbarPosition), text("TaskbarPosition", "Bottom"), true);
            HotKey = text("HotKey", "Control+Alt+S");

            List<string> hint_command = new List<string>();
            foreach (string key in ini.GetKeys(HINT_COMMAND_SECTION))
            {
                ModifiedKey mk = new ModifiedKey();
                mk.Deserialize(key);
                hint_command.Add(HintCommand.GetCommandExpression(mk, ini.LoadString(HINT_COMMAND_SECTION, key)));
            }
            TaskbarHintCommand = hint_command.ToArray();
        }

        /// <summary>
        /// One upper-case hint letter for each letter or digit of the text.
        /// </summary>
        static List<string> CharList(string text)
        {
            List<string> list = new List<string>();
            foreach (char c in text.ToUpper())
            {
                if (char.IsLetterOrDigit(c))
                {
                    list.Add(c.ToString());
                }
            }
            return list;
        }
    }
}
