/*
 * Converts a SalesReceipt entity into one sales receipt request element, using the add names when
 * TxnID is null and the modify names otherwise. BuildXML creates the outer request and its inner
 * element. It then appends header fields, the bill and ship addresses, the tax and currency fields
 * that depend on job settings, and last one child per sales line and per item group line. The
 * field helpers it calls unqualified come from the XMLTransformer base, while
 * FieldAddrTransformer, SalesLineTransformer and SalesGroupLineTransformer build the nested parts.
 * Elements are created in the caller's XmlDocument but never attached to it.
 */
using System;
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using LiteDB;
using ImportService.Transformer;

namespace ImportService.Transformer.Transaction
{
	class SalesReceiptTransformer : XMLTransformer 
	{
		/// <summary>
		/// One logger shared by every call, used only for the entry and exit debug lines.
		/// </summary>
		private static JobLogger LOG = JobLogger.getLogger(typeof(SalesReceiptTransformer));

		/* build XML for QB
			<SalesReceiptAddRq requestID="">
			<SalesReceiptAdd>
			<CustomerRef>
			<ListID> | 
			<FullName>
			</CustomerRef>
			<ClassRef>
			<ListID> | 
			<FullName>
			</ClassRef>
			<TemplateRef>
			<ListID> | 
			<FullName>
			</TemplateRef>
			<TxnDate/>
			<RefNumber/>
			<BillAddress>
			<Addr1/>
			<Addr2/>
			<Addr3/>
			<Addr4/>
			<Addr5/>
			<City/>
			<State/>
			<PostalCode/>
			<Country/>
			<Note/>
			</BillAddress>
			<ShipAddress>                   <Same as BillAddress>
			</ShipAddress>
			<IsPending/>
			<CheckNumber/>
			<PaymentMethodRef>
			<ListID> | 
			<FullName>
			</PaymentMethodRef>
			<DueDate/>
			<SalesRepRef>
			<ListID> | 
			<FullName>
			</SalesRepRef>
			<ShipDate/>
			<ShipMethodRef>
			<ListID> | 
			<FullName>
			</ShipMethodRef>
			<FOB/>
			<ItemSalesTaxRef>
			<ListID> | 
			<FullMae>
			</ItemSalesTaxRef>
			<Memo/>
			<CustomerMsgRef>
			<ListID>
			<FullMae>
			</CustomerMsgRef>
			<IsToBePrinted/>
			<IsToBeEmailed/>
			<IsTaxIncluded/>
			<CustomerSalesTaxCodeRef>
			<ListID>
			<FullName>
			</CustomerSalesTaxCodeRef>
			<DepositToAccountRef>
			<ListID>|
			<FullName>
			</DepositToAccountRef>
			<Other/>
			<ExchangeRate/>
			<SalesReceiptLineAdd>
			<ItemRef>
            <ListID> | 
            <FullName>
            </ItemRef>
			<Desc/>
			<Amount/>
			<Quantity/>
			<Rate/>
			<RatePercent/>
			<ClassRef>
			<ListID> | 
			<FullName>
			</ClassRef>
			<ServiceDate/>
			<SalesTaxCodeRef>
			<ListID> | 
			<FullName>
			</SalesTaxCodeRef>
			<Other1/>
			<Other2/>
			<IsTaxable/>
			</SalesReceiptLineAdd>
			<SalesReceiptLineGroupAdd>
			<ItemGroupRef>
			<ListID> | 
			<FullName>
			</ItemGroupRef>
			<Desc/>
			<Quantity/>
			<Unit/>
			<IsPrintItemsInGroup/>
			<InventorySiteRef>
			<ListID> | 
			<FullName>
			</InventorySiteRef>
			<InventorySiteLocationRef>
			<ListID> | 
			<FullName>
			</InventorySiteLocationRef>
			</SalesReceiptLineGroupAdd>
			</SalesReceiptAdd>
			</SalesReceiptAddRq>
		*/
		
