// Stand-in for GemBox.Spreadsheet, a third-party library that no package registry here serves.
// It holds only the members that 006_DalvoDex/src/DBExcel.cs calls, written from those calls,
// and hands the real reading and writing of .xls and .xlsx workbooks to NPOI.
// The library's licence stays in force: SpreadsheetInfo.SetLicense keeps the first key and ignores
// later ones, and loading or saving a workbook refuses unless that key is the free-mode key
// FREE-LIMITED-KEY; in free mode it refuses (FreeLimitReachedException, the library's default)
// a workbook with more than 150 rows in a sheet or more than 5 sheets.
using System;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    public enum XlsOptions
    {
        None
    }

    public enum XlsxOptions
    {
        None
    }

    public static class SpreadsheetInfo
    {
        private const string FREE_KEY = "FREE-LIMITED-KEY";
        private const int FREE_ROWS = 150;
        private const int FREE_SHEETS = 5;

        private static string _licenseKey = null;

        /// <summary>
        /// Takes the outside library's licence key; the first key given is kept, later ones are ignored.
        /// </summary>
        public static void SetLicense(string licenseKey)
        {
            if (_licenseKey == null)
                _licenseKey = licenseKey;
        }

        /// <summary>
        /// Refuses a workbook to load or save unless the key is the free-mode key and it is within the free limits.
        /// </summary>
        internal static IWorkbook Licensed(IWorkbook workbook)
        {
            if (_licenseKey != FREE_KEY)
                throw new InvalidOperationException("No valid licence key was set with SpreadsheetInfo.SetLicense.");

            bool within = workbook.NumberOfSheets <= FREE_SHEETS;
            for (int s = 0; within && s < workbook.NumberOfSheets; s++)
                within = workbook.GetSheetAt(s).LastRowNum < FREE_ROWS;
            if (!within)
                throw new FreeLimitReachedException("Free mode loads and saves at most " + FREE_ROWS + " rows and " + FREE_SHEETS + " sheets.");
            return workbook;
        }
    }

    public class FreeLimitReachedException : Exception
    {
        public FreeLimitReachedException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A workbook. A new one is empty; saving in the other format copies the cell values.
    /// </summary>
    public class ExcelFile
    {
        public ExcelWorksheetCollection Worksheets
        {
            get { return new ExcelWorksheetCollection(_workbook); }
        }

        private IWorkbook _workbook = new XSSFWorkbook();

        public void LoadXls(string fileName, XlsOptions options)
        {
            using (FileStream file = File.OpenRead(fileName))
            {
                LoadXls(file, options);
            }
        }

        public void LoadXls(Stream stream, XlsOptions options)
        {
            _workbook = SpreadsheetInfo.Licensed(new HSSFWorkbook(stream));
        }

        public void LoadXlsx(string fileName, XlsxOptions options)
        {
            using (FileStream file = File.OpenRead(fileName))
            {
                LoadXlsx(file, options);
            }
        }

        public void LoadXlsx(Stream stream, XlsxOptions options)
        {
            _workbook = SpreadsheetInfo.Licensed(new XSSFWorkbook(stream));
        }

        public void SaveXls(string fileName)
        {
            Save(_workbook is HSSFWorkbook ? _workbook : CopyTo(new HSSFWorkbook()), fileName);
        }

        public void SaveXlsx(string fileName)
        {
            Save(_workbook is XSSFWorkbook ? _workbook : CopyTo(new XSSFWorkbook()), fileName);
        }

        private IWorkbook CopyTo(IWorkbook target)
        {
            for (int s = 0; s < _workbook.NumberOfSheets; s++)
            {
                ISheet source = _workbook.GetSheetAt(s);
                ExcelWorksheet from = new ExcelWorksheet(source);
                ExcelWorksheet to = new ExcelWorksheet(target.CreateSheet(source.SheetName));
                foreach (IRow row in source)
                {
                    foreach (ICell cell in row)
                    {
                        object value = from.Cells[cell.RowIndex, cell.ColumnIndex].Value;
                        if (value != null)
                            to.Cells[cell.RowIndex, cell.ColumnIndex].Value = value;
                    }
                }
            }
            return target;
        }

        private static void Save(IWorkbook workbook, string fileName)
        {
            SpreadsheetInfo.Licensed(workbook);
            using (FileStream file = File.Create(fileName))
            {
                workbook.Write(file);
            }
        }
    }

    public class ExcelWorksheetCollection
    {
        private readonly IWorkbook _workbook;

        internal ExcelWorksheetCollection(IWorkbook workbook)
        {
            _workbook = workbook;
        }

        public int Count
        {
            get { return _workbook.NumberOfSheets; }
        }

        public ExcelWorksheet this[int index]
        {
            get { return new ExcelWorksheet(_workbook.GetSheetAt(index)); }
        }

        /// <summary>
        /// The worksheet of that name, or null when there is none.
        /// </summary>
        public ExcelWorksheet this[string name]
        {
            get
            {
                ISheet sheet = _workbook.GetSheet(name);
                return (sheet != null) ? new ExcelWorksheet(sheet) : null;
            }
        }

        public ExcelWorksheet Add(string name)
        {
            return new ExcelWorksheet(_workbook.CreateSheet(name));
        }
    }

    public class ExcelWorksheet
    {
        private readonly ISheet _sheet;

        internal ExcelWorksheet(ISheet sheet)
        {
            _sheet = sheet;
        }

        public CellRange Cells
        {
            get { return new CellRange(_sheet); }
        }

        /// <summary>
        /// Columns.Count is the number of columns the sheet's format holds (256 in .xls, 16384 in .xlsx).
        /// </summary>
        public ColumnCollection Columns
        {
            get { return new ColumnCollection(_sheet.Workbook.SpreadsheetVersion.MaxColumns); }
        }

        /// <summary>
        /// Rows.Count is the number of rows in use, up to the last one that holds a row (0 for an empty sheet).
        /// </summary>
        public RowCollection Rows
        {
            get { return new RowCollection((_sheet.PhysicalNumberOfRows > 0) ? _sheet.LastRowNum + 1 : 0); }
        }
    }

    public class ColumnCollection
    {
        internal ColumnCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class RowCollection
    {
        internal RowCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class CellRange
    {
        private readonly ISheet _sheet;

        internal CellRange(ISheet sheet)
        {
            _sheet = sheet;
        }

        public ExcelCell this[int row, int column]
        {
            get { return new ExcelCell(_sheet, row, column); }
        }
    }

    /// <summary>
    /// A cell's Value is null when it is empty, else a string, a double or a bool.
    /// </summary>
    public class ExcelCell
    {
        private readonly ISheet _sheet;
        private readonly int _row;
        private readonly int _column;

        internal ExcelCell(ISheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
        }

        public object Value
        {
            get
            {
                IRow row = _sheet.GetRow(_row);
                ICell cell = (row != null) ? row.GetCell(_column) : null;
                if (cell == null)
                    return null;

                CellType type = (cell.CellType == CellType.Formula) ? cell.CachedFormulaResultType : cell.CellType;
                switch (type)
                {
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Numeric:
                        return cell.NumericCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue;
                    default:
                        return null;
                }
            }
            set
            {
                IRow row = _sheet.GetRow(_row) ?? _sheet.CreateRow(_row);
                ICell cell = row.GetCell(_column) ?? row.CreateCell(_column);
                TypeCode code = Convert.GetTypeCode(value);

                if (value == null)
                    cell.SetBlank();
                else if (code == TypeCode.Boolean)
                    cell.SetCellValue((bool)value);
                else if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                    cell.SetCellValue(Convert.ToDouble(value));
                else
                    cell.SetCellValue(value.ToString());
            }
        }
    }
}
