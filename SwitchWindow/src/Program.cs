using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SwitchWindow
{
    static class Program
    {
        /// <summary>
        /// 隠れたメインフォーム
        /// </summary>
        public static Form1 MainForm;

        /// <summary>
        /// The titles of this program's own windows, which the z-order list leaves out.
        /// </summary>
        public static List<string> window_name_list = new List<string>
        {
            Properties.Resources.AppName,
            Properties.Resources.HintWndName,
            Properties.Resources.LabelsBackWndName,
            Properties.Resources.LabelsWndName,
            Properties.Resources.OptionWndName,
        };

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm = new Form1();
            Application.Run();
        }
    }
}
