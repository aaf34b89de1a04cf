// Stand-in for the commercial iGrid control (namespace TenTec.Windows.iGridLib), which no registry
// serves: a small Windows Forms grid written from what the project calls. Cell texts, check boxes
// and colours are asked of the CellDynamicContents and CellDynamicFormatting events when painted;
// header rows with spanned cells, frozen columns, scrolling, selection with mouse and keys, editing,
// sorting through CustomSort and dragging columns are done here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    /// <summary>
    /// Keeps columns in two lists, one by index and one by display order, and creates row and
    /// header cells lazily on first access; header row 0 is the bottom row, and higher rows are
    /// drawn above it. Nothing is stored per cell except selection and ReadOnly. Painting, sorting
    /// and Text reads raise CellDynamicContents and CellDynamicFormatting each time. Painting draws
    /// scrolled columns first and frozen columns over them. Releasing the mouse on a pressed header
    /// without dragging replaces SortObject with that column and reorders Rows.List. Edits only
    /// report the new value through BeforeCommitEdit.
    /// </summary>
    public enum iGBool { NotSet, True }
    public enum iGBorderStyle { None, Simple }
    public enum iGSelectionMode { MultiExtended }
    [Flags] public enum iGLayoutFlags { None = 0 }
    public enum iGSortOrder { None, Ascending, Descending }
    public enum iGSortType { None, Custom }
    public enum iGContentAlignment { MiddleLeft, MiddleCenter, MiddleRight }
    public enum iGCellType { Text, CheckBoxReadOnlyWhenEnabled }

    public class iGCellStyle
    {
        public iGCellStyle(bool initialize) { }
        public iGBool ReadOnly { get; set; }
        public iGContentAlignment TextAlign { get; set; }
        public iGContentAlignment ImageAlign { get; set; }
        public iGCellType Type { get; set; }
        public string FormatString { get; set; }
    }

    public class iGColHdrStyle
    {
        public iGColHdrStyle(bool initialize) { }
    }

    public class iGColPattern
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public int Width { get; set; } = 60;
        public int MinWidth { get; set; }
        public iGSortOrder SortOrder { get; set; }
        public iGCellStyle CellStyle { get; set; }
        public iGColHdrStyle ColHdrStyle { get; set; }
    }

    public class iGHdrRowPattern
    {
        public iGHdrRowPattern(int height, bool initialize)
        {
            Height = height;
        }

        internal int Height { get; }
    }

    public class iGCol
    {
        private readonly iGrid _grid;
        private bool _visible = true;

        internal iGCol(iGrid grid, string key)
        {
            _grid = grid;
            Key = key;
        }

        public object Tag { get; set; }
        public string Key { get; set; }
        public int Index => _grid.Cols.IndexOf(this);
        public bool AllowMoving { get; set; } = true;
        public iGSortType SortType { get; set; }
        public iGCellStyle CellStyle { get; set; } = new iGCellStyle(true);
        internal int MinWidth { get; set; }

        public int Order
        {
            get => _grid.Cols.OrderOf(this);
            set => Move(value);
        }

        public int Width { get; set; } = 60;

        public bool Visible
        {
            get => _visible;
            set { _visible = value; _grid.Invalidate(); }
        }

        /// <summary>Moves the column to the given display order and raises ColOrderChanged.</summary>
        public void Move(int order)
        {
            var source = Order;
            order = Math.Max(0, Math.Min(order, _grid.Cols.Count - 1));
            if (order == source)
                return;
            _grid.Cols.MoveTo(this, order);
            _grid.RaiseColOrderChanged(source, order);
            _grid.Invalidate();
        }

        /// <summary>Fits the width to the header texts of unspanned cells and to every cell text.</summary>
        public void AutoWidth()
        {
            var width = MinWidth;
            for (var r = 0; r < _grid.Header.Rows.Count; r++)
            {
                var hdr = _grid.Header.Cells[r, Index];
                if (hdr.SpanCols <= 1)
                    width = Math.Max(width, TextRenderer.MeasureText($"{hdr.Value}", _grid.Font).Width + 8);
            }
            for (var r = 0; r < _grid.Rows.Count; r++)
                width = Math.Max(width, TextRenderer.MeasureText(_grid.Cells[r, Index].Text ?? "", _grid.Font).Width + 8);
            Width = Math.Max(width, 20);
        }
    }

    public class iGColCollection : IEnumerable<iGCol>
    {
        private readonly iGrid _grid;
        private readonly List<iGCol> _cols = new List<iGCol>();
        private readonly List<iGCol> _order = new List<iGCol>();

        internal iGColCollection(iGrid grid)
        {
            _grid = grid;
        }

        public int Count => _cols.Count;
        public iGCol this[int index] => _cols[index];
        public iGCol this[string key] => _cols.FirstOrDefault(c => c.Key == key);

        internal int IndexOf(iGCol col) => _cols.IndexOf(col);
        internal int OrderOf(iGCol col) => _order.IndexOf(col);
        internal IEnumerable<iGCol> InOrder => _order;

        internal void MoveTo(iGCol col, int order)
        {
            _order.Remove(col);
            _order.Insert(order, col);
        }

        public iGCol Add(string key, string text)
        {
            var col = new iGCol(_grid, key);
            _cols.Add(col);
            _order.Add(col);
            _grid.Header.Cells[0, col.Index].Value = text;
            _grid.Invalidate();
            return col;
        }

        public void AddRange(iGColPattern[] patterns)
        {
            foreach (var pattern in patterns)
            {
                var col = Add(pattern.Key, pattern.Text);
                col.Width = pattern.Width;
                col.MinWidth = pattern.MinWidth;
                if (pattern.CellStyle != null)
                    col.CellStyle = pattern.CellStyle;
            }
        }

        public void Clear()
        {
            _cols.Clear();
            _order.Clear();
            _grid.Header.ClearCells();
            foreach (var row in _grid.Rows)
                row.CellsByCol.Clear();
            _grid.ResetCurrent();
            _grid.Invalidate();
        }

        public iGCol FromOrder(int order) => _order[order];

        /// <summary>The column under a client x coordinate, or null off the columns.</summary>
        public iGCol FromX(int x)
        {
            foreach (var (col, bounds) in _grid.VisibleColumnBounds())
                if (x >= bounds.Left && x < bounds.Right)
                    return col;
            return null;
        }

        public IEnumerator<iGCol> GetEnumerator() => _cols.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class iGRow
    {
        private readonly iGrid _grid;
        internal readonly Dictionary<iGCol, iGCell> CellsByCol = new Dictionary<iGCol, iGCell>();

        internal iGRow(iGrid grid)
        {
            _grid = grid;
        }

        public object Tag { get; set; }
        public int Index => _grid.Rows.IndexOf(this);

        /// <summary>The row's cells in column index order.</summary>
        public IEnumerable<iGCell> Cells => _grid.Cols.Select(Cell).ToList();

        internal iGCell Cell(iGCol col)
        {
            if (!CellsByCol.TryGetValue(col, out var cell))
                CellsByCol[col] = cell = new iGCell(_grid, this, col);
            return cell;
        }
    }

    public class iGRowCollection : IEnumerable<iGRow>
    {
        private readonly iGrid _grid;
        internal List<iGRow> List = new List<iGRow>();

        internal iGRowCollection(iGrid grid)
        {
            _grid = grid;
        }

        public iGRow this[int index] => List[index];

        public int Count
        {
            get => List.Count;
            set
            {
                while (List.Count > value)
                    List.RemoveAt(List.Count - 1);
                while (List.Count < value)
                    List.Add(new iGRow(_grid));
                if (_grid.CurCell != null && _grid.CurCell.Row.Index < 0)
                    _grid.ResetCurrent();
                _grid.Invalidate();
            }
        }

        internal int IndexOf(iGRow row) => List.IndexOf(row);

        public IEnumerator<iGRow> GetEnumerator() => List.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class iGCell
    {
        private readonly iGrid _grid;
        private bool _selected;

        internal iGCell(iGrid grid, iGRow row, iGCol col)
        {
            _grid = grid;
            Row = row;
            Col = col;
        }

        public iGRow Row { get; }
        public iGCol Col { get; }
        public int RowIndex => Row.Index;
        public int ColIndex => Col.Index;
        public iGBool ReadOnly { get; set; }

        public bool Selected
        {
            get => _selected;
            set { _selected = value; _grid.Invalidate(); }
        }

        /// <summary>The text as CellDynamicContents gives it.</summary>
        public string Text => _grid.GetContents(RowIndex, ColIndex).Text;
    }

    public class iGCellCollection : IEnumerable<iGCell>
    {
        private readonly iGrid _grid;

        internal iGCellCollection(iGrid grid)
        {
            _grid = grid;
        }

        public iGCell this[int row, int col] => _grid.Rows[row].Cell(_grid.Cols[col]);

        public IEnumerator<iGCell> GetEnumerator() => _grid.Rows.SelectMany(r => r.Cells).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class iGSelectedCellsCollection : IEnumerable<iGCell>
    {
        private readonly List<iGCell> _cells;

        internal iGSelectedCellsCollection(IEnumerable<iGCell> cells)
        {
            _cells = cells.ToList();
        }

        public int Count => _cells.Count;

        public IEnumerator<iGCell> GetEnumerator() => _cells.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class iGColHdr
    {
        private readonly iGHeader _header;
        private readonly int _row;

        internal iGColHdr(iGHeader header, int row, iGCol col)
        {
            _header = header;
            _row = row;
            Col = col;
        }

        public object Value { get; set; }
        public iGCol Col { get; }
        public int ColIndex => Col.Index;
        public int SpanCols { get; set; } = 1;
        public int SpanRows { get; set; } = 1;

        /// <summary>The cell of this header row whose column span covers this cell's column.</summary>
        public iGColHdr SpanRoot => _header.RootOf(_row, ColIndex);
    }

    public class iGHdrRowCollection
    {
        private readonly iGHeader _header;
        internal readonly List<int> Heights = new List<int> { 0 };

        internal iGHdrRowCollection(iGHeader header)
        {
            _header = header;
        }

        public int Count => Heights.Count;

        /// <summary>Back to the single bottom row.</summary>
        public void Reset()
        {
            Heights.Clear();
            Heights.Add(0);
            _header.ClearCells();
        }

        public void Add(iGHdrRowPattern pattern)
        {
            Heights.Add(pattern.Height);
        }
    }

    public class iGHeaderCells
    {
        private readonly iGHeader _header;

        internal iGHeaderCells(iGHeader header)
        {
            _header = header;
        }

        public iGColHdr this[int row, int col] => _header.Cell(row, _header.Grid.Cols[col]);
    }

    public class iGHeader
    {
        internal readonly iGrid Grid;
        private readonly Dictionary<(int, iGCol), iGColHdr> _cells = new Dictionary<(int, iGCol), iGColHdr>();

        internal iGHeader(iGrid grid)
        {
            Grid = grid;
            Rows = new iGHdrRowCollection(this);
            Cells = new iGHeaderCells(this);
        }

        /// <summary>The height of the bottom header row and of rows added with it.</summary>
        public int Height { get; set; } = 20;
        public iGHdrRowCollection Rows { get; }
        public iGHeaderCells Cells { get; }

        internal int RowHeight(int row) => row == 0 || Rows.Heights[row] <= 0 ? Height : Rows.Heights[row];
        internal int TotalHeight => Enumerable.Range(0, Rows.Count).Sum(RowHeight);

        internal iGColHdr Cell(int row, iGCol col)
        {
            if (!_cells.TryGetValue((row, col), out var cell))
                _cells[(row, col)] = cell = new iGColHdr(this, row, col);
            return cell;
        }

        internal void ClearCells()
        {
            var bottom = _cells.Where(c => c.Key.Item1 == 0).ToList();
            _cells.Clear();
            foreach (var c in bottom.Where(c => Grid.Cols.IndexOf(c.Key.Item2) >= 0))
            {
                c.Value.SpanCols = c.Value.SpanRows = 1;
                _cells[c.Key] = c.Value;
            }
        }

        internal iGColHdr RootOf(int row, int colIndex)
        {
            foreach (var cell in _cells.Where(c => c.Key.Item1 == row).Select(c => c.Value))
                if (cell.SpanCols > 1 && colIndex >= cell.ColIndex && colIndex < cell.ColIndex + cell.SpanCols)
                    return cell;
            return Cell(row, Grid.Cols[colIndex]);
        }

        /// <summary>The bottom-row cell that spans up to this row, if any.</summary>
        internal bool CoveredFromBelow(int row, iGCol col) =>
            Enumerable.Range(0, row).Any(r => _cells.TryGetValue((r, col), out var c) && r + c.SpanRows > row);
    }

    public class iGFrozenArea
    {
        private readonly iGrid _grid;
        private int _colCount;

        internal iGFrozenArea(iGrid grid)
        {
            _grid = grid;
        }

        public int ColCount
        {
            get => _colCount;
            set { _colCount = value; _grid.Invalidate(); }
        }
    }

    public class iGSortObject
    {
        internal readonly List<(string Key, iGSortOrder Order, iGSortType Type)> Items = new List<(string, iGSortOrder, iGSortType)>();

        public int Count => Items.Count;
        public bool Contains(string key) => Items.Any(i => i.Key == key);
        public void Add(string key, iGSortOrder order, iGSortType type) => Items.Add((key, order, type));
        public void RemoveAt(int index) => Items.RemoveAt(index);
    }

    /// <summary>A scroll position that keeps itself within the scrollable range.</summary>
    public class iGScrollBar
    {
        internal readonly ScrollBar Bar;
        private readonly Action _updateRange;
        internal int Max;

        internal iGScrollBar(ScrollBar bar, Action updateRange)
        {
            Bar = bar;
            _updateRange = updateRange;
        }

        public int Value
        {
            get => Bar.Value;
            set
            {
                _updateRange();
                Bar.Value = Math.Max(0, Math.Min(value, Max));
            }
        }
    }

    /// <summary>The column layout as text: key, width and visibility of each column in display order.</summary>
    public class iGLayoutObject
    {
        private readonly iGrid _grid;

        internal iGLayoutObject(iGrid grid)
        {
            _grid = grid;
        }

        public iGLayoutFlags Flags { get; set; }

        public string Text
        {
            get => string.Join(";", _grid.Cols.InOrder.Select(c => $"{c.Key}|{c.Width}|{c.Visible}"));
            set
            {
                var order = 0;
                foreach (var part in (value ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var fields = part.Split('|');
                    var col = _grid.Cols[fields[0]];
                    if (col == null || fields.Length < 3)
                        continue;
                    col.Width = int.Parse(fields[1]);
                    col.Visible = bool.Parse(fields[2]);
                    _grid.Cols.MoveTo(col, order++);
                }
            }
        }
    }

    public class iGDefaultCol
    {
        public iGCellStyle CellStyle { get; set; }
        public iGColHdrStyle ColHdrStyle { get; set; }
    }

    public class iGRowTextCol
    {
        public object DefaultCellValue { get; set; }
    }

    public class iGCellDynamicContentsEventArgs : EventArgs
    {
        internal iGCellDynamicContentsEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public int RowIndex { get; }
        public int ColIndex { get; }
        public string Text { get; set; }
        public CheckState CheckState { get; set; }
    }

    public class iGCellDynamicFormattingEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
    }

    public class iGRequestEditEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public bool DoDefault { get; set; } = true;
    }

    public class iGBeforeCommitEditEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public object NewValue { get; set; }
    }

    public class iGCustomSortEventArgs : EventArgs
    {
        public int RowIndex1 { get; internal set; }
        public int RowIndex2 { get; internal set; }
        public int ColIndex { get; internal set; }
        public int Result { get; set; }
    }

    public class iGColHdrMouseDownEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public bool DoDefault { get; set; } = true;
    }

    public class iGColHdrMouseMoveEventArgs : EventArgs
    {
        public int ColIndex { get; internal set; }
    }

    public class iGColHdrEndDragEventArgs : EventArgs
    {
        public int ColIndex { get; internal set; }
        public int NewOrder { get; internal set; }
        public bool DoDefault { get; set; } = true;
    }

    public class iGColOrderChangedEventArgs : EventArgs
    {
        public int SrcOrder { get; internal set; }
        public int DstOrder { get; internal set; }
    }

    public class iGCellMouseDownEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
    }

    public class iGCellMouseMoveEventArgs : EventArgs
    {
    }

    public class iGCellDoubleClickEventArgs : EventArgs
    {
    }

    public delegate void iGCellDynamicContentsEventHandler(object sender, iGCellDynamicContentsEventArgs e);
    public delegate void iGCellDynamicFormattingEventHandler(object sender, iGCellDynamicFormattingEventArgs e);
    public delegate void iGRequestEditEventHandler(object sender, iGRequestEditEventArgs e);
    public delegate void iGBeforeCommitEditEventHandler(object sender, iGBeforeCommitEditEventArgs e);
    public delegate void iGCustomSortEventHandler(object sender, iGCustomSortEventArgs e);
    public delegate void iGColHdrMouseDownEventHandler(object sender, iGColHdrMouseDownEventArgs e);
    public delegate void iGColHdrMouseMoveEventHandler(object sender, iGColHdrMouseMoveEventArgs e);
    public delegate void iGColHdrEndDragEventHandler(object sender, iGColHdrEndDragEventArgs e);
    public delegate void iGColOrderChangedEventHandler(object sender, iGColOrderChangedEventArgs e);
    public delegate void iGCellMouseDownEventHandler(object sender, iGCellMouseDownEventArgs e);
    public delegate void iGCellMouseMoveEventHandler(object sender, iGCellMouseMoveEventArgs e);
    public delegate void iGCellDoubleClickEventHandler(object sender, iGCellDoubleClickEventArgs e);

    public class iGrid : Control, ISupportInitialize
    {
        private readonly HScrollBar _hBar = new HScrollBar { Dock = DockStyle.Bottom };
        private readonly VScrollBar _vBar = new VScrollBar { Dock = DockStyle.Right };
        private iGCell _curCell;
        private iGCell _anchor;
        private int _updateLevel;
        private iGCol _pressedHeaderCol;
        private Point _pressedAt;
        private bool _dragging;
        private bool _selectingWithMouse;
        private iGCell _editCell;

        public iGrid()
        {
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
            Header = new iGHeader(this);
            Cols = new iGColCollection(this);
            Rows = new iGRowCollection(this);
            Cells = new iGCellCollection(this);
            FrozenArea = new iGFrozenArea(this);
            HScrollBar = new iGScrollBar(_hBar, UpdateScrollBars);
            VScrollBar = new iGScrollBar(_vBar, UpdateScrollBars);
            _hBar.ValueChanged += (s, e) => Invalidate();
            _vBar.ValueChanged += (s, e) => Invalidate();
            TextBox = new TextBox { Visible = false, BorderStyle = System.Windows.Forms.BorderStyle.None };
            TextBox.PreviewKeyDown += (s, e) => e.IsInputKey |= e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape;
            TextBox.KeyDown += TextBox_KeyDown;
            TextBox.Leave += (s, e) => CommitEdit(true);
            Controls.Add(_hBar);
            Controls.Add(_vBar);
            Controls.Add(TextBox);
            SetStyle(ControlStyles.Selectable, true);
        }

        public iGColCollection Cols { get; }
        public iGRowCollection Rows { get; }
        public iGCellCollection Cells { get; }
        public iGHeader Header { get; }
        public iGFrozenArea FrozenArea { get; }
        public iGSortObject SortObject { get; } = new iGSortObject();
        public iGScrollBar HScrollBar { get; }
        public iGScrollBar VScrollBar { get; }
        public iGLayoutObject LayoutObject => new iGLayoutObject(this);
        public iGDefaultCol DefaultCol { get; } = new iGDefaultCol();
        public iGRowTextCol RowTextCol { get; } = new iGRowTextCol();
        public TextBox TextBox { get; }
        public bool ReadOnly { get; set; }
        public bool IsEditing => _editCell != null;
        public iGBorderStyle BorderStyle { get; set; }
        public iGSelectionMode SelectionMode { get; set; }
        public bool HighlightSelCells { get; set; } = true;
        public Color SelCellsBackColor { get; set; } = SystemColors.Highlight;

        public iGSelectedCellsCollection SelectedCells =>
            new iGSelectedCellsCollection(Rows.List.SelectMany(r => r.CellsByCol.Values.Where(c => c.Selected)
                .OrderBy(c => c.ColIndex)));

        public iGCell CurCell
        {
            get => _curCell;
            set
            {
                _curCell = value;
                if (value != null)
                    ScrollIntoView(value);
                Invalidate();
            }
        }

        public iGRow CurRow => _curCell?.Row;

        public event iGCellDynamicContentsEventHandler CellDynamicContents;
        public event iGCellDynamicFormattingEventHandler CellDynamicFormatting;
        public event iGRequestEditEventHandler RequestEdit;
        public event iGBeforeCommitEditEventHandler BeforeCommitEdit;
        public event iGCustomSortEventHandler CustomSort;
        public event iGColHdrMouseDownEventHandler ColHdrMouseDown;
        public event iGColHdrMouseMoveEventHandler ColHdrMouseMove;
        public event iGColHdrEndDragEventHandler ColHdrDragging;
        public event iGColOrderChangedEventHandler ColOrderChanged;
        public event iGCellMouseDownEventHandler CellMouseDown;
        public event iGCellMouseMoveEventHandler CellMouseMove;
        public event iGCellDoubleClickEventHandler CellDoubleClick;
        public event EventHandler SelectionChanged;
        public event EventHandler BeforeContentsSorted;
        public event EventHandler AfterContentsSorted;

        public void BeginInit() { }
        public void EndInit() { }

        public void BeginUpdate() => _updateLevel++;

        public void EndUpdate()
        {
            if (_updateLevel > 0 && --_updateLevel == 0)
                Invalidate();
        }

        public void SetCurRow(int row)
        {
            SetCurCell(row, _curCell?.ColIndex ?? 0);
        }

        public void SetCurCell(int row, int col)
        {
            if (row >= 0 && row < Rows.Count && col >= 0 && col < Cols.Count)
                CurCell = Cells[row, col];
        }

        internal void ResetCurrent()
        {
            _curCell = _anchor = null;
        }

        internal void RaiseColOrderChanged(int source, int destination)
        {
            ColOrderChanged?.Invoke(this, new iGColOrderChangedEventArgs { SrcOrder = source, DstOrder = destination });
        }

        internal iGCellDynamicContentsEventArgs GetContents(int row, int col)
        {
            var e = new iGCellDynamicContentsEventArgs(row, col);
            CellDynamicContents?.Invoke(this, e);
            return e;
        }

        /// <summary>Sorts the rows by the keys of SortObject, comparing through CustomSort.</summary>
        public void Sort()
        {
            BeforeContentsSorted?.Invoke(this, EventArgs.Empty);
            var keys = SortObject.Items.Select(i => (Col: Cols[i.Key], i.Order)).Where(k => k.Col != null).ToList();
            if (keys.Count > 0)
            {
                var texts = new Dictionary<(int, int), string>();
                string TextOf(int r, int c) => texts.TryGetValue((r, c), out var t) ? t : texts[(r, c)] = GetContents(r, c).Text ?? "";
                int Compare(int r1, int r2)
                {
                    foreach (var (col, order) in keys)
                    {
                        int result;
                        if (col.SortType == iGSortType.Custom)
                        {
                            var e = new iGCustomSortEventArgs { RowIndex1 = r1, RowIndex2 = r2, ColIndex = col.Index };
                            CustomSort?.Invoke(this, e);
                            result = e.Result;
                        }
                        else
                            result = string.Compare(TextOf(r1, col.Index), TextOf(r2, col.Index), StringComparison.CurrentCultureIgnoreCase);
                        if (result != 0)
                            return order == iGSortOrder.Descending ? -result : result;
                    }
                    return r1.CompareTo(r2);
                }
                var indices = Enumerable.Range(0, Rows.Count).ToList();
                indices.Sort(Compare);
                Rows.List = indices.Select(i => Rows.List[i]).ToList();
            }
            AfterContentsSorted?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        #region layout

        private int RowHeight => Font.Height + 5;
        private int HeaderHeight => Header.TotalHeight;
        private int DataWidth => ClientSize.Width - (_vBar.Visible ? _vBar.Width : 0);
        private int DataHeight => ClientSize.Height - (_hBar.Visible ? _hBar.Height : 0);
        private int VisibleRowCount => Math.Max(1, (DataHeight - HeaderHeight) / RowHeight);

        private bool IsFrozen(iGCol col) => col.Order < FrozenArea.ColCount;

        private int FrozenWidth => Cols.InOrder.Where(c => c.Visible && IsFrozen(c)).Sum(c => c.Width);

        /// <summary>Each visible column with its client bounds, frozen columns first.</summary>
        internal IEnumerable<(iGCol Col, Rectangle Bounds)> VisibleColumnBounds()
        {
            int x = 0;
            var frozenWidth = FrozenWidth;
            foreach (var col in Cols.InOrder.Where(c => c.Visible))
            {
                var left = IsFrozen(col) ? x : x - HScrollBar.Value;
                x += col.Width;
                if (!IsFrozen(col) && left + col.Width <= frozenWidth)
                    continue;
                if (left >= DataWidth)
                    continue;
                yield return (col, new Rectangle(left, 0, col.Width, DataHeight));
            }
        }

        private void UpdateScrollBars()
        {
            var scrollWidth = Cols.InOrder.Where(c => c.Visible).Sum(c => c.Width) - FrozenWidth;
            var hMax = Math.Max(0, scrollWidth - (DataWidth - FrozenWidth));
            var vMax = Math.Max(0, Rows.Count - VisibleRowCount);
            SetBar(_hBar, HScrollBar, hMax, Math.Max(1, DataWidth - FrozenWidth));
            SetBar(_vBar, VScrollBar, vMax, VisibleRowCount);
        }

        private static void SetBar(ScrollBar bar, iGScrollBar wrapper, int max, int page)
        {
            wrapper.Max = max;
            bar.Visible = max > 0;
            bar.LargeChange = page;
            bar.Maximum = max + page - 1;
            if (bar.Value > max)
                bar.Value = max;
        }

        private void ScrollIntoView(iGCell cell)
        {
            UpdateScrollBars();
            if (cell.RowIndex < VScrollBar.Value)
                VScrollBar.Value = cell.RowIndex;
            else if (cell.RowIndex >= VScrollBar.Value + VisibleRowCount)
                VScrollBar.Value = cell.RowIndex - VisibleRowCount + 1;
            if (!cell.Col.Visible || IsFrozen(cell.Col))
                return;
            var left = Cols.InOrder.Where(c => c.Visible && !IsFrozen(c)).TakeWhile(c => c != cell.Col).Sum(c => c.Width);
            var view = DataWidth - FrozenWidth;
            if (left < HScrollBar.Value)
                HScrollBar.Value = left;
            else if (left + cell.Col.Width > HScrollBar.Value + view)
                HScrollBar.Value = left + cell.Col.Width - view;
        }

        /// <summary>Header row (bottom row 0) or data row under a point, and the column; -1 where none.</summary>
        private (int HeaderRow, int Row, iGCol Col) HitTest(Point p)
        {
            var col = Cols.FromX(p.X);
            if (p.Y < HeaderHeight)
            {
                int y = HeaderHeight;
                for (int r = 0; r < Header.Rows.Count; r++)
                {
                    y -= Header.RowHeight(r);
                    if (p.Y >= y)
                        return (col == null ? -1 : BottomOfSpan(r, col), -1, col);
                }
                return (-1, -1, col);
            }
            var row = VScrollBar.Value + (p.Y - HeaderHeight) / RowHeight;
            return (-1, row < Rows.Count ? row : -1, col);
        }

        private int BottomOfSpan(int row, iGCol col)
        {
            for (int r = 0; r < row; r++)
                if (Header.Cells[r, col.Index].SpanRows > row - r)
                    return r;
            return row;
        }

        private Rectangle CellBounds(iGCell cell)
        {
            var bounds = VisibleColumnBounds().FirstOrDefault(b => b.Col == cell.Col).Bounds;
            return new Rectangle(bounds.Left, HeaderHeight + (cell.RowIndex - VScrollBar.Value) * RowHeight, bounds.Width, RowHeight);
        }

        #endregion

        #region painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_updateLevel > 0)
                return;
            UpdateScrollBars();
            var g = e.Graphics;
            var columns = VisibleColumnBounds().ToList();
            var frozenWidth = FrozenWidth;
            // scrolled columns first, then the frozen ones over them
            foreach (var pass in new[] { false, true })
            {
                g.SetClip(pass ? new Rectangle(0, 0, frozenWidth, DataHeight) : new Rectangle(frozenWidth, 0, DataWidth - frozenWidth, DataHeight));
                foreach (var (col, bounds) in columns.Where(c => IsFrozen(c.Col) == pass))
                    PaintColumn(g, col, bounds);
                PaintHeader(g, columns.Where(c => IsFrozen(c.Col) == pass).ToList());
            }
            g.ResetClip();
            if (BorderStyle != iGBorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void PaintColumn(Graphics g, iGCol col, Rectangle bounds)
        {
            var last = Math.Min(Rows.Count, VScrollBar.Value + VisibleRowCount + 1);
            for (int r = VScrollBar.Value; r < last; r++)
            {
                var rect = new Rectangle(bounds.Left, HeaderHeight + (r - VScrollBar.Value) * RowHeight, bounds.Width, RowHeight);
                var cell = Cells[r, col.Index];
                var format = new iGCellDynamicFormattingEventArgs
                {
                    RowIndex = r,
                    ColIndex = col.Index,
                    BackColor = HighlightSelCells && cell.Selected ? SelCellsBackColor : BackColor,
                    ForeColor = ForeColor,
                    Font = Font
                };
                CellDynamicFormatting?.Invoke(this, format);
                var contents = GetContents(r, col.Index);
                using (var brush = new SolidBrush(format.BackColor))
                    g.FillRectangle(brush, rect);
                g.DrawRectangle(SystemPens.ControlLight, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                if (col.CellStyle.Type == iGCellType.CheckBoxReadOnlyWhenEnabled)
                {
                    var box = CheckBoxBounds(rect);
                    ControlPaint.DrawCheckBox(g, box, contents.CheckState == CheckState.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                }
                else
                {
                    var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                                (col.CellStyle.TextAlign == iGContentAlignment.MiddleRight ? TextFormatFlags.Right :
                                    col.CellStyle.TextAlign == iGContentAlignment.MiddleCenter ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
                    TextRenderer.DrawText(g, contents.Text, format.Font, Rectangle.Inflate(rect, -2, 0), format.ForeColor, flags);
                }
                if (cell == _curCell && Focused)
                    ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rect, -1, -1));
            }
        }

        private static Rectangle CheckBoxBounds(Rectangle cell) =>
            new Rectangle(cell.Left + (cell.Width - 13) / 2, cell.Top + (cell.Height - 13) / 2, 13, 13);

        /// <summary>
        /// Paints each header row, top row first; adjacent columns under the same span root share one
        /// cell, and a bottom cell with SpanRows reaches up over the rows above it.
        /// </summary>
        private void PaintHeader(Graphics g, List<(iGCol Col, Rectangle Bounds)> columns)
        {
            int y = HeaderHeight;
            for (int r = 0; r < Header.Rows.Count; r++)
            {
                var height = Header.RowHeight(r);
                y -= height;
                for (int i = 0; i < columns.Count; i++)
                {
                    var (col, bounds) = columns[i];
                    if (Header.CoveredFromBelow(r, col))
                        continue;
                    var cell = Header.Cells[r, col.Index];
                    var root = cell.SpanRoot;
                    var rect = new Rectangle(bounds.Left, y, bounds.Width, height);
                    while (i + 1 < columns.Count && columns[i + 1].Bounds.Left == rect.Right &&
                           Header.Cells[r, columns[i + 1].Col.Index].SpanRoot == root && root.SpanCols > 1)
                        rect.Width += columns[++i].Bounds.Width;
                    var above = Enumerable.Range(r + 1, Math.Max(0, cell.SpanRows - 1)).Sum(Header.RowHeight);
                    rect = new Rectangle(rect.Left, rect.Top - above, rect.Width, rect.Height + above);
                    g.FillRectangle(SystemBrushes.Control, rect);
                    g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    var text = $"{root.Value}";
                    var sort = r == 0 ? SortObject.Items.FirstOrDefault(s => s.Key == col.Key && s.Key != null) : default;
                    if (sort.Key != null)
                        text += sort.Order == iGSortOrder.Descending ? " \u25bc" : " \u25b2";
                    TextRenderer.DrawText(g, text, Font, Rectangle.Inflate(rect, -2, 0), ForeColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        #endregion

        #region mouse and keys

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            CommitEdit(true);
            var hit = HitTest(e.Location);
            if (hit.Col == null)
                return;
            if (hit.HeaderRow >= 0)
            {
                var args = new iGColHdrMouseDownEventArgs { RowIndex = hit.HeaderRow, ColIndex = hit.Col.Index };
                ColHdrMouseDown?.Invoke(this, args);
                if (args.DoDefault && e.Button == MouseButtons.Left)
                {
                    _pressedHeaderCol = hit.Col;
                    _pressedAt = e.Location;
                }
                return;
            }
            if (hit.Row < 0)
                return;
            var cell = Cells[hit.Row, hit.Col.Index];
            if (e.Button == MouseButtons.Left)
            {
                if (ModifierKeys.HasFlag(Keys.Shift) && _anchor != null)
                    SelectRange(_anchor, cell);
                else if (ModifierKeys.HasFlag(Keys.Control))
                    cell.Selected = !cell.Selected;
                else
                {
                    ClearSelection();
                    cell.Selected = true;
                }
                if (!ModifierKeys.HasFlag(Keys.Shift))
                    _anchor = cell;
                _curCell = cell;
                _selectingWithMouse = true;
                if (cell.Col.CellStyle.Type == iGCellType.CheckBoxReadOnlyWhenEnabled && CheckBoxBounds(CellBounds(cell)).Contains(e.Location))
                    ToggleCheckBox(cell);
            }
            CellMouseDown?.Invoke(this, new iGCellMouseDownEventArgs { RowIndex = hit.Row, ColIndex = hit.Col.Index });
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var hit = HitTest(e.Location);
            if (_pressedHeaderCol != null)
            {
                _dragging |= Math.Abs(e.X - _pressedAt.X) > 4 && _pressedHeaderCol.AllowMoving;
                Cursor = _dragging ? Cursors.SizeWE : Cursors.Default;
                return;
            }
            if (hit.Col == null)
                return;
            if (hit.HeaderRow >= 0)
                ColHdrMouseMove?.Invoke(this, new iGColHdrMouseMoveEventArgs { ColIndex = hit.Col.Index });
            else if (hit.Row >= 0)
            {
                CellMouseMove?.Invoke(this, new iGCellMouseMoveEventArgs());
                if (_selectingWithMouse && e.Button == MouseButtons.Left && _anchor != null)
                {
                    var cell = Cells[hit.Row, hit.Col.Index];
                    if (cell != _curCell)
                    {
                        SelectRange(_anchor, cell);
                        _curCell = cell;
                        SelectionChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _selectingWithMouse = false;
            var col = _pressedHeaderCol;
            _pressedHeaderCol = null;
            Cursor = Cursors.Default;
            if (col == null)
                return;
            if (_dragging)
            {
                _dragging = false;
                var target = Cols.FromX(e.X);
                if (target == null || target == col)
                    return;
                var args = new iGColHdrEndDragEventArgs { ColIndex = col.Index, NewOrder = target.Order };
                ColHdrDragging?.Invoke(this, args);
                if (args.DoDefault)
                    col.Move(target.Order);
                return;
            }
            SortBy(col);
        }

        /// <summary>A click on a bottom header cell sorts by it, ascending first, then toggling.</summary>
        private void SortBy(iGCol col)
        {
            var ascending = !(SortObject.Count > 0 && SortObject.Items[0].Key == col.Key && SortObject.Items[0].Order == iGSortOrder.Ascending);
            SortObject.Items.Clear();
            SortObject.Add(col.Key, ascending ? iGSortOrder.Ascending : iGSortOrder.Descending, col.SortType);
            Sort();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var hit = HitTest(e.Location);
            if (hit.Row < 0 || hit.Col == null || e.Button != MouseButtons.Left)
                return;
            CellDoubleClick?.Invoke(this, new iGCellDoubleClickEventArgs());
            if (hit.Col.CellStyle.Type != iGCellType.CheckBoxReadOnlyWhenEnabled)
                StartEdit(Cells[hit.Row, hit.Col.Index], null);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            VScrollBar.Value -= Math.Sign(e.Delta) * 3;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (_curCell == null || e.Handled || e.Control)
                return;
            int row = _curCell.RowIndex, order = _curCell.Col.Order;
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.PageUp: row -= VisibleRowCount; break;
                case Keys.PageDown: row += VisibleRowCount; break;
                case Keys.Left: order = NextVisibleOrder(order, -1); break;
                case Keys.Right: order = NextVisibleOrder(order, 1); break;
                case Keys.F2:
                    StartEdit(_curCell, null);
                    return;
                default:
                    return;
            }
            row = Math.Max(0, Math.Min(row, Rows.Count - 1));
            var cell = Cells[row, Cols.FromOrder(order).Index];
            if (e.Shift && _anchor != null)
                SelectRange(_anchor, cell);
            else
            {
                ClearSelection();
                cell.Selected = true;
                _anchor = cell;
            }
            CurCell = cell;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (_curCell != null && !char.IsControl(e.KeyChar) && e.KeyChar != ' ' && _curCell.Col.CellStyle.Type != iGCellType.CheckBoxReadOnlyWhenEnabled)
            {
                StartEdit(_curCell, e.KeyChar.ToString());
                e.Handled = true;
            }
        }

        private int NextVisibleOrder(int order, int step)
        {
            for (int o = order + step; o >= 0 && o < Cols.Count; o += step)
                if (Cols.FromOrder(o).Visible)
                    return o;
            return order;
        }

        private void ClearSelection()
        {
            foreach (var cell in Rows.List.SelectMany(r => r.CellsByCol.Values))
                cell.Selected = false;
        }

        /// <summary>Selects only the rectangle between two cells, by row index and display order.</summary>
        private void SelectRange(iGCell from, iGCell to)
        {
            ClearSelection();
            int r1 = Math.Min(from.RowIndex, to.RowIndex), r2 = Math.Max(from.RowIndex, to.RowIndex);
            int o1 = Math.Min(from.Col.Order, to.Col.Order), o2 = Math.Max(from.Col.Order, to.Col.Order);
            for (int r = r1; r <= r2; r++)
                for (int o = o1; o <= o2; o++)
                    if (Cols.FromOrder(o).Visible)
                        Cells[r, Cols.FromOrder(o).Index].Selected = true;
        }

        #endregion

        #region editing

        private bool AllowEdit(iGCell cell)
        {
            if (ReadOnly || cell.ReadOnly == iGBool.True || cell.Col.CellStyle.ReadOnly == iGBool.True)
                return false;
            var args = new iGRequestEditEventArgs { RowIndex = cell.RowIndex, ColIndex = cell.ColIndex };
            RequestEdit?.Invoke(this, args);
            return args.DoDefault;
        }

        private void ToggleCheckBox(iGCell cell)
        {
            if (!AllowEdit(cell))
                return;
            var isChecked = GetContents(cell.RowIndex, cell.ColIndex).CheckState == CheckState.Checked;
            BeforeCommitEdit?.Invoke(this, new iGBeforeCommitEditEventArgs { RowIndex = cell.RowIndex, ColIndex = cell.ColIndex, NewValue = !isChecked });
            Invalidate();
        }

        /// <summary>Opens the edit box on the cell when RequestEdit allows it, with typed text or the cell's text.</summary>
        private void StartEdit(iGCell cell, string typed)
        {
            if (IsEditing || !AllowEdit(cell))
                return;
            ScrollIntoView(cell);
            _editCell = cell;
            TextBox.Font = Font;
            TextBox.Bounds = Rectangle.Inflate(CellBounds(cell), -1, -2);
            TextBox.Text = typed ?? cell.Text;
            TextBox.Visible = true;
            TextBox.Focus();
            TextBox.SelectionStart = typed == null ? 0 : TextBox.Text.Length;
            TextBox.SelectionLength = typed == null ? TextBox.Text.Length : 0;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                CommitEdit(e.KeyCode == Keys.Enter);
                Focus();
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        /// <summary>Closes the edit box; when committing, BeforeCommitEdit receives the new text.</summary>
        private void CommitEdit(bool commit)
        {
            var cell = _editCell;
            if (cell == null)
                return;
            _editCell = null;
            TextBox.Visible = false;
            if (commit && cell.RowIndex >= 0 && cell.ColIndex >= 0)
                BeforeCommitEdit?.Invoke(this, new iGBeforeCommitEditEventArgs { RowIndex = cell.RowIndex, ColIndex = cell.ColIndex, NewValue = TextBox.Text });
            Invalidate();
        }

        #endregion
    }
}
