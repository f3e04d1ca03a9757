/*
 * Starts a program or document through the shell and passes only the first list element as its
 * whole argument string. Undo always returns false, so the undo walk passes over these commands.
 */
using System.Collections.Generic;
using System.Diagnostics;

using CommandPlugin;

namespace SwitchWindow
{
    class ShortCutCommand : ICommand
    {
        public string path;
        public ShortCutCommand(string _exe_path)
        {
            this.path = _exe_path;
        }


        public string run(CommandInfo info, List<string> arg_value_list)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = path;
            psi.RedirectStandardInput = false;
            psi.RedirectStandardOutput = false;
            psi.UseShellExecute = true;
            psi.CreateNoWindow = false;
            // Any elements after the first are ignored, so callers must join all arguments into
            // element 0 first; an empty list starts the program with no arguments.
            if (arg_value_list.Count > 0)
            {
                psi.Arguments = arg_value_list[0];
            }
            Process.Start(psi);
            return "";
        }

        public bool undo()
        {
            return false;
        }
    }
}
