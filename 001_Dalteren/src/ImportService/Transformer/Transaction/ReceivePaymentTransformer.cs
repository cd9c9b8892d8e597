/*
 * Builds the XML request element for one received payment, choosing an add request when the entity
 * has no TxnID and a modify request otherwise. BuildXML creates the request root with the
 * RequestId attribute and one body element. It fills that body with header fields through the
 * inherited Append helpers, then an optional credit card block, then one element per applied
 * transaction. Children are appended in call order, so moving a call changes the element order of
 * the output. The returned root is not attached to xmlDoc.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
	class ReceivePaymentTransformer : XMLTransformer
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(ReceivePaymentTransformer));

		public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			ReceivePayment entity = (ReceivePayment)qbEntity;

			// A null TxnID marks a payment to be created, and every later element name choice then
			// takes the Add variant. Any non-null id takes the Mod variant.
			var addRq = (entity.TxnID == null);

            LOG.Debug("BuildXML - Refnumber:{0} RequestId:{1} addRq:{2}", entity.RefNumber, entity.RequestId, addRq);

            XmlElement rootNode = xmlDoc.CreateElement(addRq ? Qbxml.ReceivePaymentAddRq : Qbxml.ReceivePaymentModRq);
			rootNode.SetAttribute(Qbxml.RequestIDAttr, entity.RequestId);
			
			XmlElement ReceivePaymentAdd = xmlDoc.CreateElement(addRq ? Qbxml.ReceivePaymentAdd : Qbxml.ReceivePaymentMod);
			rootNode.AppendChild(ReceivePaymentAdd);

			AppendStringWoCheck(xmlDoc, ReceivePaymentAdd, Qbxml.TxnID, entity.TxnID, 1, job);
			AppendStringWoCheck(xmlDoc, ReceivePaymentAdd, Qbxml.EditSequence, entity.EditSequence, 1, job);
			AppendRef(xmlDoc, ReceivePaymentAdd, Qbxml.CustomerRef, entity.Customer, 1, job);
			AppendRef(xmlDoc, ReceivePaymentAdd, Qbxml.ARAccountRef, entity.ARAccount, 1, job);
			AppendDate(xmlDoc, ReceivePaymentAdd, Qbxml.TxnDate, entity.TxnDate, 1, job);
			// RefNumber is sent on every modify request. On an add request it is sent only when
			// ApplyTxnNoFromFile is set; otherwise the number is left out.
			if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
				AppendString(xmlDoc, ReceivePaymentAdd, Qbxml.RefNumber, entity.RefNumber, 20, 1, job);
			AppendAmount(xmlDoc, ReceivePaymentAdd, Qbxml.TotalAmount, entity.TotalAmount, 8, job);
			if (BuilderUtils.IsMultiCurrencyOn(job))
				AppendString(xmlDoc, ReceivePaymentAdd, Qbxml.ExchangeRate, entity.ExchangeRate, 15, 8, job);
			AppendRef(xmlDoc, ReceivePaymentAdd, Qbxml.PaymentMethodRef, entity.PaymentMethod, 1, job);
			AppendString(xmlDoc, ReceivePaymentAdd, Qbxml.Memo, entity.Memo, Constants.QB_STRING_LENGTH_4095, 1, job);
			AppendRef(xmlDoc, ReceivePaymentAdd, Qbxml.DepositToAccountRef, entity.DepositToAccount, 1, job);

			if (entity.CreditCardTxnInfo != null)
			{
				// The input and result sub-elements are both built before the parent is judged.
				// The whole credit card block is attached only if IsQualifiedRef accepts it; if
				// not, the block is dropped and the rest of the payment is still built.
				XmlElement CreditCardTxnInfoNode = xmlDoc.CreateElement(addRq ? Qbxml.CreditCardTxnInfoAdd : Qbxml.CreditCardTxnInfoMod);
				XmlElement CreditCardTxnInputInfoNode = FieldCreditCardTransformer.BuildElement(job, xmlDoc, 
					addRq ? Qbxml.CreditCardTxnInputInfoAdd : Qbxml.CreditCardTxnInputInfoMod, 
					entity.CreditCardTxnInfo.CreditCardTxnInputInfo);
				XmlElement CreditCardTxnResultInfoNode = FieldCreditCardTransformer.BuildElement(job, xmlDoc, 
					addRq ? Qbxml.CreditCardTxnResultInfoAdd : Qbxml.CreditCardTxnResultInfoMod, 
					entity.CreditCardTxnInfo.CreditCardTxnResultInfo);
				CreditCardTxnInfoNode.AppendChild(CreditCardTxnInputInfoNode);
				CreditCardTxnInfoNode.AppendChild(CreditCardTxnResultInfoNode);

				if (IsQualifiedRef(CreditCardTxnInfoNode, 5f, job))
					ReceivePaymentAdd.AppendChild(CreditCardTxnInfoNode);
			}

			// IsAutoApply belongs to add requests only, so a modify request never carries it.
			if (addRq)
				AppendString(xmlDoc, ReceivePaymentAdd, Qbxml.IsAutoApply, entity.IsAutoApply, 5, 1, job);
            
			// AppliedToTxnAdd
			if (entity.AppliedToTxns != null)
			{
				// Each applied transaction becomes its own Add or Mod child, appended after all
				// header fields in list order. An empty list adds nothing.
				entity.AppliedToTxns.ForEach(delegate(FieldAppliedToTxn appliedTxn)
				{
					XmlElement AppliedToTxnAdd = xmlDoc.CreateElement(addRq ? Qbxml.AppliedToTxnAdd : Qbxml.AppliedToTxnMod);
					AppendStringWoCheck(xmlDoc, AppliedToTxnAdd, Qbxml.TxnID, appliedTxn.TxnID, 1, job);
					AppendAmount(xmlDoc, AppliedToTxnAdd, Qbxml.PaymentAmount, appliedTxn.Amount, 1, job);
					AppendAmount(xmlDoc, AppliedToTxnAdd, Qbxml.DiscountAmt, appliedTxn.DiscountAmount, 1, job);
					AppendRef(xmlDoc, AppliedToTxnAdd, Qbxml.DiscountAccountRef, appliedTxn.DiscountAccount, 1, job);
					AppendRef(xmlDoc, AppliedToTxnAdd, Qbxml.DiscountClassRef, appliedTxn.DiscountClass, 1, job);
					ReceivePaymentAdd.AppendChild(AppliedToTxnAdd);
				});
            }
            LOG.Debug("BuildXML - Refnumber:{0}", entity.RefNumber);
			return rootNode;
		}
	}
}
