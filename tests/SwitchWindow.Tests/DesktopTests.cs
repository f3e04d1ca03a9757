using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommandPlugin;
using Xunit;

namespace SwitchWindow.Tests
{
    /// <summary>
    /// The taskbar reader, the window lists, the hint labels and the window operations on real X windows.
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
        public void TaskbarLabelsGoIntoTheScreenAndEachWindowKeepsItsOwn()
        {
            folder.Write("config.ini", "[config]\nShowDesktopHint=false\nTaskbarTitleFormat=%1\nTaskbarPosition=Top\n");
            Config.Load();
            TaskbarStatus taskbar = new TaskbarStatus();
            // More windows than the form's 64 labels hold, the later ones grouped on the first one's button.
            List<TaskWindow> buttons = taskbar.EnumTaskbarWindows();
            while (buttons.Count < 33) buttons.Add(buttons[0]);
            List<string> hints = buttons.Select((button, i) => "H" + i).ToList();
            List<string> titles = buttons.Select((button, i) => "T" + i).ToList();
            HintLabelsForm form = new HintLabelsForm();
            form.OnReloadConfig();
            Func<string, Control> label = text => form.Controls.Cast<Control>().Single(control => control.Text == text);

            form.SetHintList(taskbar, hints, titles, titles);
            Assert.Equal(66, form.Controls.Count);
            Assert.True(label("H32").Top > label("H0").Top, "a grouped hint goes up off a top taskbar");

            Config.TaskbarPosition = TaskbarPosition.Left;
            form.SetHintList(taskbar, hints, titles, titles);
            Assert.True(label("T1").Left > label("H1").Left, "a title goes left off a left taskbar");
            form.Dispose();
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
