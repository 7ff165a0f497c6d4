/*
 * Drives GridSup against a real DBDataGrid docked in a shown 400 by 200 form, so widths, row
 * heights and scroll positions come from a laid-out control. Facts build columns with
 * SetGridColumns, set RowCount and pump the message loop, then check sizes, alignment, the
 * selection queries and the first displayed cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each fact and disposes it afterwards, so each fact gets a
    /// fresh form and grid.
    /// </summary>
    public class GridSupTests : IDisposable
    {
        private readonly Form form = new Form();
        /// <summary>
        /// The field is not readonly because GridSup takes the grid by ref.
        /// </summary>
        private DBDataGrid grid = new DBDataGrid();
        private readonly GridSup support;

        public GridSupTests()
        {
            form.ClientSize = new System.Drawing.Size(400, 200);
            // With the new-row line off, RowCount counts only data rows, so index 99 of 100 rows
            // is the last.
            grid.AllowUserToAddRows = false;
            grid.Dock = DockStyle.Fill;
            form.Controls.Add(grid);
            form.Show();
            support = new GridSup(ref grid);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void Fill(int rows)
        {
            // Each column spec is a header, a tab and a sample text used for width; the alignment
            // string gives one letter per column, L for left and R for right.
            support.SetGridColumns(new List<string> { "Name\tA long sample name", "Qty\t9" }, "LR", 0);
            grid.RowCount = rows;
            // DoEvents lets the shown grid lay out before the assertions read sizes.
            Application.DoEvents();
        }

        [Fact]
        public void SetGridColumnsSizesAlignsAndMakesImageColumns()
        {
            // C centres Mid; Pic has no sample text and its letter x ends up left-aligned. The
            // test expects 40 as the width of the image column and 30 as the row height.
            support.SetGridColumns(new List<string> { "Name\tA long sample name", "Qty\t9", "Mid\t5", "Pic" }, "LRCx", 0, 40, 30);

            Assert.Equal(new[] { "Name", "Qty", "Mid", "Pic" }, new[] { grid.Columns[0].HeaderText, grid.Columns[1].HeaderText, grid.Columns[2].HeaderText, grid.Columns[3].HeaderText });
            Assert.Equal(DataGridViewContentAlignment.MiddleLeft, grid.Columns[0].DefaultCellStyle.Alignment);
            Assert.Equal(DataGridViewContentAlignment.MiddleRight, grid.Columns[1].DefaultCellStyle.Alignment);
            Assert.Equal(DataGridViewContentAlignment.MiddleCenter, grid.Columns[2].DefaultCellStyle.Alignment);
            Assert.Equal(DataGridViewContentAlignment.MiddleLeft, grid.Columns[3].DefaultCellStyle.Alignment);
            Assert.True(grid.Columns[0].Width > grid.Columns[1].Width);
            Assert.Equal(40, grid.Columns[3].Width);
            Assert.Equal(30, grid.RowTemplate.Height);
        }

        [Fact]
        public void SetGridHeightRebuildsRowsAndKeepsColumns()
        {
            Fill(5);
            grid.Columns[0].Width = 123;
            int before = grid.RowTemplate.Height;

            // Raising the height must rebuild the rows at the new template height while keeping
            // the user-set width of 123, the headers and the alignment.
            support.SetGridHeight(50);

            Assert.True(grid.RowTemplate.Height > before);
            Assert.Equal(5, grid.RowCount);
            Assert.Equal(grid.RowTemplate.Height, grid.Rows[4].Height);
            Assert.Equal(123, grid.Columns[0].Width);
            Assert.Equal("Qty", grid.Columns[1].HeaderText);
            Assert.Equal(DataGridViewContentAlignment.MiddleRight, grid.Columns[1].DefaultCellStyle.Alignment);
        }

        [Fact]
        public void SelectionQueriesCountDistinctRowsAndColumns()
        {
            Fill(6);
            grid.ClearSelection();
            // Only a cell is selected, not a whole row, so GetOneCell finds exactly one.
            grid.Rows[4].Cells[1].Selected = true;
            int row, col;
            Assert.True(support.GetOneCell(out row, out col));
            Assert.Equal(new[] { 4, 1 }, new[] { row, col });

            grid.Rows[1].Cells[0].Selected = true;
            grid.Rows[1].Cells[1].Selected = true;
            List<int> found = new List<int>();
            support.GetSelectedRowsByCell(found);
            // Each row is reported once, in ascending order, though row 1 has two selected cells.
            // With three cells selected GetOneCell fails, and GetSelectedRowsByRow counts only
            // whole-row selection, so it gives 0.
            Assert.Equal(new[] { 1, 4 }, found);
            Assert.Equal(2, support.GetSelectedRowsByCell());
            support.GetSelectedCols(found);
            Assert.Equal(new[] { 0, 1 }, found);
            Assert.False(support.GetOneCell(out row, out col));
            Assert.Equal(0, support.GetSelectedRowsByRow());

            support.UnselectGrid();
            grid.Rows[1].Selected = true;
            // Invert flips the whole-row selection: with only row 1 selected, rows 0 and 2 to 5
            // come out.
            support.Invert();
            support.GetSelectedRowsByRow(found);
            Assert.Equal(new[] { 0, 2, 3, 4, 5 }, found);
            Assert.Equal(5, support.GetSelectedRowsByRow());
        }

        [Fact]
        public void ScrollToARowAndToTheLastRow()
        {
            // Mono's grid keeps the first displayed cell without scrolling to it, so the cell is
            // what is checked.
            Fill(100);
            support.SetFirstCellRow(30);
            Assert.Equal(30, grid.FirstDisplayedCell.RowIndex);

            // The room under the scroll bar must hold the shown rows plus one row height but not
            // plus two: with 20-pixel rows and 180 pixels of room, 8 rows are shown and row 92
            // comes first.
            support.SetLastCellRow();
            int shown = 100 - grid.FirstDisplayedCell.RowIndex;
            int rowHeight = grid.Rows[0].Height;
            int room = grid.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight;
            Assert.InRange(room, (shown + 1) * rowHeight, (shown + 2) * rowHeight - 1);

            // When the grid is one row tall, the last row itself must become the first displayed.
            form.ClientSize = new System.Drawing.Size(400, rowHeight);
            Application.DoEvents();
            support.SetLastCellRow();
            Assert.Equal(99, grid.FirstDisplayedCell.RowIndex);
        }

        [Fact]
        public void TopLeftCellSavedBeforeTheFirstFillRecallsTheTop()
        {
            // A top-left cell saved before any rows exist must still recall to row 0 once rows are
            // filled.
            support.SaveTopLeftCell();
            Fill(20);
            support.RecallTopLeftCell();
            Assert.Equal(0, grid.FirstDisplayedCell.RowIndex);
        }
    }
}
