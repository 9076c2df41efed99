using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using Win32ApiUtils.Tools;
using Win32ApiUtils.User32Collect;

// Starts notepad, reads its window, types a line into it and takes a screenshot of it.
Console.OutputEncoding = Encoding.UTF8;
var notepad = Process.Start("notepad.exe");
notepad.WaitForInputIdle();
while (notepad.MainWindowHandle == IntPtr.Zero)
{
    Thread.Sleep(100);
    notepad.Refresh();
}

var hwnd = notepad.MainWindowHandle;
var rect = WindowTools.GetWindowRect(hwnd);
Console.WriteLine($"class name: {UnsafeProcess.GetClassText(hwnd)}");
Console.WriteLine($"caption: {UnsafeProcess.GetCaptionText(hwnd)}");
Console.WriteLine($"rectangle: ({rect.X1}, {rect.Y1}) - ({rect.X2}, {rect.Y2})");

User32.SetForegroundWindow(hwnd);
KeyboardTools.SendString("Hello from Win32ApiUtils!");
Thread.Sleep(500);

var path = Path.Combine(AppContext.BaseDirectory, "notepad.png");
using (var screenshot = DisplayTools.ScreenShot(hwnd))
{
    screenshot.Save(path, ImageFormat.Png);
}
Console.WriteLine($"screenshot: {path}");

notepad.Kill();
