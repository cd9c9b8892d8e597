/*
 * Reads delimited text files with CsvHelper and returns their contents as lists of FileData, each
 * holding one field's text and its zero-based column position as a string. Every call opens the
 * file afresh, so the methods share no reader state; they share only the delimiter, which is read
 * at call time and must be set before the call it should affect. GetHeaders takes the first kept
 * record, GetRow takes one record by position, GetRows takes all records, and GetSheets reports
 * one fixed sheet. Failures are logged and swallowed, giving an empty list or null instead of an
 * exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.Common;

using CsvHelper;

namespace Dalteren.Parser
{
    public class CSVParser : IFileParser
    {
        private SystemLogger LOG;
        /// <summary>
        /// Field separator passed to CsvHelper on each read; the constructor starts it at a comma,
        /// and a value set through DELIMETER applies to later calls only.
        /// </summary>
        private string delimeter;
        public string DELIMETER { get { return delimeter; } set { delimeter = value; } }

        public CSVParser()
        {
            LOG = SystemLogger.getLogger(typeof(CSVParser));
            delimeter = ",";
        }
        public List<FileData> GetHeaders(FileParserRequest request)
        {
            var headers = new List<FileData>();
            try
            {
                using (var csv = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {
                csv.Configuration.HasHeaderRecord = false;
                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                // Records whose every field is empty are skipped, as are blank and comment lines,
                // so the first record read below is the first one with any content.
                csv.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);
                // With HasHeaderRecord off, this single Read yields the first kept record as plain
                // data, and only that record becomes the header list.
                csv.Read();
                string[] data = csv.Context.Record;
                if (data != null)
                {
                    for (int j = 0; j < data.Length; j++)
                    {
                        string rec = data[j];
                        FileData fd = new FileData();
                        fd.Data = rec;
                        // string.Concat on the int gives its text, so columns are numbered "0",
                        // "1" and so on.
                        fd.Index = string.Concat(j);
                        headers.Add(fd);
                    }
                }
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return headers;
        }

        public List<FileData> GetRow(FileParserRequest request, int Number)
        {
            try
            {
                using (var csv = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {
                csv.Configuration.HasHeaderRecord = false;
                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                csv.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);
                // Number is a zero-based position among kept records: index starts at -1 and each
                // Read raises it by one, so Number 2 stops after the third Read. The result of the
                // last Read decides whether a row is returned; if the file ends first, null is
                // returned.
                var index = -1;
                bool read;
                do
                {
                    read = csv.Read();
                    index++;
                } while (Number != index);
                string[] rowData = csv.Context.Record;
                if (read)
                {
                    List<FileData> fileDataList = new List<FileData>();
                    if (rowData != null)
                    {
                        for (int j = 0; j < rowData.Length; j++)
                        {
                            string rec = rowData[j];
                            FileData fd = new FileData();
                            fd.Data = rec;
                            fd.Index = string.Concat(j);
                            fileDataList.Add(fd);
                        }
                    }
                    // The first field of the row is removed, so the returned items start at column
                    // "1" and keep their original Index text.
                    if (fileDataList.Count > 0)
                        fileDataList.RemoveAt(0);
                    return fileDataList;
                }
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return null;
        }

        public List<List<FileData>> GetRows(FileParserRequest request)
        {
            List<List<FileData>> data = new List<List<FileData>>();
            try
            {
                using (var csv = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {
                // When AllRowsData is false the first kept record is consumed as the header and
                // left out of the result; when true it is returned as the first row like any
                // other.
                if (request.AllRowsData)
                {
                    csv.Configuration.HasHeaderRecord = false;
                }
                else
                {
                    csv.Configuration.HasHeaderRecord = true;
                }

                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                csv.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);
                // The && short-circuits, so ReadHeader runs only after a successful Read; an empty
                // file yields no rows.
                if (csv.Configuration.HasHeaderRecord && csv.Read())
                    csv.ReadHeader();
                while (true)
                {
                    bool read = csv.Read();
                    string[] rowData = csv.Context.Record;
                    // Rows gathered before an exception are kept, since the method still returns
                    // the partly filled list after logging.
                    if (!read)
                        break;
                    else
                    {
                        List<FileData> fileDataList = new List<FileData>();
                        if (rowData != null)
                        {
                            for (int j = 0; j < rowData.Length; j++)
                            {
                                string rec = rowData[j];
                                FileData fd = new FileData();
                                fd.Data = rec;
                                fd.Index = string.Concat(j);
                                fileDataList.Add(fd);
                            }
                        }
                        data.Add(fileDataList);
                    }
                }
                }

            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return data;
        }

        /// <summary>
        /// The file is not opened; the result is always one entry with Index 0 and Data "CSV".
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest request)
        {
            List<FileData> facetData = new List<FileData>();
            FileData fileData = new FileData();
            fileData.Index = 0;
            fileData.Data = "CSV";
            facetData.Add(fileData);
            return facetData;
        }
    }
}
