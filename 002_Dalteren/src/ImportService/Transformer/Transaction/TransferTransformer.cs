/*
 * Converts a Transfer entity into one transfer request element, choosing the add or modify element
 * names by whether TxnID is null. BuildXML appends the identifiers, date, source and destination
 * account references, class, amount and memo in the layout order above. These go through helpers
 * from the XMLTransformer base, and the outer element is returned unattached for the caller to
 * place.
 */
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using LiteDB;
using ImportService.Transformer;

namespace ImportService.Transformer.Transaction
{
	class TransferTransformer : XMLTransformer 
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(TransferTransformer));

		/* build XML for QB 
			<TransferAddRq requestID="">
			<TransferAdd>
			<TxnID/>
			<EditSequence/>
			<TxnDate/>
			<TransferFromAccountRef>
			<ListID| 
			<FullName>
			</TransferFromAccountRef>
			<TransferToAccountRef>
			<ListID| 
			<FullName>
			</TransferToAccountRef>
			<ClassRef>
			<ListID | 
			<FullName>
			</ClassRef>
			<Amount/>
			<Memo/>
		    </TransferAdd>
			</TransferAddRq>
		 */
		
		public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			// The cast requires a Transfer. Every field below uses REQRESP_NOCHECK, and none is
			// conditional on job settings.
			Transfer transfer = (Transfer) qbEntity;
			bool addRq = transfer.TxnID == null;

			LOG.Debug(Messages.DEBUG_BUILDER_ENTRY_QBENTITY, transfer.RefNumber, transfer.RequestId, addRq);

			XmlElement request = xmlDoc.CreateElement(addRq ? Messages.XML_TRANSFER_ADDRQ : Messages.XML_TRANSFER_MODRQ);
			request.SetAttribute(Messages.XML_REQUESTID, transfer.RequestId);

			XmlElement TransferAdd = xmlDoc.CreateElement(addRq ? Messages.XML_TRANSFER_ADD : Messages.XML_TRANSFER_MOD);
			request.AppendChild(TransferAdd);

			AppendStringWoCheck(xmlDoc, TransferAdd, Messages.XML_TXNID, transfer.TxnID, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			AppendStringWoCheck(xmlDoc, TransferAdd, Messages.XML_E_SEQUENCE, transfer.EditSequence, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			AppendDate(xmlDoc, TransferAdd, Messages.XML_TXNDATE, transfer.TxnDate, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			// The source account is appended before the destination account; swapping these calls
			// would swap the two children in the output.
			AppendRef(xmlDoc, TransferAdd, Messages.XML_TRANSFERFROMACCOUNTREF, transfer.TransferFromAccount, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			AppendRef(xmlDoc, TransferAdd, Messages.XML_TRANSFERTOACCOUNTREF, transfer.TransferToAccount, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			AppendRef(xmlDoc, TransferAdd, Messages.XML_CLASSREF, transfer.Class, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			// Amount is the only value here sent through AppendAmount; Memo is limited by
			// XML_MEMO_MAX_LENGTH.
			AppendAmount(xmlDoc, TransferAdd, Messages.XML_AMOUNT, transfer.Amount, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);
			AppendString(xmlDoc, TransferAdd, Messages.XML_MEMO, transfer.Memo, Messages.XML_MEMO_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_Transfer);

			LOG.Debug(Messages.DEBUG_BUILDER_EXIT_QBENTITY, transfer.RefNumber);
			return request;
		}
		
	}
}
