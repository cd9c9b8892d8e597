/*
 * Converts the first mapped vendor row of an import message into a Vendor object, reusing an
 * existing record when one is found so the row becomes an update. It looks the vendor up by name,
 * and under the insert-or-update list strategy falls back to a lookup by ID. A found record is
 * deserialized and then has its fields overwritten from the row. Reference fields such as class,
 * vendor type, terms, account and currency go through their field builders, which share one
 * BuilderContext re-initialised for each value. Warnings are copied onto the row, and any
 * execution error aborts the conversion with ImportException.
 */
using System;
using System.Collections.Generic;

using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

using static ImportService.Builder.Field.CustomFieldBuilder;
using static ImportService.Builder.Field.FieldAccountBuilder;
using static ImportService.Builder.Field.FieldClassBuilder;
using static ImportService.Builder.Field.FieldCurrencyBuilder;
using static ImportService.Builder.Field.FieldEntityRefBuilder;
using static ImportService.Builder.Field.FieldTermsBuilder;
using static ImportService.Builder.Field.FieldVendorTypeBuilder;
using static ImportService.Helper.BuilderUtils;
using static ImportService.Helper.ErrorConstants;
using static ImportService.Helper.EnumConverterHelper;
using static Dalteren.Common.QbXmlUtils;
namespace ImportService.Builder.List
{
    /// <summary>
    /// Holds no instance state, and all work happens in the static GetQBEntity.
    /// </summary>
    internal class VendorBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(VendorBuilder));

        /// <summary>
        /// Only priverioEntities[0] is read; an empty list throws before any lookup. The stop check runs
        /// first so a stopped job does no lookup work.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // interrupt check, for quick respond
            if (job.IsStopped) { throw new ImportInterruptedException(); }

            // only process first mapping instance
            VendorEntity vendor = (VendorEntity)priverioEntities[0];
            LOG.Debug("Converting Mapping Vendor: {0}, rowNumber: {1}, messageId: {2}", vendor.Name, vendor.RowNumber, messageId);
            // the return PRIVERIO object
            Vendor priverioVendor = null;
            // Builder Context manages errors, warnings, etc
            BuilderContext builderContext = new BuilderContext(vendor.RowNumber)
            {
                LineNumber = vendor.RowNumber,
            };
            // A missing name is recorded as an error, but conversion goes on, so errors from the
            // other fields are collected before the single ImportException at the end.
            if (string.IsNullOrEmpty(vendor.Name))
            {
                builderContext.CreateAndAddError(ERR_DATA_REQ, errors[ERR_DATA_REQ], TXT_VENDOR_NAME, true);
                LOG.Debug("Required field -  missing or blank, rowNumber: {0}, messageId: {1}", vendor.RowNumber);
            }
            // Init points the shared context at the name for the lookup that follows. Later Init
            // calls re-point it at each reference value in turn.
            builderContext.Init(vendor.Name, null, "", false);
            // Check if we need to lookup by ID.
            String qbResponse = FetchEntityByRegex(builderContext, Dalteren.PRIVERIO.EntityType.Vendor);
            // An empty listId means the name lookup found nothing.
            String listId = ProcessResponseForTag(qbResponse, QBXML_LIST_ID);
            // A second lookup by the row's Id is tried only under the insert-or-update strategy.
            // It replaces qbResponse, so the deserialization below reads whichever response
            // produced the ID.
            if (job.JobContext.ImportSetting.ListInsertStrategy == SettingConstants.SETTING_LIST_INSERT_UPDATE && string.IsNullOrEmpty(listId))
            {
                qbResponse = FindListById(XmlConstants.VENDOR, vendor.Id);
                listId = ProcessResponseForTag(qbResponse, QBXML_LIST_ID);
            }
            if (!string.IsNullOrEmpty(listId))
            {
                // The VendorRet element of the response is deserialized into the existing vendor.
                // If the element is missing, priverioVendor stays null and the row is treated as
                // new.
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Vendor));
                var reader = GetXMLReader(qbResponse, QBXML_VENDOR_RET);
                priverioVendor = reader != null ? (Vendor)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (priverioVendor != null)
                {
                    // Records in the context that this row updates an existing vendor.
                    builderContext.ImportType = "Update";
                    LOG.Debug("Vendor {0} already exists, rowNumber: {1}", vendor.Name, vendor.RowNumber);
                }
            }
            // Receives the found vendor, or null when none was found. A true result stops this row
            // with DuplicateEntityException before any field is set.
            if (CheckAndAlertDuplicateList(job.JobContext, priverioVendor))
            {
                LOG.Debug("Duplicate Vendors, rowNumber: {0}", vendor.RowNumber);
                throw new DuplicateEntityException();
            }
            // A fetched vendor keeps any properties that are not assigned below, and a new Vendor
            // is created only when nothing was found.
            priverioVendor = priverioVendor ?? new Vendor();
            // The same request ID is later passed to the custom field list so its entries carry it
            // too.
            priverioVendor.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            priverioVendor.Name = vendor.Name;
            // Field Mapping
            priverioVendor.Class = FieldClassBuilder.GetField(job, builderContext.Init(vendor.Class, null, "", false));
            priverioVendor.CompanyName = vendor.CompanyName;
            priverioVendor.Salutation = vendor.Salutation;
            priverioVendor.FirstName = vendor.FirstName;
            priverioVendor.MiddleName = vendor.MiddleName;
            priverioVendor.LastName = vendor.LastName;
            priverioVendor.IsActive = BooleanString(vendor.IsActive);
            priverioVendor.JobTitle = vendor.JobTitle;
            FieldAddr vendorAddr = new FieldAddr(vendor.VendorAddressLine1, vendor.VendorAddressLine2, vendor.VendorAddressLine3,
                null, vendor.VendorAddressCity, vendor.VendorAddressState, vendor.VendorAddressCountry, vendor.VendorAddressPostalCode);
            priverioVendor.VendorAddr = vendorAddr;
            FieldAddr shipAddr = new FieldAddr(vendor.ShipAddressLine1, vendor.ShipAddressLine2, vendor.ShipAddressLine3,
                null, vendor.ShipAddressCity, vendor.ShipAddressState, vendor.ShipAddressCountry, vendor.ShipAddressPostalCode);
            priverioVendor.ShipAddr = shipAddr;
            priverioVendor.Phone = vendor.Phone;
            priverioVendor.AltPhone = vendor.AltPhone;
            priverioVendor.Fax = vendor.Fax;
            priverioVendor.Email = vendor.Email;
            priverioVendor.Cc = vendor.Cc;
            priverioVendor.Contact = vendor.Contact;
            priverioVendor.AltContact = vendor.AltContact;
            // Mobile, Other1 and Other2 are added only when non-empty, so a row with none of them
            // gets an empty list rather than null.
            var additionalContcats = new List<FieldContact>();
            if (!string.IsNullOrEmpty(vendor.Mobile)) additionalContcats.Add(new FieldContact(XmlConstants.TXT_MOBILE, vendor.Mobile));
            if (!string.IsNullOrEmpty(vendor.Other1)) additionalContcats.Add(new FieldContact(XmlConstants.TXT_OTHER1, vendor.Other1));
            if (!string.IsNullOrEmpty(vendor.Other2)) additionalContcats.Add(new FieldContact(XmlConstants.TXT_OTHER2, vendor.Other2));
            priverioVendor.AdditionalContacts = additionalContcats;
            priverioVendor.NameOnCheck = vendor.NameOnCheck;
            priverioVendor.AccountNumber = vendor.AccountNumber;
            priverioVendor.Notes = vendor.Notes;
            FieldAdditionalNotes additonalNotes = new FieldAdditionalNotes(vendor.AdditionalNotes);
            priverioVendor.AdditionalNotes = additonalNotes;
            priverioVendor.VendorType = FieldVendorTypeBuilder.GetField(job, builderContext.Init(vendor.VendorType, null, "", false));
            priverioVendor.Terms = FieldTermsBuilder.GetField(job, builderContext.Init(vendor.Terms, null, "", false));
            priverioVendor.CreditLimit = NumberTrim(vendor.CreditLimit);
            priverioVendor.VendorTaxIdent = vendor.VendorTaxIdent;
            priverioVendor.IsVendorEligibleFor1099 = BooleanString(vendor.IsVendorEligibleFor1099);
            priverioVendor.OpenBalance = NumberTrim(vendor.OpenBalance);
            priverioVendor.OpenBalanceDate = vendor.OpenBalanceDate;
            // The billing rate is looked up by full name only when one is given. If no ID comes
            // back, BillingRate keeps its fetched value or stays unset.
            if (!string.IsNullOrEmpty(vendor.BillingRate))
            {
                string listID = FetchEntity(job, builderContext.Init(vendor.BillingRate, null, "", false), EntityType.BillingRate, LookUpStrategy.FULL_NAME);
                if (!string.IsNullOrEmpty(listID)) { FieldRefEntity billingRate = new FieldRefEntity(); billingRate.ListID = listID; priverioVendor.BillingRate = billingRate; }
            }
            priverioVendor.PrefillAccount = FieldAccountBuilder.GetField(job, builderContext.Init(vendor.PrefillAccount, null, "", false));
            priverioVendor.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(vendor.Currency, null, "", false));
            // CustomFields
            priverioVendor.CustomFields = GetListCustomField(job, vendor.CustomFields, priverioVendor.RequestId);

            // Warnings are appended to the row, creating its list on first use. They are added
            // before errors are checked, so they are kept even when the row then fails.
            if (builderContext.Warnings?.Count > 0) { (vendor.Warnings??(vendor.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings); }
            // Errors from all the steps above, including a missing name, are thrown together in
            // one exception.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Error converting Mapping, rowNumber: {0}, errorcount: {1}", vendor.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Mapping {0} converted, rowNumber: {1}", vendor.RowNumber);
            return priverioVendor;
        }

    }
}
