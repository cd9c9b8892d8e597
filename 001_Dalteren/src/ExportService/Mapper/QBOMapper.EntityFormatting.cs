/*
 * Prepares a mapped source entity for export by adjusting it from its paired QuickBooks-side
 * entity and an optional lookup map, branching on the shared QBSessionManager.Country. A bill
 * payment with an empty bank account takes its credit card account instead. For IN and NZ,
 * purchase orders, purchase lines and sales lines pass their tax-included flag and first line's
 * sales tax code to FormateTaxIncluded. For CA, a sales line's tax code is replaced by the taxable
 * value found in the lookup map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QBService;

namespace ExportService.Mapper
{
    /// <summary>
    /// Contain QuickBook map functions
    /// </summary>
    public partial class QBOMapper
    {
        // ============================================================
        // FormateEntitiesForQBO method
        // ============================================================
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FormateEntitiesForQBO(Dalteren.Mapping.PRIVERIOEntity priverioEntity, Dalteren.PRIVERIO.QBEntity qbEntity, Dictionary<string, Dictionary<string, object>> lookupMap = null)
        {
            // If either entity is null the method returns without changing anything.
            if (priverioEntity != null && qbEntity != null)
            {
                // Bill payments are tested before the country checks, so they never get the
                // country-specific tax handling.
                if (priverioEntity is Dalteren.Mapping.BillPaymentEntity)
                {
                    var priverioPayment = priverioEntity as Dalteren.Mapping.BillPaymentEntity;
                    if (priverioPayment != null && string.IsNullOrEmpty(priverioPayment.BankAccount))
                    {
                        // For example, an empty BankAccount with CreditCardAccount "X" becomes
                        // "X"; a null CreditCardAccount leaves it null.
                        priverioPayment.BankAccount = priverioPayment.CreditCardAccount;
                    }
                }
                // IN | NZ
                else if ((QBSessionManager.Country == CommonConstants.IN) || (QBSessionManager.Country == CommonConstants.NZ))
                {
                    Dalteren.PRIVERIO.FieldRefEntity salesTaxCode = null;

                    if (priverioEntity is Dalteren.Mapping.PurchaseOrderEntity)
                    {
                        Dalteren.PRIVERIO.PurchaseOrder purchaseOrder = qbEntity as Dalteren.PRIVERIO.PurchaseOrder;
                        // Only the first expense line's tax code is used; with no lines,
                        // salesTaxCode stays null and is still passed on.
                        if (purchaseOrder.ExpenseItemLines != null && purchaseOrder.ExpenseItemLines.Count > 0 && purchaseOrder.ExpenseItemLines[0] != null)
                        {
                            salesTaxCode = purchaseOrder.ExpenseItemLines[0].SalesTaxCode;
                        }
                        FormateTaxIncluded(priverioEntity, purchaseOrder.IsTaxIncluded, salesTaxCode, false);
                    }
                    else if (priverioEntity is Dalteren.Mapping.PurchaseLineEntity)
                    {
                        // The dynamic cast resolves ItemLines, ExpenseItemLines and IsTaxIncluded
                        // at runtime, so a QB entity lacking these members throws a binder
                        // exception here.
                        var qbPurchaseLine = (dynamic)qbEntity;
                        // Item lines take precedence; expense lines are consulted only when there
                        // is no usable first item line.
                        if (qbPurchaseLine.ItemLines != null && qbPurchaseLine.ItemLines.Count > 0 && qbPurchaseLine.ItemLines[0] != null)
                        {
                            salesTaxCode = qbPurchaseLine.ItemLines[0].SalesTaxCode;
                        }
                        else if (qbPurchaseLine.ExpenseItemLines != null && qbPurchaseLine.ExpenseItemLines.Count > 0 && qbPurchaseLine.ExpenseItemLines[0] != null)
                        {
                            salesTaxCode = qbPurchaseLine.ExpenseItemLines[0].SalesTaxCode;
                        }
                        FormateTaxIncluded(priverioEntity, qbPurchaseLine.IsTaxIncluded, salesTaxCode, false);
                    }
                    else if (priverioEntity is Dalteren.Mapping.SalesLineEntity)
                    {
                        var qbSalesLine = (dynamic)qbEntity;
                        if (qbSalesLine.ItemLines != null && qbSalesLine.ItemLines.Count > 0 && qbSalesLine.ItemLines[0] != null)
                        {
                            salesTaxCode = qbSalesLine.ItemLines[0].SalesTaxCode;
                        }
                        // The final argument is true for sales lines and false for both purchase
                        // branches.
                        FormateTaxIncluded(priverioEntity, qbSalesLine.IsTaxIncluded, salesTaxCode, true);
                    }
                }
                else if (QBSessionManager.Country == CommonConstants.CA)
                {
                    // Without a lookup map the CA adjustment is skipped entirely.
                    if (priverioEntity is Dalteren.Mapping.SalesLineEntity && lookupMap != null)
                    {
                        Dalteren.Mapping.SalesLineEntity salesLine = priverioEntity as Dalteren.Mapping.SalesLineEntity;
                        // This guard also keeps a null key out of the dictionary lookup below,
                        // which would throw.
                        if (salesLine.SalesTaxCode != null)
                        {
                            Dictionary<string, object> taxCodeLookup;
                            // A missing key leaves taxCodeLookup null, so the next check covers
                            // both an absent and a null entry.
                            lookupMap.TryGetValue(CommonConstants.SalesTaxCode, out taxCodeLookup);
                            if (taxCodeLookup != null)
                            {
                                Object taxCodeValue;
                                taxCodeLookup.TryGetValue(salesLine.SalesTaxCode, out taxCodeValue);
                                if (taxCodeValue != null)
                                {
                                    // If the stored value is not a SalesTaxCode, the
                                    // null-conditional yields null and the sales line's tax code
                                    // is cleared.
                                    salesLine.SalesTaxCode = (taxCodeValue as Dalteren.PRIVERIO.SalesTaxCode)?.IsTaxable;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
