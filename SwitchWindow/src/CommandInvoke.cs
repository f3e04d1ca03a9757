/*
 * Parses a typed line, decides whether it names an existing file or directory or a registered
 * command, and runs it, keeping each run command for undo. Macros are expanded before the line is
 * split into tokens. TestCommand stores the first token and the token list in last_cmd_str and
 * last_arg_list, and Invoke calls TestCommand first and then works from those fields.
 * OnReloadConfig reloads macros and commands, appends the system commands, clears the undo history
 * and refreshes completion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using CommandPlugin;

namespace SwitchWindow
{
    public class CommandInvoke
    {
        //: プロパティ
        private CommandComplement complement;
        public CommandComplement Complement
        {
            get { return complement; }
        }
        private MacroList macro_list = new MacroList();
        private CommandList command_list = new CommandList();
        private List<Command> done_cmd_list = new List<Command>();

        public CommandInvoke()
        {
            complement = new CommandComplement(macro_list, command_list);
            PythonInvoke.LoadEngine();
        }
        internal void OnReloadConfig()
        {
            // Clearing first means commands run under the previous configuration can no longer be
            // undone.
            this.done_cmd_list.Clear();
            this.macro_list.LoadMacro();
            this.command_list.LoadCommand();
            // System commands are added after the commands loaded from configuration.
            this.command_list.AddRange(SystemCommandBuilder.GetSystemCommandList(Program.MainForm, this));
            this.complement.OnReloadConfig();
        }

        //: コマンド実行メソッド
        public void UndoCommand()
        {
            // Walks from newest to oldest and stops at the first command whose undo returns true.
            // That command and every newer one are removed; if none return true, the list stays as
            // it is. For example, with [A,B,C], where C refuses and B accepts, the list becomes
            // [A].
            for (int i = this.done_cmd_list.Count - 1; i >= 0; i--)
            {
                bool is_done = this.done_cmd_list[i].command.undo();
                if (is_done)
                {
                    this.done_cmd_list.RemoveRange(i, this.done_cmd_list.Count - i);
                    break;
                }
            }
        }
        private string last_cmd_str;
        private List<string> last_arg_list;

        private void OpenFileWithShell(CommandInfo info, List<string> arg_list)
        {
            string shell_argument = "";
            // For a file, its full path becomes the program to start, and the remaining arguments
            // are joined into element 0. For example, ["C:\a.txt","x","y"] becomes ["x y","y"],
            // and only "x y" is passed on. With no extra arguments the list is empty.
            if (System.IO.File.Exists(arg_list[0]))
            {
                //: read file path
                // Mono drops a leading drive letter when it starts a program, so the file is
                // handed on by its full path.
                shell_argument = System.IO.Path.GetFullPath(arg_list[0]);
                arg_list.RemoveAt(0);
                for (int i = 1; i < arg_list.Count; i++)
                {
                    arg_list[0] += " " + arg_list[i];
                }
            }
            else if(System.IO.Directory.Exists(arg_list[0]))
            {
                // For a directory, the configured filer is started, and the directory path, still
                // at element 0, becomes its argument.
                shell_argument = Config.DefaultFiler;
            }
            Console.WriteLine("OpenFileWithShell: {0}", shell_argument);
            ShortCutCommand cmd = new ShortCutCommand(shell_argument);
            cmd.run(info, arg_list);
        }

        public void Invoke(string input_cmd, CommandInfo info)
        {
            TestCommandResult t_res = TestCommand(input_cmd);
            Console.WriteLine("Command.Invoke:{0} => {1}", input_cmd, last_cmd_str);
            // Every result other than SuccessFileOpen, failures included, is passed to GetCommand;
            // a command runs and is recorded only when a non-null one comes back.
            if (t_res == TestCommandResult.SuccessFileOpen)
            {
                this.OpenFileWithShell(info, this.last_arg_list);
            }
            else
            {
                Command executable_cmd = this.command_list.GetCommand(this.last_cmd_str, info, this.last_arg_list);
                if (executable_cmd != null)
                {
                    // Removes the command name so only the user's arguments remain; RunCommand
                    // then puts the filled-in template in its place.
                    this.last_arg_list.RemoveAt(0);
                    executable_cmd.RunCommand(info, this.last_arg_list);
                    this.done_cmd_list.Add(executable_cmd);
                }
            }
        }

        private List<string> SplitCommandString(string command_str)
        {
            command_str = command_str.Trim();
            return GetQuotedStringList(command_str);
        }
        /// <summary>
        /// Matches the shortest double-quoted run with at least one character inside the quotes.
        /// </summary>
        private static Regex check_space_str = new Regex(@"\""(?<1>.+?)\""");
        /// <summary>
        /// A token counts as a path only if it starts with a drive letter, a colon and a slash or
        /// backslash, such as C:\tools.
        /// </summary>
        private static Regex check_file_path = new Regex(@"^[a-zA-Z]:[/\\].*");

        public TestCommandResult TestCommand(string command_str)
        {
            // Expanding before splitting lets one macro turn into a command name plus arguments.
            command_str = this.macro_list.Replace(command_str);
            List<string> arg_list = SplitCommandString(command_str);
            string input_str = arg_list[0];
            TestCommandResult t_res;

            if (check_file_path.IsMatch(input_str))
            {
                //: supposing file path
                if (System.IO.File.Exists(input_str) ||
                    System.IO.Directory.Exists(input_str))
                {
                    t_res = TestCommandResult.SuccessFileOpen;
                }
                else
                {
                    t_res = TestCommandResult.FailedFileNotExist;
                }
            }
            else
            {
                t_res = this.command_list.TestCommand(input_str, arg_list);
            }
            // These fields are set even when the test fails, and Invoke reads them right after.
            this.last_cmd_str = input_str;
            this.last_arg_list = arg_list;

            return t_res;
        }

        /// <summary>
        /// Each quoted run is swapped for a ###n### marker so that splitting on single spaces keeps
        /// it as one token; whole tokens equal to a marker are then swapped back without their
        /// quotes. For example, open "My Docs" x gives ["open","My Docs","x"]. Two spaces in a row
        /// give an empty token, and an empty input gives [""], so element 0 always exists.
        /// </summary>
        public static List<string> GetQuotedStringList(string input_arg)
        {
            Dictionary<string, string> quoted_dic = new Dictionary<string, string>();
            for (Match m = check_space_str.Match(input_arg); m.Success; m = m.NextMatch())
            {
                string quoted_str = m.Groups[1].Value;
                string replaced_str = m.Groups[0].Value;
                string temp_str = string.Format("###{0}###", quoted_dic.Count);
                quoted_dic[temp_str] = quoted_str;
                input_arg = input_arg.Replace(replaced_str, temp_str);
            }

            string[] arg_array = input_arg.Split(' ');
            List<string> arg_list = new List<string>();
            foreach (string input in arg_array)
            {
                if (quoted_dic.ContainsKey(input))
                {
                    arg_list.Add(quoted_dic[input]);
                }
                else
                {
                    arg_list.Add(input);
                }
                Console.WriteLine("{0}", arg_list[arg_list.Count - 1]);
            }
            return arg_list;
        }
    }
}
