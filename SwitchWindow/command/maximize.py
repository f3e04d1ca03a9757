# 手前のウィンドウ、または引数のヒントのウィンドウを最大化する。undo で元の大きさに戻す。
import clr
clr.AddReference("CommandPlugin")
from CommandPlugin import *

def target_window(info, arg_list):
    # arg_list[0] is the filled-in argument string; the typed arguments follow it.
    if len(arg_list) > 1 and arg_list[1].upper() in info.hint_list:
        return info.window_list[info.hint_list.IndexOf(arg_list[1].upper())].hwnd
    return info.zorder_window[0].hwnd

class MaximizeCommand(PythonCommand):
    def __init__(self):
        self.done = []

    def run(self, info, arg_list):
        hwnd = target_window(info, arg_list)
        WinAPI.MaximizeWindow(hwnd)
        self.done.append(hwnd)
        return ""

    def undo(self):
        if len(self.done) == 0:
            return False
        WinAPI.ShowNormalWindow(self.done.pop())
        return True
