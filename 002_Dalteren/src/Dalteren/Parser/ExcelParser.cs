/*
 * Reads Excel workbooks through ExcelDataReader and turns sheet cells into FileData entries that
 * hold a column index, a text value and the cell's Excel number format. Each public method opens
 * the file at request.Path, creates a reader and walks sheets with NextResult until the sheet
 * named by request.SheetName is found. GetHeaders takes the first non-empty row, GetRow takes one
 * row by position, and GetRows takes every row except the first. Cells are converted by comparing
 * their field type with the cached Type constants, and GetFormattedValue applies Excel number
 * formats.
 */
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using ExcelDataReader;
using ExcelNumberFormat;
using static j7NW8LujceM6v8itNj.a8eUucFe72reepvMve;

namespace Dalteren.Parser
{
    /// <summary>
    /// Each public method opens its own stream and reader, so calls do not depend on each other and
    /// can come in any order. Errors inside a method are logged rather than thrown, and the caller
    /// gets an empty list or null instead.
    /// </summary>
    public class ExcelParser : IFileParser
    {
        /// <summary>
        /// Set once in the constructor and used only to log caught exceptions.
        /// </summary>
        private Dalteren.Common.SystemLogger LOG;

        /// <summary>
        /// These cached Type objects are compared by reference with excelReader.GetFieldType(i) to
        /// choose how each cell is read. A cell whose type matches none of them keeps Data unset.
        /// </summary>
        private static readonly Type BOOLEAN_TYPE = typeof(bool);
        private static readonly Type DATETIME_TYPE = typeof(DateTime);
        private static readonly Type DOUBLE_TYPE = typeof(double);
        private static readonly Type INT_TYPE = typeof(int);
        private static readonly Type STRING_TYPE = typeof(string);
        private static readonly Type TIMESPAN_TYPE = typeof(TimeSpan);
     
        public ExcelParser()
        {
            LOG = Dalteren.Common.SystemLogger.getLogger(typeof(ExcelParser));
        }

        /// <summary>
        /// Returns an empty list when no sheet name matches request.SheetName. The sheet name match
        /// uses string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest request)
        {
            List<FileData> FileHeaderMetas = new List<FileData>();
            try
            {
                FileStream stream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);
                // The culture comes from the value returned by tLlK7Q2CE(60232). It is passed to
                // GetFormattedValue for double cells.
                CultureInfo usCulture = new CultureInfo(tLlK7Q2CE(60232));
                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream))
                {
                    do
                    {
                        // A null request.SheetName throws here; the exception is caught below and
                        // the result is an empty list.
                        if (request.SheetName.Equals(excelReader.Name))
                        {
                            while (excelReader.Read())
                            {
                                // The first Read positions the reader on the sheet's first row.
                                // SkipEmptyLines then moves forward past rows whose cells are all
                                // null, so the header is taken from the first row that has
                                // content.
                                SkipEmptyLines(excelReader);
                                int count = excelReader.FieldCount;
                                for (int i = 0; i < count; i++)
                                {
                                    FileData fileHeaderMeta = new FileData();
                                    fileHeaderMeta.Index = i;
                                    Type type = excelReader.GetFieldType(i);
                                    // Format is recorded for every cell type, including strings
                                    // and integers, not only for the formatted branches.
                                    fileHeaderMeta.Format = excelReader.GetNumberFormatString(i);
                                    if (type == STRING_TYPE)
                                    {
                                        fileHeaderMeta.Data = excelReader.GetString(i);
                                    }
                                    else if (type == INT_TYPE)
                                    {
                                        fileHeaderMeta.Data = excelReader.GetInt32(i).ToString();
                                    }
                                    else if (type == DOUBLE_TYPE)
                                    {
                                        fileHeaderMeta.Format = excelReader.GetNumberFormatString(i);
                                        fileHeaderMeta.Data = GetFormattedValue(excelReader, i, usCulture);
                                    }
                                    else if (type == BOOLEAN_TYPE)
                                    {
                                        fileHeaderMeta.Data = excelReader.GetBoolean(i).ToString();
                                    }
                                    else if (type == DATETIME_TYPE)
                                    {
                                        // Unlike GetRows, dates here are written with
                                        // DateTime.ToString() in the current thread culture, and
                                        // the number format is not applied.
                                        fileHeaderMeta.Data = excelReader.GetDateTime(i).ToString();
                                        fileHeaderMeta.Format = excelReader.GetNumberFormatString(i);
                                    }
                                    else if (type == TIMESPAN_TYPE)
                                    {
                                        fileHeaderMeta.Data = ((TimeSpan)excelReader.GetValue(i)).ToString();
                                        fileHeaderMeta.Format = excelReader.GetNumberFormatString(i);
                                    }
                                    FileHeaderMetas.Add(fileHeaderMeta);
                                }
                                // Only one row is collected. The inner break stops reading rows,
                                // and the outer break stops scanning later sheets.
                                break;
                            }
                            break;
                        }
                    }
                    while (excelReader.NextResult());
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return FileHeaderMetas;
        }

