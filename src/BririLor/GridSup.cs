/*
 * Adds helpers around one DBDataGrid for scrolling, reading the selection and sizing rows and
 * columns. SaveTopLeftCell stores the top-left visible cell's row and column indices in fields,
 * and RecallTopLeftCell scrolls back to those indices. The selection helpers turn selected cells
 * or rows into sorted lists or counts of distinct indices. The sizing code measures text through a
 * Graphics object that InitMeasure creates and FreeMeasure disposes. The measuring methods need
 * InitMeasure to have run first, so SetGridColumns and SetGridHeight call InitMeasure at their
 * start and FreeMeasure at their end.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

namespace BririLor
{
    /// <summary>
    ///     This class provides supplemental behaviors for a DataGridView (DBDataGrid)
    ///     
    ///     SaveTopLeftCell() / RecallTopLeftCell()
    ///         save and restore the top left displayed cell to preserve scroll position
    /// </summary>
    public class GridSup
    {
        #region Constructor

        /// <summary>
        /// Stores the grid reference; every other method acts on this one grid.
        /// </summary>
        public GridSup(ref DBDataGrid grid)
        {
            this.grid = grid;
        }

        #endregion

        #region Postion

        /// <summary>
        /// Row and column indices are stored rather than the cell object, so the position can be
        /// restored after rows are replaced, as long as those indices still exist.
        /// </summary>
        public void SaveTopLeftCell()
        {
            // FirstDisplayedCell is null when nothing is displayed, so an empty grid keeps the
            // cell saved before.
            DataGridViewCell topLeftCell = grid.FirstDisplayedCell;
            if (topLeftCell == null)
                return;

            this.firstRow = topLeftCell.RowIndex;
            this.firstCol = topLeftCell.ColumnIndex;
        }

        /// <summary>
        /// Before any save both indices are 0, so this scrolls to cell (0,0). Indexing fails if the
        /// grid now has fewer rows or columns than when the position was saved.
        /// </summary>
        public void RecallTopLeftCell()
        {
            grid.FirstDisplayedCell = grid.Rows[firstRow].Cells[firstCol];
        }

        /// <summary>
        /// Scrolls so the last row sits at the bottom of the view, assuming every row is as tall as
        /// row 0.
        /// </summary>
        public void SetLastCellRow()
        {
            // Set last row visible

            int gridHeight = grid.ClientSize.Height;
            int hscroll = 0;

            // Scroll bar height is reserved only when horizontal scroll bars are enabled on the
            // grid.
            if ((grid.ScrollBars & ScrollBars.Horizontal) == ScrollBars.Horizontal)
            {
                hscroll = WinAPI.GetSystemMetrics(WinAPI.SystemMetric.SM_CYHSCROLL);
            }

            // Returns before Rows[0] is read, which would fail on an empty grid.
            if (grid.RowCount == 0)
                return;

            int rowHeight = grid.Rows[0].Height;
            // Subtracts the scroll bar and one row height, then counts whole rows. Example: client
            // height 200, scroll bar 17, rows 20 gives (200 - 37) / 20 = 8 rows.
            int heightOfVisible = (gridHeight - (hscroll + rowHeight)) / rowHeight;
            // A grid shorter than two rows still shows the last row at the top.
            if (heightOfVisible < 1)
                heightOfVisible = 1;

            int rowN = grid.RowCount - 1;

            // With a single row (rowN 0) there is nothing to scroll.
            if (rowN <= 0)
                return;

            // Continuing the example, with 30 rows rowN is 29 and firstVisible is 29 - 8 + 1 = 22,
            // so rows 22 to 29 show.
            int firstVisible = rowN - heightOfVisible + 1;

            // A negative value means every row already fits, so the scroll position is left
            // unchanged.
            if (firstVisible >= 0)
                grid.FirstDisplayedCell = grid.Rows[firstVisible].Cells[0];
        }

        public void SetFirstCell(int row, int col)
        {
            grid.FirstDisplayedCell = grid.Rows[row].Cells[col];
        }

        public void SetFirstCellRow(int row)
        {
            grid.FirstDisplayedCell = grid.Rows[row].Cells[0];
        }

        #endregion

        #region Selection

        /// <summary>
        /// Clears the caller's list and fills it with the distinct row indices of all selected
        /// cells in ascending order. Example: selected cells at (5,1), (2,0) and (5,3) give [2, 5].
        /// </summary>
        public void GetSelectedRowsByCell(List<int> rows)
        {
            rows.Clear();

            DataGridViewSelectedCellCollection col = grid.SelectedCells;

            if (col.Count == 0)
                return;

            int row;

            foreach (DataGridViewCell cell in col)
            {
                row = cell.RowIndex;
                // IndexOf is a linear search, so removing duplicates costs time proportional to
                // selection size times distinct rows.
                if (rows.IndexOf(row) < 0)
                {
                    rows.Add(row);
                }
            }

            rows.Sort();
        }

        /// <summary>
        /// Same distinct-row logic as the overload above, but it returns only the count, so no sort
        /// is needed.
        /// </summary>
        public int GetSelectedRowsByCell()
        {
            DataGridViewSelectedCellCollection col = grid.SelectedCells;

            if (col.Count == 0)
                return 0;

            List<int> rows = new List<int>();

            int row;

            foreach (DataGridViewCell cell in col)
            {
                row = cell.RowIndex;
                if (rows.IndexOf(row) < 0)
                {
                    rows.Add(row);
                }
            }

            return rows.Count;
        }

        /// <summary>
        /// Column counterpart of GetSelectedRowsByCell: distinct column indices of selected cells,
        /// ascending.
        /// </summary>
        public void GetSelectedCols(List<int> cols)
        {
            cols.Clear();

            DataGridViewSelectedCellCollection col = grid.SelectedCells;

            if (col.Count == 0)
                return;

            int curCol;

            foreach (DataGridViewCell cell in col)
            {
                curCol = cell.ColumnIndex;
                if (cols.IndexOf(curCol) < 0)
                {
                    cols.Add(curCol);
                }
            }

            cols.Sort();
        }

        /// <summary>
        /// Returns true only when exactly one cell is selected; otherwise both outputs stay 0.
        /// </summary>
        public bool GetOneCell(out int row, out int col)
        {
            row = 0;
            col = 0;

            DataGridViewSelectedCellCollection col2 = grid.SelectedCells;

            if (col2.Count != 1)
                return false;

            row = col2[0].RowIndex;
            col = col2[0].ColumnIndex;
            return true;
        }

        /// <summary>
        /// Reads SelectedRows, so only rows whose Selected flag is set count. The ByCell variants
        /// instead count any row that has a selected cell.
        /// </summary>
        public void GetSelectedRowsByRow(List<int> rows)
        {
            rows.Clear();

            DataGridViewSelectedRowCollection col = grid.SelectedRows;

            if (col.Count == 0)
                return;

            int row;

            foreach (DataGridViewRow gridRow in col)
            {
                row = gridRow.Index;
                if (rows.IndexOf(row) < 0)
                {
                    rows.Add(row);
                }
            }

            rows.Sort();
        }

        public int GetSelectedRowsByRow()
        {
            DataGridViewSelectedRowCollection col = grid.SelectedRows;

            if (col.Count == 0)
                return 0;

            List<int> rows = new List<int>();

            int row;

            foreach (DataGridViewRow gridRow in col)
            {
                row = gridRow.Index;
                if (rows.IndexOf(row) < 0)
                {
                    rows.Add(row);
                }
            }

            return rows.Count;
        }

        public void UnselectGrid()
        {
            // Layout is suspended so the selection change is laid out once at the end.
            grid.SuspendLayout();
            grid.ClearSelection();
            grid.ResumeLayout();
        }

        public void SelectAll()
        {
            grid.SuspendLayout();
            grid.SelectAll();
            grid.ResumeLayout();
        }

        /// <summary>
        /// Toggles every row's Selected flag, so selected rows become unselected and the rest
        /// become selected.
        /// </summary>
        public void Invert()
        {
            grid.SuspendLayout();

            for (int i = 0; i < grid.Rows.Count; i++)
            {
                grid.Rows[i].Selected = !grid.Rows[i].Selected;
            }

            grid.ResumeLayout();
        }

        #endregion

        #region Setup

        /// <summary>
        /// Must run before StringWidth, StringHeight or StringSize. The proposed size is
        /// int.MaxValue on both axes, so the measured text is never constrained to a width.
        /// </summary>
        public void InitMeasure()
        {
            c = grid.CreateGraphics();
            f = System.Windows.Forms.TextFormatFlags.NoPadding;
            s = new Size(int.MaxValue, int.MaxValue);
        }

        public void FreeMeasure()
        {
            c.Dispose();
        }

        public int StringWidth(string text)
        {
            // Empty text returns 0 without measuring, so the Graphics object is not needed in that
            // case.
            if (text.Length == 0)
                return 0;

            // An "X" is appended, so the result includes one extra character's width.
            Size sz = TextRenderer.MeasureText(c, text + "X", grid.DefaultCellStyle.Font, s, f);

            return sz.Width;
        }

        public int StringHeight(string text)
        {
            if (text.Length == 0)
                return 0;

            Size sz = TextRenderer.MeasureText(c, text + "X", grid.DefaultCellStyle.Font, s, f);

            return sz.Height;
        }

        public void StringSize(string text, out int width, out int height)
        {
            if (text.Length == 0)
            {
                width = 0;
                height = 0;
                return;
            }

            Size sz = TextRenderer.MeasureText(c, text + "X", grid.DefaultCellStyle.Font, s, f);

            width = sz.Width;
            height = sz.Height;
        }

        public void SetGridColumns(List<string> text, string align, int heightAdj)
        {
            SetGridColumns(text, align, heightAdj, 0, 0);
        }

        /// <summary>
        /// Each character of align creates one column: 'C' or 'M' centers it, 'R' right-aligns it
        /// and any other character left-aligns it. text must have at least align.Length entries.
        /// </summary>
        public void SetGridColumns(List<string> text, string align, int heightAdj, int imgWidth, int imgHeight)
        {
            InitMeasure();

            try
            {
                int[] w = new int[align.Length];

                grid.ColumnCount = align.Length;

                // Row height is the measured height of tall and descending glyphs times 1.25,
                // scaled by heightAdj percent. Example: 16 measured gives 20, and heightAdj 10
                // then gives (int)(20 * 1.1) = 22.
                double t = StringHeight("HTMXgqjy") * 1.25;
                double a = 1.0 + (heightAdj / 100.0);
                int height = (int)(t * a);

                int max;
                bool bIcon = false;

                for (int col = 0; col < align.Length; col++)
                {
                    grid.Columns[col].SortMode = DataGridViewColumnSortMode.NotSortable;
                    // Each entry is "header\tsample". The column width is the larger measured
                    // width of the two parts.
                    string[] fields = text[col].Split('\t');
                    grid.Columns[col].HeaderText = fields[0];
                
                    // An empty entry, one without a tab, or one with nothing after the tab is
                    // treated as an icon column, with width imgWidth or 16 by default.
                    if ((text[col].Length == 0) || (fields.Length == 1) || (fields[1].Length == 0))
                    {
                        bIcon = true;

                        if (imgWidth > 0)
                        {
                            max = imgWidth;
                        }
                        else
                        {
                            max = 16;
                        }
                    }
                    else
                    {
                        int v1 = StringWidth(fields[0]);
                        int v2 = StringWidth(fields[1]);

                        if (v1 > v2)
                            max = v1;
                        else
                            max = v2;
                    }

                    w[col] = max;

                    switch (align[col])
                    {
                        case 'C':
                        case 'M':
                            grid.Columns[col].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            break;

                        case 'R':
                            grid.Columns[col].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            break;

                        default:
                            grid.Columns[col].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                            break;
                    }
                }

                DataGridViewRow row = grid.RowTemplate;

                // If any column is an icon column, a positive imgHeight replaces the text height,
                // with 17 as the floor.
                if (bIcon)
                {
                    if (imgHeight > 0)
                        height = imgHeight;

                    if (height < 17)
                    {
                        row.MinimumHeight = 17;
                        row.Height = 17;
                    }
                    else
                    {
                        row.MinimumHeight = height;
                        row.Height = height;
                    }
                }
                else
                {
                    row.MinimumHeight = height;
                    row.Height = height;
                }

                // Runs to text.Count, while w holds align.Length entries, so text must not have
                // more entries than align has characters.
                for (int col = 0; col < text.Count; col++)
                {
                    if (text[0].Length == 0)
                    {
                        grid.Columns[col].Width = w[col];
                    }
                    else
                    {
                        grid.Columns[col].Width = w[col];
                    }
                }
            }
            catch (Exception e)
            {
                // FreeMeasure is not reached on this path, so the Graphics object is disposed
                // here. Only the inner message is kept in the new exception.
                c.Dispose();
                throw new System.Exception("GridSup.SetGridSizes error (" + e.Message);
            }

            FreeMeasure();
        }

        public void SetGridHeight(int heightAdj)
        {
            SetGridHeight(heightAdj, 0);
        }

        /// <summary>
        /// Settings on the row template apply to rows created afterward. So when the height must
        /// change, rows and columns are removed and recreated at their old counts.
        /// </summary>
        public void SetGridHeight(int heightAdj, int imageHeight)
        {
            InitMeasure();

            int height;

            int cntCols = grid.Columns.Count;

            int[] w = new int[cntCols];
            DataGridViewContentAlignment[] a = new DataGridViewContentAlignment[cntCols];
            string[] h = new string[cntCols];
            bool[] ro = new bool[cntCols];

            // Width, alignment, header text and ReadOnly are saved first because the recreated
            // columns are new objects. Other column settings and cell values are not carried over.
            for (int col = 0; col < cntCols; col++)
            {
                w[col] = grid.Columns[col].Width;
                a[col] = grid.Columns[col].DefaultCellStyle.Alignment;
                h[col] = grid.Columns[col].HeaderText;
                ro[col] = grid.Columns[col].ReadOnly;
            }

            try
            {
                double t = StringHeight("HTMXgqjy") * 1.25;
                double factor = 1.0 + (heightAdj / 100.0);
                height = (int)(t * factor);

                DataGridViewRow row = grid.RowTemplate;

                // Rebuilds when the computed height differs from the template, or when a larger
                // image height is not yet applied. Example: template 20, computed 20, imageHeight
                // 24 rebuilds the grid at 24.
                if ((row.Height != height) || ((row.Height != imageHeight) && (imageHeight > height)))
                {
                    int rows = grid.RowCount;
                    int cols = grid.ColumnCount;

                    grid.ColumnCount = 0;
                    grid.RowCount = 0;

                    row = grid.RowTemplate;

                    if (imageHeight > height)
                    {
                        row.MinimumHeight = imageHeight;
                        row.Height = imageHeight;
                    }
                    else
                    {
                        row.MinimumHeight = height;
                        row.Height = height;
                    }

                    grid.RowCount = rows;
                    grid.ColumnCount = cols;

                    for (int col = 0; col < cntCols; col++)
                    {
                        grid.Columns[col].Width = w[col];
                        grid.Columns[col].DefaultCellStyle.Alignment = a[col];
                        grid.Columns[col].HeaderText = h[col];
                        grid.Columns[col].ReadOnly = ro[col];
                    }
                }
            }
            catch (Exception e)
            {
                c.Dispose();
                throw new System.Exception("GridSup.SetGridHeight error (" + e.Message);
            }

            FreeMeasure();
        }

        #endregion

        #region Data
        DBDataGrid grid;

        // for setup stuff
        Graphics c;
        /// <summary>
        /// Flags and proposed size used by every text measurement, both set in InitMeasure.
        /// </summary>
        TextFormatFlags f;
        Size s;

        // for position stuff
        int firstRow;
        /// <summary>
        /// Saved scroll position, read by RecallTopLeftCell; both values are 0 until
        /// SaveTopLeftCell finds a displayed cell.
        /// </summary>
        int firstCol;

        #endregion
    }
}
