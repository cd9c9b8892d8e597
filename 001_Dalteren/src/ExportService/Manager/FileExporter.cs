/*
 * Writes a list of entities to a file, either as CSV through CsvHelper or as an Excel workbook
 * built with NPOI, using a mapping configuration to pick the columns. Both export methods return
 * false when the list is null or empty, or when an exception is thrown, which is logged rather
 * than rethrown. The Excel path matches each selected, non-hidden mapping line to a direct
 * property of T or to a dotted custom-field path, which GetCustomFieldValue resolves by reflection
 * for each entity.
 */
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalteren.Common;
using NPOI.HSSF.UserModel;

namespace ExportService.Manager
{
    public class FileExporter
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(FileExporter));
        
        /// <summary>
        /// Which columns appear, and whether hidden lines and extra columns count, is decided by
        /// the PRIVERIOEntityMap built from mappingConfig, additionalColumns and applyHideExport.
        /// </summary>
        public static bool ExportToCSVFile<T>(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, bool applyHideExport, Dictionary<string, string> additionalColumns = null) where T : PRIVERIOEntity
        {
            if (null != entities && entities.Count > 0)
            {
                try
                {
                    using (var writer = new StreamWriter(filePath))
                    using (var csv = new CsvHelper.CsvWriter(writer))
                    {
                        PRIVERIOEntityMap<T> classMap = new PRIVERIOEntityMap<T>(mappingConfig, additionalColumns: additionalColumns, applyHideExport: applyHideExport);
                        csv.Configuration.RegisterClassMap(classMap);

                        List<T> priverioEntities = new List<T>(entities.Select(x => x as T));

                        csv.WriteRecords(priverioEntities);

                        // The writers are disposed as the method returns, which flushes the
                        // written records to the file.
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
            }
            return false;
        }
        public static bool ExportToExcelFile<T>(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, string sheetName) where T : PRIVERIOEntity
        {
            if (null != entities && entities.Count > 0)
            {
                try
                {
                    // Both dictionaries are keyed by FileHeader, so two mapping lines with the
                    // same header make Add throw, and the catch turns that into a false result.
                    var obtainedFields = new Dictionary<string, PropertyInfo>();
                    var customFields = new Dictionary<string, string>();
                    PropertyInfo[] properties = typeof(T).GetProperties();

                    foreach (MappingLine line in mappingConfig.Lines)
                    {
                        if (line.Selected && !line.HideExport)
                        {
                            // Matches the mapping key against property names exactly and
                            // case-sensitively.
                            PropertyInfo prop = properties.FirstOrDefault(x => x.Name == line.Key);

                            if (prop != null)
                            {
                                obtainedFields.Add(line.FileHeader, prop);
                            }
                            else if (line.Key.ToLower().StartsWith("customfields."))
                            {
                                // The whole key, such as "CustomFields.Color", is kept and
                                // resolved later; a line whose key matches neither a property nor
                                // this prefix gets no column.
                                customFields.Add(line.FileHeader, line.Key);
                            }
                        }
                    }

                    // A path ending in ".xlsx" in any letter case gives an XSSF workbook; any
                    // other path gives the older HSSF format.
                    NPOI.SS.UserModel.IWorkbook wb = filePath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? (NPOI.SS.UserModel.IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new HSSFWorkbook();
                    NPOI.SS.UserModel.ISheet sheet = wb.CreateSheet(sheetName);
                    var headerRow = sheet.CreateRow(0);

                    var cellIndex = 0;
                    // Direct properties come first and custom fields second, and the data rows
                    // walk the same dictionaries in the same order so each value lands under its
                    // header.
                    foreach (var v in obtainedFields)
                    {
                        var cell = headerRow.CreateCell(cellIndex++);
                        cell.SetCellValue(v.Key);
                    }

                    foreach (var v in customFields)
                    {
                        var cell = headerRow.CreateCell(cellIndex++);
                        cell.SetCellValue(v.Key);
                    }

                    for (int i = 0; i < entities.Count; i++)
                    {
                        // Row 0 holds the headers, so entities[0] goes to row 1.
                        var dataRow = sheet.CreateRow(i + 1);
                        var entity = entities[i];
                        var columnIndex = 0;

                        foreach (var v in obtainedFields)
                        {
                            var cell = dataRow.CreateCell(columnIndex++);
                            var value = v.Value.GetValue(entity, null);
                            // Every value is written as text through ToString, and null becomes an
                            // empty cell.
                            cell.SetCellValue(value == null ? "" : value.ToString());
                        }

                        foreach (var v in customFields)
                        {
                            var cell = dataRow.CreateCell(columnIndex++);
                            object value = GetCustomFieldValue(entity, v.Value);
                            cell.SetCellValue(value == null ? "" : value.ToString());
                        }
                    }

                    // The workbook is serialized into memory first and then copied to the file;
                    // FileMode.Create replaces any file already at that path.
                    var ms = new MemoryStream();
                    wb.Write(ms);
                    var file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    file.Write(ms.ToArray(), 0, ms.ToArray().Length);
                    file.Close();
                    ms.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
            }
            return false;
        }
        private static object GetCustomFieldValue(object obj, string propertyName)
        {
            // Returns null for a null object or an empty path.
            if (obj == null || string.IsNullOrEmpty(propertyName)) return null;
            
            // For "CustomFields.Color", the first pass reads the entity's CustomFields property
            // and the second reads Color from that result; after a missing property or a null
            // value, obj stays null through the remaining segments.
            string[] paths = propertyName.Split('.');

            for (int i = 0; i < paths.Length; i++)
            {
                if (obj != null)
                {
                    PropertyInfo info = obj.GetType().GetProperty(paths[i]);
                    if (info != null)
                        obj = info.GetValue(obj, null);
                    else
                        obj = null;
                }
            }
            
            // The value reached at the last segment, or null if the walk broke off.
            return obj;
        }
    }
}
