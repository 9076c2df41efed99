using System;
using System.Threading;
using Win32ApiUtils.User32Collect;

namespace Win32ApiUtils.Tools
{
	/// <summary>
	/// 鼠标工具类
	/// </summary>
	public class MouseTools
	{
		/// <summary>
		/// 向指定句柄发送左键单击
		/// </summary>
		/// <param name="hwd">句柄</param>
		/// <param name="waitTime">点击后等待时间</param>
		public static void SendClick(IntPtr hwd, int waitTime = 200)
		{
			if (hwd == IntPtr.Zero)
				return;

			User32.SetForegroundWindow(hwd);
			User32.SetActiveWindow(hwd);
			// 0x00F5 is BM_CLICK, which acts only on button-like controls.
			User32.PostMessage(hwd, 0x00F5, IntPtr.Zero, "0");
			Thread.Sleep(waitTime);
		}
		
		/// <summary>
		/// 向指定句柄发送右键键单击
		/// </summary>
		/// <param name="hwd">句柄</param>
		/// <param name="waitTime">点击后等待时间</param>
		public static void SendRClick(IntPtr hwd, int waitTime = 200)
		{
			if (hwd == IntPtr.Zero)
				return;

			User32.SetForegroundWindow(hwd);
			User32.SetActiveWindow(hwd);
			// WM_RBUTTONDOWN then WM_RBUTTONUP, posted without coordinates.
			User32.PostMessage(hwd, 0x0204, IntPtr.Zero, "0");
			User32.PostMessage(hwd, 0x0205, IntPtr.Zero, "0");
			Thread.Sleep(waitTime);
		}

		/// <summary>
		/// 全局模拟左键单击
		/// </summary>
		/// <param name="x">横坐标</param>
		/// <param name="y">竖坐标</param>
		/// <param name="hwd">句柄</param>
		/// <param name="waitTime">等待时间</param>
		public static void MouseClick(int x, int y, IntPtr hwd, int waitTime = 1000)
		{
			const int MOUSEEVENTF_LEFTDOWN = 0x00000002; /* left button down */
			const int MOUSEEVENTF_LEFTUP = 0x00000004; /* left button up */
			const int MOUSEEVENTF_ABSOLUTE = 0x8000;
			if (hwd != IntPtr.Zero)
			{
				User32.SetForegroundWindow(hwd);
				User32.SetActiveWindow(hwd);
			}

			// The click lands wherever the cursor is, so x and y are screen coordinates.
			User32.SetCursorPos(x, y);
			// Fixed one-second pause lets the target react to the move before the click.
			Thread.Sleep(1000);
			// With zero dx and dy, the ABSOLUTE flag leaves the cursor at the position set above.
			User32.mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP | MOUSEEVENTF_ABSOLUTE, 0, 0, 0, 0);
			Thread.Sleep(waitTime);
		}

		/// <summary>
		/// 全局模拟左键双击
		/// </summary>
		/// <param name="x">横坐标</param>
		/// <param name="y">竖坐标</param>
		/// <param name="hwd">句柄</param>
		/// <param name="waitTime">等待时间</param>
		public static void MouseDoubleClick(int x, int y, IntPtr hwd, int waitTime = 1000)
		{
			const int MOUSEEVENTF_LEFTDOWN = 0x00000002; /* left button down */
			const int MOUSEEVENTF_LEFTUP = 0x00000004; /* left button up */
			const int MOUSEEVENTF_ABSOLUTE = 0x8000;
			if (hwd != IntPtr.Zero)
			{
				User32.SetForegroundWindow(hwd);
				User32.SetActiveWindow(hwd);
			}

			User32.SetCursorPos(x, y);
			User32.mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP | MOUSEEVENTF_ABSOLUTE, 0, 0, 0, 0);
			
			// The 200 ms gap must be under the system double-click time to count as one double
			// click.
			Thread.Sleep(200);
			User32.mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP | MOUSEEVENTF_ABSOLUTE, 0, 0, 0, 0);
			Thread.Sleep(waitTime);
		}

        /// <summary>
        /// 全局模拟右键单击
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">竖坐标</param>
        /// <param name="hwd">句柄</param>
        /// <param name="waitTime">等待时间</param>
        public static void MouseRightClick(int x, int y, IntPtr hwd, int waitTime = 1000)
        {
            const int MOUSEEVENTF_RIGHTDOWN = 0x00000008; /* right button down */
            const int MOUSEEVENTF_RIGHTUP = 0x00000010; /* right button up */
            const int MOUSEEVENTF_ABSOLUTE = 0x8000;
            if (hwd != IntPtr.Zero)
            {
                User32.SetForegroundWindow(hwd);
                User32.SetActiveWindow(hwd);
            }

            User32.SetCursorPos(x, y);
            User32.mouse_event(MOUSEEVENTF_RIGHTDOWN | MOUSEEVENTF_RIGHTUP | MOUSEEVENTF_ABSOLUTE, 0, 0, 0, 0);
            Thread.Sleep(waitTime);
        }
    }
}
