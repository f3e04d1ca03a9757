/*
 * Maps reserved hint keys to windows by title and process path. Reservations come from reserve.ini
 * through Load, or one at a time through SetReserve, and Save writes them back. GetReserveList
 * gives each matching window its reservation's key, the first matching reservation in list order
 * wins, and windows sharing a key get numbered suffixes. A hint_list passed in is filled only
 * where a slot is empty and is returned, so hints already set by another source are kept.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SwitchWindow
{
    /// <summary>
    /// 予約の生成と取得を行う
    /// </summary>
    public class KeyReserve : IWindowReserve
    {
        /// <summary>
        /// 予約項目のクラス
        /// </summary>
        public class ReserveItem
        {
            /// <summary>
            /// Load upper-cases the key, but SetReserve stores it exactly as given.
            /// </summary>
            public string key;
            public string title;
            public string exe_path;
            public bool use_regex;
        }

        /// <summary>
        /// 予約項目のリスト
        /// </summary>
        private List<ReserveItem> reserve_list = new List<ReserveItem>();


        /// <summary>
        /// 予約を消去
        /// </summary>
        public void Clear()
        {
            reserve_list.Clear();
        }

        /// <summary>
        /// reserveファイルから予約を読み込む
        /// </summary>
        public void Load()
        {
            // Existing reservations are dropped first, and each section in the file then adds one
            // reservation.
            reserve_list.Clear();

            IniFile file = new IniFile("reserve.ini");
            string[] sections = file.GetSections();
            foreach (string section in sections)
            {
                string key = file.LoadString(section, "key").ToUpper();
                string title = file.LoadString(section, "title");
                string exe_path = file.LoadString(section, "exe_path");
                bool use_regex = false;

                // 正規表現フラグ
                string use_regex_str = file.LoadString(section, "use_regex");
                // A missing or empty use_regex means plain substring matching. bool.Parse accepts
                // only "True" or "False" in any letter case and throws a FormatException on
                // anything else.
                if (use_regex_str != "")
                {
                    use_regex = bool.Parse(file.LoadString(section, "use_regex"));
                }

                SetReserve(key, title, exe_path, use_regex);
            }
        }

        /// <summary>
        /// 予約をreserve.iniに書き込む
        /// </summary>
        public void Save()
        {
            // The file is deleted and rewritten from the list. The section name is built from the
            // key alone, so items sharing a key share one section name.
            System.IO.File.Delete("reserve.ini");

            IniFile file = new IniFile("reserve.ini");
            foreach (ReserveItem item in reserve_list)
            {
                string section = "Reserve_KEY_" + item.key;

                file.WriteString(section, "key", item.key);
                file.WriteString(section, "title", item.title);
                file.WriteString(section, "exe_path", item.exe_path);
                file.WriteString(section, "use_regex", item.use_regex.ToString());
            }
        }

        /// <summary>
        /// 予約されているキーの一覧を取得
        /// </summary>
        /// <returns></returns>
        public List<string> ReserveKeys()
        {
            // Returns each distinct key once, in order of first appearance.
            List<string> keys = new List<string>();

            foreach (ReserveItem item in reserve_list)
            {
                if (!keys.Contains(item.key))
                {
                    keys.Add(item.key);
                }
            }

            return keys;
        }

        /// <summary>
        /// 予約情報を登録
        /// </summary>
        /// <param name="key"></param>
        /// <param name="title"></param>
        /// <param name="exe_path"></param>
        /// <param name="use_regex"></param>
        public void SetReserve(string key, string title, string exe_path, bool use_regex)
        {
            // There is no duplicate check, so several reservations may share one key.
            ReserveItem reserve_item = new ReserveItem();

            reserve_item.key = key;
            reserve_item.title = title;
            reserve_item.exe_path = exe_path;
            reserve_item.use_regex = use_regex;

            reserve_list.Add(reserve_item);
        }


        /// <summary>
        /// 予約文字列リストを取得する
        /// </summary>
        /// <param name="window_list"></param>
        /// <param name="hint_list"></param>
        /// <returns></returns>
        public List<string> GetReserveList(List<CommandPlugin.TaskWindow> window_list, List<string> hint_list)
        {
            // ヒント文字列リストを初期化
            if (hint_list == null)
            {
                // A null list becomes one empty slot per window. A list of a different length
                // throws an ArgumentException.
                hint_list = new List<string>();
                for (int internal_index = 0; internal_index < window_list.Count; internal_index++)
                {
                    hint_list.Add("");
                }
            }
            else if (window_list.Count != hint_list.Count)
            {
                throw new ArgumentException("window_listとhint_listのアイテム数が一致しません");
            }

            // 各予約の件数を数える
            Dictionary<string, int> key_num = new Dictionary<string, int>();


            Dictionary<CommandPlugin.TaskWindow,ReserveItem> window_item = new Dictionary<CommandPlugin.TaskWindow,ReserveItem>();

            for (int internal_index = 0; internal_index < window_list.Count; internal_index++)
            {
                // The first pass records which reservation each window matches.
                ReserveItem matched_item = GetReserveMatch(window_list[internal_index]);
                if (matched_item != null)
                {
                    window_item[window_list[internal_index]] = matched_item;
                    if (!key_num.ContainsKey(matched_item.key))
                    {
                        key_num[matched_item.key] = 0;
                    }
                    // Counts windows per reserved key, over every reservation that shares it; a
                    // count of two or more means numbered hints are needed.
                    key_num[matched_item.key]++;
                }
            }

            // The second pass fills only empty slots. A key matched by a single window is used
            // bare, without checking whether it is already taken.
            for (int internal_index = 0; internal_index < window_list.Count; internal_index++)
            {
                // 文字列の枠が空の場合
                if (hint_list[internal_index] == "")
                {
                    if (window_item.ContainsKey(window_list[internal_index]))
                    {
                        {
                            string str = "";
                            ReserveItem matched_item = window_item[window_list[internal_index]];
                            // 予約数が多い場合
                            str = matched_item.key;
                            // With several windows on one key, the first unused suffix is
                            // appended, e.g. key "A" with three windows gives "A1", "A2", "A3".
                            // Hints already taken are skipped.
                            if (key_num[matched_item.key] >= 2)
                            {
                                int reserve_index = 1;
                                do
                                {
                                    str = matched_item.key + reserve_index.ToString();
                                    reserve_index++;
                                } while (hint_list.Contains(str));
                            }

                            hint_list[internal_index] = str;
                        }
                    }
                }
            }

            return hint_list;
        }


        /// <summary>
        /// 予約を探す
        /// </summary>
        /// <param name="win"></param>
        /// <returns></returns>
        private ReserveItem GetReserveMatch(CommandPlugin.TaskWindow win)
        {
            // Both patterns must match. In regex mode, each pattern is compiled on every call.
            // Otherwise IndexOf tests for a substring, and an empty title or exe_path matches
            // everything because IndexOf("") returns 0.
            foreach (ReserveItem reserve_item in reserve_list)
            {
                ReserveItem matched_item = null;
                if (reserve_item.use_regex)
                {
                    Regex title_regex = new Regex(reserve_item.title);
                    Regex exe_regex = new Regex(reserve_item.exe_path);
                    if (title_regex.IsMatch(win.windowTitle) && exe_regex.IsMatch(win.exePath))
                    {
                        matched_item = reserve_item;
                    }
                }
                else
                {
                    if (win.windowTitle.IndexOf(reserve_item.title) != -1
                        && win.exePath.IndexOf(reserve_item.exe_path) != -1)
                    {
                        matched_item = reserve_item;
                    }
                }

                if (matched_item != null)
                {
                    return matched_item;
                }

            }

            return null;
        }
    }

}
