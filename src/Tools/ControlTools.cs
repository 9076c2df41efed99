using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Win32ApiUtils.Kernel32Collect;
using Win32ApiUtils.User32Collect;

namespace Win32ApiUtils.Tools
{
    public static class ControlTools
    {
        public const int LVIF_TEXT = 0x0001;
        public const int HDI_TEXT = 0x0002;

        public const int TVGN_ROOT = 0;
        public const int TVGN_NEXT = 1;
        public const int TVGN_PREVIOUS = 2;
        public const int TVGN_PARENT = 3;
        public const int TVGN_CHILD = 4;
        public const int TVGN_FIRSTVISIBLE = 5;
        public const int TVGN_NEXTVISIBLE = 6;
        public const int TVGN_PREVIOUSVISIBLE = 7;
        public const int TVGN_DROPHILITE = 8;
        public const int TVGN_CARET = 9;
        public const int TVGN_LASTVISIBLE = 10;
        const int TVM_SELECTITEM = 0x110B;//selitem message id

        public const int TVIF_TEXT = 0x0001;
        public const int TVIF_IMAGE = 0x0002;
        public const int TVIF_PARAM = 0x0004;
        public const int TVIF_STATE = 0x0008;
        public const int TVIF_HANDLE = 0x0010;
        public const int TVIF_SELECTEDIMAGE = 0x0020;
        public const int TVIF_CHILDREN = 0x0040;
        public const int TVIF_INTEGRAL = 0x0080;

        /// <summary>
        /// 获取下拉框的所有值
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public static unsafe List<string> CBB_GetValues(nint hwnd)
        {
            var CB_GETCOUNT = 0x0146;
            var CB_GETLBTEXT = 0x148;
            var CB_GETLBTEXTLEN = 0x149;
            // CB_GETCOUNT returns the item count, or a negative error value, which makes the loop
            // run zero times.
            var count = User32.SendMessage(hwnd, CB_GETCOUNT, 0, "");

            var values = new List<string>();
            for (var i = 0; i < count; i++)
            {
                // CB_GETLBTEXT takes no length, so each item's buffer is sized by CB_GETLBTEXTLEN
                // (bytes of the ANSI text) plus the terminator.
                var bytes = new byte[User32.SendMessage(hwnd, CB_GETLBTEXTLEN, i, 0) + 1];
                fixed (byte* ptr = bytes)
                {
                    // The buffer pointer is cast to int, which holds only in a 32-bit process.
                    User32.SendMessage(hwnd, CB_GETLBTEXT, i, (int)ptr);
                }

                var str = Encoding.GetEncoding("GB2312").GetString(bytes);
                // Trailing zero bytes from the fixed-size buffer are stripped rather than cut at
                // the first terminator.
                str = str.Replace("\0", "");
                values.Add(str);
            }
            return values;
        }

        /// <summary>
        /// 选中下拉框中的某一项
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="index"></param>
        public static void CBB_ChangeSelected(nint hwnd, int index)
        {
            var CB_SETCURSEL = 0x014E;
            // CB_SETCURSEL with index -1 clears the selection; it does not raise the
            // selection-change notification to the parent.
            User32.SendMessage(hwnd, CB_SETCURSEL, index, 0);
        }

        /// <summary>
        /// 获取表格的值
        /// </summary>
        /// <param name="hwnd">表格句柄</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="encoding">写入的编码</param>
        public static string LV_GetCellText(nint hwnd, int row, int col, Encoding encoding = null)
        {
            var LVM_GETITEM = 0x1000 + 75;
            // PROCESS_VM_OPERATION, VM_READ and VM_WRITE: the minimum needed to allocate, write
            // and read memory in the owner process.
            const int PROCESS_VM_ACCESS = (0x0008 | 0x0010 | 0x0020);
            User32.GetWindowThreadProcessId(hwnd, out var pid);
            var openProcess = Kernel32.OpenProcess(PROCESS_VM_ACCESS, false, pid);
            // The list view lives in another process, so LVITEM and its text buffer must sit in
            // that process's memory; one 4096-byte page holds both.
            var remoteAddress = Kernel32.VirtualAllocEx(openProcess, IntPtr.Zero, 4096, AllocationFlags.MEM_COMMIT | AllocationFlags.MEM_RESERVE, AllocationProtectFlags.PAGE_READWRITE);
            try
            {
                // Both arrays are pinned, as their addresses are handed to native calls.
                byte[] buffer = GC.AllocateArray<byte>(256, pinned: true);
                LVITEM[] ITEM = GC.AllocateArray<LVITEM>(1, pinned: true);
                ITEM[0].mask = LVIF_TEXT;
                ITEM[0].iItem = row;
                ITEM[0].iSubItem = col;
                // cchTextMax counts UTF-16 chars: 127 and the terminator fill the 256 bytes.
                ITEM[0].cchTextMax = buffer.Length / sizeof(char);
                // The text buffer is placed right after the struct in the same remote page, so one
                // allocation serves both.
                ITEM[0].pszText = remoteAddress + Marshal.SizeOf(typeof(LVITEM));

                uint nSize = 0;

                // ITEM is an array so UnsafeAddrOfPinnedArrayElement can give the struct's address
                // for the copy.
                Kernel32.WriteProcessMemory(openProcess, remoteAddress,
                    Marshal.UnsafeAddrOfPinnedArrayElement(ITEM, 0), Marshal.SizeOf(typeof(LVITEM)),
                    ref nSize);
                User32.SendMessage(hwnd, LVM_GETITEM, 0, remoteAddress);
                Kernel32.ReadProcessMemory(openProcess, remoteAddress + Marshal.SizeOf(typeof(LVITEM)),
                    Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0), buffer.Length, ref nSize);

                // The text is read as UTF-16, up to the terminator within the 256 bytes copied back.
                var result = Marshal.PtrToStringUni(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0));

