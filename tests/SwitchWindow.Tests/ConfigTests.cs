using System;
using System.Drawing;
using CommandPlugin;
using Xunit;

namespace SwitchWindow.Tests
{
    public class ConfigTests : IDisposable
    {
        TestFolder folder = new TestFolder();

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void ConfigIniOverridesTheDefaults()
        {
            folder.Write("config.ini",
                "[Config]\ncandidatecharlist1 = j, k\nDetermineTime=300\nDesktopHintColor=#102030\nTaskbarPosition=left\n" +
                "StoreCommandItem=Command\nTaskbarTitleFormat=%2\n" +
                "[hint_command]\ncontrol=maximize %1\nShift+Control = close %1\n");

            Config.Load();

            Assert.Equal(new[] { "J", "K" }, Config.CandidateCharList1);
            Assert.Equal(300u, Config.DetermineTime);
            Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), Config.DesktopHintColor.ToArgb());
            Assert.Equal(TaskbarPosition.Left, Config.TaskbarPosition);
            Assert.Equal(StoreCommandItem.Command, Config.StoreCommandItem);
            Assert.Equal("%2", Config.TaskbarTitleFormat);
            Assert.True(Config.ShowDesktopHint);
            Assert.Equal(new[] { "Control = maximize %1", "Control+Shift = close %1" }, Config.TaskbarHintCommand);
        }
    }
}
