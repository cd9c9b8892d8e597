/*
 * Turns one mapped account row into an Account request object, either updating a record found by
 * lookup or building a new one. GetQBEntity checks the row, looks the account up by name and,
 * under the Id-match strategy, by Id, then copies and resolves each field through one shared
 * BuilderContext. Validation problems are collected in that context rather than thrown at once, so
 * a row reports all of its errors together in a single ImportException at the end. AccountType
 * turns the free-text account type column into an AccountEnumType name.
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
    internal class AccountBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(AccountBuilder));
        /// <summary>
        /// Only the first element of priverioEntities is read as the row; the whole list is still
        /// handed to AddToRequestMap.
        /// </summary>
        public static QBEntity GetQBEntity(ImportService.ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();
            AccountEntity accountEntity = (Dalteren.Mapping.AccountEntity)(priverioEntities[0]);
            LOG.Debug(ConstantStrings.CST10027, accountEntity.Name, accountEntity.RowNumber, messageId);
            Account account = null;
            BuilderContext ctx = new BuilderContext(accountEntity.RowNumber, false) { LineNumber = accountEntity.RowNumber };

            #region Check values that need to present
            // A missing name is recorded as an error, but the method carries on so later checks
            // can add their own errors to the same row.
            if (string.IsNullOrEmpty(accountEntity.Name))
            {
                ctx.CreateAndAddError(ConstantStrings.CST2103, ErrorConstants.errors[ConstantStrings.CST2103],ConstantStrings.CST0010);
                LOG.Debug(ConstantStrings.CST10028, accountEntity.RowNumber);
            }
            
            // For the QuickBooks Online source, a parent is folded into the name through
            // ParentNameFormat and then cleared, so the lookup and CreateFqnEntity below see the
            // combined name; both values must be non-empty for this to happen.
            if(job.JobContext.SourceSystem == ConstantStrings.SourceSystemQuickBooksOnline && 
                !string.IsNullOrEmpty(accountEntity.Parent) && !string.IsNullOrEmpty(accountEntity.Name))
            {
                accountEntity.Name = string.Format(ConstantStrings.ParentNameFormat, accountEntity.Parent, accountEntity.Name);
                accountEntity.Parent = string.Empty;
            }
            #endregion

            ctx.Init(accountEntity.Name);

            string response = FieldEntityRefBuilder.FetchAccountByRegex(ctx, EntityType.Account, job);

            string isExisting = QbXmlUtils.ProcessResponseForTag(response, ConstantStrings.Error);

            // A second lookup by the row's Id happens only under Id_Match_UpdateElseInsert and
            // only when the name lookup gave nothing; it replaces both response and isExisting.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ImportService.ImportSetting.ListInsertStrategyEnum.Id_Match_UpdateElseInsert && string.IsNullOrEmpty(isExisting))
            {
                response = FindListById(ConstantStrings.AccountQueryRq, accountEntity.Id);
                isExisting = QbXmlUtils.ProcessResponseForTag(response, ConstantStrings.Error);
            }
            
            if (!string.IsNullOrEmpty(isExisting))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.Account));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, ConstantStrings.AccountInfo);
                // If GetXMLReader returns null, account stays null and a new record is built as
                // for an insert.
                account = reader != null ? (Dalteren.PRIVERIO.Account)serializer.Deserialize(reader.ReadSubtree()) : null;

                if (account != null)
                {
                    ctx.ImportType = ConstantStrings.ImportTypeUpdate;
                    LOG.Debug(ConstantStrings.CST10029, accountEntity.Name, accountEntity.RowNumber);
                }
            }

            CheckOperationSupported(EntityType.Account, ctx);
            if (CheckAndAlertDuplicateList(job.JobContext, account))
            {
                LOG.Debug(ConstantStrings.CST30006, accountEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // Reusing the fetched object means any field not assigned below keeps the value it was
            // read with.
            account = account ?? new Account();

            account.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            account.AccountNumber = accountEntity.AccountNumber;

            // An empty column gives CST2135 and an unrecognised one gives CST2136; in both cases
            // AccountType on the object is left as it was. The resolved type is also passed to
            // CreateFqnEntity below.
            string type = AccountType(accountEntity.AccountType);
            if (string.IsNullOrEmpty(accountEntity.AccountType))
            {
                ctx.CreateAndAddError(ConstantStrings.CST2135, ErrorConstants.errors[ConstantStrings.CST2135], ConstantStrings.CST1000);
                LOG.Debug(ConstantStrings.CST10030, accountEntity.RowNumber);
            }
            else if (!string.IsNullOrEmpty(type))
                account.AccountType = type;
            else
            {
                ctx.CreateAndAddError(ConstantStrings.CST2136, ErrorConstants.errors[ConstantStrings.CST2136], ConstantStrings.CST1000);
                LOG.Debug(ConstantStrings.CST10031, accountEntity.RowNumber);
            }

            account.OpenBalance = BuilderUtils.NumberTrim(accountEntity.OpenBalance);
            account.OpenBalanceDate = accountEntity.OpenBalanceDate;
            account.BankNumber = accountEntity.BankNumber;
            account.Currency = FieldCurrencyBuilder.GetField(job, ctx.Init(accountEntity.Currency));
            account.Description = accountEntity.Description;

            var refField = CreateFqnEntity(job, ctx.Init(accountEntity.Name, type, ConstantStrings.CST0010, true), EntityType.Account);
            account.Name = refField.Name;

            account.IsActive = EnumConverterHelper.BooleanString(accountEntity.IsActive);
            account.Parent = refField.Parent;

            // Warnings are copied onto the entity before the error check, so they stay on the row
            // even when the exception below is thrown.
            if (ctx.Warnings?.Count > 0)
                (accountEntity.Warnings ?? (accountEntity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);

            // Any collected error ends the row with one ImportException carrying the whole list;
            // only an error-free row returns the object.
            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(ConstantStrings.CST20014, accountEntity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            else
            {
                LOG.Debug(ConstantStrings.CST20015, accountEntity.RowNumber);
                return account;
            }
        }

        /// <summary>
        /// Returns null for null, empty or unrecognised input, so a caller that must tell these
        /// apart has to test the raw value itself, as GetQBEntity does.
        /// </summary>
        public static String AccountType(String str)
        {
            String type = null;

            if (!string.IsNullOrEmpty(str))
            {
                str = str.ToLower().Replace(" ", ""); // EX: AccountsReceivable or Accounts Receivable => accountsreceivable 
                if (Enum.TryParse(str, true, out AccountEnumType enumValue))
                    type = enumValue.ToString();
            }

            return type;
        }
    }
}
