/*
 * Turns one XML query response for a reference entity type into GenericEntityDetail rows and
 * stores them. ParseResponse first builds XmlSerializer overrides that bind ReferenceEntity's list
 * members to the element names used for the given entity. It then deserializes only the subtree
 * under the "<entity>QueryRs" element. It walks each deserialized list in turn, fills
 * entity-specific fields (name number, item type, group flag, custom lookup value), and collects
 * the records that qualify into one list. That list goes to DBHelper.BulkInsert only when it has
 * at least one row; XML and serializer errors return false instead.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using static Dalteren.PRIVERIO.EntityMetaData;
using System.Collections.Concurrent;

namespace ImportService.Controller
{
	public partial class RefController
	{
		/// <summary>
		/// NoInlining stops the JIT from inlining this method, so it always runs in its own stack
		/// frame. It returns true after a parse that completes, even when nothing is inserted, and
		/// false only when deserialization throws an XmlException or InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool ParseResponse(ImportJob job, EntityType entity, string response)
		{
			LOG.Debug("[EntityType] : {0}", new object[] { entity.ToString() });
			// Both names come from the entity's enum name; for Terms they are "TermsQueryRs" and
			// "TermsRetList".
			string rootElementName = $"{entity.ToString()}QueryRs";
			string retListElementName = $"{entity.ToString()}RetList";
			XmlAttributes rootAttributes = new XmlAttributes
			{
			    XmlRoot = new XmlRootAttribute(rootElementName)
			};
			// Each override below tells the serializer which XML element name fills a given
			// ReferenceEntity member, replacing that member's own mapping.
			XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
			string entityType = GetEntityType(entity);
			// Unlike entityType, this comes from the job context's entity rather than the entity
			// argument, and is used only to choose the unit-of-measure set key below.
			string umType = GetEntityType(job.JobContext.Entity);
			// For Terms, the two term members read elements of their own names.
			if (entity == EntityType.Terms)
			{
				XmlAttributes standardTermsAttributes = new XmlAttributes();
				standardTermsAttributes.XmlElements.Add(new XmlElementAttribute("StandardTermsRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "StandardTermsRet", standardTermsAttributes);
				XmlAttributes dateDrivenTermsAttributes = new XmlAttributes();
				dateDrivenTermsAttributes.XmlElements.Add(new XmlElementAttribute("DateDrivenTermsRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "DateDrivenTermsRet", dateDrivenTermsAttributes);
			}
			else if (entity == EntityType.Item)
			{
				XmlAttributes inventorySiteLocationAttributes = new XmlAttributes();
				inventorySiteLocationAttributes.XmlElements.Add(new XmlElementAttribute("InventorySiteLocationRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "DataExtRet", inventorySiteLocationAttributes);
				XmlAttributes itemServiceAttributes = new XmlAttributes();
				itemServiceAttributes.XmlElements.Add(new XmlElementAttribute("ItemServiceRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemServiceRet", itemServiceAttributes);
				XmlAttributes itemNonInventoryAttributes = new XmlAttributes();
				itemNonInventoryAttributes.XmlElements.Add(new XmlElementAttribute("ItemNonInventoryRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemNonInventoryRet", itemNonInventoryAttributes);
				XmlAttributes itemInventoryAttributes = new XmlAttributes();
				itemInventoryAttributes.XmlElements.Add(new XmlElementAttribute("ItemInventoryRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemInventoryRet", itemInventoryAttributes);
				XmlAttributes itemSalesTaxAttributes = new XmlAttributes();
				itemSalesTaxAttributes.XmlElements.Add(new XmlElementAttribute("ItemSalesTaxRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemSalesTaxRet", itemSalesTaxAttributes);
				XmlAttributes itemPaymentAttributes = new XmlAttributes();
				itemPaymentAttributes.XmlElements.Add(new XmlElementAttribute("ItemPaymentRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemPaymentRet", itemPaymentAttributes);
				XmlAttributes itemGroupAttributes = new XmlAttributes();
				itemGroupAttributes.XmlElements.Add(new XmlElementAttribute("ItemGroupRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemGroupRet", itemGroupAttributes);
				XmlAttributes itemDiscountAttributes = new XmlAttributes();
				itemDiscountAttributes.XmlElements.Add(new XmlElementAttribute("ItemDiscountRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemDiscountRet", itemDiscountAttributes);
				XmlAttributes itemOtherChargeAttributes = new XmlAttributes();
				itemOtherChargeAttributes.XmlElements.Add(new XmlElementAttribute("ItemOtherChargeRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemOtherChargeRet", itemOtherChargeAttributes);
				XmlAttributes itemSubtotalAttributes = new XmlAttributes();
				itemSubtotalAttributes.XmlElements.Add(new XmlElementAttribute("ItemSubtotalRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemSubtotalRet", itemSubtotalAttributes);
				XmlAttributes itemFixedAssetAttributes = new XmlAttributes();
				itemFixedAssetAttributes.XmlElements.Add(new XmlElementAttribute("ItemFixedAssetRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemFixedAssetRet", itemFixedAssetAttributes);
				XmlAttributes itemInventoryAssemblyAttributes = new XmlAttributes();
				itemInventoryAssemblyAttributes.XmlElements.Add(new XmlElementAttribute("ItemInventoryAssemblyRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "ItemInventoryAssemblyRet", itemInventoryAssemblyAttributes);
			}
			else if (entity == EntityType.Entity)
			{
				// For Entity, members are fed from other element names: AccountRet from
				// OtherNameRet, CustomerRet from EmployeeRet, SalesRepRet from CustomerRet and
				// VendorRet from VehicleRet.
				XmlAttributes otherNameAttributes = new XmlAttributes();
				otherNameAttributes.XmlElements.Add(new XmlElementAttribute("OtherNameRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "AccountRet", otherNameAttributes);
				XmlAttributes employeeAttributes = new XmlAttributes();
				employeeAttributes.XmlElements.Add(new XmlElementAttribute("EmployeeRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "CustomerRet", employeeAttributes);
				XmlAttributes customerAttributes = new XmlAttributes();
				customerAttributes.XmlElements.Add(new XmlElementAttribute("CustomerRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "SalesRepRet", customerAttributes);
				XmlAttributes vehicleAttributes = new XmlAttributes();
				vehicleAttributes.XmlElements.Add(new XmlElementAttribute("VehicleRet"));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "VendorRet", vehicleAttributes);
			}
			else
			{
				// Any other entity reads its "<entity>RetList" element into the DataExtRet member.
				XmlAttributes retListAttributes = new XmlAttributes();
				retListAttributes.XmlElements.Add(new XmlElementAttribute(retListElementName));
				xmlAttributeOverrides.Add(typeof(ReferenceEntity), "DataExtRet", retListAttributes);
			}
			// The root override lets the serializer accept the "<entity>QueryRs" element as the
			// document root.
			xmlAttributeOverrides.Add(typeof(ReferenceEntity), rootAttributes);
			ReferenceEntity referenceEntity = null;
			try
			{
				XmlReader xmlReader = XmlReader.Create(new StringReader(response));
				// ReadToDescendant moves to the first element with the root name, and ReadSubtree
				// below limits deserialization to that element, so any surrounding envelope is
				// skipped.
				xmlReader.ReadToDescendant(rootElementName);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReferenceEntity), xmlAttributeOverrides);
				referenceEntity = ((xmlReader == null) ? null : (xmlSerializer.Deserialize(xmlReader.ReadSubtree()) as ReferenceEntity));
			}
			catch (Exception ex) when (ex is XmlException || ex is InvalidOperationException)
			{
				LOG.Error("[HandleResponse] Failed to deserialize RefEntity of Response: {0}", ex, new object[]
					{
						entity,
						response
					});
				// Only XmlException and InvalidOperationException are caught here, so other errors
				// propagate to the caller.
				return false;
			}
			List<GenericEntityDetail> entityList = new List<GenericEntityDetail>();
			ImportSetting importSetting = job.JobContext.ImportSetting;
			// Each flag also checks the entity, so at most one of the three can be true for a
			// given call.
			bool isCustomerLookUpField = entity == EntityType.Customer && importSetting.CustomerLookUpStrategy == LookUpStrategy.CUSTOM_FIELD;
			bool isVendorLookUpField = entity == EntityType.Vendor && importSetting.VendorLookUpStrategy== LookUpStrategy.CUSTOM_FIELD;
			bool isItemLookUpField = entity == EntityType.Item && importSetting.ItemLookUpStrategy== LookUpStrategy.CUSTOM_FIELD;
			// The name comes from the setting of whichever flag is true; for example, Vendor with
			// CUSTOM_FIELD uses FindVendorByCustomFieldName. With no flag set it is null, and no
			// custom value is looked up.
			string customFieldName = (isCustomerLookUpField ? importSetting.FindCustomerByCustomFieldName : (isVendorLookUpField ? importSetting.FindVendorByCustomFieldName : (isItemLookUpField ? importSetting.FindItemByCustomFieldName : null)));
			if (referenceEntity != null && referenceEntity.entityDetails != null && referenceEntity.entityDetails.Count > 0)
			{
				LOG.Debug("[Entity Type]: {0}, [RefEntity.entityDetails.Count]: {1}", new object[]
					{
						entity,
						referenceEntity.entityDetails.Count
					});
				foreach (GenericEntityDetail entityDetail in referenceEntity.entityDetails)
				{

					// Account rows get a NameNumber made of the trimmed account number followed by
					// the trimmed name with no separator; for example, number "4000" and name
					// "Sales" give "4000Sales".
					if (entity == EntityType.Account)
					{
						string nameNumber = BuilderUtils.TrimString(entityDetail.AccountNumber) + BuilderUtils.TrimString(entityDetail.Name);
						entityDetail.NameNumber = nameNumber;
					}
					else if (entity == EntityType.SalesRep)
					{
						entityDetail.Name = entityDetail.SalesRepEntity?.FullName;
					}
					else if (entity == EntityType.ItemSites)
					{
						entityDetail.ListID = entityDetail.InventorySiteLocation?.ListID;
						entityDetail.Name = entityDetail.InventorySiteLocation?.FullName;
					}
					else if (entity == EntityType.Item)
					{
						// Records from this first list are tagged "Category" when the entity is
						// Item; the later lists use their own labels.
						entityDetail.ItemType = "Category";
					}
					// The key that decides whether a record is kept is RefNumber when the entity
					// maps to the JOB_CONTEXT_QBXML type, and Name otherwise.
					string recordKey = (entityType == JOB_CONTEXT_QBXML) ? entityDetail.RefNumber : entityDetail.Name;
					if (entity == EntityType.UnitOfMeasureSet)
					{
						// Every row of one unit-of-measure set shares this key: the base unit's
						// name under JOB_CONTEXT_QBXML, otherwise the set's ListID.
						string unitSetKey = (umType == JOB_CONTEXT_QBXML) ? entityDetail.BaseUnit?.Name : entityDetail.ListID;
						// A set yields three rows (set name, base unit name, base unit
						// abbreviation) plus two per related unit; a set with two related units
						// gives 7 rows. These rows skip the recordKey check.
						entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, entityDetail.Name, entityDetail.ListID) { });
						entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, entityDetail.BaseUnit?.Name, entityDetail.ListID) { });
						entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, entityDetail.BaseUnit?.Abbreviation, entityDetail.ListID) { });
						entityDetail.RelatedUnit?.ForEach(delegate (Unit ent)
						{
							entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, ent.Name, ent.ListID) { });
							entityList.Add(new GenericEntityDetail(unitSetKey, entity.ToString(), null, ent.Abbreviation, ent.ListID) { });
						});
					}
					else if (!string.IsNullOrEmpty(recordKey))
					{
						// Only records with a non-empty key reach here; the rest are dropped
						// without being stored.
						entityDetail.EntityType = entity.ToString();
						if (isCustomerLookUpField | isVendorLookUpField | isItemLookUpField)
						{
							if (!string.IsNullOrEmpty(customFieldName))
							{
								// The first DataExtRet whose name contains the configured field
								// name is used, matched exactly or case-insensitively. Its value
								// is stored lowercased, and stays null when no entry matches.
								entityDetail.CustomFieldValue = entityDetail.DataExtRet?.Find((DataExtRet df) => df.DataExtName.Contains(customFieldName) || df.DataExtName.ToLower().Contains(customFieldName.ToLower()))?.DataExtValue?.ToLower();
							}
						}
						entityList.Add(entityDetail);
					}
				}
			}
			// The second list keeps only records with a non-empty Name; when the entity is Item
			// they are labelled "Discount Group".
			if (referenceEntity != null && referenceEntity.entityDetails1 != null && referenceEntity.entityDetails1.Count > 0)
			{
				LOG.Debug("[Entity Type]: {0}, [RefEntity.entityDetails.Count]: {1}", new object[]
					{
						entity,
						referenceEntity.entityDetails1.Count
					});
				foreach (GenericEntityDetail genericEntityDetail in referenceEntity.entityDetails1)
				{
					if(!string.IsNullOrEmpty(genericEntityDetail.Name))
					{
						if (entity == EntityType.Item)
						{
							genericEntityDetail.ItemType = "Discount Group";
						}
						genericEntityDetail.EntityType = entity.ToString();
						if (isCustomerLookUpField | isVendorLookUpField | isItemLookUpField)
						{
							if (!string.IsNullOrEmpty(customFieldName))
							{
								// Unlike the first list, this match is case-sensitive and the
								// value keeps its original case; the same holds for the later
								// lists.
								genericEntityDetail.CustomFieldValue = genericEntityDetail.DataExtRet?.Find((DataExtRet df) => df.DataExtName.Contains(customFieldName))?.DataExtValue;
							}
						}
						entityList.Add(genericEntityDetail);
					}
				}
			}
			// The third list follows the same rules, labelling Item records "Payment Method".
			if (referenceEntity != null && referenceEntity.entityDetails2 != null && referenceEntity.entityDetails2.Count > 0)
			{
				LOG.Debug("[Entity Type]: {0}, [RefEntity.entityDetails.Count]: {1}", new object[]
					{
						entity,
						referenceEntity.entityDetails2.Count
					});
				foreach (GenericEntityDetail genericEntityDetail2 in referenceEntity.entityDetails2)
				{
					if (!string.IsNullOrEmpty(genericEntityDetail2.Name))
					{
						if (entity == EntityType.Item)
						{
							genericEntityDetail2.ItemType = "Payment Method";
						}
						genericEntityDetail2.EntityType = entity.ToString();
						if (isCustomerLookUpField | isVendorLookUpField | isItemLookUpField)
						{
							if (!string.IsNullOrEmpty(customFieldName))
							{
								genericEntityDetail2.CustomFieldValue = genericEntityDetail2.DataExtRet?.Find((DataExtRet df) => df.DataExtName.Contains(customFieldName))?.DataExtValue;
							}
						}
						entityList.Add(genericEntityDetail2);
					}
				}
			}
			if (referenceEntity != null && referenceEntity.entityDetails3 != null && referenceEntity.entityDetails3.Count > 0)
			{
				LOG.Debug("[Entity Type]: {0}, [RefEntity.entityDetails.Count]: {1}", new object[]
					{
						entity,
						referenceEntity.entityDetails3.Count
					});
				foreach (GenericEntityDetail genericEntityDetail3 in referenceEntity.entityDetails3)
				{
					if (!string.IsNullOrEmpty(genericEntityDetail3.Name))
					{
						// Records from the fourth list are flagged as groups, whatever the entity.
						genericEntityDetail3.IsGroup = true;
						genericEntityDetail3.EntityType = entity.ToString();
						if (isCustomerLookUpField | isVendorLookUpField | isItemLookUpField)
						{
							if (!string.IsNullOrEmpty(customFieldName))
							{
								genericEntityDetail3.CustomFieldValue = genericEntityDetail3.DataExtRet?.Find((DataExtRet df) => df.DataExtName.Contains(customFieldName))?.DataExtValue;
							}
						}
						entityList.Add(genericEntityDetail3);
					}
				}
			}
			if (referenceEntity != null && entity == EntityType.Item)
			{
				// The remaining eight lists are read only for Item and are merged through
				// AppendList; the four trailing nulls fill parameters that are not used here.
				IEnumerable<GenericEntityDetail> items = AppendList(referenceEntity.entityDetails4, referenceEntity.entityDetails5, referenceEntity.entityDetails6, referenceEntity.entityDetails7, referenceEntity.entityDetails8, referenceEntity.entityDetails9, referenceEntity.entityDetails10, referenceEntity.entityDetails11, null, null, null, null);
				LOG.Debug("[Entity Type]: {0}, [RefEntity.entityDetails.Count]: {1}", new object[]
					{
						entity,
						items.Count<GenericEntityDetail>()
					});
				foreach (GenericEntityDetail genericEntityDetail4 in items)
				{
					if (!string.IsNullOrEmpty(genericEntityDetail4.Name))
					{
						genericEntityDetail4.EntityType = entity.ToString();
						// Only the item flag is checked here, because this block runs only when
						// the entity is Item.
						if (isItemLookUpField)
						{
							if (!string.IsNullOrEmpty(customFieldName))
							{
								genericEntityDetail4.CustomFieldValue = genericEntityDetail4.DataExtRet?.Find((DataExtRet df) => df.DataExtName.Contains(customFieldName))?.DataExtValue;
							}
						}
						entityList.Add(genericEntityDetail4);
					}
				}
			}
			if (entityList.Count > 0)
			{
				//special handling for entity list
				if(entity == EntityType.ItemSites)
				{
					// For ItemSites, only the first record for each RefNumber is kept, in list
					// order. GroupBy also treats null as one key, so all records without a
					// RefNumber collapse to the first of them.
					entityList = entityList.GroupBy(p => p.RefNumber, p=>p, (key, g) => g.First()).ToList();
				}
				// All rows gathered from every list go to the database in one bulk call, and only
				// when at least one row was collected.
				DBHelper.BulkInsert(entityList);
			}
			LOG.Debug("[Inserted to DB EntityType]: {0}", new object[] { entity.ToString() });
			// True is also returned when the response held no matching records or nothing was
			// inserted.
			return true;
		}

	}
}
