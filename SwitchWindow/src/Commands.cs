/*
 * Turns typed command text into runnable commands. MacroList loads name-to-replacement pairs from
 * the macro_list section of macro.ini and rewrites any occurrence of a name inside a command
 * string. CommandList builds Command objects from every section of command.ini, checks argument
 * counts and looks commands up by name. Both classes also implement IComplementable, so either can
 * supply candidate names and help text for completion. Each Load method clears its collection
 * first, so calling it again replaces the earlier contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using CommandPlugin;

namespace SwitchWindow
{
  /// <summary>
  /// コマンド及び略称の置換
  /// </summary>
  public class MacroList : IComplementable
  {
    /// <summary>
    /// Maps each macro name to its replacement text; keys are matched case-sensitively by the
    /// default string comparer.
    /// </summary>
    private Dictionary<string, string> macro_map = new Dictionary<string,string>();
    private const string DEFAULT_SECTION = "macro_list";

    #region ロード
    /// <summary>
    /// If the same key is read twice, the later value overwrites the earlier one through the
    /// indexer, so no duplicate-key exception occurs.
    /// </summary>
    internal void LoadMacro()
    {
      macro_map.Clear();
      IniFile ini = new IniFile("macro.ini");
      foreach (string cmd in ini.GetKeys(DEFAULT_SECTION))
      {
        macro_map[cmd] = ini.LoadString(DEFAULT_SECTION, cmd);
      }
    }
    #endregion

    #region マクロテスト
    internal bool IsMacro(string command_str)
    {
      return macro_map.ContainsKey(command_str);
    }
    #endregion

    #region 部分一致テスト
    /// <summary>
    /// True when any macro name occurs anywhere inside the command, not only as the whole string;
    /// for example a macro "ff" matches "xffy".
    /// </summary>
    internal bool IsContainMacro(string command_str)
    {
      foreach(string key in macro_map.Keys){
        if(command_str.Contains(key))
          return true;
      }
      return false;
    }
    #endregion

    #region 文字列置換
    /// <summary>
    /// Keys are applied one after another in dictionary enumeration order, and each pass works on
    /// the output of the previous one, so a replacement that contains another macro name may be
    /// expanded again.
    /// </summary>
    internal string Replace(string command_str)
    {
      string ret = command_str;

      foreach(string key in macro_map.Keys){
        ret = ret.Replace(key, macro_map[key]);
      }

      return ret;
    }
    #endregion

    #region IComplementable メンバ

    /// <summary>
    /// For a macro, the help text is simply its replacement string; unknown names give an empty
    /// string.
    /// </summary>
    public string GetHelp(string input)
    {
    if(macro_map.ContainsKey(input))
      return macro_map[input];

    return "";
    }

    public List<string> GetCandidate()
    {
      List<string> name_list = new List<string>(macro_map.Keys);

      return name_list;
    }

    #endregion
  }

  /// <summary>
  /// コマンド本体を管理するクラス
  /// </summary>
  public class CommandList:IComplementable
  {
    /// <summary>
    /// Commands in load order; several entries may share a name, since nothing here rejects
    /// duplicates.
    /// </summary>
    private List<Command>command_list = new List<Command>();
    public CommandList()
    {
    }

    #region コマンド解決系
    /// <summary>
    /// The first command with an exactly matching name wins; no match gives an empty string rather
    /// than null.
    /// </summary>
    public string GetHelp(string input)
    {
      for (int i = 0; i < command_list.Count; ++i)
      {
        if (command_list[i].command_name == input)
        {
          return command_list[i].help;
        }
      }

      return "";
    }

    public List<string> GetCandidate()
    {
      List<string> name_list = new List<string>();

      foreach (Command cmd in this.command_list)
      {
        name_list.Add(cmd.command_name);
      }

      return name_list;
    }

    public void AddRange(IEnumerable<Command> new_cmd_list)
    {
      command_list.AddRange(new_cmd_list);
    }

    /// <summary>
    /// コマンドの引数の数がレギュレーションを違反していないかテストする
    /// </summary>
    public TestCommandResult TestCommand(string command, List<string> arg_list)
    {
      // Only the first command with this name is judged; a later entry with the same name but a
      // smaller must_arg is never reached here.
      foreach (Command cmd in command_list)
      {
        if (cmd.command_name == command)
        {
          // The argument count must be strictly greater than must_arg, so must_arg 1 accepts two
          // entries and rejects one.
          if (arg_list.Count > cmd.must_arg)
          {
            return TestCommandResult.SuccessCommandOpen;
          }
          return TestCommandResult.FailedArgumentError;
        }
      }

      return TestCommandResult.FailedCommandNotExist;
    }

    /// <summary>
    /// 指定したコマンド・引数に適するCommandインスタンスをリストから探し出す
    /// </summary>
    public Command GetCommand(string command,
                              CommandInfo info,
                              List<string> arg_list)
    {
      // Unlike TestCommand, this keeps scanning past same-named entries whose argument rule fails,
      // so it can return a later entry; null means no entry fits.
      foreach (Command cmd in command_list)
      {
        if (arg_list.Count > cmd.must_arg && command == cmd.command_name)
        {
          return cmd;
        }
      }
      return null;
    }
    #endregion

    #region コマンドロード
    /// <summary>
    /// Looks for scripts in a "command" folder and reads "command.ini" relative to the current
    /// directory.
    /// </summary>
    public void LoadCommand()
    {
      command_list.Clear();
      //コマンドディレクトリ探索
      List<string> files = new List<string>(Directory.GetFiles("command", "*.py"));

      // Every section is read as one command; a missing key reads as an empty string, and a
      // missing must_arg reads as 0.
      IniFile ini = new IniFile("command.ini");
      string[] sections = ini.GetSections();
      foreach (string section in sections)
      {
        string command_name = ini.LoadString(section, "command");
        string path = ini.LoadString(section, "path");
        string arg = ini.LoadString(section, "argument");
        int must_arg = (int)ini.LoadInt(section, "must_arg");
        string help = ini.LoadString(section, "help");

        // The extension test is case-sensitive, so a path ending in ".PY" is treated as a shortcut
        // instead of a script.
        if (Path.GetExtension(path) == ".py")
        {
          // Directory.GetFiles returns paths that begin with the "command" folder name and use the
          // platform separator, so the configured path must have the same form, for example
          // "command/x.py" becomes "command\x.py" on Windows.
          string command_path = path.Replace('/', Path.DirectorySeparatorChar);
          if (files.Contains(command_path))
          {
            try
            {
              PythonCommandProxy py_command = new PythonCommandProxy(command_path);
              Command cmd = new Command(py_command, command_name, must_arg, path, arg, help);
              command_list.Add(cmd);
            }
            catch (Exception ex)
            {
              // A script that fails to load is reported in a message box and skipped, so loading
              // continues with the next section.
              MessageBox.Show(string.Format("Pythonスクリプト[{0}]の読み込みに失敗しました。\r\n{1}", command_path, ex.Message), "WARNING");
            }
          }
        }
        else
        {
          // Shortcut commands are created outside the try block, so an exception here stops the
          // rest of the loading.
          ShortCutCommand sc_command = new ShortCutCommand(path);
          Command cmd = new Command(sc_command, command_name, must_arg, path, arg, help);
          command_list.Add(cmd);
        }
      }
    }
    #endregion
  }
}
