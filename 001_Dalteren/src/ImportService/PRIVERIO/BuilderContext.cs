/*
 * Carries the state of one record being imported: its name, transaction number, line and sub-line
 * position, entity, type, and the entity or item details read for it. Callers build it through a
 * constructor or an Init method, each returning the same instance so calls can be chained, and
 * then record problems against it. Errors and warnings go into lists that are created on first
 * use, so both stay null until something is reported. Every error added picks up the current
 * LineNumber and SubLineNumber, so callers need to set those before reporting.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;

namespace ImportService.PRIVERIO
{
    public class BuilderContext
    {
        #region Field
        /// <summary>
        /// When true, callers are told to match on the full name only; only the five-argument Init
        /// overload and the property setter change it.
        /// </summary>
        private bool _strictlyFullName;
        private string _fullName;

        private string _name;
        private string _fieldName;
        private string _txnNumber;
        private string _lineNumber;
        private string _subLineNumber;
        private Dalteren.PRIVERIO.QBEntity _qbEntity;
        private string _type;
        private string _linkedTxnNumber;
        private string _linkedTxnEntity;
        /// <summary>
        /// Stays null until the first error is created or appended; readers must handle both null
        /// and an empty list.
        /// </summary>
        private List<ExecutionError> _executionErrors;
        /// <summary>
        /// Stays null until CreateAndAddWarning runs at least once.
        /// </summary>
        private List<ErrorMessage> _warnings;
        private string _parentRef;
        private bool _isMandatoryField;
        private GlobalTaxCalculation _globalTaxCalculation;
        private string _entityType;
        private string _importType;
        private string _accountRef;
        private string _currency;
        private string _email;
        private string _phone;
        private string _itemType;
        private string _itemDescription;
        private string _itemRate;
        private string _unitOfMeasurement;
        private FieldAddr _fieldShipAddr;
        #endregion
        #region Contructor
        /// <summary>
        /// Leaves every field at its default: null strings, null lists and false flags.
        /// </summary>
        internal BuilderContext()
        {
        }
        /// <summary>
        /// The remaining overloads set only the fields they take, and all of them leave the error
        /// and warning lists null.
        /// </summary>
        internal BuilderContext(string txnNumber, bool isMandatory = false)
        {
            this.TxnNumber = txnNumber;
            this.isMandatoryField = isMandatory;
        }
        public BuilderContext(string name, string txnNumber, bool isMandatory = false)
        {
            this.Name = name;
            this.TxnNumber = txnNumber;
            this.isMandatoryField = isMandatory;
        }
        internal BuilderContext(string name, string txnNumber, QBEntity qbEntity, bool isMandatory = false)
        {
            this.Name = name;
            this.TxnNumber = txnNumber;
            this.QBEntity = qbEntity;
            this.isMandatoryField = isMandatory;
        }
        internal BuilderContext(string txnNumber, QBEntity qbEntity, string fieldName = "", bool isMandatory = false)
        {
            this.TxnNumber = txnNumber;
            this.QBEntity = qbEntity;
            this.isMandatoryField = isMandatory;
        }
        internal BuilderContext(string name, string txnNumber, string type, bool isMandatory = false)
        {
            this.Name = name;
            this.TxnNumber = txnNumber;
            this.Type = type;
            this.isMandatoryField = isMandatory;
        }
        #endregion
        #region BuilderContext methods
        /// <summary>
        /// Overwrites all four values on every call, so omitted arguments reset them: Type to null,
        /// FieldName to "" and the mandatory flag to false. It does not touch StrictlyFullName, so
        /// that flag keeps any earlier value.
        /// </summary>
        internal BuilderContext Init(string name, string type = null, string fieldName = "", bool isMandatory = false)
        {
            this.Name = name;
            this.Type = type;
            this.FieldName = fieldName;
            this.isMandatoryField = isMandatory;
            return this;
        }

        /// <summary>
        /// Runs the base Init first and only then sets StrictlyFullName, so this overload always
        /// leaves both the shared values and the flag in a known state.
        /// </summary>
        internal BuilderContext Init(string name, bool strictlyFullName, string type = null, string fieldName = "", bool isMandatory = false)
        {
            Init(name, type, fieldName, isMandatory);
            this.StrictlyFullName = strictlyFullName;
            return this;
        }

        /// <summary>
        /// Only the linked number and the mandatory flag change here; Name, Type and FieldName keep
        /// whatever values they had before.
        /// </summary>
        internal BuilderContext InitLinkTxn(string number, string fieldName = "", bool isMandatory = false)
        {
            this.LinkedTxnNumber = number;
            this.isMandatoryField = isMandatory;
            return this;
        }

        /// <summary>
        /// Assigns all six values even when arguments are omitted, so a call with only a currency
        /// clears any address, email, phone and field name set by an earlier call.
        /// </summary>
        public BuilderContext InitEntity(string currency, FieldAddr fieldAddr = null, string email = null, string phone = null, string fieldName = null, bool isMandatory = false)
        {
            this.Currency = currency;
            this.FieldShipAddr = fieldAddr;
            this.Email = email;
            this.Phone = phone;
            this.FieldName = fieldName;
            this.isMandatoryField = isMandatory;
            return this;
        }
        /// <summary>
        /// Leaves the mandatory flag and the transaction fields as they were and sets only the four
        /// item values.
        /// </summary>
        public BuilderContext InitItem(string itemType, string itemRate, string itemDescription, string unitOfMeasure = null)
        {
            this.ItemType = itemType;
            this.ItemRate = itemRate;
            this.ItemDescription = itemDescription;
            this.UnitOfMeasurement = unitOfMeasure;
            return this;
        }
        #endregion
        internal bool StrictlyFullName { get => _strictlyFullName; set => _strictlyFullName = value; }
        /// <summary>
        /// Falls back to Name when the stored value is null, empty or whitespace only; for example,
        /// a value of "  " with Name "Invoice 7" returns "Invoice 7".
        /// </summary>
        internal string FullName { get => _fullName == null || _fullName.Trim().Length == 0 ? Name : _fullName; set => _fullName = value; }
        internal string Name { get => _name; set => _name = value; }
        internal string FieldName { get => _fieldName; set => _fieldName = value; }
        internal string TxnNumber { get => _txnNumber; set => _txnNumber = value; }
        internal string LineNumber { get => _lineNumber; set => _lineNumber = value; }
        internal string SubLineNumber { get => _subLineNumber; set => _subLineNumber = value; }
        internal QBEntity QBEntity { get => _qbEntity; set => _qbEntity = value; }
        internal string Type { get => _type; set => _type = value; }
        internal string LinkedTxnNumber { get => _linkedTxnNumber; set => _linkedTxnNumber = value; }
        internal string LinkedTxnEntity { get => _linkedTxnEntity; set => _linkedTxnEntity = value; }
        internal List<ExecutionError> ExecutionErrors { get => _executionErrors; set => _executionErrors = value; }
        internal List<ErrorMessage> Warnings { get => _warnings; set => _warnings = value; }
        internal string ParentRef { get => _parentRef; set => _parentRef = value; }
        internal bool isMandatoryField { get => _isMandatoryField; set => _isMandatoryField = value; }
        internal GlobalTaxCalculation GlobalTaxCalculation { get => _globalTaxCalculation; set => _globalTaxCalculation = value; }
        public string EntityType { get => _entityType; set => _entityType = value; }
        public string ImportType { get => _importType; set => _importType = value; }
        public string AccountRef { get => _accountRef; set => _accountRef = value; }
        public string Currency { get => _currency; set => _currency = value; }
        public string Email { get => _email; set => _email = value; }
        public string Phone { get => _phone; set => _phone = value; }
        public string ItemType { get => _itemType; set => _itemType = value; }
        public string ItemDescription { get => _itemDescription; set => _itemDescription = value; }
        public string ItemRate { get => _itemRate; set => _itemRate = value; }
        public string UnitOfMeasurement { get => _unitOfMeasurement; set => _unitOfMeasurement = value; }
        public FieldAddr FieldShipAddr { get => _fieldShipAddr; set => _fieldShipAddr = value; }
        /// <summary>
        /// Builds the error from the current LineNumber and SubLineNumber, but keeps it only in the
        /// mandatory case; otherwise the error is discarded after a shorter debug log line.
        /// </summary>
        internal void CreateAndAddError(string errorCode, string message, string element, bool isMandatory = false)
        {
            ExecutionError error = new ExecutionError(errorCode, message, element, this.LineNumber, SubLineNumber);
            // Runs before the mandatory check, so even a call that discards its error leaves
            // ExecutionErrors as a non-null list.
            this.ExecutionErrors = (this.ExecutionErrors ?? new List<ExecutionError>());
            // The error is kept if either the context flag or the argument marks the field as
            // mandatory, but never when ImportType is "SaleReceipt". For example, a mandatory
            // field on an import typed "Invoice" is stored, while the same field on "SaleReceipt"
            // is only logged.
            if ((isMandatoryField || isMandatory) && this.ImportType != "SaleReceipt")
            {
                ImportJob.LOG.Debug("{T:cT}{T:tc}{T:l}{L:t}{T:m}{T:r}{L:$ProductionLogConfig.AuditLogEnabled:de_CH}{D:yyyy-MM-dd HH:mm:ss}{T:cDT}{L:tDT}{L:n}{T:Error: }{R:message}{L:n}{L:n}{T:Transaction Name: }{R:this.Name}{L:n}{L:n}{T:Element Name : }{R:element}{T:}{c:$exception}", new object[]
                {
                message,
                this.Name,
                element
                });
                this.ExecutionErrors.Add(error);
                // Returning here stops the second, shorter debug log from also being written for
                // an error that was stored.
                return;
            }
            ImportJob.LOG.Debug("{T:cT}, {T:tc}, {T:l}, {L:t}, {T:m}, {T:r}, {L:$ProductionLogConfig.AuditLogEnabled:de_CH}, {D:yyyy-MM-dd HH:mm:ss}, {T:cDT}, {L:tDT}, {L:n}, {T:Transaction Name: }, {R:this.Name}, {T:}, {c:$exception}", new object[]
            {
            this.Name
            });
        }
        internal void CreateAndAddWarning(string errorCode, string message, string element)
        {
            // Passes the message first and the code second, unlike ExecutionError. The warning
            // records LineNumber but has no sub-line value.
            ErrorMessage warning = new ErrorMessage(message, errorCode, element, this.LineNumber);
            this.Warnings = (this.Warnings ?? new List<ErrorMessage>());
            // Warnings are added every time, with no check of the mandatory flag or ImportType.
            this.Warnings.Add(warning);
        }
        /// <summary>
        /// Unlike CreateAndAddError, this always stores the error, whatever the mandatory flag or
        /// import type.
        /// </summary>
        internal void AppendError(string errorCode, string message, string element)
        {
            ExecutionError error = new ExecutionError(errorCode, message, element, this.LineNumber, SubLineNumber);
            this.ExecutionErrors = (this.ExecutionErrors ?? new List<ExecutionError>());
            ImportJob.LOG.Debug("{T:cT}{T:tc}{T:l}{L:t}{T:m}{T:r}{L:$ProductionLogConfig.AuditLogEnabled:de_CH}{D:yyyy-MM-dd HH:mm:ss}{T:cDT}{L:tDT}{L:n}{T:Error: }{R:message}{L:n}{L:n}{T:Transaction Name: }{R:this.Name}{L:n}{L:n}{T:Element Name : }{R:element}{T:}{c:$exception}", new object[]
            {
            message,
            this.Name,
            element
            });
            this.ExecutionErrors.Add(error);
        }
        /// <summary>
        /// Uses the given lineNumber in place of the context's LineNumber, while SubLineNumber
        /// still comes from the context.
        /// </summary>
        internal void AppendError(string errorCode, string message, string element, string lineNumber)
        {
            ExecutionError error = new ExecutionError(errorCode, message, element, lineNumber, SubLineNumber);
            this.ExecutionErrors = (this.ExecutionErrors ?? new List<ExecutionError>());
            ImportJob.LOG.Debug("{T:cT}{T:tc}{T:l}{L:t}{T:m}{T:r}{L:$ProductionLogConfig.AuditLogEnabled:de_CH}{D:yyyy-MM-dd HH:mm:ss}{T:cDT}{L:tDT}{L:n}{T:Error: }{R:message}{L:n}{L:n}{T:Transaction Name: }{R:this.Name}{L:n}{L:n}{T:Element Name : }{R:element}{T:}{c:$exception}", new object[]
            {
            message,
            this.Name,
            element
            });
            this.ExecutionErrors.Add(error);
        }
        /// <summary>
        /// Merges errors gathered elsewhere. A null argument is ignored and leaves ExecutionErrors
        /// as it was, even if that is still null.
        /// </summary>
        internal void AppendExecutionError(List<ExecutionError> executionErrors)
        {
            if (executionErrors != null)
            {
                this.ExecutionErrors = (this.ExecutionErrors ?? new List<ExecutionError>());
                // AddRange copies the references into this list, so the caller's list can be
                // reused afterwards without changing what is stored here.
                this.ExecutionErrors.AddRange(executionErrors);
            }
        }
    }
}
