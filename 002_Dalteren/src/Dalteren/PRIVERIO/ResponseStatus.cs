/*
 * Defines serializable result types for a job. ResponseStatus pairs a JobStatus with an optional
 * QbId and a list of ExecutionError entries. Each ExecutionError records a code, a message, an
 * element and an optional line and sub-line position. ExecutionData pairs an EntityType with a
 * list id. The constructors only copy arguments into properties, so anything omitted keeps its
 * default, which is null for strings and lists. [Serializable] runtime serialization works on
 * fields, so the private backing field names are part of the stored shape.
 */
using System;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    [Serializable]
    public class ResponseStatus
    {
        /// <summary>
        /// Leaves Status at the default JobStatus value and leaves QbId and ExecutionErrors null,
        /// for callers that fill the properties afterwards.
        /// </summary>
        public ResponseStatus(){}

        public ResponseStatus(JobStatus Status, string QbId)
        {
            this.Status = Status;
            this.QbId = QbId;
        }

        /// <summary>
        /// Chains to the two-argument constructor for Status and QbId, then stores the caller's
        /// list reference itself, so later changes to that list show through ExecutionErrors.
        /// </summary>
        public ResponseStatus(JobStatus Status, string QbId, List<ExecutionError> executionError)
            : this ( Status,  QbId)
        {
            ExecutionErrors = executionError;
        }

        /// <summary>
        /// Sets no QbId, so QbId stays null in results built this way.
        /// </summary>
        public ResponseStatus(JobStatus Status, List<ExecutionError> executionErrors)
        {
            this.Status = Status;
            ExecutionErrors = executionErrors;
        }

        JobStatus StatusField;
        public JobStatus Status
        {
            get
            {
                return StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }
         string QbIdField;
        public string QbId
        {
            get
            {
                return QbIdField;
            }
            set
            {
                this.QbIdField = value;
            }
        }

        List<ExecutionError> ExecutionErrorsField;
        public List<ExecutionError> ExecutionErrors
        {
            get
            {
                return ExecutionErrorsField;
            }
            set
            {
                this.ExecutionErrorsField = value;
            }
        }
    }


    [Serializable]
    public class ExecutionError
    {
        /// <summary>
        /// Because these constructors are declared, there is no parameterless one, so every
        /// ExecutionError needs at least a code, a message and an element. This overload leaves
        /// LineNo and SubLineNo null.
        /// </summary>
        public ExecutionError(string errorCode, string message, string element)
        {
            this.ErrorCode = errorCode;
            this.Message = message;
            this.Element = element;
        }

        public ExecutionError(string errorCode, string message, string element, string lineNo, string subLineNo)
        {
            this.ErrorCode = errorCode;
            this.Message = message;
            this.Element = element;
            this.LineNo = lineNo; 
            this.SubLineNo = subLineNo; 
        }

        string ErrorCodeField;
        public string ErrorCode
        {
            get
            {
                return ErrorCodeField;
            }
            set
            {
                this.ErrorCodeField = value;
            }
        }

        string MessageField;
        public string Message
        {
            get
            {
                return MessageField;
            }
            set
            {
                this.MessageField = value;
            }
        }

        string ElementField;
        public string Element
        {
            get
            {
                return ElementField;
            }
            set
            {
                this.ElementField = value;
            }
        }

        /// <summary>
        /// Line positions are strings, stored as passed with no numeric check.
        /// </summary>
        string LineNoField;
        public string LineNo
        {
            get
            {
                return LineNoField;
            }
            set
            {
                this.LineNoField = value;
            }
        }

        string SubLineNoField;
        public string SubLineNo
        {
            get
            {
                return SubLineNoField;
            }
            set
            {
                this.SubLineNoField = value;
            }
        }
    }

    [Serializable]
    public class ExecutionData
    {
        /// <summary>
        /// This is the only constructor, so both the entity and the list id must be given to build
        /// one.
        /// </summary>
        public ExecutionData(EntityType QBEntity, string ListId)
        {
            this.QBEntity = QBEntity;
            this.ListId = ListId;
        }
        EntityType QBEntityField;
        public EntityType QBEntity
        {
            get
            {
                return QBEntityField;
            }
            set
            {
                this.QBEntityField = value;
            }
        }
        string ListIdField;
        public string ListId
        {
            get
            {
                return ListIdField;
            }
            set
            {
                this.ListIdField = value;
            }
        }
    }

}
