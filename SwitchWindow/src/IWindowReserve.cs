/*
 * Declares a window reserve lookup from windows and hints, plus the two kinds of stored command
 * items.
 */
using System.Collections.Generic;

using CommandPlugin;

namespace SwitchWindow
{
    interface IWindowReserve
    {
        List<string> GetReserveList(List<TaskWindow> window_list,List<string> hint_list);
    }
    public enum StoreCommandItem
    {
        History,
        Command,
    }
}
