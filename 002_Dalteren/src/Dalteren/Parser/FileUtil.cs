/*
 * Chooses a FileType for a parse request from the lowercased path's ending: spreadsheet, Access,
 * OFX, QIF and IIF endings map directly. Any other path is treated as delimited text, and the CSV
 * parser's headers decide the variant. Only a single-entry header line is searched for a pipe,
 * then a tab. A missing list, an empty list or a list with several entries all give plain CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

using System.Web;
using Dalteren.PRIVERIO;
using Microsoft.Win32;


namespace Dalteren.Parser
{
    public class FileUtil
    {
        /// <summary>
        /// Reads the headers through the CSV parser, so the file is opened and read before the
        /// variant is known.
        /// </summary>
        public static FileType GetCsvFileType(FileParserRequest request)
        {
            List<FileData> headers = FileParserFactory.GetParser(FileType.CSV).GetHeaders(request);
            // A null list or one with more than one entry counts as plain CSV; only a list holding
            // exactly one entry goes on to the delimiter checks.
            if (headers == null || headers.Count > 1)
                return FileType.CSV;
            if (headers != null)
            {
            if (headers.Count > 0)
            {
                string row = headers[0].Data;
                // The pipe is tested first, so a line such as "a|b\tc" containing both characters
                // gives CSV_PIPE.
                if (row.IndexOf("|") > -1)
                    return FileType.CSV_PIPE;
                else if (row.IndexOf("\t") > -1)
                    return FileType.CSV_TAB;
            }
            }
            return FileType.CSV;
        }

        public static FileType GetFileType(FileParserRequest request)
        {
            string path = request.Path; 
            path = path.ToLower();
            if (path.EndsWith("xlsx"))
                return FileType.XLSX;
            else if (path.EndsWith("xls"))
                return FileType.XLS;
            else if (path.EndsWith("mdb") || path.EndsWith("accdb"))
                return FileType.MS_ACCESS;
            else if (path.EndsWith("ofx"))
                return FileType.OFX;
            else if (path.EndsWith("qif"))
                return FileType.QIF;
            else if (path.EndsWith("iif"))
                return FileType.IIF;
            else
                return GetCsvFileType(request);
        }

        /// <summary>
        /// Always opens an existing file for reading with FileShare.ReadWrite, so a file another
        /// process still has open for writing can be read.
        /// </summary>
        public static FileStream Open(string filePath, FileMode fileMode, FileAccess fileAccess) => File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }
}
