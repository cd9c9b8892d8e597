/*
 * Carries the settings for one job: entity type, import settings, region, log level, source
 * system, delay, thread counts and a unit-of-measure flag.
 */
using System;

namespace Dalteren.PRIVERIO
{
   [Serializable]
   public class JobContext
   {
      /// <summary>
      /// Sets Delay to 250, one thread, two reference threads and unit of measure on. All other
      /// properties keep their type defaults.
      /// </summary>
      public JobContext() {
         Delay = 250;
         ThreadCount = 1;
         RefThreadCount = 2;
         IsUnitOfMeasureEnabled = true;

      }
      public EntityType Entity { get; set; }
      public ImportSetting ImportSetting { get; set; }
      public string maxVersion { get; set; }
      public string Region { get; set; }
      public LogLevel LogLevel { get; set; }
      public int Delay { get; set; }
      public int ThreadCount { get; set; }
      public int RefThreadCount { get; set; }
      public string SourceSystem { get; set; }
      public bool IsUnitOfMeasureEnabled { get; set; }
   }

}
