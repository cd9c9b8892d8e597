/*
 * Builds a CreditMemoAddRq or CreditMemoModRq request element from a CreditMemo entity, choosing
 * add or modify by whether the entity already has a TxnID. Header fields are appended to a single
 * inner element through the inherited Append helpers, and AppendChild keeps them in call order, so
 * the output follows this sequence. Some fields are written only when job settings call for them:
 * tax inclusion, customer tax code, multi-currency and the import setting for applying reference
 * numbers. Sales lines and group lines come last. The element is created from xmlDoc but is not
 * inserted into it here.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class CreditMemoTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditMemoTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditMemo creditMemo = (CreditMemo)qbEntity;

            // A null TxnID means the memo is new and gets the Add element names. Any TxnID, for
            // example "ABC", selects the Mod names, and that choice carries through to the line
            // elements below.
            bool addRq = creditMemo.TxnID == null;
            LOG.Debug("Processing Entity {0}, RequestId {1}, IsAddRq {2}",
                creditMemo.RefNumber, creditMemo.RequestId, addRq);

            XmlElement requestElement = xmlDoc.CreateElement(addRq ? "CreditMemoAddRq" : "CreditMemoModRq");
            requestElement.SetAttribute("requestID", creditMemo.RequestId);

            XmlElement CreditMemoAdd = xmlDoc.CreateElement(addRq ? "CreditMemoAdd" : "CreditMemoMod");

            // IIF add custom field to distinguish the mapping id over the sdk
            if (creditMemo.CustomFields != null && addRq)
            {
                // Set only on an add with CustomFields present. The default Guid string has 36
                // characters, and its first 23 cover the first four hyphen-separated groups
                // (8+1+4+1+4+1+4), so the attribute value is "CM:" plus 23 characters, 26 in all.
                CreditMemoAdd.SetAttribute("defMacro", "CM:"+System.Guid.NewGuid().ToString().Substring(0,23));
            }
            // The inner element is attached before it is filled. AppendChild links the same node,
            // so children added later still appear under requestElement.
            requestElement.AppendChild(CreditMemoAdd);

            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "TxnID", creditMemo.TxnID, 1, job, ERROR_MSG_FORMAT);
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "EditSequence", creditMemo.EditSequence, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "CustomerRef", creditMemo.Customer, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "ClassRef", creditMemo.Class, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "ARAccountRef", creditMemo.ARAccount, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "TemplateRef", creditMemo.Template, 3, job, ERROR_MSG_FORMAT);
            
            AppendDate(xmlDoc, CreditMemoAdd, "TxnDate", creditMemo.TxnDate, 1, job, ERROR_MSG_FORMAT);
            
            // IIF in function sdk will auto generate entity ref number
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                // On a modify, RefNumber is always written. On an add, it is written only when the
                // import setting asks to take the number from the file.
                AppendString(xmlDoc, CreditMemoAdd, "RefNumber", creditMemo.RefNumber, 11, 1, job, ERROR_MSG_FORMAT);
            }

             // The address builder's result is appended only when it is not null, so no address
             // element is added in that case.
             XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", creditMemo.BillAddr);
            if (BillAddr != null) CreditMemoAdd.AppendChild(BillAddr);

            XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", creditMemo.ShipAddr);
            if (ShipAddr != null) CreditMemoAdd.AppendChild(ShipAddr);

            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "IsPending", creditMemo.IsPending, 1, job, ERROR_MSG_FORMAT);
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "PONumber", creditMemo.PONumber, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "TermsRef", creditMemo.Terms, 1, job, ERROR_MSG_FORMAT);
            AppendDate(xmlDoc, CreditMemoAdd, "DueDate", creditMemo.DueDate, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "SalesRepRef", creditMemo.SalesRep, 1, job, ERROR_MSG_FORMAT);
            AppendString(xmlDoc, CreditMemoAdd, "FOB", creditMemo.FOB, 13, 1, job, ERROR_MSG_FORMAT);
            AppendDate(xmlDoc, CreditMemoAdd, "ShipDate", creditMemo.ShipDate, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "ShipMethodRef", creditMemo.ShipMethod, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "ItemSalesTaxRef", creditMemo.ItemSalesTax, 1, job, ERROR_MSG_FORMAT);
            AppendString(xmlDoc, CreditMemoAdd, "Memo", creditMemo.Memo, 4095, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, CreditMemoAdd, "CustomerMsgRef", creditMemo.CustomerMsg, 1, job, ERROR_MSG_FORMAT);
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "IsToBePrinted", creditMemo.IsToBePrinted, 1, job, ERROR_MSG_FORMAT);
            AppendStringWoCheck(xmlDoc, CreditMemoAdd, "IsToBeEmailed", creditMemo.IsToBeEmailed, 6, job, ERROR_MSG_FORMAT);

            // These three blocks depend on job-level switches checked through BuilderUtils. When a
            // switch is off, its field is left out even if the entity holds a value.
            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                // Uses a longer error message, built from the base format plus the detail and
                // tax-inclusive constants, in place of the ERROR_MSG_FORMAT that the other fields
                // use.
                AppendStringWoCheck(xmlDoc, CreditMemoAdd, "IsTaxIncluded", creditMemo.IsTaxIncluded, 6, job, ERROR_MSG_FORMAT_BASE + " " + Constants.MSG_DETAIL + " " + Constants.MSG_TAX_INCLUSIVE_ON);
            }
            if (BuilderUtils.IsUsingCustomerTaxCode(job))
            {
                AppendRef(xmlDoc, CreditMemoAdd, "CustomerSalesTaxCodeRef", creditMemo.CustomerSalesTaxCode, 1, job, ERROR_MSG_FORMAT);
            }
            
            AppendString(xmlDoc, CreditMemoAdd, "Other", creditMemo.Other, 29, 6, job, ERROR_MSG_FORMAT);

            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, CreditMemoAdd, "ExchangeRate", creditMemo.ExchangeRate, 15, 8, job, ERROR_MSG_FORMAT);
            }

            // A null SalesLines list skips this loop. The element name depends on two things:
            // whether the line's item is a group, and whether this is an add. For example, a group
            // item on a modify becomes CreditMemoLineGroupMod, and a plain item on an add becomes
            // CreditMemoLineAdd. A line with a null Item counts as not a group.
            creditMemo.SalesLines?.ForEach(delegate (SalesLine salesLine)
            {
                String salesLineEleName = (
                            (salesLine.Item != null && salesLine.Item.isGroup) ?
                            (addRq ? "CreditMemoLineGroupAdd" : "CreditMemoLineGroupMod") :
                            (addRq ? "CreditMemoLineAdd" : "CreditMemoLineMod")
                        );
                XmlElement eleLine = SalesLineTransformer.BuildElement(job, xmlDoc, salesLineEleName, salesLine, addRq); 
                CreditMemoAdd.AppendChild(eleLine);
            });

            // Group lines are built with the add or mod element name following addRq.
            creditMemo.SalesItemGroupLines?.ForEach(delegate (SalesGroupLine salesGroupLine)
            {
                // Runs after all SalesLines, so these group elements follow the plain lines in the
                // output. A null SalesItemGroupLines list adds nothing.
                XmlElement eleLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "CreditMemoLineGroupAdd" : "CreditMemoLineGroupMod", salesGroupLine);
                CreditMemoAdd.AppendChild(eleLine);
            });

            LOG.Debug("XML complete for entity {0}", creditMemo.RefNumber);
            // Returns the outer request element holding the whole memo.
            return requestElement;
        }
    }
}
