using System;
using System.Collections.Generic;

using CommandPlugin;

namespace SwitchWindow
{
    /// <summary>
    /// 組み込みコマンド (undo, reload, exit) を作る
    /// </summary>
    public class SystemCommandBuilder
    {
        class SystemCommand : ICommand
        {
            Action action;

            public SystemCommand(Action _action)
            {
                this.action = _action;
            }

            public string run(CommandInfo info, List<string> arg_list)
            {
                action();
                return "";
            }

            public bool undo()
            {
                return false;
            }
        }

        public static List<Command> GetSystemCommandList(Form1 main_form, CommandInvoke invoke)
        {
            List<Command> list = new List<Command>();
            list.Add(new Command(new SystemCommand(() => invoke.UndoCommand()), "undo", 0, "", "", "直前のコマンドを取り消します"));
            list.Add(new Command(new SystemCommand(() => main_form.ReloadConfig()), "reload", 0, "", "", "設定ファイルを読み込み直します"));
            list.Add(new Command(new SystemCommand(() => main_form.Exit()), "exit", 0, "", "", "Switch Windowを終了します"));
            return list;
        }
    }
}
