/*
 * Defines the four read operations a file parser must offer, all driven by one FileParserRequest.
 * Sheets, headers and one numbered row each come back as a flat FileData list, while GetRows
 * returns one inner list per row.
 */
using System.Collections.Generic;
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.PRIVERIO;

namespace Dalteren.Parser
{
    public interface IFileParser
    {
        List<FileData> GetSheets(FileParserRequest reqeust);
        List<FileData> GetHeaders(FileParserRequest reqeust);
        List<FileData> GetRow(FileParserRequest reqeust, int Number);
        List<List<FileData>> GetRows(FileParserRequest reqeust);
    }
}
