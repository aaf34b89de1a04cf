/*
 * Shows a set of data files as rows of an iGrid and builds the columns at run time from
 * ColumnDetail objects in five sections: sample, compound, compound group, peak summing and peak.
 * Each non-sample item, such as a compound, gets its own copy of its section's columns. Loading
 * runs in a fixed order: CreateGridColumnsAndMenu (which calls SetupColumnHeaders), then
 * ConnectDataToRows, then Sort. Every row's Tag holds its DataFile, and every column's Tag holds
 * its ColumnDetail. Cell text, edits, sorting and exports all read or write through those two
 * tags. _columnIdsOrder is shared by the column menu, drag handlers and SaveLayout, and is
 * persisted as a comma-separated string per view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataBrowser.Column;
using DataBrowser.Column.Compound;
using DataBrowser.Column.CompoundGroup;
using DataBrowser.Column.Peak;
using DataBrowser.Column.PeakSumming;
using DataBrowser.Column.Sample;
using DataBrowser.DataFileSpace;
using DataBrowser.Extensions;
using DataBrowser.Properties;
using Infragistics.Documents.Excel;
using MoreLinq;
using TenTec.Windows.iGridLib;
using File = System.IO.File;
using Path = System.IO.Path;

namespace DataBrowser
{
    public partial class DataFileGrid : UserControl
    {
        /// <summary>
        /// The loaded data files, one per grid row. It is replaced by LoadData, and removeFromList
        /// and Find change it in place.
        /// </summary>
        Data _data;
        /// <summary>
        /// Header cell from the last header mouse-down. The column menu handlers, ColOrderChanged
        /// and MiOnClick read it without a null check, except where noted, so they rely on a header
        /// click having come first.
        /// </summary>
        iGColHdr _lastMouseDownHeaderCell;
        /// <summary>
        /// The open data file's bold font, made at its first formatting and kept.
        /// </summary>
        Font _boldFont;
        /// <summary>
        /// Every column Id created by the last CreateGridColumnsAndMenu, kept in creation order.
        /// Columns of different items share an Id, so it holds repeats.
        /// </summary>
        readonly List<string> _columnIdsAll;
        /// <summary>
        /// Ids of the visible column kinds, in display order. Visibility, sort keys and the saved
        /// layout all come from this list.
        /// </summary>
        List<string> _columnIdsOrder;
        /// <summary>
        /// Set while the code itself moves columns, so grid_ColOrderChanged ignores those moves
        /// instead of shifting sibling columns and saving the layout again.
        /// </summary>
        bool _inGridColOrderChanged;
        /// <summary>
        /// Selects the default visible columns and the column sorting (Review or Export). It also
        /// forms part of the settings key and the method key for the saved order.
        /// </summary>
        readonly DataFileGridView _view;

        /// <summary>
        /// The saved column order comes from the method when the setting asks for it. If that
        /// yields only whitespace, it falls back to the per-view settings string with tabs and line
        /// breaks trimmed.
        /// </summary>
        public DataFileGrid(DataFileGridView view)
        {
            _view = view;

            InitializeComponent();

            _columnIdsAll = new List<string>();

            ColumnsOrder = string.Empty;
            if (Settings.Default.LoadAndSaveColumnSettingsFromMethod)
                ColumnsOrder = ChemStationMultitechnique.GetMethodColumns($"{_view}");
            if (string.IsNullOrWhiteSpace(ColumnsOrder))
                ColumnsOrder = Settings.Default[$"ColumnsOrder{_view}"].ToString().Trim('\t', '\n', '\r');

            _data = new Data();
        }

        /// <summary>
        /// Reloads from a folder and restores the selection and scroll position. The selection is
        /// restored by row and column index rather than by data file, so after a reload the same
        /// grid positions are selected even if different files now sit there.
        /// </summary>
        public void LoadData(string path, bool subFolders, bool readCompounds, bool correlatePeaks, bool append)
        {
            // Without append, a fresh Data replaces the current one before the folder check. A
            // missing folder therefore leaves the grid showing rows whose backing set is already
            // empty.
            if (!append) _data = new Data();

            // Captures (column, row) index pairs before the columns are rebuilt, because
            // CreateGridColumnsAndMenu clears all columns and their selection.
            var previousSelection = grid.SelectedCells.Cast<iGCell>().Select(c => new {x = c.ColIndex, y = c.RowIndex}).ToList();
            int previousHScrollValue = grid.HScrollBar.Value;
            int previousVScrollValue = grid.VScrollBar.Value;

            if (Directory.Exists(path))
            {
                _data.Load(path, subFolders, readCompounds, correlatePeaks, append);

                grid.BeginUpdate();
                try
                {
                    // Columns must exist before rows are tagged and sorted, since the sort
                    // handlers read each column's ColumnDetail.
                    CreateGridColumnsAndMenu();
                    ConnectDataToRows();
                    // Sorting raises BeforeContentsSorted and AfterContentsSorted, which add and
                    // then remove AcqTime as a tie-break key.
                    grid.Sort();

                    // Clears the selection the rebuild left behind, so that only the captured
                    // positions are selected again below.
                    grid.SelectAllCells(false);
                }
                finally { grid.EndUpdate(); }

                // SelectCell takes the row first, hence p.y before p.x. Positions beyond the new
                // row or column count are passed through as they stand.
                previousSelection.ForEach(p => { grid.SelectCell(p.y, p.x, true); });
                Logging.Debug($"SelectedCells.Count: {grid.SelectedCells.Count}");

                // reset autowidth, needed for properly initializing the grid columns
                for (int c = 0; c < grid.Cols.Count; c++)
                    grid.Cols[c].AutoWidth();

                // Scroll values are restored only after AutoWidth has resized the columns, so the
                // horizontal position refers to the final widths.
                grid.HScrollBar.Value = previousHScrollValue;
                grid.VScrollBar.Value = previousVScrollValue;

                grid.Invalidate();
            }
        }

        /// <summary>
        /// Same refresh sequence as the folder overload, but it takes an already loaded Data and
        /// does no folder check.
        /// </summary>
        public void LoadData(Data data)
        {
            var previousSelection = grid.SelectedCells.Cast<iGCell>().Select(c => new { x = c.ColIndex, y = c.RowIndex }).ToList();
            int previousHScrollValue = grid.HScrollBar.Value;
            int previousVScrollValue = grid.VScrollBar.Value;

            _data = data;

            grid.BeginUpdate();
            try
            {
                CreateGridColumnsAndMenu();
                ConnectDataToRows();
                grid.Sort();

                grid.SelectAllCells(false);
            }
            finally { grid.EndUpdate(); }

            previousSelection.ForEach(p => { grid.SelectCell(p.y, p.x, true); });
            Logging.Debug($"SelectedCells.Count: {grid.SelectedCells.Count}");

            // reset autowidth, needed for properly initializing the grid columns
            for (int c = 0; c < grid.Cols.Count; c++)
                grid.Cols[c].AutoWidth();

            grid.HScrollBar.Value = previousHScrollValue;
            grid.VScrollBar.Value = previousVScrollValue;

            grid.Invalidate();
        }

        /// <summary>
        /// A comma-joined list of column Ids. The getter needs _columnIdsOrder to be set, which the
        /// constructor ensures by assigning it first.
        /// </summary>
        public string ColumnsOrder
        { 
            get => string.Join(",",_columnIdsOrder);
            // Splits on commas, drops empty entries and keeps the first copy of each duplicate;
            // null gives an empty list. For example, "a,,b,a" becomes [a, b] and reads back as
            // "a,b".
            set => _columnIdsOrder = value == null ? new List<string>() : new List<string>(value.Split(new []{','},StringSplitOptions.RemoveEmptyEntries)).Distinct().ToList();
        }

        /// <summary>
        /// Rebuilds all grid columns and the five column-chooser submenus from the current _data.
        /// It then fills in defaults for an empty order, hides columns not in the order, and moves
        /// the columns into their sorted positions.
        /// </summary>
        void CreateGridColumnsAndMenu()
        {
            _columnIdsAll.Clear();

            // The submenus are filled again from scratch below, so the old entries from a previous
            // load are removed first.
            new[] {tsmiSample, tsmiCompound, tsmiCompoundGroup, tsmiPeakSumming, tsmiPeak}.ForEach(m => { m.DropDownItems.Clear(); });

            ToolStripMenuItem menu = null;
            var colOrder = new List<Tuple<string, iGCol>>();

            // Menu entries come from the item-index -1 pass of each section (one entry per column
            // kind) and from every sample column. Each entry's Tag is the Id that MiOnClick
            // toggles.
            void CreateMenu(ColumnDetail columnDetail)
            {
                if (columnDetail.ItemIndex == -1 || columnDetail.Section == ColumnSection.Sample)
                {
                    var mi = new ToolStripMenuItem()
                    {
                        Text = columnDetail.Title,
                        Tag = columnDetail.Id,
                    };
                    mi.Click += MiOnClick;
                    // menu is whichever section submenu the outer switch last assigned. It is only
                    // null before the first section is reached.
                    menu?.DropDownItems.Add(mi);
                }
            }

            // Only details with ItemIndex above -1 become grid columns. The -1 pass of each
            // section therefore gives menu entries but no columns.
            void CreateColumn(ColumnDetail columnDetail)
            {
                if (columnDetail.ItemIndex > -1)
                {
                    // The key is section, then item, then position in the saved order, each padded
                    // so the ordinal string sort matches numeric order. For example, section 1,
                    // item 3, saved position 7 gives "01_0003_007". An Id missing from the order
                    // formats as "-001", and because '-' sorts before digits it lands ahead of the
                    // saved columns of that item.
                    string sortOrder =
                        $"{(int) columnDetail.Section:00}_{columnDetail.ItemIndex:0000}_{_columnIdsOrder.IndexOf(columnDetail.Id):000}";

                    var col = grid.Cols.Add(columnDetail.Key, columnDetail.HeaderText(0));
                    colOrder.Add(new Tuple<string, iGCol>(sortOrder, col));
                    col.Tag = columnDetail;
                    col.Key = columnDetail.Key;
                    // Custom sort routes every comparison through grid_CustomSort, which compares
                    // by ColumnDetail type.
                    col.SortType = iGSortType.Custom;

                    switch (columnDetail.ColumnType)
                    {
                        case ColumnType.RowNumber:
                        case ColumnType.Int:
                        case ColumnType.Double:
                            col.CellStyle.TextAlign = iGContentAlignment.MiddleRight;
                            break;
                        case ColumnType.String:
                            col.CellStyle.TextAlign = iGContentAlignment.MiddleLeft;
                            break;
                        case ColumnType.Bool:
                            col.CellStyle.ImageAlign = iGContentAlignment.MiddleCenter;
                            // Bool cells show a check box that the user cannot toggle, and they
                            // are not given a text alignment.
                            col.CellStyle.Type = iGCellType.CheckBoxReadOnlyWhenEnabled;
                            break;
                        case ColumnType.DateTime:
                            col.CellStyle.TextAlign = iGContentAlignment.MiddleRight;
                            col.CellStyle.FormatString = ColumnDetail.FormatDateTime;
                            break;
                    }
                }
            }

            // Every detail is recorded in _columnIdsAll before it is offered to the menu and
            // column builders, so the -1 templates' Ids are included too.
            void Create(ColumnDetail columnDetail)
            {
                _columnIdsAll.Add(columnDetail.Id);
                CreateMenu(columnDetail);
                CreateColumn(columnDetail);
            }

            // Columns are rebuilt from an empty set, so any widths, order or visibility the user
            // set before exist only through _columnIdsOrder.
            grid.Cols.Clear();
            // Sections are walked in their enum order, so that order is also the creation order of
            // the columns.
            foreach (ColumnSection section in Enum.GetValues(typeof(ColumnSection)))
            {
                switch (section)
                {
                    case ColumnSection.Sample:
                    {
                        menu = tsmiSample;

                        Create(new RowNumber());
                        Create(new Found());
                        Create(new Name());
                        Create(new Column.Sample.File());
                        Create(new Folder());
                        Create(new AcqTime());
                        Create(new Comment());
                        Create(new Rejected());
                        Create(new Exported());
                        Create(new AcqMethod());
                        Create(new AcqMethodPath());
                        Create(new AcqOperator());
                        Create(new ActBarcode());
                        Create(new Column.Sample.Path());
                        Create(new Vial());
                        Create(new DAMethod());
                        Create(new DAMethodPath());
                        Create(new SequenceLine());
                        Create(new InjectionCount());
                        Create(new Position());
                        Create(new Info());
                        Create(new SampleAmount());
                        Create(new Dilution());
                        Create(new Multiplier());
                        Create(new IstdAmount());
                        Create(new ActInjVolume());
                        Create(new InjVolume());

                        break;
                    }
                    case ColumnSection.Compound:
                    {
                        menu = tsmiCompound;

                        // note index starts at -1
                        for (int i = -1; i < _data.CompoundKeys.Count; i++)
                        {
                            // At i = -1 there is no key, so the name passed on is null. That pass
                            // produces only the menu templates for each compound column kind.
                            var key = i < 0 ? null : _data.CompoundKeys[i];
                            string name = key?.Name;

                            Create(new CalcAmt(i, name));
                            Create(new Column.Compound.Amount(i, name));
                            Create(new ExpRt(i, name));
                            Create(new ActRt(i, name));
                            Create(new Column.Compound.Area(i, name));
                            Create(new Column.Compound.Height(i, name));
                            Create(new Column.Compound.Signal(i, name));
                            Create(new R2(i, name));
                        }

                        break;
                    }
                    case ColumnSection.CompoundGroup:
                    {
                        menu = tsmiCompoundGroup;

                        // note index starts at -1
                        for (int i = -1; i < _data.CompoundGroupNames.Count; i++)
                        {
                            var name = i < 0 ? null : _data.CompoundGroupNames[i];

                            Create(new AmtSum(i, name));
                            Create(new AreaSum(i, name));
                            Create(new HeightSum(i, name));
                        }

                        break;
                    }
                    case ColumnSection.PeakSumming:
                    {
                        menu = tsmiPeakSumming;

                        // note index starts at -1
                        for (int i = -1; i < _data.PeakSummingNames.Count; i++)
                        {
                            var name = i < 0 ? null : _data.PeakSummingNames[i];

                            Create(new TimeStart(i, name));
                            Create(new TimeEnd(i, name));
                            Create(new Column.PeakSumming.Amount(i, name));
                            Create(new Column.PeakSumming.Area(i, name));
                            Create(new Column.PeakSumming.Height(i, name));
                            Create(new Column.PeakSumming.Signal(i, name));
                        }

                        break;
                    }
                    case ColumnSection.Peak:
                    {
                        menu = tsmiPeak;

                        // note index starts at -1
                        for (int i = -1; i < _data.MasterSeries.Count; i++)
                        {
                            var title = i < 0 ? null : _data.MasterSeries[i].Title;

                            Create(new Column.Peak.Rt(i, title));
                            Create(new Column.Peak.Width(i, title));
                            Create(new Column.Peak.Area(i, title));
                            Create(new Column.Peak.Height(i, title));
                            Create(new Column.Peak.Signal(i, title));
                        }

                        break;
                    }
                }
            }

            // Headers are built here, while columns are still in creation order, and again after
            // later moves through tsmiFrozen_Click.
            SetupColumnHeaders();

            // no saved sort order, which happens if none were saved or if the application was updated and the columnIds changed (missing from the saved order), add all
            if (_columnIdsOrder.Count == 0)
            {
                // Review shows every distinct Id that was created. Export starts with just three:
                // file, name and compound amount.
                switch (_view)
                {
                    case DataFileGridView.Review:
                        _columnIdsOrder.AddRange(_columnIdsAll.Distinct());
                        break;
                    case DataFileGridView.Export:
                        // The defaults are Ids of freshly built details. The amount Id from item
                        // -1 matches the amount column of every compound, so they must share one
                        // Id.
                        _columnIdsOrder.Add(new Column.Sample.File().Id);
                        _columnIdsOrder.Add(new Name().Id);
                        _columnIdsOrder.Add(new Column.Compound.Amount(-1, null).Id);
                        break;
                }
            }
                
            // hide columns that are not in the sort order
            foreach (iGCol col in grid.Cols)
                col.Visible = _columnIdsOrder.Contains(col.GetColumnDetail().Id);

            // A column becomes visible only if its Id is in the order. Because the Id is shared
            // across items, a column kind is shown or hidden for all items at once.
            switch (_view)
            {
                // The first two created columns keep positions 0 and 1, and only the rest are
                // sorted. This needs at least two entries in colOrder. The sort is stable, so
                // columns with equal keys keep the order they were created in.
                case DataFileGridView.Review:
                    // sort by sortOrder
                    var col0 = colOrder[0];
                    var col1 = colOrder[1];
                    colOrder.Remove(col0);
                    colOrder.Remove(col1);
                    colOrder = colOrder.OrderBy(t => t.Item1, StringComparer.Ordinal).ToList();
                    colOrder.Insert(0, col0);
                    colOrder.Insert(1, col1);
                    break;
                case DataFileGridView.Export:
                    // sort by sortOrder
                    colOrder = colOrder.OrderBy(t => t.Item1, StringComparer.Ordinal).ToList();
                    break;
            }

            // set up the order as sorted above
            _inGridColOrderChanged = true;
            // Each column is moved to its index in colOrder while the flag is raised, so
            // grid_ColOrderChanged neither drags sibling columns along nor saves the layout.
            try
            {
                for (int i = 0; i < colOrder.Count; i++)
                {
                    colOrder[i].Item2.Move(i);
                }
            }
            finally { _inGridColOrderChanged = false; }

            // sort sub menus by title
            foreach (var m in new[] { tsmiSample, tsmiCompound, tsmiCompoundGroup, tsmiPeakSumming, tsmiPeak })
            {
                // Entries are reordered by their text using the default string comparer, after the
                // column sorting so that it does not depend on creation order.
                var items = m.DropDownItems.Cast<ToolStripItem>().ToList().OrderBy(i => i.Text).ToArray();
                m.DropDownItems.Clear();
                m.DropDownItems.AddRange(items);
            }
        }

        /// <summary>
        /// Toggles every column whose Id matches the clicked entry's Tag, then records the change
        /// in _columnIdsOrder and saves it. Checked reflects the state set when the menu opened, so
        /// a checked entry hides the column and an unchecked one shows it.
        /// </summary>
        void MiOnClick(object sender, EventArgs e)
        {
            int widthDelta = 0;
            var mi = (ToolStripMenuItem) sender;
            if (mi == null) return;

            string id = (string) mi.Tag;
            bool visible = !mi.Checked;

            for (int c = 0; c < grid.Cols.Count; c++)
            {
                var col = grid.Cols[c];

                if (string.Equals(col.GetColumnDetail().Id, id))
                {
                    // Only columns left of the right-clicked header shift the view. Their widths
                    // add up so the scroll can compensate; for example, hiding two 60-pixel
                    // columns there gives -120.
                    if (col.Index < _lastMouseDownHeaderCell.ColIndex && col.Visible != visible)
                        widthDelta += col.Visible ? -col.Width : col.Width;

                    col.Visible = visible;
                }
            }

            // A newly shown Id is added at the end of the order. SaveLayout then moves it to match
            // its real display position.
            if (visible)
            {
                if (!_columnIdsOrder.Contains(id))
                    _columnIdsOrder.Add(id);
            }
            else
                _columnIdsOrder.Remove(id);

            SaveLayout(false);

            // Applying the summed width keeps the clicked header at the same screen position after
            // columns to its left appear or vanish.
            grid.HScrollBar.Value += widthDelta;
        }

        /// <summary>
        /// Runs when the header menu opens. It allows Frozen only for sample columns and checks
        /// each submenu entry whose Id is in the current order.
        /// </summary>
        void menuColumns_Opening(object sender, CancelEventArgs e)
        {
            var colDetail = _lastMouseDownHeaderCell?.Col.GetColumnDetail();
            if (colDetail == null)
                return;

            // Only sample columns can be moved into the frozen area from this menu.
            tsmiFrozen.Enabled = _lastMouseDownHeaderCell?.Col.GetColumnDetail().Section == ColumnSection.Sample;

            new[] { tsmiSample, tsmiCompound, tsmiCompoundGroup, tsmiPeakSumming, tsmiPeak }
                .SelectMany(m => m.DropDownItems.Cast<ToolStripMenuItem>())
                .ForEach(i => { i.Checked = _columnIdsOrder.Contains(i.Tag); });
        }

        /// <summary>
        /// Fills in the header rows using the indices 0 to 2 that the code addresses. Row 0 holds
        /// each column's own title. Row 1 spans each run of columns of one item, and row 2 spans
        /// each run of one section. Leading sample columns span all three rows.
        /// </summary>
        void SetupColumnHeaders()
        {
            grid.BeginUpdate();
            try
            {
                // Header rows are rebuilt each time, so earlier spans do not carry over into the
                // new layout.
                grid.Header.Rows.Reset();
                var h = new iGHdrRowPattern(grid.Header.Height, true);
                grid.Header.Rows.Add(h);
                grid.Header.Rows.Add(h);

                foreach (iGCol col in grid.Cols)
                    for (int r = 0; r < grid.Header.Rows.Count; r++)
                        grid.Header.Cells[r, col.Index].Value = col.GetColumnDetail().HeaderText(r);

                // Section spans in header row 2: a span starts at each column where the section
                // changes and reaches the next start or the last column. Widths are differences of
                // column indices. For example, a section starting at index 30 with the next one at
                // 46 gets SpanCols 16.
                int j = 2;
                int lastIndex = -1;
                ColumnDetail lastColumnDetail = null;
                // Columns are visited in display order via FromOrder, while spans are set on
                // column indices. Sample columns are skipped and never start a span.
                for (int i = 0; i < grid.Cols.Count; i++)
                {
                    int index = grid.Cols.FromOrder(i).Index;
                    var colDetail = grid.GetColumnDetail(index);
                    if (colDetail.Section != ColumnSection.Sample)
                    {
                        if (lastColumnDetail?.Section != colDetail.Section)
                        {
                            if (lastColumnDetail != null)
                                grid.Header.Cells[j, lastIndex].SpanCols = index - lastIndex;

                            lastColumnDetail = grid.GetColumnDetail(lastIndex = index);
                        }
                    }
                }

                if (lastColumnDetail != null)
                    grid.Header.Cells[j, lastIndex].SpanCols = grid.Cols.Count - lastIndex;

                // Same pass for header row 1, but a new span also starts when the item index
                // changes, so each compound or peak gets its own title span.
                j = 1;
                lastIndex = -1;
                lastColumnDetail = null;
                for (int i = 0; i < grid.Cols.Count; i++)
                {
                    int index = grid.Cols.FromOrder(i).Index;
                    var colDetail = grid.GetColumnDetail(index);
                    if (colDetail.Section != ColumnSection.Sample)
                    {
                        if (lastColumnDetail?.Section != colDetail.Section || colDetail.ItemIndex != lastColumnDetail?.ItemIndex)
                        {
                            if (lastColumnDetail != null)
                                grid.Header.Cells[j, lastIndex].SpanCols = index - lastIndex;

                            lastColumnDetail = grid.GetColumnDetail(lastIndex = index);
                        }
                    }
                }

                if (lastColumnDetail != null)
                    grid.Header.Cells[j, lastIndex].SpanCols = grid.Cols.Count - lastIndex;

                // Walks the display order only until the first non-sample column. Each leading
                // sample column's title in row 0 covers all three header rows.
                for (int i = 0; i < grid.Cols.Count; i++)
                {
                    int index = grid.Cols.FromOrder(i).Index;
                    if (grid.GetColumnDetail(index).Section != ColumnSection.Sample)
                        break;

                    grid.Header.Cells[0, index].SpanRows = 3;
                }

                // The first three display columns stay in place during horizontal scrolling.
                grid.FrozenArea.ColCount = 3;
            }
            finally {grid.EndUpdate();}
        }

        /// <summary>
        /// Sets one grid row per data file and stores the DataFile in each row's Tag, which every
        /// cell handler later casts back.
        /// </summary>
        void ConnectDataToRows()
        {
            grid.Rows.Count = _data.Count;
            for (int i = 0; i < _data.Count; i++) grid.Rows[i].Tag = _data[i];
        }

        /// <summary>
        /// Recomputed on each access from the rows that hold any selected cell, in the order
        /// SelectedCellsRows returns them.
        /// </summary>
        List<DataFile> SelectedDataFiles => grid.SelectedCellsRows().Select(r => (DataFile)grid.Rows[r].Tag).ToList();

        /// <summary>
        /// Lets an edit start only when the column's ColumnDetail is not ReadOnly.
        /// </summary>
        void grid_RequestEdit(object sender, iGRequestEditEventArgs e)
        {
            var colDetail = (ColumnDetail) grid.Cols[e.ColIndex].Tag;
            e.DoDefault = !colDetail.ReadOnly;
        }

        /// <summary>
        /// Cell text is built on demand from the row's DataFile, so the grid itself stores no
        /// values.
        /// </summary>
        void grid_CellDynamicContents(object sender, iGCellDynamicContentsEventArgs e)
        {
            var dataFile = (DataFile) grid.Rows[e.RowIndex].Tag;
            var colDetail = (ColumnDetail) grid.Cols[e.ColIndex].Tag;
            switch (colDetail.ColumnType)
            {
                case ColumnType.RowNumber:
                    // Row numbers are the 1-based grid position, so they renumber after every sort
                    // rather than following the file.
                    e.Text = $"{e.RowIndex+1}";
                    break;
                case ColumnType.Int:
                case ColumnType.String:
                case ColumnType.Double:
                case ColumnType.DateTime:
                    e.Text = $"{colDetail.GetValue(dataFile)}";
                    break;
                case ColumnType.Bool:
                    e.Text = $"{colDetail.GetValue(dataFile)}";
                    // The check box state comes from the same text through IsTrue, so what the
                    // check box shows and how the column sorts agree.
                    e.CheckState = e.Text.IsTrue() ? CheckState.Checked : CheckState.Unchecked;
                    break;
            }
        }

        /// <summary>
        /// Starts from white and takes the cell's selection and its file's Rejected and Found flags
        /// into account when working out the row colour.
        /// </summary>
        Color GetCellBackColor(iGCell cell)
        {
            var backColor = Color.White;
            if (cell.Selected)
                backColor.Blend(Color.SkyBlue, .5);

            // Found is set by Find, so search hits show up through this colour path on the next
            // repaint.
            var dataFile = (DataFile) cell.Row.Tag;

            if (dataFile.Rejected)
                backColor.Blend(Color.Pink, .5);
            if (dataFile.Found)
                backColor.Blend(Color.LightGoldenrodYellow, .5);
            return backColor;
        }

        /// <summary>
        /// Colours each cell as it is drawn and sets bold text for the row whose FilePath equals
        /// the main form's current data file.
        /// </summary>
        void grid_CellDynamicFormatting(object sender, iGCellDynamicFormattingEventArgs e)
        {
            var row = grid.Rows[e.RowIndex];

            var cell = grid.Cells[e.RowIndex, e.ColIndex];

            var backColor = GetCellBackColor(cell);
            // The bold font is built once from the first font the event supplies and then reused
            // for every later bold cell.
            if (string.Equals(((DataFile) row.Tag).FilePath, FormMain.Instance.CurrentDataFile))
                e.Font = _boldFont ??= new Font(e.Font, FontStyle.Bold);
            e.BackColor = backColor;
            // The text colour is derived from the chosen background, so it stays readable on the
            // pink, yellow or blue tints.
            e.ForeColor = backColor.ContrastColor();
        }

        /// <summary>
        /// Writes a committed edit back into the DataFile through the column's SetValue. RowNumber
        /// columns are left unchanged.
        /// </summary>
        void grid_BeforeCommitEdit(object sender, iGBeforeCommitEditEventArgs e)
        {
            var dataFile = (DataFile) grid.Rows[e.RowIndex].Tag;
            var colDetail = (ColumnDetail) grid.Cols[e.ColIndex].Tag;
            switch (colDetail.ColumnType)
            {
                case ColumnType.Int:
                case ColumnType.String:
                case ColumnType.Double:
                case ColumnType.DateTime:
                    colDetail.SetValue(dataFile, e.NewValue);
                    break;
                case ColumnType.Bool:
                    // Bool edits are passed on as a real bool, converted from the edited text with
                    // IsTrue.
                    colDetail.SetValue(dataFile, $"{e.NewValue}".IsTrue());
                    break;
            }
        }
        /// <summary>
        /// Hides every column of the same ColumnDetail type as the right-clicked one and removes
        /// its Id from the order. It then scrolls by the hidden width to the left so the view does
        /// not jump.
        /// </summary>
        void tsmiHide_Click(object sender, EventArgs e)
        {
            int widthDelta = 0;

            _lastMouseDownHeaderCell.Col.Visible = false;

            var col = grid.Cols[_lastMouseDownHeaderCell.ColIndex];
            var colDetail = (ColumnDetail) col.Tag;
            for (int c = 0; c < grid.Cols.Count; c++)
            {
                var colX = grid.Cols[c];
                var colXDetail = (ColumnDetail) colX.Tag;
                // Matching is by runtime type, so, for example, Area columns of every compound are
                // hidden together.
                if (colDetail.GetType() != colXDetail.GetType()) continue;

                // Only columns to the left of the clicked one that were still visible count
                // towards the scroll offset.
                if (c < col.Index && colX.Visible)
                    widthDelta += -colX.Width;
                colX.Visible = false;
            }

            _columnIdsOrder.Remove(colDetail.Id);

            SaveLayout(false);

            grid.HScrollBar.Value += widthDelta;
        }

        /// <summary>
        /// Moves the right-clicked column to display position 1, just behind the first column, and
        /// rebuilds the headers.
        /// </summary>
        void tsmiFrozen_Click(object sender, EventArgs e)
        {
            // The column with index 0 is never moved by this action.
            if (_lastMouseDownHeaderCell.Col.Index < 1)
                return;

            grid.Header.Rows.Reset();
            // SetupColumnHeaders below sets the frozen count back to 3, so that count is what
            // remains after the move.
            grid.FrozenArea.ColCount = 2;

            _lastMouseDownHeaderCell.Col.Move(1);

            SetupColumnHeaders();
        }

        /// <summary>
        /// Opens the selected files in the data analysis program. The false argument asks for a
        /// normal load rather than an overlay.
        /// </summary>
        void dataAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChemStationMultitechnique.Instance.OpenSelectedFilesInDataAnalysis(SelectedDataFiles, false);
        }

        void overlayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChemStationMultitechnique.Instance.OpenSelectedFilesInDataAnalysis(SelectedDataFiles, true);
        }

        /// <summary>
        /// If no selected file is rejected, all of them are rejected. If all or only some are
        /// rejected, all are un-rejected. For example, three selected with one rejected is
        /// Indeterminate, so all three become unrejected. With nothing selected, All() is true, so
        /// nothing is rejected.
        /// </summary>
        void rejectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool reject = RejectCheckState == CheckState.Unchecked;
            SelectedDataFiles.ForEach(d => { d.Rejected = reject; });
            grid.Invalidate();
        }

        /// <summary>
        /// Builds one macro per selected file that loads it and then quantifies. Single quotes are
        /// turned into double quotes, so paths are passed in double quotes.
        /// </summary>
        void calculateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The second argument is true only when more than one file is selected.
            ChemStationMultitechnique.Instance.RunMacro(SelectedDataFiles.Select(d =>
                    $"LoadFile '{d.FilePath}'\r\nMenuQuantify 'NONE'".Replace('\'', '\"')),
                SelectedDataFiles.Count > 1);
        }

        #region copy/paste etc

        void tsmiCut_Click(object sender, EventArgs e)
        {
            grid.SelectionCutToClipboard();
            grid.Invalidate();
        }

        void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            grid.SelectionCopyToClipboard();
        }

        void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            grid.Paste();
            grid.Invalidate();
        }

        void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            grid.SelectionClear();
            grid.Invalidate();
        }

        void fillDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            grid.FillDown();
            grid.Invalidate();
        }

        /// <summary>
        /// While a cell is being edited, Select All selects the editor's text instead of grid
        /// cells.
        /// </summary>
        void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (grid.IsEditing)
            {
                grid.TextBox.SelectionStart = 0;
                grid.TextBox.SelectionLength = grid.TextBox.Text.Length;
            }
            else
            {
                grid.SelectAllCells(true);
            }
            grid.Invalidate();
        }

        #endregion

        /// <summary>
        /// Opens at most the first five selected files in the explorer, however many are selected.
        /// </summary>
        void exploreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectedDataFiles.Take(5).ToList().ForEach(d => { d.Explore(); });
        }

        void exportToLIMSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportToLims();
        }

        void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportToExcel(false);
        }

        void exportSelectedRowsToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportToExcel(true);
        }

        /// <summary>
        /// Writes the header rows, then the visible columns of all rows or only selected rows, to
        /// one sheet. It saves either into the data folder with a timestamp or, in export-and-close
        /// mode, under a fixed name into the LIMS folder.
        /// </summary>
        public void ExportToExcel(bool selectedRowsOnly)
        {
            // Nothing is exported unless the data folder setting points to an existing folder.
            string path = Settings.Default.DataPath;
            if (!Directory.Exists(path))
                return; // no data path set

            var excel = new Workbook(WorkbookFormat.Excel2007);
            var sheet = excel.Worksheets.Add("Data");

            // header
            int r = 0;
            // After the header loop, c holds the number of visible columns. The merge pass uses it
            // as its width.
            int c = 0;
            // Header rows are written from the last to the first, so sheet row 0 gets the section
            // titles, row 1 the item titles and the bottom row the column titles.
            for (int i = grid.Header.Rows.Count - 1; i >= 0; i--)
            {
                c = 0;
                int d = 0;
                for (int j = 0; j < grid.Cols.Count; j++)
                {
                    var col = grid.Cols.FromOrder(j);
                    if (!col.Visible) continue;

                    // d counts only visible columns, so hidden columns leave no gaps in the sheet.
                    var cell = sheet.Rows[r].Cells[d++];

                    var value = $"{grid.Header.Cells[i,col.Index].Value}";
                    cell.Value = value;

                    c++;
                }

                r++;
            }

            // merge cells with same column and item
            for (int rr = 1; rr >= 0; rr--)
            {
                // For sheet rows 1 and then 0, adjacent cells are merged where every sheet row
                // from 0 down to the current one holds equal values. s marks the cell before the
                // current run and t the last cell compared. Only runs of three or more cells are
                // merged. For example, A,A,A,B breaks at t = 2 with s = -1, so cells 0 to 2 are
                // merged.
                int s = -1;
                int t = -1;
                for (int i = 0; i < c - 1; i++)
                {
                    t++;
                    bool mergeCell = true;
                    for (int j = rr; j >= 0; j--)
                    {
                        // Checking all upper rows makes item merges in row 1 stop at section
                        // boundaries in row 0, even when item titles repeat.
                        if (!Equals(sheet.Rows[j].Cells[t].Value, sheet.Rows[j].Cells[t + 1].Value))
                            mergeCell = false;
                    }

                    if (!mergeCell)
                    {
                        if (t - s > 2)
                        {
                            sheet.MergedCellsRegions.Add(rr, s + 1, rr, t).Value =
                                sheet.Rows[rr].Cells[s + 1].Value;
                        }

                        s = t;
                    }
                }

                // Closes the run that reaches the last column, which the loop above never ends
                // with a mismatch.
                if (t - s > 1)
                {
                    sheet.MergedCellsRegions.Add(rr, s + 1, rr, t + 1).Value =
                        sheet.Rows[rr].Cells[s + 1].Value;
                }
            }

            // data
            r = grid.Header.Rows.Count;
            // Selected-only exports follow the order SelectedCellsRows returns. A full export goes
            // through all grid rows in their current sorted order.
            var rowList = selectedRowsOnly ? grid.SelectedCellsRows() : Enumerable.Range(0, grid.Rows.Count).ToList();
            foreach (int rowIndex in rowList)
            {
                var row = grid.Rows[rowIndex];
                int cc = 0;
                for (int i = 0; i < grid.Cols.Count; i++)
                {
                    var col = grid.Cols.FromOrder(i);
                    if (!col.Visible) continue;

                    var cell = sheet.Rows[r].Cells[cc++];
                    string text = grid.Cells[rowIndex, col.Index].Text;
                    // Text that parses as a double in the current culture is stored as a number,
                    // so Excel can calculate with it. All other text is stored as text with
                    // wrapping turned off.
                    if (double.TryParse(text, out double val))
                        cell.Value = val;
                    else
                    {
                        cell.Value = text;
                        cell.CellFormat.WrapText = ExcelDefaultableBoolean.False;
                    }
                }

                r++;
            }

            // In normal mode the file is saved into the data folder, named after the folder plus a
            // timestamp, and opened only when the OpenExport setting is on.
            if (!ChemStationMultitechnique.ExportAndClose)
            {
                // save with timestamp, e.g. _20170622143937
                string filePath = Path.Combine(path,
                    Path.GetFileName(path) + $"_{DateTime.Now:yyyyMMddHHmmss}.xlsx");
                excel.Save(filePath);

                if (Settings.Default.OpenExport)
                    try { Process.Start(filePath); }
                    catch (Exception ex) { Logging.Error(ex.Message); }
            }
            else
            {
                // In export-and-close mode the name has no timestamp, so each export replaces the
                // last one in the LIMS folder.
                string filePath = Path.Combine(Settings.Default.LimsPath,
                    Path.GetFileName(path) + ".xlsx");
                // Up to ten save attempts, 500 ms apart, for a target that may be locked. If the
                // tenth attempt also fails, that is only logged as a warning.
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        excel.Save(filePath);
                    }
                    catch (Exception ex)
                    {
                        Logging.Warning("Saving excel", ex);
                        Thread.Sleep(500);
                        continue;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// export selected rows
        /// </summary>
        public void ExportToLims()
        {
            // Writes one CSV line per calibrated compound, compound group and peak-summing entry
            // of each selected, unrejected file. It saves locally, copies to the LIMS folder and
            // marks the files as exported.
            string path = Settings.Default.DataPath;
            if (!Directory.Exists(path))
                return; // no data path set

            if (!Directory.Exists(Settings.Default.LimsPath))
            {
                MessageBox.Show(FormMain.Instance, "Invalid LIMS folder in Settings.", ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // ASCII encoding writes any non-ASCII character in names as '?'.
            var encoding = Encoding.ASCII;
            var sb = new StringBuilder();
            foreach (var f in SelectedDataFiles.Where(f=>!f.Rejected)) // selected rows
            {
                // The sample info is used as the row name, falling back to the sample name when it
                // is blank.
                string name = f.Header.SampleInfo;
                if (string.IsNullOrWhiteSpace(name)) name = f.Header.SampleName;

                // Compounds without a calibration entry are left out of the export.
                foreach (var c in f.Compounds.Where(c=>c.CalCompound!=null)) // compounds
                    sb.AppendLine($"{name},{c.Name},{c.Amount}");
                foreach (var c in f.CompoundGroups) // compound groups
                    sb.AppendLine($"{name},{c.Name},{c.AmtSum}");
                foreach (var c in f.PeakSumming) // peaks
                    sb.AppendLine($"{name},{c.Name},{c.Ppm}");

                // write time exported to data file
                f.Exported = DateTime.Now;
            }

            // save with timestamp, e.g. 20170622143937
            string localPath = Path.Combine(path,
                Path.GetFileName(path) + $"{DateTime.Now:yyyyMMddHHmmss}.csv");
            // The CSV is written first into the data folder with a timestamp in its name. That
            // local copy is what gets opened afterwards.
            File.WriteAllText(localPath, sb.ToString(), encoding);
            // File.Copy here does not overwrite, so an existing file of the same name in the LIMS
            // folder makes it throw.
            File.Copy(localPath, Path.Combine(Settings.Default.LimsPath, Path.GetFileName(localPath)));

            if (Settings.Default.OpenExport)
                try { Process.Start(localPath); }
                catch (Exception ex) { Logging.Error(ex.Message); }
        }

        /// <summary>
        /// Records the clicked header cell for the menu and reorder handlers. Default handling,
        /// such as sorting and dragging, happens only for the top header row, so the item and
        /// section title rows do not trigger it.
        /// </summary>
        void grid_ColHdrMouseDown(object sender, iGColHdrMouseDownEventArgs e)
        {
            SetSpanMovable(e.ColIndex);

            e.DoDefault = e.RowIndex == 0;
            _lastMouseDownHeaderCell = grid.Header.Cells[e.RowIndex, e.ColIndex];
        }

        /// <summary>
        /// Over the header the context menu switches to the column chooser. grid_CellMouseMove
        /// switches it back over cells, so right-click shows the menu that fits the area.
        /// </summary>
        void grid_ColHdrMouseMove(object sender, iGColHdrMouseMoveEventArgs e)
        {
            SetSpanMovable(e.ColIndex);
            grid.ContextMenuStrip = menuColumns;
        }

        void grid_CellMouseMove(object sender, iGCellMouseMoveEventArgs e)
        {
            grid.ContextMenuStrip = menuSamples;
        }

        /// <summary>
        /// Sets which columns may be dragged. Columns 0 and 1 are always fixed. Inside a
        /// multi-column item span, the columns may move only if more than one of them is visible.
        /// Dragging a sample column locks every non-sample column.
        /// </summary>
        void SetSpanMovable(int colIndex)
        {
            if (colIndex < 0) return;

            // Every call resets all columns to movable first, so rules from an earlier column do
            // not linger.
            grid.Cols.Cast<iGCol>().ForEach(c => { c.AllowMoving = true; });
            grid.Cols[0].AllowMoving = false;
            grid.Cols[1].AllowMoving = false;

            // The item span (header row 1) around the column decides the rule. A span of one
            // column ends the method here, before the sample rule below is applied.
            var d = grid.Header.Cells[1, colIndex].SpanRoot;
            if (d.SpanCols < 2)
                return;

            int visibleColCount = 0;
            for (int i = 0; i < d.SpanCols; i++)
            {
                if (grid.Cols[d.ColIndex + i].Visible)
                    visibleColCount++;
            }

            for (int i = 0; i < d.SpanCols; i++)
                grid.Cols[d.ColIndex + i].AllowMoving = visibleColCount > 1;

            // Locking non-sample columns keeps a sample column from being dropped among them.
            if (grid.GetColumnDetail(colIndex).Section == ColumnSection.Sample)
                grid.Cols.Cast<iGCol>().Where(c => c.GetColumnDetail().Section != ColumnSection.Sample)
                    .ForEach(c => { c.AllowMoving = false; });
        }

        /// <summary>
        /// Clicking an unselected cell clears the other selected cells unless Ctrl is held. The
        /// clicked cell always becomes current and selected.
        /// </summary>
        void grid_CellMouseDown(object sender, iGCellMouseDownEventArgs e)
        {
            SetSpanMovable(e.ColIndex);

            var c = grid.Cells[e.RowIndex, e.ColIndex];
            if (!c.Selected)
            {
                var list = grid.SelectedCells.Cast<iGCell>().ToList();
                if (!Control.ModifierKeys.HasFlag(Keys.Control))
                    foreach (var cell in list)
                        cell.Selected = false;
            }

            grid.CurCell = c;
            c.Selected = true;
        }

        /// <summary>
        /// When a non-sample column is dragged, every other column with the same Id, meaning the
        /// same field of other items, is moved by the same offset, and the layout is saved. For
        /// example, dragging a compound's Area from order 40 to 35 gives offset -5 and moves each
        /// other Area column five places left.
        /// </summary>
        void grid_ColOrderChanged(object sender, iGColOrderChangedEventArgs e)
        {
            // Ignores moves made by this code itself, including the sibling moves below, which
            // would otherwise cascade.
            if (_inGridColOrderChanged)
                return;
            if (_lastMouseDownHeaderCell == null)
                return;

            _inGridColOrderChanged = true;
            try
            {
                var offset = e.DstOrder - e.SrcOrder;

                var refColumn = _lastMouseDownHeaderCell.Col;
                if (refColumn.GetColumnDetail().Section != ColumnSection.Sample)
                {
                    foreach (var col in grid.Cols.Cast<iGCol>().Where(c =>
                        string.Equals(c.GetColumnDetail().Id, refColumn.GetColumnDetail().Id)))
                    {
                        // The dragged column itself is skipped, because the grid has already moved
                        // it.
                        if (col.GetColumnDetail().ItemIndex == refColumn.GetColumnDetail().ItemIndex) continue;

                        var c2 = grid.Cols[col.Key];
                        c2.Move(c2.Order += offset);
                    }
                }
            }
            finally { _inGridColOrderChanged = false; }

            // Runs even for sample columns and for moves this handler started, so every user
            // reorder is persisted.
            SaveLayout(false);
        }

        /// <summary>
        /// Rewrites _columnIdsOrder to follow the visible display order and stores it in the
        /// settings, and in the method too if saveToMethod is true.
        /// </summary>
        public void SaveLayout(bool saveToMethod)
        {
            // sort by new order, keeping unvisible at end
            for (int i = grid.Cols.Count - 1; i >= 0; i--)
            {
                // Walking from the last display position to the first and moving each visible Id
                // to the front leaves the list in display order, with hidden Ids kept after them.
                // For example, visible A, B, C and a list [C, X, A] becomes [A, B, C, X].
                var c = grid.Cols.FromOrder(i);
                if (c.Visible)
                {
                    var colDetail = grid.GetColumnDetail(c.Index);
                    _columnIdsOrder.Remove(colDetail.Id);
                    _columnIdsOrder.Insert(0, colDetail.Id);
                    }
            }

            // column order list should exist at this point
            if (_columnIdsOrder == null)
                return;

            // The method copy is written only on request, while the settings value is set on every
            // call.
            if (saveToMethod)
                ChemStationMultitechnique.SetMethodColumns($"{_view}", ColumnsOrder);

            // save to settings anyway
            Settings.Default[$"ColumnsOrder{_view}"] = ColumnsOrder;
        }

        /// <summary>
        /// Vetoes drags that involve the first two columns, either as the dragged column or as the
        /// target position below order 2. It also vetoes dropping a sample column where the
        /// neighbouring detail is not a sample column.
        /// </summary>
        void grid_ColHdrDragging(object sender, iGColHdrEndDragEventArgs e)
        {
            if (e.ColIndex < 2 || e.NewOrder < 2) // the first two columns (indices 0 and 1) are not moved
            {
                e.DoDefault = false;
                return;
            }

            var dragged = grid.GetColumnDetail(e.ColIndex);
            // The neighbour is found one step from the new position towards the source: NewOrder -
            // 1 when moving right and NewOrder + 1 when moving left. The result is then looked up
            // as a column index.
            var dropped = grid.GetColumnDetail(e.NewOrder - e.NewOrder.CompareTo(e.ColIndex));

            // prevent moving of sample columns into other column sections
            if (dragged.Section == ColumnSection.Sample)
            {
                if (dropped?.Section != ColumnSection.Sample)
                    e.DoDefault = false;
            }
        }

        /// <summary>
        /// Checked when every selected file is rejected, Unchecked when none is, and Indeterminate
        /// otherwise. An empty selection counts as Checked.
        /// </summary>
        CheckState RejectCheckState => SelectedDataFiles.All(f => f.Rejected)
            ? CheckState.Checked
            : !SelectedDataFiles.Any(f => f.Rejected) ? CheckState.Unchecked : CheckState.Indeterminate;

        /// <summary>
        /// The Reject entry's check mark is refreshed each time the sample menu opens.
        /// </summary>
        void menuSamples_Opening(object sender, CancelEventArgs e) =>
            rejectToolStripMenuItem.CheckState = RejectCheckState;

        void grid_CellDoubleClick(object sender, iGCellDoubleClickEventArgs e)
        {
            PerformContextualDefaultAction();
        }

        /// <summary>
        /// Double-click and the Return and Space keys open the selection. Holding only Shift turns
        /// the open into an overlay.
        /// </summary>
        void PerformContextualDefaultAction()
        {
            ChemStationMultitechnique.Instance.OpenSelectedFilesInDataAnalysis(SelectedDataFiles,
                Control.ModifierKeys == Keys.Shift);
        }

        /// <summary>
        /// Keys are left to the grid while a cell is being edited. Returning true marks a key as
        /// handled, so the grid does not also act on it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (grid.IsEditing)
                return false;

            switch (keyData)
            {
                case Keys.Return:
                case Keys.Space:
                case Keys.Control | Keys.Return:
                    // The open keys do nothing on an empty grid. The navigation keys further down
                    // have no such check.
                    if (grid.Rows.Count < 1)
                        return false;

                    grid.SelectAllCells(false);
                    grid.CurCell.Selected = true;
                    PerformContextualDefaultAction();
                    // After opening, Return moves one row down and Ctrl+Return one row up,
                    // stopping at the ends. Space stays on the row.
                    switch (keyData)
                    {
                        case Keys.Return:
                            if (grid.CurRow.Index < (grid.Rows.Count - 1))
                                grid.SetCurRow(grid.CurRow.Index + 1);
                            break;
                        case Keys.Control | Keys.Return:
                            if (grid.CurRow.Index > 0)
                                grid.SetCurRow(grid.CurRow.Index - 1);
                            break;
                    }

                    return true;
                case Keys.Control | Keys.Right:
                    grid.SelectAllCells(false);
                    grid.SetCurCell(grid.CurRow.Index, grid.Cols.Count - 1);
                    grid.CurCell.Selected = true;
                    return true;
                case Keys.Control | Keys.Left:
                    grid.SelectAllCells(false);
                    grid.SetCurCell(grid.CurRow.Index, 0);
                    grid.CurCell.Selected = true;
                    return true;
                case Keys.End:
                case Keys.Control | Keys.Space | Keys.Back:
                    grid.SelectAllCells(false);
                    grid.SetCurRow(grid.Rows.Count - 1);
                    grid.CurCell.Selected = true;
                    return true;
                case Keys.Home:
                case Keys.Control | Keys.Up:
                    grid.SelectAllCells(false);
                    grid.SetCurRow(0);
                    grid.CurCell.Selected = true;
                    return true;
                // Any other key falls through to the normal UserControl handling.
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Gives the grid focus and, if nothing is selected, makes the top-left cell current and
        /// selected, so keyboard actions have a target.
        /// </summary>
        public void FocusDataGrid()
        {
            grid.Focus();
            if (grid.Rows.Count > 0 && grid.SelectedCells.Count == 0)
            {
                grid.CurCell = grid.Cells[0, 0];
                grid.CurCell.Selected = true;
            }
        }

        /// <summary>
        /// Compares two rows by the text of this column's value, parsed per column type. RowNumber
        /// columns leave e.Result untouched.
        /// </summary>
        void grid_CustomSort(object sender, iGCustomSortEventArgs e)
        {
            var row1 = (DataFile) grid.Rows[e.RowIndex1].Tag;
            var row2 = (DataFile) grid.Rows[e.RowIndex2].Tag;
            var colDetail = (ColumnDetail) grid.Cols[e.ColIndex].Tag;

            string v1 = $"{colDetail.GetValue(row1)}";
            string v2 = $"{colDetail.GetValue(row2)}";
            switch (colDetail.ColumnType)
            {
                case ColumnType.Bool:
                    // The operands are swapped, so in ascending order true sorts before false.
                    e.Result = v2.IsTrue().CompareTo(v1.IsTrue());
                    break;
                case ColumnType.String:
                    e.Result = string.Compare(v1, v2, StringComparison.OrdinalIgnoreCase);
                    break;
                case ColumnType.Int:
                    // Values that do not parse count as the type's minimum, so blanks sort before
                    // every real number or date in ascending order.
                    e.Result = (int.TryParse(v1, out var iv1) ? iv1 : int.MinValue)
                        .CompareTo(int.TryParse(v2, out var iv2) ? iv2 : int.MinValue);
                    break;
                case ColumnType.Double:
                    e.Result = (double.TryParse(v1, out var dv1) ? dv1 : double.MinValue)
                        .CompareTo(double.TryParse(v2, out var dv2) ? dv2 : double.MinValue);
                    break;
                case ColumnType.DateTime:
                    e.Result = (
                        DateTime.TryParse(v1, out var dt1) ? dt1 : DateTime.MinValue).CompareTo(
                        DateTime.TryParse(v2, out var dt2) ? dt2 : DateTime.MinValue);
                    break;
            }
        }

        bool _inSelectionChanged;

        void grid_SelectionChanged(object sender, EventArgs e)
        {
            if (_inSelectionChanged) return;

            _inSelectionChanged = true;
            try
            {
                // A selection started over column 0 is widened to whole rows. The flag stops the
                // Selected changes below from re-entering this handler.
                bool selectAllCellsInRow = grid.Cols.FromX(grid.PointToClient(Control.MousePosition).X)?.Index == 0;
                if (selectAllCellsInRow)
                {
                    foreach (int ri in grid.SelectedCellsRows())
                    {
                        grid.Rows[ri].Cells.Cast<iGCell>().ForEach(c => { c.Selected = true; });
                    }
                }
            }
            finally { _inSelectionChanged = false; }
        }

        /// <summary>
        /// Adds acquisition time as a final ascending key, unless it is already one, so rows with
        /// equal sort values keep a time order.
        /// </summary>
        void grid_BeforeContentsSorted(object sender, EventArgs e)
        {
            var col = new AcqTime();
            if (grid.SortObject.Contains(col.Key) == false)
                grid.SortObject.Add(col.Key, iGSortOrder.Ascending, iGSortType.Custom);
        }

        /// <summary>
        /// Removes the last key again when there are at least two, so the user's sort setup is
        /// restored after each sort.
        /// </summary>
        void grid_AfterContentsSorted(object sender, EventArgs e)
        {
            if (grid.SortObject.Count > 1)
                grid.SortObject.RemoveAt(grid.SortObject.Count - 1);
        }

        /// <summary>
        /// Marks each file whose comment, file name, sample name, sample info or acquisition method
        /// contains the text. The grid then tints those rows through the Found flag.
        /// </summary>
        public void Find(string text)
        {
            grid.Invalidate();

            // Every Found flag is cleared first, so a blank search removes all earlier highlights
            // before the early return.
            _data.ForEach(f => { f.Found = false; });

            // A case- and accent-insensitive substring match under the current culture. Blank
            // fields never match.
            bool Find(string txt, string sub) => !string.IsNullOrWhiteSpace(txt) && 
                                                 CultureInfo.CurrentCulture.CompareInfo.IndexOf(txt, sub,
                                                     CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1;

            if (string.IsNullOrWhiteSpace(text)) return;

            foreach (var df in _data)
            {
                // Found starts true and is cleared only if none of the five fields match.
                df.Found = true;
                if (!Find(df.Comment, text) && !Find(df.FileName, text) && !Find(df.Header.SampleName, text) && !Find(df.Header.SampleInfo, text) && !Find(df.Header.AcquisitionMethodFileName, text))
                    df.Found = false;
            }

            grid.Invalidate();
        }

        /// <summary>
        /// Replaces the in-memory order with the method's. The grid changes only on the next column
        /// rebuild.
        /// </summary>
        public void LoadColumnOrderFromMethod()
        {
            ColumnsOrder = ChemStationMultitechnique.GetMethodColumns($"{_view}");
        }

        public void SelectAllCells()
        {
            grid.SelectAllCells(true);
            grid.Invalidate();
        }

        /// <summary>
        /// Ctrl+arrow jumps to the first or last row or to a column near the edge. Without Shift
        /// only the new current cell is selected. With Shift the range between the old and new
        /// current cell is added for the rows or columns already holding a selection.
        /// </summary>
        void grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // just using this to shift+arrow select rows with ctrl+arrow
            if (e.KeyCode == Keys.Down && e.Control)
            {
                var cell = grid.CurCell;
                // The column index is kept, so the jump goes straight down to the last row.
                grid.SetCurCell(grid.Rows.Count - 1, grid.CurCell.ColIndex);
                if (!e.Shift)
                {
                    grid.SelectAllCells(false);
                    grid.CurCell.Selected = true;
                    grid.Invalidate();
                    return;
                }

                // SelectedCellsColumns gives display orders, which are mapped back to column
                // indices through FromOrder.
                var cols = grid.SelectedCellsColumns();
                for (int r = cell.RowIndex; r <= grid.CurCell.RowIndex; r++)
                {
                    foreach (int c in cols)
                        grid.Cells[r, grid.Cols.FromOrder(c).Index].Selected = true;
                }

                grid.Invalidate();
            }

            // Mirrors the Ctrl+Down case, jumping to row 0 and extending the selection upwards.
            if (e.KeyCode == Keys.Up && e.Control)
            {
                var cell = grid.CurCell;
                grid.SetCurCell(0, grid.CurCell.ColIndex);
                if (!e.Shift)
                {
                    grid.SelectAllCells(false);
                    grid.CurCell.Selected = true;
                    grid.Invalidate();
                    return;
                }

                var cols = grid.SelectedCellsColumns();
                for (int r = grid.CurCell.RowIndex; r <= cell.RowIndex; r++)
                {
                    foreach (int c in cols)
                        grid.Cells[r, grid.Cols.FromOrder(c).Index].Selected = true;
                }

                grid.Invalidate();
            }

            if (e.KeyCode == Keys.Right && e.Control)
            {
                var cell = grid.CurCell;
                // Ctrl+Right moves the current cell to index Count - 2. With Shift the loop runs
                // to CurCell + 1, so the selection reaches the last column index.
                grid.SetCurCell(grid.CurCell.RowIndex, grid.Cols.Count - 2);
                if (!e.Shift)
                {
                    grid.SelectAllCells(false);
                    grid.CurCell.Selected = true;
                    grid.Invalidate();
                    return;
                }

                var rows = grid.SelectedCellsRows();
                for (int c = cell.ColIndex; c <= grid.CurCell.ColIndex + 1; c++)
                    foreach (int r in rows)
                        grid.Cells[r, c].Selected = true;

                grid.Invalidate();
            }

            if (e.KeyCode == Keys.Left && e.Control)
            {
                var cell = grid.CurCell;
                // Ctrl+Left moves to index 1. With Shift the loop starts at CurCell - 1, so the
                // selection reaches column 0.
                grid.SetCurCell(grid.CurCell.RowIndex, 1);
                if (!e.Shift)
                {
                    grid.SelectAllCells(false);
                    grid.CurCell.Selected = true;
                    grid.Invalidate();
                    return;
                }

                var rows = grid.SelectedCellsRows();
                for (int c = grid.CurCell.ColIndex - 1; c <= cell.ColIndex; c++)
                foreach (int r in rows)
                    grid.Cells[r, c].Selected = true;

                grid.Invalidate();
            }
        }

        /// <summary>
        /// Removes the selected files from the loaded set, then has the main form reload the grid.
        /// </summary>
        void removeFromListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _data.RemoveAll(d => SelectedDataFiles.Contains(d));
            FormMain.Instance.ReloadData();
        }
    }
}
