/*
 * Shows a snap file, read through DataStore, in a read-only virtual grid. Choosing a file runs
 * OpenSnap, which reads the header into labels and status fields, then walks every row once to
 * record its line number and stream offset, followed by the capstone rows. The grid then calls
 * Grid_CellValueNeeded for each cell, which seeks to the recorded offset, reads the row string
 * through a 100-row cache and splits it into cells, while Grid_CellPaint draws bands, cursor,
 * headers and capstones itself. bInitializing is set while a load runs so that closing and both
 * buttons are ignored, and form bounds are saved to and restored from ConfigStore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppConfig;

namespace BririLor
{
    /// <summary>
    /// Form holding one open DataStore at a time; the load loops and cell requests share dsData's
    /// position, and the grid has zero rows during a load, so no cell request moves the position
    /// while OpenSnap reads.
    /// </summary>
    public class SnapView : System.Windows.Forms.Form
    {
        /// <summary>
        /// Path of the snap being shown; set at the start of OpenSnap and used for the store and
        /// the window title.
        /// </summary>
        private string sFullPath;
        private int iVersion;
        /// <summary>
        /// Alignment per grid column, in column order, from the column header block; Grid_CellPaint
        /// indexes it by column, so it needs an entry for every column.
        /// </summary>
        private List<Constants.TextAlign> lTextAlignment;
        /// <summary>
        /// Store for the current snap, or null before the first file; closed and replaced on each
        /// new open, and closed when the form closes.
        /// </summary>
        private DataStore dsData;
        /// <summary>
        /// Stream offset of each grid row's string, data rows first and capstone rows after, so
        /// index r matches grid row r and the count equals RowCount.
        /// </summary>
        private List<int> lRowPointers;
        /// <summary>
        /// True while OpenSnap is loading; the close handler cancels and both buttons return early,
        /// because Application.DoEvents inside the load lets those events run.
        /// </summary>
        private bool bInitializing;
        private AppSettings apSettings;
        private GridSup gsGridSup;
        /// <summary>
        /// Line number stored before each data row, one entry per data row; its Count is the index
        /// of the first capstone row, and its values pick the band colour and the row header
        /// number.
        /// </summary>
        private List<int> lCellCache;
        /// <summary>
        /// Raw row strings, parallel to lRowCache: entry i holds the text of grid row lRowCache[i].
        /// </summary>
        private List<string> lCellIDCache;
        private List<int> lRowCache;
        /// <summary>
        /// Capacity of the row cache, and the number of rows between DoEvents calls during a load.
        /// </summary>
        private const int LOOK_AHEAD = 100;
        /// <summary>
        /// Number of capstone rows that follow the data rows, read from the file; it also picks one
        /// of two captions for the first capstone row header.
        /// </summary>
        private int iColumnCount;
        /// <summary>
        /// Cleared at the end of Load and of each OpenSnap, just before the grid is refreshed.
        /// </summary>
        private bool bVirginGrid;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip ssStatus;
        private System.Windows.Forms.ToolStripStatusLabel sbPostBook;
        private System.Windows.Forms.ToolStripStatusLabel sbSigned;
        private System.Windows.Forms.ToolStripStatusLabel sbOperation;
        private System.Windows.Forms.ToolStripStatusLabel sbRows;
        private DBDataGrid dgGrid;
        private BorderPanel bpBottom;
        private System.Windows.Forms.Label lbType;
        private System.Windows.Forms.Label lbHeader;
        private System.Windows.Forms.Label lbTypeCaption;
        private System.Windows.Forms.Label lbHeaderCaption;
        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.ToolStripStatusLabel sbWhen;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Label lbVersionCaption;
        private System.Windows.Forms.Button bOpenFile;
        private System.Windows.Forms.OpenFileDialog sd_OpenSnap;

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates settings rooted at the startup folder and empty lists; no file is open until the
        /// user picks one, so dsData stays null and the grid has no rows.
        /// </summary>
        public SnapView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            // Initialize program object instances
            //
            apSettings = new AppSettings();
            apSettings.DirApplication = Application.StartupPath;
            lCellIDCache = new List<string>();
            lRowCache = new List<int>();
            bInitializing = false;
            lRowPointers = new List<int>();
            dsData = null;
            lTextAlignment = new List<Constants.TextAlign>();
            iColumnCount = 0;
            bVirginGrid = true;
            lCellCache = new List<int>();
        }

        /// <summary>
        /// Disposes designer components only on an explicit Dispose, not from a finalizer, then
        /// lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the status strip, the read-only virtual-mode grid and the bottom panel, taking
        /// control names and texts from ResourceStrings. In virtual mode the grid stores no cell
        /// values and asks Grid_CellValueNeeded each time, and CellPainting sends all drawing to
        /// Grid_CellPaint. The grid is added first and the strip last, so the strip and panel dock
        /// to the bottom before the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapView));
            this.ssStatus = new System.Windows.Forms.StatusStrip();
            this.sbPostBook = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbSigned = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbOperation = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbRows = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbWhen = new System.Windows.Forms.ToolStripStatusLabel();
            this.dgGrid = new DBDataGrid();
            this.bpBottom = new BorderPanel();
            this.bOpenFile = new System.Windows.Forms.Button();
            this.lbVersion = new System.Windows.Forms.Label();
            this.lbVersionCaption = new System.Windows.Forms.Label();
            this.lbType = new System.Windows.Forms.Label();
            this.lbHeader = new System.Windows.Forms.Label();
            this.lbTypeCaption = new System.Windows.Forms.Label();
            this.lbHeaderCaption = new System.Windows.Forms.Label();
            this.bClose = new System.Windows.Forms.Button();
            this.sd_OpenSnap = new System.Windows.Forms.OpenFileDialog();
            this.ssStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrid)).BeginInit();
            this.bpBottom.SuspendLayout();
            this.SuspendLayout();
            //
            // ssStatus
            //
            this.ssStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.sbPostBook,
                this.sbSigned,
                this.sbOperation,
                this.sbRows,
                this.sbWhen});
            this.ssStatus.Location = new System.Drawing.Point(0, 440);
            this.ssStatus.Name = ResourceStrings.ReadString(4866);
            this.ssStatus.Size = new System.Drawing.Size(744, 24);
            this.ssStatus.TabIndex = 11;
            this.ssStatus.Text = ResourceStrings.ReadString(4866);
            //
            // sbPostBook
            //
            this.sbPostBook.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.sbPostBook.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.sbPostBook.Name = ResourceStrings.ReadString(4891);
            this.sbPostBook.Size = new System.Drawing.Size(62, 19);
            this.sbPostBook.Text = ResourceStrings.ReadString(4914);
            //
            // sbSigned
            //
            this.sbSigned.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.sbSigned.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.sbSigned.Name = ResourceStrings.ReadString(4933);
            this.sbSigned.Size = new System.Drawing.Size(31, 19);
            this.sbSigned.Text = ResourceStrings.ReadString(4954);
            //
            // sbOperation
            //
            this.sbOperation.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.sbOperation.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.sbOperation.Name = ResourceStrings.ReadString(4963);
            this.sbOperation.Size = new System.Drawing.Size(51, 19);
            this.sbOperation.Text = ResourceStrings.ReadString(4984);
            //
            // sbRows
            //
            this.sbRows.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.sbRows.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.sbRows.Name = ResourceStrings.ReadString(5001);
            this.sbRows.Size = new System.Drawing.Size(33, 19);
            this.sbRows.Text = ResourceStrings.ReadString(5022);
            //
            // sbWhen
            //
            this.sbWhen.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.sbWhen.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.sbWhen.Name = ResourceStrings.ReadString(5031);
            this.sbWhen.Size = new System.Drawing.Size(43, 19);
            this.sbWhen.Text = ResourceStrings.ReadString(5046);
            //
            // dgGrid
            //
            this.dgGrid.AllowUserToAddRows = false;
            this.dgGrid.AllowUserToDeleteRows = false;
            this.dgGrid.AllowUserToResizeRows = false;
            this.dgGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgGrid.ColumnHeadersHeight = 16;
            this.dgGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGrid.Location = new System.Drawing.Point(0, 0);
            this.dgGrid.Name = ResourceStrings.ReadString(5059);
            this.dgGrid.ReadOnly = true;
            this.dgGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgGrid.Size = new System.Drawing.Size(744, 383);
            this.dgGrid.TabIndex = 13;
            this.dgGrid.TabStop = false;
            this.dgGrid.VirtualMode = true;
            this.dgGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.Grid_CellValueNeeded);
            this.dgGrid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.Grid_CellPaint);
            //
            // bpBottom
            //
            this.bpBottom.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.bpBottom.BorderSide = System.Windows.Forms.Border3DSide.All;
            this.bpBottom.Controls.Add(this.bOpenFile);
            this.bpBottom.Controls.Add(this.lbVersion);
            this.bpBottom.Controls.Add(this.lbVersionCaption);
            this.bpBottom.Controls.Add(this.lbType);
            this.bpBottom.Controls.Add(this.lbHeader);
            this.bpBottom.Controls.Add(this.lbTypeCaption);
            this.bpBottom.Controls.Add(this.lbHeaderCaption);
            this.bpBottom.Controls.Add(this.bClose);
            this.bpBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bpBottom.Location = new System.Drawing.Point(0, 383);
            this.bpBottom.Name = ResourceStrings.ReadString(5076);
            this.bpBottom.Size = new System.Drawing.Size(744, 57);
            this.bpBottom.TabIndex = 12;
            //
            // bOpenFile
            //
            this.bOpenFile.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bOpenFile.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bOpenFile.Location = new System.Drawing.Point(657, 3);
            this.bOpenFile.Name = ResourceStrings.ReadString(5101);
            this.bOpenFile.Size = new System.Drawing.Size(75, 23);
            this.bOpenFile.TabIndex = 7;
            this.bOpenFile.Text = ResourceStrings.ReadString(5116);
            this.bOpenFile.UseVisualStyleBackColor = true;
            this.bOpenFile.Click += new System.EventHandler(this.bOpenFile_Click);
            //
            // lbVersion
            //
            this.lbVersion.AutoSize = true;
            this.lbVersion.Location = new System.Drawing.Point(76, 38);
            this.lbVersion.Name = ResourceStrings.ReadString(5133);
            this.lbVersion.Size = new System.Drawing.Size(63, 13);
            this.lbVersion.TabIndex = 6;
            this.lbVersion.Text = ResourceStrings.ReadString(5150);
            //
            // lbVersionCaption
            //
            this.lbVersionCaption.AutoSize = true;
            this.lbVersionCaption.Location = new System.Drawing.Point(6, 38);
            this.lbVersionCaption.Name = ResourceStrings.ReadString(5175);
            this.lbVersionCaption.Size = new System.Drawing.Size(63, 13);
            this.lbVersionCaption.TabIndex = 5;
            this.lbVersionCaption.Text = ResourceStrings.ReadString(5150);
            //
            // lbType
            //
            this.lbType.AutoSize = true;
            this.lbType.Location = new System.Drawing.Point(76, 21);
            this.lbType.Name = ResourceStrings.ReadString(5188);
            this.lbType.Size = new System.Drawing.Size(63, 13);
            this.lbType.TabIndex = 4;
            this.lbType.Text = ResourceStrings.ReadString(5150);
            //
            // lbHeader
            //
            this.lbHeader.AutoSize = true;
            this.lbHeader.Location = new System.Drawing.Point(76, 4);
            this.lbHeader.Name = ResourceStrings.ReadString(5209);
            this.lbHeader.Size = new System.Drawing.Size(63, 13);
            this.lbHeader.TabIndex = 3;
            this.lbHeader.Text = ResourceStrings.ReadString(5150);
            //
            // lbTypeCaption
            //
            this.lbTypeCaption.AutoSize = true;
            this.lbTypeCaption.Location = new System.Drawing.Point(6, 21);
            this.lbTypeCaption.Name = ResourceStrings.ReadString(5232);
            this.lbTypeCaption.Size = new System.Drawing.Size(46, 13);
            this.lbTypeCaption.TabIndex = 2;
            this.lbTypeCaption.Text = ResourceStrings.ReadString(5245);
            //
            // lbHeaderCaption
            //
            this.lbHeaderCaption.AutoSize = true;
            this.lbHeaderCaption.Location = new System.Drawing.Point(6, 4);
            this.lbHeaderCaption.Name = ResourceStrings.ReadString(5262);
            this.lbHeaderCaption.Size = new System.Drawing.Size(60, 13);
            this.lbHeaderCaption.TabIndex = 1;
            this.lbHeaderCaption.Text = ResourceStrings.ReadString(5275);
            //
            // bClose
            //
            this.bClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Location = new System.Drawing.Point(657, 29);
            this.bClose.Name = ResourceStrings.ReadString(5296);
            this.bClose.Size = new System.Drawing.Size(75, 23);
            this.bClose.TabIndex = 0;
            this.bClose.Text = ResourceStrings.ReadString(5311);
            this.bClose.UseVisualStyleBackColor = true;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            //
            // SnapView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 464);
            this.Controls.Add(this.dgGrid);
            this.Controls.Add(this.bpBottom);
            this.Controls.Add(this.ssStatus);
            this.Icon = (System.Drawing.Icon)resources.GetObject(ResourceStrings.ReadString(5322));
            this.KeyPreview = true;
            this.Name = ResourceStrings.ReadString(5343);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ResourceStrings.ReadString(5360);
            this.Load += new System.EventHandler(this.SnapView_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SnapView_Closing);
            this.ssStatus.ResumeLayout(false);
            this.ssStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrid)).EndInit();
            this.bpBottom.ResumeLayout(false);
            this.bpBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Control events

        /// <summary>
        /// Creates the grid helper, clears the detail labels, gives the status labels their
        /// starting captions and restores the saved bounds. Any exception shows an error box, and
        /// the form is then closed.
        /// </summary>
        private void SnapView_Load(object sender, System.EventArgs e)
        {
            bool bError = false;
            try
            {
                //
                // Initialize the grid support object and initialize some controls
                //
                gsGridSup = new GridSup(ref dgGrid);
                lbHeader.Text = string.Empty;
                lbType.Text = string.Empty;
                lbVersion.Text = string.Empty;
                lbHeader.Text = string.Empty;
                //
                // Set up status labels
                //
                sbWhen.Text = ResourceStrings.ReadString(4132);
                sbPostBook.Text = ResourceStrings.ReadString(4147);
                sbSigned.Text = ResourceStrings.ReadString(4188);
                sbOperation.Text = ResourceStrings.ReadString(4207);
                //
                // Clear labels
                //
                lbType.Text = string.Empty;
                lbVersion.Text = string.Empty;
                //
                // Final status label for spanned row count
                //
                sbRows.Text = ResourceStrings.ReadString(4228);
                //
                // Restore form size and position
                //
                ReadFormState();
                //
                // Clear first paint setting
                //
                bVirginGrid = false;
                dgGrid.Refresh();
            }
            //
            // Oops
            //
            catch (Exception ex)
            {
                bError = true;
                apSettings.ShowError(ResourceStrings.ReadString(4247), ex.Message);
            }

            if (bError)
            {
                Close();
            }
        }

        /// <summary>
        /// Runs on every close request. Outside a load it closes the store, if there is one, and
        /// saves the window bounds; during a load it cancels the close, because OpenSnap is still
        /// reading from dsData.
        /// </summary>
        private void SnapView_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!bInitializing)
            {
                //
                // Close the data store
                //
                if (dsData != null) dsData.Close();
                //
                // Save form size and position.
                //
                StoreWindowState();
            }
            else
            {
                //
                // Ignore close events
                //
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Restores bounds from a ConfigStore key built from the form Name between two fixed parts.
        /// Each saved value falls back to the current one, and only the normal and maximized names
        /// change WindowState, so any other stored name leaves it as it is. Failures are swallowed,
        /// which keeps the default placement.
        /// </summary>
        private void ReadFormState()
        {
            ConfigStore wrState = new ConfigStore(string.Empty, ResourceStrings.ReadString(4557) + Name + ResourceStrings.ReadString(4628));

            try
            {
                //
                // Get size and position
                //
                if (wrState.OpenKey(true))
                {
                    // The saved position replaces the centred start, which Mono applies after
                    // Load.
                    StartPosition = FormStartPosition.Manual;
                    Left = wrState.ReadValue(ResourceStrings.ReadString(4633), Left);
                    Top = wrState.ReadValue(ResourceStrings.ReadString(4642), Top);
                    Width = wrState.ReadValue(ResourceStrings.ReadString(4649), Width);
                    Height = wrState.ReadValue(ResourceStrings.ReadString(4660), Height);

                    // The state name defaults to the normal name, so a key without it restores
                    // Normal.
                    string sWS = wrState.GetValue(ResourceStrings.ReadString(4673), ResourceStrings.ReadString(4684));

                    if (sWS == ResourceStrings.ReadString(4684)) WindowState = FormWindowState.Normal;
                    if (sWS == ResourceStrings.ReadString(4691)) WindowState = FormWindowState.Maximized;

                    wrState.Reset();
                }
            }
            //
            // Oops, use system default.
            //
            catch
            {
            }
        }

        /// <summary>
        /// Saves bounds under the same key that ReadFormState reads. Bounds are written only in the
        /// Normal state, so a maximized window keeps its last normal size for the next start. The
        /// state name is always written, and a minimized window is saved under the normal name.
        /// Errors are ignored, which leaves the earlier values.
        /// </summary>
        private void StoreWindowState()
        {
            ConfigStore wrState = new ConfigStore(string.Empty, ResourceStrings.ReadString(4557) + Name + ResourceStrings.ReadString(4628));

            try
            {
                //
                // Save size and position depending on state
                //
                wrState.CreateKey();

                if (WindowState == FormWindowState.Normal)
                {
                    wrState.SetValue(ResourceStrings.ReadString(4633), Left);
                    wrState.SetValue(ResourceStrings.ReadString(4642), Top);
                    wrState.SetValue(ResourceStrings.ReadString(4649), Width);
                    wrState.SetValue(ResourceStrings.ReadString(4660), Height);
                }

                string sWS = ResourceStrings.ReadString(4684);

                if (WindowState == FormWindowState.Maximized) sWS = ResourceStrings.ReadString(4691);

                wrState.SetValue(ResourceStrings.ReadString(4673), sWS);
                wrState.Reset();
            }
            //
            // Oops, ignore
            //
            catch
            {
            }
        }

        /// <summary>
        /// The win form toolkit controls often do not pick up a display right away.
        /// In this event we provide the data to the control.
        /// </summary>
        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            //
            // Display nothing on the first display
            //
            if (bVirginGrid) e.Value = string.Empty;
            //
            // Get the cell coordinates
            //
            int iRow = e.RowIndex;
            int iCol = e.ColumnIndex;
            //
            // Check for row already in the cache
            //
            int iRet = lRowCache.IndexOf(iRow);
            string sRaw;

            // Because lRowCache and lCellIDCache are parallel, the row's position in lRowCache is
            // also the position of its text. Each cell of a row asks separately, so a five-column
            // row is read from the store once and served from the cache four times.
            if (iRet >= 0)
            {
                //
                // Pick up the row string from the cache
                //
                sRaw = lCellIDCache[iRet];
            }
            else
            {
                //
                // Check for row overflow
                //
                if (lCellIDCache.Count == LOOK_AHEAD)
                {
                    //
                    // Remove the first entry to make room
                    //
                    lCellIDCache.RemoveAt(0);
                    // Oldest entry goes first: with rows 0 to 99 held, a request for row 100 drops
                    // row 0 from both lists at index 0, which keeps the lists aligned.
                    lRowCache.RemoveAt(0);
                }

                try
                {
                    //
                    // Seek to the row data and read it
                    //
                    dsData.Position = lRowPointers[iRow];
                    // Seeks to the offset OpenSnap recorded just past the row's line number, so
                    // the next read returns the row string; any exception from the seek or the
                    // read lands in the catch below.
                    sRaw = dsData.ReadEString();
                    //
                    // Otherwise add it to the end
                    //
                    lCellIDCache.Add(sRaw);
                    lRowCache.Add(iRow);
                }
                //
                // If an error then show a bad row cell
                //
                catch
                {
                    // A failed read isn't cached, so the next request for that row tries the store
                    // again.
                    e.Value = ResourceStrings.ReadString(805);
                    return;
                }
            }
            //
            // Split the row into its cells
            //
            string[] sCells;

            if (iVersion == 100)
            {
                sCells = sRaw.Split('\t');
            }
            else
            {
                sCells = sRaw.Split('\u0001');
            }
            //
            // Return to the form whatever data is in the cell
            //
            e.Value = sCells[iCol];
        }

        /// <summary>
        /// Draws every cell itself and sets Handled so the grid skips its own painting. Grid rows
        /// below lCellCache.Count are data rows, banded by their stored line number and drawn in
        /// cursor colours when selected; rows from that index on are capstones drawn in header
        /// colours. The row header column shows a caption for the corner and capstone rows and the
        /// line number plus one for data rows. Brushes, pen and format are created on each call and
        /// disposed at the end.
        /// </summary>
        private void Grid_CellPaint(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //
            // Get cell row and column
            //
            int iRow = e.RowIndex;
            int iCol = e.ColumnIndex;
            //
            // Is this a row header?
            //
            bool bIsHeader1 = iCol < 0;
            bool bIsHeader2 = iRow < 0;
            // With 3 data rows, grid rows 3 and later are capstones; the column header row, index
            // -1, is not, since -1 is below any count.
            bool bIsHeader4 = iRow >= lCellCache.Count;
            bool bIsData = (iCol >= 0) && (iRow >= 0) && (iRow < lCellCache.Count);
            bool bIsCapHeader = (iRow >= 0) && (iRow < lCellCache.Count);
            // Stays -1 for header and capstone rows; data rows get their stored line number.
            int iBandColor = -1;
            //
            // Get cell value
            //
            string sCell;

            if (e.Value == null)
            {
                sCell = string.Empty;
            }
            else
            {
                sCell = (string)e.Value;
            }
            //
            // Variables
            //
            StringFormat sfFormatter;
            Brush brBrush = new SolidBrush(apSettings.CellGrid);
            Brush brFillerBack = null;
            Brush brFillerText = null;
            Pen pPen = new Pen(brBrush);
            //
            // Create a generic string formatting instance
            //
            sfFormatter = new StringFormat();
            sfFormatter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
            sfFormatter.Trimming = StringTrimming.None;
            sfFormatter.LineAlignment = StringAlignment.Center;
            //
            // Get cap value
            //
            bool bFirstCap = false;
            bool bSecondCap = false;
            string[] sVals;

            // A cell with exactly one tab splits into two parts drawn at both ends of the cell; an
            // empty cell gets a one-element array, so the checks below treat it as plain text.
            if (sCell.Length > 0)
            {
                sVals = sCell.Split('\t');
            }
            else
            {
                sVals = new string[1];
            }
            //
            // Check for current row
            //
            bool bCursorRow = false;
            // Selection counts only for data cells; headers and capstones keep their own colours.
            bCursorRow = bIsData && (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

            if (bIsHeader4)
            {
                // The first capstone is the row whose index equals the data row count; later
                // capstones set bSecondCap and share one caption.
                if (iRow == lCellCache.Count)
                {
                    bFirstCap = true;
                }
                else
                {
                    bSecondCap = true;
                }
            }

            if (bIsCapHeader)
            {
                iBandColor = lCellCache[iRow];
            }

            if (!bIsHeader1)
            {
                // Two-part cells start near-aligned so the first part sits at the start of the
                // cell; other cells use the column alignment, and Right or any unknown value is
                // drawn far-aligned.
                if (sVals.Length == 2)
                {
                    sfFormatter.Alignment = StringAlignment.Near;
                }
                else if (lTextAlignment[iCol] == Constants.TextAlign.Left)
                {
                    sfFormatter.Alignment = StringAlignment.Near;
                }
                else if (lTextAlignment[iCol] == Constants.TextAlign.Center)
                {
                    sfFormatter.Alignment = StringAlignment.Center;
                }
                else
                {
                    sfFormatter.Alignment = StringAlignment.Far;
                }

                sfFormatter.LineAlignment = StringAlignment.Center;
            }
            else
            {
                sfFormatter.Alignment = StringAlignment.Near;
                sfFormatter.LineAlignment = StringAlignment.Center;
            }
            //
            // Set up outter rectangle
            //
            Rectangle rect = new Rectangle();

            // The text rectangle is inset by 2 pixels on each side: a cell at X 100 that is 80
            // wide draws text from X 102 across 76 pixels.
            rect.Width = (e.CellBounds.Right - 2) - (e.CellBounds.Left + 2);
            rect.Height = (e.CellBounds.Bottom - 2) - (e.CellBounds.Top + 2);
            rect.X = e.CellBounds.X + 2;
            rect.Y = e.CellBounds.Y + 2;

            try
            {
                //
                // Handle the capstone rows
                //
                if (bIsHeader4 && !bIsHeader1)
                {
                    // Capstone cells in data columns use header colours and show their raw text;
                    // the row header cell of a capstone falls through to the header branch for its
                    // caption.
                    brFillerBack = new SolidBrush(apSettings.CellHeaderBack);
                    brFillerText = new SolidBrush(apSettings.CellHeaderText);
                    e.Graphics.FillRectangle(brFillerBack, e.CellBounds);
                    // Each branch draws only the bottom and right edges, so neighbouring cells
                    // together form the grid lines while CellBorderStyle is None.
                    e.Graphics.DrawLine(pPen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    e.Graphics.DrawLine(pPen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);

                    if (sCell != null)
                    {
                        e.Graphics.DrawString(sCell, e.CellStyle.Font, brFillerText, rect, sfFormatter);
                    }

                    e.Handled = true;
                }
                //
                // Handle the data cells
                //
                else if (bIsData)
                {
                    if (bCursorRow)
                    {
                        brFillerBack = new SolidBrush(apSettings.CellCursorBack);
                        brFillerText = new SolidBrush(apSettings.CellCursorText);
                    }
                    else
                    {
                        if (iBandColor % 2 == 0)
                        {
                            brFillerBack = new SolidBrush(apSettings.CellOddBack);
                            brFillerText = new SolidBrush(apSettings.CellOddText);
                        }
                        else
                        {
                            brFillerBack = new SolidBrush(apSettings.CellEvenBack);
                            brFillerText = new SolidBrush(apSettings.CellEvenText);
                        }
                    }

                    e.Graphics.FillRectangle(brFillerBack, e.CellBounds);
                    e.Graphics.DrawLine(pPen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    e.Graphics.DrawLine(pPen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);

                    if (sVals.Length == 2)
                    {
                        e.Graphics.DrawString(sVals[0], e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        // Switching the alignment after the first part puts the second part at the
                        // far edge of the same rectangle, so a label and an amount separated by a
                        // tab show at the left and right.
                        sfFormatter.Alignment = StringAlignment.Far;
                        e.Graphics.DrawString(sVals[1], e.CellStyle.Font, brFillerText, rect, sfFormatter);
                    }
                    else if (sCell.Length > 0)
                    {
                        e.Graphics.DrawString(sCell, e.CellStyle.Font, brFillerText, rect, sfFormatter);
                    }

                    e.Handled = true;
                }
                //
                // Handle the header
                //
                else if (bIsHeader2 | bIsHeader1)
                {
                    // Row header cells and column header cells are filled the same way.
                    if (bIsHeader1)
                    {
                        brFillerBack = new SolidBrush(apSettings.CellHeaderBack);
                        brFillerText = new SolidBrush(apSettings.CellHeaderText);
                        e.Graphics.FillRectangle(brFillerBack, e.CellBounds);
                    }
                    else
                    {
                        brFillerBack = new SolidBrush(apSettings.CellHeaderBack);
                        brFillerText = new SolidBrush(apSettings.CellHeaderText);
                        e.Graphics.FillRectangle(brFillerBack, e.CellBounds);
                    }

                    e.Graphics.DrawLine(pPen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    e.Graphics.DrawLine(pPen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);

                    if (bIsHeader1)
                    {
                        sfFormatter.Alignment = StringAlignment.Near;

                        // Row -1 in the header column is the top-left corner cell.
                        if (iRow < 0)
                        {
                            e.Graphics.DrawString(ResourceStrings.ReadString(4698), e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        }
                        else if (bFirstCap && iColumnCount > 1)
                        {
                            // The first capstone's caption depends on whether there is one
                            // capstone row or more than one.
                            e.Graphics.DrawString(ResourceStrings.ReadString(4711), e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        }
                        else if (bFirstCap && iColumnCount == 1)
                        {
                            e.Graphics.DrawString(ResourceStrings.ReadString(4718), e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        }
                        else if (bSecondCap)
                        {
                            e.Graphics.DrawString(ResourceStrings.ReadString(4729), e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        }
                        else if (iBandColor >= 0)
                        {
                            // Data rows show their stored line number plus one, so a stored 0
                            // reads as 1, formatted with a resource format string.
                            e.Graphics.DrawString((iBandColor + 1).ToString(ResourceStrings.ReadString(4383)), e.CellStyle.Font, brFillerText, rect, sfFormatter);
                        }
                    }
                    else if (e.Value != null)
                    {
                        // Column header cells show the header text the grid passes in e.Value.
                        e.Graphics.DrawString((string)e.Value, e.CellStyle.Font, brFillerText, rect, sfFormatter);
                    }

                    e.Handled = true;
                }
            }
            //
            // Trap for cell drawing weirdness that only happens sometimes
            //
            catch
            {
            }
            //
            // Finish up
            //
            sfFormatter.Dispose();
            // Disposal runs after the catch on every path, including a failed draw, so the GDI
            // objects made for a painted cell don't build up.
            sfFormatter = null;
            brBrush.Dispose();
            brBrush = null;
            pPen.Dispose();
            pPen = null;

            // The filler brushes exist only if a branch created them; a cell that matches no
            // branch leaves them null.
            if (brFillerBack != null)
            {
                brFillerBack.Dispose();
                brFillerBack = null;
            }

            if (brFillerText != null)
            {
                brFillerText.Dispose();
                brFillerText = null;
            }
        }

        /// <summary>
        /// Lets the user pick a snap, starting in the application folder, and loads it; an empty
        /// returned path leaves the current view unchanged. Clicks during a load are ignored.
        /// </summary>
        private void bOpenFile_Click(object sender, System.EventArgs e)
        {
            //
            // Ignore click when busy
            //
            if (bInitializing) return;
            //
            // Set the directory to the users choice, if any
            //
            string sRetPath = apSettings.DirApplication;
            //
            // Show the Open File Dialog
            //
            string sTempPath = Common.OpenAFile(sd_OpenSnap, ref sRetPath, ResourceStrings.ReadString(4736), ResourceStrings.ReadString(4813), false);
            //
            // Open an existing snap
            //
            if (sTempPath.Length > 0)
            {
                //
                // Prepare the snap UI form and show the file name
                //
                OpenSnap(sTempPath);
            }
        }

        /// <summary>
        /// Ignored during a load; otherwise closes the form, which runs SnapView_Closing to close
        /// the store and save the bounds.
        /// </summary>
        private void bClose_Click(object sender, System.EventArgs e)
        {
            //
            // Ignore click when busy
            //
            if (bInitializing) return;
            //
            // Go home
            //
            Close();
        }

        #endregion

        #region Snap file management

        /// <summary>
        /// Access the snap file and prepare the UI form with the resulting data.
        /// </summary>
        private void OpenSnap(string sFullPath)
        {
            // The parameter shadows the field, so this. is needed to keep the path.
            this.sFullPath = sFullPath;
            //
            // Clear the grid
            //
            dgGrid.RowCount = 0;
            // Emptying the grid first means no cell asks for a row while the lists below are
            // cleared and refilled.
            dgGrid.ColumnCount = 0;
            //
            // Blank out all the top display controls
            //
            bInitializing = true;

            try
            {
                //
                // Clear the structure array holding text alignment values
                //
                iColumnCount = 0;
                lTextAlignment.Clear();
                lRowPointers.Clear();
                lCellIDCache.Clear();
                lRowCache.Clear();
                // All per-file lists are emptied together; a stale lRowCache entry would otherwise
                // serve text from the previous file.
                lCellCache.Clear();
                lbHeader.Text = string.Empty;
                lbType.Text = string.Empty;
                lbVersion.Text = string.Empty;
                //
                // Close any existing data store
                //
                if (dsData != null)
                {
                    // Only one store is kept open, so the old one is closed before the field is
                    // replaced.
                    dsData.Close();
                }
                //
                // Get a reference to the data store - provide way to decrypt
                //
                dsData = new DataStore(this.sFullPath, DataStore.StorageType.SnapShot);
                // Keys from the settings go to the store before Open; a failed Open throws its
                // message into the catch below, which shows it while the grid stays empty.
                dsData.SetVec(apSettings.PNBK, apSettings.PNCK, false);

                if (!dsData.Open())
                {
                    throw new Exception(dsData.ErrorMessage);
                }
                //
                // Store the Snap version
                //
                iVersion = dsData.Version;
                //
                // Everything good. Really stop the earlier cls
                //
                bInitializing = true;
                //
                // Snap header
                //
                lbHeader.Text = dsData.ReadEString();
                //
                // Snap subheader
                //
                string sSub = dsData.ReadEString();
                //
                // Set the title
                //
                this.Text = ResourceStrings.ReadString(4288) + Path.GetFileName(this.sFullPath);
                //
                // Snap date
                //
                string sTemp;
                // Reads follow the file's field order exactly, and each read advances the store,
                // so every field has to be read, even if it isn't shown, for the next one to line
                // up.
                DateTime dtTaken = dsData.ReadDateTime();
                sbWhen.Text = ResourceStrings.ReadString(4132) + dtTaken.ToString(ResourceStrings.ReadString(4339));
                //
                // Snap type is postbook or signed
                //
                bool bBlind = dsData.ReadBool();
                // A blind snap hides the post book, operation and signed fields and reads only a
                // row count for the status bar; otherwise the from id, numbers, asset, to id,
                // sequence and span id follow.
                sbPostBook.Visible = bBlind == false;
                sbOperation.Visible = bBlind == false;
                sbSigned.Visible = bBlind == false;

                if (bBlind)
                {
                    sbRows.Text = ResourceStrings.ReadString(4360) + dsData.ReadInteger().ToString(ResourceStrings.ReadString(4383));
                    lbType.Text = ResourceStrings.ReadString(4404);
                    lbVersion.Text = ResourceStrings.ReadString(4411);
                }
                else
                {
                    //
                    // From signer ID
                    //
                    string sFrom = dsData.ReadEString();
                    // Operands in one expression are evaluated left to right, so the short is read
                    // before the decimal, in file order.
                    sbPostBook.Text = ResourceStrings.ReadString(4450) + dsData.ReadShort().ToString() + ResourceStrings.ReadString(4475) + dsData.ReadDecimal().ToString();
                    //
                    // Asset ID
                    //
                    string sAsset = dsData.ReadEString();
                    //
                    // To signer ID
                    //
                    string sTo = dsData.ReadEString();
                    //
                    // Book seq
                    //
                    string sSeqAcct = dsData.ReadEString();
                    sbSigned.Text = ResourceStrings.ReadString(4484) + dsData.ReadShort().ToString() + ResourceStrings.ReadString(708) + dsData.ReadShort().ToString();
                    //
                    // Span id
                    //
                    sTemp = dsData.ReadEString();

                    if (sTemp.Length > 0)
                    {
                        // A non-empty span id is shown in three parts split at characters 4 and 6:
                        // ABCDEFGH becomes ABCD, EF and GH joined by the separator string. It
                        // needs at least six characters; a shorter non-empty id throws, and the
                        // load ends in the catch.
                        sbOperation.Text = ResourceStrings.ReadString(4495) + sTemp.Substring(0, 4) + ResourceStrings.ReadString(4514) + sTemp.Substring(4, 2) + ResourceStrings.ReadString(4514) + sTemp.Substring(6);
                    }
                    else
                    {
                        sbOperation.Text = ResourceStrings.ReadString(4207);
                    }

                    lbType.Text = sFrom + ResourceStrings.ReadString(4517) + sSeqAcct + ResourceStrings.ReadString(4522);
                    lbVersion.Text = sTo;
                    //
                    // Read the snap row count
                    //
                    sbRows.Text = ResourceStrings.ReadString(4525) + dsData.ReadInteger().ToString(ResourceStrings.ReadString(4383));
                }
                //
                // Read the row, capstone and column counts
                //
                int iRows = dsData.ReadInteger();
                iColumnCount = dsData.ReadInteger();
                int iWidths = dsData.ReadInteger();
                dgGrid.RowHeadersWidth = dsData.ReadInteger();
                List<string> lHeaders = new List<string>();
                List<int> lColW = new List<int>();
                //
                // Read the column headers
                //
                for (int iC = 0; iC < iWidths; iC++)
                {
                    lHeaders.Add(dsData.ReadEString());
                    // Each column is stored as header text, an alignment byte and a width, in that
                    // order.
                    lTextAlignment.Add((Constants.TextAlign)dsData.ReadByte());
                    lColW.Add(dsData.ReadInteger());
                }
                //
                // Read the snap rows
                //
                for (int iR = 0; iR < iRows; iR++)
                {
                    //
                    // Read in the line number and remember where the row starts
                    //
                    lCellCache.Add(dsData.ReadInteger());
                    // The offset is taken after the line number, so it points at the row string;
                    // the string is read here only to move past it, and its text is fetched later
                    // on demand.
                    lRowPointers.Add(dsData.Position);
                    //
                    // Read the snap
                    //
                    sTemp = dsData.ReadEString();

                    // Yields to the message loop at rows 0, 100, 200 and so on, so the window
                    // stays responsive while bInitializing blocks closing.
                    if ((iR % LOOK_AHEAD) == 0)
                    {
                        Application.DoEvents();
                    }
                }
                //
                // Read in the capstone lines
                //
                for (int iR = 0; iR < iColumnCount; iR++)
                {
                    // Capstone rows also start with an integer, which isn't kept; their offsets
                    // follow the data rows in lRowPointers, so grid row iRows is the first
                    // capstone.
                    int iLen = dsData.ReadInteger();
                    lRowPointers.Add(dsData.Position);
                    //
                    // Read the snap
                    //
                    sTemp = dsData.ReadEString();
                }
                //
                // Define the number of columns in the grid
                //
                dgGrid.ColumnCount = iWidths;
                // Applies the configured row height adjustment through the grid helper once the
                // columns exist.
                gsGridSup.SetGridHeight(apSettings.CellHeightAdj);
                //
                // Set the grids column headers and widths
                //
                for (int iC = 0; iC < iWidths; iC++)
                {
                    dgGrid.Columns[iC].Width = lColW[iC];
                    dgGrid.Columns[iC].HeaderText = lHeaders[iC];
                    //
                    // Set the column text alignments
                    //
                    switch (lTextAlignment[iC])
                    {
                        case Constants.TextAlign.Left:
                            dgGrid.Columns[iC].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                            break;
                        case Constants.TextAlign.Center:
                            dgGrid.Columns[iC].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            break;
                        case Constants.TextAlign.Right:
                            dgGrid.Columns[iC].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            break;
                        // Unknown alignment bytes fall back to left for the column's default cell
                        // style.
                        default:
                            dgGrid.Columns[iC].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                            break;
                    }
                }
                //
                // Set the row count
                //
                dgGrid.RowCount = iRows + iColumnCount;
                // By now RowCount covers data plus capstone rows and every offset is in place, so
                // cell requests can start; saved bounds are reapplied and the grid redrawn.
                bInitializing = false;
                ReadFormState();
                bVirginGrid = false;
                dgGrid.Refresh();
            }
            //
            // Oops
            //
            catch (Exception ex)
            {
                // Any failure in the sequence, such as a failed Open or a short span id, is shown
                // with its message.
                apSettings.ShowError(ResourceStrings.ReadString(4536), ex.Message);
            }

            // Reset on both paths so that a failed load doesn't leave the form refusing to close
            // and the buttons ignoring clicks.
            bInitializing = false;
        }
        #endregion
    }
}
