using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CommandPlugin;

namespace SwitchWindow
{
  /// <summary>
  /// 修飾キー + ヒントの組に対するコマンドを保持するクラス
  /// </summary>
  public class HintCommand
  {
    private Dictionary<ModifiedKey, string> cmd_list = new Dictionary<ModifiedKey, string>();
    public HintCommand()
    {
    }

    /// <summary>
    /// iniファイルセクションに書くコマンド形式に整形して外部に渡す
    /// </summary>
    public static string GetCommandExpression(ModifiedKey key, string command)
    {
      string ret = key.Serialize();
      ret += " = " + command;
      return ret;
    }

    /// <summary>
    /// コマンドリストを読み込む
    /// </summary>
    public void LoadConfig(string[] command_list)
    {
      cmd_list.Clear();
      foreach (string command_exp in command_list)
      {
        // Only the first '=' divides the key from the command, so a command may itself contain
        // '='. A line with no '=' throws at key_and_command[1].
        string[] key_and_command = command_exp.Split(new char[] { '=' }, 2);

        ModifiedKey mk = new ModifiedKey();
        mk.Deserialize(key_and_command[0]);

        // Equal ModifiedKey values overwrite each other, so the last line wins.
        cmd_list[mk] = key_and_command[1].Trim();
      }
    }

    /// <summary>
    /// 入力された文字・キーからコマンドを作成して実行する
    /// </summary>
    public void Invoke(ModifiedKey key, string hint)
    {
      Form1 main = Program.MainForm;

      //すべての組み合わせに対して
      foreach (ModifiedKey mk in cmd_list.Keys)
      {
        //入力された修飾キーと一致していれば
        if (mk.Alt == key.Alt &&
            mk.Control == key.Control &&
            mk.Shift == key.Shift)
        {
          main.SetWaitMode(false);

          // %1 in the command text is replaced with the typed hint.
          string command = cmd_list[mk].Replace("%1", hint);

          if (main.CommandInvoke.TestCommand(command)
                == TestCommandResult.SuccessCommandOpen)
          {
            InfoBuilder.SetCommandInfo(main);
            main.CommandInvoke.Invoke(command, InfoBuilder.CommandInfo);
          }
        }
      }
    }
  }
}
