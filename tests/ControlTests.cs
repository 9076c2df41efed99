using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Win32ApiUtils.Tools;
using Xunit;

namespace Win32ApiUtils.Tests
{
    public class ControlTests
    {
        [Fact]
        public void ComboBoxItemsAreReadAndSelected()
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            // An item of 48 bytes or more too.
            var longItem = new string('x', 20) + "很长的项目名称" + new string('y', 30);
            combo.Items.AddRange(new object[] { "one", "第二项", "three", longItem });
            using var form = Shown.Form(new Form { Controls = { combo } });

            Assert.Equal(new[] { "one", "第二项", "three", longItem }, ControlTools.CBB_GetValues(combo.Handle));
            ControlTools.CBB_ChangeSelected(combo.Handle, 2);
            Assert.Equal(2, combo.SelectedIndex);
            // A window that is no combo box answers CB_GETCOUNT with no items.
            Assert.Empty(ControlTools.CBB_GetValues(form.Handle));
        }

        [Fact]
        public void ListViewCellTextComesBack()
        {
            var list = new ListView { View = View.Details, Columns = { "A", "B" } };
            list.Items.Add(new ListViewItem(new[] { "a0", "b0" }));
            list.Items.Add(new ListViewItem(new[] { "a1", "单元格" }));
            var longText = new string('z', 200);
            list.Items.Add(new ListViewItem(new[] { "a2", longText }));
            using var form = Shown.Form(new Form { Controls = { list } });

            Assert.Equal("a0", ControlTools.LV_GetCellText(list.Handle, 0, 0));
            Assert.Equal("单元格", ControlTools.LV_GetCellText(list.Handle, 1, 1));
            // A long cell comes back cut to the 127 chars that the buffer holds.
            Assert.Equal(longText.Substring(0, 127), ControlTools.LV_GetCellText(list.Handle, 2, 1));
            // The UTF-16 bytes are read again under the given encoding.
            Assert.Equal(Encoding.BigEndianUnicode.GetString(Encoding.Unicode.GetBytes("b0")),
                ControlTools.LV_GetCellText(list.Handle, 0, 1, Encoding.BigEndianUnicode));
        }

        [Fact]
        public void TreeViewNodesAreReadFoundAndSelected()
        {
            var tree = new TreeView { Size = new Size(200, 150) };
            var root = tree.Nodes.Add("root");
            var child = root.Nodes.Add("child");
            var grandChild = child.Nodes.Add("grandchild");
            var second = tree.Nodes.Add("second");
            using var form = Shown.Form(new Form { Controls = { tree } });
            tree.ExpandAll();

            var items = ControlTools.TV_GetData(tree.Handle);

            var nodes = new[] { root, child, grandChild, second };
            Assert.Equal(new[] { "root", "child", "grandchild", "second" }, items.ConvertAll(item => item.Text));
            Assert.Equal(Array.ConvertAll(nodes, node => node.Handle), items.ConvertAll(item => item.Hwnd).ToArray());
            Assert.Null(items[0].Parent);
            Assert.Same(items[0], items[1].Parent);
            Assert.Same(items[1], items[2].Parent);
            Assert.Null(items[3].Parent);
            for (var i = 0; i < nodes.Length; i++)
            {
                // Each item's row rectangle, the whole width of the tree.
                Assert.Equal(nodes[i].Bounds.Top, items[i].Rect.Y1);
                Assert.Equal(nodes[i].Bounds.Bottom, items[i].Rect.Y2);
                Assert.True(items[i].Rect.X2 > items[i].Rect.X1);
            }

            Assert.Same(items[2], items.FindItem("grandchild"));
            Assert.Same(items[3], items.FindItem(second.Handle));
            Assert.Same(items[1], items.FindItem((int)child.Handle));
            Assert.True(ControlTools.TreeView_SelectItem(tree.Handle, items[2].Hwnd));
            Assert.Same(grandChild, tree.SelectedNode);
        }

        [Fact]
        public void DatePickerIsReadAndSet()
        {
            var picker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd", Value = new DateTime(2024, 3, 5)
            };
            using var form = Shown.Form(new Form { Controls = { picker } });

            Assert.Equal(new DateTime(2024, 3, 5), ControlTools.DTP_GetDate(picker.Handle));

            ControlTools.DTP_SetDate(picker.Handle, new DateTime(2021, 7, 9), waitMS: 200);
            Shown.Pump();
            Assert.Equal(new DateTime(2021, 7, 9), picker.Value.Date);

            // Text that does not parse gives the code's fallback.
            picker.CustomFormat = "'day' dd";
            Assert.Equal(DateTime.MinValue, ControlTools.DTP_GetDate(picker.Handle));
        }
    }
}
