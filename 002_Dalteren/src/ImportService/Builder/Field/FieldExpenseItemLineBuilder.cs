/*
 * Turns each purchase line of a transaction into an expense item line, but only when the line's
 * item resolves to a record with a ListID. Each line runs through a chain of field builders (item,
 * unit of measure, sales tax code, customer, class, sales rep, inventory site and location) that
 * all share one BuilderContext. Before each lookup the code re-points that context with Init, and
 * it sets the context's SubLineNumber first so that errors raised for the row carry its row
 * number. A line whose item does not resolve is left out of the result; if the line named an item,
 * the method also raises an error or a warning, depending on the validation mode.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using System.Collections.Generic;
using ImportService.Helper;
using QBService;
namespace ImportService.Builder.Field
{
    /// <summary>
    /// Builds ExpenseItemLine
    /// </summary>
    class FieldExpenseItemLineBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpenseItemLineBuilder));

        internal static List<FieldExpenseItemLine> GetField(ImportJob job, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities, BuilderContext builderContext)
        {
            LOG.Debug("Building purchase sub transaction for TxnNumber {0}", builderContext.TxnNumber);
            List<FieldExpenseItemLine> lineItems = new List<FieldExpenseItemLine>();
            // The foreach casts every element to PurchaseLineEntity, so an element of any other
            // mapping type throws InvalidCastException.
            foreach (Dalteren.Mapping.PurchaseLineEntity lineEntity in priverioEntities)
            {
                builderContext.SubLineNumber = lineEntity.RowNumber;
                FieldExpenseItemLine lineItem = new FieldExpenseItemLine();
                // The item lookup is given a rate derived from the line's rate, quantity and
                // amount, and the line's description, falling back to the item name, for the
                // item's fields.
                lineItem.Item = FieldItemBuilder.GetField(job, builderContext.Init(lineEntity.Item)
                    .InitItem(null, BuilderUtils.DeriveRate(lineEntity.Rate, lineEntity.Quantity, lineEntity.LineAmount), lineEntity.Description ?? lineEntity.Item, lineEntity.UnitOfMeasure));
                if (lineItem.Item != null && !string.IsNullOrEmpty(lineItem.Item.ListID))
                {
                    lineItem.Description = lineEntity.Description;

                    // Discount items keep only the description; none of the fields below are set
                    // for them.
                    if (lineItem.Item.ItemType != Constants.ITEM_DISCOUNT_TYPE)
                    {
                        lineItem.SerialNo = lineEntity.SerialNumber;
                        if (string.IsNullOrEmpty(lineItem.SerialNo))
                            lineItem.LotNo = lineEntity.LotNumber;
                        // Group and special-charge items get no quantity.
                        if (lineItem.Item.ItemType != Constants.ITEM_GROUP_TYPE && lineItem.Item.ItemType != Constants.ITEM_SPECIAL_CHARGE)
                            lineItem.Quantity = BuilderUtils.NumberTrim(lineEntity.Quantity);
                        if (job.JobContext.IsUnitOfMeasureEnabled)
                            lineItem.UnitOfMeasure = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(lineEntity.UnitOfMeasure))?.ListID;
                        // With negation on, rate and amount are taken through PositiveNumberTrim;
                        // otherwise the values are trimmed as they are.
                        if (job.JobContext.ImportSetting.ApplyNegation)
                        {
                            lineItem.Rate = BuilderUtils.PositiveNumberTrim(lineEntity.Rate);
                            lineItem.Amount = BuilderUtils.PositiveNumberTrim(lineEntity.LineAmount);
                        }
                        else
                        {
                            // When the line has no amount, the rate comes from the resolved item's
                            // Rate, then its Cost, and only then from the line. For example, an
                            // empty LineAmount and an item Rate of "12.5" give a rate built from
                            // "12.5" no matter what the line's rate is.
                            if (string.IsNullOrEmpty(lineEntity.LineAmount) && !string.IsNullOrEmpty(lineItem.Item.Rate))
                                lineItem.Rate = BuilderUtils.NumberTrim(lineItem.Item.Rate);
                            else if (string.IsNullOrEmpty(lineEntity.LineAmount) && !string.IsNullOrEmpty(lineItem.Item.Cost))
                                lineItem.Rate = BuilderUtils.NumberTrim(lineItem.Item.Cost);
                            else
                               lineItem.Rate = BuilderUtils.NumberTrim(lineEntity.Rate);
                            lineItem.Amount = BuilderUtils.NumberTrim(lineEntity.LineAmount);
                        }

                        // Special charge, other charge and subtotal items get no sales tax code,
                        // so SalesTaxCode stays null and the replacement below is skipped for
                        // them.
                        if(lineItem.Item.ItemType != Constants.ITEM_SPECIAL_CHARGE && lineItem.Item.ItemType != Constants.ITEM_OTHERCHARGE_TYPE && lineItem.Item.ItemType != Constants.ITEM_SUBTOTAL_TYPE)
                           lineItem.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(lineEntity.LineSalesTaxCode));

                        // Outside the US, when global tax calculation does not apply, a resolved
                        // tax code is replaced by the company's default non-taxable code, provided
                        // the preferences supply one.
                        if (QBSessionManager.Country != Constants.COUNTRY_US && builderContext.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable && lineItem.SalesTaxCode != null 
                            && job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                            lineItem.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                        lineItem.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(lineEntity.LineCustomer));
                        // Billable status only applies when the line customer resolved to a
                        // ListID.
                        if (lineItem.Customer != null && !string.IsNullOrEmpty(lineItem.Customer.ListID) )
                            lineItem.BillableStatus = EnumConverterHelper.BillableStatus(lineEntity.LineBillableStatus);
                        lineItem.FieldClass = FieldClassBuilder.GetField(job, builderContext.Init(lineEntity.LineClass));
                        lineItem.CustomFields = CustomFieldBuilder.GetLineCustomField(job, lineEntity.CustomFields);
                        lineItem.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(lineEntity.LineSalesRep));
                        // The site is looked up only when multi-location inventory is enabled and
                        // the item is an inventory or inventory assembly item. The location is
                        // looked up only once the site has a ListID, and it is passed the raw site
                        // name so the location can be qualified with it.
                        if (job.prefs != null && job.prefs.MultiLocationInventoryPreferences != null && job.prefs.MultiLocationInventoryPreferences.IsMultiLocationInventoryEnabled)
                        if (lineItem.Item.ItemType == Constants.ITEM_INVENTORY_TYPE || lineItem.Item.ItemType == Constants.ITEM_INVENTORY_ASSEMBLY_TYPE)
                            {
                                lineItem.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(lineEntity.InventorySite));
                                if (lineItem.InventorySite != null && !string.IsNullOrEmpty(lineItem.InventorySite.ListID))
                                    lineItem.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(lineEntity.InventorySiteLocation), lineEntity.InventorySite);
                            }
                        
                        lineItem.SerialNo = lineEntity.SerialNumber;
                        lineItem.LotNo = lineEntity.LotNumber;
                    }                    
                    lineItems.Add(lineItem);
                }
                else if (!string.IsNullOrEmpty(lineEntity.Item))
                    if (string.IsNullOrEmpty(lineItem.Item?.ListID)){
                        string errorMsg = string.Format(ErrorConstants.errors[ErrorConstants.NAME_NOT_DEFINED_ERROR], lineEntity.Item);
                        // STRICT mode records an error on the context; every other mode attaches a
                        // warning to the line entity.
                        if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.STRICT)
                            builderContext.CreateAndAddError(ErrorConstants.NAME_NOT_DEFINED_ERROR, errorMsg, "", true);
                        else
                            lineEntity.AddWarning(new Dalteren.Mapping.ErrorMessage(errorMsg, ErrorConstants.NAME_NOT_DEFINED_ERROR, ""));
                    }
            }

            LOG.Debug("Building purchase sub transaction for TxnNumber {0} completed", builderContext.TxnNumber);
            return lineItems;
        }
    }
}