                if (encoding != null)
                {
                    // Reinterprets the UTF-16 bytes under the given encoding, e.g. re-reading them
                    // as another code page.
                    return encoding.GetString(Encoding.Unicode.GetBytes(result));
                }

                return result;
            }
            finally
            {
                // Runs even if reading fails, so the remote page and process handle are not
                // leaked.
                Kernel32.VirtualFreeEx(openProcess, remoteAddress, 0, FreeFlags.MEM_RELEASE);
                Kernel32.CloseHandle(openProcess);
            }
        }


        public static TV_Item FindItem(this List<TV_Item> list, IntPtr hwnd)
        {
            return list.Find(item => item.Hwnd == hwnd);
        }

        public static TV_Item FindItem(this List<TV_Item> list, int hwnd)
        {
            return list.Find(item => item.Hwnd == hwnd);
        }

        public static TV_Item FindItem(this List<TV_Item> list, string text)
        {
            return list.Find(item => item.Text == text);
        }

        /// <summary>
        /// Walks the tree depth-first (child, then sibling, then ancestors' siblings) for up to
        /// TVM_GETCOUNT nodes, recording text, handle, parent and item rectangle.
        /// </summary>
        public static List<TV_Item> TV_GetData(IntPtr TreeViewHandle)
        {
            var result = new List<TV_Item>();

            User32.GetWindowThreadProcessId(TreeViewHandle, out var pid);
            const int PROCESS_VM_ACCESS = (0x0008 | 0x0010 | 0x0020);
            var openProcess = Kernel32.OpenProcess(PROCESS_VM_ACCESS, false, pid);
            int remoteAddress = Kernel32.VirtualAllocEx(openProcess, IntPtr.Zero, 4096, AllocationFlags.MEM_COMMIT | AllocationFlags.MEM_RESERVE, AllocationProtectFlags.PAGE_READWRITE);
            try
            {
                // 0x1105 is TVM_GETCOUNT; 0x110A is TVM_GETNEXTITEM, here with TVGN_ROOT to get
                // the first root item.
                int count = User32.SendMessage(TreeViewHandle, 0x1105, 0, 0);
                int hItem = User32.SendMessage(TreeViewHandle, 0x110A, TVGN_ROOT, 0);

                TV_Item lastParent = null;
                for (int i = 0; i < count; i++)
                {
                    byte[] buffer = GC.AllocateArray<byte>(256, pinned: true);
                    TVITEM[] ITEM = GC.AllocateArray<TVITEM>(1, pinned: true);
                    ITEM[0].mask = TVIF_TEXT;
                    ITEM[0].hItem = hItem;
                    ITEM[0].pszText = remoteAddress + Marshal.SizeOf(typeof(TVITEM));
                    ITEM[0].cchTextMax = buffer.Length;

                    uint nSize = 0;
                    Kernel32.WriteProcessMemory(openProcess, remoteAddress,
                        Marshal.UnsafeAddrOfPinnedArrayElement(ITEM, 0), Marshal.SizeOf(typeof(TVITEM)),
                        ref nSize);
                    // 0x110C is TVM_GETITEM, filling the remote TVITEM and its text buffer.
                    User32.SendMessage(TreeViewHandle, 0x110C, 0, remoteAddress);
                    Kernel32.ReadProcessMemory(openProcess, remoteAddress + Marshal.SizeOf(typeof(TVITEM)),
                        Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0), buffer.Length, ref nSize);

                    // Tree text is decoded as ANSI, unlike the UTF-16 read used for list views.
                    string text = Marshal.PtrToStringAnsi(
                        Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0));

                    //获取矩形
                    buffer = GC.AllocateArray<byte>(256, pinned: true);
                    BitConverter.TryWriteBytes(buffer, hItem);
                    // 0x1104 is TVM_GETITEMRECT; its RECT goes past the 256-byte text area in the
                    // same page, and the tree view reads the item's handle from its first bytes.
                    var rectAddr = remoteAddress + Marshal.SizeOf(typeof(TVITEM)) + buffer.Length;
                    Kernel32.WriteProcessMemory(openProcess, rectAddr,
                        Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0), sizeof(int), ref nSize);
                    User32.SendMessage(TreeViewHandle, 0x1104, 0, rectAddr);
                    Kernel32.ReadProcessMemory(openProcess,
                        rectAddr,
                        Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0), buffer.Length, ref nSize);

                    var rect = Marshal.PtrToStructure<RECT>(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0));

                    var item = new TV_Item(text, hItem, lastParent, rect);
                    result.Add(item);

                    if (TreeViewHandle == IntPtr.Zero || hItem == 0)
                        break;

                    // TVGN_CHILD first: if the item has a child, the current item becomes the
                    // parent for the next one.
                    var next = User32.SendMessage(TreeViewHandle, 0x110A, TVGN_CHILD, hItem);
                    lastParent = item;

                    if (next == 0)
                    {
                        // With no child, the next sibling shares the current item's parent.
                        next = User32.SendMessage(TreeViewHandle, 0x110A, TVGN_NEXT, hItem);
                        lastParent = result.FindItem(lastParent?.Parent?.Hwnd ?? IntPtr.Zero);
                    }

                    var tempItem = hItem;
                    // With no sibling either, climb with TVGN_PARENT until an ancestor has a next
                    // sibling; reaching the root with none ends the walk.
                    while (next == 0 && tempItem != 0)
                    {
                        //查找父节点
                        tempItem = User32.SendMessage(TreeViewHandle, 0x110A, TVGN_PARENT, tempItem);
                        next = User32.SendMessage(TreeViewHandle, 0x110A, TVGN_NEXT, tempItem);
                        lastParent = result.FindItem(result.FindItem(tempItem)?.Parent?.Hwnd ?? IntPtr.Zero);
                    }
                    hItem = next;
                }
            }
            finally
            {
                // Allocation failure returns 0, so only a real address is freed.
                if (remoteAddress != 0)
                    Kernel32.VirtualFreeEx(openProcess, remoteAddress, 0, FreeFlags.MEM_RELEASE);
                Kernel32.CloseHandle(openProcess);
            }
            return result;
        }
        
        /// <summary>
        /// 激活TreeView中的某个节点
        /// </summary>
        /// <param name="tvHand">treeview的hwnd</param>
        /// <param name="itemHwnd">节点的hwnd,可以用TV_GetData获取</param>
        /// <returns></returns>
        public static bool TreeView_SelectItem(IntPtr tvHand, IntPtr itemHwnd)
        {
            try
            {
                // TVGN_CARET makes the item the selected one; the handle is truncated to 32 bits
                // by ToInt32.
                var result = User32.SendMessage(tvHand, TVM_SELECTITEM, TVGN_CARET, itemHwnd.ToInt32());
                if (0 == result)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        

        /// <summary>
        /// Field order and sizes must match the native layout, since the struct is copied byte for
        /// byte into the other process.
        /// </summary>
        public struct LVITEM
        {
            public int mask;
            public int iItem;
            public int iSubItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
        };

        public struct TVITEM
        {
            public int mask;
            public nint hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public nint lParam;
            public nint HTreeItem;
        }

        public class TV_Item
        {
            public string Text { get; set; }
            public nint Hwnd { get; set; }
            public TV_Item Parent { get; set; }
            public RECT Rect { get; set; }

            public TV_Item(string text, nint hwnd, TV_Item parent, RECT rect)
            {
                Text = text;
                Hwnd = hwnd;
                Parent = parent;
                Rect = rect;
            }
        }
#region 时间控件
        /// <summary>
        /// 获取时间控件的时间
        /// </summary>
        /// <param name="hwnd">时间控件句柄</param>
        /// <returns></returns>
        public static DateTime DTP_GetDate(nint hwnd)
        {
            // On parse failure TryParse leaves dt as DateTime.MinValue, which is returned.
            DateTime.TryParse(WindowTools.GetText(hwnd), out var dt);
            return dt;
        }

        /// <summary>
        /// 设置时间控件的时间
        /// </summary>
        /// <param name="hwnd">时间控件句柄</param>
        /// <returns></returns>
        /// <param name="dt">需要更改的时间</param>
        /// <param name="needRight">指示是否需要对右键盘符按键,默认开启,关闭请禁用此参数</param>
        /// <param name="waitMS">按键等待时间,物理时间控件需要</param>
        public static void DTP_SetDate(nint hwnd, DateTime dt, bool needRight = true, int waitMS = 1000)
        {
            User32.SetForegroundWindow(hwnd);
            User32.GetWindowRect(hwnd, out var rect);
            // Clicking 12 pixels in from the left edge, past the border, puts focus on the year
            // field before typing.
            MouseTools.MouseClick(rect.X1 + 12, rect.Y1 + 2, hwnd);
            KeyboardTools.SendString(dt.Year.ToString());
            Thread.Sleep(waitMS);
            if (needRight)
                KeyboardTools.PressKey(Keys.Right, hwnd, 200);
            // Month and day are zero-padded to two digits so each field takes exactly two
            // keystrokes.
            KeyboardTools.SendString(dt.Month.ToString("D2"));
            Thread.Sleep(waitMS);
            if (needRight)
                KeyboardTools.PressKey(Keys.Right, hwnd, 200);
            KeyboardTools.SendString(dt.Day.ToString("D2"));
        }
        #endregion
    }
}
