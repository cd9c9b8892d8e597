/*
 * Builds the XML request element for one sales receipt. It is an add request when the receipt has
 * no TxnID and a modify request otherwise, and that same flag picks every element name below, down
 * to the line elements. Header fields are appended first in a fixed order, then the address blocks
 * from FieldAddrTransformer, then lines from SalesLineTransformer and SalesGroupLineTransformer.
 * The returned element is created by xmlDoc but not inserted into it, so the caller must place it.
 */
using System.Xml;

using Dalteren.PRIVERIO;
using Dalteren.Common;

using ImportService.Transformer.Field;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
  class SalesReceiptTransformer : XMLTransformer
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(SalesReceiptTransformer));
    
    /// <summary>
    /// The cast throws InvalidCastException if qbEntity is not a SalesReceipt, so callers must
    /// route only sales receipts here.
    /// </summary>
    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
    {
      SalesReceipt salesReceipt = (SalesReceipt)qbEntity;
      // Only a null TxnID means add; an empty string still produces a modify request.
      bool addRq = salesReceipt.TxnID == null;

      LOG.Debug("build request for sales receipt #{0} reqID {1}, isAdd {2}",
                new object[] { salesReceipt.RefNumber, salesReceipt.RequestId, addRq });

      XmlElement requestElement = xmlDoc.CreateElement(addRq ? "SalesReceiptAddRq" : "SalesReceiptModRq");
      requestElement.SetAttribute("requestID", salesReceipt.RequestId);
      XmlElement SalesReceiptAdd = xmlDoc.CreateElement(addRq ? "SalesReceiptAdd" : "SalesReceiptMod");
      // The metaData attribute is set only on add requests for receipts that carry custom fields;
      // modify requests never get it.
      if (salesReceipt.CustomFields != null && addRq)
      {
        // Guid.ToString() gives the 8-4-4-4-12 hex form, so Substring(0, 23) keeps the first four
        // groups with their hyphens, and the value is 10 + 23 = 33 characters. A fresh GUID is
        // drawn on every call, so building the same receipt twice gives different values.
        SalesReceiptAdd.SetAttribute("metaData", "CreateOnly" + System.Guid.NewGuid().ToString().Substring(0, 23));
      }
      // The body is attached before it is filled; children appended later still end up inside the
      // request because the node is shared, not copied.
      requestElement.AppendChild(SalesReceiptAdd);

      // AppendChild adds at the end, so the order of these calls is the order of the child
      // elements in the output.
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "TxnID", salesReceipt.TxnID, 1, job);
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "EditSequence", salesReceipt.EditSequence, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "CustomerRef", salesReceipt.Customer, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "ClassRef", salesReceipt.Class, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "TemplateRef", salesReceipt.Template, 3, job);
      AppendDate(xmlDoc, SalesReceiptAdd, "TxnDate", salesReceipt.TxnDate, 1, job);
      // On modify the RefNumber is always sent; on add it is sent only when the import setting
      // says to take transaction numbers from the file.
      if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
      {
        //Apply transaction no from file
        AppendString(xmlDoc, SalesReceiptAdd, "RefNumber", salesReceipt.RefNumber, 11, 1, job);
      }
      // BuildElement can return null, and only a non-null address block is appended; the same
      // check applies to the shipping address.
      XmlElement BillAddrElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", salesReceipt.BillAddr);
      if (BillAddrElement != null)
      {
        SalesReceiptAdd.AppendChild(BillAddrElement);
      }
      XmlElement ShipAddrElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", salesReceipt.ShipAddr);
      if (ShipAddrElement != null)
      {
        SalesReceiptAdd.AppendChild(ShipAddrElement);
      }
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "IsPending", salesReceipt.IsPending, 1, job);
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "CheckNumber", salesReceipt.CheckNumber, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "PaymentMethodRef", salesReceipt.PaymentMethod, 1, job);
      AppendDate(xmlDoc, SalesReceiptAdd, "DueDate", salesReceipt.DueDate, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "SalesRepRef", salesReceipt.SalesRep, 1, job);
      AppendDate(xmlDoc, SalesReceiptAdd, "ShipDate", salesReceipt.ShipDate, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "ShipMethodRef", salesReceipt.ShipMethod, 1, job);
      AppendString(xmlDoc, SalesReceiptAdd, "FOB", salesReceipt.FOB, 13, 1, job);
      
      AppendRef(xmlDoc, SalesReceiptAdd, "ItemSalesTaxRef", salesReceipt.ItemSalesTax, 1, job);
      AppendString(xmlDoc, SalesReceiptAdd, "Memo", salesReceipt.Memo, 4095, 1, job);
      AppendRef(xmlDoc, SalesReceiptAdd, "CustomerMsgRef", salesReceipt.CustomerMsg, 1, job);
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "IsToBePrinted", salesReceipt.IsToBePrinted, 1, job);
      AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "IsToBeEmailed", salesReceipt.IsToBeEmailed, 6, job);
      // IsTaxIncluded is written only when BuilderUtils reports tax-inclusive mode for the job,
      // which keeps the value from switching that feature on implicitly.
      if (BuilderUtils.IsTaxInclusiveOn(job))
      {
        //"If you do not have the Tax Inclusive feature turned on, and you specify a value for this field, 
        //QuickBooks will go ahead and create the sales receipt. The Tax Inclusive feature will be enabled implicitly"
        AppendStringWoCheck(xmlDoc, SalesReceiptAdd, "IsTaxIncluded", salesReceipt.IsTaxIncluded, 6, job);
      }

      if (BuilderUtils.IsUsingCustomerTaxCode(job))
      {
        //The "CustomerSalesTaxCodeRef" element can be used with a "SalesReceiptAdd/Mod" request 
        //only if the DoNotApplySalesTaxFromParentCustomer element under the SalesReceiptAdd 
        //aggregate is set to TRUE.  If DoNotApplySalesTaxFromParentCustomer is FALSE, 
        //a sales receipt will pickup the value from its parent customer record, 
        //resulting in the CustomerSalesTaxCodeRef being ignored.
        AppendRef(xmlDoc, SalesReceiptAdd, "CustomerSalesTaxCodeRef", salesReceipt.CustomerSalesTaxCode, 1, job);
      }

      AppendRef(xmlDoc, SalesReceiptAdd, "DepositToAccountRef", salesReceipt.DepositToAccount, 1, job);
      AppendString(xmlDoc, SalesReceiptAdd, "Other", salesReceipt.Other, 29, 6, job);
      // ExchangeRate is added only when multi-currency is on for the job.
      if (BuilderUtils.IsMultiCurrencyOn(job))
      {
        AppendString(xmlDoc, SalesReceiptAdd, "ExchangeRate", salesReceipt.ExchangeRate, 15, 8, job);
      }

      // A null SalesLines list is skipped by the null-conditional call. A line whose Item is null
      // is treated as a plain line rather than a group.
      salesReceipt.SalesLines?.ForEach((salesLine) =>
      {
        string transLineName;
        if (salesLine.Item != null && salesLine.Item.isGroup)
        {
          transLineName = addRq ? "SalesReceiptLineGroupAdd" : "SalesReceiptLineGroupMod";
        }
        else
        {
          transLineName = addRq ? "SalesReceiptLineAdd" : "SalesReceiptLineMod";
        }

        XmlElement salesLineElement = SalesLineTransformer.BuildElement(job, xmlDoc, transLineName, salesLine, addRq);
        SalesReceiptAdd.AppendChild(salesLineElement);
      });

      // Existing group lines are written as add or modify elements to match the request.
      salesReceipt.SalesItemGroupLines?.ForEach((salesGroupLine) =>
      {
        // Unlike the lines above, these are always written as group elements, and addRq is not
        // passed on to the builder here.
        XmlElement salesGroupLineElement = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "SalesReceiptLineGroupAdd" : "SalesReceiptLineGroupMod", salesGroupLine);
        SalesReceiptAdd.AppendChild(salesGroupLineElement);
      });

      LOG.Debug("successfully built request for sales receipt #{0}", new object[] { salesReceipt.RefNumber });

      return requestElement;
    }
  }
}
