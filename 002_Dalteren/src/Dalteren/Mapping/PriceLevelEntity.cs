/*
 * Holds one price level record as a set of text values that callers fill in through matching
 * properties. It reports EntityType.PriceLevel to code that sees it only as a PRIVERIOEntity.
 * Clone gives an independent shallow copy. Nothing here parses or checks any value, so numbers,
 * percentages and flags stay exactly as stored and converting them is left to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping {
    /// <summary>
    /// Marks the type for runtime serialization; the attribute is not inherited, so a subclass must
    /// carry its own [Serializable] to be serialized.
    /// </summary>
    [Serializable]
    public class PriceLevelEntity : PRIVERIOEntity {
        /// <summary>
        /// Hiding each backing field from the debugger leaves only the matching property in watch
        /// windows, so every value appears once.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string priceLevelType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string priceLevelFixedPercentage;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string item;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customPrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customPricePercent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string adjustPercentage;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string adjustRelativeTo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string isActive;

        public string PriceLevelType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => priceLevelType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => priceLevelType = value;
        }

        public string PriceLevelFixedPercentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => priceLevelFixedPercentage;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => priceLevelFixedPercentage = value;
        }

        public string Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => currency;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => currency = value;
        }

        public string Item
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => item;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => item = value;
        }

        public string CustomPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => customPrice;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => customPrice = value;
        }

        public string CustomPricePercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => customPricePercent;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => customPricePercent = value;
        }

        public string AdjustPercentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => adjustPercentage;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => adjustPercentage = value;
        }

        public string AdjustRelativeTo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => adjustRelativeTo;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => adjustRelativeTo = value;
        }

        public string IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isActive;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => isActive = value;
        }

        /// <summary>
        /// The fixed EntityType lets code that holds only a PRIVERIOEntity tell a price level apart
        /// without a type check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType() {
            return EntityType.PriceLevel;
        }

        /// <summary>
        /// MemberwiseClone copies every field of this object and of PRIVERIOEntity by reference,
        /// and the strings declared here are immutable, so setting a property on the copy leaves
        /// the original unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone() {
            return MemberwiseClone();
        }

        /// <summary>
        /// Every field starts as null and stays null until its setter runs, so readers must handle
        /// null for any property not yet assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PriceLevelEntity() { }
    }
}
