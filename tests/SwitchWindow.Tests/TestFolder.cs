using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading;
using Xunit;

// The program reads its files from the current folder, which the tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SwitchWindow.Tests
{
    /// <summary>
    /// A fresh current folder with an empty command/ in it and the default settings, as the program expects beside it.
    /// The test output folder stays on PATH, so the taskbar helper is found from here too.
    /// </summary>
    public class TestFolder : IDisposable
    {
        static readonly string bin_dir = AppDomain.CurrentDomain.BaseDirectory;
        readonly string old_dir = Environment.CurrentDirectory;
        readonly List<Process> windows = new List<Process>();
        public readonly string Path;

        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sw_test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "command"));
            Environment.CurrentDirectory = Path;
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(bin_dir))
            {
                Environment.SetEnvironmentVariable("PATH", bin_dir + ":" + path);
            }
            // Settings left by an earlier test go back to the defaults.
            Config.Load();
        }

        public void Write(string name, string text)
        {
            File.WriteAllText(System.IO.Path.Combine(Path, name), text);
        }

        /// <summary>Waits up to five seconds for the condition, handling window messages meanwhile.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 5000) return false;
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>Handles window messages for the given time.</summary>
        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Waits for a file that a started program writes, and reads it.</summary>
        public string ReadWhenWritten(string name)
        {
            string file = System.IO.Path.Combine(Path, name);
            Assert.True(WaitFor(() => File.Exists(file) && new FileInfo(file).Length > 0), name + " was not written");
            Thread.Sleep(100);
            return File.ReadAllText(file).Trim();
        }

        /// <summary>Opens an xterm with the title and waits until the window manager lists it and it is in front.</summary>
        public IntPtr OpenWindow(string title)
        {
            windows.Add(Process.Start("xterm", "-T \"" + title + "\" -geometry 40x10"));
            Assert.True(WaitFor(() => FindWindow(title) != IntPtr.Zero), title + " did not open");
            // The window manager's focus on the new window is settled before a test goes on.
            IntPtr hwnd = FindWindow(title);
            CommandPlugin.WinAPI.WakeupWindow(hwnd);
            Assert.True(WaitFor(() => CommandPlugin.WinAPI.GetForegroundWindow() == hwnd), title + " did not come to the front");
            return hwnd;
        }

        public static IntPtr FindWindow(string title)
        {
            return CommandPlugin.WinAPI.OrderWindowList().FirstOrDefault(hwnd => CommandPlugin.WinAPI.GetWindowTitle(hwnd) == title);
        }

        public static string ForegroundTitle()
        {
            return CommandPlugin.WinAPI.GetWindowTitle(CommandPlugin.WinAPI.GetForegroundWindow());
        }

        public void Dispose()
        {
            foreach (Process window in windows)
            {
                if (!window.HasExited) window.Kill();
            }
            Environment.CurrentDirectory = old_dir;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
