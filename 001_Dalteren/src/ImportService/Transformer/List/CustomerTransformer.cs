/*
 * Turns a Customer entity into a customer add or modify request element and returns it without
 * attaching it to xmlDoc. Add is chosen when ListID is null, and that choice also sets the tag
 * names of the request, body and notes elements. The body's children are appended in a fixed
 * sequence, so moving a call changes where that element appears in the output. Addresses,
 * additional contacts and credit card data are built by the field transformers and are kept only
 * if non-null or if they pass IsQualifiedRef. The opening balance is added only for new customers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using log4net;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.List
{
    class CustomerTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CustomerTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Customer customer = (Customer)qbEntity;
            // Only null selects add mode. An empty-string ListID still produces a modify request.
            bool is_add_model = customer.ListID == null;

            LOG.Debug(MESSAGES.BEGIN_PROCESS, customer.Name, customer.RequestId, is_add_model);

            /* Build XML */

            System.Xml.XmlElement transaction = xmlDoc.CreateElement(is_add_model ? Constant.STR.InsertRequest : Constant.STR.ModRequest);
            transaction.SetAttribute(Constant.STR.requestID, customer.RequestId);

            // we implement only Add and Mod
            XmlElement CustomerAdd = xmlDoc.CreateElement(is_add_model ? Constant.STR.CustomerAdd : Constant.STR.CustomerMod);
            transaction.AppendChild(CustomerAdd);

            // ListID and EditSequence are appended in both modes. In add mode ListID is null here,
            // so whether an element appears is left to AppendStringWoCheck.
            AppendStringWoCheck(xmlDoc, CustomerAdd, Constant.STR.ListID, customer.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, CustomerAdd, Constant.STR.EditSequence, customer.EditSequence, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.Name, customer.Name, 41, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.IsActive, customer.IsActive, 5, 2, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.ClassRef, customer.Class, 1, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.ParentRef, customer.Parent, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.CompanyName, customer.CompanyName, 41, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.Salutation, customer.Salutation, 15, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.FirstName, customer.FirstName, 25, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.MiddleName, customer.MiddleName, 5, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.LastName, customer.LastName, 25, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.JobTitle, customer.JobTitle, 41, 1, job);

            // BuildElement can return null, and only non-null addresses are appended. The order
            // BillAddr, ShipAddr, ShipToAddr fixes their position among the children.
            XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Constant.STR.BillAddr, customer.BillAddr);
            if (BillAddr != null)
            {
                CustomerAdd.AppendChild(BillAddr);
            }

            XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Constant.STR.ShipAddr, customer.ShipAddr);
            if (ShipAddr != null)
            {
                CustomerAdd.AppendChild(ShipAddr);
            }

            XmlElement ShipToAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Constant.STR.QuickBooksShipToAddr, customer.ShipToAddr);
            if (ShipToAddr != null)
            {
                CustomerAdd.AppendChild(ShipToAddr);
            }

            AppendString(xmlDoc, CustomerAdd, Constant.STR.Phone, customer.Phone, 21, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.AltPhone, customer.AltPhone, 21, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.Fax, customer.Fax, 21, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.Email, customer.Email, 1023, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.QuickBooksCc, customer.Cc, 1023, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.QuickBooksContact, customer.Contact, 41, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.QuickBooksAltContact, customer.AltContact, 41, 1, job);

            // The null-conditional call skips the loop when the customer has no additional contact
            // list. For each contact, at most one branch applies, chosen by ContactName. A contact
            // named Labelemail takes customer.Email when Email is non-empty, and the cc, mobile,
            // other1 and other2 labels work the same way. A contact with a null or unmatched name
            // keeps its own ContactValue.
            customer.AdditionalContact?.ForEach(additionalContact => {
                // if additional contacts contain the AdditionalFields we combine it with the main fields

                if (additionalContact.ContactName != null && additionalContact.ContactName.Equals(Constant.STR.Labelemail ) && !string.IsNullOrEmpty(customer.Email))
                {
                    additionalContact.ContactValue = customer.Email;
                } else if (additionalContact.ContactName != null && additionalContact.ContactName.Equals(Constant.STR.Labelcc) && !string.IsNullOrEmpty(customer.Cc))
                {
                    additionalContact.ContactValue = customer.Cc;
                }
                else if (additionalContact.ContactName != null && additionalContact.ContactName.Equals(Constant.STR.Labelmobile) && !string.IsNullOrEmpty(customer.Mobile))
                {
                    additionalContact.ContactValue = customer.Mobile;
                }
                else if (additionalContact.ContactName != null && additionalContact.ContactName.Equals(Constant.STR.Labelother1) && !string.IsNullOrEmpty(customer.Other1))
                {
                    additionalContact.ContactValue = customer.Other1;
                }
                else if (additionalContact.ContactName != null && additionalContact.ContactName.Equals(Constant.STR.Labelother2) && !string.IsNullOrEmpty(customer.Other2))
                {
                    additionalContact.ContactValue = customer.Other2;
                }


                // Every contact is built, overridden or not, and is appended only if
                // IsQualifiedRef accepts it. Each accepted contact becomes its own child, in list
                // order.
                XmlElement AdditionalContactRef = FieldContactTransformer.BuildElement(job, xmlDoc, Constant.STR.QuickBooksAdditionalContactRef, additionalContact);
                if (IsQualifiedRef(AdditionalContactRef, 12, job))
                {
                    CustomerAdd.AppendChild(AdditionalContactRef);
                }
            });
            
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.CustomerTypeRef, customer.CustomerType, 1, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.TermsRef, customer.Terms, 1, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.SalesRepRef, customer.SalesRep, 1, job);
            // if existed, OpenBalance and OpenBalanceDate are used to set the opening balance of the customer’s A/R account.
            // New balances will subsequently be calculated by payment and invoice transactions, even if credits take the balance to a negative amount.
            if (is_add_model)
            {
                AppendAmount(xmlDoc, CustomerAdd, Constant.STR.OpenBalance, customer.OpenBalance, 1, job);
                AppendDate(xmlDoc, CustomerAdd, Constant.STR.OpenBalanceDate, customer.OpenBalanceDate, 1, job);
            }
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.SalesTaxCodeRef, customer.SalesTaxCode, 1, job);
            // Only ItemSalesTaxRef gets TOP_MOST_QBXML_VERSION as an extra argument.
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.ItemSalesTaxRef, customer.ItemSalesTax, 1, job, Constant.STR.TOP_MOST_QBXML_VERSION);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.ResaleNumber, customer.ResaleNumber, 21, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.AccountNumber, customer.AccountNumber, 21, 1, job);
            AppendAmount(xmlDoc, CustomerAdd, Constant.STR.CreditLimit, customer.CreditLimit, 1, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.PaymentMethodRef, customer.PaymentMethod, 1, job);

            // A null CreditCardInfo skips the field transformer entirely. A built element is
            // appended only if IsQualifiedRef accepts it.
            if (customer.CreditCardInfo != null) {
                XmlElement CreditCardInfo = FieldCreditCardTransformer.BuildElement(job, xmlDoc, Constant.STR.CreditCardInfo, customer.CreditCardInfo);
                if (IsQualifiedRef(CreditCardInfo, 3, job))
                {
                    CustomerAdd.AppendChild(CreditCardInfo);
                }
            }

            AppendString(xmlDoc, CustomerAdd, Constant.STR.JobStatus, customer.JobStatus, 21, 1, job);
            AppendDate(xmlDoc, CustomerAdd, Constant.STR.JobStartDate, customer.JobStartDate, 1, job);
            AppendDate(xmlDoc, CustomerAdd, Constant.STR.JobProjectedEndDate, customer.JobProjectedEndDate, 1, job);
            AppendDate(xmlDoc, CustomerAdd, Constant.STR.JobEndDate, customer.JobEndDate, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.JobDesc, customer.JobDesc, 99, 1, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.JobTypeRef, customer.JobType, 1, job);
            AppendString(xmlDoc, CustomerAdd, Constant.STR.Notes, customer.Notes, 4095, 3, job);
            // The notes element is created on every call with a mode-dependent tag, but it is
            // attached only when the condition below holds. Otherwise it is left unused and does
            // not appear in the output.
            XmlElement Notes = xmlDoc.CreateElement(is_add_model ? Constant.STR.CustomerAddNotes : Constant.STR.CustomerModNotes);
            // Additional notes require a non-null AdditionalNotes with a non-empty Note, and
            // IsQualifiedRef is asked about the notes element before any child is added.
            if (customer.AdditionalNotes != null && !String.IsNullOrEmpty(customer.AdditionalNotes.Note) && IsQualifiedRef(Notes, 12, job))
            { 
                if (!is_add_model)
                {
                    // In modify mode a fixed NoteID constant is written ahead of the note text, so
                    // the NoteID child precedes Note.
                    AppendStringWoCheck(xmlDoc, Notes, Constant.STR.NoteID, Constant.STR.QuickBooksNoteID, 1, job);
                }
                // append additional notes supported later version
                AppendString(xmlDoc, Notes, Constant.STR.Note, customer.AdditionalNotes.Note, 4095, 1, job);
                CustomerAdd.AppendChild(Notes);
            }
            // PreferredDeliveryMethod goes through AppendStringWoCheck with a level argument of 3,
            // unlike the AppendString calls for the other plain text fields.
            AppendStringWoCheck(xmlDoc, CustomerAdd, Constant.STR.PreferredDeliveryMethod, customer.PreferredDeliveryMethod, 3, job);

            // PriceLevelRef and CurrencyRef are the last children of the body, each with its own
            // level argument, 4 and 8.
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.PriceLevelRef, customer.PriceLevel, 4, job);
            AppendRef(xmlDoc, CustomerAdd, Constant.STR.CurrencyRef, customer.Currency, 8, job);

            LOG.Debug(MESSAGES.END_PROCESS, customer.Name);

            return transaction;
        }
    }
}
