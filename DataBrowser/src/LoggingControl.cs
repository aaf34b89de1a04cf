/*
 * Shows Logging.Items in a grid whose cells are filled on demand. On each paint, the row count is
 * matched to the list length. For each visible cell, the entry at that row index is read under the
 * list's lock and formatted by column key. Selected cells are coloured here because the grid's own
 * selection highlighting is off.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DataBrowser
{
    public partial class LoggingControl : UserControl
    {
        public static LoggingControl Instance;

        public LoggingControl()
        {
            this.InitializeComponent();
            // Log entries ask the most recently constructed control to repaint.
            Instance = this;

        }

        private void grid_CellDynamicContents(object sender, TenTec.Windows.iGridLib.iGCellDynamicContentsEventArgs e)
        {
            Log l;
            lock (Logging.Items)
            {
                // The row count is updated only on paint, so a row can briefly point past the end
                // of the list.
                if (e.RowIndex >= Logging.Items.Count)
                {
                    return;
                }

                l = Logging.Items[e.RowIndex];
            }

            if (l == null)
            {
                return;
            }

            // The keys match the column patterns set up in InitializeComponent. Time shows local
            // time with milliseconds, such as 14:03:07.125.
            switch (grid.Cols[e.ColIndex].Key)
            {
                case "Time":
                    e.Text = l.Time.ToString("HH:mm:ss.fff");
                    break;

                case "Severity":
                    e.Text = l.Severity.ToString();
                    break;

                case "Method":
                    e.Text = l.Method;
                    break;

                case "Message":
                    e.Text = l.Message;
                    break;
            }
        }

        private void grid_Paint(object sender, PaintEventArgs e)
        {
            // Once the list reaches its cap, its length stays at 2501. Rows then stop growing, but
            // each row index shows a newer entry.
            if (grid.Rows.Count != Logging.Items.Count)
            {
                grid.Rows.Count = Logging.Items.Count;
            }
        }

        private void grid_CellDynamicFormatting(object sender, TenTec.Windows.iGridLib.iGCellDynamicFormattingEventArgs e)
        {
            if (grid.Cells[e.RowIndex, e.ColIndex].Selected)
            {
                e.BackColor = Color.LightSkyBlue;
            }
        }
    }
}
