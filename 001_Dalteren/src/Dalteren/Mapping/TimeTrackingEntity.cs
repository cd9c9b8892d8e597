/*
 * Holds one time-tracking record as a flat set of string fields and reports itself as
 * EntityType.TimeTracking through its GetEntityType override. Properties only store and return
 * their backing fields, and nothing is parsed, so Duration, Hours, Minutes, StartTime and EndTime
 * are kept separately with none derived from the others. Unlike the charge record it has no
 * custom-field container, and its constructor sets nothing, so every property starts as null.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable()]
    public class TimeTrackingEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Backing fields are hidden from the debugger so only the public properties appear when
        /// inspecting an instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string txnDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string entity;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string payeeAccountNumber;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string itemService;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string duration;
		/// <summary>
		/// Named classValue because class is a C# keyword; exposed through the Class property.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string classValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string payrollItemWage;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string notes;
		/// <summary>
		/// BillableStatus, IsBillable and IsBilled are three separate strings; setting one never
		/// updates the others, so a record can hold IsBilled "true" alongside IsBillable "false"
		/// and this class keeps both unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billableStatus;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string isBillable;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string isBilled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string hours;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string minutes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string startTime;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string endTime;

        public string TxnDate {
            get {
                return txnDate;
            }
            set {
                txnDate = value;
            }
        }

        /// <summary>
        /// Entity is the property name used for this record even though the class itself derives
        /// from PRIVERIOEntity; the property refers to a field value, not to the record.
        /// </summary>
        public string Entity {
            get {
                return entity;
            }
            set {
                entity = value;
            }
        }

        public string PayeeAccountNumber {
            get {
                return payeeAccountNumber;
            }
            set {
                payeeAccountNumber = value;
            }
        }

        public string Customer {
            get {
                return customer;
            }
            set {
                customer = value;
            }
        }

        public string ItemService {
            get {
                return itemService;
            }
            set {
                itemService = value;
            }
        }

        /// <summary>
        /// Duration is not computed from Hours and Minutes: with Hours "1" and Minutes "30" set,
        /// Duration stays null until a caller assigns it directly.
        /// </summary>
        public string Duration {
            get {
                return duration;
            }
            set {
                duration = value;
            }
        }

        public string Class {
            get {
                return classValue;
            }
            set {
                classValue = value;
            }
        }

        public string PayrollItemWage {
            get {
                return payrollItemWage;
            }
            set {
                payrollItemWage = value;
            }
        }

        public string Notes {
            get {
                return notes;
            }
            set {
                notes = value;
            }
        }

        public string BillableStatus {
            get {
                return billableStatus;
            }
            set {
                billableStatus = value;
            }
        }

        public string IsBillable {
            get {
                return isBillable;
            }
            set {
                isBillable = value;
            }
        }

        public string IsBilled {
            get {
                return isBilled;
            }
            set {
                isBilled = value;
            }
        }

        public string Hours {
            get {
                return hours;
            }
            set {
                hours = value;
            }
        }

        public string Minutes {
            get {
                return minutes;
            }
            set {
                minutes = value;
            }
        }

        /// <summary>
        /// StartTime and EndTime are free text; nothing checks that EndTime falls after StartTime,
        /// and Duration is not derived from their difference.
        /// </summary>
        public string StartTime {
            get {
                return startTime;
            }
            set {
                startTime = value;
            }
        }

        public string EndTime {
            get {
                return endTime;
            }
            set {
                endTime = value;
            }
        }

		/// <summary>
		/// Returns the fixed EntityType.TimeTracking tag so callers working with PRIVERIOEntity
		/// references can identify this record kind.
		/// </summary>
		public override EntityType GetEntityType()
        {
			return EntityType.TimeTracking;
        }

        /// <summary>
        /// Empty public parameterless constructor; since no field initializers exist, every string
        /// property reads null until it is set.
        /// </summary>
        public TimeTrackingEntity() 
        {
        }
    }
}
