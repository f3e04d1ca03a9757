/*
 * Turns a key code into the character it types: digits from both the main row and the numeric pad,
 * and capital letters A to Z. The table is built once in the static constructor, and any other key
 * yields an empty string; modifier state is not considered.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SwitchWindow
{
  public class ReplaceKeyCode
  {
    /// <summary>
    /// Built once and only read afterwards.
    /// </summary>
    private static Dictionary<Keys, string> dict;

    static ReplaceKeyCode(){
      dict = new Dictionary<Keys, string>();
      //0~9
      dict[Keys.D0] = "0"; dict[Keys.D1] = "1"; dict[Keys.D2] = "2"; dict[Keys.D3] = "3"; dict[Keys.D4] = "4";
      dict[Keys.D5] = "5"; dict[Keys.D6] = "6"; dict[Keys.D7] = "7"; dict[Keys.D8] = "8"; dict[Keys.D9] = "9";

      dict[Keys.NumPad0] = "0"; dict[Keys.NumPad1] = "1"; dict[Keys.NumPad2] = "2"; dict[Keys.NumPad3] = "3"; dict[Keys.NumPad4] = "4";
      dict[Keys.NumPad5] = "5"; dict[Keys.NumPad6] = "6"; dict[Keys.NumPad7] = "7"; dict[Keys.NumPad8] = "8"; dict[Keys.NumPad9] = "9";
      
      //A~Z
      for(byte i = 65; i <= 90; ++i){
        string key_str = ((char)i).ToString();
        // Each Keys member for a letter has the capital letter as its name, so parsing "A" gives
        // Keys.A.
        Keys key = (Keys)Enum.Parse(typeof(Keys), key_str);
        
        dict[key] = key_str;
      }
    }

    /// <summary>
    /// Unmapped keys return an empty string, never null.
    /// </summary>
    public static string GetInputString(Keys key){
      if(dict.ContainsKey(key)){
        return dict[key];
      }
      return "";
    }
  }
}
