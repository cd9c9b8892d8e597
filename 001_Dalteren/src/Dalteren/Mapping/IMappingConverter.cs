/*
 * Abstract base whose single method turns a parsed file's headers and rows into PRIVERIOEntity
 * objects, guided by an import setting and mapping config.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;


namespace Dalteren.Mapping
{
    public abstract class IMappingConverter
    {
        public abstract List<PRIVERIOEntity> GetList(ImportSetting setting, MappingConfig config, List<FileData> headers, List<List<FileData>> rows);
    }
}
