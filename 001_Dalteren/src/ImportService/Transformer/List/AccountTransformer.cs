/*
 * Turns one account entity into an account add or modify request element for an import job.
 * Whether the record has a ListID picks add or modify. That choice sets the root and inner tag
 * names and decides whether AccountType is sent. Every field is then written under the inner
 * element through the inherited Append helpers, with debug log lines before and after.
 */
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    internal class AccountTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(AccountTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Account account = (Account)qbEntity;
            // A null ListID means the account is new, so the request is an add; any non-null
            // value, even an empty one, gives a modify.
            bool addRq = account.ListID == null;
            LOG.Debug("Start building xml for accunt {0}. RequestID:{1}, addRq:{2}", account.Name, account.RequestId, addRq);
            XmlElement rootElement = xmlDoc.CreateElement(addRq ? "AccountAddRq" : "AccountModRq");
            
            // The requestID attribute goes on the root element, not on the inner AccountAdd or
            // AccountMod element that holds the fields.
            rootElement.SetAttribute("requestID", account.RequestId);
            XmlElement accountAdd = xmlDoc.CreateElement(addRq ? "AccountAdd" : "AccountMod");
            rootElement.AppendChild(accountAdd);

            AppendStringWoCheck(xmlDoc, accountAdd, "ListID", account.ListID, 1, job);//Max length 36
            AppendStringWoCheck(xmlDoc, accountAdd, "EditSequence", account.EditSequence, 1, job);//Max length 16

            AppendString(xmlDoc, accountAdd, "Name", account.Name, 31, 1, job);//Max length 31
            AppendString(xmlDoc, accountAdd, "IsActive", account.IsActive, 5, 1, job);
            AppendRef(xmlDoc, accountAdd, "ParentRef", account.Parent, 1, job);
            // AccountType is written only on add requests, so a changed type on an existing
            // account is never sent.
            if (addRq)
            {
                AppendString(xmlDoc, accountAdd, "AccountType", account.AccountType, 50, 1, job);
            }
            AppendString(xmlDoc, accountAdd, "AccountNumber", account.AccountNumber, 7, 1, job);//Max length 7
            AppendString(xmlDoc, accountAdd, "BankNumber", account.BankNumber, 25, 1, job);
            AppendString(xmlDoc, accountAdd, "Desc", account.Description, 200, 1, job);
            AppendAmount(xmlDoc, accountAdd, "OpenBalance", account.OpenBalance, 1, job);//Max length 38,6
            AppendDate(xmlDoc, accountAdd, "OpenBalanceDate", account.OpenBalanceDate, 1, job);//Max length 10
            AppendRef(xmlDoc, accountAdd, "CurrencyRef", account.Currency, 8, job);//Max length 3

            LOG.Debug("Finished building xml for account {0}", account.Name);
            return rootElement;

        }
    }
}
