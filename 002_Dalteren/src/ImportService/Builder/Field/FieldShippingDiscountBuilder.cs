/*
 * Turns each sales line row's discount, shipping, handling and tax amounts into extra SalesLine
 * objects for a transaction. A line is made for each filled amount whose default item is set in
 * the job's import setting. GetField walks the entities in order and, for each one, appends
 * discount, shipping, handling and tax lines in that sequence, so the output order follows the
 * rows. Each item lookup goes through FieldItemBuilder.GetField with the same builderContext,
 * which is re-initialised for each line and also carries the current row number. GetTaxCode only
 * wraps an item's sales tax code id as a reference.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build list of Sales Line elements for Shipping, Discount and Handling Charge.
    /// </summary>
    class FieldShippingDiscountBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldShippingDiscountBuilder));

        /// <summary>
        /// This method returns list of Sales Contructed Sales Lines by parsing all the Sales Lines.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for creating Item</param>
        /// <param name="priverioEntities">List<PRIVERIOEntity> - PRIVERIOEntities which contains the Sales Line Entity to refer the details</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to Sales Lines</param>
        /// <returns>List<SalesLine> - Contains constructed List of SalesLine for Shipping, Discount and Handling Charge</returns>
        internal static List<SalesLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, BuilderContext builderContext)
        {
            LOG.Debug("Retrieving ShippingDiscounts SalesLines For - {0} ImportJob", builderContext.TxnNumber);

            // This list stays empty and is returned as is when priverioEntities is null, because
            // the null-conditional ForEach then never runs.
            var salesLines = new List<SalesLine>();
            priverioEntities?.ForEach(priverioEntity => {
                // The row number is set first, so it is already on the shared context when the
                // item lookups below run for this entity.
                builderContext.SubLineNumber = priverioEntity.RowNumber;
                var salesLineEntity = (SalesLineEntity)priverioEntity;
                var importSetting = job.JobContext.ImportSetting;
                // A discount line is built when either Discount or DiscountPercent has text, but
                // only if a default discount item is configured; otherwise the discount is dropped
                // with no warning.
                if (!string.IsNullOrEmpty(salesLineEntity.Discount) || !string.IsNullOrEmpty(salesLineEntity.DiscountPercent))
                {
                    if (!string.IsNullOrEmpty(importSetting.DefaultDiscountItem))
                    {
                        var discountSalesLine = new SalesLine();
                        // The item name is the configured default discount item, and the
                        // transaction type name comes from TRANSACTION_TYPE_NAME_MAPPING, keyed by
                        // the context's TxnType.
                        discountSalesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultDiscountItem, null, IMPORT_CONSTANTS.TRANSACTION_TYPE_NAME_MAPPING[builderContext.TxnType], true));
                        // Discount wins over DiscountPercent: with Discount "10" and
                        // DiscountPercent "5", only "10" is used, as a flat Rate, and the "5" is
                        // ignored.
                        if (!string.IsNullOrEmpty(salesLineEntity.Discount))
                        {
                            // A Discount value containing IMPORT_CONSTANTS.PERCENT is treated as a
                            // percentage and goes to RatePercent after NumberTrim; any other value
                            // becomes a flat Rate.
                            if (salesLineEntity.Discount.Contains(IMPORT_CONSTANTS.PERCENT))
                            {
                                discountSalesLine.RatePercent = BuilderUtils.NumberTrim(salesLineEntity.Discount);
                            }
                            else
                            {
                                discountSalesLine.Rate = BuilderUtils.NumberTrim(salesLineEntity.Discount);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(salesLineEntity.DiscountPercent))
                                discountSalesLine.RatePercent = BuilderUtils.NumberTrim(salesLineEntity.DiscountPercent);
                        }

                        // The tax code is the item's own sales tax code when the lookup returned
                        // an item that has one. Otherwise, only in a CA session, it is the
                        // company's default non-taxable code, which is null if prefs or its sales
                        // tax preferences are missing. In other countries the field stays unset.
                        if (discountSalesLine.Item != null && discountSalesLine.Item.SalesTaxCode != null)
                        {
                            discountSalesLine.FieldSalesTaxCode = GetTaxCode(discountSalesLine.Item.SalesTaxCode);
                        }
                        else
                        {
                            if (QBSessionManager.Country == IMPORT_CONSTANTS.COUNTRY_CA)
                            {
                                discountSalesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                            }
                        }
                        salesLines.Add(discountSalesLine);
                    }
                }

                if (!string.IsNullOrEmpty(salesLineEntity.ShippingAmount))
                {
                    if (!string.IsNullOrEmpty(importSetting.DefaultShippingItem))
                    {
                        var shippingSalesLine = new SalesLine();
                        shippingSalesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultShippingItem, null, IMPORT_CONSTANTS.TRANSACTION_TYPE_NAME_MAPPING[builderContext.TxnType], true));

                        // Shipping and handling are always flat Rate values; unlike the discount,
                        // they have no percent form.
                        shippingSalesLine.Rate = BuilderUtils.NumberTrim(salesLineEntity.ShippingAmount);

                        // The tax code follows the same rule as the discount line above.
                        if (shippingSalesLine.Item != null && shippingSalesLine.Item.SalesTaxCode != null)
                        {
                            shippingSalesLine.FieldSalesTaxCode = GetTaxCode(shippingSalesLine.Item.SalesTaxCode);
                        }
                        else
                        {
                            if (QBSessionManager.Country == IMPORT_CONSTANTS.COUNTRY_CA)
                            {
                                shippingSalesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                            }
                        }
                        salesLines.Add(shippingSalesLine);
                    }
                }

                if (!string.IsNullOrEmpty(salesLineEntity.HandlingCharge))
                {
                    if (!string.IsNullOrEmpty(importSetting.DefaultHandlingChargeItem))
                    {
                        var handlingSalesLine = new SalesLine();
                        handlingSalesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultHandlingChargeItem, null, IMPORT_CONSTANTS.TRANSACTION_TYPE_NAME_MAPPING[builderContext.TxnType], true));

                        handlingSalesLine.Rate = BuilderUtils.NumberTrim(salesLineEntity.HandlingCharge);

                        if (handlingSalesLine.Item != null && handlingSalesLine.Item.SalesTaxCode != null)
                        {
                            handlingSalesLine.FieldSalesTaxCode = GetTaxCode(handlingSalesLine.Item.SalesTaxCode);
                        }
                        else
                        {
                            if (QBSessionManager.Country == IMPORT_CONSTANTS.COUNTRY_CA)
                            {
                                handlingSalesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                            }
                        }

                        salesLines.Add(handlingSalesLine);
                    }
                }

                // The tax line needs DefaultTaxItem to be set even when the header supplies its
                // own tax item, because this check comes first.
                if (!string.IsNullOrEmpty(salesLineEntity.TaxAmount))
                {
                    if (!string.IsNullOrEmpty(importSetting.DefaultTaxItem))
                    {
                        var taxSalesLine = new SalesLine();

                        string taxItemCode = null;

                        // The tax item is taken from the transaction header entity; the default tax item is used otherwise.
                        var txnHeaderEntity = priverioEntities[0];
                        // Only these four header types carry ItemSalesTax; for any other type
                        // taxItemCode stays null and the default tax item is used.
                        if (txnHeaderEntity is InvoiceEntity)
                            taxItemCode = (txnHeaderEntity as InvoiceEntity).ItemSalesTax;
                        else if (txnHeaderEntity is EstimateEntity)
                            taxItemCode = (txnHeaderEntity as EstimateEntity).ItemSalesTax;
                        else if (txnHeaderEntity is SalesReceiptEntity)
                            taxItemCode = (txnHeaderEntity as SalesReceiptEntity).ItemSalesTax;
                        else if (txnHeaderEntity is CreditMemoEntity)
                            taxItemCode = (txnHeaderEntity as CreditMemoEntity).ItemSalesTax;

                        if (string.IsNullOrEmpty(taxItemCode))
                            taxItemCode = importSetting.DefaultTaxItem;

                        // Unlike the other lines, this lookup passes an empty transaction type
                        // name and false, and no sales tax code is assigned to the tax line.
                        taxSalesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(taxItemCode, null, "", false));
                        // The tax figure goes to Amount rather than Rate.
                        taxSalesLine.Amount = BuilderUtils.NumberTrim(salesLineEntity.TaxAmount);
                        salesLines.Add(taxSalesLine);
                    }
                }
            });
            LOG.Debug("Completing to Retrieve ShippingDiscounts SalesLines For - {0} ImportJob", builderContext.TxnNumber);
            return salesLines;
        }

        /// <summary>
        /// This method returns TaxCode FieldRefEntity with ListID = TaxId.
        /// </summary>
        /// <param name="taxId">string - Tax id to assign to ListID</param>
        /// <returns>FieldRefEntity - contains Tax Code instance</returns>
        private static FieldRefEntity GetTaxCode(string taxId)
        {
            // Only ListID is filled; no name is set on the reference.
            return new FieldRefEntity { ListID = taxId };
        }
    }
}
