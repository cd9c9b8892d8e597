/*
 * Picks a file parser from the path alone, using FileParserFactory, and copies each sheet it
 * reports into a new list. FileParserFactory.Init must have run first.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Parser;
using System;
using System.Collections.Generic;

namespace BravoBex
{
    public class SheetsHandler
    {
        public static List<FileData> GetAllSheets(String filePath)
        {
            List<FileData> sheetNames = new List<FileData>();

            FileParserRequest fileParserRequest = new FileParserRequest();
            fileParserRequest.Path = filePath;

            // The parser is chosen by the request, which carries only the path.
            IFileParser _currentParser = FileParserFactory.GetParser(fileParserRequest);

            foreach (var sheet in _currentParser.GetSheets(fileParserRequest))
            {
                sheetNames.Add(sheet);
            }

            return sheetNames;
        }
    }
}
