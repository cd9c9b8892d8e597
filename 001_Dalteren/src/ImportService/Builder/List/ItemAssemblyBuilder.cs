/*
 * Builds one inventory assembly item for import from a group of mapped rows. Header fields come
 * from the first row, and each row may add one component line. The existing item is looked up by
 * name pattern, with an Id fallback under UPDATE_IF_DUPLICATE, and is updated in place when found.
 * References such as class, accounts, vendor, tax code and unit of measure set are resolved
 * through the one shared BuilderContext, which collects warnings and errors. Collected errors
 * abort the row with an ImportException only after every field and line has been built.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using PRIVERIOEntity = Dalteren.Mapping.PRIVERIOEntity;

namespace ImportService.Builder.List
{
	internal class ItemAssemblyBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(ItemAssemblyBuilder));

		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			ItemAssemblyEntity itemAssemblyEntity = (ItemAssemblyEntity)priverioEntities[0];
			LOG.Debug("Creating PRIVERIO for: name:{0} row:{1} msgId:{2}", itemAssemblyEntity.Name, itemAssemblyEntity.RowNumber, messageId);
			Dalteren.PRIVERIO.ItemAssembly itemAssembly = null;
			BuilderContext builderContext = new BuilderContext(itemAssemblyEntity.RowNumber)
			{
				LineNumber = itemAssemblyEntity.RowNumber
			};
			// An empty name is recorded as an error, but processing continues and the row fails at
			// the final error check.
			if (string.IsNullOrEmpty(itemAssemblyEntity.Name))
			{
				builderContext.CreateAndAddError("ITEMINVENTORYASSEMBLYNAME_EMPTY", ErrorConstants.errors["ITEMINVENTORYASSEMBLYNAME_EMPTY"], "Name", true);
				LOG.Debug("Validation NameEmpty failed for: row:{0} ", itemAssemblyEntity.RowNumber);
			}
			builderContext.Init(itemAssemblyEntity.Name);
			string entityResponse = Field.FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.ItemInventoryAssembly);
			string entityRet = QbXmlUtils.ProcessResponseForTag(entityResponse, "ItemInventoryAssemblyRet");
			// With UPDATE_IF_DUPLICATE, a failed name lookup falls back to a lookup by the entity's Id.
			if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(entityRet))
			{
				entityResponse = PRIVERIOBuilder.FindListById("ItemInventoryAssemblyQueryRq", itemAssemblyEntity.Id);
				entityRet = QbXmlUtils.ProcessResponseForTag(entityResponse, "ItemInventoryAssemblyRet");
			}
			if (!string.IsNullOrEmpty(entityRet))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.ItemAssembly));
				// Reads entityResponse, which holds the Id lookup's response when the fallback
				// ran.
				XmlReader xmlReader = QbXmlUtils.GetXMLReader(entityResponse, "ItemInventoryAssemblyRet");
				itemAssembly = ((xmlReader != null) ? ((Dalteren.PRIVERIO.ItemAssembly)serializer.Deserialize(xmlReader.ReadSubtree())) : null);
				if (itemAssembly != null)
				{
					builderContext.ImportType = "FETCH_FROM_ACCPAC";
					LOG.Debug("Fetched From Accpac for: name:{0} row:{1} ", itemAssemblyEntity.Name, itemAssemblyEntity.RowNumber);
				}
			}
			// Called with null when no existing item was found.
			if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, itemAssembly))
			{
				LOG.Debug("Skipping Duplicate List from duplicate records in source for: row:{0} ", itemAssemblyEntity.RowNumber);
				throw new DuplicateEntityException();
			}
			itemAssembly = (itemAssembly ?? new Dalteren.PRIVERIO.ItemAssembly());
			itemAssembly.RequestId = AddToRequestMap(job, priverioEntities, messageId);
			// Fields are assigned without checks, replacing values on a fetched item.
			itemAssembly.Name = itemAssemblyEntity.Name;
			itemAssembly.BarCode = Field.FieldBarCodeBuilder.GetField(builderContext, itemAssemblyEntity.BarCode, itemAssemblyEntity.AssignEvenIfUsed, itemAssemblyEntity.AllowOverride);
			itemAssembly.Class = Field.FieldClassBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.Class));
			// The item type stays set on the shared context for every later lookup in this method.
			builderContext.ItemType = "ItemInventoryAssembly";
			// When the full-name helper returns a value, its Name and Parent replace the plain
			// Name set above. A null result leaves the entity's Name and whatever Parent the item
			// already had.
			RefField refField = Field.FieldItemBuilder.CreateFqnEntityNMinus1(job, builderContext.Init(itemAssemblyEntity.Name), itemAssemblyEntity);
			Field.FieldEntityRefBuilder.FetchEntity(job, builderContext.Init(itemAssemblyEntity.Parent), EntityType.ItemInventoryAssembly, LookUpStrategy.FULL_NAME);
			if (refField != null)
			{
				itemAssembly.Name = refField.Name;
				itemAssembly.Parent = refField.Parent;
			}
			itemAssembly.ManufacturerPartNumber = itemAssemblyEntity.ManufacturerPartNumber;
			// The unit of measure set is assigned only when the job has it enabled; otherwise any
			// fetched value stays.
			if (job.JobContext.IsUnitOfMeasureEnabled)
			{
				itemAssembly.UnitOfMeasureSet = Field.FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.UnitOfMeasureSet));
			}
			itemAssembly.SalesTaxCode = Field.FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.SalesTax));
			itemAssembly.SalesDescription = itemAssemblyEntity.SalesDescription;
			itemAssembly.SalesPrice = BuilderUtils.NumberTrim(itemAssemblyEntity.SalesPrice);
			// Each account lookup passes Init its own filter string and reference field name. The
			// COGS and asset lookups list the allowed account types separated by |.
			itemAssembly.IncomeAccount = Field.FieldAccountBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.IncomeAccount, "NameLookup=ExactMatch", "IncomeAccountRef", true));
			itemAssembly.PurchaseDescription = itemAssemblyEntity.PurchaseDescription;
			itemAssembly.PurchaseCost = BuilderUtils.NumberTrim(itemAssemblyEntity.PurchaseCost);
			itemAssembly.COGSAccount = Field.FieldAccountBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.COGSAccount, "AccountType=CostOfGoodsSold|OtherCostOfGoodsSold", "COGSAccountRef", true));
			itemAssembly.PrefVendor = Field.FieldVendorBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.PrefVendor));
			itemAssembly.AssetAccount = Field.FieldAccountBuilder.GetField(job, builderContext.Init(itemAssemblyEntity.AssetAccount, "AccountType=OtherCurrentAsset|FixedAsset", "AssetAccountRef", true));
			itemAssembly.BuildPoint = BuilderUtils.NumberTrimExceptEMPTY(itemAssemblyEntity.BuildPoint);
			itemAssembly.Max = BuilderUtils.PositiveNumberTrim(itemAssemblyEntity.Max);
			itemAssembly.QuantityOnHand = BuilderUtils.PositiveNumberTrim(itemAssemblyEntity.QuantityOnHand);
			itemAssembly.TotalValue = BuilderUtils.NumberTrim(itemAssemblyEntity.TotalValue);
			itemAssembly.InventoryDate = itemAssemblyEntity.InventoryDate;
			itemAssembly.IsActive = EnumConverterHelper.BooleanString(itemAssemblyEntity.IsActive);
			List<ItemInventoryAssemblyLine> assemblyLines = new List<ItemInventoryAssemblyLine>();
			// Every entity in the group, the first included, is cast to ItemAssemblyEntity and may
			// add a line. Rows without an InventoryItem are skipped. A line is kept if its item
			// resolved or its quantity is non-empty, so three rows where the second has no
			// InventoryItem give at most two lines.
			foreach (ItemAssemblyEntity lineEntity in priverioEntities)
			{
				if (lineEntity != null && lineEntity.InventoryItem != null)
				{
					ItemInventoryAssemblyLine line = new ItemInventoryAssemblyLine();
					line.ItemInventory = Field.FieldItemBuilder.GetField(job, builderContext.Init(lineEntity.InventoryItem, null, "", true));
					line.Quantity = BuilderUtils.PositiveNumberTrim(lineEntity.Quantity);
					if (line.ItemInventory != null || !string.IsNullOrEmpty(line.Quantity))
					{
						assemblyLines.Add(line);
					}
				}
			}
			itemAssembly.ItemInventoryAssemblyLine = assemblyLines;
			// An empty line list is replaced by null, so the item carries no empty line
			// collection.
			if (assemblyLines.Count == 0)
			{
				itemAssembly.ItemInventoryAssemblyLine = null;
			}
			itemAssembly.CustomFields = Field.CustomFieldBuilder.GetListCustomField(job, itemAssemblyEntity.CustomFields, itemAssembly.RequestId);
			List<ErrorMessage> warnings;
			// Warnings are stored on the first entity only, even though lines come from every row.
			if (builderContext.Warnings?.Count > 0)
			{
				warnings = ((itemAssemblyEntity.Warnings != null) ? itemAssemblyEntity.Warnings : (itemAssemblyEntity.Warnings = new List<ErrorMessage>()));
				warnings.AddRange(builderContext.Warnings);
			}
			if (builderContext.ExecutionErrors?.Count > 0)
			{
				LOG.Debug("Skipping List for: row:{0} with Data Errors  errors:{1}", itemAssemblyEntity.RowNumber, builderContext.ExecutionErrors?.Count);
				throw new ImportException(builderContext.ExecutionErrors);
			}
			LOG.Debug("Returning PRIVERIO for: row:{0} ", itemAssemblyEntity.RowNumber);
			return itemAssembly;
		}
	}
}
