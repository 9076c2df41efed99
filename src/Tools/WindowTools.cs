using System;
using System.Text;
using Win32ApiUtils.User32Collect;

namespace Win32ApiUtils.Tools
{
    /// <summary>
    /// 窗口工具
    /// </summary>
    public static class WindowTools
    {
        /// <summary>
        /// 获取窗口文本; WM_GETTEXT is marshalled by the system, so it works on another process's
        /// controls too.
        /// </summary>
        /// <param name="hwnd">句柄</param>
        /// <returns></returns>
        public static unsafe string GetText(IntPtr hwnd)
        {
            var length = User32.SendMessage(hwnd, (int)WindowMessage.WM_GETTEXTLENGTH, 0, 0) + 1;
            var bytes = new byte[length];
            int copied;
            fixed (byte* ptr = bytes)
            {
                copied = User32.SendMessage(hwnd, (int)WindowMessage.WM_GETTEXT, length, (int)ptr);
            }

            return Encoding.GetEncoding(936).GetString(bytes, 0, copied);
        }

        /// <summary>
        /// 获取窗口的屏幕坐标
        /// </summary>
        /// <param name="hwnd">句柄</param>
        /// <returns></returns>
        public static RECT GetWindowRect(IntPtr hwnd)
        {
            User32.GetWindowRect(hwnd, out var rect);
            return rect;
        }
    }
}
