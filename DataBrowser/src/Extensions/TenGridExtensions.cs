/*
 * Extends the iGrid control with selection, clipboard and bulk-edit helpers for grids whose
 * columns carry a ColumnDetail tag and whose rows carry a DataFile tag. Column arguments named c
 * or iC are display positions, which GetCell maps to the underlying column indices, while rows are
 * plain row indices. A selection is reduced to sorted lists of distinct rows and display columns.
 * Fill, paste and cut then act on the rectangle between the first and last of each, writing every
 * cell through SetCell, which pushes text into the row's data object. Layouts round-trip through
 * application settings keyed by grid name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataBrowser.Column;
using TenTec.Windows.iGridLib;

namespace DataBrowser.Extensions
{
    public static class TenGridExtensions
    {
        /// <summary>
        /// Converts a zero-based row index to a one-based label, so row 0 shows "1"; the grid
        /// argument is not read.
        /// </summary>
        public static string RowNumber(this iGrid grid, int row)
        {
            return $"{row + 1}";
        }

        public static void SelectCell(this iGrid grid, int r, int c, bool select = true)
        {
            // Requests past the last row or column are ignored instead of throwing.
            if (r < grid.Rows.Count && c < grid.Cols.Count)
            {
                grid.Cells[r, c].Selected = select;
            }
        }

        public static void SelectAllCells(this iGrid grid, bool select = true)
        {
            foreach (var c in grid.Cells)
            {
                c.Selected = select;
            }
        }

        /// <summary>
        /// Walks columns in display order and returns the display positions of this row's selected
        /// cells, not their column indices.
        /// </summary>
        public static List<int> SelectedCellsColumns(this iGrid grid, int row)
        {
            List <int> cols = new List<int>();
            for (int iCol = 0; iCol < grid.Cols.Count; iCol++)
            {
                if (grid.Cells[row, grid.Cols.FromOrder(iCol).Index].Selected)
                {
                    cols.Add(iCol);
                }
            }

            return cols;
        }

        /// <summary>
        /// A cell counts as read-only if the cell, its column style or the whole grid says so,
        /// checked in that order; SetCell checks only the first of these.
        /// </summary>
        public static bool IsCellReadOnly(this iGrid grid, int row, int column)
        {
            if (grid.Cells[row, column].ReadOnly == iGBool.True)
            {
                return true;
            }
            if (grid.Cols[column].CellStyle.ReadOnly == iGBool.True)
            {
                return true;
            }
            if (grid.ReadOnly)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects each display position that holds a selected cell in any selected row, without
        /// duplicates, sorted ascending.
        /// </summary>
        public static List<int> SelectedCellsColumns(this iGrid grid)
        {
            var indices = new List<int>();
            foreach (var r in grid.SelectedCellsRows())
            {
                for (int c = 0; c < grid.Cols.Count; c++)
                {
                    if (grid.GetCell(c, r).Selected)
                    {
                        if (!indices.Contains(c))
                        {
                            indices.Add(c);
                        }
                    }
                }
            }

            indices.Sort();

            return indices;
        }

        /// <summary>
        /// Returns the distinct row indices of all selected cells in ascending order.
        /// </summary>
        public static List<int> SelectedCellsRows(this iGrid grid)
        {
            var indices = new List<int>();
            var cells = grid.SelectedCells;
            foreach (var c in cells)
            {
                if (!indices.Contains(c.RowIndex))
                {
                    indices.Add(c.RowIndex);
                }
            }

            indices.Sort();

            return indices;
        }

        /// <summary>
        /// Reads the layout text stored under the grid name plus "Layout", so "reviewGrid" reads
        /// "reviewGridLayout". A missing or non-string setting is swallowed and the current layout
        /// is kept.
        /// </summary>
        public static void RestoreColumnLayout(this iGrid grid)
        {
            try
            {
                grid.LayoutObject.Text = (string)Properties.Settings.Default[grid.Name + "Layout"];
            }
            catch {}
        }

        public static void SaveColumnLayout(this iGrid grid)
        {
            // Only the in-memory settings value changes here; it lasts across runs only once the
            // settings are saved.
            Properties.Settings.Default[grid.Name + "Layout"] = grid.LayoutObject.Text;
        }


        /// <summary>
        /// Needs at least two selected rows. Writes the text into every cell of the rectangle from
        /// the first to the last selected row and column, including unselected cells inside it, so
        /// selecting rows 2 and 5 writes rows 2 to 5.
        /// </summary>
        public static void SetSelectedCells(this iGrid grid, string text)
        {
            if (grid.IsEditing)
                return;

            var indicesR = grid.SelectedCellsRows();
            if (indicesR.Count < 2)
                return;

            var indicesC = grid.SelectedCellsColumns();
            if (indicesC.Count < 1)
                return;

            for (int iC = indicesC.First(); iC <= indicesC.Last(); iC++)
            {
                for (int iR = indicesR.First(); iR <= indicesR.Last(); iR++)
                {
                    grid.SetCell(iC, iR, text);
                }
            }
        }

        /// <summary>
        /// Maps the display position c to the underlying column index before indexing; r is a row
        /// index.
        /// </summary>
        public static iGCell GetCell(this iGrid grid, int c, int r)
        {
            var iCol = grid.Cols.FromOrder(c).Index;
            return grid.Cells[r, iCol];
        }

        /// <summary>
        /// Writes by calling the column's ColumnDetail.SetValue with the row's DataFile tag, so
        /// both tags must be of those types or the casts throw.
        /// </summary>
        public static void SetCell(this iGrid grid, int c, int r, string text)
        {
            var cell = grid.GetCell(c, r);
            // Only the cell's own ReadOnly flag is checked here.
            if (cell.ReadOnly == iGBool.True)
                return;

            var columnDetail = (ColumnDetail)cell.Col.Tag;
            columnDetail.SetValue?.Invoke((DataFileSpace.DataFile)cell.Row.Tag, text);
            // Repaints so the value now held by the data object appears; this runs even when
            // SetValue is null.
            grid.Invalidate();
        }

        public static ColumnDetail GetColumnDetail(this iGCol col)
        {
            return (ColumnDetail)col.Tag;
        }

        /// <summary>
        /// Unlike GetCell, c here indexes Cols directly and not by display order.
        /// </summary>
        public static ColumnDetail GetColumnDetail(this iGrid grid, int c)
        {
            return grid.Cols[c].GetColumnDetail();
        }

        /// <summary>
        /// Writes the text into column c for every row from the first to the last selected row, and
        /// needs at least two selected rows.
        /// </summary>
        public static void SetSelectedRows(this iGrid grid, int c, string text)
        {
            if (grid.IsEditing)
                return;

            var indicesR = grid.SelectedCellsRows();
            if (indicesR.Count < 2)
                return;

			for (int iR = indicesR.First(); iR <= indicesR.Last(); iR++)
            {
                grid.SetCell(c, iR, text);
            }
        }

        /// <summary>
        /// For each column in the selected span, copies the displayed text of the first selected
        /// row into every row below it, down to the last selected row. With rows 3 to 6 selected,
        /// row 3 is copied into rows 4, 5 and 6.
        /// </summary>
        public static void FillDown(this iGrid grid)
        {
            if (grid.IsEditing)
                return;

            var indicesR = grid.SelectedCellsRows();
            if (indicesR.Count < 2)
                return;

            var indicesC = grid.SelectedCellsColumns();
            if (indicesC.Count < 1)
                return;
			
            for (int iC = indicesC.First(); iC <= indicesC.Last(); iC++)
            {
				var startR = indicesR.First();
				for (int iR = startR + 1; iR <= indicesR.Last(); iR++)
				{
                    grid.SetCell(iC, iR, grid.GetCell(iC, startR).Text);
				}
            }
        }

        /// <summary>
        /// While editing, pasted text is flattened into the edit box. Otherwise rows split on CR
        /// (LF is dropped when CR is present; a line break at the end starts no row) and columns
        /// split on tab.
        /// </summary>
        public static void Paste(this iGrid grid)
        {
            if (grid.IsEditing)
            {
                grid.TextBox.SelectedText = Clipboard.GetText(TextDataFormat.UnicodeText).NoBreakNoTab();
                return;
            }

            var text = Clipboard.GetText(TextDataFormat.UnicodeText);
            if(text.Contains("\r"))
            {
                text = text.Replace("\n", "");
            }
            var splitRows = (text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text).Split('\r');
            int cols = 0;
            var splitRowCols = new List<List<string>>();
            foreach (var sr in splitRows)
            {
                var srn = sr.Split('\t');
                splitRowCols.Add(srn.ToList());
                // The widest row sets how many columns are pasted. Shorter rows are padded with
                // empty strings below so every index stays in range, so "1\t2\r3" pads the second
                // row to "3" and "".
                cols = Math.Max(cols, srn.Length);
            }

            foreach (var sr in splitRowCols)
            {
                while (sr.Count < cols)
                {
                    sr.Add("");
                }
            }

            var indicesR = grid.SelectedCellsRows();
            if (indicesR.Count < 1)
                return;
            var indicesC = grid.SelectedCellsColumns();
            if (indicesC.Count < 1)
                return;

            var iR0 = 0;
            // A single clipboard row repeats down the whole selected row span, because iR0 stays
            // 0. Several rows are pasted once each from the first selected row and may run past
            // the selection, so three rows with rows 4 to 7 selected fill rows 4 to 6.
            int rows = splitRows.Length == 1 ? (indicesR.Last() - indicesR.First() + 1) : splitRows.Length;
            for (int iR = indicesR.First(); iR < indicesR.First() + rows; iR++)
            {
                var iC0 = 0;
                // Columns start at the first selected display column and take as many columns as
                // the clipboard is wide, whatever the selection width.
                for (int iC = indicesC.First(); iC < indicesC.First() + cols; iC++)
                {
                    // Targets beyond the grid are skipped while iC0 still advances, keeping
                    // clipboard fields aligned with their columns.
                    if (iC < grid.Cols.Count && iR < grid.Rows.Count)
                    {
                        grid.SetCell(iC, iR, splitRowCols[iR0][iC0]);
                    }

                    iC0++;
                }

                if (splitRows.Length > 1)
                {
                    iR0++;
                }
            }
        }

        /// <summary>
        /// While editing, an empty text-box selection is widened to the character after the caret
        /// so that one character is removed. The clear then runs as a cut that leaves the clipboard
        /// untouched.
        /// </summary>
        public static void SelectionClear(this iGrid grid)
        {
            if (grid.IsEditing)
			{
				if (grid.TextBox.SelectionLength == 0)
				{
					grid.TextBox.SelectionLength = 1;
				}
			}

			grid.SelectionCopyToClipboard(true, false);
		}

        public static void SelectionCopyToClipboard(this iGrid grid)
        {
			grid.SelectionCopyToClipboard(false, true);
		}

        public static void SelectionCutToClipboard(this iGrid grid)
        {
			grid.SelectionCopyToClipboard(true, true);
		}
		
        /// <summary>
        /// cut blanks the source and toClipboard puts the text on the clipboard; SelectionClear
        /// uses cut alone.
        /// </summary>
        private static void SelectionCopyToClipboard(this iGrid grid, bool cut, bool toClipboard)
        {
            if (grid.IsEditing)
            {
				if (toClipboard)
				{
					// A selection of only whitespace clears the clipboard instead of being copied.
					if (string.IsNullOrWhiteSpace(grid.TextBox.SelectedText))
					{
						Clipboard.Clear();
					}
					else
					{
						Clipboard.SetText(grid.TextBox.SelectedText);
					}
				}

				if (cut)
				{
					grid.TextBox.SelectedText = "";
				}

			}
            else
            {
				bool hadSelection=false;
				bool hadLine;
                string selText = "";
                var indicesR = grid.SelectedCellsRows();
                if (indicesR.Count < 1)
                    return;
                var indicesC = grid.SelectedCellsColumns();
                if (indicesC.Count < 1)
                    return;

				for (int iR = indicesR.First(); iR <= indicesR.Last(); iR++)
                {
					hadLine = false;
					// Every cell in the bounding rectangle adds a tab-ended field, empty when the
					// cell is not selected, so the text keeps the grid's shape. Four selected
					// cells a, b, c, d in a 2×2 block give "a\tb\r\nc\td".
					for (int iC = indicesC.First(); iC <= indicesC.Last(); iC++)
                    {
						var cell = GetCell(grid, iC, iR);
						
						if (cell.Selected)
						{
							selText += cell.Text;
							if (cut)
							{
								// Cut writes null through SetCell, so cells flagged read-only keep
								// their value.
								grid.SetCell(iC, iR, null);
							}
						}

						selText += "\t";
						hadLine = true;
                    }
					if (hadLine)
					{
						// Drops the tab after the row's last field.
						selText = selText.Substring(0, selText.Length - 1);
					}
					selText += "\r\n";
	                hadSelection = true;
				}

				if (hadSelection)
				{
					// Drops the final CRLF.
					selText = selText.Substring(0, selText.Length - 2);
				}
				if (toClipboard)
				{
					// A result made only of whitespace, such as the tabs from unselected cells,
					// clears the clipboard.
					if (string.IsNullOrWhiteSpace(selText))
                    {
						System.Windows.Forms.Clipboard.Clear();
					}
					else
					{
						System.Windows.Forms.Clipboard.SetText(selText, TextDataFormat.UnicodeText);
					}
				}
			}
		}
    }
}
