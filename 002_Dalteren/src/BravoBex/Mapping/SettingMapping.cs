/*
 * Builds a mapping config from the entity's default mapping, then overrides its column headers
 * from a text file of "header=value" lines. The left side is matched case-insensitively against
 * either header field of a default line. The right side replaces FileHeader and marks that line
 * selected. Lines without "=" and unmatched headers are skipped.
 */
using BravoBex.Model;
using Dalteren.Mapping;
using System;
using System.Linq;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using System.IO;

namespace BravoBex.Mapping
{
    public class SettingMapping
    {
        /// <summary>
        /// Get the mapping information from the mapping setting file.
        /// </summary>
        public static MappingConfig GetMappingConfig(ImportData importData)
        {            
            //Get default mapping
            var entityType = Constants.ConvertToEntity(importData.EntityName);
            // When the entity has no default mapping, null is returned and the file is never read.
            var mappingConfig = MappingHandler.GetDefaultMapping(entityType);
            if (mappingConfig != null)
            {
                var mappingFilePath = importData.MappingFilePath;
                if (!string.IsNullOrEmpty(mappingFilePath))
                {
                    var lines = File.ReadAllLines(mappingFilePath);
                    if (lines != null && lines.Length > 0)
                    {
                        foreach (var line in lines)
                        {                            
                            // Example: "Amount = Total" gives "amount", which matches a line
                            // headed "Amount"; its FileHeader becomes "Total". For "a=b=c" only
                            // "b" is used.
                            var segs = line.Trim().Split(new char[] { '=' });
                            if (segs.Length < 2)
                            {
                                continue;
                            }

                            var fileHeader = segs[0].Trim().ToLower();
                            // Only the first matching line is changed. After an override, a later
                            // line naming the old header can still match through FileHeader2.
                            var mappingFile = mappingConfig.Lines.FirstOrDefault(x => (x.FileHeader?.ToLower() == fileHeader || x.FileHeader2?.ToLower() == fileHeader));
                            if (mappingFile != null)
                            {
                                mappingFile.FileHeader = segs[1].Trim();
                                mappingFile.Selected = true;
                            }
                        }
                    }
                }
            }

            return mappingConfig;
        }
    }
}
