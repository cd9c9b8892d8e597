/*
 * Turns a list of entities into a CSV or HSSF (.xls) file whose columns are picked by the selected
 * lines of a MappingConfig. The CSV path hands column selection to PRIVERIOEntityMap and lets
 * CsvHelper write the rows. The Excel path redoes the selection with reflection, splitting lines
 * into direct properties and custom-field keys, and reads the custom fields through
 * GetCustomFieldValue. A null or empty list writes no file and returns false.
 */
using CsvHelper;
using CsvHelper.Configuration;
using ExportService.Filters;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ExportService.Manager
{
    /// <summary>
    /// Writes PRIVERIOEntity lists to CSV or legacy Excel files, with columns chosen by a MappingConfig.
    /// Both exporters return false instead of throwing, and only log the error.
    /// </summary>
    public class FileExporter
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(FileExporter));

        #region CSV Format

        /// <summary>
        /// T must be the runtime type of the entities, because the as cast below turns any other
        /// entity into a null list element.
        /// </summary>
        public static bool ExportToCSVFile<T>(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, bool applyHideExport, Dictionary<string, string> additionalColumns = null) where T : PRIVERIOEntity
        {
            if (entities != null && entities.Count > 0)
            {
                try
                {
                    // prepare streamer
                    using (StreamWriter streamWriter = new StreamWriter(filePath))
                    {
                        using (CsvWriter csvWriter = new CsvWriter(streamWriter))
                        {
                            // Because the map is built inside the try, a bad mapping ends as a
                            // logged false, for example when T lacks the custom-field member.
                            PRIVERIOEntityMap<T> map = new PRIVERIOEntityMap<T>(mappingConfig, additionalColumns, applyHideExport);

                            // set header mapping
                            csvWriter.Configuration.RegisterClassMap(map);

                            // convert entity to T entity
                            var newList = new List<T>(
                                    from x in entities
                                    select x as T);

                            //write all records.
                            csvWriter.WriteRecords(newList);

                            // Returning inside both using blocks still disposes them first, so the
                            // CSV is flushed before true reaches the caller, and a flush failure
                            // is caught below.
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
            }

            return false;
        }

        #endregion CSV Format

        #region EXCEL Format

        /// <summary>
        /// There is no applyHideExport switch here, so HideExport lines are always left out.
        /// Headers are dictionary keys, so two selected lines with the same FileHeader throw, and
        /// the call returns false.
        /// </summary>
        public static bool ExportToExcelFile<T>(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, string sheetName) where T : PRIVERIOEntity
        {
            if (entities != null && entities.Count > 0)
            {
                try
                {
                    Dictionary<string, PropertyInfo> mappedEntities = new Dictionary<string, PropertyInfo>();
                    Dictionary<string, string> mappedCustomFields = new Dictionary<string, string>();
                    PropertyInfo[] properties = typeof(T).GetProperties();
                    foreach (MappingLine line in mappingConfig.Lines)
                    {
                        if (!line.Selected || line.HideExport)
                            continue;

                        // A property match wins over the custom-field prefix test, and lines
                        // matching neither get no column.
                        PropertyInfo property = properties.FirstOrDefault(x => x.Name == line.Key);
                        if (property != null)
                        {
                            mappedEntities.Add(line.FileHeader, property);
                        }
                        else if (line.Key.ToLower().StartsWith(Strings.CUSTOM_FIELD_KEY))
                        {
                            mappedCustomFields.Add(line.FileHeader, line.Key);
                        }
                    }

                    #region Write Data

                    HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                    ISheet sheet = hssfworkbook.CreateSheet(sheetName);

                    //Write Header
                    IRow headerRow = sheet.CreateRow(0);
                    int cellIndex = 0;
                    // Property columns come first and custom-field columns follow, whatever their
                    // order in the lines. The data loop walks the same dictionaries, so each value
                    // lands under its header.
                    foreach (var mapEntity in mappedEntities)
                    {
                        ICell newCell = headerRow.CreateCell(cellIndex++);
                        newCell.SetCellValue(mapEntity.Key);
                    }
                    foreach (var mapCustomField in mappedCustomFields)
                    {
                        ICell newCell = headerRow.CreateCell(cellIndex++);
                        newCell.SetCellValue(mapCustomField.Key);
                    }

                    //Write Data
                    for (int j = 0; j < entities.Count; j++)
                    {
                        // Row 0 holds the headers, so entity j goes to row j + 1; three entities
                        // fill rows 1 to 3.
                        int rowIndex = j + 1;
                        IRow dataRow = sheet.CreateRow(rowIndex);
                        PRIVERIOEntity dataEntity = entities[j];
                        int columnIndex = 0;

                        foreach (var mapEntity in mappedEntities)
                        {
                            ICell newCell = dataRow.CreateCell(columnIndex++);
                            object val = mapEntity.Value.GetValue(dataEntity, null);
                            // Every cell is written as text through ToString, and a null value
                            // becomes an empty string.
                            newCell.SetCellValue(val == null ? string.Empty : val.ToString());
                        }

                        foreach (var mapCustomField in mappedCustomFields)
                        {
                            ICell newCell = dataRow.CreateCell(columnIndex++);
                            object val = GetCustomFieldValue(dataEntity, mapCustomField.Value);
                            newCell.SetCellValue(val == null ? string.Empty : val.ToString());
                        }
                    }

                    #endregion Write Data

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        hssfworkbook.Write(memoryStream);
                        // The workbook is already complete in memory; FileMode.Create replaces any
                        // existing file at filePath.
                        FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                        memoryStream.WriteTo(file);
                        file.Close();
                        memoryStream.Close();
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// dynamically retrieve value for combination propertyname: 'CUSTOMER.Name'
        /// </summary>
        static object GetCustomFieldValue(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
                return null;            
            // The path is walked one segment at a time: 'CUSTOMER.Name' reads obj.CUSTOMER and
            // then its Name. A missing property or a null along the way makes obj null, and the
            // null check skips every later segment.
            string[] propertyPath = propertyName.Split('.');

            for (int i = 0; i < propertyPath.Length; i++)
            {
                if (obj != null)
                {
                    PropertyInfo info = obj.GetType().GetProperty(propertyPath[i]);
                    if (info != null)
                        obj = info.GetValue(obj, null);
                    else
                        obj = null;
                }
            }
            return obj;
        }
        #endregion EXCEL Format
    }
}
