using System;
using System.Runtime.InteropServices;

namespace Win32ApiUtils.Gdi32Collect
{
    /// <summary>
    /// gdi32.dll functions for reading device capabilities and copying screen pixels.
    /// </summary>
    public static class Gdi32
    {
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceCapFlags nIndex);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, int rop);
    }

    public enum DeviceCapFlags
    {
        /// <summary>
        /// The physical height of the desktop in pixels.
        /// </summary>
        DESKTOPVERTRES = 117
    }

    public static class NativeValues
    {
        /// <summary>
        /// Raster operation that copies the source straight to the destination.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;
    }
}
