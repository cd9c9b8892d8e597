/*
 * Reads a delimited text file through CsvHelper and turns its records into lists of FileData, each
 * holding one field's text and its zero-based position as a string. Each method opens request.Path
 * afresh, sets the reader to this instance's delimiter, skips blank lines, comment lines and empty
 * records, and disposes the reader in finally. Exceptions are logged and swallowed, so callers get
 * an empty list, a partial list or null instead of an error.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using CsvHelper;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.Parser
{
    public class CSVParser : IFileParser
    {
        private SystemLogger LOG = SystemLogger.getLogger(typeof(CSVParser));

        /// <summary>
        /// Field separator given to every reader this instance creates; a comma unless set through
        /// DELIMETER before a call.
        /// </summary>
        private string delimeter = ",";

        public string DELIMETER
        {
            get
            {
                return delimeter;
            }
            set
            {
                delimeter = value;
            }
        }

        /// <summary>
        /// Returns the fields of the first non-skipped record. HasHeaderRecord is off, so the
        /// header line comes back as ordinary data. An empty file or any failure gives an empty
        /// list.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest request)
        {
            List<FileData> dataList = new List<FileData>();
            CsvReader reader = null;
            try
            {
                reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read)))
                {
                    Configuration = {
                        HasHeaderRecord = false,
                        IgnoreBlankLines = true,
                        AllowComments= true,
                        Delimiter= delimeter,
                        SkipEmptyRecords = true
                    }
                };

                reader.Read();
                string[] row = reader.CurrentRecord;

                if (row != null)
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        string value = row[i];
                        FileData fielData = new FileData();
                        fielData.Data = value;
                        // Index holds the position as text, so for a,b,c the entries are "0", "1",
                        // "2".
                        fielData.Index = i + "";
                        dataList.Add(fielData);
                    }
                }
            }
            catch (System.Exception e)
            {
                LOG.Error(e);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return dataList;
        }

        /// <summary>
        /// Returns record Number, counted from 0 with the header line as record 0, minus its first
        /// field. Null comes back when the file ends before that record or an exception was logged.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest request, int Number)
        {
            CsvReader reader = null;
            try
            {
                reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read)));
                reader.Configuration.HasHeaderRecord = false;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.SkipEmptyRecords = true;
                // index starts below zero so that it equals 0 after the first Read; with Number 2
                // the loop calls Read three times and stops on the third record.
                int index = -1;
                bool read = false;
                do
                {
                    read = reader.Read();
                    index++;
                } while (Number != index);

                string[] row = reader.CurrentRecord;

                if (read)
                {
                    List<FileData> dataList = new List<FileData>();

                    if (row != null)
                    {
                        for (int i = 0; i < row.Length; i++)
                        {
                            string value = row[i];
                            FileData fielData = new FileData();
                            fielData.Data = value;
                            fielData.Index = i + "";
                            dataList.Add(fielData);
                        }
                    }
                    // The first field is dropped and the rest keep their original Index values;
                    // for a,b,c the result holds b at "1" and c at "2".
                    if (dataList.Count > 0)
                        dataList.RemoveAt(0);

                    return dataList;
                }
            }
            catch (System.Exception e)
            {
                LOG.Error(e);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Returns every record as its own field list, in file order. When AllRowsData is false the
        /// reader consumes the first record as a header, so that record is left out.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest request)
        {
            var rows = new List<List<FileData>>();
            CsvReader reader = null;
            try
            {
                reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read)));
                if (request.AllRowsData)
                    reader.Configuration.HasHeaderRecord =  false;
                else
                    reader.Configuration.HasHeaderRecord = true;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.SkipEmptyRecords = true;
                // Runs until Read returns false. An exception ends the loop, but the rows gathered
                // so far are still returned.
                while (true)
                {
                    bool read = reader.Read();  
                    string[] row = reader.CurrentRecord;

                    if (!read)
                    {
                        break;
                    }
                    var dataList = new List<FileData>();

                    if (row != null)
                    {
                        for (int i = 0; i < row.Length; i++)
                        {
                            string value = row[i];
                            FileData fielData = new FileData();
                            fielData.Data = value;
                            fielData.Index = i + "";
                            dataList.Add(fielData);
                        }
                    }
                    rows.Add(dataList);
                }           
            }
            catch (System.Exception e)
            {
                LOG.Error(e);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return rows;
        }

        /// <summary>
        /// Ignores the request and returns one entry named Sheet1 at index 0, because delimited
        /// text has no sheets.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest request)
        {
            List<FileData> Sheets = new List<FileData>();
            FileData sheet = new FileData();
            sheet.Index = 0;
            sheet.Data = "Sheet1";
            Sheets.Add(sheet);
            return Sheets;
        }
    }
}
