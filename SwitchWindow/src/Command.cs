/*
 * Wraps a plugin command together with its name, required argument count, source path, argument
 * template and help text. RunCommand first fills the template's %N placeholders from the caller's
 * arguments. It then puts the filled-in string at the front of that same list and hands the list
 * to the plugin. Any exception from the plugin is shown as a warning dialog instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;

using CommandPlugin;
using System.Windows.Forms;

namespace SwitchWindow
{
    public class Command
    {
        public ICommand command;
        public string command_name;
        public int must_arg;
        public string argument;
        public string original_path;
        public string help;
        public static readonly List<string> NULL_ARG = new List<string>();

        public Command(ICommand _cmd, string _name, int _must_arg, string _original_path, string arg,string _help)
        {
            this.command = _cmd;
            this.command_name = _name;
            this.must_arg = _must_arg;
            this.original_path = _original_path;
            this.argument = arg;
            this.help = _help;
        }

        /// <summary>
        /// Fills %1..%n from the arguments in the same positions, and %0 with all the arguments,
        /// each preceded by a space. For example, template "-x %1 %0" with ["a","b"] becomes "-x a
        /// a b", because %0 expands to " a b".
        /// </summary>
        private string ReplaceBaseArgument(List<string> input_arg_list)
        {
            string input_arg_str = "";
            string argument = this.argument;
            for (int arg_no = input_arg_list.Count - 1; arg_no >= 0; arg_no--)
            {
                // Replacement runs in descending order, so %10 is filled before %1 could hit its
                // start.
                argument = argument.Replace(string.Format("%{0}", arg_no + 1), input_arg_list[arg_no]);
                input_arg_str = " " + input_arg_list[arg_no] + input_arg_str;
            }
            argument = argument.Replace("%0", input_arg_str);

            return argument;
        }
        public void RunCommand(CommandInfo info)
        {
            RunCommand(info, new List<string>());
        }
        public void RunCommand(CommandInfo info, List<string> input_arg_list)
        {
            string replaced_arg = ReplaceBaseArgument(input_arg_list);
            // This changes the caller's list: afterwards index 0 holds the filled-in template and
            // the user's arguments follow it.
            input_arg_list.Insert(0, replaced_arg);
            try
            {
                command.run(info, input_arg_list);
            }
            catch (Exception e)
            {
                // The failure is not rethrown, so the caller carries on as if the run had
                // finished.
                MessageBox.Show("コマンド実行中にエラーが発生しました。\r\n【エラー内容】\r\n" + e.Message, "WARNING");
            }
        }

        public override string ToString()
        {
            // The doubled braces print as literal braces around the fields.
            return string.Format("{{cmd_name:{0}, must_arg:{1}, path:{2}}}", this.command_name, this.must_arg, this.original_path);
        }
    }
    public enum TestCommandResult
    {
        SuccessCommandOpen,
        SuccessFileOpen,
        FailedFileNotExist,
        FailedCommandNotExist,
        FailedArgumentError,
    }
}
