/*
 * Turns imported sales-line rows into SalesLine objects for one transaction. Each row's item name
 * is resolved through FieldItemBuilder. Rows with a resolved item get description, quantity, rate,
 * amount, tax code, class, custom fields, unit of measure, markup and inventory site, depending on
 * the item type and the job preferences. A row whose item cannot be resolved yields error or
 * warning 90354, and an item-less row with a description becomes a description-only line. When no
 * line results at all, an error is recorded against the transaction.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ImportService.Builder.Field
{
    internal class SalesLineBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesLineBuilder));

        /// <summary>
        /// Every lookup re-initialises the shared builderContext through Init, so each call's name
        /// and field label replace the previous ones. customer is only used for its PriceLevelRef.
        /// </summary>
        internal static List<SalesLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, ImportService.PRIVERIO.BuilderContext builderContext, FieldRefEntity customer = null)
        {
            LOG.Debug("Entered SalesLineBuilder.GetField", builderContext.TxnNumber);
            List<SalesLine> salesLineList = new List<SalesLine>();
            // Each element is cast to SalesLineEntity, so the list must hold only that type.
            foreach (SalesLineEntity priverioEntity in priverioEntities)
            {
                // Set per row so that errors and warnings refer to the current line.
                builderContext.SubLineNumber = priverioEntity.RowNumber;
                SalesLine salesLine = new SalesLine();
                if (!string.IsNullOrEmpty(priverioEntity.Item))
                    salesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(priverioEntity.Item, (string)null, "Item", true).InitItem((string)null, BuilderUtils.DeriveRate(priverioEntity.Rate, priverioEntity.Quantity, priverioEntity.Amount), priverioEntity.Description ?? priverioEntity.Item, priverioEntity.UnitOfMeasure));
                if (salesLine.Item != null && !string.IsNullOrEmpty(salesLine.Item.ListID))
                {
                    salesLine.Description = priverioEntity.Description;
                    // Payment items keep only the item and the description.
                    if (salesLine.Item.ItemType != "Payment")
                    {
                        // Discount and Subtotal lines carry no quantity or service date, and so
                        // they also never get markup.
                        if (salesLine.Item.ItemType != "Discount" && salesLine.Item.ItemType != "Subtotal")
                        {
                            salesLine.Quantity = BuilderUtils.NumberTrim(priverioEntity.Quantity);
                            salesLine.ServiceDate = priverioEntity.ServiceDate;
                        }
                        // When customer price levels apply, the price level is set only if
                        // FetchPriceLevel yields a price, and the row's rate is not copied.
                        // Otherwise the row's rate is used. If the row has no rate and no amount,
                        // the item's own rate is used.
                        if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel && customer != null && customer.PriceLevelRef != null)
                        {
                            if (!string.IsNullOrEmpty(SalesLineBuilder.FetchPriceLevel(job, priverioEntity.Rate, customer.PriceLevelRef, salesLine.Item.ListID)))
                                salesLine.PriceLevel = new FieldRefEntity()
                                {
                                    ListID = customer.PriceLevelRef
                                };
                        }
                        else if (!string.IsNullOrEmpty(BuilderUtils.NumberTrim(priverioEntity.Rate)))
                            salesLine.Rate = BuilderUtils.NumberTrim(priverioEntity.Rate);
                        else if (string.IsNullOrEmpty(priverioEntity.Amount) && !string.IsNullOrEmpty(salesLine.Item.Rate))
                        {
                            // An item rate such as "10%" goes to RatePercent. A plain number goes
                            // to Rate.
                            if (salesLine.Item.Rate.Contains("%"))
                                salesLine.RatePercent = BuilderUtils.NumberTrim(salesLine.Item.Rate);
                            else
                                salesLine.Rate = BuilderUtils.NumberTrim(salesLine.Item.Rate);
                        }
                        salesLine.Amount = BuilderUtils.NumberTrim(priverioEntity.Amount);
                        // Subtotal and sales-tax items get no line tax code.
                        if (salesLine.Item.ItemType != "Subtotal" && salesLine.Item.ItemType != "SalesTax" && salesLine.Item.ItemType != "SalesTaxGroup")
                            salesLine.FieldSalesTaxCode = SalesLineBuilder.ComputeSalesTaxCode(job, builderContext.Init(priverioEntity.SalesTaxCode), priverioEntity, salesLine);
                        salesLine.FieldClass = FieldClassBuilder.GetField(job, builderContext.Init(priverioEntity.Class));
                        salesLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, priverioEntity.CustomFields);
                        if (job.JobContext.IsUnitOfMeasureEnabled)
                        {
                            FieldRefEntity field = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(priverioEntity.UnitOfMeasure));
                            if (field != null)
                                salesLine.UnitOfMeasure = field.ListID;
                        }
                        // Markup is copied only for a quantity that is non-empty and not the
                        // string "0".
                        if (!string.IsNullOrEmpty(salesLine.Quantity) && salesLine.Quantity != "0")
                        {
                            salesLine.MarkupPrice = BuilderUtils.NumberTrim(priverioEntity.MarkupPrice);
                            salesLine.MarkupPercent = BuilderUtils.NumberTrim(priverioEntity.MarkupPercent);
                        }
                        // An inventory site is resolved only when multi-location inventory is
                        // enabled and the item is Inventory or InventoryGroup.
                        if (job.prefs != null && job.prefs.MultiLocationInventoryPreferences != null && job.prefs.MultiLocationInventoryPreferences.IsMultiLocationInventoryEnabled && (salesLine.Item.ItemType == "Inventory" || salesLine.Item.ItemType == "InventoryGroup"))
                        {
                            salesLine.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(priverioEntity.InventorySite));
                            // The location lookup needs a resolved site, and it receives the row's
                            // site name.
                            if (salesLine.InventorySite != null && !string.IsNullOrEmpty(salesLine.InventorySite.ListID))
                                salesLine.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(priverioEntity.InventorySiteLocation), priverioEntity.InventorySite);
                        }
                        salesLine.SerialNo = priverioEntity.SerialNumber;
                        salesLine.LotNo = priverioEntity.LotNumber;
                        salesLine.Other1 = priverioEntity.Other1;
                        salesLine.Other2 = priverioEntity.Other2;
                    }
                    salesLineList.Add(salesLine);
                }
                else
                {
                    // A named item that did not resolve skips the row in both modes. Strict mode
                    // records an error, and other modes attach a warning to the row.
                    if (!string.IsNullOrEmpty(priverioEntity.Item) && string.IsNullOrEmpty(salesLine.Item?.ListID))
                    {
                        string message = string.Format(ImportService.Helper.ErrorConstants.errors["90354"], priverioEntity.Item);
                        if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.Strict)
                        {
                            builderContext.CreateAndAddError("90354", message, "Item", true);
                            continue;
                        }
                        priverioEntity.AddWarning(new Dalteren.Mapping.ErrorMessage(message, "90354", "Item"));
                        continue;
                    }
                    // A row with no item and no description is dropped without any message.
                    if (string.IsNullOrEmpty(priverioEntity.Item) && !string.IsNullOrEmpty(priverioEntity.Description))
                    {
                        salesLine.Description = priverioEntity.Description;
                        salesLineList.Add(salesLine);
                    }
                }
            }
            // No usable lines gives error 88802, listing the row item names. When there are no
            // names, error 88642 is used instead.
            if (salesLineList.Count == 0)
            {
                List<string> itemNames = BuilderUtils.FetchItemNames(priverioEntities);
                if (itemNames != null && itemNames.Count > 0)
                    builderContext.CreateAndAddError("88802", string.Format(ImportService.Helper.ErrorConstants.errors["88802"], string.Join(", ", itemNames)), "Item", false);
                else
                    builderContext.CreateAndAddError("88642", ImportService.Helper.ErrorConstants.errors["88642"], "Item", false);
            }
            LOG.Debug("Exiting SalesLineBuilder.GetField", builderContext.TxnNumber);
            return salesLineList;
        }

        /// <summary>
        /// Picks a line tax code. It first looks up the row's code, then applies a country
        /// fallback, then uses the item's own tax code.
        /// </summary>
        private static FieldRefEntity ComputeSalesTaxCode(
          ImportJob job,
          ImportService.PRIVERIO.BuilderContext builderContext,
          SalesLineEntity salesLineEntity,
          SalesLine salesLine)
        {
            FieldRefEntity field = FieldSalesTaxCodeBuilder.GetField(job, builderContext);
            // Outside Canada, when global tax calculation is NotApplicable, a missing code falls
            // back to the default non-taxable code. With any other calculation setting outside
            // Canada, no default is applied.
            if (QBSessionManager.Country != "CA" && builderContext.GlobalTaxCalculation == ImportService.Helper.GlobalTaxCalculation.NotApplicable)
            {
                if (field == null && job.prefs != null && (job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null))
                    field = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
            }
            else if (QBSessionManager.Country == "CA" && field == null && (!string.IsNullOrEmpty(salesLineEntity.SalesTaxCode) && job.prefs != null) && job.prefs.SalesTaxPreferences != null)
            {
                // In Canada the row's code may be "true" or "false" in any case, which maps to the
                // default taxable or non-taxable code.
                if (salesLineEntity.SalesTaxCode.ToLower() == "true")
                    field = job.prefs.SalesTaxPreferences.DefaultTaxableSalesTaxCodeRef;
                else if (salesLineEntity.SalesTaxCode.ToLower() == "false")
                    field = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
            }
            // The item's tax code is used only when nothing above produced an id.
            if (field == null || string.IsNullOrEmpty(field.ListID))
            {
                string salesTaxCode = salesLine.Item?.SalesTaxCode;
                if (!string.IsNullOrEmpty(salesTaxCode))
                    field = new FieldRefEntity()
                    {
                        ListID = salesTaxCode
                    };
            }
            // Preferences without sales-tax settings clear any result, including an explicit row
            // code.
            if (job.prefs != null && job.prefs.SalesTaxPreferences == null)
                field = null;
            return field;
        }

        /// <summary>
        /// Returns a price as a string, or empty when the price level is not found or gives no
        /// price. The caller only checks whether the result is empty.
        /// </summary>
        private static string FetchPriceLevel(ImportJob job, string rate, string priceLevelRef, string itemRef)
        {
            // A fresh context is used so the shared row context is left untouched.
            ImportService.PRIVERIO.BuilderContext builderContext = new ImportService.PRIVERIO.BuilderContext();
            PriceLevel priceLevel = (PriceLevel)null;
            builderContext.EntityType = EntityType.PriceLevel.ToString();
            GenericEntityDetail genericEntityDetail = DBHelper.FetchEntityByID(builderContext.Init(priceLevelRef)).FirstOrDefault<GenericEntityDetail>();
            if (genericEntityDetail != null)
            {
                priceLevel = new PriceLevel();
                priceLevel.Name = genericEntityDetail.Name;
                priceLevel.PriceLevelFixedPercentage = genericEntityDetail.PriceLevelFixedPercentage;
                priceLevel.PriceLevelType = genericEntityDetail.PriceLevelType;
                priceLevel.PriceLevelPerItem = genericEntityDetail.PriceLevelPerItem;
            }
            string price = string.Empty;
            if (priceLevel != null)
            {
                // A fixed percentage multiplies the trimmed rate. For example, rate "100" with
                // percentage "2" gives "200".
                if (!string.IsNullOrEmpty(priceLevel.PriceLevelFixedPercentage) && !string.IsNullOrEmpty(rate))
                    price = (double.Parse(BuilderUtils.NumberTrim(rate), CultureInfo.InvariantCulture) * double.Parse(priceLevel.PriceLevelFixedPercentage)).ToString();
                else if (priceLevel.PriceLevelPerItem != null)
                {
                    // Otherwise the custom price of the matching item is used. If several entries
                    // match, the last one wins.
                    foreach (PriceLevelPerItem priceLevelPerItem in priceLevel.PriceLevelPerItem)
                    {
                        if (priceLevelPerItem.Item.ListID == itemRef)
                            price = double.Parse(priceLevelPerItem.CustomPrice).ToString();
                    }
                }
            }
            return price;
        }
    }
}
