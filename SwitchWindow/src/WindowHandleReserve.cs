/*
 * Remembers hint strings by window handle and gives them back later. SetReserveCandidate records
 * the hint of each window in a list, and GetReserveList fills the empty slots of a new list for
 * windows with the same handles. For example, hints "A" and "B" stored for handles h1 and h2,
 * followed by a new list [h2, h3] with empty hints, gives ["B", ""].
 */
using System;
using System.Collections.Generic;

namespace SwitchWindow
{
    public class WindowHandleReserve : IWindowReserve
    {
        Dictionary<IntPtr,string> reserve = new Dictionary<IntPtr,string>();

        public void Clear()
        {
            reserve.Clear();
        }

        /// <summary>
        /// ウィンドウハンドル指定の予約一覧を作成する
        /// </summary>
        /// <param name="window_list"></param>
        /// <param name="hint_strings"></param>
        public void SetReserveCandidate(List<CommandPlugin.TaskWindow> window_list, List<string> hint_strings)
        {
            // Earlier entries are dropped. hint_strings needs at least as many items as
            // window_list, and a repeated handle keeps its last hint.
            reserve.Clear();

            for (int index = 0; index < window_list.Count; index++)
            {
                CommandPlugin.TaskWindow info = window_list[index];
                reserve[info.hwnd] = hint_strings[index];
            }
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

            // ハンドル指定の予約文字列リストを取得
            for (int internal_index = 0; internal_index < window_list.Count; internal_index++)
            {
                // Slots that already hold a hint are left alone, so an earlier source keeps
                // priority.
                if (hint_list[internal_index] == "")
                {
                    if (reserve.ContainsKey(window_list[internal_index].hwnd))
                    {
                        hint_list[internal_index] = reserve[window_list[internal_index].hwnd];
                    }
                }
            }

            return hint_list;
        }
    }

}
