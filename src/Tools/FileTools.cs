using Win32ApiUtils.Kernel32Collect;

namespace Win32ApiUtils.Tools
{
    public static class FileTools
    {
        public static readonly int HFILE_ERROR = -1;

        public static bool IsFileOccupied(string filePath)
        {
            // 0x42 asks for read-write access with exclusive sharing, so the open fails when
            // another handle is open on the file.
            int vHandle = Kernel32._lopen(filePath, 0x42);
            Kernel32.CloseHandle(vHandle);
            // A failed open also counts as occupied, e.g. for a missing file.
            return vHandle == HFILE_ERROR;
        }
    }
}
