using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The program reads its files from the current folder, which the tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SwitchWindow.Tests
{
    /// <summary>
    /// A fresh current folder with an empty command/ in it, as the program expects beside it.
    /// The test output folder stays on PATH, so the taskbar helper is found from here too.
    /// </summary>
    public class TestFolder : IDisposable
    {
        static readonly string bin_dir = AppDomain.CurrentDomain.BaseDirectory;
        readonly string old_dir = Environment.CurrentDirectory;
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

        /// <summary>Waits for a file that a started program writes, and reads it.</summary>
        public string ReadWhenWritten(string name)
        {
            string file = System.IO.Path.Combine(Path, name);
            Assert.True(WaitFor(() => File.Exists(file) && new FileInfo(file).Length > 0), name + " was not written");
            Thread.Sleep(100);
            return File.ReadAllText(file).Trim();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = old_dir;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
