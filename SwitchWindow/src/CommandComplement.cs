/*
 * Supplies completion candidates and help text from the macro list and the command list.
 * OnReloadConfig must run before either GetComplement overload, because the cached candidate lists
 * stay null until it does. In both overloads, macro candidates come before command candidates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CommandPlugin;

namespace SwitchWindow
{
    public class CommandComplement
    {
        private MacroList macro_list;
        private CommandList command_list;

        private List<string> macro_str_list;
        private List<string> command_str_list;

        public CommandComplement(MacroList macro, CommandList command)
        {
            this.macro_list = macro;
            this.command_list = command;
        }
        public void OnReloadConfig()
        {
            this.macro_str_list = this.macro_list.GetCandidate();
            this.command_str_list = this.command_list.GetCandidate();
        }
        public string GetHelp(string input)
        {
            // Only the first token is looked up. A non-empty macro help wins; otherwise the
            // command help is used, with each literal backslash-n turned into a real line break.
            List<string> cmd_list = CommandInvoke.GetQuotedStringList(input);
            string help = this.macro_list.GetHelp(cmd_list[0]);
            if (help == "")
            {
                help = this.command_list.GetHelp(cmd_list[0]).Replace("\\n", Environment.NewLine);
            }
            return help;
        }

        public List<string> GetComplement()
        {
            List<string> all_list = new List<string>();
            all_list.AddRange(this.macro_str_list);
            all_list.AddRange(this.command_str_list);
            return all_list;
        }

        public List<string> GetComplement(string input)
        {
            List<string> complement = new List<string>();
            foreach (string item in this.macro_str_list)
            {
                // This is a case-insensitive substring match, not a prefix match, so an empty
                // input matches every candidate.
                if (item.ToLower().IndexOf(input.ToLower()) != -1)
                {
                    complement.Add(item);
                }
            }
            foreach (string item in this.command_str_list)
            {
                if (item.ToLower().IndexOf(input.ToLower()) != -1)
                {
                    complement.Add(item);
                }
            }
            return complement;
        }
    }
}
