/*
 * Reads and writes INI files through the Win32 private-profile functions. IniFileHelper holds the
 * platform declarations, and IniFile binds them to one file, resolved to an absolute path once
 * when it is created. Values, integers, key lists and section lists are read through fixed
 * 1024-unit buffers, and deleting works by passing null key or value.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace SwitchWindow
{
  /// <summary>
  /// The byte-array variant calls the ANSI entry point directly, so its output is decoded with
  /// Encoding.Default.
  /// </summary>
  public class IniFileHelper{
    //キーを読み込む
    [DllImport("KERNEL32.DLL")]
    public static extern uint
      GetPrivateProfileString(string lpAppName,
        string lpKeyName, string lpDefault,
        StringBuilder lpReturnedString, uint nSize, string lpFileName);

    //キーを読み込む(バイト数なので注意)
    [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringA")]
    public static extern uint
      GetPrivateProfileStringByByteArray(string lpAppName,
        string lpKeyName, string lpDefault,
        byte[] lpReturnedString, uint nSize, string lpFileName);

    //数値を読み込む(文字列ではないことに注意)
    [DllImport("KERNEL32.DLL")]
      public static extern uint GetPrivateProfileInt(string lpAppName,
        string lpKeyName, int nDefault, string lpFileName);

    //キーを書き込む
    [DllImport("KERNEL32.DLL")]
    public static extern uint WritePrivateProfileString(string lpAppName,
      string lpKeyName, string lpString, string lpFileName);
  }


  public class IniFile
  {
    string fileName;

    public IniFile(string filename){
      // The Windows profile functions look for a bare file name in the Windows directory, so the
      // path is made absolute against the current directory.
      fileName = Path.GetFullPath(filename);
    }

    //値を書き込む
    public void WriteString(string section, string key, string item){
      IniFileHelper.WritePrivateProfileString(section, key, item, fileName);
    }

    //値を取り出す
    public string LoadString(string section, string key){
      return LoadString(section, key, "");
    }
    //値を取り出す(デフォルト付き)
    public string LoadString(string section, string key, string defaultValue){
      StringBuilder result;

      // At most 1023 characters are returned; longer values are cut off by the API.
      result = new StringBuilder(1024);
      IniFileHelper.GetPrivateProfileString(section, key, defaultValue, result, (uint)result.Capacity, fileName);
      return result.ToString();
    }

    //数値を読み込む（文字列をキーとして読み込むので注意）
    public uint LoadInt(string section, string key){
      // A missing key or a non-numeric value gives the default of 0.
      return LoadInt(section, key, 0);
    }
    //数値を読み込む(デフォルト付き)
    public uint LoadInt(string section, string key, int defaultValue){
      return IniFileHelper.GetPrivateProfileInt(section, key, defaultValue, fileName);
    }

    //指定セクションのキー一覧を取得する
    public string[] GetKeys(string section){
      // With a null key name the API fills the buffer with all key names, each ending in a null
      // character and the list ending in an extra one.
      byte[] buffer = new byte[1024];
      string[] result = new string[]{};

      uint length =
        IniFileHelper.GetPrivateProfileStringByByteArray(section, null, "", buffer, (uint)buffer.Length, fileName);
      if (length > 0){
        // The returned length leaves out the final terminator, so dropping one more byte removes
        // the last name's own null before splitting; "a\0b\0" becomes "a" and "b".
        result = Encoding.Default.GetString(buffer, 0, (int)length-1).Split('\0');
      }
      return result;
    }

    //セクション一覧を取得する
    public string[] GetSections(){
      byte[] buf = new byte[1024];
      string[] sep = new string[]{};
      // A null section name makes the API return every section name in the same null-separated
      // form as the key list.
      uint len = IniFileHelper.GetPrivateProfileStringByByteArray(null, null, "", buf, (uint)buf.Length, fileName);
      if (len > 0)
      {
        //バッファに格納された内容の文字列分割。区切りは'\0'なので、'\0'で分割すると配列になる。
        sep = System.Text.Encoding.Default.GetString(buf, 0, (int)len - 1).Split('\0');
      }
      return sep;
    }

    //指定セクション、および指定キーの項目を削除する
    public void DeleteSection(string section){
      // A null key removes the whole section, and a null value removes only one key.
      IniFileHelper.WritePrivateProfileString(section, null, null, fileName);
    }
    public void DeleteKey(string section, string key){
      IniFileHelper.WritePrivateProfileString(section, key, null, fileName);
    }
  }
}
