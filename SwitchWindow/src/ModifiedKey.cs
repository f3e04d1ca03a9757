using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SwitchWindow
{
    /// <summary>
    /// A key together with its modifier keys. Two values with the same key and modifiers are
    /// equal. Text form: "Control+Alt+Shift+Key", each part optional.
    /// </summary>
    public class ModifiedKey
    {
        Keys key = Keys.None;
        string key_str = "";

        public ModifiedKey()
        {
        }

        public ModifiedKey(Keys keyData, string keyStr)
        {
            key = keyData & Keys.KeyCode;
            key_str = keyStr;
            Alt = (keyData & Keys.Alt) != 0;
            Control = (keyData & Keys.Control) != 0;
            Shift = (keyData & Keys.Shift) != 0;
        }

        public bool Alt { get; set; }
        public bool Control { get; set; }
        public bool Shift { get; set; }

        public bool Modified
        {
            get { return Alt || Control || Shift; }
        }

        public string KeyStr
        {
            get { return key_str; }
        }

        /// <summary>
        /// The key with its modifier bits, as in KeyEventArgs.KeyData.
        /// </summary>
        public Keys KeyCode
        {
            get
            {
                return key | (Control ? Keys.Control : Keys.None)
                           | (Alt ? Keys.Alt : Keys.None)
                           | (Shift ? Keys.Shift : Keys.None);
            }
        }

        public string Serialize()
        {
            List<string> parts = new List<string>();
            if (Control) parts.Add("Control");
            if (Alt) parts.Add("Alt");
            if (Shift) parts.Add("Shift");
            if (key != Keys.None) parts.Add(key.ToString());
            return string.Join("+", parts.ToArray());
        }

        public void Deserialize(string text)
        {
            Alt = Control = Shift = false;
            key = Keys.None;
            foreach (string part in text.Split('+'))
            {
                string name = part.Trim();
                if (name == "") continue;
                if (string.Equals(name, "Control", StringComparison.OrdinalIgnoreCase)) Control = true;
                else if (string.Equals(name, "Alt", StringComparison.OrdinalIgnoreCase)) Alt = true;
                else if (string.Equals(name, "Shift", StringComparison.OrdinalIgnoreCase)) Shift = true;
                else key = (Keys)Enum.Parse(typeof(Keys), name, true);
            }
            key_str = ReplaceKeyCode.GetInputString(key);
        }

        public override bool Equals(object obj)
        {
            ModifiedKey other = obj as ModifiedKey;
            return other != null && other.KeyCode == this.KeyCode;
        }

        public override int GetHashCode()
        {
            return KeyCode.GetHashCode();
        }

        public override string ToString()
        {
            return Serialize();
        }
    }
}
