using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Win32ApiUtils.Tools;
using Xunit;

namespace Win32ApiUtils.Tests
{
    public class InputTests
    {
        [Fact]
        public void TextAndKeysArrive()
        {
            var box = new TextBox { Width = 200 };
            using var form = Shown.Form(new Form { Controls = { box } });

            KeyboardTools.InputText(box.Handle, "设置 text");
            Assert.Equal("设置 text", box.Text);

            box.Clear();
            box.Focus();
            KeyboardTools.PressKey(Keys.A, box.Handle);
            KeyboardTools.PressKeyCombination(Keys.ShiftKey, Keys.B, box.Handle);
            KeyboardTools.SendString("Xy9#文");
            Shown.Pump();
            Assert.Equal("aBXy9#文", box.Text);
        }

        [Fact]
        public void MessageClicksArrive()
        {
            var clicks = 0;
            var rightButton = "";
            var button = new Button();
            button.Click += (_, _) => clicks++;
            var panel = new Panel { Location = new Point(0, 50), Size = new Size(100, 50) };
            panel.MouseDown += (_, e) => rightButton += $"down {e.Button} ";
            panel.MouseUp += (_, e) => rightButton += $"up {e.Button}";
            using var form = Shown.Form(new Form { Controls = { button, panel } });

            MouseTools.SendClick(button.Handle, 50);
            MouseTools.SendRClick(panel.Handle, 50);
            Shown.Pump();

            Assert.Equal(1, clicks);
            Assert.Equal("down Right up Right", rightButton);
        }

        [Fact]
        public void ScreenClicksArrive()
        {
            var events = "";
            var panel = new Panel { Size = new Size(100, 100), BackColor = Color.White };
            panel.Click += (_, _) => events += "click ";
            panel.DoubleClick += (_, _) => events += "double ";
            panel.MouseUp += (_, e) => events += e.Button == MouseButtons.Right ? "right" : "";
            using var form = Shown.Form(new Form { Location = new Point(100, 100), Controls = { panel } });
            var centre = panel.PointToScreen(new Point(50, 50));

            MouseTools.MouseClick(centre.X, centre.Y, form.Handle, 100);
            Shown.Pump();
            Assert.Equal("click ", events);

            // Wait past the double-click time, so that the next click starts afresh.
            Thread.Sleep(600);
            events = "";
            MouseTools.MouseDoubleClick(centre.X, centre.Y, form.Handle, 100);
            Shown.Pump();
            Assert.Contains("double ", events);

            events = "";
            MouseTools.MouseRightClick(centre.X, centre.Y, form.Handle, 100);
            Shown.Pump();
            // A right button up raises Click too.
            Assert.EndsWith("right", events);
        }
    }
}
