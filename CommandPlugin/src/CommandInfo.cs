/*
 * Holds the state shared by commands: the taskbar snapshot, window and title lists, the selection,
 * the last foreground window and the main form. GetTaskWindow looks up one window by handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommandPlugin
{
	public class CommandInfo
	{
		public TaskbarStatus taskbar;
		public List<TaskWindow> window_list;
		public List<TaskWindow> zorder_window;
		public List<string> hint_list;
		public List<string> desktop_title_list;
		public List<string> taskbar_title_list;
		public List<int> selected_indices;
		public int current_index;
		public int window_num;
		public IntPtr last_fore_window;
		public Form main_form;
		
		public TaskWindow GetTaskWindow(IntPtr hwnd)
		{
			foreach(TaskWindow window in window_list){
				if(window.hwnd == hwnd){
					return window;
				}
			}
			// An unmatched handle returns the first entry rather than null, and an empty list
			// throws ArgumentOutOfRangeException.
			return window_list[0];
		}
	}
}