		public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			// The cast requires a SalesReceipt; any other QBEntity subtype throws
			// InvalidCastException here.
			SalesReceipt salesReceipt = (SalesReceipt) qbEntity;
			// A null TxnID selects the add element names throughout, and any TxnID selects the
			// modify names, including for the nested lines.
			bool addRq = salesReceipt.TxnID == null;

			LOG.Debug(Messages.DEBUG_BUILDER_ENTRY_QBENTITY, salesReceipt.RefNumber, salesReceipt.RequestId, addRq);

			// The same flag picks the outer and the inner element name, so the two always match;
			// the entity's RequestId is copied onto the outer element.
			XmlElement request = xmlDoc.CreateElement(addRq ? Messages.XML_SALESRECEIPT_ADDRQ : Messages.XML_SALESRECEIPT_MODRQ);
			request.SetAttribute(Messages.XML_REQUESTID, salesReceipt.RequestId);

			XmlElement SalesReceiptAdd = xmlDoc.CreateElement(addRq ? Messages.XML_SALESRECEIPT_ADD : Messages.XML_SALESRECEIPT_MOD);
			// The correlation attribute is added only to new receipts that carry custom fields.
			// Its value is "{" plus the first 23 characters of a fresh GUID in its default
			// hyphenated form, which are its first four groups, for example
			// "{1b4e28ba-2fa1-11d2-883f". Each add request therefore gets a different value.
			if (salesReceipt.CustomFields != null && addRq) {
				SalesReceiptAdd.SetAttribute (Messages.XML_CORREL_ID, "{" + Guid.NewGuid ().ToString ().Substring (0, 23));
			}
			// Despite its name, this variable holds the modify element on a modify request.
			request.AppendChild(SalesReceiptAdd);

