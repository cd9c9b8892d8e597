using System;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Marked serializable so instances can be copied or persisted with the binary formatter
    /// alongside the PRIVERIOEntity base.
    /// </summary>
    [Serializable()]
    public class SalesRepEntity : PRIVERIOEntity
    {  
        public override EntityType GetEntityType()
        {
            return EntityType.SalesRep;
        }

        public string Initial { get; set; }
        /// <summary>
        /// Kept as a string rather than bool, so any text value passes through unparsed.
        /// </summary>
        public string IsActive { get; set; }
    }
}
