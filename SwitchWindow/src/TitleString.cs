using System.Collections.Generic;
using System.IO;

using CommandPlugin;

namespace SwitchWindow
{
    /// <summary>
    /// Builds the title labels: %1 is the window title, %2 the file name of its program.
    /// </summary>
    public class TitleString
    {
        public List<string> GetTitleStringList(string format, List<TaskWindow> window_list)
        {
            List<string> title_list = new List<string>();
            foreach (TaskWindow window in window_list)
            {
                string title = format.Replace("%1", window.windowTitle);
                title = title.Replace("%2", Path.GetFileName(window.exePath));
                title_list.Add(title);
            }
            return title_list;
        }
    }
}
