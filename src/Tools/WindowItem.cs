using System;
using System.Collections.Generic;
using Win32ApiUtils.Tools;

namespace Win32ApiUtils.Tools
{
    public class WindowItem
    {
        public string? Caption { get; set; }
        public string? ClassName { get; set; }
        public IntPtr Handle { get; set; }
        public IntPtr ParentHandle { get; set; }
        public WindowItem? ParentWindowItem { get; set; }
        /// <summary>
        /// Children are filled only through the parent-taking constructor, which appends each new
        /// item to its parent.
        /// </summary>
        public List<WindowItem> Children { get; set; } = new List<WindowItem>();

        private void AddChild(WindowItem son)
        {
            this.Children.Add(son);
        }

        public WindowItem() { }

        public WindowItem(IntPtr hwnd, IntPtr pHwnd, WindowItem? pItem, string caption, string className)
        {
            this.Handle = hwnd;
            this.ParentHandle = pHwnd;
            this.ParentWindowItem = pItem;
            this.Caption = caption;
            this.ClassName = className;
            // Items built with a null parent stay roots and are added to no list.
            if (this.ParentWindowItem != null)
            {
                this.ParentWindowItem.AddChild(this);
            }
        }

        public override string ToString()
        {
            return $"h:{Handle} ph:{ParentHandle} tit:{Caption} cla:{ClassName}";
        }
    }
}
