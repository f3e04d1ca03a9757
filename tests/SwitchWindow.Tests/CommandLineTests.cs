using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SwitchWindow.Tests
{
    /// <summary>
    /// The command line as CommandInvoke reads it from command.ini, macro.ini and command/.
    /// </summary>
    public class CommandLineTests : IDisposable
    {
        TestFolder folder = new TestFolder();
        CommandInvoke invoke;

        public CommandLineTests()
        {
            folder.Write("config.ini", "[config]\nDefaultFiler=" + Path.Combine(folder.Path, "filer.sh") + "\n");
            folder.Write("command.ini",
                "[record]\ncommand=rec\npath=/bin/sh\nargument=-c \"echo %1:%2:%0 > out.txt\"\nmust_arg=2\nhelp=records\\nits arguments\n" +
                "[mark]\ncommand=mark\npath=command/mark.py\nargument=<%1>\nmust_arg=1\n");
            folder.Write("macro.ini", "[macro_list]\n@home=b c\n");
            folder.Write("command/mark.py",
                "import clr\nclr.AddReference('CommandPlugin')\nfrom CommandPlugin import *\nfrom System.IO import File\n\n" +
                "class MarkCommand(PythonCommand):\n" +
                "    def run(self, info, arg_list):\n        File.WriteAllText('run.txt', '|'.join(arg_list))\n        return ''\n" +
                "    def undo(self):\n        File.AppendAllText('undo.txt', 'undone;')\n        return True\n");
            Config.Load();
            invoke = new CommandInvoke();
            invoke.OnReloadConfig();
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void ShortcutCommandGetsArgumentsFilledInWithQuotesAndMacros()
        {
            invoke.Invoke("rec \"x y\" @home", InfoBuilder.CommandInfo);

            Assert.Equal("x y:b: x y b c", folder.ReadWhenWritten("out.txt"));
        }

        [Fact]
        public void TestCommandTellsEachFailure()
        {
            Directory.CreateDirectory("C:/docs");

            Assert.Equal(TestCommandResult.SuccessCommandOpen, invoke.TestCommand("rec a b"));
            Assert.Equal(TestCommandResult.FailedArgumentError, invoke.TestCommand("rec a"));
            Assert.Equal(TestCommandResult.FailedCommandNotExist, invoke.TestCommand("record a b"));
            Assert.Equal(TestCommandResult.FailedFileNotExist, invoke.TestCommand("C:/no/such/file"));
            Assert.Equal(TestCommandResult.SuccessFileOpen, invoke.TestCommand("C:/docs"));
        }

        [Fact]
        public void PythonCommandRunsAndUndoTakesEachRunBackOnce()
        {
            invoke.Invoke("mark x", InfoBuilder.CommandInfo);
            Assert.Equal("<x>|x", File.ReadAllText("run.txt"));

            invoke.Invoke("mark y", InfoBuilder.CommandInfo);
            invoke.Invoke("undo", InfoBuilder.CommandInfo);
            invoke.Invoke("undo", InfoBuilder.CommandInfo);
            invoke.Invoke("undo", InfoBuilder.CommandInfo);

            Assert.Equal("undone;undone;", File.ReadAllText("undo.txt"));
        }

        [Fact]
        public void PathOpensFileWithItsArgumentsAndFolderWithTheFiler()
        {
            Directory.CreateDirectory("C:/docs");
            folder.Write("C:/docs/run.sh", "#!/bin/sh\necho \"$@\" > ran.txt\n");
            folder.Write("filer.sh", "#!/bin/sh\necho \"$@\" > filer.txt\n");
            Process.Start("chmod", "+x C:/docs/run.sh filer.sh").WaitForExit();

            invoke.Invoke("C:/docs/run.sh one two", InfoBuilder.CommandInfo);
            invoke.Invoke("C:/docs", InfoBuilder.CommandInfo);

            Assert.Equal("one two", folder.ReadWhenWritten("ran.txt"));
            Assert.Equal("C:/docs", folder.ReadWhenWritten("filer.txt"));
        }

        [Fact]
        public void CompletionAndHelpFollowTheText()
        {
            Assert.Equal(new[] { "@home", "rec", "reload", "exit" }, invoke.Complement.GetComplement("E"));
            Assert.Equal("b c", invoke.Complement.GetHelp("@home"));
            Assert.Equal("records" + Environment.NewLine + "its arguments", invoke.Complement.GetHelp("rec a"));
        }
    }
}
