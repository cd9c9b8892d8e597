/*
 * Turns each source row's discount, shipping, handling and tax values into extra sales lines, each
 * pointing at an item named in the import settings. For every row the checks run in a fixed order
 * (discount, shipping, handling, tax), so one row yields zero to four lines, appended in that
 * order. Each item is resolved by FieldItemBuilder through the one builderContext, which is
 * re-initialised before every lookup. The sales tax code comes from the resolved item when it has
 * one; otherwise, in a "CA" session, the company's default non-taxable code is used.
 */
namespace ImportService.Builder.Field
{
    using Dalteren.Common;
    using Dalteren.Mapping;
    using System;
    using System.Collections.Generic;
    using ImportService.PRIVERIO;

    using Helper = ImportService.Helper;
    using SalesLine = Dalteren.PRIVERIO.SalesLine;

    /// <summary>
    /// Field Shipping & Discount Builder
    /// </summary>
    internal class FieldShippingDiscountBuilder : FieldEntityRefBuilder
    {
        #region private members

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldShippingDiscountBuilder));

        #endregion

        #region built in function

        /// <summary>
        ///  Builds field Shipping & Discount
        /// </summary>
        /// <param name="job">Import Job</param>
		/// <param name="priverioEntities">Source Rows</param>
		/// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static List<SalesLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, BuilderContext builderContext)
        {
            LOG.Debug(DebugMessage.D69999_BUILD_FIELD_MSG, builderContext.TxnNumber);
            List<SalesLine> salesLines = new List<SalesLine>();
            // A null source list skips the loop entirely, so the method returns an empty list
            // rather than throwing.
            priverioEntities?.ForEach(priverioEntity =>
            {
                // The shared context's sub-line number is set to the current row before any item
                // lookup for that row.
                builderContext.SubLineNumber = priverioEntity.RowNumber;
                // A direct cast, so a row that is not a SalesLineEntity throws
                // InvalidCastException and stops the whole build.
                SalesLineEntity salesLineEntity = (SalesLineEntity)priverioEntity;
                Dalteren.PRIVERIO.ImportSetting importSetting = job.JobContext.ImportSetting;
                // A discount line needs a discount value and a configured DefaultDiscountItem; if
                // the setting is empty, the row's discount is dropped without a line or warning.
                if (!string.IsNullOrEmpty(salesLineEntity.Discount) || !string.IsNullOrEmpty(salesLineEntity.DiscountPercent))
                {
                    if (!string.IsNullOrEmpty(importSetting.DefaultDiscountItem))
                    {
                        SalesLine salesLine = new SalesLine();
                        // builderContext is reused for every lookup, so Init is called again here
                        // before it is passed on.
                        salesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultDiscountItem, null, "DefaultDiscountItem", true));
                        // Discount takes precedence over DiscountPercent. For example, Discount
                        // "10%" goes to RatePercent, Discount "5.00" goes to Rate, and
                        // DiscountPercent is read only when Discount is empty.
                        if (!string.IsNullOrEmpty(salesLineEntity.Discount))
                        {
                            if (salesLineEntity.Discount.Contains("%"))
                                salesLine.RatePercent = Helper.BuilderUtils.NumberTrim(salesLineEntity.Discount);
                            else
                                salesLine.Rate = Helper.BuilderUtils.NumberTrim(salesLineEntity.Discount);
                        }
                        else if (!string.IsNullOrEmpty(salesLineEntity.DiscountPercent))
                        {
                            salesLine.RatePercent = Helper.BuilderUtils.NumberTrim(salesLineEntity.DiscountPercent);
                        }
                        // The item's own tax code wins. The "CA" fallback applies only when the
                        // item or its code is missing; in other countries FieldSalesTaxCode is
                        // left unset.
                        if (salesLine.Item != null && salesLine.Item.SalesTaxCode != null)
                        {
                            salesLine.FieldSalesTaxCode = GetTaxCode(salesLine.Item.SalesTaxCode);
                        }
                        else if (QBService.QBSessionManager.Country == "CA")
                        {
                            // The null-conditional chain yields null when preferences or their
                            // sales tax section are absent.
                            salesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                        }
                        // The line is added even when item resolution returned null.
                        salesLines.Add(salesLine);
                    }
                }
                // Shipping is always a flat Rate with no percent form, and it is skipped when
                // either the amount or DefaultShippingItem is empty.
                if (!string.IsNullOrEmpty(salesLineEntity.ShippingAmount) && !string.IsNullOrEmpty(importSetting.DefaultShippingItem))
                {
                    SalesLine salesLine = new SalesLine();
                    salesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultShippingItem, null, "DefaultShippingItem", true));
                    salesLine.Rate = Helper.BuilderUtils.NumberTrim(salesLineEntity.ShippingAmount);
                    if (salesLine.Item != null && salesLine.Item.SalesTaxCode != null)
                    {
                        salesLine.FieldSalesTaxCode = GetTaxCode(salesLine.Item.SalesTaxCode);
                    }
                    else if (QBService.QBSessionManager.Country == "CA")
                    {
                        salesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                    }
                    salesLines.Add(salesLine);
                }
                // Handling follows the same rules as shipping, keyed on DefaultHandlingChargeItem.
                if (!string.IsNullOrEmpty(salesLineEntity.HandlingCharge) && !string.IsNullOrEmpty(importSetting.DefaultHandlingChargeItem))
                {
                    SalesLine salesLine = new SalesLine();
                    salesLine.Item = FieldItemBuilder.GetField(job, builderContext.Init(importSetting.DefaultHandlingChargeItem, null, "DefaultHandlingChargeItem", true));
                    salesLine.Rate = Helper.BuilderUtils.NumberTrim(salesLineEntity.HandlingCharge);
                    if (salesLine.Item != null && salesLine.Item.SalesTaxCode != null)
                    {
                        salesLine.FieldSalesTaxCode = GetTaxCode(salesLine.Item.SalesTaxCode);
                    }
                    else if (QBService.QBSessionManager.Country == "CA")
                    {
                        salesLine.FieldSalesTaxCode = job.prefs?.SalesTaxPreferences?.DefaultNonTaxableSalesTaxCodeRef;
                    }
                    salesLines.Add(salesLine);
                }
                // DefaultTaxItem must be set to produce a tax line, even when the first row names
                // its own tax item.
                if (!string.IsNullOrEmpty(salesLineEntity.TaxAmount) && !string.IsNullOrEmpty(importSetting.DefaultTaxItem))
                {
                    SalesLine salesLine = new SalesLine();
                    string salesTaxItem = null;
                    // The tax item comes from the first row of the list, not the current row, so
                    // every row's tax line uses the same item. The list is non-empty here because
                    // the loop is running.
                    object firstRow = priverioEntities[0];
                    if (firstRow is Dalteren.Mapping.InvoiceEntity)
                    {
                        salesTaxItem = (firstRow as InvoiceEntity).ItemSalesTax;
                    }
                    else if (firstRow is Dalteren.Mapping.EstimateEntity)
                    {
                        salesTaxItem = (firstRow as EstimateEntity).ItemSalesTax;
                    }
                    else if (firstRow is Dalteren.Mapping.SalesReceiptEntity)
                    {
                        salesTaxItem = (firstRow as SalesReceiptEntity).ItemSalesTax;
                    }
                    else if (firstRow is Dalteren.Mapping.CreditMemoEntity)
                    {
                        salesTaxItem = (firstRow as CreditMemoEntity).ItemSalesTax;
                    }
                    // Row types other than the four checked, or an empty ItemSalesTax, fall back
                    // to DefaultTaxItem.
                    if (string.IsNullOrEmpty(salesTaxItem))
                    {
                        salesTaxItem = importSetting.DefaultTaxItem;
                    }
                    // Unlike the other lookups, this Init passes an empty label and false.
                    salesLine.Item = FieldItemBuilder.GetField(job,
                                                            builderContext.Init(salesTaxItem, null, "", false));

                    // Tax goes into Amount rather than Rate, and no FieldSalesTaxCode is assigned
                    // to this line.
                    salesLine.Amount = Helper.BuilderUtils.NumberTrim(salesLineEntity.TaxAmount);
                    salesLines.Add(salesLine);
                }
            });

            LOG.Debug(DebugMessage.D69999_BUILD_FIELD_END_MSG, builderContext.TxnNumber);
            return salesLines;
        }

        /// <summary>
        /// Wraps a tax code id as a reference that carries only ListID.
        /// </summary>
        private static Dalteren.PRIVERIO.FieldRefEntity GetTaxCode(string taxId)
        {
            return new Dalteren.PRIVERIO.FieldRefEntity()
            {
                ListID = taxId
            };
        }

        #endregion
    }
}
