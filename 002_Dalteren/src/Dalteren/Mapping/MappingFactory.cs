/*
 * Builds the mapping configurations used for imports. The public wrappers each choose a mapping
 * name and a folder under the default-mapping config directory. They pass these to the private
 * GetDefaultMapping, which deserializes one XML file per entity type and appends company custom
 * fields, and then stamp a source system on the results. GetUserMapping instead filters the
 * configs that MappingService reads for an entity type. GetMultiColumnMappingByColumns copies an
 * existing config and expands the line keys listed by GetMultiColumnMappingAttributes into
 * numbered column copies, as the import settings direct. All state is static: a logger, the
 * relative config path and one shared XmlSerializer.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Every member is static, so nothing here depends on an instance and every method can be
    /// called without constructing the class.
    /// </summary>
    public class MappingFactory
    {
        // add a logger that can be accessible to this class
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MappingFactory));

        /// <summary>
        /// This path is relative to the application install directory, which GetDefaultMapping
        /// prepends at run time; the trailing backslash lets the folder name be appended directly.
        /// </summary>
        private static string DEFAULT_CONFILG_FILE_PATH = @"Config\DefaultMapping\";

        /// <summary>
        /// The serializer is built once for the MappingLines root type and reused by every call to
        /// GetDefaultMapping, so no load has to construct a new serializer.
        /// </summary>
        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(MappingLines));

        /// <summary>
        /// NoInlining, as on every method here, makes the JIT keep the method as its own stack
        /// frame. This variant reads from the country folder itself with no prefix, unlike the QBO
        /// and IIF variants, and stamps "Xero System" on each returned config.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetDefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // A missing file or a failed load comes back as an empty list, so the ForEach below
            // then does nothing.
            List<MappingConfig> configs = GetDefaultMapping("Xero System", country, type, companyCustomFieldsList);
            configs.ForEach(x => x.SourceSystem = "Xero System");
            return configs;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetUPSDefaultMapping(EntityType type, List<string> companyCustomFieldsList)
        {
            // The fixed folder "Default" means the result does not vary by country; the mapping
            // name "UPS System" is the one GetUserMapping excludes from saved configs.
            List<MappingConfig> configs = GetDefaultMapping("UPS System", "Default", type, companyCustomFieldsList);
            configs.ForEach(x => x.SourceSystem = "Xero System");
            return configs;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetQBODefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // For country "US" the folder is "QBO_US", so an Invoice mapping is read from
            // Config\DefaultMapping\QBO_US\InvoiceDefaultMapping.xml under the install directory.
            List<MappingConfig> configs = GetDefaultMapping("QBO System", "QBO_" + country, type, companyCustomFieldsList);
            configs.ForEach(x => x.SourceSystem = MappingSourceSystem.QBO);
            return configs;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetMigrationQBODefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // This shares the "QBO System" name and the QBO source system with
            // GetQBODefaultMapping and differs only in the folder prefix, for example
            // QBO_Migration_US.
            List<MappingConfig> configs = GetDefaultMapping("QBO System", "QBO_Migration_" + country, type, companyCustomFieldsList);
            configs.ForEach(x => x.SourceSystem = MappingSourceSystem.QBO);
            return configs;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetIIFDefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // IIF mappings sit beside the QBO ones under a "QBO_IIF_" folder prefix, but they
            // carry their own "IIF System" name and the literal "IIF" source system.
            List<MappingConfig> configs = GetDefaultMapping("IIF System", "QBO_IIF_" + country, type, companyCustomFieldsList);
            configs.ForEach(x => x.SourceSystem = "IIF");
            return configs;
        }

        /// <summary>
        /// Returns at most one config: a MULTI_LINE mapping built from the entity's default XML
        /// file. When the file does not exist or any step throws, the catch logs and falls through,
        /// so the result is an empty list. Callers therefore never receive an exception or null
        /// from here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<MappingConfig> GetDefaultMapping(string mappingName, string folder, EntityType type, List<string> companyCustomFieldsList)
        {
            if (LOG.IsDebugEnabled)
            {
                // This writes the debug entry marker; the matching end marker below is written
                // only when a file was found and loaded.
                LOG.Debug("{1}: {0}", new object[] { "s", "GetDefaultMapping" });
            }
            List<MappingConfig> configs = new List<MappingConfig>();
            try
            {
                // The path is the folder, then the enum name, then a fixed suffix: folder "QBO_AU"
                // with EntityType.Invoice gives
                // Config\DefaultMapping\QBO_AU\InvoiceDefaultMapping.xml before the install
                // directory is prepended.
                string mappingFilepath = DEFAULT_CONFILG_FILE_PATH + folder + @"\" + type.ToString() + "DefaultMapping.xml";
                // add application install directory
                mappingFilepath = PropertyUtil.GetAppInstallationDirectory() + @"\" + mappingFilepath;

                FileInfo mappingFile = new FileInfo(mappingFilepath);
                // A missing file is not treated as an error: nothing is logged and an empty list
                // is returned, so callers cannot tell it apart from a failed load.
                if (mappingFile.Exists)
                {
                    // The mapping name passed by the public wrapper becomes the config name, and
                    // Entity ties the config to the requested type.
                    MappingConfig mapping = new MappingConfig(mappingName, MappingType.MULTI_LINE);
                    mapping.Entity = type;

                    // The using block closes the file even when Deserialize throws on malformed
                    // XML; that exception then reaches the catch below.
                    using (FileStream fileStream = new FileStream(mappingFilepath, FileMode.Open, FileAccess.Read))
                    {
                        var mappingLines = (MappingLines)xmlSerializer.Deserialize(fileStream);
                        // The config takes the deserialized list itself, so the custom-field and
                        // Selected steps below modify that same list.
                        mapping.Lines = mappingLines.MappingLine;
                    }

                    // Numbering starts at 1 and the post-increment advances it once per field.
                    // Custom fields ["Region", "Owner"] append new MappingLine("Column_1",
                    // "Region") and new MappingLine("Column_2", "Owner") after the file's lines. A
                    // null custom field list skips this step through the null-conditional call.
                    int index = 1;
                    companyCustomFieldsList?.ForEach(delegate (string customField)
                    {
                        mapping.Lines.Add(new MappingLine("Column_" + index++, customField));
                    });

                    // This runs after the custom lines are appended, so both the file lines and
                    // the generated Column_ lines start out selected.
                    mapping.Lines.ForEach(x => x.Selected = true);
                    configs.Add(mapping);
                    if (LOG.IsDebugEnabled)
                    {
                        LOG.Debug("{1}: {0}", new object[] { "e", "GetDefaultMapping" });
                    }
                }
            }
            catch (Exception e)
            {
                // Catching the exception here is what turns any load failure, from file access or
                // XML, into an empty result.
                LOG.Error(e);
            }
            return configs;
        }

        /// <summary>
        /// Returns the saved configs for the entity type, keeping their original order and leaving
        /// out any named "UPS System".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<MappingConfig> GetUserMapping(string country, EntityType type)
        {
            List<MappingConfig> configs = MappingService.ReadMappingConfigs(type);
            List<MappingConfig> result = new List<MappingConfig>();
            // A null from MappingService yields an empty list rather than null.
            if (configs != null)
            {
                foreach (MappingConfig config in configs)
                {
                    // A config is kept only if its own Entity equals the requested type and its
                    // name is not "UPS System".
                    if (config.Entity == type && config.Name != "UPS System")
                    {
                        result.Add(config);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a MULTI_LINE_MULTI_COLUMN copy of config in which each line whose Key is a
        /// multi-column attribute for the type is replaced by AutoCreatedColumnsSize numbered
        /// clones. Returns null when the setting is off or no attributes match the type. settings
        /// and config must be non-null, because both are dereferenced without checks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static MappingConfig GetMultiColumnMappingByColumns(EntityType type, MappingConfig config, ImportSetting settings)
        {
            // The setting is checked first, so when it is off no clone is made and no attributes
            // are looked up.
            if (!settings.EnableColumnBasedMultiLineMapping)
            {
                return null;
            }
            List<string> multiColumnMappingAttributes = GetMultiColumnMappingAttributes(type);
            if (multiColumnMappingAttributes != null && multiColumnMappingAttributes.Count > 0)
            {
                // Working on a clone and renaming it leaves the caller's config with its name and
                // type; the clone's Lines are replaced wholesale at the end.
                MappingConfig multiColumnConfig = (MappingConfig)config.Clone();
                multiColumnConfig.Name = "Multi-column Mapping";
                // The new type marks the config as column-based; each expanded clone line also
                // gets this type below, while non-matching lines keep whatever Type they had.
                multiColumnConfig.Type = MappingType.MULTI_LINE_MULTI_COLUMN;
                List<MappingLine> lines = new List<MappingLine>();
                List<MappingLine> tempMappingLines = new List<MappingLine>();
                // Lines are split by an exact, case-sensitive Key match: non-matching lines go
                // straight to the result in their original order, and matching ones are held back
                // for expansion.
                foreach (MappingLine line in multiColumnConfig.Lines)
                {
                    bool isMultiColumnAttribute = false;
                    foreach (string attribute in multiColumnMappingAttributes)
                    {
                        if (line.Key == attribute)
                        {
                            isMultiColumnAttribute = true;
                            break;
                        }
                    }
                    if (isMultiColumnAttribute)
                    {
                        tempMappingLines.Add(line);
                    }
                    else
                    {
                        lines.Add(line);
                    }
                }
                // Expanded lines follow all the non-matching ones, grouped by source line: with
                // size 3 and matching lines A and B, the order is A1, A2, A3, B1, B2, B3. If
                // AutoCreatedColumnsSize is 0 or negative, the loop never runs and the matching
                // lines drop out of the result.
                foreach (MappingLine mappingLine in tempMappingLines)
                {
                    for (int index = 0; index < settings.AutoCreatedColumnsSize; index++)
                    {
                        MappingLine lineClone = (MappingLine)mappingLine.Clone();
                        // The 1-based column number is appended: FileHeader "Qty" and Display
                        // "Quantity" at index 0 become "Qty1" and "Quantity1", and LineGroup
                        // becomes "1". Clones of different attributes that carry the same number
                        // therefore share a LineGroup value.
                        lineClone.FileHeader = lineClone.FileHeader + (index + 1);
                        lineClone.Display = lineClone.Display + (index + 1);
                        lineClone.LineGroup = "" + (index + 1);
                        lineClone.Type = MappingType.MULTI_LINE_MULTI_COLUMN;
                        lines.Add(lineClone);
                    }
                }
                multiColumnConfig.Lines = lines;
                return multiColumnConfig;
            }

            return null;
        }

        /// <summary>
        /// Returns the Key values that GetMultiColumnMappingByColumns expands into numbered columns
        /// for each entity type. A type without a case gets an empty list, which makes that caller
        /// return null. Each call builds a fresh list, so callers may change it freely.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetMultiColumnMappingAttributes(EntityType type)
        {
            List<string> attributes = new List<string>();
            switch (type)
            {
                // Invoice, SalesReceipt, Estimate and CreditMemo use identical lists of recTxn
                // line attributes, including the tax fields.
                case EntityType.Invoice:
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemTaxCode");
                    attributes.Add("recTxnLineItemTaxInclusive");
                    attributes.Add("recTxnLineItemTaxAmount");
                    attributes.Add("recTxnLineItemClass");
                    break;
                case EntityType.SalesReceipt:
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemTaxCode");
                    attributes.Add("recTxnLineItemTaxInclusive");
                    attributes.Add("recTxnLineItemTaxAmount");
                    attributes.Add("recTxnLineItemClass");
                    break;
                case EntityType.Estimate:
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemTaxCode");
                    attributes.Add("recTxnLineItemTaxInclusive");
                    attributes.Add("recTxnLineItemTaxAmount");
                    attributes.Add("recTxnLineItemClass");
                    break;
                case EntityType.CreditMemo:
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemTaxCode");
                    attributes.Add("recTxnLineItemTaxInclusive");
                    attributes.Add("recTxnLineItemTaxAmount");
                    attributes.Add("recTxnLineItemClass");
                    break;
                // Bill, Check, CreditCardCredit, VendorCredit and PurchaseOrder share one
                // identical list. It adds the assnInv attributes and the Exp-prefixed and due-date
                // fields to the recTxn line fields.
                case EntityType.Bill:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    break;
                case EntityType.Check:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    break;
                case EntityType.CreditCardCredit:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    break;
                case EntityType.VendorCredit:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    break;
                case EntityType.PurchaseOrder:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    break;
                // SalesOrder combines the recTxn line fields with assnInvLinkTxnLineItemClass and
                // the ExpDesc and ExpEntityRef fields, but has no tax code or tax-inclusive
                // entries.
                case EntityType.SalesOrder:
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemExpDesc");
                    attributes.Add("recTxnLineItemExpEntityRef");
                    attributes.Add("recTxnLineItemTaxAmount");
                    break;
                // JournalEntry uses its own txnLine attributes plus a few fields shared with other
                // types, such as the reference number, class and tax amount.
                case EntityType.JournalEntry:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("recTxnLineItemClass");
                    attributes.Add("txnLineTxnDate");
                    attributes.Add("txnLineType");
                    attributes.Add("recTxnLineItemTaxAmount");
                    attributes.Add("txnLineEntity");
                    attributes.Add("txnLineLineDesc");
                    attributes.Add("txnLineMemo");
                    break;
                // Deposit lines are keyed by dLine attributes, with recTxnLineItemClass as the one
                // field shared with other types.
                case EntityType.Deposit:
                    attributes.Add("dLineAccountRef");
                    attributes.Add("dLineAmount");
                    attributes.Add("dLineFromUploadFile");
                    attributes.Add("dLineClass");
                    attributes.Add("dLineEntity");
                    attributes.Add("dLineFitID");
                    attributes.Add("recTxnLineItemClass");
                    break;
                // ItemReceipt starts from the same entries as Bill and the other payable types.
                case EntityType.ItemReceipt:
                    attributes.Add("assnInvRefNumber");
                    attributes.Add("assnInvLinkTxnLineNumber");
                    attributes.Add("assnInvLinkTxnLineItemDescription");
                    attributes.Add("assnInvLinkTxnLineItemQuantity");
                    attributes.Add("assnInvLinkTxnLineItemUnitPrice");
                    attributes.Add("assnInvLinkTxnLineItemAmount");
                    attributes.Add("assnInvLinkTxnLineItemDate");
                    attributes.Add("recTxnLineItemDescription");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineItemAmount");
                    attributes.Add("recTxnLineItemTips");
                    attributes.Add("recTxnLineItemDate");
                    attributes.Add("assnInvLinkTxnLineItemClass");
                    attributes.Add("recTxnLineEntityRef");
                    attributes.Add("recTxnLineItemDueDate");
                    attributes.Add("recTxnLineItemExpDate");
                    attributes.Add("recTxnLineItemExpAmount");
                    attributes.Add("recTxnLineItemUnclassifiedAccountRef");
                    attributes.Add("recTxnLineItemQuantity");
                    attributes.Add("recTxnLineItemUnitPrice");
                    attributes.Add("recTxnLineEntityRef");
                    break;
            }
            // For any type not listed, the list comes back empty.
            return attributes;
        }
    }
}
