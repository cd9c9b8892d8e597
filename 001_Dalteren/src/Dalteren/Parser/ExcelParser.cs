/*
 * Reads Excel workbooks through ExcelDataReader and returns cell contents as lists of FileData
 * carrying the text, the column index and, for some cell types, the number format string. Each
 * public call opens the file anew and steps through the workbook's result sets with NextResult
 * until the reader's Name equals request.SheetName, then reads rows from that sheet alone. Cells
 * are turned into text by the CLR type the reader reports, with numbers and time spans passed
 * through GetFormattedValue under a fixed en-US culture. SkipEmptyLines moves past rows with no
 * value before a row is converted. Exceptions are logged and swallowed, leaving an empty list or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dalteren.PRIVERIO;
using Dalteren.Common;

using ExcelDataReader;
using System.Data;
using System.IO;
using ExcelNumberFormat;

namespace Dalteren.Parser
{
    public class ExcelParser : IFileParser
    {
        private SystemLogger LOG;
        public ExcelParser()
        {
            LOG = SystemLogger.getLogger(typeof(ExcelParser));
        }
        public List<FileData> GetHeaders(FileParserRequest request)
        {
            List<FileData> data = new List<FileData>();
            try
            {
                FileStream fileStream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);
                // A fixed en-US culture makes formatted numbers, such as the decimal point,
                // independent of the machine's regional settings.
                var culture = new CultureInfo("en-US");
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(fileStream))
                {
                    do
                    {
                        // Sheets are matched by exact, case-sensitive name; if none matches, the
                        // loop runs out of result sets and an empty list is returned.
                        if (request.SheetName.Equals(reader.Name))
                        {
                            while (reader.Read())
                            {
                                // The header row is the first row that has any non-null cell, so
                                // leading blank rows are passed over.
                                SkipEmptyLines(reader);
                                var numberOfColumns = reader.FieldCount;
                                for (var i = 0; i < numberOfColumns; i++)
                                {
                                    FileData fd = new FileData();
                                    fd.Index = i;
                                    var curType = reader.GetFieldType(i);
                                    // Unlike GetRow and GetRows, the format string is recorded
                                    // here for every cell, whatever its type.
                                    fd.Format = reader.GetNumberFormatString(i);
                                    if (curType == STRING_TYPE)
                                    {
                                        fd.Data = reader.GetString(i);
                                    }
                                    else if (curType == INT_TYPE)
                                    {
                                        // Integer cells use plain ToString, with no number format
                                        // applied.
                                        fd.Data = reader.GetInt32(i).ToString();
                                    }
                                    else if (curType == DOUBLE_TYPE)
                                    {
                                        fd.Format = reader.GetNumberFormatString(i);
                                        // Double cells keep the look their format gives them, so
                                        // 0.25 under a "0%" format becomes "25%".
                                        fd.Data = GetFormattedValue(reader, i, culture);
                                    }
                                    else if (curType == BOOLEAN_TYPE)
                                    {
                                        fd.Data = reader.GetBoolean(i).ToString();
                                    }
                                    else if (curType == DATETIME_TYPE)
                                    {
                                        // Date cells here use DateTime.ToString() with the current
                                        // culture, not the en-US culture and not the cell's
                                        // format.
                                        fd.Data = reader.GetDateTime(i).ToString();
                                        fd.Format = reader.GetNumberFormatString(i);
                                    }
                                    else if (curType == TIMESPAN_TYPE)
                                    {
                                        // TIMESPAN_TYPE cells hold a TimeSpan, so they are
                                        // formatted by their own number format.
                                        fd.Data = GetFormattedValue(reader, i, culture);
                                        fd.Format = reader.GetNumberFormatString(i);
                                    }
                                    // A cell whose type matches none of the branches is still
                                    // added with Data unset, keeping list positions equal to
                                    // column indexes.
                                    data.Add(fd);
                                }
                                // Only one row is converted; this break ends row reading and the
                                // one below stops the search through further sheets.
                                break;
                            }
                            break;
                        }
                    }
                    while (reader.NextResult());
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return data;
        }

        /// <summary>
        /// Advances the reader until its current row has at least one cell that is not DBNull,
        /// checking the current row before reading any further. If the sheet runs out first, Read
        /// returns false and the loop ends with the reader past the last row. Example: with rows 0
        /// and 1 blank and row 2 holding a value, a reader on row 0 is left on row 2.
        /// </summary>
        private void SkipEmptyLines(IExcelDataReader reader)
        {
            int columnCnt;
            do
            {
                columnCnt = reader.FieldCount;
                var foundNotEmpty = false;
                for (var colIdx = 0; colIdx < columnCnt; colIdx++)
                {
                    if (!reader.IsDBNull(colIdx))
                    {
                        foundNotEmpty = true;
                        break;
                    }
                }

                if (foundNotEmpty)
                {
                    break;
                }
            }
            while(reader.Read());
        }

        /// <summary>
        /// Type objects compared against GetFieldType results to choose how each cell is turned
        /// into text.
        /// </summary>
        private static readonly Type BOOLEAN_TYPE = typeof(bool);
        private static readonly Type DATETIME_TYPE = typeof(DateTime);
        private static readonly Type DOUBLE_TYPE = typeof(double);
        private static readonly Type INT_TYPE = typeof(int);
        private static readonly Type STRING_TYPE = typeof(string);
        private static readonly Type TIMESPAN_TYPE = typeof(TimeSpan);
        public List<FileData> GetRow(FileParserRequest request, int Number)
        {
            try
            {
                FileStream fileStream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);

                var culture = new CultureInfo("en-US");
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(fileStream))
                {
                    do
                    {
                        if (request.SheetName.Equals(reader.Name))
                        {
                            // Unlike the CSV reader, index counts every physical row including
                            // blank ones, and SkipEmptyLines runs only after the match. The
                            // returned row is therefore the first non-empty row at or after row
                            // Number; with Number 0 and a blank first row, row 1 comes back.
                            var index = -1;
                            while (reader.Read())
                            {
                                index++;

                                if (Number == index)
                                {
                                    SkipEmptyLines(reader);
                                    List<FileData> headers = new List<FileData>();

                                    var numberOfColumns = reader.FieldCount;
                                    for (var i = 0; i < numberOfColumns; i++)
                                    {
                                        FileData fd = new FileData();
                                        fd.Index = i;
                                        var curType = reader.GetFieldType(i);
                                        if (curType == STRING_TYPE)
                                        {
                                            fd.Data = reader.GetString(i);
                                        }
                                        else if (curType == INT_TYPE)
                                        {
                                            fd.Data = reader.GetInt32(i).ToString();
                                        }
                                        else if (curType == DOUBLE_TYPE)
                                        {
                                            fd.Format = reader.GetNumberFormatString(i);
                                            fd.Data = GetFormattedValue(reader, i, culture);
                                        }
                                        else if (curType == BOOLEAN_TYPE)
                                        {
                                            fd.Data = reader.GetBoolean(i).ToString();
                                        }
                                        else if (curType == DATETIME_TYPE)
                                        {
                                            fd.Data = reader.GetDateTime(i).ToString();
                                            fd.Format = reader.GetNumberFormatString(i);
                                        }
                                        else if (curType == TIMESPAN_TYPE)
                                        {
                                            fd.Data = GetFormattedValue(reader, i, culture);
                                            fd.Format = reader.GetNumberFormatString(i);
                                        }
                                        headers.Add(fd);
                                    }
                                    // Returning here leaves the using block, which disposes the
                                    // reader.
                                    return headers;
                                }
                            }
                            // Reaching this break means the sheet has fewer than Number + 1 rows,
                            // and null is returned below.
                            break;
                        }
                    }
                    while (reader.NextResult());
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            // null covers a missing sheet, a row past the end and any logged exception alike.
            return null;
        }

        public List<List<FileData>> GetRows(FileParserRequest request)
        {
            List<List<FileData>> data = new List<List<FileData>>();
            try
            {
                FileStream fileStream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);

                var culture = new CultureInfo("en-US");
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(fileStream))
                {
                    do
                    {
                        if (request.SheetName.Equals(reader.Name))
                        {
                            // Each pass skips blank rows before converting, so empty rows do not
                            // appear in the result; the first row kept is removed after the loop
                            // as the header.
                            while (reader.Read())
                            {
                                SkipEmptyLines(reader);
                                List<FileData> rows = new List<FileData>();
                                var numberOfColumns = reader.FieldCount;
                                for (var i = 0; i < numberOfColumns; i++)
                                {
                                    FileData fd = new FileData();
                                    fd.Index = i;
                                    var curType = reader.GetFieldType(i);
                                    if (curType == STRING_TYPE)
                                    {
                                        fd.Data = reader.GetString(i);
                                    }
                                    else if (curType == INT_TYPE)
                                    {
                                        fd.Data = reader.GetInt32(i).ToString();
                                    }
                                    else if (curType == DOUBLE_TYPE)
                                    {
                                        fd.Format = reader.GetNumberFormatString(i);
                                        fd.Data = GetFormattedValue(reader, i, culture);
                                    }
                                    else if (curType == BOOLEAN_TYPE)
                                    {
                                        fd.Data = reader.GetBoolean(i).ToString();
                                    }
                                    else if (curType == DATETIME_TYPE)
                                    {
                                        fd.Format = reader.GetNumberFormatString(i);
                                        // A request-wide date format takes precedence; without one
                                        // the cell's own number format string is applied through
                                        // ExcelNumberFormat.
                                        if(request.DateFormat != null)
                                            fd.Data = reader.GetDateTime(i).ToString(request.DateFormat);
                                        else
                                            fd.Data = GetFormattedValue(reader, i, culture);
                                    }
                                    else if (curType == TIMESPAN_TYPE)
                                    {
                                        fd.Format = reader.GetNumberFormatString(i);
                                        fd.Data = GetFormattedValue(reader, i, culture);
                                    }
                                    rows.Add(fd);
                                }
                                data.Add(rows);
                            }
                            break;
                        }
                    }
                    while (reader.NextResult());
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            // The first converted row is treated as the header and dropped; this also runs when an
            // exception cut reading short, so a partial result loses its first row too.
            if (data.Count > 0)
                data.RemoveAt(0);
            return data;
        }

        /// <summary>
        /// Lists every sheet in workbook order with a zero-based Index; the reader starts on the
        /// first sheet, so the do-while includes it before NextResult moves on.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest request)
        {
            List<FileData> sheets = new List<FileData>();
            try
            {
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read)))
                {
                    int j = 0;
                    do
                    {
                        FileData fd = new FileData();
                        fd.Index = j;
                        fd.Data = reader.Name;
                        sheets.Add(fd);
                        j++;
                    }
                    while (reader.NextResult());
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return sheets;
        }
        /**
         * Gets the value of the cell with the given column index in the current row
         * as a string formatted according to the column's number format (if it has one).
         */
        private string GetFormattedValue(IExcelDataReader reader, int columnIndex, CultureInfo culture)
        {
            try
            {
                var rawValue = reader.GetValue(columnIndex);
                var numberFormatString = reader.GetNumberFormatString(columnIndex);

                // With a format string the value goes through ExcelNumberFormat, so 3.14159 under
                // "0.00" gives "3.14"; without one Convert.ToString uses the en-US culture, so
                // 1234.5 gives "1234.5".
                if (numberFormatString != null)
                {
                    var numberFormat = new NumberFormat(numberFormatString);
                    return numberFormat.Format(rawValue, culture);
                }
                else
                {
                    return Convert.ToString(rawValue, culture);
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            // null is returned only after a logged exception, and callers store it as the cell's
            // Data.
            return null;
        }
    }
}
