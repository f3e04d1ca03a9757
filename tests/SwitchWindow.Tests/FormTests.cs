/*
 * Tests drive the program's Form1 against real xterm windows opened in a fresh TestFolder. They
 * feed synthetic key presses through WinAPI.KeyDown/KeyUp, then poll the foreground window, the
 * open forms and the files that started commands write. The constructor opens three titled windows
 * and writes command.ini. Each test then calls Start with its own config.ini section, which
 * creates the form and waits until the hint view holds focus. Dispose exits any still-open form
 * before the folder is removed and the current directory restored.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CommandPlugin;
using Xunit;

namespace SwitchWindow.Tests
{
    /// <summary>
    /// The program as Form1 starts and joins it, driven by keys through the X keyboard.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Virtual key codes for keys that have no character; Press sends letters, digits and
        /// spaces as their own uppercase character codes. The tests treat VK_OEM_1 alone as
        /// semicolon and with Shift as colon.
        /// </summary>
        const byte VK_RETURN = 0x0D, VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12, VK_ESCAPE = 0x1B, VK_RIGHT = 0x27, VK_OEM_1 = 0xBA;
        TestFolder folder = new TestFolder();
        IntPtr alpha, beta;
        Form1 form;

        public FormTests()
        {
            // Only alpha and beta are kept for hint lookups; gamma adds a third window to label.
            // OpenWindow brings each one to the front, so gamma is foreground when a test starts.
            alpha = folder.OpenWindow("test alpha");
            beta = folder.OpenWindow("test beta");
            folder.OpenWindow("test gamma");
            // rec (must_arg=1) needs an argument and writes it to out.txt through %1; hi
            // (must_arg=0) takes none and writes "hi".
            folder.Write("command.ini",
                "[record]\ncommand=rec\npath=/bin/sh\nargument=-c \"echo %1 > out.txt\"\nmust_arg=1\n" +
                "[hello]\ncommand=hi\npath=/bin/sh\nargument=-c \"echo hi > out.txt\"\nmust_arg=0\n");
        }

        public void Dispose()
        {
            // The count check keeps form.Exit from running when the program already ended on its
            // own, as in the first test.
            if (Application.OpenForms.Count > 0)
            {
                form.Exit();
                // The forms are closed before the folder is deleted and the current directory
                // switched back.
                TestFolder.WaitFor(() => Application.OpenForms.Count == 0);
            }
            folder.Dispose();
        }

        void Start(string config)
        {
            // config.ini is written before Form1 is created so this run reads the test's settings.
            folder.Write("config.ini", "[config]\n" + config);
            form = new Form1();
            // Single throws unless exactly one open form has the hint window title, so a missing
            // hint view fails the test here.
            Form hint_view = Application.OpenForms.Cast<Form>().Single(open => open.Text == Properties.Resources.HintWndName);
            // Mono takes the keyboard focus a moment after the window manager activates the form.
            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() == hint_view.Text && hint_view.ContainsFocus), "the hint view is not in front: " + TestFolder.ForegroundTitle() + " " + hint_view.ContainsFocus + " " + hint_view.Visible);
        }

        static string HintOf(IntPtr hwnd)
        {
            CommandInfo info = InfoBuilder.CommandInfo;
            // This relies on hint_list and window_list being parallel by index. An hwnd that is
            // not listed gives -1, and indexing then throws.
            return info.hint_list[info.window_list.FindIndex(window => window.hwnd == hwnd)];
        }

        /// <summary>Types the keys (letters, digits and spaces) with the given keys held.</summary>
        static void Press(string keys, params byte[] held)
        {
            // Held keys go down before the typed keys and come up after all of them, so Press("J",
            // VK_CONTROL, VK_MENU) sends Ctrl+Alt+J. With an empty string, only the held keys are
            // pressed and released.
            foreach (byte key in held) WinAPI.KeyDown(key);
            // ToUpper is needed because letter key codes equal uppercase character codes: 'a'
            // (0x61) would be a different key.
            foreach (char c in keys.ToUpper())
            {
                WinAPI.KeyDown((byte)c);
                WinAPI.KeyUp((byte)c);
                // Pumping messages for 50 ms after each key lets the form handle it before the
                // next one arrives.
                TestFolder.Pump(50);
            }
            foreach (byte key in held) WinAPI.KeyUp(key);
        }

        [Fact]
        public void StartLabelsEveryWindowAndAHintSwitchesToItThenTheProgramEnds()
        {
            // With ContinuousMode off, the program is expected to end after one switch.
            Start("ContinuousMode=false\n");

            Assert.NotEqual(HintOf(alpha), HintOf(beta));
            // Filtering on Visible picks the shown labels form.
            Control labels = Application.OpenForms.Cast<Form>().Single(open => open.Text == Properties.Resources.LabelsWndName && open.Visible);
            Assert.Contains(HintOf(alpha), labels.Controls.Cast<Control>().Select(label => label.Text));
            Press(HintOf(beta));

            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() == "test beta"));
            Assert.True(TestFolder.WaitFor(() => Application.OpenForms.Count == 0), "the program did not end");
        }

        [Fact]
        public void ArrowMovesTheCurrentHintAndEnterTakesIt()
        {
            Start("ContinuousMode=true\n");
            int current = InfoBuilder.CommandInfo.current_index;

            Press("", VK_RIGHT);
            Press("", VK_RETURN);

            IntPtr next = InfoBuilder.CommandInfo.window_list[current + 1].hwnd;
            Assert.True(TestFolder.WaitFor(() => WinAPI.GetForegroundWindow() == next));
        }

        [Fact]
        public void ShortHintIsTakenAfterDetermineTime()
        {
            Start("ContinuousMode=true\nCandidateCharList1=JK\nCandidateCharList2=J\nDetermineTime=300\n");
            IntPtr target = InfoBuilder.CommandInfo.window_list[InfoBuilder.CommandInfo.hint_list.IndexOf("J")].hwnd;

            Press("J");

            Assert.True(InfoBuilder.CommandInfo.hint_list.Contains("JJ"), string.Join(",", InfoBuilder.CommandInfo.hint_list));
            Assert.True(TestFolder.WaitFor(() => WinAPI.GetForegroundWindow() == target), TestFolder.ForegroundTitle());
        }

        [Fact]
        public void HintWithControlRunsItsHintCommand()
        {
            // Control plus a hint runs "rec x=%1" with the hint put in for %1. For hint "A", this
            // gives rec x=A, which writes "x=A".
            Start("ContinuousMode=true\n[hint_command]\nControl = rec x=%1\n");

            Press(HintOf(alpha), VK_CONTROL);

            Assert.Equal("x=" + HintOf(alpha), folder.ReadWhenWritten("out.txt"));
        }

        [Fact]
        public void ColonOpensTheCommandLineAndEnterRunsIt()
        {
            Start("ContinuousMode=false\n");

            Press("", VK_SHIFT, VK_OEM_1);
            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() == "SvitchCmdView"), "the command view is not in front");
            // Press uppercases, but Shift is not held, so the command view gets "rec x" in
            // lowercase and out.txt holds "x".
            Press("rec x");
            Press("", VK_RETURN);

            Assert.Equal("x", folder.ReadWhenWritten("out.txt"));
        }

        [Fact]
        public void SemicolonRunsACommandAsSoonAsItIsNamed()
        {
            Start("ContinuousMode=true\n");

            Press("", VK_OEM_1);
            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() == "SvitchCmdView"), "the command view is not in front");
            // hi needs no argument, so typing its name runs it without Enter.
            Press("hi");

            Assert.Equal("hi", folder.ReadWhenWritten("out.txt"));
        }

        [Fact]
        public void EscapeWithNothingTypedGoesBackToTheLastWindow()
        {
            // alpha is brought to the front so that it, not gamma, is the last window before the
            // hints appear.
            WinAPI.WakeupWindow(alpha);
            Assert.True(TestFolder.WaitFor(() => WinAPI.GetForegroundWindow() == alpha));
            Start("ContinuousMode=true\n");

            Press("", VK_ESCAPE);

            Assert.True(TestFolder.WaitFor(() => WinAPI.GetForegroundWindow() == alpha));
            // With ContinuousMode on, Escape hides the hint view rather than ending the program.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), open => open.Text == Properties.Resources.HintWndName && open.Visible);
        }

        [Fact]
        public void ReloadReadsTheFilesAgain()
        {
            Start("ContinuousMode=true\nCandidateCharList1=JK\n");
            // The files change after start; only the reload below makes the form see them.
            folder.Write("config.ini", "[config]\nContinuousMode=true\nCandidateCharList1=LM\n");
            folder.Write("command.ini", "[new]\ncommand=fresh\npath=/bin/true\nargument=\nmust_arg=0\n");

            form.CommandInvoke.Invoke("reload", InfoBuilder.CommandInfo);

            // The candidate string "LM" is split into one hint character each.
            Assert.Equal(new[] { "L", "M" }, Config.CandidateCharList1);
            Assert.Equal(TestCommandResult.SuccessCommandOpen, form.CommandInvoke.TestCommand("fresh"));
            // rec was dropped from command.ini, so after the reload it no longer exists.
            Assert.Equal(TestCommandResult.FailedCommandNotExist, form.CommandInvoke.TestCommand("rec x"));
        }
    
        [Fact]
        public void HotkeyShowsTheHintsAgainWhenResident()
        {
            Start("ContinuousMode=true\nHotKey=Control+Alt+J\n");
            Press("", VK_ESCAPE);
            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() != Properties.Resources.HintWndName));

            // VK_MENU is Alt, so this sends the configured Control+Alt+J hotkey.
            Press("J", VK_CONTROL, VK_MENU);

            Assert.True(TestFolder.WaitFor(() => TestFolder.ForegroundTitle() == Properties.Resources.HintWndName));
        }

        [Fact]
        public void ExitCommandEndsTheProgram()
        {
            Start("ContinuousMode=true\n");

            form.CommandInvoke.Invoke("exit", InfoBuilder.CommandInfo);

            Assert.True(TestFolder.WaitFor(() => Application.OpenForms.Count == 0));
        }
    }
}
