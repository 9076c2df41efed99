using System;
using System.Runtime.InteropServices;

namespace Win32ApiUtils.Kernel32Collect
{
    /// <summary>
    /// kernel32.dll functions for opening files and reaching another process's memory.
    /// </summary>
    public static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern int _lopen(string lpPathName, int iReadWrite);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll")]
        public static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        /// <summary>
        /// Returns the address as an int, which holds only in a 32-bit process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, int dwSize,
            AllocationFlags flAllocationType, AllocationProtectFlags flProtect);

        [DllImport("kernel32.dll")]
        public static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, int dwSize, FreeFlags dwFreeType);

        [DllImport("kernel32.dll")]
        public static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer,
            int nSize, ref uint lpNumberOfBytesWritten);

        [DllImport("kernel32.dll")]
        public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer,
            int nSize, ref uint lpNumberOfBytesRead);
    }

    [Flags]
    public enum AllocationFlags
    {
        MEM_COMMIT = 0x1000,
        MEM_RESERVE = 0x2000
    }

    public enum AllocationProtectFlags
    {
        PAGE_READWRITE = 0x04
    }

    public enum FreeFlags
    {
        MEM_RELEASE = 0x8000
    }
}
