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
            if (priverioEntity != null && qbEntity != null)
            {
                // Bill payments are handled before the country checks, so they never get the
                // tax-inclusive or Canadian adjustments.
                if (priverioEntity is Dalteren.Mapping.BillPaymentEntity)
                {
                    var priverioPayment = priverioEntity as Dalteren.Mapping.BillPaymentEntity;
                    // Only a missing or empty bank account is filled; an existing one is kept, and
                    // an empty credit-card account leaves it empty.
                    if (priverioPayment != null && string.IsNullOrEmpty(priverioPayment.BankAccount))
                    {
                        priverioPayment.BankAccount = priverioPayment.CreditCardAccount;
                    }
                }
                // IN | NZ
                else if ((QBSessionManager.Country == CommonConstants.IN) || (QBSessionManager.Country == CommonConstants.NZ))
                {
                    Dalteren.PRIVERIO.FieldRefEntity salesTaxCode = null;

                    if (priverioEntity is Dalteren.Mapping.PurchaseOrderEntity)
                    {
                        // The target is assumed to be a PurchaseOrder here; any other type gives
                        // null and fails on the next line.
                        Dalteren.PRIVERIO.PurchaseOrder poSalesOrder = qbEntity as Dalteren.PRIVERIO.PurchaseOrder;
                        if (poSalesOrder.ExpenseItemLines != null && poSalesOrder.ExpenseItemLines.Count > 0 && poSalesOrder.ExpenseItemLines[0] != null)
                        {
                            // Only the first expense line's tax code is used for the whole entity;
                            // a null code is still passed on.
                            salesTaxCode = poSalesOrder.ExpenseItemLines[0].SalesTaxCode;
                        }
                        FormateTaxIncluded(priverioEntity, poSalesOrder.IsTaxIncluded, salesTaxCode, false);
                    }
                    else if (priverioEntity is Dalteren.Mapping.PurchaseLineEntity)
                    {
                        // Purchase entities come in shapes that expose ItemLines and
                        // ExpenseItemLines without a shared type, so members are resolved at run
                        // time; a shape lacking them throws at run time, not at compile time.
                        var isItemLine = (dynamic)qbEntity;
                        if (((isItemLine.ItemLines != null && isItemLine.ItemLines.Count > 0 && isItemLine.ItemLines[0] != null) ? true : false))
                        {
                            // Item lines take precedence: expense lines are consulted only when
                            // there is no first item line.
                            salesTaxCode = isItemLine.ItemLines[0].SalesTaxCode;
                        }
                        else if (((isItemLine.ExpenseItemLines != null && isItemLine.ExpenseItemLines.Count > 0 && isItemLine.ExpenseItemLines[0] != null) ? true : false))
                        {
                            salesTaxCode = isItemLine.ExpenseItemLines[0].SalesTaxCode;
                        }
                        FormateTaxIncluded(priverioEntity, isItemLine.IsTaxIncluded, salesTaxCode, false);
                    }
                    else if (priverioEntity is Dalteren.Mapping.SalesLineEntity)
                    {
                        var isItemLine = (dynamic)qbEntity;
                        if (((isItemLine.ItemLines != null && isItemLine.ItemLines.Count > 0 && isItemLine.ItemLines[0] != null) ? true : false))
                        {
                            salesTaxCode = isItemLine.ItemLines[0].SalesTaxCode;
                        }
                        // Sales lines pass true and purchase entities pass false, so the same
                        // helper tells the two apart.
                        FormateTaxIncluded(priverioEntity, isItemLine.IsTaxIncluded, salesTaxCode, true);
                    }
                }
                else if (QBSessionManager.Country == CommonConstants.CA)
                {
                    if (priverioEntity is Dalteren.Mapping.SalesLineEntity && lookupMap != null)
                    {
                        Dalteren.Mapping.SalesLineEntity priverioEntityL = priverioEntity as Dalteren.Mapping.SalesLineEntity;
                        if (priverioEntityL.SalesTaxCode != null)
                        {
                            Dictionary<string, object> returnLookupMapTaxCode;
                            // A missing sales-tax-code lookup or a code with no entry leaves the
                            // line unchanged.
                            lookupMap.TryGetValue(CommonConstants.SalesTaxCode, out returnLookupMapTaxCode);
                            if (returnLookupMapTaxCode != null)
                            {
                                Object returnMapCode;
                                returnLookupMapTaxCode.TryGetValue(priverioEntityL.SalesTaxCode, out returnMapCode);
                                if (returnMapCode != null)
                                {
                                    // The mapped code's IsTaxable value replaces the line's tax
                                    // code itself; any later step reading SalesTaxCode sees that
                                    // taxability value, not the original code.
                                    priverioEntityL.SalesTaxCode = (returnMapCode as Dalteren.PRIVERIO.SalesTaxCode)?.IsTaxable;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
