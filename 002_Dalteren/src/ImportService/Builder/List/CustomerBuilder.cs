/*
 * Turns one mapped customer row into a Customer request object, either updating a record found by
 * lookup or building a new one. GetQBEntity follows the same sequence as the account builder:
 * check the name, optionally fold a parent into it, look up by name and then by Id, reject
 * duplicates, then fill the fields. Most reference fields are resolved by re-initialising one
 * shared BuilderContext with the column value and passing it to a field builder, so failures
 * gather in that context until the single check at the end. JobStatus and DeliveryMethod translate
 * free-text columns into the fixed strings written to the request.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    internal class CustomerBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CustomerBuilder));
        /// <summary>
        /// Only the first list element is read as the row; the full list still goes to
        /// AddToRequestMap.
        /// </summary>
        public static QBEntity GetQBEntity(ImportService.ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();
            CustomerEntity customerEntity = (Dalteren.Mapping.CustomerEntity)(priverioEntities[0]);
            LOG.Debug(ConstantStrings.CST10027, customerEntity.Name, customerEntity.RowNumber, messageId);
            Customer customer = null;
            BuilderContext ctx = new BuilderContext(customerEntity.RowNumber, false) { LineNumber = customerEntity.RowNumber };

            #region Check values that need to present
            // A missing name is recorded, not thrown, so the rest of the row is still checked and
            // all errors come out together.
            if (string.IsNullOrEmpty(customerEntity.Name))
            {
                ctx.CreateAndAddError(ConstantStrings.CST2101, ErrorConstants.errors[ConstantStrings.CST2101], ConstantStrings.CST0010);
                LOG.Debug(ConstantStrings.CST10028, customerEntity.RowNumber);
            }

            // Same parent folding as for accounts: when the source is QuickBooks Online and both
            // Parent and Name are set, Name becomes the formatted pair and Parent is emptied
            // before any lookup.
            if (job.JobContext.SourceSystem == ConstantStrings.SourceSystemQuickBooksOnline &&
                !string.IsNullOrEmpty(customerEntity.Parent) && !string.IsNullOrEmpty(customerEntity.Name))
            {
                customerEntity.Name = string.Format(ConstantStrings.ParentNameFormat, customerEntity.Parent, customerEntity.Name);
                customerEntity.Parent = string.Empty;
            }
            #endregion

            ctx.Init(customerEntity.Name);

            string response = FieldEntityRefBuilder.FetchEntityFromQuickBooks(ctx, EntityType.Customer);

            string isExisting = QbXmlUtils.ProcessResponseForTag(response, ConstantStrings.Error);

            // A second lookup by Id happens only under Id_Match_UpdateElseInsert, and only after
            // the name lookup returned nothing.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ImportService.ImportSetting.ListInsertStrategyEnum.Id_Match_UpdateElseInsert && string.IsNullOrEmpty(isExisting))
            {
                response = FindListById(ConstantStrings.CustomerQueryRq, customerEntity.Id);
                isExisting = QbXmlUtils.ProcessResponseForTag(response, ConstantStrings.Error);
            }

            if (!string.IsNullOrEmpty(isExisting))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.Customer));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, ConstantStrings.CustomerInfo);
                // A null reader leaves customer null, so the row is then built as a new record.
                customer = reader != null ?
                    (Dalteren.PRIVERIO.Customer)serializer.Deserialize(reader.ReadSubtree()) as Dalteren.PRIVERIO.Customer : null;

                if (customer != null)
                {
                    ctx.ImportType = ConstantStrings.ImportTypeUpdate;
                    LOG.Debug(ConstantStrings.CST10029, customerEntity.Name, customerEntity.RowNumber);
                }
            }

            // Runs whether or not a match was found; a true result aborts the row with
            // DuplicateEntityException instead of collecting an error.
            if (CheckAndAlertDuplicateList(job.JobContext, customer))
            {
                LOG.Debug(ConstantStrings.CST30006, customerEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // A fetched customer is updated in place, so any field not assigned below keeps its
            // fetched value.
            customer = customer ?? new Customer();

            // RequestId has to be set here, before the custom fields are built, because
            // GetListCustomField receives customer.RequestId further down.
            customer.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // Name and Parent both come from the RefField returned here, which is why Parent is
            // set a few lines later from fieldName rather than from the column.
            RefField fieldName = CreateFqnEntity(job, ctx.Init(customerEntity.Name), EntityType.Customer);
            customer.Name = fieldName.Name;

            customer.IsActive = EnumConverterHelper.BooleanString(customerEntity.IsActive);
            customer.Class = FieldClassBuilder.GetField(job, ctx.Init(customerEntity.Class));
            customer.Parent = fieldName.Parent;
            customer.CompanyName = customerEntity.CompanyName;
            customer.Salutation = customerEntity.Salutation;
            customer.FirstName = customerEntity.FirstName;
            customer.MiddleName = customerEntity.MiddleName;
            customer.LastName = customerEntity.LastName;
            customer.JobTitle = customerEntity.JobTitle;
            //Address
            FieldAddr addr = new FieldAddr(
                customerEntity.BillAddressLine1,
                customerEntity.BillAddressLine2, customerEntity.BillAddressLine3, null,
                customerEntity.BillAddressCity,
                customerEntity.BillAddressState,
                customerEntity.BillAddressCountry,
                customerEntity.BillAddressPostalCode);
            // Each FieldAddr takes three address lines, then null in the fourth position, then
            // city, state, country and postal code.
            customer.BillAddr = addr;
            FieldAddr shippedFromAddr = new FieldAddr(
                customerEntity.ShipAddressLine1,
                customerEntity.ShipAddressLine2, customerEntity.ShipAddressLine3, null,
                customerEntity.ShipAddressCity,
                customerEntity.ShipAddressState,
                customerEntity.ShipAddressCountry,
                customerEntity.ShipAddressPostalCode);
            customer.ShipAddr = shippedFromAddr;
            FieldAddr shipToAddr = new FieldAddr(
                customerEntity.ShipAddressToLine1,
                customerEntity.ShipAddressToLine2, customerEntity.ShipAddressToLine3, null,
                customerEntity.ShipAddressToCity,
                customerEntity.ShipAddressToState,
                customerEntity.ShipAddressToCountry,
                customerEntity.ShipAddressToPostalCode);
            // Card details are set only when the row carries a credit card entity; otherwise
            // CreditCardInfo keeps whatever value the object already had.
            if (customerEntity.CreditCardEnity != null)
            {
                var credit = customerEntity.CreditCardEnity;
                global::PRIVERIO.QuickBooks.Field.CreditCardTxnInputInfo creditCardInfo = FieldCreditCardInfoBuilder.GetField(ctx, credit.CreditCardNumber, credit.NameOnCard, credit.ExpirationMonth, credit.ExpirationYear, credit.CreditCardAddress, credit.CreditCardPostalCode);
                customer.CreditCardInfo = creditCardInfo;
            }
            // shipToAddr is built from the ShipAddressTo columns above.
            customer.ShipToAddr = shipToAddr;
            customer.Phone = customerEntity.Phone;
            customer.AltPhone = customerEntity.AltPhone;
            customer.Fax = customerEntity.Fax;
            customer.Email = customerEntity.Email;
            customer.Cc = customerEntity.Cc;
            customer.Contact = customerEntity.Contact;
            customer.AltContact = customerEntity.AltContact;

            //end of address

            customer.CustomerType = FieldCustomerTypeBuilder.GetField(job, ctx.Init(customerEntity.CustomerType));
            // Each builder call re-initialises ctx with its column value first, so anything it
            // records lands in the same context that is checked at the end.
            customer.SalesRep = FieldSalesRepBuilder.GetField(job, ctx.Init(customerEntity.SalesRep));
            customer.Terms = FieldTermsBuilder.GetField(job, ctx.Init(customerEntity.Terms));
            // NumberTrim is applied to the money columns OpenBalance and CreditLimit, while the
            // date columns are copied unchanged.
            customer.OpenBalance = BuilderUtils.NumberTrim(customerEntity.OpenBalance);
            customer.OpenBalanceDate = customerEntity.OpenBalanceDate;
            customer.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(customerEntity.SalesTax));
            customer.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, ctx.Init(customerEntity.ItemSalesTax));
            customer.ResaleNumber = customerEntity.ResaleNumber;
            customer.AccountNumber = customerEntity.AccountNumber;
            customer.CreditLimit = BuilderUtils.NumberTrim(customerEntity.CreditLimit);
            customer.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, ctx.Init(customerEntity.PaymentMethod));
            // Unrecognised delivery methods and job statuses become null through the helpers at
            // the bottom of this class.
            customer.PreferredDeliveryMethod = DeliveryMethod(customerEntity.PreferredDeliveryMethod);
            customer.JobDesc = customerEntity.JobDesc;
            customer.JobEndDate = customerEntity.JobEndDate;
            customer.JobProjectedEndDate = customerEntity.JobProjectedEndDate;
            customer.JobStartDate = customerEntity.JobStartDate;
            customer.JobStatus = JobStatus(customerEntity.JobStatus);
            customer.JobType = FieldJobTypeBuilder.GetField(job, ctx.Init(customerEntity.JobType));
            customer.Notes = customerEntity.Notes;
            FieldAdditionalNotes notse = new FieldAdditionalNotes(customerEntity.AdditionalNotes);
            customer.AdditionalNotes = notse;
            customer.Currency = FieldCurrencyBuilder.GetField(job, ctx.Init(customerEntity.Currency));
            customer.CustomFields = CustomFieldBuilder.GetListCustomField(job,
                customerEntity.CustomFields, customer.RequestId);

            customer.PriceLevel = FieldPriceLevelBuilder.GetRefField(job, ctx.Init(customerEntity.PriceLevel));

            // Only non-empty columns become additional contacts, each paired with its label
            // constant. AdditionalContact is assigned only when at least one was added, so a
            // fetched record's contacts survive a row that has none.
            var listAdditionalContact = new List<FieldContact>();
            if (!string.IsNullOrEmpty(customerEntity.Mobile))
                listAdditionalContact.Add(new FieldContact(ConstantStrings.AltPhone, customerEntity.Mobile));
            if(!string.IsNullOrEmpty(customerEntity.Other1))
                listAdditionalContact.Add(new FieldContact(ConstantStrings.AltPhoneExtra, customerEntity.Other1));
            if (!string.IsNullOrEmpty(customerEntity.Other2))
                listAdditionalContact.Add(new FieldContact(ConstantStrings.Other1, customerEntity.Other2));
            if (listAdditionalContact.Count > 0) customer.AdditionalContact = listAdditionalContact;

            // Warnings are copied to the entity before the error check, so they stay attached even
            // when the row then fails.
            if (ctx.Warnings?.Count > 0)
                (customerEntity.Warnings ?? (customerEntity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);

            // Every error gathered in ctx, from the name check through the field builders, is
            // thrown together as one ImportException.
            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(ConstantStrings.CST20014, customerEntity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            else
            {
                LOG.Debug(ConstantStrings.CST20015, customerEntity.RowNumber);
                return customer;
            }
        }

        /// <summary>
        /// Lower-cases the input and compares it with fixed constants; null, empty or unmatched
        /// input returns null.
        /// </summary>
        private static String JobStatus(String str)
        {
            String status = null;
            if (!string.IsNullOrEmpty(str))
            {
                str = str.ToLower();
                if (str == ConstantStrings.JobStatusAwarded)
                    status = ConstantStrings.JobStatusAwardedFormatted;
                else if (str == ConstantStrings.JobStatusClosed)
                    status = ConstantStrings.JobStatusClosedFormatted;
                else if (str.Contains(ConstantStrings.In) && str != ConstantStrings.JobStatusPending)
                    status = ConstantStrings.JobStatusInProgress;
                else if (str == ConstantStrings.JobStatusNone)
                    status = ConstantStrings.NoneFormatted;
                else if (str == ConstantStrings.JobStatusNotAwarded ||
                    str == ConstantStrings.JobStatusNotAwardedAgain)
                    status = ConstantStrings.JobStatusNotAwardedHyphenated;
                else if (str == ConstantStrings.JobStatusPending)
                    status = ConstantStrings.JobStatusPendingFormatted;
            }

            return status;
        }



        /// <summary>
        /// Email must match exactly after lower-casing, while the none case only needs the input to
        /// contain ConstantStrings.None; anything else, including null or empty, returns null.
        /// </summary>
        private static String DeliveryMethod(String str)
        {
            String method = null;
            if (!string.IsNullOrEmpty(str))
            {
                // Only case is normalised here; unlike AccountType, spaces are kept, so an input
                // with spaces matches only a constant that has the same spaces.
                str = str.ToLower();
                if (str == ConstantStrings.Email)
                    method = ConstantStrings.EmailFormatted;
                else if (str.Contains(ConstantStrings.None))
                    method = ConstantStrings.NoneFormatted;
            }

            return method;
        }
    }
}
