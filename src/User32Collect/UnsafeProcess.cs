using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Win32ApiUtils.User32Collect;

namespace Win32ApiUtils.User32Collect
{
    /// <summary>
    /// Reads window class names and captions through raw unmanaged buffers instead of StringBuilder
    /// marshalling.
    /// </summary>
    public class UnsafeProcess
    {
        /// <summary>
        /// 快速获取指定句柄的类名
        /// </summary>
        /// <param name="hwnd">句柄</param>
        /// <returns></returns>
        public static unsafe string GetClassText(nint hwnd)
        {
            string result = string.Empty;
            var length = 512;

            var ptrBuffer = Marshal.AllocHGlobal(length);

            try
            {
                // The buffer is zeroed so the string constructor below always finds a terminator,
                // even if GetClassName writes nothing.
                Unsafe.InitBlock(ptrBuffer.ToPointer(), 0, (uint)length);
                // The buffer is 512 bytes, so at most 256 UTF-16 chars fit; the length passed is
                // the byte count.
                User32.GetClassName(hwnd, (char*)ptrBuffer, length);
                result = new string((char*)ptrBuffer);
            }
            finally
            {
                Marshal.FreeHGlobal(ptrBuffer);
            }

            return result;
        }

        /// <summary>
        /// 快速获取指定句柄的标题
        /// </summary>
        /// <param name="hwnd">窗口句柄指针</param>
        /// <returns></returns>
        public static unsafe string GetCaptionText(nint hwnd)
        {
            string result = string.Empty;
            // Two extra bytes leave room for the terminator; an empty title gives a 2-byte buffer.
            var length = User32.GetWindowTextLength(hwnd) + 2;

            var ptrBuffer = Marshal.AllocHGlobal(length);

            try
            {
                Unsafe.InitBlock(ptrBuffer.ToPointer(), 0, (uint)length);
                // The length may be larger than the text (another process's window gives twice
                // the char count), so only the bytes that GetWindowText copies are decoded, as
                // code page 936.
                var copied = User32.GetWindowText(hwnd, (char*)ptrBuffer, length);
                result = new string((sbyte*)ptrBuffer, 0, copied, Encoding.GetEncoding(936));
            }
            finally
            {
                Marshal.FreeHGlobal(ptrBuffer);
            }

            return result;
        }
    }
}
