/*
 * Turns an XML query reply for one entity type into lookup rows and bulk-inserts them into the
 * database. It first builds XmlAttributeOverrides that rename ReferenceEntity's root and its
 * entityDetails lists for the given entity, then deserializes the subtree under the
 * "<Entity>QueryRs" element. It then walks each filled list, sets derived fields such as names,
 * item types, group flags and custom-field values, and drops records without a key. The collected
 * GenericEntityDetail rows go to DBHelper.BulkInsert in one call. The result is false only when
 * reading or deserializing the XML fails; otherwise it is true, even if nothing was inserted.
 */
using CsvHelper;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using Newtonsoft.Json;
using System.Net.Http;
using Quartz.Util;
using System.Security.Cryptography;
using System.Timers;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame rather than letting the JIT merge it
        /// into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseResponse(ImportJob job, EntityType entity, string response)
        {
            LOG.Debug("{0}_LookUp_Log:", new object[]
            {
                entity.ToString()
            });
            // The reply element is named after the entity, e.g. Customer gives "CustomerQueryRs" as
            // the root and "CustomerRet" as the list element.
            var root = entity.ToString() + "QueryRs";
            // For entities that take the generic branch below, this name, such as "AccountRet" for
            // Account, becomes the element read into entityDetails.
            var listRootElement = entity.ToString() + "Ret";

            var xmlRootAttribute = new XmlAttributes
            {
                XmlRoot = new XmlRootAttribute(root)
            };

            // The same ReferenceEntity class serves every entity, so these overrides rebind its
            // lists (entityDetails, entityDetails1 and so on) to different element names for each
            // entity. Each member may be added only once per override set.
            var xmlAttributeOverrides = new XmlAttributeOverrides();

            // These locals are declared up front and assigned only inside the branch that uses
            // them; unassigned ones are simply never read.
            XmlAttributes standardTermsElementsAttribute;
            XmlAttributes itemInventoryElementsAttribute;
            XmlAttributes itemServiceElementsAttribute;

            XmlAttributes entitiesElementsAttribute;
            XmlAttributes termsElementsAttribute;
            XmlAttributes employeeElementsAttribute;
            XmlAttributes vendorElementsAttribute;
            XmlAttributes otherNameElementsAttribute;

            XmlAttributes itemSalesTaxElementsAttribute;
            XmlAttributes itemSalesTaxGroupElementsAttribute;
            XmlAttributes itemSubtotalElementsAttribute;
            XmlAttributes itemFixedAssetElementsAttribute;
            XmlAttributes itemNonInventoryElementsAttribute;
            XmlAttributes itemInventoryAssemblyElementsAttribute;
            XmlAttributes itemDiscountElementsAttribute;
            XmlAttributes itemOtherChargeElementsAttribute;
            XmlAttributes itemPaymentElementsAttribute;

            // entityType decides whether records are keyed by RefNumber or by Name (compared with
            // QBConstants.NUMBER below); umType comes from the job's own entity, not from the
            // entity being parsed, and is used only for unit-of-measure sets.
            var entityType = EntityMetaData.EntityUniqueIdentifier(entity);
            var umType = EntityMetaData.GetEntityType(job.JobContext.Entity);

            // Terms replies hold two element kinds: standard terms fill entityDetails and
            // date-driven terms fill entityDetails1.
            if (entity == EntityType.Terms)
            {
                standardTermsElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "StandardTermsRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails", standardTermsElementsAttribute);

                termsElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "DateDrivenTermsRet" ) }
                };

                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails1", termsElementsAttribute);
            }

            else if (entity == EntityType.Item)
            {
                // Item replies map twelve element kinds in order to entityDetails through
                // entityDetails11: inventory, service, non-inventory, group, inventory assembly,
                // other charge, discount, payment, sales tax, sales tax group, subtotal and fixed
                // asset; this order sets which ItemType or IsGroup value each kind gets later.
                itemInventoryElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemInventoryRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails", itemInventoryElementsAttribute);

                itemServiceElementsAttribute = new XmlAttributes
                {
                    XmlElements = { new XmlElementAttribute ( "ItemServiceRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails1", itemServiceElementsAttribute);

                itemNonInventoryElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemNonInventoryRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails2", itemNonInventoryElementsAttribute);

                // The ItemGroupRet mapping reuses the termsElementsAttribute local, which does no
                // harm because the Terms and Item branches never run in the same call.
                termsElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemGroupRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails3", termsElementsAttribute);

                itemInventoryAssemblyElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemInventoryAssemblyRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails4", itemInventoryAssemblyElementsAttribute);

                itemOtherChargeElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemOtherChargeRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails5", itemOtherChargeElementsAttribute);

                itemDiscountElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemDiscountRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails6", itemDiscountElementsAttribute);

                itemPaymentElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemPaymentRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails7", itemPaymentElementsAttribute);

                itemSalesTaxElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemSalesTaxRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails8", itemSalesTaxElementsAttribute);

                itemSalesTaxGroupElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemSalesTaxGroupRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails9", itemSalesTaxGroupElementsAttribute);

                itemSubtotalElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemSubtotalRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails10", itemSubtotalElementsAttribute);

                itemFixedAssetElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "ItemFixedAssetRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails11", itemFixedAssetElementsAttribute);
            }
            else if (entity == EntityType.Entity)
            {
                // For EntityType.Entity, customers, employees, vendors and other names each fill
                // one list.
                entitiesElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "CustomerRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails", entitiesElementsAttribute);

                employeeElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "EmployeeRet" ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails1", employeeElementsAttribute);

                vendorElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "VendorRet" ) }
                };

                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails2", vendorElementsAttribute);

                otherNameElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( "OtherNameRet" ) }
                };

                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails3", otherNameElementsAttribute);
            }
            else
            {
                // Entities without a specific mapping read their list element into entityDetails.
                entitiesElementsAttribute = new XmlAttributes()
                {
                    XmlElements = { new XmlElementAttribute ( listRootElement ) }
                };
                xmlAttributeOverrides.Add(typeof(ReferenceEntity), "entityDetails", entitiesElementsAttribute);
            }

            // The root override lets the serializer start at "<Entity>QueryRs" rather than at the
            // class's default root name.
            xmlAttributeOverrides.Add(typeof(ReferenceEntity), xmlRootAttribute);

            ReferenceEntity referenceEntity = null;
            try
            {
                // The reader works over the whole response string; ReadToDescendant moves it to
                // the first element named root, and ReadSubtree then limits the serializer to that
                // element and its children.
                var xmlReader = System.Xml.XmlReader.Create(new StringReader(response));
                xmlReader.ReadToDescendant(root);
                var serializer = new XmlSerializer(typeof(ReferenceEntity), xmlAttributeOverrides);
                // Only XmlException and InvalidOperationException from these steps are handled
                // below, so a reply without the expected root or with malformed XML returns false
                // and inserts nothing.
                referenceEntity = xmlReader != null ? (ReferenceEntity)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
            }
            catch (Exception e) when (e is XmlException || e is InvalidOperationException)
            {
                // XmlException and the serializer's InvalidOperationException are caught; any
                // other exception propagates to the caller.
                LOG.Error("The element {0} does not exist in the response {1}", e, entity, response);
                return false;
            }

            // All accepted records from every list go into this single list so the database gets
            // one bulk insert per call.
            List<GenericEntityDetail> entityList = new List<GenericEntityDetail>();

            var importSetting = job.JobContext.ImportSetting;
            bool isCustomerLookUpField = entity == EntityType.Customer && importSetting.CustomerLookUpStrategy == LookUpStrategy.CUSTOM_FIELD;
            bool isVendorLookUpField = entity == EntityType.Vendor && importSetting.VendorLookUpStrategy == LookUpStrategy.CUSTOM_FIELD;
            bool isItemLookUpField = entity == EntityType.Item && importSetting.ItemLookUpStrategy == LookUpStrategy.CUSTOM_FIELD;
            // columnName is set only when the parsed entity's lookup strategy is CUSTOM_FIELD,
            // e.g. a Vendor reply with VendorLookUpStrategy CUSTOM_FIELD takes
            // FindVendorByCustomFieldName; in every other case it is null and no custom-field
            // value is extracted.
            var columnName = isCustomerLookUpField ? importSetting.FindCustomerByCustomFieldName : isVendorLookUpField ? importSetting.FindVendorByCustomFieldName : isItemLookUpField ? importSetting.FindItemByCustomFieldName : null;

            if (referenceEntity != null)
            {
                if (referenceEntity.entityDetails != null && referenceEntity.entityDetails.Count > 0)
                {
                    LOG.Debug("{0}_entityDetails count:{1}", new object[] { entity, referenceEntity.entityDetails.Count });
                    foreach (var x in referenceEntity.entityDetails)
                    {
                        // Per-entity fixes run before the key check, so fields set here, such as
                        // Name for SalesRep, decide whether the record survives.
                        if (entity == EntityType.Account)
                        {
                            // NameNumber is the BuilderUtils.TrimString result of the account
                            // number joined directly, with no separator, to that of the name.
                            var nameNumber = BuilderUtils.TrimString(x.AccountNumber) + BuilderUtils.TrimString(x.Name);
                            x.NameNumber = nameNumber;
                        }
                        else if (entity == EntityType.SalesRep)
                        {
                            // If SalesRepEntity is absent, Name becomes null, and when records are
                            // keyed by name the record is then dropped by the empty-key check.
                            x.Name = x.SalesRepEntity?.FullName;
                        }
                        else if (entity == EntityType.ItemSites)
                        {
                            // ListID and Name come from the nested InventorySiteLocation, so
                            // several entries for one site share a ListID; this is what the
                            // grouping before the insert relies on.
                            x.ListID = x.InventorySiteLocation?.ListID;
                            x.Name = x.InventorySiteLocation?.FullName;
                        }
                        else if (entity == EntityType.Item)
                        {
                            // For Item, entityDetails holds only ItemInventoryRet elements, so
                            // every record here is tagged as inventory.
                            x.ItemType = "Inventory";
                        }
                        // The key is RefNumber when the entity is identified by number, otherwise
                        // Name; it is used only for the empty-key check, not stored.
                        var recordKey = entityType == QBConstants.NUMBER ? x.RefNumber : x.Name;
                        // A unit-of-measure set is expanded into several rows rather than being
                        // added itself: set name, base unit name, base unit abbreviation, then
                        // name and abbreviation of each related unit, all sharing unitSetKey and
                        // ListID. A set with two related units yields 3 + 2×2 = 7 rows. These rows
                        // skip the empty-key check.
                        if (entity == EntityType.UnitOfMeasureSet)
                        {
                            // With umType "name" the rows are keyed by the base unit's name,
                            // otherwise by the set's ListID.
                            var unitSetKey = umType == "name" ? x.BaseUnit?.Name : x.ListID;
                            entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, x.Name, x.ListID));
                            entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, x.BaseUnit?.Name, x.ListID));
                            entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, x.BaseUnit?.Abbreviation, x.ListID));
                            x.RelatedUnit?.ForEach(u =>
                            {
                                entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, u.Name, x.ListID));
                                entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, u.Abbreviation, x.ListID));
                            });
                        }
                        else
                        {
                            // Records with an empty key are skipped here and never reach the
                            // database.
                            if (!string.IsNullOrEmpty(recordKey))
                            {
                                x.EntityType = entity.ToString();
                                // In this list the custom field is matched by name ignoring case,
                                // and the stored value is lowercased, so a value "ABC-1" is saved
                                // as "abc-1".
                                if ((isCustomerLookUpField || isVendorLookUpField || isItemLookUpField) && !string.IsNullOrEmpty(columnName))
                                    x.CustomFieldValue = x.DataExtRet?.Find(y => y.DataExtName?.ToLower() == columnName.ToLower())?.DataExtValue?.ToLower();
                                entityList.Add(x);
                            }
                        }
                    }
                }

                if (referenceEntity.entityDetails1 != null && referenceEntity.entityDetails1.Count > 0)
                {
                    LOG.Debug("{0}_entityDetails count:{1}", new object[] { entity, referenceEntity.entityDetails1.Count });
                    foreach (var x in referenceEntity.entityDetails1)
                    {
                        // The remaining lists are always filtered by Name, whether the entity is
                        // keyed by number or by name.
                        if (!string.IsNullOrEmpty(x.Name))
                        {
                            // For Item, entityDetails1 holds ItemServiceRet elements, hence the
                            // "Service" type.
                            if (entity == EntityType.Item) x.ItemType = "Service";
                            x.EntityType = entity.ToString();
                            // Unlike entityDetails, this match compares the field name with exact
                            // case and keeps the value's original case; entityDetails2 and
                            // entityDetails3 behave the same way.
                            if ((isCustomerLookUpField || isVendorLookUpField || isItemLookUpField) && !string.IsNullOrEmpty(columnName))
                                x.CustomFieldValue = x.DataExtRet?.Find(y => y.DataExtName == columnName)?.DataExtValue;
                            entityList.Add(x);
                        }
                    }
                }

                if (referenceEntity.entityDetails2 != null && referenceEntity.entityDetails2.Count > 0)
                {
                    LOG.Debug("{0}_entityDetails count:{1}", new object[] { entity, referenceEntity.entityDetails2.Count });
                    foreach (var x in referenceEntity.entityDetails2)
                    {
                        if (!string.IsNullOrEmpty(x.Name))
                        {
                            // For Item, entityDetails2 holds ItemNonInventoryRet elements.
                            if (entity == EntityType.Item) x.ItemType = "NonInventory";
                            x.EntityType = entity.ToString();
                            if ((isCustomerLookUpField || isVendorLookUpField || isItemLookUpField) && !string.IsNullOrEmpty(columnName))
                                x.CustomFieldValue = x.DataExtRet?.Find(y => y.DataExtName == columnName)?.DataExtValue;
                            entityList.Add(x);
                        }
                    }
                }

                if (referenceEntity.entityDetails3 != null && referenceEntity.entityDetails3.Count > 0)
                {
                    LOG.Debug("{0}_entityDetails count:{1}", new object[] { entity, referenceEntity.entityDetails3.Count });
                    foreach (var x in referenceEntity.entityDetails3)
                    {
                        if (!string.IsNullOrEmpty(x.Name))
                        {
                            // Every record in entityDetails3 is flagged IsGroup; for Item this
                            // list holds ItemGroupRet, and for Entity it holds OtherNameRet.
                            x.IsGroup = true;
                            x.EntityType = entity.ToString();
                            if ((isCustomerLookUpField || isVendorLookUpField || isItemLookUpField) && !string.IsNullOrEmpty(columnName))
                                x.CustomFieldValue = x.DataExtRet?.Find(y => y.DataExtName == columnName)?.DataExtValue;
                            entityList.Add(x);
                        }
                    }
                }

                if (referenceEntity != null && entity == EntityType.Item)
                {
                    // The Item lists from entityDetails4 to entityDetails11 are merged through
                    // AppendList, and the four trailing null arguments fill its remaining
                    // parameters; records from these lists get no ItemType here.
                    var items = AppendList(referenceEntity.entityDetails4, referenceEntity.entityDetails5, referenceEntity.entityDetails6, referenceEntity.entityDetails7, referenceEntity.entityDetails8, referenceEntity.entityDetails9, referenceEntity.entityDetails10, referenceEntity.entityDetails11, null, null, null, null);
                    LOG.Debug("{0}_LookUp_Items Count:{1}", new object[] { entity, items.Count });
                    foreach (var x in items)
                    {
                        if (!string.IsNullOrEmpty(x.Name))
                        {
                            x.EntityType = entity.ToString();
                            // Only the item lookup flag is tested because this block runs only for
                            // Item replies.
                            if (isItemLookUpField && !string.IsNullOrEmpty(columnName))
                                x.CustomFieldValue = x.DataExtRet?.Find(y => y.DataExtName == columnName)?.DataExtValue;
                            entityList.Add(x);
                        }
                    }
                }

                if (entityList.Count > 0)
                {
                    // ItemSites rows are reduced to one per ListID, keeping the first one added;
                    // two entries for site "A" give a single row.
                    if (entity == EntityType.ItemSites)
                    {
                        entityList = entityList.GroupBy(x => x.ListID, (id, lst) => lst.First()).ToList();
                    }

                    // The insert runs only when at least one row was collected, so an empty reply
                    // writes nothing but still counts as success.
                    DBHelper.BulkInsert(entityList);
                }
            }

            LOG.Debug("{0}_LookUp_Response_Insert_Lookup_Completed", new object[] { entity.ToString() });

            // True means the reply was parsed, not that any rows were inserted.
            return true;
        }
    }
}
