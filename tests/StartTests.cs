/*
 * Shows a fresh viewer and checks its starting layout: an empty grid, one bottom panel holding two
 * buttons, a status bar whose five items carry their first texts in order, and the window title.
 */
using System.Linq;
using System.Windows.Forms;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class StartTests
    {
        [Fact]
        public void ViewerStartsWithEmptyGridBottomPanelAndStatusBar()
        {
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                // Single fails if the form holds no grid or several grids among its direct
                // controls.
                DBDataGrid grid = viewer.Controls.OfType<DBDataGrid>().Single();
                Assert.Equal(0, grid.RowCount);
                BorderPanel bottom = viewer.Controls.OfType<BorderPanel>().Single();
                Assert.Equal(2, bottom.Controls.OfType<Button>().Count());
                StatusStrip status = viewer.Controls.OfType<StatusStrip>().Single();
                Assert.Equal(new[] { "[4147]|*", "[4188]|*", "[4207]|*", "[4228]|*", "[4132]|*" },
                    status.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                Assert.Equal("[5360]|*", viewer.Text);
                viewer.Close();
            }
        }
    }
}