			// Each call appends after the previous one, so this call order fixes the child order.
			// It follows the layout above, with TxnID and EditSequence placed ahead of it.
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_TXNID, salesReceipt.TxnID, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_E_SEQUENCE, salesReceipt.EditSequence, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_CUSTOMERREF, salesReceipt.Customer, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_CLASSREF, salesReceipt.Class, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_TEMPLATEREF, salesReceipt.Template, Messages.REQRESP_NOCHECK_ENHANCED_LIMIT_QTY, job, Messages.ERR_LABEL_SalesReceipt);
			AppendDate(xmlDoc, SalesReceiptAdd, Messages.XML_TXNDATE, salesReceipt.TxnDate, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			// A modify request always writes RefNumber, but an add request does so only when
			// ApplyTxnNoFromFile is on. For example, an add with the setting off is sent with no
			// RefNumber element, while a modify with the setting off still carries it.
			if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
				AppendString(xmlDoc, SalesReceiptAdd, Messages.XML_REFNO, salesReceipt.RefNumber, Messages.XML_REFNO_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);

			// An address is appended only when the builder returns an element; a null result
			// leaves that address out entirely.
			XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Messages.XML_BIL_ADDRESS, salesReceipt.BillAddr);
			if(BillAddr != null)
				SalesReceiptAdd.AppendChild(BillAddr);
			XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Messages.XML_SHIP_ADDRESS, salesReceipt.ShipAddr);
			if (ShipAddr != null)
				SalesReceiptAdd.AppendChild(ShipAddr);
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_IS_PENDING, salesReceipt.IsPending, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_CHECKNO, salesReceipt.CheckNumber, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_PAYMENTMETHODREF, salesReceipt.PaymentMethod, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendDate(xmlDoc, SalesReceiptAdd, Messages.XML_DUEDATE, salesReceipt.DueDate, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_SALESREPREF, salesReceipt.SalesRep, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendDate(xmlDoc, SalesReceiptAdd, Messages.XML_SHIPDATE, salesReceipt.ShipDate, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_SHIPMETHODREF, salesReceipt.ShipMethod, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendString(xmlDoc, SalesReceiptAdd, Messages.XML_FOB, salesReceipt.FOB, Messages.XML_FOB_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_ITEMSALESTAXREF, salesReceipt.ItemSalesTax, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendString(xmlDoc, SalesReceiptAdd, Messages.XML_MEMO, salesReceipt.Memo, Messages.XML_MEMO_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_CUSTOMERMSGREF, salesReceipt.CustomerMsg, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_IS_TO_BE_PRINTED, salesReceipt.IsToBePrinted, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			// IsToBeEmailed, and below it IsTaxIncluded and Other, pass REQRESP_NO_ABORT instead
			// of the REQRESP_NOCHECK used by most fields.
			AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_IS_TO_BE_EMAILED, salesReceipt.IsToBeEmailed, Messages.REQRESP_NO_ABORT, job, Messages.ERR_LABEL_SalesReceipt);

			// Determine if Tax Inclusive is On
			if(BuilderUtils.IsTaxInclusiveOn(job))
				AppendStringWoCheck(xmlDoc, SalesReceiptAdd, Messages.XML_IS_TAX_INCLUDED, salesReceipt.IsTaxIncluded, Messages.REQRESP_NO_ABORT, job, Messages.ERR_LABEL_SalesReceipt);

			// Determine if Custom Template using Customer Tax Code
			if (BuilderUtils.IsUsingCustomerTaxCode (job)) {
				// When the check is false, the entity's CustomerSalesTaxCode is not written at
				// all.
				AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_CUSTOMERSALESTAXCODEREF, salesReceipt.CustomerSalesTaxCode, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			}

			AppendRef(xmlDoc, SalesReceiptAdd, Messages.XML_DEPOSITTOACCOUNTREF, salesReceipt.DepositToAccount, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_SalesReceipt);
			AppendString(xmlDoc, SalesReceiptAdd, Messages.XML_OTHER, salesReceipt.Other, Messages.XML_OTHER_MAX_LENGTH, Messages.REQRESP_NO_ABORT, job, Messages.ERR_LABEL_SalesReceipt);					
			// ExchangeRate is written only when multi-currency is on for the job, with its own max
			// length and the REQRESP_NO_OVER_BOUND_VALUE mode.
			if(BuilderUtils.IsMultiCurrencyOn(job))
				AppendString(xmlDoc, SalesReceiptAdd, Messages.XML_EXCHANGE_RATE, salesReceipt.ExchangeRate, Messages.XML_EXCHANGE_RATE_MAX_LENGTH, Messages.REQRESP_NO_OVER_BOUND_VALUE, job, Messages.ERR_LABEL_SalesReceipt);

			// A null SalesLines list adds no lines. Otherwise each line is appended in list order
			// after every header field.
			if (salesReceipt.SalesLines != null) {
				salesReceipt.SalesLines.ForEach(salesLine =>
				{
					// The name depends on whether the line's item is a group and whether this is
					// an add. For example, a group item in a modify request gives
					// XML_MOD_SALESLINEGROUP, and a line with a null Item counts as a plain line,
					// giving XML_ADD_SALESLINE on an add.
					string node = salesLine.Item != null && salesLine.Item.isGroup ? addRq ? Messages.XML_ADD_SALESLINEGROUP : Messages.XML_MOD_SALESLINEGROUP : addRq ? Messages.XML_ADD_SALESLINE : Messages.XML_MOD_SALESLINE;
					XmlElement SalesLineNode = SalesLineTransformer.BuildElement(job, xmlDoc, node, salesLine, addRq);		
					SalesReceiptAdd.AppendChild(SalesLineNode);
				});
			}

			// These group lines use the add or modify group-line element name to match the
			// request.
			if (salesReceipt.SalesItemGroupLines != null) {
				// These come after every entry of SalesLines. Unlike the line builder, this
				// builder gets only the element name and no addRq flag.
				salesReceipt.SalesItemGroupLines.ForEach(salesGroupLine =>
				{
					XmlElement SalesGroupNode = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? Messages.XML_ADD_SALESLINEGROUP : Messages.XML_MOD_SALESLINEGROUP, salesGroupLine);
					SalesReceiptAdd.AppendChild(SalesGroupNode);
				});
			}

			LOG.Debug(Messages.DEBUG_BUILDER_EXIT_QBENTITY, salesReceipt.RefNumber);
			// The returned request is still unattached in xmlDoc, so the caller must append it to
			// place it in the document.
			return request;
		}
		
	}
}
