/*
 * Builds a snapshot of the taskbar buttons by running a helper executable chosen for the processor
 * architecture and parsing its text output. The constructor picks the helper's name.
 * EnumTaskbarWindows fills the window list and also sets the taskbar and tray handles, which stay
 * zero until it has parsed them. The position and rectangle queries then read live geometry
 * through WinAPI using those handles.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;


namespace CommandPlugin
{
	public class TaskWindow
	{
		public string windowTitle;		
		public string exePath;
		public IntPtr hwnd;
		public Rectangle buttonRect;
		public Rectangle winRect;
	}

	public class TaskbarStatus
	{
		const string EnumTaskbarFileName32 = "enum_taskbar32.exe";
		const string EnumTaskbarFileName64 = "enum_taskbar64.exe";
		/// <summary>
		/// Stays empty when CheckSize returns "64I" or "unknown".
		/// </summary>
		string EnumTaskbarFileName = "";

		private List<TaskWindow> window_list = new List<TaskWindow>();
		private IntPtr taskbar_hwnd = IntPtr.Zero;
		private IntPtr shelltray_hwnd = IntPtr.Zero;

		public TaskbarStatus()
		{
			string os_bit = CheckOSBitSize.CheckSize();
			if(os_bit == "32"){
				EnumTaskbarFileName = EnumTaskbarFileName32;
			}
			else if(os_bit == "64E"){
				EnumTaskbarFileName = EnumTaskbarFileName64;
			}
		}

		public IntPtr TaskbarHwnd
		{
			get {
				return taskbar_hwnd;
			}
		}

		public IntPtr ShellTrayHwnd
		{
			get {
				return shelltray_hwnd;
			}
		}

		public bool IsLeft()
		{
			return GetTaskbarPosition() == TaskbarPosition.Left;
		}

		public bool IsRight()
		{
			return GetTaskbarPosition() == TaskbarPosition.Right;
		}

		public bool IsTop()
		{
			return GetTaskbarPosition() == TaskbarPosition.Top;
		}

		public bool IsBottom()
		{
			return GetTaskbarPosition() == TaskbarPosition.Bottom;
		}

		/// <summary>
		/// Infers the edge from the tray window's rectangle. A positive left means Right; otherwise
		/// a positive top means Bottom; a tray at the origin is Top when wider than tall, else
		/// Left. E.g. a tray at (0,1040) sized 1920x40 gives Bottom.
		/// </summary>
		public TaskbarPosition GetTaskbarPosition()
		{
			Rectangle tray_rect = GetShellTrayRect();
			if(tray_rect.Left > 0){
				return TaskbarPosition.Right;
			}
			else if(tray_rect.Top > 0){
				return TaskbarPosition.Bottom;
			}
			else if(tray_rect.Width > tray_rect.Height){
				return TaskbarPosition.Top;
			}
			return TaskbarPosition.Left;
		}

		public List<TaskWindow> GetTaskbarWindowList()
		{
			return window_list;
		}
		
		public Rectangle GetTaskbarRect()
		{
			return WinAPI.GetWindowRect(taskbar_hwnd);
		}

		public Point GetTaskbarPoint()
		{
			return WinAPI.GetWindowPos(taskbar_hwnd);
		}

		public Rectangle GetShellTrayRect()
		{
			return WinAPI.GetWindowRect(shelltray_hwnd);
		}

		public Point GetShellTrayPos()
		{
			return WinAPI.GetWindowPos(shelltray_hwnd);
		}

		public List<TaskWindow> EnumTaskbarWindows()
		{
			// Clears the list owned by this object, so a list returned by an earlier call is the
			// same instance and changes too.
			window_list.Clear();

			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = EnumTaskbarFileName;
			info.RedirectStandardInput = false;
			info.RedirectStandardOutput = true;
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			info.Arguments = "nofileoutput";

			Process p = Process.Start(info);

			// Reads all of the output before WaitForExit so the child cannot block on a full
			// output pipe.
			string stream_line = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			p.Dispose();

			// Output starting with ERROR yields an empty list and leaves the earlier taskbar and
			// tray handles as they were.
			if(stream_line.StartsWith("ERROR")){
				return window_list;
			}

			// Output is line based: "TaskbarHWND = n", "ShellTrayHWND = n", and for each button an
			// AppTitle line followed by a "HWND = n" line and a "RECT = l,t,r,b" line.
			string[] data_array = stream_line.Split('\n');
			for(int i = 0; i < data_array.Length; i++){
				if(data_array[i].StartsWith("TaskbarHWND")){
					// The handle text is parsed as a 32-bit signed int before it is cast to
					// IntPtr.
					taskbar_hwnd = (IntPtr)int.Parse(data_array[i].Replace("TaskbarHWND = ", ""));
				}
				else if(data_array[i].StartsWith("ShellTrayHWND")){
					shelltray_hwnd = (IntPtr)int.Parse(data_array[i].Replace("ShellTrayHWND = ", ""));
				}
				else if(data_array[i].StartsWith("AppTitle")){
					TaskWindow taskwnd_info = new TaskWindow();

					// Reads the two lines after AppTitle. The title text is not kept, and a zero
					// handle skips the entry.
					taskwnd_info.hwnd = (IntPtr)int.Parse(data_array[i + 1].Replace("HWND = ", ""));
					if(taskwnd_info.hwnd != IntPtr.Zero){
						taskwnd_info.windowTitle = "";
						taskwnd_info.exePath = "";

						string[] rect_string = data_array[i + 2].Replace("RECT = ", "").Split(',');
						taskwnd_info.buttonRect.X = int.Parse(rect_string[0]);
						taskwnd_info.buttonRect.Y = int.Parse(rect_string[1]);
						// Treats right and bottom as inclusive. E.g. "RECT = 0,1040,159,1079"
						// gives X 0, Y 1040, width 160 and height 40.
						taskwnd_info.buttonRect.Width = int.Parse(rect_string[2]) - taskwnd_info.buttonRect.X + 1;
						taskwnd_info.buttonRect.Height = int.Parse(rect_string[3]) - taskwnd_info.buttonRect.Y + 1;
						// winRect is the window's current screen rectangle, not its button's.
						taskwnd_info.winRect = WinAPI.GetWindowRect(taskwnd_info.hwnd);
						
						window_list.Add(taskwnd_info);
					}
				}
			}
			return window_list;
		}		
	}
}
