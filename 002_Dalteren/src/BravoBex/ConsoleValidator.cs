/*
 * Checks console arguments, already parsed into a key-to-value dictionary, in two passes.
 * ValidateParameters only tests that the required keys are present. ValidateData then resolves
 * each value into an ImportData: the entity, the mapping, the data file, the sheet, the UI flag
 * and an optional settings file. Each failure writes one message to the log and returns false at
 * once, so later checks are skipped and the ImportData may be only partly filled. ValidateData
 * indexes several keys without testing for them, so call it only after ValidateParameters has
 * returned true.
 */
using BravoBex.Mapping;
using BravoBex.Model;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using System.IO;

namespace BravoBex
{
    public class ConsoleValidator
    {

        /// <summary>
        /// Requires the operation, entity and data file keys, plus at least one of the mapping name
        /// or mapping file keys. A null dictionary fails on the first check. Keys are matched with
        /// the dictionary's own comparer, so whether "E" finds "e" depends on how the caller built
        /// it.
        /// </summary>
        public static bool ValidateParameters(Dictionary<string, string> commandsDict)
        {
            if (commandsDict == null || !commandsDict.ContainsKey(ConsoleConstants.DalteRenOperation))
            {
                Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidParameter, ConsoleConstants.DalteRenOperation));
                return false;
            }

