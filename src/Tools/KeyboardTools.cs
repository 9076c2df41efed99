using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Win32ApiUtils.User32Collect;
using Keys = System.Windows.Forms.Keys;

namespace Win32ApiUtils.Tools
{
    public static class KeyboardTools
    {
        public static void InputText(IntPtr hwnd, string text)
        {
            User32.SendMessage(hwnd, (int)WindowMessage.WM_SETTEXT, 0, text);
        }

        public static void PressKey(Keys key, IntPtr hwd,int waitMs = 200)
        {
            if (hwd != IntPtr.Zero)
            {
                User32.SetForegroundWindow(hwd);
                User32.SetActiveWindow(hwd);
            }

            User32.keybd_event(key, 0, 0, 0);
            User32.keybd_event(key, 0, KeyEventF.KEYEVENTF_KEYUP, 0);
            Application.DoEvents();
            Thread.Sleep(waitMs);
        }

        public static void PressKeyCombination(Keys keyLongPress, Keys keyShortPress, IntPtr hwd, int waitMs = 200)
        {
            if (hwd != IntPtr.Zero)
            {
                User32.SetForegroundWindow(hwd);
                User32.SetActiveWindow(hwd);
            }

            // The first key stays held while the second is pressed, as for Ctrl+C.
            User32.keybd_event(keyLongPress, 0, 0, 0);
            User32.keybd_event(keyShortPress, 0, 0, 0);
            User32.keybd_event(keyLongPress, 0, KeyEventF.KEYEVENTF_KEYUP, 0);
            User32.keybd_event(keyShortPress, 0, KeyEventF.KEYEVENTF_KEYUP, 0);
            Application.DoEvents();
            Thread.Sleep(waitMs);
        }
        
        /// <summary>
        /// 使用SendInput发送字符串
        /// </summary>
        /// <param name="text"></param>
        /// <remarks>
        /// Help document that helped me understand
        /// https://learn.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-sendinput
        /// https://learn.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-keybdinput
        /// https://learn.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-input
        /// </remarks>
        public static void SendString(string text)
        {
            var size = Marshal.SizeOf(default(SendInputParm));
            var chars = text.ToCharArray();
            foreach (var t in chars)
            {
                var inputs = new SendInputParm[2];
                // Chars up to 255 that map to a key are typed as virtual keys; the rest fall back
                // to Unicode input.
                if (t >= 0 && t < 256)
                {
                    var res = User32.VkKeyScan(t);
                    if (res != -1)
                    {
                        // Bit 8 of VkKeyScan's high byte means Shift is needed.
                        var shift = ((res >> 8) & 1) != 0;
                        // With Caps Lock on, letters need the opposite Shift state to keep the
                        // intended case.
                        if ((User32.GetKeyState(Keys.CapsLock) & 1) != 0)
                        {
                            if ((t >= 97 && t <= 122) || (t >= 65 && t <= 90))
                                shift = !shift;
                        }

                        if (shift)
                        {
                            inputs[0].type = SendInputParm_TypeFlags.Keyboard;
                            // Shift is held down around the key press.
                            inputs[0].ki.wVk = (short)Keys.ShiftKey;
                            inputs[0].ki.dwFlags = 0;
                            User32.SendInput(1, inputs, size);
                        }

                        inputs[0].type = SendInputParm_TypeFlags.Keyboard;
                        inputs[0].ki.wVk = (short)(res & 0xff);

                        inputs[1].type = SendInputParm_TypeFlags.Keyboard;
                        inputs[1].ki.wVk = (short)(res & 0xff);
                        inputs[1].ki.dwFlags = (int)KeyEventF.KEYEVENTF_KEYUP;
                        User32.SendInput(2, inputs, size);

                        if (shift)
                        {
                            inputs[0].type = SendInputParm_TypeFlags.Keyboard;
                            inputs[0].ki.wVk = (short)Keys.ShiftKey;
                            inputs[0].ki.dwFlags = (int)KeyEventF.KEYEVENTF_KEYUP;
                            User32.SendInput(1, inputs, size);
                        }

                        continue;
                    }
                }

                inputs[0] = new SendInputParm
                {
                    type = SendInputParm_TypeFlags.Keyboard,
                    ki =
                    {
                        wVk = 0,
                        wScan = (short)t,
                        dwFlags = (int)KeyEventF.KEYEVENTF_UNICODE,
                        time = 0,
                        dwExtraInfo = IntPtr.Zero
                    }
                };
                
                inputs[1] = inputs[0];
                inputs[1].ki.dwFlags = (int)(KeyEventF.KEYEVENTF_UNICODE | KeyEventF.KEYEVENTF_KEYUP);
                User32.SendInput(2, inputs, size);
            }

        }
    }
}
