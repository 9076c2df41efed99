using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share the screen, the focus and the cursor, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Win32ApiUtils.Tests
{
    /// <summary>
    /// Shows the forms that the tests automate and pumps their messages.
    /// </summary>
    public static class Shown
    {
        public static T Form<T>(T form) where T : Form
        {
            form.StartPosition = FormStartPosition.Manual;
            form.Show();
            form.BringToFront();
            form.Activate();
            Pump();
            return form;
        }

        /// <summary>
        /// Lets input and posted messages reach the windows of this thread.
        /// </summary>
        public static void Pump()
        {
            for (var i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
