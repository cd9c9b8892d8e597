/*
 * Turns parsed spreadsheet rows into PRIVERIO entity objects. It matches each column's header text
 * to the selected lines of a MappingConfig and writes cell values into entity properties through
 * reflection. GetList builds lookups from normalized header text to mapping lines and column
 * indexes, then creates one entity of the configured type per non-empty row and passes each mapped
 * column to PopulateEntityProperty. That method applies the line's custom function, or a plain
 * trimmed copy, and then lets populateCustomFieldHeaders write the line's Display text into a
 * "-Header" property. Multi-column configurations split one row into one cloned entity per line
 * group.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace Dalteren.Mapping {
  public class BasicExcelMappingConverter : IMappingConverter {
    private static SystemLogger LOG = SystemLogger.getLogger(typeof (BasicExcelMappingConverter));
    /// <summary>
    /// Each name is compared with == against MappingLine.CustomFunction, so a line triggers a
    /// function only on an exact, case-sensitive match. Any other text, or a missing required
    /// input, falls through to the plain copy in PopulateEntityProperty.
    /// </summary>
    private static string CUSTOM_FUNCTION_OVERRIDE = "Override";
    private static string CUSTOM_FUNCTION_DEFAULT = "Default";
    private static string CUSTOM_FUNCTION_FIND_REPLACE = "Find / Replace";
    private static string CUSTOM_FUNCTION_IGNORE_MATCHES = "Ignore";
    private static string CUSTOM_FUNCTION_IGNORE_CONTAIN_MATCHES = "Ignore if contains";
    private static string CUSTOM_FUNCTION_MERGE = "Merge using";
    private static string CUSTOM_FUNCTION_EXPRESSION = "Expression";
    private static string CUSTOM_FUNCTION_SKIP_GREATER_THEN = "Skip if Greater then";
    private static string CUSTOM_FUNCTION_SKIP_SMALLER_THEN = "Skip if Smaller then";
    private static string CUSTOM_FUNCTION_TRIM = "Trim";

    /// <summary>
    /// Returns null rather than an empty list when no entity was produced. Any exception escaping
    /// the per-column handling ends processing of the remaining rows, is logged, and the entities
    /// added so far are still returned.
    /// </summary>
    public override List<PRIVERIOEntity> GetList(ImportSetting setting, MappingConfig config, List<FileData> headers, List<List<FileData>> rows) {
      if (LOG.IsDebugEnabled) {
        LOG.Debug(SystemLogger.LOG_ENTER, new object[] {
            "BasicExcelMappingConverter",
            "GetList"
        });
      }

      List<PRIVERIOEntity> lstEntities = new List<PRIVERIOEntity>();
      try {
        Type priverioType = MappingService.GetEntity(config);
        if (headers != null) {
          Dictionary<String, FileData> headerDictionary = new Dictionary<String, FileData>();
          Dictionary<String, string> headerIndexDict = new Dictionary<string, string>();
          Dictionary<String, List<MappingLine>> lineMapDict = new Dictionary<String, List<MappingLine>>();
          Dictionary<String, List<MappingLine>> colMapDict = new Dictionary<String, List<MappingLine>>();

          // UI any custom Headers which are not in uploaded file. Add lines to decorator so the same code can decipher these headers...
          List<MappingLine> lines = config.Lines;
          List<List<MappingLine>> customFieldLinesDecorator = new List<List<MappingLine>>();
          foreach (var line in lines) {
            if (line.FileHeader != null && line.Selected) {
              // Header matching ignores case and spaces, so a mapping header "First Name" and a
              // file header "firstname" share the key "firstname". Several selected lines may
              // share one key.
              string key = line.FileHeader.ToLower().Replace(" ", "");
              List<MappingLine> maps;
              lineMapDict.TryGetValue(key, out maps);
              if (maps == null) {
                maps = new List<MappingLine>();
                lineMapDict.Add(key, maps);
              }
              maps.Add(line);
            }
          }

          // Only columns with header text are mapped, and colMapDict holds a null list for headers
          // with no mapping line.
          foreach (FileData column in headers) {
            if (column.Data != null) {
              string key = column.Data.ToLower().Replace(" ", "");
              List<MappingLine> maps;
              lineMapDict.TryGetValue(key, out maps);
              colMapDict.Add(("" + column.Index), maps);
              headerDictionary.Add(("" + column.Index), column);
              // With duplicate normalized headers, only the first column's index is remembered for
              // Merge and Expression lookups.
              if (!headerIndexDict.ContainsKey(key)) {
                headerIndexDict.Add(key, "" + column.Index);
              }
            }
          }

          // Mapping headers absent from the file are kept as single-line lists if they carry a
          // function and Input1, so each row can still run Override, Default or Expression against
          // an empty cell.
          foreach (KeyValuePair<string, List<MappingLine>> kv in lineMapDict) {
            string headerKey = kv.Key;
            List<MappingLine> list = kv.Value;
            if (!headerIndexDict.ContainsKey(headerKey)) {
              foreach (MappingLine ml in list) {
                if (ml.FileHeader != null && ml.CustomFunction != null && ml.Input1 != null) {
                  List<MappingLine> nml = new List<MappingLine>();
                  nml.Add(ml);
                  customFieldLinesDecorator.Add(nml);
                }
              }
            }
          }

          // Row numbers count only entities actually added. They start at 1, or at 0 when headers
          // are generated.
          int rowNumber = 1;
          bool generateHeaders = setting.GenerateHeaders;
          if (generateHeaders) {
            rowNumber = 0;
          }

          // For each row, populate a PRIVERIO entity...
          foreach (List<FileData> row in rows) {
            PRIVERIOEntity priverioEntity = (PRIVERIOEntity) Activator.CreateInstance(priverioType);
            // A row whose cells are all null or empty is skipped without creating an entity or
            // using a row number.
            bool snotProcess = false;
            foreach (FileData column in row) {
              if (!string.IsNullOrEmpty(column.Data)) {
                snotProcess = true;
                break;
              }
            }
            if (!snotProcess) {
              continue;
            }
            if (config.Type == MappingType.MULTI_LINE_MULTI_COLUMN) {
              bool rowSelected = false;
              Dictionary<String, List<FileData>> lineGroupDictionary = new Dictionary<string, List<FileData>>();

              // Iterate through each column in the row...
              foreach (FileData column in row) {
                List<MappingLine> list;
                colMapDict.TryGetValue(("" + column.Index), out list);
                if (list != null) {
                  // This first pass applies only MULTI_LINE lines to the shared master entity,
                  // whose values every group clone inherits.
                  bool areFieldsProcessed = PopulateEntityProperty(priverioType, priverioEntity, list, column, row, headerIndexDict, MappingType.MULTI_LINE);

                  if (areFieldsProcessed) {
                    rowSelected = areFieldsProcessed;
                  }

                  // Group. These are used later on to create a group of priverio entities based off the grouping name given in the mapping file...
                  foreach (MappingLine map in list) {
                    // Columns are collected by the LineGroup names of their mapping lines; a
                    // column in two groups appears in both.
                    if (map.LineGroup != null) {
                      List<FileData> columnsInGroup;
                      lineGroupDictionary.TryGetValue(map.LineGroup, out columnsInGroup);
                      if (columnsInGroup == null) {
                        columnsInGroup = new List<FileData>();
                        lineGroupDictionary.Add(map.LineGroup, columnsInGroup);
                      }
                      columnsInGroup.Add(column);
                    }
                  }
                }
              }

              // Give each entity a copy of the original priverio entity so each one can have the same settings as the master...
              if (rowSelected) {
                priverioEntity.Selected = true;
                // Each group yields its own clone of the master, filled only from
                // MULTI_LINE_MULTI_COLUMN lines of that group's non-empty columns. For example,
                // two groups give two entities with consecutive row numbers unless a clone is
                // marked Skip.
                foreach (KeyValuePair<string, List<FileData>> entry in lineGroupDictionary) {
                  var columnsInServiceGroup = entry.Value;
                  PRIVERIOEntity priverioServiceEntity = (PRIVERIOEntity) priverioEntity.Clone();
                  // The per-group flag is reset and updated but not read afterwards, so a clone is
                  // added whenever it is not marked Skip.
                  rowSelected = false;
                  foreach (FileData column in columnsInServiceGroup) {
                    List<MappingLine> list;
                    colMapDict.TryGetValue(("" + column.Index), out list);
                    if (list != null && !string.IsNullOrEmpty(column.Data)) {
                      bool areFieldsProcessed = PopulateEntityProperty(priverioType, priverioServiceEntity, list, column, row, headerIndexDict, MappingType.MULTI_LINE_MULTI_COLUMN);

                      if (areFieldsProcessed) {
                        if (!rowSelected) {
                          rowSelected = true;
                        }
                      }
                    }
                  }

                  if (!priverioServiceEntity.Skip) {
                    priverioServiceEntity.Selected = true;
                    priverioServiceEntity.RowNumber = "" + rowNumber++;
                    lstEntities.Add(priverioServiceEntity);
                  }
                }
              }
            } else {
              bool areFieldsProcessed = false;

              // Iterate through each column in the row...
              foreach (FileData column in row) {
                List<MappingLine> list;
                colMapDict.TryGetValue(("" + column.Index), out list);
                if (list != null) {
                  // Here a failing column is logged and the remaining columns of the row are still
                  // processed.
                  try {
                    bool returnVal = PopulateEntityProperty(priverioType, priverioEntity, list, column, row, headerIndexDict, MappingType.MULTI_LINE);

                    if (returnVal) {
                      if (!areFieldsProcessed) {
                        areFieldsProcessed = true;
                      }
                    }
                  } catch (Exception e) {
                    LOG.Error(e);
                  }
                }
              }

              // Process all custom Headers which are not in uploaded file...
              if (customFieldLinesDecorator.Count > 0) {
                foreach (List<MappingLine> list in customFieldLinesDecorator) {
                  // The decorator lines see an empty cell, so Default and Override apply while
                  // cell-dependent functions such as Find / Replace set an empty value or nothing.
                  FileData customColumn = new FileData();
                  customColumn.Data = "";
                  bool returnVal = PopulateEntityProperty(priverioType, priverioEntity, list, customColumn, row, headerIndexDict, MappingType.MULTI_LINE);

                  if (returnVal) {
                    if (!areFieldsProcessed) {
                      areFieldsProcessed = true;
                    }
                  }
                }
              }

              // The entity is kept only if at least one call reported a property as processed and
              // no ignore or skip rule marked it Skip.
              if (areFieldsProcessed) {
                if (!priverioEntity.Skip) {
                  priverioEntity.Selected = true;
                  priverioEntity.RowNumber = "" + rowNumber++;
                  lstEntities.Add(priverioEntity);
                }
              }
            }
          }
        }
      } catch (Exception e) {
        LOG.Error(e);
      }

      if (LOG.IsDebugEnabled) {
        LOG.Debug(SystemLogger.LOG_EXIT, new object[] {
            "BasicExcelMappingConverter",
            "GetList"
        });
      }
      return lstEntities.Count > 0 ? lstEntities : null;
    }

    /// <summary>
    /// Applies every mapping line whose Type equals the requested type to one cell. The returned
    /// flag is the processed state left by the last line whose property was found: true when found,
    /// set back to false by an ignore or skip rule. Values are always written as strings, so the
    /// target properties are expected to accept strings.
    /// </summary>
    private bool PopulateEntityProperty(Type priverioType, object priverioEntity, List<MappingLine> mappings,
        FileData column, List<FileData> row, Dictionary<string, string> headerIndexDict, MappingType type) {
      bool processed = false;
      var priverioEntityMaster = priverioEntity;
      foreach (MappingLine map in mappings) {
        if (map.Type != type) {
          continue;
        }
        // Each line starts again from the master entity, because a dotted key moves priverioEntity
        // to a nested object.
        priverioEntity = priverioEntityMaster;
        bool valSet = false;
        System.Reflection.PropertyInfo prop = null;

        // A dotted key such as "Address.City" reads the parent property and looks up the second
        // part on the parent's runtime type. Only two levels are used, and a null parent leaves
        // the line unapplied.
        if (map.Key.IndexOf('.') > -1) {
          string[] keys = map.Key.Split('.');
          var parentProperty = priverioType.GetProperty(keys[0],
                                          System.Reflection.BindingFlags.Public |
                                          System.Reflection.BindingFlags.Instance);
          if (null != parentProperty) {
            priverioEntity = parentProperty.GetValue(priverioEntity, null);
            if (priverioEntity != null) {
              prop = priverioEntity.GetType().GetProperty(keys[1],
                                                     System.Reflection.BindingFlags.Public |
                                                     System.Reflection.BindingFlags.Instance);
            }
          }
        } else {
          prop = priverioType.GetProperty(map.Key,
                                     System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        }

        if (null != prop) {
          processed = true;
          valSet = false;
          if (map.CustomFunction != null) {
            // Override writes Input1 regardless of the cell, while Default writes Input1 only for
            // a null or empty cell. A non-empty cell under Default falls through to the plain copy
            // below.
            if (map.CustomFunction == CUSTOM_FUNCTION_OVERRIDE && map.Input1 != null) {
              prop.SetValue(priverioEntity, map.Input1, null);
              valSet = true;
            } else if (map.CustomFunction == CUSTOM_FUNCTION_DEFAULT && map.Input1 != null) {
              if (column.Data == null || column.Data == "") {
                prop.SetValue(priverioEntity, map.Input1, null);
                valSet = true;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_FIND_REPLACE && map.Input1 != null && map.Input2 != null) {
              if (column.Data != null) {
                prop.SetValue(priverioEntity, column.Data.Replace(map.Input1, map.Input2), null);
                valSet = true;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_IGNORE_MATCHES && map.Input1 != null) {
              // The ignore and skip rules mark the entity Skip and continue at once, which also
              // bypasses populateCustomFieldHeaders for that line.
              if (column.Data != null && column.Data == map.Input1) {
                processed = false;
                valSet = true;
                ((PRIVERIOEntity) priverioEntity).Skip = true;
                continue;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_IGNORE_CONTAIN_MATCHES && map.Input1 != null) {
              if (column.Data != null && column.Data.Contains(map.Input1)) {
                processed = false;
                valSet = true;
                ((PRIVERIOEntity) priverioEntity).Skip = true;
                continue;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_SKIP_GREATER_THEN && map.Input1 != null) {
              // The threshold skip compares the cell number with Input1 whenever both parse.
              // With Input1 "5", a cell of "50" is compared (50 >= 5, skipped), and a cell of
              // "40" is compared the same way (40 >= 5, skipped).
              if (column.Data != null) {
                Double threshold = 0.0;
                Double cellNumber = 0.0;
                // Both strings must parse as numbers; otherwise nothing is skipped and no value is
                // set by this branch, so the plain copy applies.
                if (Double.TryParse(column.Data, out cellNumber) && Double.TryParse(map.Input1, out threshold)) {
                  if (cellNumber >= threshold) {
                    processed = false;
                    valSet = true;
                    ((PRIVERIOEntity) priverioEntity).Skip = true;
                    continue;
                  }
                }
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_SKIP_SMALLER_THEN && map.Input1 != null) {
              if (column.Data != null) {
                Double threshold = 0.0;
                Double cellNumber = 0.0;
                if (Double.TryParse(column.Data, out cellNumber) && Double.TryParse(map.Input1, out threshold)) {
                  // Equal values are skipped too: with Input1 "5", a cell of "5" is skipped and
                  // "6" is not.
                  if (cellNumber <= threshold) {
                    processed = false;
                    valSet = true;
                    ((PRIVERIOEntity) priverioEntity).Skip = true;
                    continue;
                  }
                }
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_MERGE && map.Input1 != null) {
              if (column.Data != null) {
                // Input1 lists header names, normalized like the file headers. Names not found in
                // the file are left out without a spacer.
                string[] mergeLines = map.Input1.Split(',');
                string spacer = string.IsNullOrEmpty(map.Input2) ? " " : map.Input2.Trim();
                string valueToSet = string.Empty;
                foreach (String mergeLineString in mergeLines) {
                  if (!string.IsNullOrEmpty(mergeLineString)) {
                    String key = mergeLineString.ToLower().Replace(" ", "");
                    if (headerIndexDict.ContainsKey(key)) {
                      Int32 index = Convert.ToInt32(headerIndexDict[key]);
                      string data = row[index].Data;
                      // Each value is followed by the spacer, and an empty cell contributes the
                      // spacer alone. With headers holding "10" and "20" and no Input2, this
                      // builds "10 20 ", and the cut at the last spacer gives "10 20".
                      valueToSet += string.IsNullOrEmpty(data) ? spacer : data + spacer;
                    }
                  }
                }
                if (!string.IsNullOrEmpty(valueToSet)) {
                  valueToSet = valueToSet.Substring(0, valueToSet.LastIndexOf(spacer));
                }
                prop.SetValue(priverioEntity, valueToSet, null);
                valSet = true;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_EXPRESSION && map.Input1 != null) {
              if (column.Data != null) {
                string input = map.Input1.Trim();
                MatchCollection matchCollection = null;
                // Each {name} placeholder is replaced by that header's cell in the same row, and
                // {this} by the current cell. With Input1 "{this}-{Code}", a cell "7" and a Code
                // cell "X", the value becomes "7-X".
                if (input != string.Empty && (matchCollection = Regex.Matches(input, @"{(.*?)}")).Count > 0) {
                  foreach (Match match in matchCollection) {
                    string m = match.Value;
                    if (m == "{this}") {
                      input = input.Replace("{this}", column.Data);
                    } else {
                      // Placeholders naming an unknown header stay in the text unchanged.
                      string key = match.Value.Trim('{', '}').ToLower().Replace(" ", "");
                      if (headerIndexDict.ContainsKey(key)) {
                        Int32 index = Convert.ToInt32(headerIndexDict[key]);
                        string val = row[index].Data;

                        input = input.Replace(m, val);
                      }
                    }
                  }
                  // Without placeholders, or with blank Input1, the cell text is copied as is.
                  prop.SetValue(priverioEntity, input, null);
                } else {
                  prop.SetValue(priverioEntity, column.Data, null);
                }
                valSet = true;
              }
            } else if (map.CustomFunction == CUSTOM_FUNCTION_TRIM && map.Input1 != null) {
              if (column.Data != null) {
                string input1 = map.Input1.Trim();
                string data = column.Data;
                if (input1 != string.Empty) {
                  String[] input1Arr = input1.Split(',');
                  // A single number keeps that many leading characters: "3" turns "abcdef" into
                  // "abc".
                  if (input1Arr.Length == 1) {
                    uint length;
                    if (uint.TryParse(input1Arr[0].Trim(), out length)) {
                      data = data.Substring(0, Math.Min(data.Length, (int) length));
                    }
                  } else if (input1Arr.Length > 1) {
                    uint startIndex;
                    // Two numbers are start index and length: "2,3" turns "abcdef" into "cde". An
                    // out-of-range pair is logged and the untrimmed text is written; non-numeric
                    // input also leaves the text unchanged.
                    if (uint.TryParse(input1Arr[0].Trim(), out startIndex)) {
                      uint length;
                      if (uint.TryParse(input1Arr[1].Trim(), out length)) {
                        try {
                          data = data.Substring((int) startIndex, (int) length);
                        } catch (Exception e) {
                          LOG.Error(e);
                        }
                      }
                    }
                  }
                }
                prop.SetValue(priverioEntity, data, null);
                valSet = true;
              }
            }
          }

          // This plain copy runs when no custom function wrote a value. It trims the cell in
          // place, so later lines and lookups on the same FileData see the trimmed text.
          if (!valSet && processed && !string.IsNullOrEmpty(column.Data)) {
            column.Data = column.Data.Trim();
            if (!string.IsNullOrEmpty(column.Data)) {
              prop.SetValue(priverioEntity, column.Data, null);
            }
          }
        }
        // Runs against the master entity for every line of the requested type, even if its
        // property was not found.
        populateCustomFieldHeaders(map, priverioType, priverioEntityMaster);
      }
      return processed;
    }

    /*
     * Custom headers under a PROPERTY....
     */

    private void populateCustomFieldHeaders(MappingLine mapLine, Type priverioType, object priverioEntity) {
      // A key such as "Extra.Field1-Header" writes the line's Display text into Extra.Field1. The
      // key is expected to contain a dot, since the part after it names the nested property.
      if (mapLine.Key.IndexOf("-Header") > -1) {
        System.Reflection.PropertyInfo prop = null;
        string[] keys = mapLine.Key.Split('.');
        var parentProperty = priverioType.GetProperty(keys[0],
          System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        if (null != parentProperty) {
          priverioEntity = parentProperty.GetValue(priverioEntity, null);
          if (priverioEntity != null) {
            keys[1] = keys[1].Replace("-Header", "");
            prop = priverioEntity.GetType().GetProperty(keys[1],
              System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (null != prop) {
              prop.SetValue(priverioEntity, mapLine.Display, null);
            }
          }
        }
      }
    }
  }
}
