/*
 * Maps each supported file type to the converter that handles it. The static constructor fills a
 * shared lookup table once, and GetMappingConverter reads from it. All nine registered types share
 * a single BasicExcelMappingConverter instance. Any other type yields null.
 */
using System.Collections.Generic;
using CsvHelper;
using Dalteren.PRIVERIO;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.Model;
using ExcelDataReader;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CsvHelper.Configuration;

namespace Dalteren.Mapping
{
    #region mapping converters

    public class MappingConverterFactory
    {
        /// <summary>
        /// This table is written only in the static constructor and is read-only after that.
        /// </summary>
        private static Dictionary<FileType, IMappingConverter> converters = new Dictionary<FileType, IMappingConverter>();

        static MappingConverterFactory()
        {
            // One instance serves CSV, pipe, tab, Excel, Access, OFX, QIF and IIF, so any state it
            // keeps is shared across all of them.
            IMappingConverter converter = new BasicExcelMappingConverter();
            converters.Add(FileType.CSV, converter);
            converters.Add(FileType.CSV_PIPE, converter);
            converters.Add(FileType.CSV_TAB, converter);
            converters.Add(FileType.XLS, converter);
            converters.Add(FileType.XLSX, converter);
            converters.Add(FileType.MS_ACCESS, converter);
            converters.Add(FileType.OFX, converter);
            converters.Add(FileType.QIF, converter);
            converters.Add(FileType.IIF, converter);
        }

        public static IMappingConverter GetMappingConverter(FileType fileType)
        {
            IMappingConverter converter = null;
            // When the type is not registered, TryGetValue sets converter to null, so the method
            // returns null instead of throwing.
            converters.TryGetValue(fileType, out converter);
            return converter;
        }
    }
    #endregion
}
