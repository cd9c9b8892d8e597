/*
 * Holds the settings for one job: entity, import setting, region, log level and source system.
 * Delay defaults to 250, ThreadCount to 1 and RefThreadCount to 2.
 */
using System;

namespace Dalteren.PRIVERIO
{
    [System.Serializable]
    public class JobContext
    {
        public EntityType Entity { get; set; }
        public ImportSetting ImportSetting { get; set; }
        public string maxVersion { get; set; }
        public string Region { get; set; }
        public LogLevel LogLevel { get; set; }
        public int Delay { get; set; } = 250;
        public int ThreadCount { get; set; } = 1;
        public int RefThreadCount { get; set; } = 2;
        public string SourceSystem { get; set; }
        public bool IsUnitOfMeasureEnabled { get; set; } = true;
    }
}
