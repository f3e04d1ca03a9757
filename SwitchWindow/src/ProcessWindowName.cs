using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SwitchWindow
{
    public class ProcessWindowName
    {
        [DllImport("user32.dll")] private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint procId);

        /// <summary>
        /// The program path of the window's process, or "" when it cannot be read.
        /// </summary>
        public static string GetProcessName(IntPtr hwnd)
        {
            uint process_id;
            GetWindowThreadProcessId(hwnd, out process_id);
            try
            {
                return Process.GetProcessById((int)process_id).MainModule.FileName;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
