/*
 * Turns the first parsed account row of a request into an Account object for QuickBooks, either by
 * filling a matched existing account for update or by building a new one. GetQBEntity stops at
 * once if the job is stopped, then looks up an existing account by name and, when the list
 * strategy allows, by id, before copying and converting the row's fields. Validation problems are
 * collected in one BuilderContext rather than thrown one by one. Warnings are copied onto the row,
 * and any execution errors are raised together as a single ImportException at the end. AccountType
 * maps the free-text type onto AccountEnumType.
 */
using PRIVERIO.QuickBooks.Field;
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
  internal class AccountBuilder : PRIVERIOBuilder
  {
    /// <summary>
    /// Assigned once by the static constructor and shared by every call.
    /// </summary>
    private static JobLogger LOG;

        /// <summary>
        /// Reads only priverioEntities[0], but passes the whole list to AddToRequestMap. The method
        /// returns the filled Account, or throws ImportInterruptedException,
        /// DuplicateEntityException or ImportException.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            // An empty list throws ArgumentOutOfRangeException here, and a first entity that is
            // not an AccountEntity throws InvalidCastException.
            AccountEntity account = (AccountEntity)priverioEntities[0];

            LOG.Debug("Account Name : {0}, LineNo : {1}, RequestId : {2}", new object[] { account.Name, account.RowNumber, messageId });

            Account qbAccount = null;
            BuilderContext _context = new BuilderContext(account.RowNumber, false)
            {
                LineNumber = account.RowNumber
            };
            if (string.IsNullOrEmpty(account.Name))
            {
                // A missing name is recorded rather than thrown, so the later checks still add
                // their own errors and all of them surface together in the final ImportException.
                _context.CreateAndAddError("4300", ErrorConstants.errors["4300"], "Name", true);
                LOG.Debug("Account Name is missing, LineNo : {0}", new object[] { account.RowNumber });
            }
            // For source system "2", parent and name are merged into one colon-separated name,
            // e.g. Parent "Expenses" and Name "Rent" become "Expenses:Rent". Parent is then
            // cleared so it is not applied a second time.
            if (job.JobContext.SourceSystem == "2" && !string.IsNullOrEmpty(account.Parent) && !string.IsNullOrEmpty(account.Name))
            {
                account.Name = string.Format("{0}:{1}", account.Parent, account.Name);
                account.Parent = string.Empty;
            }
            _context.Init(account.Name, null, "", false);
            string response = ImportService.Builder.Field.FieldEntityRefBuilder.FetchAccountByRegex(_context, EntityType.Account, job);
            string listId = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            // The id lookup is a fallback used only under UPDATE_IF_DUPLICATE, and only when the
            // name search returned no ListID.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(listId))
            {
                response = PRIVERIOBuilder.FindListById("AccountQueryRq", account.Id);
                listId = QbXmlUtils.ProcessResponseForTag(response, "ListID");
            }
            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Account));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "AccountRet");
                // A response with a ListID but no readable account element leaves qbAccount null,
                // so the row is imported as new.
                qbAccount = ((xmlReader == null) ? null : ((Account)serializer.Deserialize(xmlReader.ReadSubtree())));
                if (qbAccount != null)
                {
                    // Marks the context as an update; the operation check below receives this same
                    // context.
                    _context.ImportType = "update";
                    LOG.Debug("Account Match found so switching merge strategy to update, Account Name : {0}, Row No : {1}", new object[] { account.Name, account.RowNumber });
                }
            }
            PRIVERIOBuilder.CheckOperationSupported(EntityType.Account, _context);
            // The duplicate check runs before qbAccount is replaced by a new Account, so it
            // receives null when nothing matched.
            if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, qbAccount))
            {
                LOG.Debug("Account has already been imported previously, LineNo : {0}", new object[] { account.RowNumber });
                throw new DuplicateEntityException();
            }
            // A matched account is reused, so the assignments below overwrite its deserialized
            // values; otherwise a blank Account is created.
            qbAccount = (qbAccount ?? new Account());
            qbAccount.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
            qbAccount.AccountNumber = account.AccountNumber;
            // Converted before the checks because the converted value is also passed to
            // CreateFqnEntity further down.
            string accountType = AccountType(account.AccountType);
            // Three outcomes: empty gives error 4301, a recognised type is stored, and an
            // unrecognised type gives 4302. In both error cases, AccountType keeps whatever value
            // the matched account already had.
            if (string.IsNullOrEmpty(account.AccountType))
            {
                _context.CreateAndAddError("4301", ErrorConstants.errors["4301"], "Account Type", true);
                LOG.Debug("Account Type is missing, LineNo : {0}", new object[] { account.RowNumber });
            }
            else if (!string.IsNullOrEmpty(accountType))
            {
                qbAccount.AccountType = accountType;
            }
            else
            {
                _context.CreateAndAddError("4302", ErrorConstants.errors["4302"], "Account Type", true);
                LOG.Debug("Account Type is invalid, LineNo : {0}", new object[] { account.RowNumber });
            }
            qbAccount.OpenBalance = BuilderUtils.NumberTrim(account.OpenBalance);
            qbAccount.OpenBalanceDate = account.OpenBalanceDate;
            qbAccount.BankNumber = account.BankNumber;
            qbAccount.Currency = ImportService.Builder.Field.FieldCurrencyBuilder.GetField(job, _context.Init(account.Currency, null, "", false));
            qbAccount.Description = account.Description;
            RefField refField = PRIVERIOBuilder.CreateFqnEntity(job, _context.Init(account.Name, accountType, "Name", true), EntityType.Account);
            qbAccount.Name = refField.Name;
            qbAccount.IsActive = EnumConverterHelper.BooleanString(account.IsActive);
            qbAccount.Parent = refField.Parent;
            // Warnings are appended to the row's own list, which is created if null, so they stay
            // with the entity even when the row succeeds.
            if (_context.Warnings?.Count > 0)
            {
                (account.Warnings ?? (account.Warnings = new List<ErrorMessage>())).AddRange(_context.Warnings);
            }
            // The null-conditional means a missing error list counts as no errors.
            if (_context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Account has execution error as well, LineNo : {0}, error count : {1}", new object[] { account.RowNumber, _context.ExecutionErrors?.Count });
                throw new ImportException(_context.ExecutionErrors);
            }
            LOG.Debug("QBEntity creation done for Account, LineNo : {0}", new object[] { account.RowNumber });
            return qbAccount;
        }

    /// <summary>
    /// Lowercases the text, strips spaces and parses it case-insensitively. Returns the enum member
    /// name, or null for empty or unparsable input. For example, "Accounts Payable" becomes
    /// "accountspayable", which yields the member name if AccountEnumType has a member with that
    /// name ignoring case.
    /// </summary>
    public static string AccountType(string str)
    {
      string result = null;
      if (!string.IsNullOrEmpty(str))
      {
        str = str.ToLower().Replace(" ", "");
        AccountEnumType enumValue;
        if (Enum.TryParse<AccountEnumType>(str, true, out enumValue))
        {
          result = enumValue.ToString();
        }
      }
      return result;
    }

        /// <summary>
        /// Creates the shared logger before the class is first used.
        /// </summary>
        static AccountBuilder()
        {
            AccountBuilder.LOG = JobLogger.getLogger(typeof(AccountBuilder));
        }
    }
}