            if (!commandsDict.ContainsKey(ConsoleConstants.EntityName))
            {
                Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidParameter, ConsoleConstants.EntityName));
                return false;
            }

            // Both mapping keys may be given together; ValidateData then uses the named mapping
            // and ignores the file.
            if (!commandsDict.ContainsKey(ConsoleConstants.ParameterMapping) && !commandsDict.ContainsKey(ConsoleConstants.ParameterMappingFile))
            {
                Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidParameters, ConsoleConstants.ParameterMapping, ConsoleConstants.ParameterMappingFile));
                return false;
            }

            if (!commandsDict.ContainsKey(ConsoleConstants.ParameterDataFile))
            {
                Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidParameter, ConsoleConstants.ParameterDataFile));
                return false;
            }
            return true;
        }

        public static bool ValidateData(Dictionary<string, string> commandsDict, out ImportData importData)
        {
            // An out parameter must be assigned before any return, so the empty object is created
            // first and is returned even on failure.
            importData = new ImportData();
            //Operation
            if (commandsDict[ConsoleConstants.DalteRenOperation].ToLower() != ConsoleConstants.OperationImport)
            {
                Log.Instance.WriteLog(ConsoleConstants.InvalidOperation);
                return false;
            }

            //Entity name
            var entityName = commandsDict[ConsoleConstants.EntityName].ToLower();
            var allEntities = Dalteren.transactions.UI.WinUI.StaticData.StaticDataProvider.Instance.Entities.ToEntityMapping();
            // The entity name is matched case-insensitively by lowering both sides, and the first
            // match in the catalog wins.
            var entityMapping = allEntities.Where(x => x.EntityName.ToLower() == entityName).FirstOrDefault();
            if (entityMapping == null)
            {
                Log.Instance.WriteLog(ConsoleConstants.InvalidEntity);
                return false;
            }
            // The catalog's spelling is stored, not the argument's, so "customer" on the command
            // line is saved in the catalog's own casing.
            importData.EntityName = entityMapping.EntityName;

            //Mapping
            if (commandsDict.ContainsKey(ConsoleConstants.ParameterMapping))
            {
                var mappingName = commandsDict[ConsoleConstants.ParameterMapping].ToLower();
                // This repeats the lookup that produced entityMapping, so it passes the same
                // entity mapping.
                var allMappings = MappingHandler.GetAllMappings(allEntities.Where(x => x.EntityName.ToLower() == entityName).FirstOrDefault());
                var selectedMapping = allMappings.Where(x => x.Name.ToLower() == mappingName).FirstOrDefault();
                if (selectedMapping == null)
                {
                    Log.Instance.WriteLog(ConsoleConstants.InvalidMapping);
                    return false;
                }
                importData.MappingConfig = selectedMapping;
            }
            else
            {
                // This branch runs only when the mapping name key is absent, so the mapping file
                // key must be there, as ValidateParameters ensured.
                var mappingFilePath = commandsDict[ConsoleConstants.ParameterMappingFile];
                var mappingFile = new FileInfo(mappingFilePath);
                if (!mappingFile.Exists)
                {
                    Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidFile, mappingFilePath));
                    return false;
                }
                importData.MappingFilePath = mappingFilePath;
                // GetMappingConfig reads EntityName and MappingFilePath from importData, so both
                // must be assigned before this call.
                importData.MappingConfig = BravoBex.Mapping.SettingMapping.GetMappingConfig(importData);
            }

            //Import file path            
            var filePath = commandsDict.Keys.Contains(ConsoleConstants.Folder) ? Path.Combine(commandsDict[ConsoleConstants.Folder], commandsDict[ConsoleConstants.ParameterDataFile]) : commandsDict[ConsoleConstants.ParameterDataFile];
            // When the folder argument is given, the data file is combined with it:
            // Path.Combine(@"C:\in", "a.csv") gives C:\in\a.csv. A rooted data file path makes
            // Path.Combine ignore the folder.
            var dataFile = new FileInfo(filePath);
            if (!dataFile.Exists)
            {
                Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidFile, filePath));
                return false;
            }
            importData.FilePath = filePath;

            //Sheet
            var sheets = SheetsHandler.GetAllSheets(filePath);
            // The extension is lowered so that ".XLSX" matches as well.
            var ext = dataFile.Extension.ToLower();
            // A sheet argument is demanded only for an Excel workbook with more than one sheet;
            // every other file takes the first entry.
            if ((ext == ConsoleConstants.XlsxFile || ext == ConsoleConstants.xlsFile) && sheets.Count > 1)
            {
                if (!commandsDict.ContainsKey(ConsoleConstants.ParameterSheet))
                {
                    Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidParameter, ConsoleConstants.ParameterSheet));
                    return false;
                }

                var sheetName = commandsDict[ConsoleConstants.ParameterSheet].ToLower();
                uint sheetNamePosition;
                // A number is read as a 1-based position: with three sheets, "2" picks sheets[1],
                // while "0" or "4" is rejected. A negative value such as "-1" fails uint parsing
                // and is tried as a sheet name instead.
                if (uint.TryParse(sheetName, out sheetNamePosition))
                {
                    if (sheetNamePosition == 0 || sheetNamePosition > sheets.Count)
                    {
                        Log.Instance.WriteLog(ConsoleConstants.InvalidSheet);
                        return false;
                    }                    
                    importData.Sheet = sheets[(int)sheetNamePosition - 1];
                }
                else
                {
                    // Sheet names are trimmed and lowered before the comparison, so " Data "
                    // matches the argument "data".
                    var selectedSheet = sheets.Where(x => x.Data.Trim().ToLower() == sheetName).FirstOrDefault();
                    if (selectedSheet == null)
                    {
                        Log.Instance.WriteLog(ConsoleConstants.InvalidSheet);
                        return false;
                    }
                    importData.Sheet = selectedSheet;
                }
            }
            else
            {
                importData.Sheet = sheets[0];
            }

            //Show UI
            importData.ShowUI = false;
            // Only "yes" or "on", in any case, turns the UI on; any other value leaves it off.
            if (commandsDict.ContainsKey(ConsoleConstants.ShowUI))
            {
                var showUI = commandsDict[ConsoleConstants.ShowUI].ToLower();
                if (showUI == "yes" || showUI == "on")
                {
                    importData.ShowUI = true;
                }
            }

            //UI setting file
            if (commandsDict.ContainsKey(ConsoleConstants.ParameterUISetting))
            {
                var filePathUISetting = commandsDict[ConsoleConstants.ParameterUISetting];
                var fileUISetting = new FileInfo(filePathUISetting);
                // The settings file must exist and have a .json extension, compared
                // case-insensitively.
                if (!fileUISetting.Exists || fileUISetting.Extension.ToLower() != ".json")
                {
                    Log.Instance.WriteLog(string.Format(ConsoleConstants.InvalidFile, filePathUISetting));
                    return false;
                }
                importData.SettingsFilePath = filePathUISetting;
            }            
            return true;
        }
    }
}
