using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataBrowser.DataFileSpace;
using TenTec.Windows.iGridLib;

namespace DataBrowser.Tests
{
    /// <summary>Drives the shown window as a user does: mouse and keys on the grid, menu items, buttons.</summary>
    internal static class Ui
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Shows the window and loads the data folder. No messages are pumped, so the start-up
        /// timer's about box does not open.
        /// </summary>
        public static FormMain ShowLoaded(bool readCompounds = true)
        {
            var form = new FormMain();
            form.Show();
            form.Size = new Size(1500, 800);
            form.LoadData("data", false, readCompounds, false);
            return form;
        }

        public static void Raise(Control control, string method, EventArgs e) =>
            typeof(Control).GetMethod(method, Hidden, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e })
            ;

        /// <summary>The loaded run of that folder name.</summary>
        public static DataFile Run(string name) => Data.Instance.Single(d => d.FileName == name);

        public static int Row(iGrid grid, string run) =>
            Enumerable.Range(0, grid.Rows.Count).Single(r => ((DataFile)grid.Rows[r].Tag).FileName == run);

        public static iGCol Col(iGrid grid, string key) => grid.Cols[key];

        /// <summary>
        /// Scrolls the column into view and gives the point dx into it, in a data row or the bottom
        /// header row.
        /// </summary>
        public static Point Point(iGrid grid, iGCol col, int row = -1, int dx = 4, bool keepScroll = false)
        {
            for (var scroll = keepScroll ? grid.HScrollBar.Value : 0; ; scroll += 40)
            {
                grid.HScrollBar.Value = scroll;
                for (int x = 0; x < grid.ClientSize.Width - 20; x++)
                    if (grid.Cols.FromX(x) == col && x + dx < grid.ClientSize.Width - 20 && grid.Cols.FromX(x + dx) == col)
                        return new Point(x + dx, row < 0
                            ? grid.Header.Height * grid.Header.Rows.Count - 4
                            : grid.Header.Height * grid.Header.Rows.Count + row * (grid.Font.Height + 5) + 4);
                if (grid.HScrollBar.Value < scroll)
                    throw new InvalidOperationException("column not shown: " + col.Key);
            }
        }

        public static void Click(iGrid grid, Point p, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            Raise(grid, "OnMouseDown", new MouseEventArgs(button, clicks, p.X, p.Y, 0));
            Raise(grid, "OnMouseUp", new MouseEventArgs(button, clicks, p.X, p.Y, 0));
        }

        public static void Drag(iGrid grid, Point from, Point to)
        {
            Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        public static void Type(Control control, char c) => Raise(control, "OnKeyPress", new KeyPressEventArgs(c));

        public static void Key(Control control, Keys key) => Raise(control, "OnKeyDown", new KeyEventArgs(key));

        /// <summary>A context menu item of the grid by its text, found through the menu and its submenus.</summary>
        public static ToolStripMenuItem MenuItem(DataFileGrid grid, string menu, params string[] path)
        {
            var items = ((ContextMenuStrip)typeof(DataFileGrid).GetField(menu, Hidden).GetValue(grid)).Items;
            ToolStripMenuItem item = null;
            foreach (var text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            return item;
        }

        public static Color Pixel(Control control, Point p)
        {
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(System.Drawing.Point.Empty, control.Size));
                return bitmap.GetPixel(p.X, p.Y);
            }
        }
    }
}
