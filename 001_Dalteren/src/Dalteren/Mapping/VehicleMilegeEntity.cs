/*
 * Carries one vehicle mileage trip as plain strings and identifies itself as the VehicleMileage
 * entity type.
 */
using Dalteren.PRIVERIO;
using System;
namespace Dalteren.Mapping
{
    [Serializable]
    public class VehicleMilegeEntity : PRIVERIOEntity
    {
        #region Properties
        public string Vehicle { get; set; }
        public string Customer { get; set; }
        public string Item { get; set; }
        public string Class { get; set; }
        public string TripStartDate { get; set; }
        public string TripEndDate { get; set; }
        public string OdometerStart { get; set; }
        public string OdometerEnd { get; set; }
        /// <summary>
        /// Stored as given. Nothing here derives it from OdometerStart and OdometerEnd, or derives
        /// the amounts below from their rates.
        /// </summary>
        public string TotalMiles { get; set; }
        public string Notes { get; set; }
        public string BillableStatus { get; set; }
        public string StandardMileageRate { get; set; }
        public string StandardMileageTotalAmount { get; set; }
        public string BillableRate { get; set; }
        public string BillableAmount { get; set; }
        #endregion
        public override EntityType GetEntityType()
        {
            return EntityType.VehicleMileage;
        }
    }
}
