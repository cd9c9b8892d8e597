using Ionic.Zlib;
using log4net;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;

namespace Dalteren.Parser
{
    /// <summary>
    /// Works out file types from their paths or contents and opens files for reading.
    /// </summary>
    public class FileUtil
    {
        public const string SEPERATOR = "\\";

        /// <summary>
        /// Get the file type
        /// </summary>
        /// <param name="request">File parser request</param>
        /// <returns>file type</returns>
        public static FileType GetCsvFileType(FileParserRequest request)
        {
            // The CSV parser's headers are used to spot the separator: more than one column means
            // commas already split the line.
            List<FileData> headers = FileParserFactory.GetParser(FileType.CSV).GetHeaders(request);
            // A null header list also falls back to plain CSV.
            if (headers == null || headers.Count > 1)
            {
                return FileType.CSV;
            }
            else if (headers != null && headers.Count > 0)
            {
                // With only one column the comma did not split the line, so the one header text is
                // searched for other separators.
                string delimiter = headers[0].Data;
                if (delimiter.IndexOf(@"|") > -1)
                {
                    return FileType.CSV_PIPE;
                }
                else if (delimiter.IndexOf(@"	") > -1)
                {
                    return FileType.CSV_TAB;
                }
            }
            // One column with no pipe or tab, or no columns, is still treated as plain CSV.
            return FileType.CSV;
        }

        /// <summary>
        /// Get the file type
        /// </summary>
        /// <param name="request">File parser request</param>
        /// <returns>file type</returns>
        public static FileType GetFileType(FileParserRequest request)
        {
            string path = request.Path;
            // Lower-casing makes extension checks case-insensitive; ".xlsx" is tested before
            // ".xls".
            path = path.ToLower();
            if (path.EndsWith(".xlsx"))
            {
                return FileType.XLSX;
            }
            else if (path.EndsWith(".xls"))
            {
                return FileType.XLS;
            }
            else if (path.EndsWith(".mdb") || path.EndsWith(".accdb"))
            {
                return FileType.MS_ACCESS;
            }
            else if (path.EndsWith(".ofx") || path.EndsWith(".qbo") || path.EndsWith(".qfx"))
            {
                return FileType.OFX;
            }
            else if (path.EndsWith(".qif"))
            {
                return FileType.QIF;
            }
            else if (path.EndsWith(".iif"))
            {
                return FileType.IIF;
            }
            // Any other extension, or none, is taken to be delimited text and read to find its
            // separator.
            return GetCsvFileType(request);
        }

        /// <summary>
        /// Open the file for reading, allowing other processes to read and write it meanwhile.
        /// </summary>
        /// <param name="filePath">File path to be open</param>
        /// <param name="fileMode">file open mode</param>
        /// <param name="fileAccess">file access mode</param>
        /// <returns>File Stream</returns>
        public static FileStream Open(string filePath, FileMode fileMode, FileAccess fileAccess)
        {
            // The mode and access arguments are not used; the file is always opened for reading
            // only, so it must already exist.
            return File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
    }
}
