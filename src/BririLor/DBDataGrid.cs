using System.Windows.Forms;

namespace BririLor
{
    /// <summary>
    /// Grid subclass whose only change is enabling double buffering.
    /// </summary>
    public class DBDataGrid : DataGridView
    {
        /// <summary>
        /// Just fancy basic stuff only
        /// </summary>
        public DBDataGrid()
        {
            // DoubleBuffered is protected on Control, so a subclass must set it.
            this.DoubleBuffered = true;

        }
    }
}
