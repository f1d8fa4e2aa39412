// Stand-in for Microsoft.Office.Interop.Excel: Excel is a Windows host program that does not run
// here. The members the console program calls open, change and save the real .xlsx file through
// ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new();

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Open(string fileName) => new(new XLWorkbook(fileName));
    }

    public class Workbook
    {
        private readonly XLWorkbook workbook;

        internal Workbook(XLWorkbook workbook)
        {
            this.workbook = workbook;
            Sheets = new Sheets(workbook);
        }

        public Sheets Sheets { get; }

        public void Save() => workbook.Save();

        public void Close(bool saveChanges)
        {
            if (saveChanges)
            {
                workbook.Save();
            }
            workbook.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook workbook;

        internal Sheets(XLWorkbook workbook) => this.workbook = workbook;

        /// <summary>The sheet at that position, counted from 1.</summary>
        public Worksheet this[int index] => new(workbook.Worksheet(index));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet) => this.sheet = sheet;

        public Range Cells => new(sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

        public Range UsedRange => new(sheet.RangeUsed() ?? sheet.Range(1, 1, 1, 1));
    }

    public class Range
    {
        private readonly IXLRange range;

        internal Range(IXLRange range) => this.range = range;

        /// <summary>The cell at that row and column of the range, counted from 1.</summary>
        public Range this[int row, int column] => new(range.Cell(row, column).AsRange());

        /// <summary>The value of the range's first cell.</summary>
        public object Value
        {
            set => range.FirstCell().Value = XLCellValue.FromObject(value);
        }
    }
}