        /// <summary>
        /// Leaves the reader on the first row, starting with the current one, that has at least one
        /// non-null cell. If every remaining row is empty, the loop ends when Read returns false.
        /// </summary>
        private void SkipEmptyLines(IExcelDataReader reader)
        {
            int count;
            bool exitLoop;
            do
            {
                count = reader.FieldCount;
                exitLoop = false;
                for (int i = 0; i < count; i++)
                {
                    if (!reader.IsDBNull(i))
                    {
                        exitLoop = true;
                        break;
                    }
                }

            }
            while (!exitLoop && reader.Read());
        }

        /// <summary>
        /// Number is a zero-based index counted over every row that Read returns, empty rows
        /// included. For example, Number = 2 selects the third row read. The method returns null
        /// when the sheet or row is not found or an exception is caught.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest request, int Number)
        {

            try
            {
                FileStream stream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);
                CultureInfo usCulture = new CultureInfo(tLlK7Q2CE(60232));
                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream))
                {
                    do
                    {
                        if (request.SheetName.Equals(excelReader.Name))
                        {
                            int iRow = -1;
                            while (excelReader.Read())
                            {
                                iRow++;
                                if (Number == iRow)
                                {
                                    // If the selected row is empty, this moves on to the next
                                    // non-empty row, so the cells returned can come from a later
                                    // row than Number.
                                    SkipEmptyLines(excelReader);
                                    List<FileData> fileDataList = new List<FileData>();
                                    int count = excelReader.FieldCount;

                                    for (int i = 0; i < count; i++)
                                    {
                                        FileData fileData = new FileData();
                                        fileData.Index = i;
                                        Type type = excelReader.GetFieldType(i);
                                        if (type == STRING_TYPE)
                                        {
                                            fileData.Data = excelReader.GetString(i);
                                        }
                                        else if (type == INT_TYPE)
                                        {
                                            fileData.Data = excelReader.GetInt32(i).ToString();
                                        }
                                        else if (type == DOUBLE_TYPE)
                                        {
                                            fileData.Format = excelReader.GetNumberFormatString(i);
                                            fileData.Data = GetFormattedValue(excelReader, i, usCulture);
                                        }
                                        else if (type == BOOLEAN_TYPE)
                                        {
                                            fileData.Data = excelReader.GetBoolean(i).ToString();
                                        }
                                        else if (type == DATETIME_TYPE)
                                        {
                                            fileData.Data = excelReader.GetDateTime(i).ToString();
                                            fileData.Format = excelReader.GetNumberFormatString(i);
                                        }
                                        else if (type == TIMESPAN_TYPE)
                                        {
                                            fileData.Data = ((TimeSpan)excelReader.GetValue(i)).ToString();
                                            fileData.Format = excelReader.GetNumberFormatString(i);
                                        }
                                        fileDataList.Add(fileData);
                                    }
                                    // Returning here leaves the using block, which disposes the
                                    // reader before any later rows are read.
                                    return fileDataList;
                                }
                            }
                            // The row index ran past the end of the matching sheet, so later
                            // sheets are not searched and the method falls through to return null.
                            break;
                        }
                    }
                    while (excelReader.NextResult());
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Builds one list per row of the matching sheet, with each row's cells in column order.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest request)
        {
            List<List<FileData>> fileDataList = new List<List<FileData>>();
            try
            {
                FileStream stream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);
                CultureInfo usCulture = new CultureInfo(tLlK7Q2CE(60232)); ;
                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream))
                {
                    do
                    {
                        if (request.SheetName.Equals(excelReader.Name))
                        {
                            while (excelReader.Read())
                            {
                                // Blank rows are consumed here rather than added as empty lists.
                                // The outer Read then advances past the row just collected.
                                SkipEmptyLines(excelReader);
                                List<FileData> FileDatas = new List<FileData>();
                                int count = excelReader.FieldCount;

                                for (int i = 0; i < count; i++)
                                {
                                    FileData fileData = new FileData();
                                    fileData.Index = i;
                                    Type type = excelReader.GetFieldType(i);
                                    if (type == STRING_TYPE)
                                    {
                                        fileData.Data = excelReader.GetString(i);
                                    }
                                    else if (type == INT_TYPE)
                                    {
                                        fileData.Data = excelReader.GetInt32(i).ToString();
                                    }
                                    else if (type == DOUBLE_TYPE)
                                    {
                                        fileData.Format = excelReader.GetNumberFormatString(i);
                                        fileData.Data = GetFormattedValue(excelReader, i, usCulture);
                                    }
                                    else if (type == BOOLEAN_TYPE)
                                    {
                                        fileData.Data = excelReader.GetBoolean(i).ToString();
                                    }
                                    else if (type == DATETIME_TYPE)                                    
                                    {
                                        fileData.Format = excelReader.GetNumberFormatString(i);
                                        // A caller-given DateFormat overrides the cell's own
                                        // format. Without one, the Excel number format string is
                                        // applied through ExcelNumberFormat.
                                        if (request.DateFormat != null)
                                        {
                                            // request.DateFormat is a .NET DateTime format string
                                            // applied to the raw DateTime, so the cell's own
                                            // Format is recorded but not used for Data.
                                            fileData.Data = excelReader.GetDateTime(i).ToString(request.DateFormat);
                                        }
                                        else
                                        {
                                            fileData.Data = GetFormattedValue(excelReader, i, usCulture);
                                        }
                                        
                                    }
                                    else if (type == TIMESPAN_TYPE)
                                    {
                                        // Time cells hold a TimeSpan, so they are formatted by
                                        // their own number format.
                                        fileData.Format = excelReader.GetNumberFormatString(i);
                                        fileData.Data = GetFormattedValue(excelReader, i, usCulture);
                                    }
                                    FileDatas.Add(fileData);
                                }
                                // Rows are appended in sheet order, with the first collected row
                                // at position 0.
                                fileDataList.Add(FileDatas);
                            }
                            break;
                        }
                    }
                    while (excelReader.NextResult());
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            // Drops the first collected row, the same row GetHeaders returns. For example, a sheet
            // with a header and three data rows yields four lists here and three in the result.
            // The row is also dropped after an exception, so a partial read still loses its first
            // row.
            if (fileDataList.Count > 0)
                fileDataList.RemoveAt(0);

            return fileDataList;


        }

        /// <summary>
        /// Lists every sheet in workbook order. Index is the zero-based position and Data is the
        /// sheet name; no rows are read.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest request)
        {
            List<FileData> fileDataList = new List<FileData>();
            try
            {
                FileStream stream = FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read);
                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream))
                {

                    int i = 0;
                    // The do-while records the reader's first sheet before NextResult is called,
                    // so it is never skipped.
                    do
                    {
                        FileData newTable = new FileData();
                        newTable.Index = i;
                        newTable.Data = excelReader.Name;                        
                        fileDataList.Add(newTable);
                        i++;
                    } while (excelReader.NextResult());
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return fileDataList;
        }

        /// <summary>
        /// Formats one cell through ExcelNumberFormat using the cell's Excel format string and the
        /// given culture. On any exception the error is logged and null is returned, so the
        /// FileData.Data of that cell becomes null.
        /// </summary>
        private String GetFormattedValue(IExcelDataReader reader, int columnIndex, CultureInfo culture)
        {
            try
            {
                var source = reader.GetValue(columnIndex);
                var numberFormat = reader.GetNumberFormatString(columnIndex);

                // A null format string means no format is available, and the value falls back to
                // Convert.ToString with the same culture.
                if (numberFormat != null) return new NumberFormat(numberFormat).Format(source, culture);

                return Convert.ToString(source, culture);
            }
            catch (Exception ex)
            {
                LOG.Error(ex);                
            }

            return null;
		}

    }
}
