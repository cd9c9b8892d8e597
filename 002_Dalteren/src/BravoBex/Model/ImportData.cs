/*
 * Carries what ValidateData resolves from the console arguments: the entity, mapping, data file,
 * sheet, UI flag, and mapping and settings file paths.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

namespace BravoBex.Model
{
    public class ImportData
    {
        public string EntityName { get; set; }

        public MappingConfig MappingConfig { get; set; }

        public string FilePath { get; set; }

        public FileData Sheet { get; set; }

        public bool ShowUI { get; set; }

        public string ResultFolder { get; set; }

        public string SettingsFilePath { get; set; }

        public string MappingFilePath { get; set; }
    }
}
