/*
 * Defines the abstract converter contract that turns parsed file headers and rows into PRIVERIO
 * entities, and the serializable mapping configuration those converters are given. A MappingConfig
 * holds a name, entity type, mapping type, mapping lines, job id and source system, and it is
 * copied through MappingService.DeepCopy.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Abstract class despite the interface-style name; implementations map parsed file headers and
    /// rows into PRIVERIO entities using a mapping config.
    /// </summary>
    public abstract class IMappingConverter
    {
        /// <summary>
        /// Callers pass the import setting, the config, the file's header cells, and one list of
        /// cells per data row, and get back the mapped entities.
        /// </summary>
        public abstract List<PRIVERIOEntity> GetList(ImportSetting setting, MappingConfig config, List<FileData> headers, List<List<FileData>> rows);
    }

    [Serializable]
    public class MappingConfig : ICloneable
    {
        private String name;
        private EntityType entity;
        private MappingType type;
        private List<MappingLine> lines;
        private String jobId;
        private String sourceSystem;

        /// <summary>
        /// Leaves every field at its default, so Lines stays null until it is assigned.
        /// </summary>
        public MappingConfig() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MappingConfig(String name, MappingType type)
        {
            // Only the name and mapping type are set here, so Entity, Lines, JobId and
            // SourceSystem keep their defaults.
            Name = name;
            Type = type;
        }

        // Accessors
        public String Name { get { return name; } set { name = value; } }
        public EntityType Entity { get { return entity; } set { entity = value; } }
        public MappingType Type { get { return type; } set { type = value; } }
        /// <summary>
        /// The getter returns the stored list itself, so changes a caller makes to it also change
        /// this config.
        /// </summary>
        public List<MappingLine> Lines { get { return lines; } set { lines = value; } }
        public String JobId { get { return jobId; } set { jobId = value; } }
        public String SourceSystem { get { return sourceSystem; } set { sourceSystem = value; } }

        /// <summary>
        /// Returns the result of MappingService.DeepCopy as an object, so callers must cast it back
        /// to MappingConfig.
        /// </summary>
        public object Clone()
        {
            // Deep copy the object
            return MappingService.DeepCopy(this);
        }
    }
}
