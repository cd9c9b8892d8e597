/*
 * Turns the sales line entities of one transaction into SalesLine objects. For each line it
 * resolves the item, then fills quantity, pricing, tax code, class, custom fields, unit of measure
 * and inventory site through the other field builders. A single BuilderContext is re-initialised
 * with Init before every lookup, so each builder sees only the values set just before its call and
 * the calls must stay in sequence. ComputeSalesTaxCode chooses a line's tax code, and
 * FetchPriceLevel checks whether the customer's price level yields a price for the item.
 */
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using System.Collections.Generic;
using System.Linq;
using System;
using ImportService.Helper;
using QBService;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field
{
    class SalesLineBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesLineBuilder));

        /// <summary>
        /// Lines are handled in input order. A line with a resolved item is always kept, and a line
        /// with an unresolved item is dropped with an error or a warning. A line with only a
        /// description is kept as a text-only line, and an empty result is reported as an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<SalesLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, ImportService.PRIVERIO.BuilderContext builderContext, FieldRefEntity customer = null)
        {
            LOG.Debug(StringTable.Get(151532), new object[] { builderContext.TxnNumber });
            List<SalesLine> salesLines = new List<SalesLine>();
            foreach (SalesLineEntity lineEntity in priverioEntities)
            {
                // This is set before any lookup so that errors and warnings raised for this line
                // carry its row number.
                builderContext.SubLineNumber = lineEntity.RowNumber;
                SalesLine salesLine = new SalesLine();
                if (!string.IsNullOrEmpty(lineEntity.Item))
                {
                    // The rate hint comes from DeriveRate over the line's rate, quantity and
                    // amount. The item description falls back to the item name when the line has
                    // none.
                    salesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(lineEntity.Item, (string)null, StringTable.Get(8718), true)
                        .InitItem(null, BuilderUtils.DeriveRate(lineEntity.Rate, lineEntity.Quantity, lineEntity.Amount), lineEntity.Description ?? lineEntity.Item, lineEntity.UnitOfMeasure));
                }
                if (salesLine.Item != null && !string.IsNullOrEmpty(salesLine.Item.ListID))
                {
                    salesLine.Description = lineEntity.Description;
                    // Items of this type keep only their description. Every field below is
                    // skipped, but the line is still added.
                    if (salesLine.Item.ItemType != StringTable.Get(50120))
                    {
                        if (salesLine.Item.ItemType != StringTable.Get(50148) && salesLine.Item.ItemType != StringTable.Get(50176))
                        {
                            salesLine.Quantity = BuilderUtils.NumberTrim(lineEntity.Quantity);
                            salesLine.ServiceDate = lineEntity.ServiceDate;
                        }
                        // With customer price levels on, the line's own rate is ignored.
                        // FetchPriceLevel only decides whether to attach the customer's price
                        // level, and the price it computes is not copied onto the line.
                        if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel && customer != null && customer.PriceLevelRef != null)
                        {
                            if (!string.IsNullOrEmpty(FetchPriceLevel(job, lineEntity.Rate, customer.PriceLevelRef, salesLine.Item.ListID)))
                            {
                                FieldRefEntity priceLevel = new FieldRefEntity();
                                priceLevel.ListID = customer.PriceLevelRef;
                                salesLine.PriceLevel = priceLevel;
                            }
                        }
                        else if (!string.IsNullOrEmpty(BuilderUtils.NumberTrim(lineEntity.Rate)))
                        {
                            salesLine.Rate = BuilderUtils.NumberTrim(lineEntity.Rate);
                        }
                        else if (string.IsNullOrEmpty(lineEntity.Amount) && !string.IsNullOrEmpty(salesLine.Item.Rate))
                        {
                            // This runs only when the line gives neither a rate nor an amount but
                            // the item has a stored rate. A stored rate containing the marker
                            // string goes to RatePercent instead of Rate.
                            if (salesLine.Item.Rate.Contains(StringTable.Get(157758)))
                            {
                                salesLine.RatePercent = BuilderUtils.NumberTrim(salesLine.Item.Rate);
                            }
                            else
                            {
                                salesLine.Rate = BuilderUtils.NumberTrim(salesLine.Item.Rate);
                            }
                        }
                        salesLine.Amount = BuilderUtils.NumberTrim(lineEntity.Amount);
                        if (salesLine.Item.ItemType != StringTable.Get(50176) && salesLine.Item.ItemType != StringTable.Get(32618) && salesLine.Item.ItemType != StringTable.Get(50202))
                        {
                            // The tax code is skipped for three item types. For the rest, the
                            // context is re-initialised with the line's tax code before
                            // ComputeSalesTaxCode runs.
                            salesLine.FieldSalesTaxCode = ComputeSalesTaxCode(job, builderContext.Init(lineEntity.SalesTaxCode, (string)null, "", false), lineEntity, salesLine);
                        }
                        salesLine.FieldClass = FieldClassBuilder.GetField(job, builderContext.Init(lineEntity.Class, (string)null, "", false));
                        salesLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, lineEntity.CustomFields);
                        if (job.JobContext.IsUnitOfMeasureEnabled)
                        {
                            salesLine.UnitOfMeasure = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(lineEntity.UnitOfMeasure, (string)null, "", false))?.ListID;
                        }
                        // Markup values are copied only when a quantity was set and it differs
                        // from the looked-up value.
                        if (!string.IsNullOrEmpty(salesLine.Quantity) && salesLine.Quantity != StringTable.Get(67674))
                        {
                            salesLine.MarkupPrice = BuilderUtils.NumberTrim(lineEntity.MarkupPrice);
                            salesLine.MarkupPercent = BuilderUtils.NumberTrim(lineEntity.MarkupPercent);
                        }
                        if (job.prefs != null && job.prefs.MultiLocationInventoryPreferences != null && job.prefs.MultiLocationInventoryPreferences.IsMultiLocationInventoryEnabled)
                        {
                            // Sites apply only to two item types. A site location is looked up
                            // only after the site resolves, and the raw site name from the line is
                            // passed along with it.
                            if (salesLine.Item.ItemType == StringTable.Get(40156) || salesLine.Item.ItemType == StringTable.Get(50042))
                            {
                                salesLine.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(lineEntity.InventorySite, (string)null, "", false));
                                if (salesLine.InventorySite != null && !string.IsNullOrEmpty(salesLine.InventorySite.ListID))
                                {
                                    salesLine.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(lineEntity.InventorySiteLocation, (string)null, "", false), lineEntity.InventorySite);
                                }
                            }
                        }
                        salesLine.SerialNo = lineEntity.SerialNumber;
                        salesLine.LotNo = lineEntity.LotNumber;
                        salesLine.Other1 = lineEntity.Other1;
                        salesLine.Other2 = lineEntity.Other2;
                    }
                    salesLines.Add(salesLine);
                }
                else
                {
                    if (!string.IsNullOrEmpty(lineEntity.Item))
                    {
                        // In strict validation mode the unresolved item becomes an error on the
                        // context; otherwise it becomes a warning on the line entity. Either way
                        // the line is skipped.
                        if (string.IsNullOrEmpty(salesLine.Item?.ListID))
                        {
                            string message = string.Format(ErrorConstants.errors[StringTable.Get(133828)], lineEntity.Item);
                            if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.STRICT)
                            {
                                builderContext.CreateAndAddError(StringTable.Get(133828), message, StringTable.Get(8718), true);
                                continue;
                            }
                            lineEntity.AddWarning(new ErrorMessage(message, StringTable.Get(133828), StringTable.Get(8718)));
                            continue;
                        }
                    }
                    // A line with no item but a description becomes a description-only line. A
                    // line with neither is dropped without any message.
                    if (string.IsNullOrEmpty(lineEntity.Item) && !string.IsNullOrEmpty(lineEntity.Description))
                    {
                        salesLine.Description = lineEntity.Description;
                        salesLines.Add(salesLine);
                    }
                }
            }
            // When no line survived, the error names the items that were given, joined with the
            // looked-up separator. If no item names are found, a general no-lines error is used
            // instead.
            if (salesLines.Count == 0)
            {
                List<string> itemNames = BuilderUtils.FetchItemNames(priverioEntities);
                if (itemNames?.Count > 0)
                {
                    string message = string.Format(ErrorConstants.errors[StringTable.Get(132276)], string.Join(StringTable.Get(32230), itemNames));
                    builderContext.CreateAndAddError(StringTable.Get(132276), message, StringTable.Get(8718), false);
                }
                else
                {
                    builderContext.CreateAndAddError(StringTable.Get(132116), ErrorConstants.errors[StringTable.Get(132116)], StringTable.Get(8718), false);
                }
            }
            LOG.Debug(StringTable.Get(151596), new object[] { builderContext.TxnNumber });
            return salesLines;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldRefEntity ComputeSalesTaxCode(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext, SalesLineEntity salesLineEntity, SalesLine salesLine)
        {
            FieldRefEntity taxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext);
            // Outside the looked-up country, and only when GlobalTaxCalculation is NotApplicable,
            // an unresolved code falls back to the default non-taxable code. Inside that country,
            // an unresolved but non-empty line code is compared in lowercase against two looked-up
            // words. One selects the default taxable code and the other the default non-taxable
            // code.
            if (QBSessionManager.Country != StringTable.Get(33254) && builderContext.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable)
            {
                if (taxCode == null && job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                {
                    taxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                }
            }
            else if (QBSessionManager.Country == StringTable.Get(33254) && taxCode == null && !string.IsNullOrEmpty(salesLineEntity.SalesTaxCode) && job.prefs != null && job.prefs.SalesTaxPreferences != null)
            {
                if (salesLineEntity.SalesTaxCode.ToLower() == StringTable.Get(32090))
                {
                    taxCode = job.prefs.SalesTaxPreferences.DefaultTaxableSalesTaxCodeRef;
                }
                else if (salesLineEntity.SalesTaxCode.ToLower() == StringTable.Get(33592))
                {
                    taxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                }
            }
            // If there is still nothing usable, the item's own sales tax code becomes the
            // reference when the item has one.
            if (taxCode == null || string.IsNullOrEmpty(taxCode.ListID))
            {
                if (!string.IsNullOrEmpty(salesLine.Item?.SalesTaxCode))
                {
                    taxCode = new FieldRefEntity();
                    taxCode.ListID = salesLine.Item.SalesTaxCode;
                }
            }
            // Preferences loaded without sales tax preferences force a null tax code, whatever was
            // found above. When prefs itself is null, this step does nothing.
            if (job.prefs != null && job.prefs.SalesTaxPreferences == null)
            {
                taxCode = null;
            }
            return taxCode;
        }
        
        /// <summary>
        /// Returns, as a string, the price the customer's price level gives for the item. It
        /// returns an empty string when the level is not found or gives no price.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FetchPriceLevel(ImportJob job, string rate, string priceLevelRef, string itemRef)
        {
            ImportService.PRIVERIO.BuilderContext priceLevelContext = new ImportService.PRIVERIO.BuilderContext();
            PriceLevel priceLevel = null;
            priceLevelContext.EntityType = EntityType.PriceLevel.ToString();
            // A separate context typed as PriceLevel is used for the ID lookup, so the caller's
            // shared context is not re-initialised. Only the first match is used.
            GenericEntityDetail entityDetail = DBHelper.FetchEntityByID(priceLevelContext.Init(priceLevelRef, (string)null, "", false)).FirstOrDefault();
            if (entityDetail != null)
            {
                priceLevel = new PriceLevel();
                priceLevel.Name = entityDetail.Name;
                priceLevel.PriceLevelFixedPercentage = entityDetail.PriceLevelFixedPercentage;
                priceLevel.PriceLevelType = entityDetail.PriceLevelType;
                priceLevel.PriceLevelPerItem = entityDetail.PriceLevelPerItem;
            }
            string price = "";
            if (priceLevel != null)
            {
                if (!string.IsNullOrEmpty(priceLevel.PriceLevelFixedPercentage) && !string.IsNullOrEmpty(rate))
                {
                    // A fixed percentage scales the line rate: a rate of 20 and a percentage value
                    // of 2 give 40. The rate is parsed with the invariant culture, the percentage
                    // with the current culture.
                    price = (double.Parse(BuilderUtils.NumberTrim(rate), System.Globalization.CultureInfo.InvariantCulture) * double.Parse(priceLevel.PriceLevelFixedPercentage)).ToString();
                }
                else if (priceLevel.PriceLevelPerItem != null)
                {
                    // Without a fixed percentage, the per-item list is scanned for this item's
                    // ListID. The loop does not stop at a match, so the last matching entry's
                    // custom price is kept.
                    foreach (PriceLevelPerItem itemPrice in priceLevel.PriceLevelPerItem)
                    {
                        if (itemPrice.Item.ListID == itemRef)
                        {
                            price = double.Parse(itemPrice.CustomPrice).ToString();
                        }
                    }
                }
            }
            return price;
        }
    }
}
