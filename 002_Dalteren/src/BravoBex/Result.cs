/*
 * Joins error records and success records, error records first, into one table and writes it as
 * CSV to the log file path.
 */
using Dalteren.Mapping;
using System.Collections.Generic;

namespace BravoBex
{
    public class Result
    {
        public static void AddResult(List<PRIVERIOEntity> errorFileData, List<PRIVERIOEntity> successFileData, string resultFolderPath)
        {
            var entity = new List<PRIVERIOEntity>();
            entity.AddRange(errorFileData);
            entity.AddRange(successFileData);

            var dt = Helpers.Utility.ToDataTable(entity);
            // The output path is Log.Instance.LogFilePath, so resultFolderPath has no effect on
            // where the file goes.
            Helpers.Utility.ExportToCSV(dt, Log.Instance.LogFilePath);
        }
    }
}
