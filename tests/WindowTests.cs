using System;
using System.IO;
using System.Windows.Forms;
using Win32ApiUtils.Tools;
using Win32ApiUtils.User32Collect;
using Xunit;

namespace Win32ApiUtils.Tests
{
    public class WindowTests
    {
        [Fact]
        public void ClassNameAndChineseCaptionComeBack()
        {
            using var form = Shown.Form(new Form { Text = "测试窗口 Test" });

            Assert.StartsWith("WindowsForms10.Window", UnsafeProcess.GetClassText(form.Handle));
            Assert.Equal("测试窗口 Test", UnsafeProcess.GetCaptionText(form.Handle));
        }

        [Fact]
        public void ChildJoinsItsParentAndRootStaysAlone()
        {
            var root = new WindowItem((IntPtr)1, IntPtr.Zero, null, "root", "A");
            var child = new WindowItem((IntPtr)2, (IntPtr)1, root, "child", "B");

            Assert.Same(child, Assert.Single(root.Children));
            Assert.Empty(child.Children);
            Assert.Equal("h:2 ph:1 tit:child cla:B", child.ToString());
        }

        [Fact]
        public void FileIsOccupiedWhileHeldWithoutSharing()
        {
            var path = Path.GetTempFileName();
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(FileTools.IsFileOccupied(path));
            }

            Assert.False(FileTools.IsFileOccupied(path));
            File.Delete(path);
            // A missing file counts as occupied, since the open fails.
            Assert.True(FileTools.IsFileOccupied(path));
        }
    }
}
