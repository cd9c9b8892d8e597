/*
 * Holds one vehicle trip as a flat set of text fields: the vehicle, customer, item and class it is
 * charged to, the trip dates, the odometer readings, the miles, notes, and billing figures. Every
 * value is a string that is stored and returned unchanged. Nothing in the class works out one
 * field from another, so the totals and amounts are only as consistent as the code that fills
 * them. GetEntityType reports the VehicleMileage kind to code that works through the
 * PRIVERIOEntity base.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class VehicleMilegeEntity : PRIVERIOEntity
    {
        /// <summary>
        /// The vehicle is kept as a text value rather than as a VehicleEntity instance, so nothing
        /// here links the two objects.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vehicle;
        /// <summary>
        /// Customer and item are free text as well; an empty or null value is stored just as given.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customer;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string item;
        /// <summary>
        /// The leading underscore is needed because class is a C# keyword and cannot name a field
        /// without an escape; the public property is named Class.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _class;
        /// <summary>
        /// Both trip dates are text, and nothing checks that the end date falls on or after the
        /// start date.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string tripStartDate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string tripEndDate;
        /// <summary>
        /// The odometer readings are text, so no arithmetic is done on them and a smaller end
        /// reading than start reading is accepted.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string odometerStart;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string odometerEnd;
        /// <summary>
        /// TotalMiles is set on its own and is not computed from the odometer readings: with
        /// OdometerStart "1200" and OdometerEnd "1250", TotalMiles keeps whatever was assigned, not
        /// "50".
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string totalMiles;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string notes;
        /// <summary>
        /// The billable status is text, so callers must agree on which values mean billable.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billableStatus;
        /// <summary>
        /// Rate and total are stored apart; with a rate of "0.5" and 100 miles,
        /// StandardMileageTotalAmount still holds only what a caller assigned, not "50".
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string standardMileageRate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string standardMileageTotalAmount;
        /// <summary>
        /// BillableRate and BillableAmount follow the same rule: neither is derived from the other
        /// or from TotalMiles.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billableRate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billableAmount;

        public string Vehicle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return vehicle;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                vehicle = value;
            }
        }

        public string Customer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return customer;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                customer = value;
            }
        }


        public string Item
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return item;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                item = value;
            }
        }

        /// <summary>
        /// The property can be named Class because C# identifiers are case sensitive, so it does
        /// not clash with the class keyword.
        /// </summary>
        public string Class
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _class;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _class = value;
            }
        }

        public string TripStartDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return tripStartDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                tripStartDate = value;
            }
        }

        public string TripEndDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return tripEndDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                tripEndDate = value;
            }
        }

        public string OdometerStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return odometerStart;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                odometerStart = value;
            }
        }

        public string OdometerEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return odometerEnd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                odometerEnd = value;
            }
        }

        /// <summary>
        /// The getter returns the stored text as it is, with no check against the odometer fields.
        /// </summary>
        public string TotalMiles
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return totalMiles;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                totalMiles = value;
            }
        }


        public string Notes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return notes;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                notes = value;
            }
        }

        public string BillableStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return billableStatus;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                billableStatus = value;
            }
        }

        public string StandardMileageRate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return standardMileageRate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                standardMileageRate = value;
            }
        }

        public string StandardMileageTotalAmount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return standardMileageTotalAmount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                standardMileageTotalAmount = value;
            }
        }

        public string BillableRate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return billableRate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                billableRate = value;
            }
        }

        public string BillableAmount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return billableAmount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                billableAmount = value;
            }
        }

        /// <summary>
        /// Lets code that holds only the base type tell that this record is a vehicle mileage
        /// entry.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.VehicleMileage;
        }
        
    }
}
