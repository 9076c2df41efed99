using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Win32ApiUtils.Gdi32Collect;
using Win32ApiUtils.User32Collect;
using WIN_POINT = Win32ApiUtils.User32Collect.POINT;
using System.Windows.Forms;

namespace Win32ApiUtils.Tools
{
    /// <summary>
    /// 窗体工具
    /// </summary>
    public class DisplayTools
    {
        #region 屏幕工具
        /// <summary>
        /// 屏幕像素
        /// </summary>
        public struct Pixel
        {
            public Point Point;
            public Color Color;
        }

        /// <summary>
        /// 判断窗口是否被其他窗口遮挡，发生遮挡返回遮挡窗口的句柄，否则返回0。
        /// </summary>
        public static IntPtr IsOverLapped(IntPtr ptr)
        {
            User32.GetWindowRect(ptr, out var rect);
            // RECT holds edges; Rectangle needs width and height, e.g. 100..300 gives width 200.
            Rectangle formRect = new Rectangle(rect.X1, rect.Y1, rect.X2 - rect.X1, rect.Y2 - rect.Y1);
            return isOverLapped(ptr, formRect);

        }

        /// <summary>
        /// 递归判断窗口是否被其他窗口遮挡，
        /// 发生遮挡返回遮挡窗口的句柄，否则返回 IntPtr.Zero
        /// </summary>
        private static IntPtr isOverLapped(IntPtr ptr, Rectangle formRect)
        {
            //找到上一个窗口句柄
            IntPtr upPtr = User32.GetWindow(ptr, GetWindowFlags.GW_HWNDPREV);
            //如果没有上一个窗口（即ptr已经在zorder最上方）则返回
            if (upPtr == IntPtr.Zero)
                return upPtr;
            //上一个窗口为不可视窗口则继续向上查找。
            if (!User32.IsWindowVisible(upPtr))
                return isOverLapped(upPtr, formRect);
            //查询upPtr所代表窗口的真实位置大小
            // Windows whose rect cannot be read are skipped rather than counted as overlapping.
            if (User32.GetWindowRect(upPtr, out var rect) == 1)
            {
                Rectangle upRect = new Rectangle(rect.X1, rect.Y1, rect.X2 - rect.X1, rect.Y2 - rect.Y1);
                //如果两个窗口区域相交，即发生遮挡，返回结果
                if (formRect.IntersectsWith(upRect))
                {
                    return upPtr;
                }
            }
            //两个窗口区域未发生相交，则递归继续向上查找。
            return isOverLapped(upPtr, formRect);
        }


        /// <summary>
        /// 获取屏幕的缩放比例 
        /// </summary>
        /// <returns></returns>
        public static double GetScreenScalingFactor()
        {
            using Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr hdc = g.GetHdc();
            // DESKTOPVERTRES is the physical pixel height; dividing by the logical height gives
            // scaling, e.g. 1620/1080 = 1.5.
            int physicalHeight = Gdi32.GetDeviceCaps(hdc, DeviceCapFlags.DESKTOPVERTRES);
            g.ReleaseHdc(hdc);

            return (double)physicalHeight / Screen.PrimaryScreen.Bounds.Height;
        }

        /// <summary>
        /// 对指定句柄截图
        /// </summary>
        /// <param name="hwnd">句柄</param>
        /// <param name="waitTime">截图前等待时间,用于程序响应</param>
        /// <returns></returns>
        public static Bitmap ScreenShot(IntPtr hwnd, int waitTime = 200)
        {
            if (hwnd == IntPtr.Zero)
                return null;

            // The window is restored and raised first, since the capture copies screen pixels, not
            // the window itself.
            User32.ShowWindow(hwnd, ShowWindowFlags.SW_SHOWNORMAL);
            User32.SetForegroundWindow(hwnd);
            Thread.Sleep(waitTime);

            var rect = WindowTools.GetWindowRect(hwnd);
            return ScreenShot(rect.X1, rect.Y1, rect.X2 - rect.X1, rect.Y2 - rect.Y1);
        }
        
        /// <summary>
        /// 对指定坐标范围内屏幕截图
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">截图宽</param>
        /// <param name="height">截图高</param>
        /// <returns></returns>
        public static Bitmap ScreenShot(int x, int y, int width, int height)
        {
            // Captures from the whole display, so any window on top of the area is captured too.
            IntPtr hscrdc = Gdi32.CreateDC("DISPLAY", null, null, 0);
            Graphics g1 = Graphics.FromHdc(hscrdc);
            // Width or height of zero or less makes the Bitmap constructor throw.
            Bitmap bmp = new Bitmap(width, height, g1);
            Graphics g0 = Graphics.FromImage(bmp);
            IntPtr hsrc = g1.GetHdc();
            IntPtr hdest = g0.GetHdc();
            Gdi32.BitBlt(hdest, 0, 0, width, height, hsrc, x, y, NativeValues.SRCCOPY);
            g1.ReleaseHdc(hsrc);
            g0.ReleaseHdc(hdest);
            g0.Dispose();
            g1.Dispose();
            // The display DC is deleted once nothing draws from it.
            Gdi32.DeleteDC(hscrdc);

            return bmp;
        }

        /// <summary>
        /// 获取指定坐标像素颜色
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static Color GetPixelColor(int x, int y)
        {
            // A one-pixel capture at the given screen point.
            using var bitmap = ScreenShot(x, y, 1, 1);
            return bitmap.GetPixel(0, 0);
        }


        public static List<Pixel> GetPixels(IntPtr hwnd, Color color, int waitTime = 200)
        {
            if (hwnd == IntPtr.Zero)
                return null;

            User32.ShowWindow(hwnd, ShowWindowFlags.SW_SHOWNORMAL);
            User32.SetForegroundWindow(hwnd);
            Thread.Sleep(waitTime);

            var rect = WindowTools.GetWindowRect(hwnd);
            return GetPixels(rect.X1, rect.Y1, rect.X2 - rect.X1, rect.Y2 - rect.Y1, color);
        }

        public static List<Pixel> GetPixels(int x, int y, int width, int height, Color color)
        {
            using var bitmap = ScreenShot(x, y, width, height);
            return GetPixels(bitmap, color);
        }

        public static List<Pixel> GetPixels(Bitmap bmp, Color color)
        {
            var result = new List<Pixel>();
            for (var i = 0; i < bmp.Height; i++)
            {
                for (var j = 0; j < bmp.Width; j++)
                {
                    var pixelColor = bmp.GetPixel(j, i);
                    // Compared by ARGB value, since Color equality also compares named-colour state
                    // and a named colour like Color.Red would never equal a captured pixel.
                    if (pixelColor.ToArgb() == color.ToArgb())
                        result.Add(new Pixel { Point = new Point(j, i), Color = pixelColor });
                }
            }

            return result;
        }

        #endregion
    }
}
