using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// The Serializable attribute is not inherited from PRIVERIOEntity, so each derived entity must
    /// declare it to be serializable itself.
    /// </summary>
    [Serializable()]
    public class SalesRepEntity : PRIVERIOEntity
    {
        #region Constructors

        public SalesRepEntity() : base()
        {

        }

        #endregion

        #region Public Properties

        public string Initial { get; set; }
        /// <summary>
        /// Held as text rather than a bool, so any value passes through unchanged and an unset flag
        /// stays null.
        /// </summary>
        public string IsActive { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a fixed tag, so every instance reports SalesRep whatever its property values.
        /// </summary>
        override public EntityType GetEntityType()
        {
            return EntityType.SalesRep;
        }
        #endregion
    }
}
