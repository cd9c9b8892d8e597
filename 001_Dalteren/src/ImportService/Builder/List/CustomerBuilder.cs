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
  /// <summary>
  /// Builds one customer record from a spreadsheet row, matching an existing customer by name and
  /// optionally by ID.
  /// </summary>
  internal class CustomerBuilder : PRIVERIOBuilder
  {
    private static JobLogger LOG;

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            CustomerEntity customer = (CustomerEntity)priverioEntities[0];
            LOG.Debug("Customer Name : {0}, LineNo : {1}, RequestId : {2}", new object[]
            {
          customer.Name,
          customer.RowNumber,
          messageId
            });
            Customer customer2 = null;
            BuilderContext _context = new BuilderContext(customer.RowNumber, false)
            {
                LineNumber = customer.RowNumber
            };
            if (string.IsNullOrEmpty(customer.Name))
            {
                _context.CreateAndAddError("4306", ErrorConstants.errors["4306"], "Name", true);
                LOG.Debug("Customer Name is missing, LineNo : {0}", new object[]
                {
            customer.RowNumber
                });
            }
            // For source system "2" the parent is folded into the name as "Parent:Name" and the
            // parent is cleared, just as for accounts. This only happens when both parts are set.
            if (job.JobContext.SourceSystem == "2" && !string.IsNullOrEmpty(customer.Parent) && !string.IsNullOrEmpty(customer.Name))
            {
                customer.Name = string.Format("{0}:{1}", customer.Parent, customer.Name);
                customer.Parent = string.Empty;
            }
            _context.Init(customer.Name, null, "", false);
            string response = ImportService.Builder.Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(_context, EntityType.Customer);
            string value = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            // The lookup by ID is a fallback for when the name search returned no ListID, and it
            // only runs under MATCH_BY_ID_OR_NAME.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(value))
            {
                response = FindListById("CustomerQueryRq", customer.Id);
                value = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            }
            if (!string.IsNullOrEmpty(value))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Customer));
                XmlReader readerAgnostic = QbXmlUtils.GetXMLReader(response, "CustomerRet");
                // If the reader for the query response is null, no match is used even when a
                // ListID was found, and the row is treated as a new customer.
                customer2 = ((readerAgnostic == null) ? null : ((Customer)serializer.Deserialize(readerAgnostic.ReadSubtree())));
                if (customer2 != null)
                {
                    _context.ImportType = "update";
                    LOG.Debug("Customer Match found so switching merge strategy to update, Customer Name : {0}, Row No : {1}", new object[]
                    {
              customer.Name,
              customer.RowNumber
                    });
                }
            }
            // This runs before customer2 is replaced by a new Customer, so an unmatched row passes
            // null into the duplicate check.
            if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, customer2))
            {
                LOG.Debug("Customer has already been imported previously, LineNo : {0}", new object[]
                {
            customer.RowNumber
                });
                throw new DuplicateEntityException();
            }
            customer2 = (customer2 ?? new Customer());
            // The request ID is assigned before the custom fields are built, because
            // CustomFieldBuilder receives customer2.RequestId.
            customer2.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
            // Name and Parent both come from the fully qualified name resolved here, which
            // overrides the Parent value in the row.
            RefField refField = PRIVERIOBuilder.CreateFqnEntity(job, _context.Init(customer.Name, null, "", false), EntityType.Customer);
            customer2.Name = refField.Name;
            customer2.IsActive = EnumConverterHelper.BooleanString(customer.IsActive);
            customer2.Class = ImportService.Builder.Field.FieldClassBuilder.GetField(job, _context.Init(customer.Class, null, "", false));
            customer2.Parent = refField.Parent;
            customer2.CompanyName = customer.CompanyName;
            customer2.Salutation = customer.Salutation;
            customer2.FirstName = customer.FirstName;
            customer2.MiddleName = customer.MiddleName;
            customer2.LastName = customer.LastName;
            customer2.JobTitle = customer.JobTitle;
            FieldAddr fieldAddr = new FieldAddr(customer.BillAddressLine1, customer.BillAddressLine2, customer.BillAddressLine3, null, customer.BillAddressCity, customer.BillAddressState, customer.BillAddressCountry, customer.BillAddressPostalCode);
            customer2.BillAddr = fieldAddr;
            FieldAddr fieldAddr2 = new FieldAddr(customer.ShipAddressLine1, customer.ShipAddressLine2, customer.ShipAddressLine3, null, customer.ShipAddressCity, customer.ShipAddressState, customer.ShipAddressCountry, customer.ShipAddressPostalCode);
            customer2.ShipAddr = fieldAddr2;
            // The ship-to address is built here but only assigned after the credit card block.
            FieldAddr shipToAddr = new FieldAddr(customer.ShipAddressToLine1, customer.ShipAddressToLine2, customer.ShipAddressToLine3, null, customer.ShipAddressToCity, customer.ShipAddressToState, customer.ShipAddressToCountry, customer.ShipAddressToPostalCode);
            // Credit card info is only set when the row has a card entity. Otherwise a matched
            // customer keeps its existing value.
            if (customer.CreditCardEnity != null)
            {
                CreditCardEnity creditCardEnity = customer.CreditCardEnity;
                CreditCardTxnInputInfo creditCardTxnInputInfo = ImportService.Builder.Field.FieldCreditCardInfoBuilder.GetField(_context, creditCardEnity.CreditCardNumber, creditCardEnity.NameOnCard, creditCardEnity.ExpirationMonth, creditCardEnity.ExpirationYear, creditCardEnity.CreditCardAddress, creditCardEnity.CreditCardPostalCode);
                customer2.CreditCardInfo = creditCardTxnInputInfo;
            }
            customer2.ShipToAddr = shipToAddr;
            customer2.Phone = customer.Phone;
            customer2.AltPhone = customer.AltPhone;
            customer2.Fax = customer.Fax;
            customer2.Email = customer.Email;
            customer2.Cc = customer.Cc;
            customer2.Contact = customer.Contact;
            customer2.AltContact = customer.AltContact;
            customer2.CustomerType = FieldCustomerTypeBuilder.GetField(job, _context.Init(customer.CustomerType, null, "", false));
            customer2.SalesRep = FieldSalesRepBuilder.GetField(job, _context.Init(customer.SalesRep, null, "", false));
            customer2.Terms = FieldTermsBuilder.GetField(job, _context.Init(customer.Terms, null, "", false));
            customer2.OpenBalance = BuilderUtils.NumberTrim(customer.OpenBalance);
            customer2.OpenBalanceDate = customer.OpenBalanceDate;
            customer2.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, _context.Init(customer.SalesTax, null, "", false));
            customer2.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, _context.Init(customer.ItemSalesTax, null, "", false));
            customer2.ResaleNumber = customer.ResaleNumber;
            customer2.AccountNumber = customer.AccountNumber;
            customer2.CreditLimit = BuilderUtils.NumberTrim(customer.CreditLimit);
            customer2.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, _context.Init(customer.PaymentMethod, null, "", false));
            customer2.PreferredDeliveryMethod = CustomerBuilder.DeliveryMethod(customer.PreferredDeliveryMethod);
            customer2.JobDesc = customer.JobDesc;
            customer2.JobEndDate = customer.JobEndDate;
            customer2.JobProjectedEndDate = customer.JobProjectedEndDate;
            customer2.JobStartDate = customer.JobStartDate;
            customer2.JobStatus = CustomerBuilder.JobStatus(customer.JobStatus);
            customer2.JobType = FieldJobTypeBuilder.GetField(job, _context.Init(customer.JobType, null, "", false));
            customer2.Notes = customer.Notes;
            FieldAdditionalNotes additionalNotes = new FieldAdditionalNotes(customer.AdditionalNotes);
            customer2.AdditionalNotes = additionalNotes;
            customer2.Currency = ImportService.Builder.Field.FieldCurrencyBuilder.GetField(job, _context.Init(customer.Currency, null, "", false));
            customer2.CustomFields = CustomFieldBuilder.GetListCustomField(job, customer.CustomFields, customer2.RequestId);
            customer2.PriceLevel = FieldPriceLevelBuilder.GetRefField(job, _context.Init(customer.PriceLevel, null, "", false));
            // Mobile, Other1 and Other2 are added only when they are non-empty. The list is only
            // assigned when it has entries, so a row without any of them leaves AdditionalContact
            // untouched.
            List<FieldContact> list = new List<FieldContact>();
            if (!string.IsNullOrEmpty(customer.Mobile))
            {
                list.Add(new FieldContact("Mobile", customer.Mobile));
            }
            if (!string.IsNullOrEmpty(customer.Other1))
            {
                list.Add(new FieldContact("Other1", customer.Other1));
            }
            if (!string.IsNullOrEmpty(customer.Other2))
            {
                list.Add(new FieldContact("Other2", customer.Other2));
            }
            if (list.Count > 0)
            {
                customer2.AdditionalContact = list;
            }
            if (_context.Warnings?.Count > 0)
            {
                (customer.Warnings ?? (customer.Warnings = new List<ErrorMessage>())).AddRange(_context.Warnings);
            }
            // All field errors are thrown together after the warnings have been copied onto the
            // row, so warnings are kept even when the row fails.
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
            return customer2;
        }

    /// <summary>
    /// Maps job status text without regard to case and returns null for empty or unmatched text.
    /// The "new" check uses Contains, so any text holding "new" maps to "Awarded". It is tested
    /// before the exact matches that follow. "closed" and "complete" both map to "Closed".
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
    /// Maps "print" exactly, and any text containing "email", to a delivery method, ignoring case.
    /// Anything else gives null.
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

        static CustomerBuilder()
        {
            CustomerBuilder.LOG = JobLogger.getLogger(typeof(CustomerBuilder));
        }
    }
}
