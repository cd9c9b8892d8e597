/*
 * Turns each purchase line entity into an expense item line for one transaction by resolving the
 * item, unit of measure, tax code, customer, class, sales rep and inventory site through the other
 * field builders. The one BuilderContext is re-initialised with Init before every lookup, so only
 * the latest name is loaded at any time. A line is kept only when its item resolves to a ListID.
 * Rows naming an item that fails to resolve produce an error or a warning, and rows with a blank
 * item are dropped silently.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// Builds the expense item lines of one purchase transaction from its PRIVERIO line entities; each
    /// entity in the list must be a PurchaseLineEntity or the cast in the loop throws.
    /// </summary>
    class FieldExpenseItemLineBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpenseItemLineBuilder));

        /// <summary>
        /// The result can be shorter than the input list, or empty. The caller's BuilderContext is
        /// changed in place: SubLineNumber is left at the last row's number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<FieldExpenseItemLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, BuilderContext builderContext)
        {
            LOG.Debug("Field.GetField for Transcation Number {0}", builderContext.TxnNumber);
            List<FieldExpenseItemLine> fieldExpenseItemLines = new List<FieldExpenseItemLine>();
            foreach (PurchaseLineEntity purchaseLineEntity in priverioEntities)
            {
                // The row number goes on the context before any lookup for this row, so the
                // CreateAndAddError call below runs with this row's number set.
                builderContext.SubLineNumber = purchaseLineEntity.RowNumber;
                // The rate given to the item lookup comes from BuilderUtils.DeriveRate, which is
                // fed the line's rate, quantity and amount. The description falls back to the item
                // name only when it is null. For example, Description null and Item "Widget"
                // passes "Widget", but an empty Description is passed as it is.
                FieldExpenseItemLine fieldExpenseItemLine = new FieldExpenseItemLine()
                {
                    Item = FieldItemBuilder.GetField(job, builderContext.Init(purchaseLineEntity.Item, null, "", false).InitItem(null, BuilderUtils.DeriveRate(purchaseLineEntity.Rate, purchaseLineEntity.Quantity, purchaseLineEntity.LineAmount), purchaseLineEntity.Description ?? purchaseLineEntity.Item, purchaseLineEntity.UnitOfMeasure))
                };
                // Only an item with a non-empty ListID yields a line. Everything else goes to the
                // reporting branch below.
                if (fieldExpenseItemLine.Item != null && !string.IsNullOrEmpty(fieldExpenseItemLine.Item.ListID))
                {
                    fieldExpenseItemLine.Description = purchaseLineEntity.Description;
                    // Group items keep only the item and the description. They get no quantity,
                    // rate, amount, tax code, customer, class or site.
                    if (fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.GROUP)
                    {
                        fieldExpenseItemLine.SerialNo = purchaseLineEntity.SerialNumber;
                        // The lot number is read only when the line carries no serial number.
                        if (string.IsNullOrEmpty(fieldExpenseItemLine.SerialNo))
                        {
                            fieldExpenseItemLine.LotNo = purchaseLineEntity.LotNumber;
                        }
                        // Other-charge and ret-payment-charge items are given no quantity.
                        if (fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.OTHERCHARGE && fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.RETPAYMENTCHARGE)
                        {
                            fieldExpenseItemLine.Quantity = BuilderUtils.NumberTrim(purchaseLineEntity.Quantity);
                        }

                        // The unit of measure is looked up only when the job enables it. The
                        // null-conditional leaves the field null if the set builder returns null.
                        if (job.JobContext.IsUnitOfMeasureEnabled)
                        {
                            fieldExpenseItemLine.UnitOfMeasure = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(purchaseLineEntity.UnitOfMeasure, null, ""))?.ListID;
                        }
                        // With negation applied, the rate and amount are passed through
                        // PositiveNumberTrim instead of NumberTrim, and no fallback to the item's
                        // stored rate or cost is made.
                        if (job.JobContext.ImportSetting.ApplyNegation)
                        {
                            fieldExpenseItemLine.Rate = BuilderUtils.PositiveNumberTrim(purchaseLineEntity.Rate);
                            fieldExpenseItemLine.Amount = BuilderUtils.PositiveNumberTrim(purchaseLineEntity.LineAmount);
                        }
                        else
                        {
                            // If the line amount is empty, the rate falls back to the item's
                            // stored Rate, then to its Cost, and only then to the line's own rate.
                            // For example, LineAmount "", item Rate "" and Cost "12.5" gives Rate
                            // "12.5". If LineAmount is present, the line's rate is used even when
                            // it is empty.
                            if (string.IsNullOrEmpty(purchaseLineEntity.LineAmount) && !string.IsNullOrEmpty(fieldExpenseItemLine.Item.Rate))
                            {
                                fieldExpenseItemLine.Rate = BuilderUtils.NumberTrim(fieldExpenseItemLine.Item.Rate);
                            }
                            else if (string.IsNullOrEmpty(purchaseLineEntity.LineAmount) && !string.IsNullOrEmpty(fieldExpenseItemLine.Item.Cost))
                            {
                                fieldExpenseItemLine.Rate = BuilderUtils.NumberTrim(fieldExpenseItemLine.Item.Cost);
                            }
                            else
                            {
                                fieldExpenseItemLine.Rate = BuilderUtils.NumberTrim(purchaseLineEntity.Rate);
                            }

                            // The amount always comes from the line itself, so it can be empty
                            // when the rate came from the item.
                            fieldExpenseItemLine.Amount = BuilderUtils.NumberTrim(purchaseLineEntity.LineAmount);
                        }
                        if (fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.OTHERCHARGE || fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.SUBTOTAL || fieldExpenseItemLine.Item.ItemType != ItemTypeHelper.DISCOUNT)
                        {
                            fieldExpenseItemLine.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(purchaseLineEntity.LineSalesTaxCode, null, "", false));
                        }

                        // When the session country is not "CA" and the context reports no global
                        // tax calculation, a resolved tax code is replaced by the default
                        // non-taxable code from the company preferences. Each step of the
                        // preferences chain is null-checked, so missing preferences leave the
                        // resolved code unchanged.
                        if (QBSessionManager.Country != "CA" && builderContext.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable
                            && fieldExpenseItemLine.SalesTaxCode != null
                            && job.prefs != null && job.prefs.SalesTaxPreferences != null
                            && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                        {
                            fieldExpenseItemLine.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                        }

                        fieldExpenseItemLine.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(purchaseLineEntity.LineCustomer, null, "", false));
                        // The billable status is set only when the customer resolved to a ListID.
                        if (fieldExpenseItemLine.Customer != null && !string.IsNullOrEmpty(fieldExpenseItemLine.Customer.ListID))
                        {
                            fieldExpenseItemLine.BillableStatus = EnumConverterHelper.BillableStatus(purchaseLineEntity.LineBillableStatus);
                        }
                        fieldExpenseItemLine.FieldClass = FieldClassBuilder.GetField(job, builderContext.Init(purchaseLineEntity.LineClass, null, "", false));
                        fieldExpenseItemLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, purchaseLineEntity.CustomFields);
                        fieldExpenseItemLine.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(purchaseLineEntity.LineSalesRep, null, "", false));

                        // An inventory site is resolved only when multi-location inventory is
                        // enabled and the item is an inventory item or an inventory assembly.
                        if (job.prefs != null && job.prefs.MultiLocationInventoryPreferences != null && job.prefs.MultiLocationInventoryPreferences.IsMultiLocationInventoryEnabled)
                        {
                            if ((fieldExpenseItemLine.Item.ItemType == ItemTypeHelper.INVENTORY_ITEM || fieldExpenseItemLine.Item.ItemType == ItemTypeHelper.INVENTORY_ASSEMBLY))
                            {
                                fieldExpenseItemLine.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(purchaseLineEntity.InventorySite, null, "", false));
                                // The location is looked up only after the site resolves. The raw
                                // site name from the entity is passed along so that a bare
                                // location name can be prefixed with it.
                                if (fieldExpenseItemLine.InventorySite != null && !string.IsNullOrEmpty(fieldExpenseItemLine.InventorySite.ListID))
                                {
                                    fieldExpenseItemLine.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(purchaseLineEntity.InventorySiteLocation, null, "", false), purchaseLineEntity.InventorySite);                                    
                                }
                            }
                        }
                        fieldExpenseItemLine.SerialNo = purchaseLineEntity.SerialNumber;
                        fieldExpenseItemLine.LotNo = purchaseLineEntity.LotNumber;
                    }
                    // Every resolved item is added here, group items included.
                    fieldExpenseItemLines.Add(fieldExpenseItemLine);
                }
                else
                {
                    // A blank item name skips the line without any report. A named item that did
                    // not resolve is reported.
                    if(!string.IsNullOrEmpty(purchaseLineEntity.Item))
                    {
                        if(string.IsNullOrEmpty(fieldExpenseItemLine.Item?.ListID))
                        {                           
                            string errorMessage = string.Format(ErrorConstants.errors["priverio.Item.Missing"], purchaseLineEntity.Item);
                            // Strict validation records an error through the context. Any other
                            // mode attaches a warning to the entity instead. Either way the line
                            // is left out of the result.
                            if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.Strict)
                            {                                
                                builderContext.CreateAndAddError("priverio.Item.Missing", errorMessage, ExportConstants.ITEM, true);
                            }
                            else
                            {                               
                                purchaseLineEntity.AddWarning(new ErrorMessage(errorMessage, "priverio.Item.Missing", ExportConstants.ITEM));
                            }
                        }
                    }
                }
            }
            LOG.Debug("Field.GetField for Transcation Number {0}  - completed", builderContext.TxnNumber);
            return fieldExpenseItemLines;
        }
    }
}
