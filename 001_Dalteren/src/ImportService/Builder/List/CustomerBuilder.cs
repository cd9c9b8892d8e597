/*
 * Turns the first parsed customer row of a request into a Customer object for QuickBooks, either
 * reusing a matched existing customer for update or creating a new one. GetQBEntity follows the
 * same sequence as the account import: stop check, name lookup, optional id fallback, duplicate
 * check, request registration, field copying, then warnings and errors. Fields that refer to other
 * QuickBooks lists are resolved by separate field builders. Each of those builders is handed the
 * single shared BuilderContext after Init loads it with that field's raw value. JobStatus and
 * DeliveryMethod translate free text into fixed values and return null when nothing matches.
 */
using PRIVERIO.QuickBooks.Field;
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
    /// <summary>
    /// Assigned once by the static constructor.
    /// </summary>
    private static JobLogger LOG;

        /// <summary>
        /// Uses only priverioEntities[0] for data. The method returns the built Customer, or throws
        /// ImportInterruptedException, DuplicateEntityException or ImportException.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            // An empty list or a first entity of another type throws here, before any lookup.
            CustomerEntity customer = (CustomerEntity)priverioEntities[0];
            LOG.Debug("Customer Name : {0}, LineNo : {1}, RequestId : {2}", new object[]
            {
          customer.Name,
          customer.RowNumber,
          messageId
            });
            Customer qbCustomer = null;
            BuilderContext _context = new BuilderContext(customer.RowNumber, false)
            {
                LineNumber = customer.RowNumber
            };
            if (string.IsNullOrEmpty(customer.Name))
            {
                // Recorded, not thrown, so the remaining fields are still processed and every
                // error is reported at once.
                _context.CreateAndAddError("4306", ErrorConstants.errors["4306"], "Name", true);
                LOG.Debug("Customer Name is missing, LineNo : {0}", new object[]
                {
            customer.RowNumber
                });
            }
            // With source system "2", Parent "Acme" and Name "Job 1" become Name "Acme:Job 1" with
            // an empty Parent.
            if (job.JobContext.SourceSystem == "2" && !string.IsNullOrEmpty(customer.Parent) && !string.IsNullOrEmpty(customer.Name))
            {
                customer.Name = string.Format("{0}:{1}", customer.Parent, customer.Name);
                customer.Parent = string.Empty;
            }
            _context.Init(customer.Name, null, "", false);
            // Finds the customer by name; unlike the account import, this uses the generic entity
            // fetch.
            string response = ImportService.Builder.Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(_context, EntityType.Customer);
            string listId = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            // Falls back to looking up the row's Id only under UPDATE_IF_DUPLICATE, and only when
            // the name search returned no ListID.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(listId))
            {
                response = FindListById("CustomerQueryRq", customer.Id);
                listId = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            }
            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Customer));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "CustomerRet");
                // If the response has a ListID but no CustomerRet element, the reader is null and
                // the row is treated as new.
                qbCustomer = ((xmlReader == null) ? null : ((Customer)serializer.Deserialize(xmlReader.ReadSubtree())));
                if (qbCustomer != null)
                {
                    // Marks the context as an update for the rest of the build.
                    _context.ImportType = "update";
                    LOG.Debug("Customer Match found so switching merge strategy to update, Customer Name : {0}, Row No : {1}", new object[]
                    {
              customer.Name,
              customer.RowNumber
                    });
                }
            }
            // This runs before qbCustomer is replaced by a new Customer, so an unmatched row passes
            // null into the duplicate check.
            if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, qbCustomer))
            {
                LOG.Debug("Customer has already been imported previously, LineNo : {0}", new object[]
                {
            customer.RowNumber
                });
                throw new DuplicateEntityException();
            }
            // Reusing the matched customer means any property not assigned below keeps its
            // deserialized value.
            qbCustomer = (qbCustomer ?? new Customer());
            // The request ID is assigned before the custom fields are built, because
            // CustomFieldBuilder receives qbCustomer.RequestId.
            qbCustomer.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
            // The returned RefField supplies both Name and the Parent assigned a few lines below.
            RefField refField = PRIVERIOBuilder.CreateFqnEntity(job, _context.Init(customer.Name, null, "", false), EntityType.Customer);
            qbCustomer.Name = refField.Name;
            qbCustomer.IsActive = EnumConverterHelper.BooleanString(customer.IsActive);
            qbCustomer.Class = ImportService.Builder.Field.FieldClassBuilder.GetField(job, _context.Init(customer.Class, null, "", false));
            qbCustomer.Parent = refField.Parent;
            qbCustomer.CompanyName = customer.CompanyName;
            qbCustomer.Salutation = customer.Salutation;
            qbCustomer.FirstName = customer.FirstName;
            qbCustomer.MiddleName = customer.MiddleName;
            qbCustomer.LastName = customer.LastName;
            qbCustomer.JobTitle = customer.JobTitle;
            // The fourth address component is always passed as null. The address object is created
            // even when every part of the row is empty.
            FieldAddr billAddr = new FieldAddr(customer.BillAddressLine1, customer.BillAddressLine2, customer.BillAddressLine3, null, customer.BillAddressCity, customer.BillAddressState, customer.BillAddressCountry, customer.BillAddressPostalCode);
            qbCustomer.BillAddr = billAddr;
            FieldAddr shipAddr = new FieldAddr(customer.ShipAddressLine1, customer.ShipAddressLine2, customer.ShipAddressLine3, null, customer.ShipAddressCity, customer.ShipAddressState, customer.ShipAddressCountry, customer.ShipAddressPostalCode);
            qbCustomer.ShipAddr = shipAddr;
            // Built here but only assigned after the credit card block; the order between the two
            // does not matter.
            FieldAddr shipToAddr = new FieldAddr(customer.ShipAddressToLine1, customer.ShipAddressToLine2, customer.ShipAddressToLine3, null, customer.ShipAddressToCity, customer.ShipAddressToState, customer.ShipAddressToCountry, customer.ShipAddressToPostalCode);
            // Card details are built only when the row carries a card entity; otherwise
            // CreditCardInfo is left as it was.
            if (customer.CreditCardEnity != null)
            {
                CreditCardEnity creditCardEnity = customer.CreditCardEnity;
                // Receives the shared context directly along with the card values, unlike the
                // list-field builders, which get it through Init.
                CreditCardTxnInputInfo creditCardTxnInputInfo = ImportService.Builder.Field.FieldCreditCardInfoBuilder.GetField(_context, creditCardEnity.CreditCardNumber, creditCardEnity.NameOnCard, creditCardEnity.ExpirationMonth, creditCardEnity.ExpirationYear, creditCardEnity.CreditCardAddress, creditCardEnity.CreditCardPostalCode);
                qbCustomer.CreditCardInfo = creditCardTxnInputInfo;
            }
            qbCustomer.ShipToAddr = shipToAddr;
            qbCustomer.Phone = customer.Phone;
            qbCustomer.AltPhone = customer.AltPhone;
            qbCustomer.Fax = customer.Fax;
            qbCustomer.Email = customer.Email;
            qbCustomer.Cc = customer.Cc;
            qbCustomer.Contact = customer.Contact;
            qbCustomer.AltContact = customer.AltContact;
            // The context is reused for each field builder. Init has to run immediately before
            // each call so the builder sees that field's value and not the previous one.
            qbCustomer.CustomerType = FieldCustomerTypeBuilder.GetField(job, _context.Init(customer.CustomerType, null, "", false));
            qbCustomer.SalesRep = FieldSalesRepBuilder.GetField(job, _context.Init(customer.SalesRep, null, "", false));
            qbCustomer.Terms = FieldTermsBuilder.GetField(job, _context.Init(customer.Terms, null, "", false));
            // Amounts pass through NumberTrim before they are stored, as credit limit does below.
            qbCustomer.OpenBalance = BuilderUtils.NumberTrim(customer.OpenBalance);
            qbCustomer.OpenBalanceDate = customer.OpenBalanceDate;
            qbCustomer.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, _context.Init(customer.SalesTax, null, "", false));
            qbCustomer.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, _context.Init(customer.ItemSalesTax, null, "", false));
            qbCustomer.ResaleNumber = customer.ResaleNumber;
            qbCustomer.AccountNumber = customer.AccountNumber;
            qbCustomer.CreditLimit = BuilderUtils.NumberTrim(customer.CreditLimit);
            qbCustomer.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, _context.Init(customer.PaymentMethod, null, "", false));
            // Unrecognised delivery text yields null.
            qbCustomer.PreferredDeliveryMethod = CustomerBuilder.DeliveryMethod(customer.PreferredDeliveryMethod);
            qbCustomer.JobDesc = customer.JobDesc;
            qbCustomer.JobEndDate = customer.JobEndDate;
            qbCustomer.JobProjectedEndDate = customer.JobProjectedEndDate;
            qbCustomer.JobStartDate = customer.JobStartDate;
            qbCustomer.JobStatus = CustomerBuilder.JobStatus(customer.JobStatus);
            qbCustomer.JobType = FieldJobTypeBuilder.GetField(job, _context.Init(customer.JobType, null, "", false));
            qbCustomer.Notes = customer.Notes;
            FieldAdditionalNotes additionalNotes = new FieldAdditionalNotes(customer.AdditionalNotes);
            qbCustomer.AdditionalNotes = additionalNotes;
            qbCustomer.Currency = ImportService.Builder.Field.FieldCurrencyBuilder.GetField(job, _context.Init(customer.Currency, null, "", false));
            // Raw custom fields go in without a context Init, unlike the list-reference fields.
            qbCustomer.CustomFields = CustomFieldBuilder.GetListCustomField(job, customer.CustomFields, qbCustomer.RequestId);
            qbCustomer.PriceLevel = FieldPriceLevelBuilder.GetRefField(job, _context.Init(customer.PriceLevel, null, "", false));
            // Mobile, Other1 and Other2 become labelled contacts only when non-empty. For example,
            // a row with only Other2 produces a single contact labelled "Other2".
            List<FieldContact> additionalContacts = new List<FieldContact>();
            if (!string.IsNullOrEmpty(customer.Mobile))
            {
                additionalContacts.Add(new FieldContact("Mobile", customer.Mobile));
            }
            if (!string.IsNullOrEmpty(customer.Other1))
            {
                additionalContacts.Add(new FieldContact("Other1", customer.Other1));
            }
            if (!string.IsNullOrEmpty(customer.Other2))
            {
                additionalContacts.Add(new FieldContact("Other2", customer.Other2));
            }
            // The list is assigned only when it has entries, so a matched customer with no new
            // contacts keeps its existing AdditionalContact.
            if (additionalContacts.Count > 0)
            {
                qbCustomer.AdditionalContact = additionalContacts;
            }
            // Copies context warnings onto the row, creating the list if needed, so they are kept
            // even though the build succeeds.
            if (_context.Warnings?.Count > 0)
            {
                (customer.Warnings ?? (customer.Warnings = new List<ErrorMessage>())).AddRange(_context.Warnings);
            }
            // Any execution error collected along the way, such as a missing name, aborts the row
            // here with all errors at once.
            if (_context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Customer has execution error as well, LineNo : {0}, error count : {1}", new object[]
                {
            customer.RowNumber,
            _context.ExecutionErrors?.Count
                });
                throw new ImportException(_context.ExecutionErrors);
            }
            LOG.Debug("QBEntity creation done for Customer, LineNo : {0}", new object[]
            {
          customer.RowNumber
            });
            return qbCustomer;
        }

    /// <summary>
    /// Matching is case-insensitive and exact, except for "new", which matches anywhere in the
    /// text. So "Renewed" gives "Awarded", while "InProgress" (no space) gives null because only
    /// "in progress" is accepted. Both "closed" and "complete" map to "Closed".
    /// </summary>
    private static string JobStatus(string str)
    {
      string result = null;
      if (!string.IsNullOrEmpty(str))
      {
        str = str.ToLower();
        if (str == "pending")
        {
          result = "Pending";
        }
        else if (str == "none")
        {
          result = "None";
        }
        else if (str.Contains("new"))
        {
          result = "Awarded";
        }
        else if (str == "in progress")
        {
          result = "InProgress";
        }
        else if (str == "closed" || str == "complete")
        {
          result = "Closed";
        }
        else if (str == "not awarded")
        {
          result = "NotAwarded";
        }
      }
      return result;
    }

    /// <summary>
    /// Only an exact "print" gives "Print". Any text containing "email" gives "Email", e.g. "Email
    /// PDF". Anything else, including null or empty, gives null.
    /// </summary>
    private static string DeliveryMethod(string str)
    {
      string result = null;
      if (!string.IsNullOrEmpty(str))
      {
        str = str.ToLower();
        if (str == "print")
        {
          result = "Print";
        }
        else if (str.Contains("email"))
        {
          result = "Email";
        }
      }
      return result;
    }

        /// <summary>
        /// Creates the shared logger before first use.
        /// </summary>
        static CustomerBuilder()
        {
            CustomerBuilder.LOG = JobLogger.getLogger(typeof(CustomerBuilder));
        }
    }
}
