/*
 * Builds a vendor credit add or modify request element, with its expense and item lines, from a
 * VendorCredit entity. The header fields go in first, some only when the job's settings or the
 * request kind allow. Each line list is then turned into child elements by the line transformers
 * and appended after the header, in the order expense lines, item lines, group lines. The add or
 * modify choice made from TxnID carries down into every wrapper name and into the line builders.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using ImportService.Transformer.Field;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
	class VendorCreditTransformer : XMLTransformer
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(VendorCreditTransformer));

		public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			VendorCredit m_VendorCredit = (VendorCredit)qbEntity;

			bool addRq = m_VendorCredit.TxnID==null;

			LOG.Debug("Build Bill {0} RequestId = {1} with addRq = {2}", m_VendorCredit.RefNumber, m_VendorCredit.RequestId, addRq);

			/* Build QBXML */
			XmlElement bodyOfRq = xmlDoc.CreateElement(addRq?"VendorCreditAddRq":"VendorCreditModRq");
			bodyOfRq.SetAttribute("requestID", m_VendorCredit.RequestId);
			XmlElement VendorCreditAdd = xmlDoc.CreateElement(addRq?"VendorCreditAdd":"VendorCreditMod"); 
			bodyOfRq.AppendChild(VendorCreditAdd);

			AppendStringWoCheck(xmlDoc, VendorCreditAdd, "TxnID", m_VendorCredit.TxnID , 1, job);
			AppendStringWoCheck(xmlDoc, VendorCreditAdd, "EditSequence", m_VendorCredit.EditSequence ,1, job);
			AppendRef(xmlDoc, VendorCreditAdd, "VendorRef", m_VendorCredit.Vendor, 1, job);
			AppendRef(xmlDoc, VendorCreditAdd, "APAccountRef", m_VendorCredit.APAccount, 2, job);
			AppendDate(xmlDoc, VendorCreditAdd, "TxnDate", m_VendorCredit.TxnDate, 1, job);
			
			// RefNumber is written on every modify request, but on an add only when the import
			// setting says to take transaction numbers from the file.
			if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
				AppendString(xmlDoc, VendorCreditAdd, "RefNumber", m_VendorCredit.RefNumber, 20, 1, job);

			AppendString(xmlDoc, VendorCreditAdd, "Memo", m_VendorCredit.Memo, 4095, 1, job);
			
			// Tax and currency fields appear only when the matching BuilderUtils check on the job
			// passes.
			if (BuilderUtils.IsTaxInclusiveOn(job))
				AppendStringWoCheck(xmlDoc, VendorCreditAdd, "IsTaxIncluded", m_VendorCredit.IsTaxIncluded, 6, job, NORMAL_TAXLINE);
			if(BuilderUtils.IsUsingVendorTaxCode(job))
				AppendRef(xmlDoc, VendorCreditAdd, "SalesTaxCodeRef", m_VendorCredit.SalesTaxCode, 6, job, NORMAL_TAXLINE); 
			if(BuilderUtils.IsMultiCurrencyOn(job))
				AppendString(xmlDoc, VendorCreditAdd, "ExchangeRate", m_VendorCredit.ExchangeRate, 15, 8, job);

			// The null-conditional ForEach skips a null list, so an entity without expense lines
			// adds no expense elements.
			m_VendorCredit.ExpenseAccountLines?.ForEach(expenseAccountLine =>
			{
				var expenseACctLineWrapperName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
				var expenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, expenseACctLineWrapperName, expenseAccountLine, addRq);
				VendorCreditAdd.AppendChild(expenseAccountLineElement);
			});

			m_VendorCredit.ExpenseItemLines?.ForEach(itemLine =>
			{
				// An item line whose Item is a group gets a group wrapper; a null Item or a
				// non-group item keeps the plain item line wrapper.
				var itemLineWrapperName = (itemLine.Item != null && itemLine.Item.isGroup) ? (addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod") : // group line
						(addRq ? "ItemLineAdd" : "ItemLineMod"); // item line
				var itemLineElement = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, itemLineWrapperName, itemLine, addRq);
				VendorCreditAdd.AppendChild(itemLineElement);
			});

			// Entries in this list are wrapped as ItemGroupLineAdd or ItemGroupLineMod to match the request.
			m_VendorCredit.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
			{
				var itemGroupLineElement = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);
				VendorCreditAdd.AppendChild(itemGroupLineElement);
			});

			LOG.Debug("Done Build Bill {0}", m_VendorCredit.RefNumber);

			return bodyOfRq;
		}
	}
}
