using Dalteren.PRIVERIO;
using System.Collections.Generic;
using Dalteren.Mapping;
using System;
using ImportService.Helper;

namespace ImportService.PRIVERIO
{
    /// <summary>
    /// Working state for one field being converted. Init methods overwrite only the members they
    /// name and return this, so a context can be reused across fields; errors and warnings
    /// accumulate until cleared elsewhere.
    /// </summary>
    public class BuilderContext
    {
        // Error codes whose message goes after the field name (ErrorTranslatorHelper.CreateErrorMsg).
        internal const string ERROR_DATE_VALUE_EMPTY = "ERROR_DATE_VALUE_EMPTY", ERROR_COLUMN_TYPE_INVALID = "ERROR_COLUMN_TYPE_INVALID";
        /// <summary>
        /// Indicates whether the full name should contain only the specified name (strictly full name) or include parent/context information.
        /// </summary>
        internal bool StrictlyFullName { get; set; }

        // Internal field to store the assigned full name value.
        private string _fullName;

        /// <summary>
        /// Gets or sets the fully qualified name of an element. If not explicitly assigned, it defaults to the regular <see cref="Name"/> value.
        /// </summary>
        internal string FullName
        {
            // Whitespace counts as unset here, so assigning "  " still yields Name rather than the
            // blank value.
            get
            {
                // Return Name if _fullName is null or whitespace; otherwise, return _fullName
                return string.IsNullOrWhiteSpace(_fullName) ? Name : _fullName;
            }
            set
            {
                _fullName = value;
            }
        }
        internal string Name { get;  set; }
        internal string FieldName { get;  set; }
        internal string TxnNumber { get;  set; }

        /// <summary>
        /// Represents the line number in the CSV file being processed. 
        /// Multiple rows may be grouped under the same line number.
        /// </summary>
        internal string LineNumber { get;  set; }

        /// <summary>
        /// Specifies the sub-line number for the current row being processed.
        /// </summary>
        internal string SubLineNumber { get;  set; }

        /// <summary>
        /// Stores QuickBooks-specific fields of a PRIVERIO object.
        /// </summary>
        internal QBEntity QBEntity { get;  set; }

        /// <summary>
        /// Represents the transaction type in the mapping configuration.
        /// </summary>
        internal string Type { get;  set; }
        /// <summary>
        /// Set by InitLinkTxn; LinkedTxnEntity is not set by any method in this class.
        /// </summary>
        internal string LinkedTxnNumber { get;  set; }
        internal string LinkedTxnEntity { get;  set; }
        /// <summary>
        /// Starts null; each add method creates the list on first use, so callers must handle null
        /// when no error was ever recorded.
        /// </summary>
        internal List<ExecutionError> ExecutionErrors { get;  set; }
        /// <summary>
        /// Starts null and is created by CreateAndAddWarning on its first call.
        /// </summary>
        internal List<ErrorMessage> Warnings { get;  set; }
        internal string ParentRef { get;  set; }

        // Indicates whether the field is mandatory for execution
        internal bool isMandatoryField {  get;  set; }

        internal GlobalTaxCalculation GlobalTaxCalculation { get;  set; }

        /// Represents the type for item entity.
        public string EntityType { get; set; }

        /// Represents the type of the data being imported.
        public string ImportType { get; set; }

        /// Represents the Account value for the item entity.
        public string AccountRef { get; set; }

        /// Represents the Currency value for the item entity.
        public string Currency { get;  set; }

        /// Represents the Email value for the item entity.
        public string Email { get;  set; }

        /// Represents the Phone value for the item entity.
        public string Phone { get;  set; }

        /// Represents the item type for the JournalLine entity.
        public string ItemType { get;  set; }

        /// Represents the name of the item for the JournalLine entity.
        public string ItemDescription { get;  set; }

        /// Represents the Rate value for the JournalLine entity.
        public string ItemRate { get;  set; }

        /// Represents the Unit of measurement for the Sales Order, Purchases Order entities.
        public string UnitOfMeasurement { get;  set; }

        /// Represents a shipping address for the entity
        public FieldAddr FieldShipAddr { get; set; }
        #region constructors

        /// <summary>
        /// Leaves every member null or false; LineNumber and SubLineNumber must be assigned before
        /// adding errors, or they are recorded as null.
        /// </summary>
        internal BuilderContext() { }

        internal BuilderContext(string txnNumber, bool isMandatory = false)
        {
            TxnNumber = txnNumber;
            isMandatoryField = isMandatory;
        }

        public BuilderContext(string name, string txnNumber, bool isMandatory = false)
        {
            Name = name;
            TxnNumber = txnNumber;
            isMandatoryField = isMandatory;
        }


        internal BuilderContext(string name, string txnNumber, QBEntity qbEntity, bool isMandatory = false)
        {
            Name = name;
            TxnNumber = txnNumber;
            QBEntity = qbEntity;
            isMandatoryField = isMandatory;
        }

