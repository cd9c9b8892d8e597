/*
 * Turns one receive-payment entity into a QuickBooks request element. It builds an add request
 * when the entity has no TxnID and a modify request otherwise. BuildXML casts the entity, creates
 * the outer request and its body element, and then appends fields through the inherited
 * XMLTransformer helpers in a fixed order. After the fields come an optional credit-card block and
 * one element for each applied transaction. Settings and feature checks read from the job decide
 * whether RefNumber, ExchangeRate and IsAutoApply are written.
 */
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.Transaction
{
    class ReceivePaymentTransformer: XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ReceivePaymentTransformer));
        
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if the entity is not a ReceivePayment, so
            // callers must dispatch by entity type.
            ReceivePayment receivePayment = (ReceivePayment)qbEntity;
            //true is add, false is mod
            bool addRq = (receivePayment.TxnID == null)?true:false;
            LOG.Debug("Receive Payment ref number: {0}; request Id: {1}; add (true/false): {2}", 
                receivePayment.RefNumber, receivePayment.RequestId, addRq);
            
            // The requestID attribute carries the entity's RequestId onto the outer element.
            XmlElement receivePaymentQ = xmlDoc.CreateElement (addRq ? "ReceivePaymentAddRq" : "ReceivePaymentModRq");
            receivePaymentQ.SetAttribute ("requestID", receivePayment.RequestId);
            
            // The variable is named for the add case but holds the Mod element on modify. Every
            // field below is appended to it in call order, so reordering these calls reorders the
            // XML children.
            XmlElement ReceivePaymentAdd= xmlDoc.CreateElement (addRq ? "ReceivePaymentAdd" : "ReceivePaymentMod");
            receivePaymentQ.AppendChild(ReceivePaymentAdd);
            // On an add request TxnID is null by definition of addRq, so only a modify request has
            // a value to append here.
            AppendStringWoCheck (xmlDoc, ReceivePaymentAdd, "TxnID", receivePayment.TxnID, 1, job, ImportConstants.ERROR_LOG);
            AppendStringWoCheck (xmlDoc, ReceivePaymentAdd, "EditSequence", receivePayment.EditSequence, 1, job, ImportConstants.ERROR_LOG);
            
            AppendRef (xmlDoc, ReceivePaymentAdd, "CustomerRef", receivePayment.Customer, 1, job, ImportConstants.ERROR_LOG);
            AppendRef(xmlDoc, ReceivePaymentAdd, "ARAccountRef", receivePayment.ARAccount, 1, job, ImportConstants.ERROR_LOG);
            // RefNumber is written when the import setting asks for numbers from the file, or
            // always on modify. For example, an add request with ApplyTxnNoFromFile false leaves
            // RefNumber out entirely.
            AppendDate (xmlDoc, ReceivePaymentAdd, "TxnDate", receivePayment.TxnDate, 1, job, ImportConstants.ERROR_LOG);
            
            //According to SDK spec: "30 The receive payment transaction number (aka the Ref No.). When adding or modifying, 
            //the QuickBooks QuickBooks user interface can automatically generate TxnID, so this field is optional."
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString (xmlDoc, ReceivePaymentAdd, "RefNumber", receivePayment.RefNumber, 20, 1, job, ImportConstants.ERROR_LOG);
            
            AppendAmount (xmlDoc, ReceivePaymentAdd, "TotalAmount", receivePayment.TotalAmount, 8, job, ImportConstants.ERROR_LOG);
            
            // ExchangeRate is emitted only when the job reports multi-currency as on. Otherwise
            // the value from the file is ignored.
            if (BuilderUtils.IsMultiCurrencyOn(job))
                AppendString (xmlDoc, ReceivePaymentAdd, "ExchangeRate", receivePayment.ExchangeRate, 15, 8, job, ImportConstants.ERROR_LOG);

            AppendRef(xmlDoc, ReceivePaymentAdd, "PaymentMethodRef", receivePayment.PaymentMethod, 1, job, ImportConstants.ERROR_LOG);
            AppendString (xmlDoc, ReceivePaymentAdd, "Memo", receivePayment.Memo, 4095, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, ReceivePaymentAdd, "DepositToAccountRef", receivePayment.DepositToAccount, 1, job, ImportConstants.ERROR_LOG);
            
            // Both credit-card sub-elements are built and placed under a wrapper. The wrapper is
            // attached only if IsQualifiedRef accepts it, so a rejected block is silently dropped.
            // On modify, the sub-element names carry no Mod suffix.
            if (receivePayment.CreditCardTxnInfo != null)
            {
                XmlElement CreditCardTxnInfo = xmlDoc.CreateElement(addRq ? "CreditCardTxnInfoAdd" : "CreditCardTxnInfoMod");
                XmlElement CreditCardTxnInputInfo = FieldCreditCardTransformer.BuildElement(job, xmlDoc, addRq ? "CreditCardTxnInputInfoAdd" : "CreditCardTxnInputInfo",
                                                                     receivePayment.CreditCardTxnInfo.CreditCardTxnInputInfo);
                XmlElement CreditCardTxnResultInfo = FieldCreditCardTransformer.BuildElement(job, xmlDoc, addRq ? "CreditCardTxnResultInfoAdd" : "CreditCardTxnResultInfo",
                                                                      receivePayment.CreditCardTxnInfo.CreditCardTxnResultInfo);
                
                CreditCardTxnInfo.AppendChild (CreditCardTxnInputInfo);
                CreditCardTxnInfo.AppendChild (CreditCardTxnResultInfo);
                
                if(IsQualifiedRef(CreditCardTxnInfo, 5f, job, ImportConstants.ERROR_LOG))
                    ReceivePaymentAdd.AppendChild(CreditCardTxnInfo);
            }
            
            // IsAutoApply is written only for add requests. A modify request never sends it, even
            // when the entity has a value.
            if (addRq)
                AppendString (xmlDoc, ReceivePaymentAdd, "IsAutoApply", receivePayment.IsAutoApply, 5, 1, job, ImportConstants.ERROR_LOG);

            // A null AppliedToTxns list is skipped by the null-conditional call. Otherwise each
            // entry yields one element, appended after every field above.
            receivePayment.AppliedToTxns?.ForEach(delegate(FieldAppliedToTxn appliedTxn){
                XmlElement AppliedToTxn = xmlDoc.CreateElement (addRq ? "AppliedToTxnAdd" : "AppliedToTxnMod");
                AppendStringWoCheck (xmlDoc, AppliedToTxn, "TxnID", appliedTxn.TxnID, 1, job, ImportConstants.ERROR_LOG);
                AppendAmount (xmlDoc, AppliedToTxn, "PaymentAmount", appliedTxn.Amount, 1, job, ImportConstants.ERROR_LOG);
                AppendAmount (xmlDoc, AppliedToTxn, "DiscountAmount", appliedTxn.DiscountAmount, 1, job, ImportConstants.ERROR_LOG);
                AppendRef(xmlDoc, AppliedToTxn, "DiscountAccountRef", appliedTxn.DiscountAccount, 1, job, ImportConstants.ERROR_LOG);
                AppendRef(xmlDoc, AppliedToTxn, "DiscountClassRef", appliedTxn.DiscountClass, 1, job, ImportConstants.ERROR_LOG);
                ReceivePaymentAdd.AppendChild(AppliedToTxn);
                }
            );

            LOG.Debug("Finish Receive Payment ref number: {0}", receivePayment.RefNumber);
            
            // The returned element belongs to xmlDoc but is not yet inserted into it, so the
            // caller must append it.
            return receivePaymentQ;
        }
    }
}
