/*
 * Turns an Account entity into one add or modify request element for the caller's XmlDocument.
 * BuildXML chooses add when the entity has no ListID and modify otherwise. It wraps an inner
 * AccountAdd or AccountMod element in the request, then fills that inner element field by field
 * through the inherited Append helpers, passing the job to each. The request element is returned
 * without being attached to the document.
 */
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    class AccountTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(AccountTransformer));

        public static XmlElement BuildXML(ImportJob job,  XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Account m_Account = (Account)qbEntity;
            // A null ListID selects an add request; any non-null ListID, even an empty string,
            // selects a modify request.
            bool addRq = m_Account.ListID == null;

            LOG.Debug("Build Account {0} RequestId = {1} with addRq = {2}", m_Account.Name, m_Account.RequestId, addRq);

            //Build QBXML
            XmlElement bodyOfRq = xmlDoc.CreateElement(addRq ? "AccountAddRq" : "AccountModRq");
            bodyOfRq.SetAttribute("requestID", m_Account.RequestId);
            XmlElement Account = xmlDoc.CreateElement(addRq ? "AccountAdd" : "AccountMod");
            bodyOfRq.AppendChild(Account);

            AppendStringWoCheck(xmlDoc, Account, "ListID", m_Account.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, Account, "EditSequence", m_Account.EditSequence, 1, job);
            AppendString(xmlDoc, Account, "Name", m_Account.Name, 31, 1, job);
            AppendString(xmlDoc, Account, "IsActive", m_Account.IsActive, 5, 1, job);
            AppendRef(xmlDoc, Account, "ParentRef", m_Account.Parent, 1, job);

            // AccountType is written only on add requests, so a modify request never carries it.
            if (addRq)
                AppendString(xmlDoc, Account, "AccountType", m_Account.AccountType, 50, 1, job);

            AppendString(xmlDoc, Account, "AccountNumber", m_Account.AccountNumber, 7, 1, job);
            AppendString(xmlDoc, Account, "BankNumber", m_Account.BankNumber, 25, 1, job);
            AppendString(xmlDoc, Account, "Desc", m_Account.Description, 200, 1, job);
            AppendAmount(xmlDoc, Account, "OpenBalance", m_Account.OpenBalance, 1, job);
            AppendDate(xmlDoc, Account, "OpenBalanceDate", m_Account.OpenBalanceDate, 1, job);
            AppendRef(xmlDoc, Account, "CurrencyRef", m_Account.Currency, 8, job);

            LOG.Debug("Done Build Account {0}", m_Account.Name);

            return bodyOfRq;
        }
    }
}
