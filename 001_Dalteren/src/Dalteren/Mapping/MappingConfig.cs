/*
 * Holds a named mapping definition for one entity type: its mapping type, the list of mapping
 * lines, a job id and a source system. Clone hands the whole object to MappingService.DeepCopy.
 */
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    [Serializable]
    public class MappingConfig: ICloneable
    {
        private string _name;
        private EntityType _entity;
        private MappingType _type;
        private List<MappingLine> _lines;
        private string _jobId;
        private string _sourceSystem;

        /// <summary>
        /// Every field keeps its default here, so Lines stays null until assigned.
        /// </summary>
        public MappingConfig()
        {
        }

        /// <summary>
        /// Sets only Name and Type; Entity is default(EntityType) and Lines, JobId and SourceSystem
        /// stay null.
        /// </summary>
        public MappingConfig(string name, MappingType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get => _name; set => _name = value; }
        public EntityType Entity { get => _entity; set => _entity = value; }
        public MappingType Type { get => _type; set => _type = value; }
        public List<MappingLine> Lines { get => _lines; set => _lines = value; }
        public string JobId { get => _jobId; set => _jobId = value; }
        public string SourceSystem { get => _sourceSystem; set => _sourceSystem = value; }

        /// <summary>
        /// Returns object, so callers must cast the result back to MappingConfig.
        /// </summary>
        public object Clone()
        {
            return MappingService.DeepCopy(this);
        }
    }
}
