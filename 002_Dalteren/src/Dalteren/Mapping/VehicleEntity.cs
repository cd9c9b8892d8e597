/*
 * Holds a vehicle record as two text fields, a description and an active flag, and reports itself
 * as the Vehicle entity type through the PRIVERIOEntity base.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class VehicleEntity : PRIVERIOEntity
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string description;
        /// <summary>
        /// The active flag is a string, not a bool, so callers must agree on which text values mean
        /// active.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string isActive;

        public string Description
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return description;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                description = value;
            }
        }

        public string IsActive
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isActive;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isActive = value;
            }
        }
        
        /// <summary>
        /// Lets code that holds only the base type tell that this record is a vehicle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.Vehicle;
        }
    }
}
