using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace SnapView.Tests
{
    public class WindowStateTests
    {
        [Fact]
        public void NextStartRestoresBoundsAndState()
        {
            Rectangle bounds = new Rectangle(37, 41, 700, 500);
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                viewer.Bounds = bounds;
                Application.DoEvents();
                viewer.Close();
            }
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                Assert.Equal(bounds, viewer.Bounds);
                Assert.Equal(FormWindowState.Normal, viewer.WindowState);
                viewer.Close();
            }

            // Mono reads a shown window's state back from the window manager, and Xvfb has none,
            // so the maximized close and start run the form's own handlers before it is shown.
            using (BririLor.SnapView viewer = new BririLor.SnapView())
            {
                viewer.WindowState = FormWindowState.Maximized;
                viewer.Bounds = new Rectangle(5, 5, 900, 600);
                Ui.Call(viewer, "SnapView_Closing", viewer, new FormClosingEventArgs(CloseReason.UserClosing, false));
            }
            using (BririLor.SnapView viewer = new BririLor.SnapView())
            {
                Ui.Call(viewer, "SnapView_Load", viewer, System.EventArgs.Empty);
                Assert.Equal(FormWindowState.Maximized, viewer.WindowState);
                Assert.Equal(bounds, viewer.Bounds);
            }
        }

        [Fact]
        public void CloseIsRefusedWhileAFileIsRead()
        {
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            using (Timer timer = new Timer())
            {
                // The timer is due before the open starts, so it fires at the open's first yield.
                bool closed = false;
                timer.Interval = 1;
                timer.Tick += (s, e) => { timer.Stop(); closed = true; viewer.Close(); };
                timer.Start();
                System.Threading.Thread.Sleep(50);
                Assert.Null(Ui.Open(viewer, Snapshots.Write(false))[1]);
                Assert.True(closed);
                Assert.True(viewer.Visible);
                viewer.Close();
                Assert.False(viewer.Visible);
            }
        }
    }
}
