using System;
using System.Drawing;
using System.Windows.Forms;
using Win32ApiUtils.Tools;
using Xunit;

namespace Win32ApiUtils.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void CoveringWindowIsFound()
        {
            using var below = Shown.Form(new Form { Location = new Point(100, 100), Size = new Size(300, 200) });
            using var above = Shown.Form(new Form { Location = new Point(200, 150), Size = new Size(300, 200) });

            Assert.Equal(above.Handle, DisplayTools.IsOverLapped(below.Handle));
            Assert.Equal(IntPtr.Zero, DisplayTools.IsOverLapped(above.Handle));

            above.Location = new Point(500, 400);
            Shown.Pump();
            Assert.Equal(IntPtr.Zero, DisplayTools.IsOverLapped(below.Handle));
        }

        [Fact]
        public void ScalingIsOneAtNinetySixDpi()
        {
            Assert.Equal(1.0, DisplayTools.GetScreenScalingFactor());
        }

        [Fact]
        public void ScreenShotHoldsTheWindowsColour()
        {
            var colour = Color.FromArgb(10, 200, 30);
            using var form = Shown.Form(new Form { Location = new Point(50, 60), Size = new Size(240, 160), BackColor = colour });
            var client = form.RectangleToScreen(form.ClientRectangle);
            var window = WindowTools.GetWindowRect(form.Handle);

            using var byWindow = DisplayTools.ScreenShot(form.Handle);
            Assert.Equal(new Size(window.X2 - window.X1, window.Y2 - window.Y1), byWindow.Size);
            Assert.Equal(colour, byWindow.GetPixel(client.X - window.X1 + 5, client.Y - window.Y1 + 5));

            using var byArea = DisplayTools.ScreenShot(client.X, client.Y, client.Width, client.Height);
            Assert.Equal(client.Size, byArea.Size);
            // Frames capture as black without a window manager, so only the client area is compared.
            Assert.Equal(client.Width * client.Height, DisplayTools.GetPixels(byArea, colour).Count);
            Assert.Equal(colour, DisplayTools.GetPixelColor(client.X + 10, client.Y + 10));

            var pixels = DisplayTools.GetPixels(form.Handle, colour);
            Assert.Equal(client.Width * client.Height, pixels.Count);
            Assert.Equal(new Point(client.X - window.X1, client.Y - window.Y1), pixels[0].Point);

            // A named colour matches pixels of the same value.
            using var red = new Bitmap(2, 1);
            red.SetPixel(1, 0, Color.FromArgb(255, 0, 0));
            Assert.Equal(new Point(1, 0), Assert.Single(DisplayTools.GetPixels(red, Color.Red)).Point);

            // Each capture gives its display DC back: Wine's GDI holds about 32,700 handles.
            for (var i = 0; i < 33000; i++)
                DisplayTools.ScreenShot(0, 0, 1, 1).Dispose();

            Assert.Null(DisplayTools.ScreenShot(IntPtr.Zero));
            Assert.Null(DisplayTools.GetPixels(IntPtr.Zero, colour));
        }
    }
}
