/*
 * Wraps a workbook from the spreadsheet library, loaded from a file path or a stream, and reads
 * and writes cells and rows by worksheet index or name. The constructor picks the loader from the
 * FileTypes value and records through Writable whether the source was a path. The accessors check
 * their inputs and return null, zero or nothing on a bad worksheet index, an empty name, a
 * negative index or null data. GetCellValue and SetCellValue are the shared low-level steps.
 * Saving writes to a path given by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using GemBox.Spreadsheet;


namespace DalvoDex
{
    /// <summary>
    /// Selects the loader: XLS reads the older binary workbook format, XLSX the Open XML one.
    /// </summary>
    public enum FileTypes
    {
        XLS,
        XLSX
    }


    public class DBExcel
    {
        //Excel File type
        private const string FILE_DB_TYPE = "xlsx";
        private const string FILE_DBM_TYPE = "xlsm";
        private const string FILE_DB_OLD_TYPE = "xls";

        private const string STRING_EMPTY = "";
        private const string STRING_DOT = ".";


        //API License
        private const string XL_LICENSE = "YOUR-LICENSE-KEY";

        /// <summary>
        /// True when the workbook came from a path string or when no source was given, and false
        /// when it came from any other object, such as a stream.
        /// </summary>
        public bool Writable
        {
            get { return _writable; }
        }

        private ExcelFile _dbFile = null;
        private string _dbFilePath = STRING_EMPTY;
        private bool _writable = false;

        /// <summary>
        /// fileInfo is either a path string or a Stream. Any other non-null object is cast to
        /// Stream by the loader and throws InvalidCastException, while a null fileInfo loads
        /// nothing and leaves an empty workbook.
        /// </summary>
        public DBExcel(object fileInfo, FileTypes type)
        {
            _writable = (fileInfo != null) ? fileInfo.GetType().Equals(typeof(string)) : true;
            SetupDatabase();
            if (type == FileTypes.XLS)
            {
                LoadXLSDatabase(fileInfo);
            }
            else
            {
                LoadXLSXDatabase(fileInfo);
            }
        }

        /// <summary>
        /// The license is set before the workbook object is created, so the new ExcelFile and the
        /// load that follows come after it.
        /// </summary>
        private void SetupDatabase()
        {
            SpreadsheetInfo.SetLicense(XL_LICENSE);
            _dbFile = new ExcelFile();
        }

        /// <summary>
        /// A string is treated as a file path and also kept in _dbFilePath. Any other non-null
        /// object is treated as a stream, and null does nothing.
        /// </summary>
        protected void LoadXLSDatabase(object path)
        {
            Type objectType = (path != null) ? path.GetType() : null;

            if (objectType != null && objectType.Equals(typeof(System.String)))
            {
                _dbFilePath = path.ToString();
                _dbFile.LoadXls(_dbFilePath, XlsOptions.None);
            }
            else if (objectType != null)
            {
                _dbFile.LoadXls((System.IO.Stream)path, XlsOptions.None);
            }
        }

        /// <summary>
        /// Same dispatch as LoadXLSDatabase, for the XLSX format.
        /// </summary>
        protected void LoadXLSXDatabase(object path)
        {
            Type objectType = (path != null) ? path.GetType() : null;

            if (objectType != null && objectType.Equals(typeof(System.String)))
            {
                _dbFilePath = path.ToString();
                _dbFile.LoadXlsx(_dbFilePath, XlsxOptions.None);
            }
            else if (objectType != null)
            {
                _dbFile.LoadXlsx((System.IO.Stream)path, XlsxOptions.None);
            }
        }

        /// <summary>
        /// Writes to the path passed in, whatever path the workbook was loaded from.
        /// </summary>
        protected void SaveXLSDatabase(string path)
        {
            _dbFile.SaveXls(path);
        }

        protected void SaveXLSXDatabase(string path)
        {
            _dbFile.SaveXlsx(path);
        }

        /// <summary>
        /// A null worksheet or a negative row or column gives null instead of an exception.
        /// </summary>
        private object GetCellValue(ExcelWorksheet ws, int row, int column)
        {
            object data = null;

            if (ws != null && row >= 0 && column >= 0)
            {
                data = ws.Cells[row, column].Value;
            }

            return data;
        }

        /// <summary>
        /// Uses the same guards as the read step. A null data value is ignored, so passing null
        /// leaves the cell as it was rather than clearing it.
        /// </summary>
        private void SetCellValue(ExcelWorksheet ws, int row, int column, object data)
        {
            if (ws != null && row >= 0 && column >= 0 && data != null)
            {
                ws.Cells[row, column].Value = data;
            }
        }

        /// <summary>
        /// Drops all loaded sheets and starts an empty workbook, while _dbFilePath and Writable
        /// keep their earlier values.
        /// </summary>
        public void ResetWorkbook()
        {
            _dbFile = new ExcelFile();
        }

        public bool AddWorkSheet(string worksheetName)
        {
            return (_dbFile.Worksheets.Add(worksheetName) != null);
        }

        /// <summary>
        /// The index is checked against the sheet count, so an out-of-range index returns null.
        /// </summary>
        public object GetCell(int worksheetIndex, int row, int column)
        {
            object data = null;

            if (_dbFile != null && worksheetIndex >= 0 && worksheetIndex < _dbFile.Worksheets.Count)
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetIndex];
                data = GetCellValue(ws, row, column);
            }

            return data;
        }

        public object GetCell(string worksheetName, int row, int column)
        {
            object data = null;

            if (_dbFile != null && !string.IsNullOrEmpty(worksheetName))
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetName];
                data = GetCellValue(ws, row, column);
            }

            return data;
        }

        /// <summary>
        /// Returns 0 for an empty name or a null worksheet. BraviLia uses this count as the upper
        /// bound of its row scans.
        /// </summary>
        protected int GetRowCount(string worksheetName)
        {
            int count = 0;

            if (_dbFile != null && !string.IsNullOrEmpty(worksheetName))
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetName];
                if (ws != null)
                    count = ws.Rows.Count;
            }

            return count;
        }

        /// <summary>
        /// Collects cells from column 0 up to, but not including, the first null cell, so a row
        /// holding "a", "b", null, "d" returns ["a", "b"]. When column 0 is null the result is
        /// null, not an empty array.
        /// </summary>
        public object[] GetRow(int worksheetIndex, int row)
        {
            List<object> retValue = null;

            if (_dbFile != null && worksheetIndex >= 0 && worksheetIndex < _dbFile.Worksheets.Count)
            {
                int column = 0;
                object cell = null;

                while ((cell = GetCell(worksheetIndex, row, column)) != null)
                {
                    if (retValue == null)
                        retValue = new List<object>(0);

                    retValue.Add(cell);
                    column++;
                }
            }

            return (retValue != null) ? retValue.ToArray() : null;
        }


        /// <summary>
        /// Same as the index version, with the sheet looked up by name.
        /// </summary>
        public object[] GetRow(string worksheetName, int row)
        {
            List<object> retValue = null;

            if (_dbFile != null && !string.IsNullOrEmpty(worksheetName))
            {
                int column = 0;
                object cell = null;

                while ((cell = GetCell(worksheetName, row, column)) != null)
                {
                    if (retValue == null)
                        retValue = new List<object>(0);

                    retValue.Add(cell);
                    column++;
                }
            }

            return (retValue != null) ? retValue.ToArray() : null;
        }

        public void SetCell(int worksheetIndex, int row, int column, object data)
        {

            if (_dbFile != null && worksheetIndex >= 0 && worksheetIndex < _dbFile.Worksheets.Count)
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetIndex];
                SetCellValue(ws, row, column, data);
            }
        }

        public void SetCell(string worksheetName, int row, int column, object data)
        {
            if (_dbFile != null && !string.IsNullOrEmpty(worksheetName))
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetName];
                SetCellValue(ws, row, column, data);
            }
        }

        /// <summary>
        /// Writes data[c] into column c. Nothing is written, with no error, when data has more
        /// entries than the sheet's column count: 4 values against 3 columns write nothing. Null
        /// entries are skipped by SetCellValue.
        /// </summary>
        public void SetRow(int worksheetIndex, int row, object[] data)
        {
            if (_dbFile != null && worksheetIndex >= 0 && worksheetIndex < _dbFile.Worksheets.Count && data != null && data.Length > 0)
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetIndex];

                if (data.Length > ws.Columns.Count)
                    return;

                for (int c = 0; c < data.Length; c++)
                {
                    SetCellValue(ws, row, c, data[c]);
                }
            }
        }

        /// <summary>
        /// Same as the index version, with the sheet looked up by name.
        /// </summary>
        public void SetRow(string worksheetName, int row, object[] data)
        {
            if (_dbFile != null && !string.IsNullOrEmpty(worksheetName) && data != null && data.Length > 0)
            {
                ExcelWorksheet ws = _dbFile.Worksheets[worksheetName];

                if (data.Length > ws.Columns.Count)
                    return;

                for (int c = 0; c < data.Length; c++)
                {
                    SetCellValue(ws, row, c, data[c]);
                }
            }
        }
    }
}
