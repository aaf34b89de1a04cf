// Stand-in for the commercial Infragistics.Documents.Excel workbook, which no registry serves: the
// members the project calls, kept in memory and saved as a real .xlsx through the served
// DocumentFormat.OpenXml package (2.20.0). Numbers are written as numbers, text as text, merged
// regions as merged cells.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel2007 }

    public enum ExcelDefaultableBoolean { False }

    public class Workbook
    {
        /// <summary>
        /// The format is ignored, and Save always writes an Office Open XML (.xlsx) package, unlike
        /// Infragistics, which saves in the format the workbook was made with.
        /// </summary>
        public Workbook(WorkbookFormat format)
        {
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void Save(string fileName)
        {
            using (var document = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                var stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = new Stylesheet(
                    new Fonts(new Font()), new Fills(new Fill(new PatternFill { PatternType = PatternValues.None })),
                    new Borders(new Border()), new CellFormats(new CellFormat()));
                var sheets = workbookPart.Workbook.AppendChild(new Sheets());
                uint sheetId = 1;
                foreach (var worksheet in Worksheets)
                {
                    var part = workbookPart.AddNewPart<WorksheetPart>();
                    part.Worksheet = worksheet.ToOpenXml();
                    sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(part), SheetId = sheetId++, Name = worksheet.Name });
                }
            }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(name);
            base.Add(sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        internal Worksheet(string name)
        {
            Name = name;
            MergedCellsRegions = new WorksheetMergedCellsRegionCollection(this);
        }

        internal string Name { get; }

        public WorksheetRowCollection Rows { get; } = new WorksheetRowCollection();

        public WorksheetMergedCellsRegionCollection MergedCellsRegions { get; }

        internal DocumentFormat.OpenXml.Spreadsheet.Worksheet ToOpenXml()
        {
            var data = new SheetData();
            foreach (var row in Rows.Items.OrderBy(r => r.Key))
            {
                var xRow = new Row { RowIndex = (uint)row.Key + 1 };
                foreach (var cell in row.Value.Cells.Items.OrderBy(c => c.Key).Where(c => c.Value.Value != null))
                {
                    var reference = ColumnName(cell.Key) + (row.Key + 1);
                    var value = cell.Value.Value;
                    var xCell = value is string text
                        ? new Cell { CellReference = reference, DataType = CellValues.InlineString, InlineString = new InlineString(new Text(text)) }
                        : new Cell { CellReference = reference, CellValue = new CellValue(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture)) };
                    xRow.Append(xCell);
                }
                data.Append(xRow);
            }
            var sheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(data);
            if (MergedCellsRegions.Count > 0)
                sheet.Append(new MergeCells(MergedCellsRegions.Select(m => new MergeCell
                {
                    Reference = $"{ColumnName(m.FirstColumn)}{m.FirstRow + 1}:{ColumnName(m.LastColumn)}{m.LastRow + 1}"
                })));
            return sheet;
        }

        private static string ColumnName(int index)
        {
            var name = "";
            for (index++; index > 0; index = (index - 1) / 26)
                name = (char)('A' + (index - 1) % 26) + name;
            return name;
        }
    }

    public class WorksheetRowCollection
    {
        internal readonly Dictionary<int, WorksheetRow> Items = new Dictionary<int, WorksheetRow>();

        public WorksheetRow this[int index] => Items.TryGetValue(index, out var row) ? row : Items[index] = new WorksheetRow();
    }

    public class WorksheetRow
    {
        public WorksheetCellCollection Cells { get; } = new WorksheetCellCollection();
    }

    public class WorksheetCellCollection
    {
        internal readonly Dictionary<int, WorksheetCell> Items = new Dictionary<int, WorksheetCell>();

        public WorksheetCell this[int index] => Items.TryGetValue(index, out var cell) ? cell : Items[index] = new WorksheetCell();
    }

    public class WorksheetCell
    {
        public object Value { get; set; }

        public WorksheetCellFormat CellFormat { get; } = new WorksheetCellFormat();
    }

    public class WorksheetCellFormat
    {
        /// <summary>
        /// The value is kept but Save never writes it, so wrapping never reaches the saved file,
        /// unlike Infragistics, where it sets the cell's wrap style.
        /// </summary>
        public ExcelDefaultableBoolean WrapText { get; set; }
    }

    public class WorksheetMergedCellsRegionCollection : List<WorksheetMergedCellsRegion>
    {
        private readonly Worksheet _sheet;

        internal WorksheetMergedCellsRegionCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public WorksheetMergedCellsRegion Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            var region = new WorksheetMergedCellsRegion(_sheet, firstRow, firstColumn, lastRow, lastColumn);
            base.Add(region);
            return region;
        }
    }

    public class WorksheetMergedCellsRegion
    {
        private readonly Worksheet _sheet;

        internal WorksheetMergedCellsRegion(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        internal int FirstRow { get; }
        internal int FirstColumn { get; }
        internal int LastRow { get; }
        internal int LastColumn { get; }

        /// <summary>The region's value goes to its top-left cell.</summary>
        public object Value
        {
            set => _sheet.Rows[FirstRow].Cells[FirstColumn].Value = value;
        }
    }
}
