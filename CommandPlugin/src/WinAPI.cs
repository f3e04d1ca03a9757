/*
 * Wraps user32 calls for window enumeration, activation, sizing, repainting and synthetic key
 * input behind static helpers that take window handles and System.Drawing types. OrderWindowList
 * enumerates top-level windows through a callback that appends to the static hwnd_list, so the
 * returned list is one shared instance, cleared on every call and shared by concurrent callers.
 * Helpers such as MaximizeWindow, ShowNormalWindow and MoveWindow pair a show or move request with
 * an invalidate-and-update repaint of the same window.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CommandPlugin
{
	public class WinAPI
	{
		/// <summary>
		/// Filled by EnumerateTaskbarWindows during OrderWindowList, and the same instance is
		/// handed back to callers.
		/// </summary>
		static List<IntPtr> hwnd_list = new List<IntPtr>();
		static IntPtr target_hwnd = new IntPtr();

		/// <summary>
		/// EnumWindows callback that keeps visible windows with a caption, without the tool-window
		/// extended style and with no parent or owner reported by GetParent. It returns 1 so that
		/// enumeration continues through all windows.
		/// </summary>
		static int EnumerateTaskbarWindows(IntPtr hWnd, int lParam)
		{
			// WS_CAPTION combines the border and dialog-frame style bits, and the test below
			// accepts a window with either bit set.
			const uint WS_CAPTION = 0x00C00000;
			if((IsWindowVisible(hWnd) > 0) && ((GetWindowLong(hWnd, GWL.EXSTYLE) & (uint)WS.WS_EX_TOOLWINDOW) == 0) && ((GetWindowLong(hWnd, GWL.STYLE) & WS_CAPTION) != 0) && (GetParent(hWnd) == IntPtr.Zero)){
				hwnd_list.Add(hWnd);
			}
			return 1;
		}

		/// <summary>
		/// Returns the matching windows in the order EnumWindows reports them.
		/// </summary>
		public static List<IntPtr> OrderWindowList()
		{
			hwnd_list.Clear();
			// EnumWindows is synchronous, so the delegate only has to stay alive for this call and
			// a temporary instance is enough.
			EnumWindows(new EnumerateWindowsCallback(EnumerateTaskbarWindows), 0);

			return hwnd_list;
		}

		[DllImport("user32")] private static extern int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);
		delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

		[DllImport("user32.dll")] private static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint procId);

		[DllImport("user32.dll", EntryPoint = "FindWindow")] public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
		[DllImport("user32.dll", EntryPoint = "GetWindowText")] private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpStr, int nMaxCount);
		[DllImport("User32.Dll", EntryPoint = "GetParent")] private static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")] private static extern uint GetWindowLong(IntPtr hWnd, GWL index);
		[DllImport("user32.dll", EntryPoint = "SetWindowLong")] private static extern uint SetWindowLong(IntPtr hWnd, GWL index, uint unValue);

		[DllImport("user32.dll", EntryPoint = "GetDesktopWindow")] public static extern IntPtr GetDesktopWindow();
		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")] public static extern IntPtr GetForegroundWindow();
		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")] public static extern bool SetForegroundWindow(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "ShowWindowAsync")] public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", EntryPoint = "IsIconic")] public static extern bool IsIconic(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "IsZoomed")] public static extern bool IsZoomed(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "IsWindowVisible")] public static extern int IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "keybd_event")] public static extern uint keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);
		[DllImport("user32.dll", EntryPoint = "GetKeyState")] private static extern short _GetKeyState(int vk);

		[DllImport("user32.dll", EntryPoint = "GetDC")] public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "ReleaseDC")] public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
		[DllImport("user32.dll", EntryPoint = "ValidateRect")] private static extern int ValidateRect(IntPtr hWnd, IntPtr lpRect);
		[DllImport("user32.dll", EntryPoint = "InvalidateRect")] private static extern int InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);
		[DllImport("user32.dll", EntryPoint = "LockWindowUpdate")] public static extern bool LockWindowUpdate(IntPtr hWnd);
		
		[DllImport("user32.dll", EntryPoint = "RedrawWindow")] private static extern bool RedrawWindow(IntPtr hWnd, ref RECT lprcUpdate, IntPtr hrgnUpdate, RDW rdw);
		[DllImport("user32.dll", EntryPoint = "RedrawWindow")] private static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RDW rdw);
		[DllImport("user32.dll", EntryPoint = "UpdateWindow")] private static extern bool UpdateWindow(IntPtr hwnd);

		[DllImport("user32.dll", EntryPoint = "SendMessage")] public static extern uint SendMessage(IntPtr window, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
		[DllImport("user32.dll", EntryPoint = "PostMessage")] public static extern uint PostMessage(IntPtr window, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
		[DllImport("user32.dll", EntryPoint = "WindowFromPoint")] public static extern IntPtr WindowFromPoint(POINT Point);

		[DllImport("user32.dll", EntryPoint = "GetWindowRect")] private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
		[DllImport("user32.dll", EntryPoint = "MoveWindow")] public static extern int MoveWindow(IntPtr hwnd, int x, int y, int nWidth, int nHeight, int bRepaint);

		[DllImport("user32.dll", EntryPoint = "HideCaret")] public static extern int HideCaret(IntPtr hwnd);

		[DllImport("user32.dll", EntryPoint = "GetAncestor")] private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);
		const uint GA_ROOT = 2;
		
		/// <summary>
		/// Ansi marshalling passes lpData as a pointer to a single-byte string, matching the Win32
		/// COPYDATASTRUCT layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		public struct COPYDATASTRUCT
		{
			public IntPtr	dwData;
			public uint		cbData;
			public string	lpData;
		}

		/// <summary>
		/// Win32 rectangle given by its edges, not by size; GetWindowRect below converts it to a
		/// Rectangle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		public struct POINT
		{
			public int x;
			public int y;
		}

		/// <summary>
		/// Indexes for GetWindowLong and SetWindowLong. Only STYLE and EXSTYLE are read in this
		/// class.
		/// </summary>
		private enum GWL
		{
			WINDPROC = -4,
			HINSTANCE = -6,
			HWNDPARENT = -8,
			STYLE = -16,
			EXSTYLE = -20,
			USERDATA = -21,
			ID = -12
		}
		private enum WS : uint
		{
			WS_EX_TOOLWINDOW = 0x80
		}

		public enum VK : byte
		{
			VK_SHIFT   = 0x10,
			VK_CONTROL = 0x11,
			VK_MENU	   = 0x12
		}

		/// <summary>
		/// Flags for RedrawWindow. RedrawDesktop combines INVALIDATE, INTERNALPAINT, ERASE,
		/// ALLCHILDREN and UPDATENOW to repaint at once, children included.
		/// </summary>
		[Flags] enum RDW : int
		{
		  INVALIDATE = 0x0001,
		  INTERNALPAINT = 0x0002,
		  ERASE = 0x0004,
		  VALIDATE = 0x0008,
		  NOINTERNALPAINT = 0x0010,
		  NOERASE = 0x0020,
		  NOCHILDREN = 0x0040,
		  ALLCHILDREN = 0x0080,
		  UPDATENOW = 0x0100,
		  ERASENOW = 0x0200,
		  FRAME = 0x0400,
		  NOFRAME = 0x0800
		}

		private const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
		private const uint KEYEVENTF_KEYUP = 0x0002;

		public const int SW_HIDE = 0;
		public const int SW_SHOWNORMAL = 1;
		public const int SW_SHOWMINIMIZED = 2;
		public const int SW_SHOWMAXIMIZED = 3;
		public const int SW_MAXIMIZE = 3;
		public const int SW_SHOWNOACTIVATE = 4;
		public const int SW_SHOW = 5;
		public const int SW_MINIMIZE = 6;
		public const int SW_SHOWMINNOACTIVE = 7;
		public const int SW_SHOWNA = 8;
		public const int SW_RESTORE = 9;
		public const int SW_SHOWDEFAULT = 10;
		public const int SW_FORCEMINIMIZE = 11;

		/// <summary>
		/// Synthesizes a press of the given virtual-key code. Each call needs a matching KeyUp, or
		/// the key stays reported as held.
		/// </summary>
		public static void KeyDown(byte keycode)
		{
			keybd_event(keycode, 0, 0, new UIntPtr(0));
		}

		public static void KeyUp(byte keycode)
		{
			keybd_event(keycode, 0, KEYEVENTF_KEYUP, new UIntPtr(0));
		}

		/// <summary>
		/// GetKeyState sets the high bit of its short result while a key is down, which makes the
		/// value negative; e.g. 0xFF80 reads as -128 and gives true. The low toggle bit is ignored.
		/// </summary>
		public static bool GetKeyState(int vk)
		{
			if(_GetKeyState(vk) < 0){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Invalidates the whole client area with background erase, then UpdateWindow handles the
		/// paint message at once instead of leaving it queued.
		/// </summary>
		public static void RedrawWindow(IntPtr hwnd)
		{ 
			InvalidateRect(hwnd, IntPtr.Zero, true); 
			UpdateWindow(hwnd);
		} 
		
		public static string GetWindowTitle(IntPtr hwnd)
		{
			// The buffer capacity is passed as the maximum count including the terminator, so
			// titles longer than 1023 characters are cut off.
			StringBuilder title = new StringBuilder(1024);
			GetWindowText(hwnd, title , title.Capacity);
			return title.ToString();
		}


		public static void RedrawDesktop()
		{
			// A zero handle makes RedrawWindow act on the desktop window, and ALLCHILDREN extends
			// the repaint to the windows on it.
			RedrawWindow(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, RDW.INVALIDATE | RDW.INTERNALPAINT | RDW.ERASE | RDW.ALLCHILDREN | RDW.UPDATENOW);
		}

		public static void RedrawDesktop(Rectangle draw_rect)
		{
			// Rectangle's Right and Bottom are exclusive like RECT's right and bottom, so the
			// edges copy over directly.
			RECT rect = new RECT();
			rect.left = draw_rect.Left;
			rect.right = draw_rect.Right;
			rect.top = draw_rect.Top;
			rect.bottom = draw_rect.Bottom;
			RedrawWindow(IntPtr.Zero, ref rect, IntPtr.Zero, RDW.INVALIDATE | RDW.INTERNALPAINT | RDW.ERASE | RDW.ALLCHILDREN | RDW.UPDATENOW);
		}


		/// <summary>
		/// Restores only a minimized window, so a maximized one keeps its state, then asks Windows
		/// to bring it to the front. Windows may refuse the foreground change when the calling
		/// process lacks foreground rights.
		/// </summary>
		public static void WakeupWindow(IntPtr target_hwnd)
		{
			if(IsIconic(target_hwnd)){
				ShowWindowAsync(target_hwnd, SW_RESTORE);
			}
			SetForegroundWindow(target_hwnd);
		}
		
		/// <summary>
		/// ShowWindowAsync only posts the request, so the repaint that follows may run before the
		/// window has finished maximizing.
		/// </summary>
		public static void MaximizeWindow(IntPtr target_hwnd)
		{
			ShowWindowAsync(target_hwnd, SW_MAXIMIZE);
			SetForegroundWindow(target_hwnd);
			RedrawWindow(target_hwnd);
		}

		public static void ShowNormalWindow(IntPtr target_hwnd)
		{
			ShowWindowAsync(target_hwnd, SW_SHOWNORMAL);
			SetForegroundWindow(target_hwnd);
			RedrawWindow(target_hwnd);
		}

		public static void MinimizeWindow(IntPtr target_hwnd)
		{
			ShowWindowAsync(target_hwnd, SW_MINIMIZE);
		}
		
		public static void RestoreWindow(IntPtr target_hwnd)
		{
			ShowWindowAsync(target_hwnd, SW_RESTORE);
			RedrawWindow(target_hwnd);
		}
	
		public static void CloseWindow(IntPtr target_hwnd)
		{
			// WM_CLOSE ignores lParam, so the empty structure only satisfies the PostMessage
			// signature. The target window's own handler decides whether it closes.
			COPYDATASTRUCT data = new COPYDATASTRUCT();
			const int WM_CLOSE = 0x0010;
			PostMessage(target_hwnd, WM_CLOSE, IntPtr.Zero, ref data);
		}

		/// <summary>
		/// Top-left corner of the window in screen coordinates.
		/// </summary>
		public static Point GetWindowPos(IntPtr hwnd)
		{
			Rectangle win_rect = GetWindowRect(hwnd);
			return new Point(win_rect.Left, win_rect.Top);
		}

		/// <summary>
		/// Converts RECT edges to a Rectangle with width right-left and height bottom-top. E.g.
		/// RECT 100,50,900,650 gives Rectangle(100, 50, 800, 600).
		/// </summary>
		public static Rectangle GetWindowRect(IntPtr hwnd)
		{
			RECT win_rect = new RECT();
			GetWindowRect(hwnd, out win_rect);
			return new Rectangle(win_rect.left, win_rect.top, (win_rect.right - win_rect.left), (win_rect.bottom - win_rect.top));
		}

		/// <summary>
		/// Moves and resizes the window with the native repaint flag set, then forces an immediate
		/// repaint through RedrawWindow.
		/// </summary>
		public static void MoveWindow(IntPtr target_hwnd, int x, int y, int width, int height)
		{
			MoveWindow(target_hwnd, x, y, width, height, 1);
			RedrawWindow(target_hwnd);
		}
	}
}
