/*
 * Looks up the converter for a file type in a table filled once by the static constructor. Every
 * listed type, from CSV variants to XLS, Access, OFX, QIF and IIF, gets the same
 * BasicExcelMappingConverter. Lookups of unlisted types return null.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;

namespace Dalteren.Mapping
{
    public class MappingConverterFactory
    {
        /// <summary>
        /// Written only in the static constructor and read afterwards.
        /// </summary>
        static Dictionary<FileType, IMappingConverter> converters;

        static MappingConverterFactory()
        {
            converters = new Dictionary<FileType, IMappingConverter>();

            // A single instance serves all nine types, so any state it holds is shared between
            // them.
            IMappingConverter basicExcelMapper = new BasicExcelMappingConverter();
            // Dictionary.Add throws on a duplicate key, so listing a type twice would make the
            // static constructor fail.
            converters.Add(FileType.CSV, basicExcelMapper);
            converters.Add(FileType.CSV_PIPE, basicExcelMapper);
            converters.Add(FileType.CSV_TAB, basicExcelMapper);
            converters.Add(FileType.XLS, basicExcelMapper);
            converters.Add(FileType.XLSX, basicExcelMapper);
            converters.Add(FileType.MS_ACCESS, basicExcelMapper);
            converters.Add(FileType.OFX, basicExcelMapper);
            converters.Add(FileType.QIF, basicExcelMapper);
            converters.Add(FileType.IIF, basicExcelMapper);

        }

        public static IMappingConverter GetMappingConverter(FileType fileType)
        {
            // TryGetValue leaves converter null for an unregistered type, so callers must check
            // for null.
            converters.TryGetValue(fileType, out IMappingConverter converter);

            return converter;
        }
    }
}
