using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Win32ApiUtils.User32Collect
{
    /// <summary>
    /// user32.dll functions for reading windows and sending them messages and input.
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// Registers the code pages (936, GB2312) that the text readers decode with, once as the
        /// library loads.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [DllImport("user32.dll", EntryPoint = "GetClassNameW")]
        public static extern unsafe int GetClassName(IntPtr hWnd, char* lpClassName, int nMaxCount);

        /// <summary>
        /// The A variant counts the bytes of the ANSI text, which GetWindowText writes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthA")]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextA")]
        public static extern unsafe int GetWindowText(IntPtr hWnd, char* lpString, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, string lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowFlags nCmdShow);

        [DllImport("user32.dll")]
        public static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, GetWindowFlags uCmd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern void keybd_event(Keys bVk, byte bScan, KeyEventF dwFlags, int dwExtraInfo);

        [DllImport("user32.dll", EntryPoint = "VkKeyScanW", CharSet = CharSet.Unicode)]
        public static extern short VkKeyScan(char ch);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(Keys nVirtKey);

        [DllImport("user32.dll")]
        public static extern uint SendInput(uint nInputs, SendInputParm[] pInputs, int cbSize);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);
    }

    public struct RECT
    {
        public int X1;
        public int Y1;
        public int X2;
        public int Y2;
    }

    public struct POINT
    {
        public int X;
        public int Y;
    }

    public enum GetWindowFlags
    {
        GW_HWNDPREV = 3
    }

    public enum ShowWindowFlags
    {
        SW_SHOWNORMAL = 1
    }

    public enum WindowMessage
    {
        WM_SETTEXT = 0x000C,
        WM_GETTEXT = 0x000D,
        WM_GETTEXTLENGTH = 0x000E
    }

    public enum SendInputParm_TypeFlags
    {
        Keyboard = 1
    }

    [Flags]
    public enum KeyEventF
    {
        KEYEVENTF_KEYUP = 0x0002,
        KEYEVENTF_UNICODE = 0x0004
    }

    /// <summary>
    /// The INPUT structure of a 32-bit process: the union starts at offset 4 and its largest
    /// member, MOUSEINPUT, makes 28 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 28)]
    public struct SendInputParm
    {
        [FieldOffset(0)]
        public SendInputParm_TypeFlags type;

        [FieldOffset(4)]
        public KEYBDINPUT ki;
    }

    public struct KEYBDINPUT
    {
        public short wVk;
        public short wScan;
        public int dwFlags;
        public int time;
        public IntPtr dwExtraInfo;
    }
}
