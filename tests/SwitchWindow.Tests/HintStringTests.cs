/*
 * Tests check HintString hints against TaskWindow lists built in memory rather than from real
 * windows. Each test writes config.ini (and reserve.ini) into a fresh TestFolder, then runs
 * Config.Load and LoadReserve so the new files take effect. After that it compares the hint
 * returned for each window, in list order.
 */
using System;
using System.Collections.Generic;
using CommandPlugin;
using Xunit;

namespace SwitchWindow.Tests
{
    /// <summary>
    /// Hints as HintString makes them from config.ini and reserve.ini.
    /// </summary>
    public class HintStringTests : IDisposable
    {
        TestFolder folder = new TestFolder();

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// The hwnd is a plain number here. exePath gives reserve.ini's exe_path something to be
        /// checked against; for beta it is "/usr/bin/beta".
        /// </summary>
        static TaskWindow Window(int hwnd, string title)
        {
            TaskWindow window = new TaskWindow();
            window.hwnd = (IntPtr)hwnd;
            window.windowTitle = title;
            window.exePath = "/usr/bin/" + title;
            return window;
        }

        [Fact]
        public void ReservedHintsAreNumberedAndKeptBetweenShowings()
        {
            folder.Write("config.ini", "[config]\nCandidateCharList1=AB\nCandidateCharList2=C\n");
            // z is reserved for title alpha, y for titles matching the regex ^be.*a$ with exe_path
            // bin/b, and x for both kappa and omega.
            folder.Write("reserve.ini", "[r1]\nkey=z\ntitle=alpha\nexe_path=\n[r2]\nkey=y\ntitle=^be.*a$\nexe_path=bin/b\nuse_regex=true\n" +
                "[r3]\nkey=x\ntitle=kappa\nexe_path=\n[r4]\nkey=x\ntitle=omega\nexe_path=\n");
            Config.Load();
            HintString hint_string = new HintString();
            hint_string.LoadReserve();

            TaskWindow beta = Window(2, "beta"), gamma = Window(3, "gamma");
            // The two alpha windows share key z, so they are numbered Z1 and Z2 in list order.
            // beta gets Y, and gamma, having no reservation, gets A from CandidateCharList1.
            Assert.Equal(new[] { "Z1", "Y", "A", "Z2" },
                hint_string.GetHintStringList(new List<TaskWindow> { Window(1, "alpha"), beta, gamma, Window(4, "alpha") }));
            // gamma keeps the A it got in the last call, beta keeps Y, and the new delta takes the
            // next free character, B.
            Assert.Equal(new[] { "B", "A", "Y" },
                hint_string.GetHintStringList(new List<TaskWindow> { Window(5, "delta"), gamma, beta }));
            // Two reservations that share a key, one window each, number their hints too.
            Assert.Equal(new[] { "X1", "X2" },
                hint_string.GetHintStringList(new List<TaskWindow> { Window(6, "kappa"), Window(7, "omega") }));
        }

        [Fact]
        public void AlwaysTwoHintUsesPairsUntilTheyRunOut()
        {
            folder.Write("config.ini", "[config]\nCandidateCharList1=AB\nCandidateCharList2=C\nAlwaysTwoHint=true\nEnableTempReserve=false\n");
            Config.Load();
            HintString hint_string = new HintString();
            hint_string.LoadReserve();

            // Pairs are built as a CandidateCharList2 character followed by a CandidateCharList1
            // character, so only CA and CB exist. The third window gets NOT_AVAILABLE_HINT.
            Assert.Equal(new[] { "CA", "CB", HintString.NOT_AVAILABLE_HINT },
                hint_string.GetHintStringList(new List<TaskWindow> { Window(1, "a"), Window(2, "b"), Window(3, "c") }));
        }
    }
}
