/*
 * Holds the shared static CommandInfo and TaskbarStatus that the hint forms read. SetCommandInfo
 * builds the z-ordered window list and skips windows whose titles appear in
 * Program.window_name_list. SetHintInfo enumerates the taskbar windows, fills in titles, process
 * names, hint strings and title lists, and selects every window. Each call overwrites the shared
 * state, so a later caller sees whichever call ran last.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CommandPlugin;
using SwitchWindow;

namespace SwitchWindow
{
    public class InfoBuilder
    {
        static CommandPlugin.CommandInfo command_info = new CommandPlugin.CommandInfo();
        static CommandPlugin.TaskbarStatus taskbar = new CommandPlugin.TaskbarStatus();
        static HintString hint_string = new HintString();
        static TitleString title_string = new TitleString();

        /// <summary>
        /// CommandInfoクラスのゲッター
        /// </summary>
        static public CommandPlugin.CommandInfo CommandInfo
        {
            get { return command_info; }
        }

        /// <summary>
        /// TaskbarStatusクラスのゲッター
        /// </summary>
        static public CommandPlugin.TaskbarStatus Taskbar
        {
            get 
            {
                // The first access enumerates the taskbar windows when no taskbar handle is known
                // yet. SetHintInfo uses the field directly and enumerates on every call.
                if (taskbar.TaskbarHwnd == IntPtr.Zero)
                {
                    taskbar.EnumTaskbarWindows();
                }
                return taskbar; 
            }
        }

        /// <summary>
        /// 設定ファイルがリロードされた時に
        /// </summary>
        public static void OnReloadConfig()
        {
            hint_string.LoadReserve();
        }


        /// <summary>
        /// コマンド実行時に必要な情報を準備
        /// </summary>
        /// <param name="main_form"></param>
        public static void SetCommandInfo( System.Windows.Forms.Form main_form )
        {
            command_info.main_form = main_form;
            // A new list replaces the old one on every call rather than adding to it.
            command_info.zorder_window = new List<CommandPlugin.TaskWindow>();
            List<IntPtr> handle_list = CommandPlugin.WinAPI.OrderWindowList();
            foreach (IntPtr handle in handle_list)
            {
                CommandPlugin.TaskWindow winInfo = new CommandPlugin.TaskWindow();
                winInfo.hwnd = handle;
                winInfo.winRect = CommandPlugin.WinAPI.GetWindowRect(handle);
                winInfo.windowTitle = CommandPlugin.WinAPI.GetWindowTitle(handle);
                winInfo.exePath = ProcessWindowName.GetProcessName(handle);
                if (!Program.window_name_list.Contains(winInfo.windowTitle))
                {
                    // ハイジャック対象であればウィンドウ一覧から除外する
                    command_info.zorder_window.Add(winInfo);
                }
            }
        }

        /// <summary>
        /// ヒント作成用情報の取得
        /// </summary>
        public static void SetHintInfo()
        {
            // The foreground window is recorded before the hints are shown, so HideHintView can
            // bring it back.
            command_info.last_fore_window = CommandPlugin.WinAPI.GetForegroundWindow();

            command_info.window_list = taskbar.EnumTaskbarWindows();
            foreach (CommandPlugin.TaskWindow window in command_info.window_list)
            {
                window.windowTitle = CommandPlugin.WinAPI.GetWindowTitle(window.hwnd);
                window.exePath = ProcessWindowName.GetProcessName(window.hwnd);
            }

            command_info.taskbar = taskbar;
            // Hints are produced from the same window list, so hint_list[i] and both title lists
            // line up with window_list[i].
            command_info.hint_list = hint_string.GetHintStringList(command_info.window_list);
            command_info.desktop_title_list = title_string.GetTitleStringList(Config.DesktopTitleFormat, command_info.window_list);
            command_info.taskbar_title_list = title_string.GetTitleStringList(Config.TaskbarTitleFormat, command_info.window_list);
            command_info.window_num = command_info.window_list.Count;
            // Every call starts a fresh selection, with the first window current and all windows
            // selected.
            command_info.current_index = 0;

            command_info.selected_indices = new List<int>();
            for (int i = 0; i < command_info.window_num; i++)
            {
                command_info.selected_indices.Add(i);
            }
        }

    }
}
