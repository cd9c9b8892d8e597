/*
 * Maps each FileType to a shared IFileParser instance held in a static dictionary. Init must run
 * once before any lookup: until then GetParser returns null for every type, and a second call
 * throws because Dictionary.Add rejects keys already present. The three CSV types get separate
 * CSVParser instances that differ only in delimiter, while XLSX and XLS share one ExcelParser.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;

namespace Dalteren.Parser
{
    public class FileParserFactory
    {
        private static Dictionary<FileType, IFileParser> parsers = new Dictionary<FileType, IFileParser>();

        /**
        * Get Parser
        */
        public static IFileParser GetParser(FileType type)
        {
            IFileParser parser;
            parsers.TryGetValue(type, out parser);
            return parser;
        }

        /// <summary>
        /// Resolves the type from the request through FileUtil.GetFileType. Like the overload
        /// above, an unregistered type yields null rather than an exception.
        /// </summary>
        public static IFileParser GetParser(FileParserRequest request)
        {
            IFileParser parser;
            parsers.TryGetValue(FileUtil.GetFileType(request), out parser);
            return parser;
        }

        public void Close()
        {

        }

        public void Shutdown()
        {

        }

        /**
        * Initial parsers
        */
        public static void Init()
        {
            CSVParser csvFlatFileParser = new CSVParser();
            parsers.Add(FileType.CSV, csvFlatFileParser);

            CSVParser csvPipeFlatFileParser = new CSVParser();
            csvPipeFlatFileParser.DELIMETER = "|";
            parsers.Add(FileType.CSV_PIPE, csvPipeFlatFileParser);

            CSVParser csvTabFlatFileParser = new CSVParser();
            csvTabFlatFileParser.DELIMETER = "\t";
            parsers.Add(FileType.CSV_TAB, csvTabFlatFileParser);

            ExcelParser excelParser =  new ExcelParser();
            parsers.Add(FileType.XLSX, excelParser);
            parsers.Add(FileType.XLS, excelParser);
         
            OfxParser ofxParser = new OfxParser();
            parsers.Add(FileType.OFX, ofxParser);

            QifParser qifParser = new QifParser();
            parsers.Add(FileType.QIF, qifParser);

            IIFParser iifParser = new IIFParser();
            parsers.Add(FileType.IIF, iifParser);

            MsAccessParser msAccessParser = new MsAccessParser();
            parsers.Add(FileType.MS_ACCESS, msAccessParser);
        }
    }
}
