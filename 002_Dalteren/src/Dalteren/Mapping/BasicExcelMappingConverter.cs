/*
 * Turns parsed spreadsheet rows into entity objects by reflection, driven by mapping lines that
 * link file headers to entity property names and optional custom functions. GetList normalises
 * header names, matches them to mapping lines, and builds one entity per data row, or one per line
 * group for multi-line multi-column mappings. PopulateEntityProperty applies each mapping line to
 * one cell: it resolves plain or "parent.child" keys, then copies, transforms, defaults, merges or
 * skips the value. populateCustomFieldHeaders stores a mapping line's display text beside custom
 * fields. The methods share headerIndexDict, which maps a normalised header name to the column
 * index used to read other cells of the same row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Stateless apart from the static logger and code constants, so one instance can convert any
    /// number of files; all per-call data lives in GetList's local dictionaries.
    /// </summary>
    public class BasicExcelMappingConverter : IMappingConverter
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(BasicExcelMappingConverter));

        /// <summary>
        /// Codes compared by string value against MappingLine.CustomFunction to choose a
        /// transformation; a code with no matching branch, or a matching code whose required
        /// Input1/Input2 is null, falls through to the plain copy of the cell value.
        /// </summary>
        private static string CUSTOM_FUNCTION_OVERRIDE = "1";
        private static string CUSTOM_FUNCTION_DEFAULT = "2";
        private static string CUSTOM_FUNCTION_FIND_REPLACE = "3";
        private static string CUSTOM_FUNCTION_IGNORE_MATCHES = "4";
        private static string CUSTOM_FUNCTION_IGNORE_CONTAIN_MATCHES = "5";
        private static string CUSTOM_FUNCTION_MERGE = "6";
        private static string CUSTOM_FUNCTION_EXPRESSION = "7";
        private static string CUSTOM_FUNCTION_SKIP_GREATER_THEN = "8";
        private static string CUSTOM_FUNCTION_SKIP_SMALLER_THEN = "9";
        private static string CUSTOM_FUNCTION_TRIM = "10";

        /// <summary>
        /// Returns the converted entities, or null when nothing was produced, including when
        /// headers is null or an exception is caught. Rows are processed in order, and RowNumber is
        /// given only to entities that are actually added.
        /// </summary>
        public override List<PRIVERIOEntity> GetList(ImportSetting setting, MappingConfig config, List<FileData> headers, List<List<FileData>> rows)
        {
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("{0} {1}", "BEGIN", "GetList");
            }
            // Filled progressively; if an exception escapes part-way, the entities collected so
            // far are still returned.
            List<PRIVERIOEntity> lstEntities = new List<PRIVERIOEntity>();
            try
            {
                // Instances are created from this runtime type per row, so it must have a public
                // parameterless constructor and derive from PRIVERIOEntity for the casts below.
                Type priverioType = MappingService.GetEntity(config);
                if (headers != null)
                {
                    Dictionary<string, FileData> headerDict = new Dictionary<string, FileData>();
                    Dictionary<string, string> headerIndexDict = new Dictionary<string, string>();

                    // mapDict: normalised header name to every selected mapping line for it;
                    // multiDict: column index as a string to those lines, or to null when the
                    // header has no mapping.
                    Dictionary<string, List<MappingLine>> mapDict = new Dictionary<string, List<MappingLine>>();
                    Dictionary<string, List<MappingLine>> multiDict = new Dictionary<string, List<MappingLine>>();

                    List<MappingLine> mapLines = config.Lines;
                    // Mapping lines whose header is absent from the file; they are run against
                    // every row with an empty cell, so constant or derived values can still be
                    // written.
                    List<List<MappingLine>> dynamicHeaders = new List<List<MappingLine>>();

                    foreach (var mapLine in mapLines)
                    {
                        if (null != mapLine.FileHeader && mapLine.Selected)
                        {
                            // Normalisation used for every header comparison in this class, so
                            // "Unit Price", "unit price" and "UNITPRICE" all become "unitprice".
                            string mapKey = mapLine.FileHeader.ToLower().Replace(" ", "");
                            List<MappingLine> val = null;
                            mapDict.TryGetValue(mapKey, out val);
                            if (null == val)
                            {
                                val = new List<MappingLine>();
                                mapDict.Add(mapKey, val);
                            }
                            val.Add(mapLine);
                        }
                    }

                    // Each header row cell gets its mapping lines keyed by column index, so a
                    // header that appears twice gets the same mapping lines at both indexes.
                    foreach (var header in headers)
                    {
                        if (null != header.Data)
                        {
                            string headerDescKey = header.Data.ToLower().Replace(" ", "");

                            // capture unique headers
                            List<MappingLine> val;
                            mapDict.TryGetValue(headerDescKey, out val);
                            // Dictionary.Add throws on a repeated Index; that exception is caught
                            // by the outer handler, which ends processing.
                            multiDict.Add("" + header.Index, val);

                            headerDict.Add("" + header.Index, header);

                            // Only the first column with a given normalised name is recorded, so
                            // merge and expression lookups read the leftmost duplicate.
                            if (!headerIndexDict.ContainsKey(headerDescKey))
                            {
                                headerIndexDict.Add(headerDescKey, "" + header.Index);
                            }
                        }
                    }

                    foreach (KeyValuePair<string, List<MappingLine>> kv in mapDict)
                    {
                        string headerName = kv.Key;
                        List<MappingLine> lstMappingLines = kv.Value;

                        // A mapped header not present in the file becomes dynamic only if the line
                        // has a custom function and Input1, since without them there would be no
                        // cell value to copy.
                        if (!headerIndexDict.ContainsKey(headerName))
                        {
                            foreach (MappingLine mapLine in lstMappingLines)
                            {
                                if (null != mapLine.FileHeader && null != mapLine.CustomFunction && null != mapLine.Input1)
                                {
                                    List<MappingLine> lines = new List<MappingLine>();
                                    lines.Add(mapLine);
                                    dynamicHeaders.Add(lines);
                                }
                            }
                        }
                    }

                    // Numbering starts at 1, or at 0 when GenerateHeaders is set; it is
                    // incremented only when an entity is added, so skipped or empty rows leave no
                    // gaps.
                    int rowNum = 1;
                    if (setting.GenerateHeaders)
                    {
                        rowNum = 0;
                    }

                    foreach (List<FileData> r in rows)
                    {
                        PRIVERIOEntity priverioEntity = (PRIVERIOEntity)Activator.CreateInstance(priverioType);
                        // check if the row is empty 
                        bool dataRow = false;
                        // A row with every cell null or empty is dropped before any mapping runs
                        // and uses no row number.
                        foreach (FileData column in r)
                        {
                            if (!string.IsNullOrEmpty(column.Data))
                            {
                                dataRow = true;
                                break;
                            }
                        }
                        if (!dataRow)
                        {
                            continue;
                        }
                        // In this mode the row is first applied with MULTI_LINE mappings to a base
                        // entity, then cloned once per line group and filled with
                        // MULTI_LINE_MULTI_COLUMN mappings from that group's columns.
                        if (config.Type == MappingType.MULTI_LINE_MULTI_COLUMN)
                        {
                            bool isAnyColumnPopulated = false;

                            Dictionary<string, List<FileData>> lineGroups = new Dictionary<string, List<FileData>>();
                            foreach (FileData column in r)
                            {
                                List<MappingLine> headerMapLine = null;
                                multiDict.TryGetValue("" + column.Index, out headerMapLine);
                                if (null != headerMapLine)
                                {
                                    // Only mapping lines of type MULTI_LINE take effect here,
                                    // because PopulateEntityProperty ignores lines of any other
                                    // type; these set the fields shared by every group entity.
                                    bool retVal = PopulateEntityProperty(priverioType, priverioEntity, headerMapLine, column,
                                       r, headerIndexDict, MappingType.MULTI_LINE);
                                    if (retVal)
                                    {
                                        isAnyColumnPopulated = retVal;
                                    }

                                    // capture the line groups
                                    foreach (MappingLine mapLine in headerMapLine)
                                    {
                                        // Columns are grouped by each mapping line's LineGroup, so
                                        // one column mapped in two groups is listed in both.
                                        if (null != mapLine.LineGroup)
                                        {
                                            List<FileData> groupColumns = null;
                                            lineGroups.TryGetValue(mapLine.LineGroup, out groupColumns);
                                            if (null == groupColumns)
                                            {
                                                groupColumns = new List<FileData>();
                                                lineGroups.Add(mapLine.LineGroup, groupColumns);
                                            }
                                            groupColumns.Add(column);
                                        }
                                    }
                                }
                            }

                            // Groups are only expanded when the base pass populated at least one
                            // property; otherwise the whole row yields nothing.
                            if (isAnyColumnPopulated)
                            {
                                priverioEntity.Selected = true;

                                foreach (KeyValuePair<string, List<FileData>> lineGroupKV in lineGroups)
                                {
                                    // foreach line group column build up a new priverioEntity
                                    List<FileData> cols = lineGroupKV.Value;
                                    // Each group starts from a clone of the base entity, so group
                                    // values do not leak between the entities made from one row.
                                    PRIVERIOEntity newEntity = (PRIVERIOEntity)priverioEntity.Clone();
                                    isAnyColumnPopulated = false;

                                    foreach (FileData column in cols)
                                    {
                                        List<MappingLine> headerMapLine = null;
                                        multiDict.TryGetValue("" + column.Index, out headerMapLine);
                                        // Empty cells are not applied in the group pass, so
                                        // DEFAULT rules on a group column never fire here.
                                        if (null != headerMapLine && !string.IsNullOrEmpty(column.Data))
                                        {
                                            bool retVal = PopulateEntityProperty(priverioType, newEntity, headerMapLine, column,
                                           r, headerIndexDict, MappingType.MULTI_LINE_MULTI_COLUMN);
                                            if (retVal)
                                            {
                                                if (!isAnyColumnPopulated)
                                                {
                                                    isAnyColumnPopulated = retVal;
                                                }
                                            }
                                        }
                                    }

                                    // A group entity is added unless a skip rule set Skip on it;
                                    // for example, a row with groups A and B where B's quantity
                                    // hits a skip threshold yields one entity.
                                    if (!newEntity.Skip)
                                    {
                                        newEntity.Selected = true;
                                        newEntity.RowNumber = "" + rowNum++;
                                        lstEntities.Add(newEntity);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-entity path: every mapped column of the row writes into the
                            // same entity.
                            bool isAnyColumnPopulated = false;

                            foreach (FileData column in r)
                            {
                                List<MappingLine> lstMappingLines = null;
                                multiDict.TryGetValue("" + column.Index, out lstMappingLines);
                                if (null != lstMappingLines)
                                {
                                    // Errors are caught per column, so one bad cell is logged and
                                    // the remaining columns of the row are still mapped.
                                    try
                                    {
                                        bool retVal = PopulateEntityProperty(priverioType, priverioEntity, lstMappingLines, column,
                                            r, headerIndexDict, MappingType.MULTI_LINE);
                                        if (retVal)
                                        {
                                            if (!isAnyColumnPopulated)
                                            {
                                                isAnyColumnPopulated = retVal;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        LOG.Error(e);
                                    }
                                }
                            }

                            if (dynamicHeaders.Count > 0)
                            {
                                foreach (var dynamicLines in dynamicHeaders)
                                {
                                    // Dynamic lines get a blank cell, so OVERRIDE and DEFAULT
                                    // write Input1, and MERGE or EXPRESSION build the value from
                                    // other headers of the row.
                                    FileData emptyColumn = new FileData();
                                    emptyColumn.Data = "";
                                    bool retVal = PopulateEntityProperty(priverioType, priverioEntity, dynamicLines, emptyColumn,
                                          r, headerIndexDict, MappingType.MULTI_LINE);
                                    if (retVal)
                                    {
                                        isAnyColumnPopulated = retVal;
                                    }
                                }
                            }

                            // The entity is kept only if some mapping line resolved to a property
                            // and the last such line on each column did not trigger a skip rule;
                            // Skip set by any column still drops it.
                            if (isAnyColumnPopulated)
                            {
                                if (!priverioEntity.Skip)
                                {
                                    priverioEntity.Selected = true;
                                    priverioEntity.RowNumber = "" + rowNum++;
                                    lstEntities.Add(priverioEntity);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure ends processing of remaining rows; the error is logged and the
                // partial list is returned.
                LOG.Error(e);
            }
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("{0} {1}", "FINISH", "GetList");
            }
            // Callers get null rather than an empty list when no entity was produced.
            if (lstEntities.Count > 0)
            {
                return lstEntities;
            }
            return null;
        }

        /// <summary>
        /// Applies every mapping line of the given type to one cell and returns whether a property
        /// was resolved; a skip rule resets that flag to false, so the result reflects the last
        /// resolved line.
        /// </summary>
        private bool PopulateEntityProperty(Type priverioType, object priverioEntity, List<MappingLine> mappings,
            FileData column, List<FileData> row, Dictionary<string, string> headerIndexDict, MappingType type)
        {
            // Set true as soon as a key resolves to a property, before the rule runs; reset to
            // false only by the skip rules.
            bool anyPopulated = false;

            // capture the original priverio entity object
            object copyPriverioEntity = priverioEntity;

            // The entity is restored to the root object at the start of each pass because a dotted
            // key reassigns it to the nested object.
            foreach (MappingLine mapLine in mappings)
            {
                // Lines of other types are ignored, which is how one header can carry separate
                // row-level and group-level mappings.
                if (mapLine.Type != type)
                {
                    continue;
                }
                // set the priverio entity back to the original
                priverioEntity = copyPriverioEntity;

                bool customAction = false;
                PropertyInfo property = null;
                // check if there is a multi key - multi_key = s1.Qty
                if (mapLine.Key.IndexOf('.') > -1)
                {
                    // multi keys
                    string[] keys = mapLine.Key.Split('.');
                    // Only the first two segments are used, so "s1.Qty" sets Qty on the object
                    // held in property s1; a null s1 or an unknown name leaves property null and
                    // nothing is written.
                    PropertyInfo parentProperty = priverioType.GetProperty(keys[0], BindingFlags.Public | BindingFlags.Instance);
                    if (null != parentProperty)
                    {
                        priverioEntity = parentProperty.GetValue(priverioEntity, null);
                        if (null != priverioEntity)
                        {
                            property = priverioEntity.GetType().GetProperty(keys[1], BindingFlags.Public | BindingFlags.Instance);
                        }
                    }
                }
                else
                {
                    //single key
                    property = priverioType.GetProperty(mapLine.Key, BindingFlags.Public | BindingFlags.Instance);
                }

                // Keys that match no public instance property are silently ignored, apart from the
                // custom header step below.
                if (null != property)
                {
                    anyPopulated = true;
                    customAction = false;
                    if (null != mapLine.CustomFunction)
                    {
                        // Values are written as strings through reflection, so the target property
                        // must accept a string.
                        if (mapLine.CustomFunction == CUSTOM_FUNCTION_OVERRIDE && null != mapLine.Input1)
                        {
                            // override value column
                            property.SetValue(priverioEntity, mapLine.Input1, null);
                            customAction = true;
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_DEFAULT && null != mapLine.Input1)
                        {
                            // DEFAULT writes Input1 only when the cell is null or "", so a cell of
                            // spaces keeps its own trimmed-to-empty value and is not defaulted.
                            if (null == column.Data || column.Data == "")
                            {
                                // if no current value - then default to value
                                property.SetValue(priverioEntity, mapLine.Input1, null);
                                customAction = true;
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_FIND_REPLACE && null != mapLine.Input1 && null != mapLine.Input2)
                        {
                            if (null != column.Data)
                            {
                                // Find-and-replace is case-sensitive and replaces every
                                // occurrence, e.g. "12-34-56" with Input1 "-" and Input2 "/" gives
                                // "12/34/56".
                                property.SetValue(priverioEntity, column.Data.Replace(mapLine.Input1, mapLine.Input2), null);
                                customAction = true;
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_IGNORE_MATCHES && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                // Exact, case-sensitive match marks the entity to be skipped;
                                // continue also bypasses the custom header step for this line.
                                if (column.Data == mapLine.Input1)
                                {
                                    anyPopulated = false;
                                    customAction = true;

                                    ((PRIVERIOEntity)priverioEntity).Skip = true;
                                    continue;
                                }
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_IGNORE_CONTAIN_MATCHES && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                // Substring match, e.g. Input1 "TEST" skips "TEST-01" and "MYTEST"
                                // but not "test".
                                if (column.Data.Contains(mapLine.Input1))
                                {
                                    anyPopulated = false;
                                    customAction = true;

                                    ((PRIVERIOEntity)priverioEntity).Skip = true;
                                    continue;
                                }
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_SKIP_GREATER_THEN && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                if (!string.IsNullOrEmpty(column.Data))
                                {
                                    double threshold = 0;
                                    double cellNumber = 0;
                                    // Both the cell and the threshold must parse as doubles;
                                    // otherwise the rule does nothing and the plain copy does not
                                    // run either, since customAction stays false only for the
                                    // non-custom path.
                                    if (double.TryParse(column.Data, out cellNumber) && double.TryParse(mapLine.Input1, out threshold))
                                    {
                                        // Inclusive comparison: cell "100" with Input1 "100" is
                                        // skipped, as is "150"; "99.5" is kept.
                                        if (cellNumber >= threshold)
                                        {
                                            anyPopulated = false;
                                            customAction = true;

                                            ((PRIVERIOEntity)priverioEntity).Skip = true;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_SKIP_SMALLER_THEN && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                if (!string.IsNullOrEmpty(column.Data))
                                {
                                    double threshold = 0;
                                    double cellNumber = 0;
                                    if (double.TryParse(column.Data, out cellNumber) && double.TryParse(mapLine.Input1, out threshold))
                                    {
                                        // Inclusive comparison: with Input1 "0", cells "0" and
                                        // "-3" are skipped and "1" is kept.
                                        if (cellNumber <= threshold)
                                        {
                                            anyPopulated = false;
                                            customAction = true;

                                            ((PRIVERIOEntity)priverioEntity).Skip = true;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_MERGE && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                // Input1 lists header names separated by commas; names are
                                // normalised like file headers and unknown names are ignored.
                                string[] keys = mapLine.Input1.Split(',');
                                // Separator defaults to a single space when Input2 is null or
                                // empty; otherwise Input2 is trimmed first.
                                string split = string.IsNullOrEmpty(mapLine.Input2) ? " " : mapLine.Input2.Trim();
                                string value = string.Empty;

                                foreach (string key in keys)
                                {
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        string headerKey = key.ToLower().Replace(" ", "");
                                        if (headerIndexDict.ContainsKey(headerKey))
                                        {
                                            // Uses the header's index as a position in the row, so
                                            // columns must be listed with Index equal to their
                                            // position.
                                            var index = Convert.ToInt32(headerIndexDict[headerKey]);
                                            var data = row[index].Data;
                                            // Each value is followed by the separator and an empty
                                            // cell contributes the separator alone, e.g.
                                            // "Ann","Lee" with "-" gives "Ann-Lee-", and "Ann",""
                                            // gives "Ann--".
                                            value += string.IsNullOrEmpty(data) ? split : data + split;
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Cuts off the final separator, so "Ann-Lee-" becomes
                                    // "Ann-Lee" and "Ann--" becomes "Ann-".
                                    value = value.Substring(0, value.LastIndexOf(split));
                                }
                                property.SetValue(priverioEntity, value, null);
                                customAction = true;
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_EXPRESSION && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                string data = mapLine.Input1.Trim();
                                MatchCollection collection = null;
                                // Placeholders are brace-wrapped tokens; without any, the cell
                                // value is copied unchanged.
                                if (data != string.Empty && (collection = Regex.Matches(data, "\\{([^}])*\\}")).Count > 0)
                                {
                                    foreach (Match matching in collection)
                                    {
                                        string varOrHeader = matching.Value;
                                        // "{x}" stands for the current cell, e.g. Input1
                                        // "{Code}-{x}" with Code "A1" and cell "42" gives "A1-42".
                                        if (varOrHeader == "{x}")
                                        {
                                            data = data.Replace("{x}", column.Data);
                                        }
                                        else
                                        {
                                            // Other placeholders name a header, matched after
                                            // removing braces, lower-casing and stripping spaces;
                                            // an unknown header leaves the placeholder text in the
                                            // result.
                                            string headerDescKey = matching.Value.Trim(new char[] { '{', '}' }).ToLower().Replace(" ", "");
                                            if (headerIndexDict.ContainsKey(headerDescKey))
                                            {
                                                var index = Convert.ToInt32(headerIndexDict[headerDescKey]);
                                                var headerValue = row[index].Data;
                                                data = data.Replace(varOrHeader, headerValue);
                                            }
                                        }
                                    }
                                    property.SetValue(priverioEntity, data, null);
                                }
                                else
                                {
                                    property.SetValue(priverioEntity, column.Data, null);
                                }
                                customAction = true;
                            }
                        }
                        else if (mapLine.CustomFunction == CUSTOM_FUNCTION_TRIM && null != mapLine.Input1)
                        {
                            if (null != column.Data)
                            {
                                string start_length = mapLine.Input1.Trim();
                                string dataVal = column.Data;
                                // A blank Input1 leaves the value untouched but still counts as
                                // handled, so the untrimmed cell is written.
                                if (start_length != string.Empty)
                                {
                                    string[] arr = start_length.Split(new char[] { ',' });
                                    // A single number keeps the first N characters, e.g. "5" turns
                                    // "ABCDEFG" into "ABCDE"; a longer N keeps the whole value.
                                    if (arr.Length == 1)
                                    {
                                        uint length = 0;
                                        if (uint.TryParse(arr[0].Trim(), out length))
                                        {
                                            dataVal = dataVal.Substring(0, Math.Min(dataVal.Length, (int)length));
                                        }
                                    }
                                    else if (arr.Length > 1)
                                    {
                                        uint start = 0;
                                        if (uint.TryParse(arr[0].Trim(), out start))
                                        {
                                            uint length = 0;
                                            if (uint.TryParse(arr[1].Trim(), out length))
                                            {
                                                try
                                                {
                                                    // "start,length" takes a middle slice, e.g. "2,3"
                                                    // turns "ABCDEFG" into "CDE"; a range past the end
                                                    // throws, is logged, and the original value is kept.
                                                    dataVal = dataVal.Substring((int)start, (int)length);
                                                }
                                                catch (Exception e)
                                                {
                                                    LOG.Error(e);
                                                }
                                            }
                                        }
                                    }
                                }

                                property.SetValue(priverioEntity, dataVal, null);
                                customAction = true;
                            }
                        }
                    }

                    // Plain copy for lines without a rule that acted; whitespace-only cells are
                    // not written, so an existing value survives.
                    if (!customAction && anyPopulated)
                    {
                        if (!string.IsNullOrEmpty(column.Data))
                        {
                            // Trims the shared FileData in place, so later mapping lines and later
                            // passes over the same row see the trimmed text.
                            column.Data = column.Data.Trim();
                            if (!string.IsNullOrEmpty(column.Data))
                            {
                                property.SetValue(priverioEntity, column.Data, null);
                            }
                        }
                    }
                }

                // This receives the root entity rather than priverioEntity, because priverioEntity may still
                // point at a nested object here. populateCustomFieldHeaders resolves the
                // "obj.prop" path itself.
                populateCustomFieldHeaders(mapLine, priverioType, copyPriverioEntity);
            }

            // GetList uses this to decide whether the row produced anything worth keeping.
            return anyPopulated;
        }

        /// <summary>
        /// Writes mapLine.Display into the companion property of a custom field, found by replacing
        /// CUSTOM_HEADER with CUSTOM_HEADER_HEADER in the child name; it runs even when the field
        /// itself did not resolve.
        /// </summary>
        private void populateCustomFieldHeaders(MappingLine mapLine, Type priverioType, object priverioEntity)
        {
            // Expects a dotted "parent.child" key whenever the key contains CUSTOM_HEADER, since
            // keys[1] is read below.
            if (mapLine.Key.IndexOf(CommonConstants.CUSTOM_HEADER) > -1)
            {

                PropertyInfo propertyHeaders = null;
                // multi keys
                string[] keys = mapLine.Key.Split('.');
                PropertyInfo parentProperty = priverioType.GetProperty(keys[0], BindingFlags.Public | BindingFlags.Instance);
                if (null != parentProperty)
                {
                    // Resolved from the root entity passed in, not from the nested object
                    // PopulateEntityProperty may have been pointing at.
                    priverioEntity = parentProperty.GetValue(priverioEntity, null);

                    if (null != priverioEntity)
                    {
                        keys[1] = keys[1].Replace(CommonConstants.CUSTOM_HEADER, CommonConstants.CUSTOM_HEADER_HEADER);
                        propertyHeaders = priverioEntity.GetType().GetProperty(keys[1], BindingFlags.Public | BindingFlags.Instance);

                        if (null != propertyHeaders)
                        {
                            // Display text, not cell data, is stored, so each row records the
                            // header label chosen for that custom field.
                            propertyHeaders.SetValue(priverioEntity, mapLine.Display, null);
                        }
                    }
                }
            }
        }
    }
}
