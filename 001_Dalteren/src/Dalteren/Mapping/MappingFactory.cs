/*
 * Builds lists of MappingConfig objects that describe how source fields map onto entity fields for
 * an import. Each public default-mapping method picks a config name and a folder under the
 * installation's Config\Mapping directory, then calls the private GetDefaultMapping. That method
 * deserializes one XML file per entity type, appends numbered custom-field lines and marks every
 * line selected. The wrapper then stamps a SourceSystem label on the result. GetUserMapping
 * instead filters the saved configs returned by MappingService, and GetMultiColumnMappingByColumns
 * produces a copy of a config in which lines whose keys appear in GetMultiColumnMappingAttributes
 * are repeated once per auto-created column.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Every member is static, so callers use it without an instance; the only shared state is the
    /// static logger and the static serializer.
    /// </summary>
    public class MappingFactory
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MappingFactory));
        /// <summary>
        /// Relative folder, with a trailing backslash, that GetDefaultMapping joins with a
        /// per-source folder and the entity type name before prefixing the installation directory.
        /// </summary>
        private static string DEFAULT_CONFILG_FILE_PATH = @"Config\Mapping\";

        /// <summary>
        /// One serializer for the MappingLines root type, built once when the class is first used
        /// and reused for every mapping file read.
        /// </summary>
        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(MappingLines));

        /// <summary>
        /// Returns default mapping configs for a giving mapping sources configured.
        /// </summary>
        /// <param name="country">The country determines actual mapping config to be used.</param>
        /// <param name="type">The type of the entity.</param>
        /// <param name="companyCustomFieldsList">The list of custom field names of the data source.</param>
        /// <returns>A list of mapping configs</returns>
        public static List<MappingConfig> GetDefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {

            // Config named "NetSuite" read from a folder named by the country itself, with no
            // prefix, so country "USA" reads Config\Mapping\USA\<EntityType>.xml. When the file is
            // missing the list is empty and the ForEach does nothing.
            List<MappingConfig> mappings = GetDefaultMapping("NetSuite", country, type, companyCustomFieldsList);
            mappings.ForEach(x => x.SourceSystem = "NetSuite");
            return mappings;
        }


        /// <summary>
        /// Returns default mapping configs for a giving mapping sources configured.
        /// </summary>
        /// <param name="type">The type of the entity.</param>
        /// <param name="companyCustomFieldsList">The list of custom field names of the data source.</param>
        /// <returns>A list of mapping configs</returns>
        public static List<MappingConfig> GetUPSDefaultMapping(EntityType type, List<string> companyCustomFieldsList)
        {

            // Always reads the USA folder, whatever the caller's country, and names the config
            // "UPS_Source_System", the name GetUserMapping leaves out of saved user mappings; the
            // SourceSystem label set on the result is "NetSuite".
            List<MappingConfig> mappings = GetDefaultMapping("UPS_Source_System", "USA", type, companyCustomFieldsList);
            mappings.ForEach(x => x.SourceSystem = "NetSuite");
            return mappings;
        }

        public static List<MappingConfig> GetQBODefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // Folder is "QBO-" plus the country, so country "CA" reads
            // Config\Mapping\QBO-CA\<EntityType>.xml; the configs are both named and labeled
            // "QBO".
            List<MappingConfig> mappings = GetDefaultMapping("QBO", "QBO-" + country, type, companyCustomFieldsList);
            mappings.ForEach(x => x.SourceSystem = "QBO");
            return mappings;
        }

        public static List<MappingConfig> GetMigrationQBODefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // Same config name and label as the QBO defaults but read from a "Migration-" prefixed
            // folder, so the two flows keep separate default files per country.
            List<MappingConfig> mappings = GetDefaultMapping("QBO", "Migration-" + country, type, companyCustomFieldsList);
            mappings.ForEach(x => x.SourceSystem = "QBO");
            return mappings;
        }

        public static List<MappingConfig> GetIIFDefaultMapping(string country, EntityType type, List<string> companyCustomFieldsList)
        {
            // IIF defaults come from an "IIF-" prefixed folder and are named and labeled "IIF".
            List<MappingConfig> mappings = GetDefaultMapping("IIF", "IIF-" + country, type, companyCustomFieldsList);
            mappings.ForEach(x => x.SourceSystem = "IIF");
            return mappings;
        }

        /// <summary>
        /// Loader used by every default-mapping method. Returns a list holding one MULTI_LINE
        /// config when the XML file exists and reads without error, and an empty list otherwise. A
        /// missing file returns the empty list with no log entry, while an exception raised while
        /// building the path, opening or deserializing is logged and swallowed. Either way callers
        /// get a list, never null.
        /// </summary>
        private static List<MappingConfig> GetDefaultMapping(string mappingName, string folder, EntityType type, List<string> companyCustomFieldsList)
        {
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("{0}: {1}", "Enter", "GetDefaultMapping");
            }

            List<MappingConfig> mappings = new List<MappingConfig>();

            try
            {
                // Worked path: folder "QBO-CA" and type Invoice give
                // Config\Mapping\QBO-CA\Invoice.xml, because the enum member name becomes the file
                // name; a default file is only found when its name matches an EntityType member.
                string confilePath = DEFAULT_CONFILG_FILE_PATH + folder + @"\" + type.ToString() + @".xml";
                // Prefixing the installation directory makes the lookup independent of the
                // process's current directory.
                confilePath = PropertyUtil.GetAppInstallationDirectory() + @"\" + confilePath;

                FileInfo fileInfo = new FileInfo(confilePath);
                // A missing file is not treated as an error: nothing is added, so an entity type
                // without a default file simply has no default mapping.
                if ( fileInfo.Exists )
                {
                    // The config takes the name chosen by the public wrapper; the file supplies
                    // only its lines.
                    MappingConfig mappingConfig = new MappingConfig(mappingName, MappingType.MULTI_LINE);
                    mappingConfig.Entity = type;

                    // Read mapping line coniguration for an entity type
                    using (FileStream fs = new FileStream(confilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {

                        // The file is opened read-only with FileShare.Read, so other readers may
                        // hold it at the same time, and the using block closes it before custom
                        // fields are added. The deserialized line list becomes the config's Lines
                        // list, which the next steps append to and modify.
                        MappingLines mappingLines = (MappingLines)xmlSerializer.Deserialize(fs);
                        mappingConfig.Lines = mappingLines.MappingLine;
                    }

                    // Add custom fields configured in import setup
                    int index = 1;
                    // A null custom field list is skipped by the null-conditional call, leaving
                    // only the file's lines; an empty list adds nothing.
                    companyCustomFieldsList?.ForEach(customField =>
                    {
                        // The index is post-incremented, so custom fields are keyed
                        // CustomFields.FieldValue1, CustomFields.FieldValue2, and so on, in list
                        // order: the slot of CustomFieldsEntity that CFMapper fills for that field.
                        // They are appended after the lines read from the file. A name that appears
                        // twice in the list gets two separate lines with different keys.
                        mappingConfig.Lines.Add(new MappingLine("CustomFields.FieldValue" + index++, customField));
                    });

                    // Select all mapping lines for default mapping configurations provided by system
                    mappingConfig.Lines.ForEach(x => x.Selected = true);

                    // Lines are marked selected only after the custom-field lines are appended, so
                    // those lines are selected too; swapping the two steps would leave custom
                    // fields unselected. An exception in any earlier step jumps past this line, so
                    // the config is added only when the whole read succeeded.
                    mappings.Add(mappingConfig);

                    if (LOG.IsDebugEnabled)
                    {
                        LOG.Debug("{0}: {1}", "Leave", "GetDefaultMapping");
                    }
                }

            }
            catch (Exception exp)
            {
                // The error is logged, not rethrown, and the Leave debug message is written only
                // on the success path.
                LOG.Error(exp);
            }
            return mappings;
        }

        /// <summary>
        /// Returns configured mapping
        /// </summary>
        /// <param name="country">The country determines actual mapping config to be used.</param>
        /// <param name="type">The type of entity.</param>
        /// <returns></returns>
        public static List<MappingConfig> GetUserMapping(string country, EntityType type)
        {
            // Saved configs for the type come from MappingService; a null result is handled like
            // an empty set.
            List<MappingConfig> configuredMappings = MappingService.ReadMappingConfigs(type);
            List<MappingConfig> userDefinedMappings = new List<MappingConfig>();
            if (configuredMappings != null)
            {
                foreach (MappingConfig config in configuredMappings)
                {
                    // Keeps only configs whose Entity equals the requested type and drops any
                    // config named "UPS_Source_System", the name GetUPSDefaultMapping gives its
                    // defaults.
                    if (config.Entity == type && config.Name != "UPS_Source_System")
                    {
                        userDefinedMappings.Add(config);
                    }
                }

            }
            // An empty list, never null, is returned when nothing matches.
            return userDefinedMappings;
        }


        /// <summary>
        /// Returns null in two cases: the import setting for column-based multi-line mapping is
        /// off, or the entity type has no multi-column attributes. Otherwise it returns the cloned
        /// config with rebuilt lines.
        /// </summary>
        public static MappingConfig GetMultiColumnMappingByColumns(EntityType type, MappingConfig config, ImportSetting settings)
        {
            if (!settings.EnableColumnBasedMultiLineMapping) return null;

            // Check if the entity type supports multi-column mapping.
            List<string> multiLineMappingAttributes = GetMultiColumnMappingAttributes(type);

            // GetMultiColumnMappingAttributes returns an empty list for types it does not list, so
            // the Count check is what sends those types to the null return.
            if (multiLineMappingAttributes != null && multiLineMappingAttributes.Count > 0)
            {
                // Copy from pass-in mapping config, thus do not change it.
                MappingConfig multiColumnConfig = (MappingConfig)config.Clone();

                // Set the type to support multi-column mapping.
                multiColumnConfig.Name = "CUSTOM";
                // The clone is renamed "CUSTOM" and retyped MULTI_LINE_MULTI_COLUMN, while its
                // lines are rebuilt below.
                multiColumnConfig.Type = MappingType.MULTI_LINE_MULTI_COLUMN;

                // Create updated Mapping line collection
                List<MappingLine> updatedMappingLines = new List<MappingLine>();

                // Create multi-line mapping collection
                List<MappingLine> multiLineMappingLines = new List<MappingLine>();

                // Filter multi-line mapping attributes
                foreach (MappingLine mappingLine in multiColumnConfig.Lines)
                {
                    // Each line is matched by exact, case-sensitive equality of its Key against
                    // the attribute list. The scan stops at the first hit, so an attribute listed
                    // twice still claims a line only once. Matching lines are set aside for
                    // expansion, and all others are kept unchanged in their original order.
                    bool isMultiLineMappingLine = false;
                    foreach (string multiLineAttribute in multiLineMappingAttributes)
                    {
                        if (mappingLine.Key == multiLineAttribute)
                        {
                            isMultiLineMappingLine = true;
                            break;
                        }


                    }
                    if (isMultiLineMappingLine)
                    {
                        multiLineMappingLines.Add(mappingLine);
                    }
                    else
                    {
                        updatedMappingLines.Add(mappingLine);
                    }
                }

                // Expansion runs after the partition, so the final list holds every unmatched line
                // first, followed by the copies grouped per original line. If
                // AutoCreatedColumnsSize is zero or negative, the loop body never runs and matched
                // lines are left out of the result entirely.
                foreach (MappingLine mappingLine in multiLineMappingLines)
                {
                    // For each multiline mapping attribute, create n times of the mapping lines based on the given column array size.
                    for (int i = 0; i < settings.AutoCreatedColumnsSize; i++)
                    {
                        // Each copy gets a 1-based suffix. With AutoCreatedColumnsSize 3 and a
                        // line whose FileHeader and Display are both "Item", the copies get
                        // "Item1", "Item2", "Item3" and LineGroup "1", "2", "3", so copies of
                        // different attributes made in the same pass share a LineGroup. A null
                        // FileHeader or Display concatenates as empty, giving just "1", "2" and so
                        // on.
                        MappingLine newMappingLine = (MappingLine)mappingLine.Clone();
                        newMappingLine.FileHeader = newMappingLine.FileHeader + (i + 1);
                        newMappingLine.Display = newMappingLine.Display + (i + 1);
                        newMappingLine.LineGroup = "" + (i + 1);
                        newMappingLine.Type = MappingType.MULTI_LINE_MULTI_COLUMN;
                        updatedMappingLines.Add(newMappingLine);
                    }
                }
                // The rebuilt list replaces the clone's Lines; matched lines appear in it only as
                // their numbered copies.
                multiColumnConfig.Lines = updatedMappingLines;
                return multiColumnConfig;

            }
            else
                return null;
        }

        /// <summary>
        /// Lists the mapping-line keys that GetMultiColumnMappingByColumns repeats per column for
        /// an entity type. A new list is built on each call. Types without a case leave the switch
        /// with an empty list, never null, which the caller reads as no multi-column support.
        /// </summary>
        public static List<string> GetMultiColumnMappingAttributes(EntityType type)
        {
            List<string> multiLineMappingAttributes = new List<string>();
            switch (type)
            {
                // Invoice, SalesReceipt, Estimate and CreditMemo build the same key set, with
                // ITEM.NAME added twice; the repeat does not change matching.
                case EntityType.Invoice:
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXITEM.NAME");
                    multiLineMappingAttributes.Add("INVENTORYLOCATION.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    break;

                case EntityType.SalesReceipt:
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXITEM.NAME");
                    multiLineMappingAttributes.Add("INVENTORYLOCATION.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    break;

                case EntityType.Estimate:
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXITEM.NAME");
                    multiLineMappingAttributes.Add("INVENTORYLOCATION.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    break;
                case EntityType.CreditMemo:
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXITEM.NAME");
                    multiLineMappingAttributes.Add("INVENTORYLOCATION.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    break;

                // Bill, Check, CreditCardCredit, VendorCredit and PurchaseOrder share a larger
                // set. It adds approval, item and expense detail keys, and uses CUSTOMER.NAME,
                // TAXCODE.NAME, INVENTORYSITE.NAME, CUSTOMFIELD.VALUE and ITEM.ID where the sales
                // set has ITEM.NAME, TAXITEM.NAME, INVENTORYLOCATION.NAME and CUSTOMFIELD.NAME.
                case EntityType.Bill:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");

                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    break;

                case EntityType.Check:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");

                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    break;

                case EntityType.CreditCardCredit:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");

                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    break;

                case EntityType.VendorCredit:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");

                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    break;

                case EntityType.PurchaseOrder:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");

                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    break;

                // SalesOrder has its own set: it drops TAXITEM.NAME and INVENTORYLOCATION.NAME and
                // adds CUSTOMER.NAME, SALESTAXCODE.NAME and SERVICEDATE.
                case EntityType.SalesOrder:
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("SALESTAXCODE.NAME");
                    multiLineMappingAttributes.Add("SERVICEDATE");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    break;

                // Journal entry account, department, class and location keys carry a LINE. prefix,
                // so only lines keyed in that prefixed form are expanded.
                case EntityType.JournalEntry:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    multiLineMappingAttributes.Add("LINE.ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("LINE.ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.NAME");
                    multiLineMappingAttributes.Add("LINE.DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("LINE.CLASS.NAME");
                    multiLineMappingAttributes.Add("LINE.LOCATION.NAME");
                    break;

                // Deposit expands keys under the TAX. prefix together with ITEM.NAME.
                case EntityType.Deposit:
                    multiLineMappingAttributes.Add("TAX.TAXCREDIT");
                    multiLineMappingAttributes.Add("TAX.TAXCREDITDESCRIPTION");
                    multiLineMappingAttributes.Add("TAX.TAXCREDITTYPE");
                    multiLineMappingAttributes.Add("TAX.TOTALAMT");
                    multiLineMappingAttributes.Add("TAX.TAXITEM.ITEMID");
                    multiLineMappingAttributes.Add("TAX.TAXITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.NAME");
                    break;

                // ItemReceipt uses the purchase-side set, then adds ACCOUNT.NAME, ACCOUNT.ID and
                // LOCATION.NAME a second time at the end, which matching ignores.
                case EntityType.ItemReceipt:
                    multiLineMappingAttributes.Add("APPROVALSTATUS.NAME");
                    multiLineMappingAttributes.Add("ITEMDATA");
                    multiLineMappingAttributes.Add("EXPENSEDATA");
                    multiLineMappingAttributes.Add("ITEM.DISPLAYNAME");
                    multiLineMappingAttributes.Add("ITEM.DESCRIPTION");
                    multiLineMappingAttributes.Add("ITEM.QUANTITY");
                    multiLineMappingAttributes.Add("ITEM.RATE");
                    multiLineMappingAttributes.Add("FEDERALTAX");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("CURRENCY.NAME");
                    multiLineMappingAttributes.Add("CLASS.NAME");
                    multiLineMappingAttributes.Add("DEPARTMENT.NAME");
                    multiLineMappingAttributes.Add("CUSTOMER.NAME");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    multiLineMappingAttributes.Add("TAXCODE.NAME");
                    multiLineMappingAttributes.Add("INVENTORYSITE.NAME");
                    multiLineMappingAttributes.Add("CUSTOMFIELD.VALUE");
                    multiLineMappingAttributes.Add("ITEM.ID");
                    multiLineMappingAttributes.Add("ACCOUNT.NAME");
                    multiLineMappingAttributes.Add("ACCOUNT.ID");
                    multiLineMappingAttributes.Add("LOCATION.NAME");
                    break;

            }

            // The list is in insertion order, but the caller only tests membership, so the order
            // carries no meaning.
            return multiLineMappingAttributes;
        }

    }
}
