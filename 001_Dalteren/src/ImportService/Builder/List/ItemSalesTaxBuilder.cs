/*
 * Maps a sales-tax item row onto a new sales-tax item or onto one already stored under the same
 * name. It follows the same stop check, name check, lookup, duplicate check, mapping and error
 * handling as the other list builders. It differs in three ways: the existing item is looked up
 * with FetchEntityByRegex, the tax rate is trimmed as a number, and the tax vendor is resolved
 * with an accounts-payable type. It sets no custom fields.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using ImportService.Builder.Field;

namespace ImportService.Builder.List
{
    class ItemSalesTaxBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            // The list must hold at least one entity, since the first one is read here before any
            // validation.
            LOG.Debug(LogMessageCode.BUILDING_ENTITY, ((ItemSalesTaxEntity)priverioEntities[0]).Name, ((ItemSalesTaxEntity)priverioEntities[0]).RowNumber, messageId);
            ItemSalesTax itemSalesTax = null;
            BuilderContext builderContext = new BuilderContext();
            ItemSalesTaxEntity itemSalesTaxEnt = (ItemSalesTaxEntity)priverioEntities[0];
            builderContext.LineNumber  =itemSalesTaxEnt.RowNumber;

            // A missing name is only recorded; the row is rejected at the final error check along
            // with any other problems.
            if (string.IsNullOrEmpty(itemSalesTaxEnt.Name))
            {
                builderContext.CreateAndAddError("name", ErrorConstants.errors["name"], ErrorConstants.REQUIRED_FIELD, true);
                LOG.Debug(LogMessageCode.ROW_IS_THE_PARENT_OF_ALL_SUBSEQUENT_CHILD_ROWS, itemSalesTaxEnt.RowNumber);
            }
            
            builderContext.Init(itemSalesTaxEnt.Name, null, "", false);
            // Uses FetchEntityByRegex instead of FetchEntityFromQuickBooks; a response with
            // nothing under the response tag leaves itemSalesTax null.
            string query = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.ItemSalesTax);
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(query, Constants.RS_TAG)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemSalesTax));
                XmlReader reader = QbXmlUtils.GetXMLReader(query, Constants.ITEM_SALES_TAX_XML_REF);
                itemSalesTax = (reader != null) ? (ItemSalesTax)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (itemSalesTax != null) 
                {
                    builderContext.ImportType = Constants.Fields.ITEM_SALES_TAX_IMPORT_TYPE;
                    LOG.Debug(LogMessageCode.ITEM_ALREADY_EXIST_INQBO, itemSalesTaxEnt.Name, itemSalesTaxEnt.RowNumber);
                }

            }

            // A duplicate row ends here, before a request id is assigned.
            if (CheckAndAlertDuplicateList(job.JobContext, itemSalesTax))
            {
                LOG.Debug(LogMessageCode.ROW_ALREADY_PRESENT_NO_ACTION_REQUIRED, itemSalesTaxEnt.RowNumber);
                throw new DuplicateEntityException();
            }

            // A fetched item is updated in place, keeping any properties not set below.
            itemSalesTax = itemSalesTax ?? new ItemSalesTax();
            itemSalesTax.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            itemSalesTax.Name = itemSalesTaxEnt.Name;
            itemSalesTax.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemSalesTaxEnt.BarCodeValue, itemSalesTaxEnt.AssignEvenIfUsed, itemSalesTaxEnt.AllowOverride);
            itemSalesTax.Class = FieldClassBuilder.GetField(job, builderContext.Init(itemSalesTaxEnt.Class, null, "", false));
            itemSalesTax.ItemDescription = itemSalesTaxEnt.ItemDesc;
            // Trimmed with NumberTrim like the numeric fields in the other builders.
            itemSalesTax.TaxRate = BuilderUtils.NumberTrim(itemSalesTaxEnt.TaxRate);
            itemSalesTax.TaxVendor = FieldVendorBuilder.GetField(job, builderContext.Init(itemSalesTaxEnt.TaxVendor, null, Dalteren.Common.Constants.AccountTypes.ACCOUNT_PAYABLE, true));
            // Copied before the error check, so warnings stay on the entity even when the row is
            // rejected.
            if (builderContext.Warnings?.Count > 0)
            {
                (itemSalesTaxEnt.Warnings ?? (itemSalesTaxEnt.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // Errors from the name check, the class lookup or the vendor lookup all reject the row
            // here.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessageCode.SKIPPING_ROW, itemSalesTaxEnt.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(LogMessageCode.PRIVERIO_ENTITY_BUILD_SUCCESS, itemSalesTaxEnt.RowNumber);
            return itemSalesTax;

        }
    }
}
