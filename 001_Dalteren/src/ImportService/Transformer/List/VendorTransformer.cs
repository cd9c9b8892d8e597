/*
 * Turns a Vendor entity into a VendorAddRq or VendorModRq request element, choosing add when
 * ListID is null. Simple fields go through the inherited Append helpers. The vendor and ship
 * addresses are built by FieldAddrTransformer, and each additional contact by
 * FieldContactTransformer, before being attached. Children are appended in the order of the calls,
 * so moving a call changes their order in the output. Some content depends on the add or modify
 * choice: the note ID appears only on a modify, and the opening balance only on an add.
 */
using System.Xml;
using log4net;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Runtime.CompilerServices;
using System;
using ImportService.Helper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.List
{
    class VendorTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(VendorTransformer));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Vendor vendor = (Vendor)qbEntity;
            bool isAdd = vendor.ListID == null;
            LOG.Debug("BuildXML: start {0}, request id {1}, isAdd {2}", vendor.Name, vendor.RequestId, isAdd);
            XmlElement vendorrecord = xmlDoc.CreateElement(isAdd ? "VendorAddRq" : "VendorModRq");
            vendorrecord.SetAttribute("requestID", vendor.RequestId);

            // The same variable holds either VendorAdd or VendorMod, and every field below goes
            // into it whatever the mode.
            XmlElement VendorAdd = xmlDoc.CreateElement(isAdd ? "VendorAdd" : "VendorMod");
            vendorrecord.AppendChild(VendorAdd);
            AppendStringWoCheck(xmlDoc, VendorAdd, "ListID", vendor.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, VendorAdd, "EditSequence", vendor.EditSequence, 1, job);
            AppendString(xmlDoc, VendorAdd, "Name", vendor.Name, 41, 1, job);
            AppendString(xmlDoc, VendorAdd, "IsActive", vendor.IsActive, 5, 1, job);
            AppendRef(xmlDoc, VendorAdd, "ClassRef", vendor.Class, 12, job);
            AppendString(xmlDoc, VendorAdd, "CompanyName", vendor.CompanyName, 41, 1, job);
            AppendString(xmlDoc, VendorAdd, "Salutation", vendor.Salutation, 15, 1, job);
            AppendString(xmlDoc, VendorAdd, "FirstName", vendor.FirstName, 25, 1, job);
            AppendString(xmlDoc, VendorAdd, "MiddleName", vendor.MiddleName, 5, 1, job);
            AppendString(xmlDoc, VendorAdd, "LastName", vendor.LastName, 25, 1, job);
            AppendString(xmlDoc, VendorAdd, "JobTitle", vendor.JobTitle, 41, 12, job);

            // BuildElement returns null when no address part qualifies, so the vendor address is
            // appended only when something was built.
            var vendorAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "VendorAddr", vendor.VendorAddr);
            if (vendorAddr != null)
            {
                VendorAdd.AppendChild(vendorAddr);
            }
            // The ship address is gated by IsQualifiedRef with 11 instead of a plain null check.
            // It may be null here when no address part qualified.
            var shipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddr", vendor.ShipAddr);
            if (IsQualifiedRef(shipAddr, 11, job))
            {
                VendorAdd.AppendChild(shipAddr);
            }
            AppendString(xmlDoc, VendorAdd, "Phone", vendor.Phone, 21, 1, job);
            AppendString(xmlDoc, VendorAdd, "AltPhone", vendor.AltPhone, 21, 1, job);
            AppendString(xmlDoc, VendorAdd, "Fax", vendor.Fax, 21, 1, job);
            AppendString(xmlDoc, VendorAdd, "Email", vendor.Email, 1023, 1, job);
            AppendString(xmlDoc, VendorAdd, "Cc", vendor.Cc, 1023, 12, job);
            AppendString(xmlDoc, VendorAdd, "Contact", vendor.Contact, 41, 1, job);
            AppendString(xmlDoc, VendorAdd, "AltContact", vendor.AltContact, 41, 1, job);
            // The null-conditional call skips the loop entirely when AdditionalContacts is null.
            // Each contact produces its own AdditionalContactRef child, which is appended only if
            // IsQualifiedRef accepts it.
            vendor.AdditionalContacts?.ForEach(additionalContact =>
            {
                XmlElement additionalContactRef = Field.FieldContactTransformer.BuildElement(job, xmlDoc, "AdditionalContactRef", additionalContact);
                if (IsQualifiedRef(additionalContactRef, 12, job))
                { 
                    VendorAdd.AppendChild(additionalContactRef);
                }
            });
            AppendString(xmlDoc, VendorAdd, "NameOnCheck", vendor.NameOnCheck, 41, 1, job);
            AppendString(xmlDoc, VendorAdd, "AccountNumber", vendor.AccountNumber, 99, 1, job);
            AppendString(xmlDoc, VendorAdd, "Notes", vendor.Notes, 4095, 3, job);
            // A notes block is built only when note text exists; a NoteId on its own is not
            // enough.
            if (vendor.AdditionalNotes != null && !string.IsNullOrEmpty(vendor.AdditionalNotes.Note))
            {
                XmlElement additionalNotesRet = xmlDoc.CreateElement(isAdd ? "AdditionalNotesAdd" : "AdditionalNotesMod");
                // On a modify, the existing NoteID is written first so that the Note child follows
                // it; on an add, no ID is written. Example: ListID set and Note "x" give
                // AdditionalNotesMod containing NoteID, then Note.
                if (!isAdd)
                {
                    AppendStringWoCheck(xmlDoc, additionalNotesRet, "NoteID", vendor.AdditionalNotes.NoteId, 1, job);
                }
                AppendString(xmlDoc, additionalNotesRet, "Note", vendor.AdditionalNotes.Note, 4095, 1, job);
                if (IsQualifiedRef(additionalNotesRet, 12, job))
                {
                    VendorAdd.AppendChild(additionalNotesRet);
                }
            }
            AppendRef(xmlDoc, VendorAdd, "VendorTypeRef", vendor.VendorType, 1, job);
            AppendRef(xmlDoc, VendorAdd, "TermsRef", vendor.Terms, 1, job);
            AppendAmount(xmlDoc, VendorAdd, "CreditLimit", vendor.CreditLimit, 1, job);
            if (!String.IsNullOrEmpty(vendor.VendorTaxIdent))
            {
                // Any exception from appending the tax ID is logged and swallowed. The request is
                // still returned, just without a VendorTaxIdent child.
                try
                {
                    String taxIDStr = vendor.VendorTaxIdent;
                    AppendString(xmlDoc, VendorAdd, "VendorTaxIdent", taxIDStr, 15, 1, job);
                }
                catch (Exception e)
                {
                    LOG.Error("Vendor TaxIDStr TransForm error", e);
                }
            }
            AppendString(xmlDoc, VendorAdd, "IsVendorEligibleFor1099", vendor.IsVendorEligibleFor1099, 5, 1, job);
            // OpenBalance and OpenBalanceDate are sent only on an add. A modify never includes
            // them, even if the vendor holds values.
            if (isAdd)
            {
                AppendAmount(xmlDoc, VendorAdd, "OpenBalance", vendor.OpenBalance, 1, job);
                AppendDate(xmlDoc, VendorAdd, "OpenBalanceDate", vendor.OpenBalanceDate, 1, job);
            }
            AppendRef(xmlDoc, VendorAdd, "BillingRateRef", vendor.BillingRate, 8, job);
            AppendRef(xmlDoc, VendorAdd, "PrefillAccountRef", vendor.PrefillAccount, 8, job);
            AppendRef(xmlDoc, VendorAdd, "CurrencyRef", vendor.Currency, 8, job);
            LOG.Debug("BuildXML: done {0}", vendor.Name);
            return vendorrecord;
        }
    }
}
