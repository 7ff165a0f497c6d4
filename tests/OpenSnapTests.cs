/*
 * Opens snapshot files written by Snapshots in a shown viewer and checks its private labels,
 * status items and grid through reflection. A signed file fills every label, status item and
 * column, while a blind file hides the three signed-only status items. A wrong store type, a
 * changed byte or plain text must each raise a box with the store's reason and leave the grid
 * empty. A good file must still open after those failures.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class OpenSnapTests
    {
        /// <summary>
        /// Status items are ToolStripItems and labels are Controls, so the field's type decides
        /// where Text is read from.
        /// </summary>
        private static string Text(BririLor.SnapView viewer, string name)
        {
            object control = Ui.Field<object>(viewer, name);
            return control is ToolStripItem ? ((ToolStripItem)control).Text : ((Control)control).Text;
        }

        private static bool Shown(BririLor.SnapView viewer, string name)
        {
            return Ui.Field<ToolStripItem>(viewer, name).Visible;
        }

        [Fact]
        public void SignedSnapshotShowsLabelsStatusColumnsAndRows()
        {
            string path = Snapshots.Write(false);
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                // Index 1 is the message of any box the open raised; null means none showed.
                Assert.Null(Ui.Open(viewer, path)[1]);

                Assert.Equal("Spring count", Text(viewer, "lbHeader"));
                Assert.Equal("Warehouse[4517]|*SEQ-4[4522]|*", Text(viewer, "lbType"));
                Assert.Equal("Store", Text(viewer, "lbVersion"));
                Assert.Equal("[4288]|*" + Path.GetFileName(path), viewer.Text);
                // Joins the short 12 and the decimal 345.67 written after Warehouse.
                Assert.Equal("[4450]|*12[4475]|*345.67", Text(viewer, "sbPostBook"));
                // Shows the two shorts written after SEQ-4, 2 and 5.
                Assert.Equal("[4484]|*2[708]|*5", Text(viewer, "sbSigned"));
                Assert.Equal("[4495]|*2024[4514]|*03[4514]|*05abc", Text(viewer, "sbOperation"));
                // The count is the written row total, 2, not the grid's three rows.
                Assert.Equal("[4525]|*" + 2.ToString("[4383]|*"), Text(viewer, "sbRows"));
                Assert.Equal("[4132]|*" + Snapshots.Taken.ToString("[4339]|*"), Text(viewer, "sbWhen"));
                Assert.True(Shown(viewer, "sbPostBook") && Shown(viewer, "sbSigned") && Shown(viewer, "sbOperation"));

                DBDataGrid grid = Ui.Field<DBDataGrid>(viewer, "dgGrid");
                Assert.Equal(Snapshots.Headers, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray());
                Assert.Equal(Snapshots.Widths, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Width).ToArray());
                Assert.Equal(new[] { DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight },
                    grid.Columns.Cast<DataGridViewColumn>().Select(c => c.DefaultCellStyle.Alignment).ToArray());
                Assert.Equal(40, grid.RowHeadersWidth);
                // Two data rows plus the capstone Total row.
                Assert.Equal(3, grid.RowCount);
                string[][] cells = Enumerable.Range(0, 3).Select(r => Enumerable.Range(0, 3).Select(c => (string)grid.Rows[r].Cells[c].Value).ToArray()).ToArray();
                Assert.Equal(new[] { "Apple", "7", "1.50" }, cells[0]);
                // The tab stays inside the cell; only U+0001 splits a row into cells.
                Assert.Equal(new[] { "Pear", "3", "left\tright" }, cells[1]);
                Assert.Equal(new[] { "Total", "10", "6.00" }, cells[2]);
                viewer.Close();
            }
        }

        [Fact]
        public void BlindSnapshotHidesSignedStatus()
        {
            string path = Snapshots.Write(true);
            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                Assert.Null(Ui.Open(viewer, path)[1]);

                Assert.Equal("[4404]|*", Text(viewer, "lbType"));
                Assert.Equal("[4411]|*", Text(viewer, "lbVersion"));
                Assert.Equal("[4360]|*" + 2.ToString("[4383]|*"), Text(viewer, "sbRows"));
                Assert.False(Shown(viewer, "sbPostBook") || Shown(viewer, "sbSigned") || Shown(viewer, "sbOperation"));
                Assert.Equal(3, Ui.Field<DBDataGrid>(viewer, "dgGrid").RowCount);
                viewer.Close();
            }
        }

        [Fact]
        public void UnreadableFilesShowTheStoreReasonAndLeaveTheViewerUsable()
        {
            string otherType = Snapshots.Write(false, DataStore.StorageType.Generic);
            string changed = Snapshots.Write(false);
            byte[] bytes = File.ReadAllBytes(changed);
            // Changing only the last byte makes the store fail its CRC check rather than an
            // earlier one.
            bytes[bytes.Length - 1] ^= 0x55;
            File.WriteAllBytes(changed, bytes);
            string noStore = Snapshots.NewPath();
            File.WriteAllText(noStore, "just some text, not a data store");

            using (BririLor.SnapView viewer = Ui.ShowViewer())
            {
                DBDataGrid grid = Ui.Field<DBDataGrid>(viewer, "dgGrid");
                foreach (var bad in new[] { new[] { otherType, "Data store type mismatch" }, new[] { changed, "Data store CRC failed" }, new[] { noStore, "could not read file ID string" } })
                {
                    string[] seen = Ui.Open(viewer, bad[0]);
                    // Every failure raises a box with the same title, and its message contains the
                    // store's reason.
                    Assert.Equal("[4536]|*", seen[0]);
                    Assert.Contains(bad[1], seen[1]);
                    // The grid must stay empty after each failed open.
                    Assert.Equal(0, grid.RowCount);
                    Assert.Equal(0, grid.ColumnCount);
                }

                // A good file opens afterwards, so the failures leave the viewer usable.
                Assert.Null(Ui.Open(viewer, Snapshots.Write(false))[1]);
                Assert.Equal(3, grid.RowCount);
                Assert.Equal("Spring count", Text(viewer, "lbHeader"));
                viewer.Close();
            }
        }
    }
}