        /// <summary>
        /// fieldName is accepted but not stored, so FieldName keeps its previous value.
        /// </summary>
        internal BuilderContext(string txnNumber, QBEntity qbEntity, string fieldName = "", bool isMandatory = false)
        {
            TxnNumber = txnNumber;
            QBEntity = qbEntity;
            isMandatoryField = isMandatory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuilderContext"/> class with a name, transaction number and type.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="txnNumber">The transaction number.</param>
        /// <param name="type">The transaction type.</param>
        /// <param name="isMandatory">Whether the field is mandatory.</param>
        internal BuilderContext(string name, string txnNumber, string type, bool isMandatory = false)
        {
            Name = name;
            TxnNumber = txnNumber;
            Type = type;
            isMandatoryField = isMandatory;
        }

        #endregion

        /// <summary>
        /// Resets Type, FieldName and the mandatory flag on every call, even when the arguments are
        /// omitted; a mandatory flag from the previous field does not carry over.
        /// </summary>
        internal BuilderContext Init(string name, string type = null, string fieldName = "", bool isMandatory = false) { Name = name; Type = type; FieldName = fieldName; isMandatoryField = isMandatory; return this; }
        /// <summary>
        /// StrictlyFullName is set after the shorter Init, which leaves it untouched.
        /// </summary>
        internal BuilderContext Init(string name, bool strictlyFullName, string type = null, string fieldName = "", bool isMandatory = false) { Init(name, type, fieldName, isMandatory); StrictlyFullName = strictlyFullName; return this; }
        /// <summary>
        /// fieldName is accepted but not stored, and Name and Type keep their earlier values.
        /// </summary>
        internal BuilderContext InitLinkTxn(string number, string fieldName = "", bool isMandatory = false) { LinkedTxnNumber = number; isMandatoryField = isMandatory; return this; }
        /// <summary>
        /// Every omitted argument clears its member to null, including any ship address set
        /// earlier.
        /// </summary>
        public BuilderContext InitEntity(string currency, FieldAddr fieldAddr = null, string email = null, string phone = null, string fieldName = null, bool isMandatory = false)
        { Currency = currency; FieldShipAddr = fieldAddr; Email = email; Phone = phone; FieldName = fieldName; isMandatoryField = isMandatory; return this; }
        /// <summary>
        /// Does not touch the mandatory flag or FieldName.
        /// </summary>
        public BuilderContext InitItem(string itemType, string itemRate, string itemDescription, string unitOfMeasure = null)
        { ItemType = itemType; ItemRate = itemRate; ItemDescription = itemDescription; UnitOfMeasurement = unitOfMeasure; return this; }
        
        /// <summary>
        /// The error is recorded only when the context or the call marks the field mandatory and
        /// ImportType is not exactly "Migration" (case-sensitive). Otherwise it is only logged and
        /// dropped. The list is still created either way, so it can be empty rather than null.
        /// </summary>
        internal void CreateAndAddError(string errorCode, string message, string element = null, bool isMandatory = false)
        {
            ExecutionError executionError = new ExecutionError(errorCode, message, element, this.LineNumber, SubLineNumber); this.ExecutionErrors ??= new List<ExecutionError>();
            // Either flag is enough; a true context flag cannot be lowered by passing false.
            bool _isMandatory = isMandatoryField || isMandatory;
            if (_isMandatory && !"Migration".Equals(ImportType))
            {
                ImportJob.LOG.Debug("Import failed. Cause : {0}. PRIVERIO name '{1}'. FieldName: '{2}'", message, this.Name, element);
                this.ExecutionErrors.Add(executionError);
            }
            else
            {
                // The log names Name, not the element that failed.
                ImportJob.LOG.Debug("Skipping field '{0}' as it is not mandatory.", this.Name);
            }
        }

        /// <summary>
        /// Creates a new warning instance and adds it to the list of warnings.
        /// </summary>
        internal void CreateAndAddWarning(string errorCode, string message, string element)
        {
            // Warnings ignore the mandatory flag and SubLineNumber and are always kept.
            var warningMessage = new ErrorMessage(message, errorCode, element, this.LineNumber); this.Warnings ??= new List<Dalteren.Mapping.ErrorMessage>();
            this.Warnings.Add(warningMessage);
        }

        /// <summary>
        /// Appends a new error to the exisiting list.
        /// </summary>
        internal void AppendError(string errorCode, string message, string element = null)
        {
            // Unlike CreateAndAddError, this always records the error, whatever the mandatory flag
            // or ImportType.
            var executionError = new ExecutionError(errorCode, message, element, this.LineNumber, SubLineNumber);
            this.ExecutionErrors ??= new List<ExecutionError>();
            ImportJob.LOG.Debug("Import failed. Cause : {0}. PRIVERIO name '{1}'. FieldName: '{2}'", message, this.Name, element);
            this.ExecutionErrors.Add(executionError);
        }

        /// <summary>
        /// Uses the given line number instead of LineNumber; SubLineNumber still comes from the
        /// context.
        /// </summary>
        internal void AppendError(string errorCode, string message, string element, string lineNumber)
        {
            var executionError = new ExecutionError(errorCode, message, element, lineNumber, SubLineNumber);
            this.ExecutionErrors ??= new List<ExecutionError>();
            ImportJob.LOG.Debug("Import failed. Cause : {0}. PRIVERIO name '{1}'. FieldName: '{2}'", message, this.Name, element);
            this.ExecutionErrors.Add(executionError);
        }

        /// <summary>
        /// Appends a new list of error to the exisiting list
        /// </summary>
        internal void AppendExecutionError(List<ExecutionError> executionErrors)
        {
            // A null list is ignored and leaves ExecutionErrors unchanged; an empty list still
            // creates it.
            if (executionErrors == null) { return; }
            this.ExecutionErrors ??= new List<ExecutionError>();
            // Adds the same error objects without copying, and duplicates are kept.
            this.ExecutionErrors.AddRange(executionErrors);
        }
    }
}
