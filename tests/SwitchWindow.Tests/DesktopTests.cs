using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommandPlugin;
using Xunit;

namespace SwitchWindow.Tests
{
    /// <summary>
    /// The taskbar reader, the window lists and the window operations on real X windows.
    /// </summary>
    public class DesktopTests : IDisposable
    {
        TestFolder folder = new TestFolder();
        IntPtr alpha, beta;

        public DesktopTests()
        {
            alpha = folder.OpenWindow("test alpha");
            beta = folder.OpenWindow("test beta");
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void TaskbarListsEveryWindowAsAButtonAlongTheTop()
        {
            TaskbarStatus taskbar = new TaskbarStatus();
            TaskWindow button = taskbar.EnumTaskbarWindows().Single(window => window.hwnd == alpha);

            Assert.Contains(taskbar.GetTaskbarWindowList(), window => window.hwnd == beta);
            Assert.Equal(new Size(160, 24), button.buttonRect.Size);
            Assert.Equal(0, button.buttonRect.Top);
            Assert.Equal(TaskbarPosition.Top, taskbar.GetTaskbarPosition());
        }

        [Fact]
        public void InfoBuilderListsTheWindowsAndLeavesOutItsOwn()
        {
            Form own = new Form();
            own.Text = Properties.Resources.HintWndName;
            own.Show();
            Assert.True(TestFolder.WaitFor(() => TestFolder.FindWindow(own.Text) != IntPtr.Zero));

            InfoBuilder.SetHintInfo();
            InfoBuilder.SetCommandInfo(own);
            CommandInfo info = InfoBuilder.CommandInfo;
            own.Dispose();

            Assert.Contains("test alpha", info.window_list.Select(window => window.windowTitle));
            Assert.Equal(info.window_list.Count, info.hint_list.Distinct().Count());
            Assert.Equal(new[] { "test beta", "test alpha" }, info.zorder_window.Select(window => window.windowTitle).Where(title => title == "test alpha" || title == "test beta"));
            Assert.DoesNotContain(own.Text, info.zorder_window.Select(window => window.windowTitle));
        }

        [Fact]
        public void WindowOperationsReachTheWindow()
        {
            WinAPI.MaximizeWindow(alpha);
            Assert.True(TestFolder.WaitFor(() => WinAPI.IsZoomed(alpha)), "maximize");
            WinAPI.ShowNormalWindow(alpha);
            Assert.True(TestFolder.WaitFor(() => !WinAPI.IsZoomed(alpha)), "show normal");

            WinAPI.MoveWindow(alpha, 100, 120, 400, 300);
            // An xterm keeps to whole character cells, so its width may come out a little short.
            Assert.True(TestFolder.WaitFor(() => WinAPI.GetWindowRect(alpha).Location == new Point(100, 120)
                                                 && WinAPI.GetWindowRect(alpha).Width > 380 && WinAPI.GetWindowRect(alpha).Width <= 400), "move " + WinAPI.GetWindowRect(alpha));

            WinAPI.MinimizeWindow(beta);
            Assert.True(TestFolder.WaitFor(() => WinAPI.IsIconic(beta)), "minimize");
            WinAPI.WakeupWindow(beta);
            Assert.True(TestFolder.WaitFor(() => WinAPI.GetForegroundWindow() == beta), "wake up");

            WinAPI.CloseWindow(beta);
            Assert.True(TestFolder.WaitFor(() => TestFolder.FindWindow("test beta") == IntPtr.Zero), "close");
        }
    }
}
