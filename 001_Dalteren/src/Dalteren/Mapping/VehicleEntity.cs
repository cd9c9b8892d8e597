/*
 * Describes a vehicle with text fields and reports itself as the Vehicle entity type.
 */
using Dalteren.PRIVERIO;
using System;
namespace Dalteren.Mapping
{
    [Serializable]
    public class VehicleEntity : PRIVERIOEntity
    {
        #region Properties
        public string Description { get; set; }
        /// <summary>
        /// Kept as a string, so no boolean parsing happens here.
        /// </summary>
        public string IsActive { get; set; }
        #endregion
        public override EntityType GetEntityType()
        {
            return EntityType.Vehicle;
        }
    }
}
