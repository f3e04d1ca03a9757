# 手前のウィンドウ、または引数のヒントのウィンドウを閉じる。
import clr
clr.AddReference("CommandPlugin")
from CommandPlugin import *

class CloseCommand(PythonCommand):
    def run(self, info, arg_list):
        # arg_list[0] is the filled-in argument string; the typed arguments follow it.
        hwnd = info.zorder_window[0].hwnd
        if len(arg_list) > 1 and arg_list[1].upper() in info.hint_list:
            hwnd = info.window_list[info.hint_list.IndexOf(arg_list[1].upper())].hwnd
        WinAPI.CloseWindow(hwnd)
        return ""
