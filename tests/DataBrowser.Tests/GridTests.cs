/*
 * Exercises the Review grid of the main window through simulated mouse clicks, key presses and
 * context menu items: sorting, finding, editing, the reject check box, fill down, copy, paste and
 * delete, hiding, freezing and dragging columns, removing runs, and the live logbook. Each test
 * starts a fresh Workstation, shows the form with the data folder loaded through Ui.ShowLoaded,
 * and reaches the inner iGrid through ExportTests.Cells(ExportTests.Grid(form, "Review")). Results
 * are checked on the grid, on the shared Data.Instance list of DataFile objects and, for edits, in
 * each run's DataBrowser.ini. Rows are found by the DataFile in their Tag, because sorting changes
 * the display order.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataBrowser.DataFileSpace;
using DataBrowser.Extensions;
using TenTec.Windows.iGridLib;
using Xunit;

namespace DataBrowser.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Reads each row's sample name in display order from the DataFile kept in the row's Tag; a
        /// null name becomes an empty string so it can be compared with the expected arrays.
        /// </summary>
        private static string[] Names(iGrid grid) =>
            Enumerable.Range(0, grid.Rows.Count).Select(r => ((DataFile)grid.Rows[r].Tag).Header.SampleName ?? "").ToArray();

        /// <summary>
        /// A first click on the name header sorts ascending, with the unnamed run first as an empty
        /// string; a second click on the same header reverses the order. The sort keeps a single
        /// key.
        /// </summary>
        [Fact]
        public void ClickingAColumnHeaderSortsTheRowsUpThenDown()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // Passing false makes LoadData skip reading compounds, so only sample columns are
                // expected in these grids.
                using (var form = Ui.ShowLoaded(false))
                {
                    var grid = ExportTests.Cells(ExportTests.Grid(form, "Review"));
                    // Columns are looked up by key; sample columns carry the Sample__ prefix with
                    // two underscores.
                    var name = grid.Cols["Sample__Name"];

                    Ui.Click(grid, Ui.Point(grid, name));
                    Assert.Equal(new[] { "", "Calibration Std 1", "Sample 2", "Sample 3 (sample.xml)", "Sample 4" }, Names(grid));
                    Assert.Equal(1, grid.SortObject.Count);

                    Ui.Click(grid, Ui.Point(grid, name));
                    Assert.Equal(new[] { "Sample 4", "Sample 3 (sample.xml)", "Sample 2", "Calibration Std 1", "" }, Names(grid));
                    // the row number column follows the display order
                    Assert.Equal("1", grid.Cells[0, 0].Text);
                }
            }
        }

        /// <summary>
        /// Searching for "spiked" sets Found on Run3 alone, and the grid paints that run's info
        /// cell in a tint while Run2's stays white.
        /// </summary>
        [Fact]
        public void FindMarksAndColoursTheRunsThatHoldTheText()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var grid = ExportTests.Cells(ExportTests.Grid(form, "Review"));
                    StartTests.Descendants(form).OfType<TextBox>().Single(t => t.Name == "tbFind").Text = "spiked";
                    ExportTests.Click(form, "Find");

                    Assert.Equal(new[] { "Run3" }, Data.Instance.Where(d => d.Found).Select(d => d.FileName));
                    // The expected tint is white blended with LightGoldenrodYellow at a ratio of
                    // .5.
                    var found = Color.White;
                    found.Blend(Color.LightGoldenrodYellow, .5);
                    var info = grid.Cols["Sample__Info"];
                    // Pixel renders the whole grid to a bitmap and samples it 60 pixels into the
                    // info column, on the row of the named run.
                    Assert.Equal(found.ToArgb(), Ui.Pixel(grid, Ui.Point(grid, info, Ui.Row(grid, "Run3"), 60)).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), Ui.Pixel(grid, Ui.Point(grid, info, Ui.Row(grid, "Run2"), 60)).ToArgb());
                }
            }
        }

        /// <summary>
        /// Typing a character in a comment cell opens the editor, and Enter commits the text,
        /// trimmed of its trailing space, to the run's Comment and to Comment= in its
        /// DataBrowser.ini. The same key in the Sample__Name column opens no editor.
        /// </summary>
        [Fact]
        public void TypingInACommentCellEditsItAndEnterWritesTheRunsIni()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var grid = ExportTests.Cells(ExportTests.Grid(form, "Review"));
                    var row = Ui.Row(grid, "Run2");
                    Ui.Click(grid, Ui.Point(grid, grid.Cols["Sample__Comment"], row));
                    Ui.Type(grid, 'N');
                    Assert.True(grid.IsEditing);
                    // The trailing space checks that the committed comment is stored trimmed.
                    grid.TextBox.Text = "Needs rerun ";
                    Ui.Key(grid.TextBox, Keys.Enter);

                    Assert.False(grid.IsEditing);
                    Assert.Equal("Needs rerun", Data.Instance.Single(d => d.FileName == "Run2").Comment);
                    // The workstation indexer maps a relative path into the workstation folder;
                    // each run folder keeps its own DataBrowser.ini.
                    Assert.Contains("Comment=Needs rerun", File.ReadAllText(ws["data/Run2.D/DataBrowser.ini"]));
                    // read-only columns refuse the edit
                    Ui.Click(grid, Ui.Point(grid, grid.Cols["Sample__Name"], row));
                    Ui.Type(grid, 'x');
                    Assert.False(grid.IsEditing);
                }
            }
        }

        /// <summary>
        /// Clicking Run1's reject cell sets Rejected on the run and writes Rejected=True into that
        /// run's ini.
        /// </summary>
        [Fact]
        public void ClickingTheRejectCheckBoxRejectsTheRun()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var grid = ExportTests.Cells(ExportTests.Grid(form, "Review"));
                    var reject = grid.Cols["Sample__Rejected"];
                    // The point is centred horizontally in the column by passing half its width as
                    // dx.
                    var p = Ui.Point(grid, reject, Ui.Row(grid, "Run1"), reject.Width / 2);

                    // Ui.Point already lies 4 pixels below the row's top edge; 4 more move the
                    // click further down into the cell.
                    Ui.Click(grid, new Point(p.X, p.Y + 4));

                    Assert.True(Data.Instance.Single(d => d.FileName == "Run1").Rejected);
                    Assert.Contains("Rejected=True", File.ReadAllText(ws["data/Run1.D/DataBrowser.ini"]));
                }
            }
        }

        /// <summary>
        /// Fill down copies the top selected comment to the other selected rows, Copy puts the
        /// selected comments on the clipboard one line per row, Paste from a single selected cell
        /// fills that row and the rows below it, and Delete clears only the selected cells. No sort
        /// is applied, so display rows match the load order throughout.
        /// </summary>
        [Fact]
        public void FillDownCopyPasteAndDeleteWorkOnTheSelectedCells()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var review = ExportTests.Grid(form, "Review");
                    var grid = ExportTests.Cells(review);
                    var comment = grid.Cols["Sample__Comment"].Index;
                    // Local helper reading the comment straight from the run behind a display row.
                    string Comment(int row) => ((DataFile)grid.Rows[row].Tag).Comment;
                    ((DataFile)grid.Rows[0].Tag).Comment = "Check baseline";
                    grid.Cells[0, comment].Selected = true;
                    grid.Cells[1, comment].Selected = true;

                    // Row 0's comment, the top of the selection, is copied into row 1.
                    Ui.MenuItem(review, "menuSamples", "&Fill down").PerformClick();
                    Assert.Equal("Check baseline", Comment(1));

                    // two rows copied give one line each
                    ((DataFile)grid.Rows[1].Tag).Comment = "Second";
                    Ui.MenuItem(review, "menuSamples", "&Copy").PerformClick();
                    // With only one target cell selected, Paste starts at row 2 and goes down one
                    // row per copied line, so the two lines land in rows 2 and 3.
                    grid.SelectAllCells(false);
                    grid.Cells[2, comment].Selected = true;
                    Ui.MenuItem(review, "menuSamples", "&Paste").PerformClick();
                    Assert.Equal(("Check baseline", "Second"), (Comment(2), Comment(3)));

                    grid.SelectAllCells(false);
                    grid.Cells[2, comment].Selected = true;
                    Ui.MenuItem(review, "menuSamples", "Delete").PerformClick();
                    Assert.Equal(("", "Second"), (Comment(2), Comment(3)));
                    // Row 0 is untouched, showing that Delete acts only on the selection.
                    Assert.Equal("Check baseline", Comment(0));

                    // a spreadsheet's lines end with a line break, which pastes no empty row
                    Clipboard.SetText("Third\r\nFourth\r\n");
                    grid.SelectAllCells(false);
                    grid.Cells[1, comment].Selected = true;
                    Ui.MenuItem(review, "menuSamples", "&Paste").PerformClick();
                    Assert.Equal(("Third", "Fourth", "Second"), (Comment(1), Comment(2), Comment(3)));
                }
            }
        }

        /// <summary>
        /// With compounds loaded, the three Compound.Amount columns act as one kind: Hide on any of
        /// them hides all of them and drops the kind from the grid's ColumnsOrder, and the Compound
        /// &gt; Amount menu item shows them again. Freezing the info column moves it to display
        /// order 1 and widens the frozen area to three columns.
        /// </summary>
        [Fact]
        public void ColumnMenuHidesAKindShowsItAgainAndFreezesASampleColumn()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded())
                {
                    var review = ExportTests.Grid(form, "Review");
                    var grid = ExportTests.Cells(review);
                    // All columns of one kind share the Id of their column detail, one column per
                    // compound here.
                    var amounts = grid.Cols.Where(c => c.GetColumnDetail().Id == "Compound.Amount").ToList();
                    Assert.Equal(3, amounts.Count(c => c.Visible));

                    // The right click lands on the header of the first amount column, and the menu
                    // item that follows acts on that column's kind.
                    Ui.Click(grid, Ui.Point(grid, amounts[0]), MouseButtons.Right);
                    Ui.MenuItem(review, "menuColumns", "Hide").PerformClick();
                    Assert.DoesNotContain(amounts, c => c.Visible);
                    Assert.DoesNotContain("Compound.Amount", review.ColumnsOrder.Split(','));

                    Ui.MenuItem(review, "menuColumns", "Compound", "Amount").PerformClick();
                    Assert.All(amounts, c => Assert.True(c.Visible));

                    var info = grid.Cols["Sample__Info"];
                    Ui.Click(grid, Ui.Point(grid, info), MouseButtons.Right);
                    Ui.MenuItem(review, "menuColumns", "Frozen").PerformClick();
                    Assert.Equal(1, info.Order);
                    Assert.Equal(3, grid.FrozenArea.ColCount);
                }
            }
        }

        /// <summary>
        /// Dragging Ethane's Area header onto its CalcAmt header gives Area the target's order and
        /// repeats the move for every compound: the Area minus CalcAmt offset, equal for all three
        /// compounds before, becomes -1 for each afterwards, so Area sits just before CalcAmt.
        /// </summary>
        [Fact]
        public void DraggingACompoundColumnMovesThatColumnOfEveryCompound()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded())
                {
                    var review = ExportTests.Grid(form, "Review");
                    var grid = ExportTests.Cells(review);
                    // Offset is the distance in display order between a compound's Area and
                    // CalcAmt columns; keys follow the pattern Compound_<name>_<field>.
                    int Offset(string compound) => grid.Cols[$"Compound_{compound}_Area"].Order - grid.Cols[$"Compound_{compound}_CalcAmt"].Order;
                    var before = new[] { "Ethane", "Methane", "Propane" }.Select(Offset).ToList();
                    Assert.Equal(1, before.Distinct().Count());

                    var area = grid.Cols["Compound_Ethane_Area"];
                    var target = grid.Cols["Compound_Ethane_CalcAmt"];
                    var from = Ui.Point(grid, area);
                    // keepScroll starts the search at the current scroll value instead of 0, so
                    // the from point found above stays valid while both headers are in view.
                    var to = Ui.Point(grid, target, keepScroll: true);
                    // The target's order is read before the drag because the move shifts it.
                    var targetOrder = target.Order;
                    Ui.Drag(grid, from, to);

                    Assert.Equal(targetOrder, area.Order);
                    var after = new[] { "Ethane", "Methane", "Propane" }.Select(Offset).ToList();
                    Assert.Equal(new[] { -1, -1, -1 }, after);
                    Assert.NotEqual(before[0], after[0]);
                }
            }
        }

        /// <summary>
        /// Remove from list on the clicked Run2 row takes it out of the grid, leaving four of the
        /// five rows, and out of Data.Instance.
        /// </summary>
        [Fact]
        public void RemoveFromListDropsTheSelectedRuns()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var review = ExportTests.Grid(form, "Review");
                    var grid = ExportTests.Cells(review);
                    Ui.Click(grid, Ui.Point(grid, grid.Cols["Sample__Name"], Ui.Row(grid, "Run2")));

                    Ui.MenuItem(review, "menuSamples", "Remove from list").PerformClick();

                    Assert.Equal(4, grid.Rows.Count);
                    Assert.DoesNotContain(Data.Instance, d => d.FileName == "Run2");
                }
            }
        }

        /// <summary>
        /// A logged warning appears as the grid's last row with its severity, the calling method's
        /// name and the message, and the grid shows as many rows as Logging.Items holds.
        /// </summary>
        [Fact]
        public void LogbookShowsTheLogLive()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var logbook = StartTests.Descendants(form).OfType<LoggingControl>().Single();
                    var grid = StartTests.Descendants(logbook).OfType<iGrid>().Single();
                    Logging.Warning("Something to see");
                    // Pixel is called only to make the grid draw itself before its rows are read;
                    // the colour it returns is discarded.
                    Ui.Pixel(grid, new Point(1, 1));

                    Assert.Equal(Logging.Items.Count, grid.Rows.Count);
                    var last = grid.Rows.Count - 1;
                    Assert.Equal(new[] { "Warning", "LogbookShowsTheLogLive", "Something to see" },
                        new[] { "Severity", "Method", "Message" }.Select(k => grid.Cells[last, grid.Cols[k].Index].Text));
                }

                // two threads logging at once, past the list's limit, lose no entry and leave no hole
                var failed = 0;
                // Each of the two threads logs 100000 debug entries, and any exception counts as
                // one failure.
                var threads = Enumerable.Range(0, 2).Select(_ => new Thread(() =>
                {
                    try { for (int i = 0; i < 100000; i++) Logging.Debug("From a thread"); }
                    catch { Interlocked.Increment(ref failed); }
                })).ToList();
                threads.ForEach(t => t.Start());
                // The UI thread pumps window messages while waiting, instead of blocking in Join.
                while (threads.Any(t => t.IsAlive))
                    Application.DoEvents();
                // After 200000 entries in total, the list is expected to hold exactly 2501 items,
                // none of them null, with no thread failing.
                Assert.Equal((0, 2501, 0), (failed, Logging.Items.Count, Logging.Items.Count(l => l == null)));
            }
        }
    }
}
