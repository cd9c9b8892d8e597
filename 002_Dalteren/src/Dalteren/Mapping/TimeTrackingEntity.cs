/*
 * Holds one time-tracking record as plain string fields and reports itself as TimeTracking through
 * the PRIVERIOEntity GetEntityType override.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class TimeTrackingEntity : PRIVERIOEntity
    {
        #region Public Properties
        
        public string TxnDate { get; set; }
        public string Entity { get; set; }
        public string PayeeAccountNumber { get; set; }
        public string Customer { get; set; }
        public string ItemService { get; set; }
        /// <summary>
        /// Duration, Hours and Minutes are separate, unlinked strings, so nothing here keeps them
        /// consistent.
        /// </summary>
        public string Duration { get; set; }
        public string Class { get; set; }
        public string PayrollItemWage { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// The billing status and the two flags below are plain text and are not checked against
        /// one another.
        /// </summary>
        public string BillableStatus { get; set; }
        public string IsBillable { get; set; }
        public string IsBilled { get; set; }
        public string Hours { get; set; }
        public string Minutes { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }


        #endregion

        #region Public Methods

        public override EntityType GetEntityType()
        {
            // This fixed tag is how callers recognise a time-tracking entity.
            return EntityType.TimeTracking;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the statement charge, there is no custom-fields object to create, so the
        /// constructor is empty.
        /// </summary>
        public TimeTrackingEntity()
        {
        }

        #endregion
    }
}
