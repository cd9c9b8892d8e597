/*
 * Turns a credit memo or a deposit entity into an XML request element. Each BuildXML casts the
 * entity and treats a null TxnID as an add request and any other value as a modify request. It
 * creates an outer request element carrying RequestId and an inner body element, then fills the
 * body through the shared Append helpers in a fixed order, then appends one child per line. The
 * returned element is created by xmlDoc but not attached to it, so the caller must place it in the
 * document.
 */
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Helper;
using static ImportService.Helper.QBXMLRPHelper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.Transaction
{
    /// <summary>
    /// Builds the add or modify request for a credit memo, and its sales lines and group lines.
    /// </summary>
    class CreditMemoTransformer: XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditMemoTransformer));

        /// <summary>
        /// Passing an entity that is not a CreditMemo makes the cast below throw
        /// InvalidCastException. Body children appear in the order of the Append calls, so moving a
        /// call changes the element order in the output.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditMemo creditMemo = (CreditMemo)qbEntity;
            // Only null selects add. An empty-string TxnID still yields a modify request.
            bool addRq = creditMemo.TxnID == null;
            LOG.Debug(TransformerConstants.LOG_START_TRANSFORM, creditMemo.RefNumber, creditMemo.RequestId, addRq);

            XmlElement CreditMemoRq = xmlDoc.CreateElement(addRq ? TransformerConstants.TRANSACTION_TYPE_ADD : TransformerConstants.TRANSACTION_TYPE_MOD);
            CreditMemoRq.SetAttribute(TransformerConstants.ATTRIBUTE_REQUEST_ID, creditMemo.RequestId);

            XmlElement CreditMemoAdd = xmlDoc.CreateElement(addRq ? TransformerConstants.CREDIT_MEMO_ADD : TransformerConstants.CREDIT_MEMO_MOD);

            // Only add requests with a non-null CustomFields get this attribute. Its value is the
            // prefix plus the first 23 characters of a fresh Guid in its default hyphenated form,
            // which are the first four groups with their hyphens (8+1+4+1+4+1+4 = 23), so the
            // value differs on every call.
            if ((creditMemo.CustomFields != null) && addRq)
                CreditMemoAdd.SetAttribute(TransformerConstants.ATTRIBUTE_IGNORE_CUSTOM_FIELD, TransformerConstants.TRANSACTION_CUSTOM_FIELD_PREFIX + Guid.NewGuid().ToString().Substring(0, 23));

            // The body is attached before it is filled. Later AppendChild calls on CreditMemoAdd
            // still show up inside CreditMemoRq because the same node is shared.
            CreditMemoRq.AppendChild(CreditMemoAdd);

            // On an add request TxnID is null here, and EditSequence is passed whatever the entity
            // holds.
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_TXN_ID, creditMemo.TxnID, 1, job, "CreditMemo");
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_EDIT_SEQUENCE, creditMemo.EditSequence, 1, job, "CreditMemo");

            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_CUSTOMER_REF, creditMemo.Customer, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_CLASS_REF, creditMemo.Class, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_AR_ACCOUNT_REF, creditMemo.ARAccount, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_TEMPLATE_REF, creditMemo.Template, 3, job, "CreditMemo");
            AppendDate(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_TXN_DATE, creditMemo.TxnDate, 1, job, "CreditMemo");

            // The reference number is written on every modify, but on an add only when the import
            // setting asks to keep numbers from the file.
            if((job.JobContext.ImportSetting.ApplyTxnNoFromFile) || (!addRq))
                AppendString(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_REF_NUMBER, creditMemo.RefNumber, 11, 1, job, "CreditMemo");

            // Address builders may return null, and then no address element is added.
            XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TransformerConstants.ATTRIBUTE_BILL_ADDR, creditMemo.BillAddr);
            if (BillAddr != null)
                CreditMemoAdd.AppendChild(BillAddr);

            XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TransformerConstants.ATTRIBUTE_SHIP_ADDR, creditMemo.ShipAddr);
            if (ShipAddr != null)
                CreditMemoAdd.AppendChild(ShipAddr);

            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_IS_PENDING, creditMemo.IsPending, 1, job, "CreditMemo");
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_PO_NUMBER, creditMemo.PONumber, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_TERMS_REF, creditMemo.Terms, 1, job, "CreditMemo");
            AppendDate(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_DUE_DATE, creditMemo.DueDate, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_SALES_REP_REF, creditMemo.SalesRep, 1, job, "CreditMemo");
            AppendString(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_FOB, creditMemo.FOB, 13, 1, job, "CreditMemo");
            AppendDate(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_SHIP_DATE, creditMemo.ShipDate, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_SHIP_METHOD_REF, creditMemo.ShipMethod, 1, job, "CreditMemo");
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_ITEM_SALES_TAX_REF, creditMemo.ItemSalesTax, 1, job, "CreditMemo");
            AppendString(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_MEMO, creditMemo.Memo, 4095, 1, job, "CreditMemo");
            
            AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_CUSTOMER_MSG_REF, creditMemo.CustomerMsg, 1, job, "CreditMemo");
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_IS_TO_BE_PRINTED, creditMemo.IsToBePrinted, 1, job, "CreditMemo");
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_IS_TO_BE_EMAILED, creditMemo.IsToBeEmailed, 6, job, "CreditMemo");

            // Tax-included, customer tax code and exchange rate are each written only when the
            // matching job setting check in BuilderUtils returns true.
            if(BuilderUtils.IsTaxInclusiveOn(job))
                AppendStringWoCheck(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_IS_TAX_INCLUDED, creditMemo.IsTaxIncluded, 6, job, "CreditMemo");

            if (BuilderUtils.IsUsingCustomerTaxCode(job))
                AppendRef(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_CUSTOMER_SALES_TAX_CODE, creditMemo.CustomerSalesTaxCode, 1, job, "CreditMemo");

            AppendString(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_OTHER, creditMemo.Other, 29, 6, job, "CreditMemo");

            if ((BuilderUtils.IsMultiCurrencyOn(job)))
                AppendString(xmlDoc, CreditMemoAdd, TransformerConstants.ATTRIBUTE_EXCHANGE_RATE, creditMemo.ExchangeRate, 15, 8, job, "CreditMemo");
            

            // A null SalesLines list adds no line elements. These lines always come before any
            // entries from SalesItemGroupLines.
            if (creditMemo.SalesLines != null) 
            {
                creditMemo.SalesLines.ForEach(delegate (SalesLine salesLine) 
                {
                    // The element name depends on the item and on the request kind. For example,
                    // an add request whose line item has isGroup true gets TRAN_LINE_GROUP_ADD,
                    // while a modify request whose line has a null Item gets TRAN_LINE_MOD.
                    string CreditMemoTransformer = (salesLine.Item != null && salesLine.Item.isGroup) ? 
                    addRq ? TransformerConstants.TRAN_LINE_GROUP_ADD : TransformerConstants.TRAN_LINE_GROUP_MOD :
                    addRq ? TransformerConstants.TRAN_LINE_ADD : TransformerConstants.TRAN_LINE_MOD;

                    // addRq is passed on so the line builder can shape the line for add or modify
                    // as well.
                    XmlElement SalesLine = SalesLineTransformer.BuildElement(job, xmlDoc, CreditMemoTransformer, salesLine, addRq);
                    CreditMemoAdd.AppendChild(SalesLine);

                });
            }

            // Group lines from this list use the group line element name in its add or modify
            // form, to match the request.
            if (creditMemo.SalesItemGroupLines != null)
            {
                // Unlike sales lines, these entries use the group name whatever their item is, and
                // addRq is not passed to the builder.
                creditMemo.SalesItemGroupLines.ForEach(delegate (SalesGroupLine salesGroupLine)
                {
                    XmlElement SalesGroupLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? TransformerConstants.TRAN_LINE_GROUP_ADD : TransformerConstants.TRAN_LINE_GROUP_MOD, salesGroupLine);
                    CreditMemoAdd.AppendChild(SalesGroupLine);

                });
            }

            LOG.Debug(TransformerConstants.LOG_END_TRANSFORM, creditMemo.RefNumber);
            // The outer request element is returned, not the inner body.
            return CreditMemoRq;
        }       
    }

    /// <summary>
    /// Builds the add or modify request for a deposit, with optional cash-back info and its deposit
    /// lines.
    /// </summary>
    class DepositTransformer: XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(DepositTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Passing an entity that is not a Deposit makes this cast throw InvalidCastException.
            Deposit deposit = (Deposit)qbEntity;
            // As for credit memos, only a null TxnID gives an add request.
            bool addRq = deposit.TxnID == null;
            LOG.Debug(TransformerConstants.LOG_START_TRANSFORM, deposit.RefNumber, deposit.RequestId, addRq);

            XmlElement DepositRq = xmlDoc.CreateElement(addRq ? TransformerConstants.DEPOSIT_TYPE_ADD : TransformerConstants.DEPOSIT_TYPE_MOD);
            DepositRq.SetAttribute(TransformerConstants.ATTRIBUTE_REQUEST_ID, deposit.RequestId);

            XmlElement DepositAdd = xmlDoc.CreateElement(addRq ? TransformerConstants.DEPOSIT_ADD : TransformerConstants.DEPOSIT_MOD);

            DepositRq.AppendChild(DepositAdd);

            AppendStringWoCheck(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_TXN_ID, deposit.TxnID, 1, job, "Deposit");
            AppendStringWoCheck(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_EDIT_SEQUENCE, deposit.EditSequence, 1, job, "Deposit");
            AppendDate(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_TXN_DATE, deposit.TxnDate, 1, job, "Deposit");
            AppendRef(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_DEPOSIT_TO_ACCOUNT_REF, deposit.DepositToAccount, 1, job, "Deposit");
            AppendString(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_MEMO, deposit.Memo, 4095, 1, job, "Deposit");

            // The cash-back element is written only when CashBack is set. It sits after the memo
            // and before the currency reference in the body.
            if(deposit.CashBack != null)
            {
                XmlElement CashBackInfoAdd = xmlDoc.CreateElement(addRq? TransformerConstants.DEPOSIT_CASH_BACK_INFO_ADD: TransformerConstants.DEPOSIT_CASH_BACK_INFO_MOD);
                AppendRef(xmlDoc, CashBackInfoAdd, TransformerConstants.ATTRIBUTE_ACCOUNT_REF, deposit.CashBack.Account, 1, job, "Deposit");
                AppendString(xmlDoc, CashBackInfoAdd, TransformerConstants.ATTRIBUTE_MEMO, deposit.CashBack.Memo, 4095, 1, job, "Deposit");
                AppendAmount(xmlDoc, CashBackInfoAdd, TransformerConstants.ATTRIBUTE_AMOUNT, deposit.CashBack.Amount, 1, job, "Deposit");
                DepositAdd.AppendChild(CashBackInfoAdd);
            }

            // The currency reference is sent whatever the multi-currency setting is, but the
            // exchange rate below is sent only when that setting is on.
            AppendRef(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_CURRENCY_REF, deposit.Currency, 8, job, "Deposit");

            if ((BuilderUtils.IsMultiCurrencyOn(job)))
                AppendString(xmlDoc, DepositAdd, TransformerConstants.ATTRIBUTE_EXCHANGE_RATE, deposit.ExchangeRate, 15, 8, job, "Deposit");

            // Each deposit line becomes one line element, in list order, after all body fields.
            if (deposit.DepositLines != null)
            {
                deposit.DepositLines.ForEach(delegate (DepositLine depositLine)
                {
                    XmlElement DepositLineAdd = xmlDoc.CreateElement(addRq? TransformerConstants.DEPOSIT_LINE_ADD: TransformerConstants.DEPOSIT_LINE_MOD);

                    // On a modify request, a line with a null or empty TxnLineID gets the default
                    // new-line ID. This is written back into the entity, so the DepositLine object
                    // is changed by building the XML. On an add request the ID is left as it is,
                    // even if null.
                    depositLine.TxnLineID = !addRq && String.IsNullOrEmpty(depositLine.TxnLineID) ? TransformerConstants.DEPOSIT_LINE_DEFAULT_NEW_ID: depositLine.TxnLineID;

                    AppendString(xmlDoc, DepositLineAdd, TransformerConstants.DEPOSIT_LINE_ATTRIBUTE_TXN_LINE_ID, depositLine.TxnLineID, 10, 1, job, "Deposit");

                    // A line tied to a payment carries only the payment transaction ID. The
                    // entity, account, memo, check number, payment method, class and amount are
                    // sent only when PaymentTxnID is null or empty.
                    if (!String.IsNullOrEmpty(depositLine.PaymentTxnID)) //CASE 1
                    {
                        AppendStringWoCheck(xmlDoc, DepositLineAdd, TransformerConstants.DEPOSIT_LINE_ATTRIBUTE_PAYMENT_TXN_ID, depositLine.PaymentTxnID, 1, job, "Deposit");
                    }
                    else //CASE 2
                    {
                        AppendRef(xmlDoc, DepositLineAdd, TransformerConstants.ATTRIBUTE_ENTITY_REF, depositLine.Entity, 1, job, "Deposit");
                        AppendRef(xmlDoc, DepositLineAdd, TransformerConstants.ATTRIBUTE_ACCOUNT_REF, depositLine.Account, 1, job, "Deposit");
                        AppendString(xmlDoc, DepositLineAdd, TransformerConstants.ATTRIBUTE_MEMO, depositLine.Memo, 4095, 1, job, "Deposit");
                        AppendString(xmlDoc, DepositLineAdd, TransformerConstants.DEPOSIT_LINE_ATTRIBUTE_CHECK_NUMBER, depositLine.CheckNumber, 11, 1, job, "Deposit");
                        AppendRef(xmlDoc, DepositLineAdd, TransformerConstants.DEPOSIT_LINE_ATTRIBUTE_PMT_METHOD_REF, depositLine.PaymentMethod, 1, job, "Deposit");
                        AppendRef(xmlDoc, DepositLineAdd, TransformerConstants.ATTRIBUTE_CLASS_REF, depositLine.Class, 1, job, "Deposit");
                        // The nullable Amount is converted to text with ?., so a null amount
                        // reaches AppendAmount as null rather than throwing.
                        AppendAmount(xmlDoc, DepositLineAdd, TransformerConstants.ATTRIBUTE_AMOUNT, depositLine.Amount?.ToString(), 1, job, "Deposit");
                    }

                    // The line is attached only after all its fields are set.
                    DepositAdd.AppendChild(DepositLineAdd);
                });
            }

            // The end log uses RefNumber, although no reference number element is written for a
            // deposit.
            LOG.Debug(TransformerConstants.LOG_END_TRANSFORM, deposit.RefNumber);
            // As with credit memos, the outer request element is returned.
            return DepositRq;
        }
    }
}
