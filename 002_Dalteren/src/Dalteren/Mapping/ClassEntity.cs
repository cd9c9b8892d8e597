using System;
using System.Diagnostics;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Class to hold a class related details
    /// </summary>
    [Serializable]
    public class ClassEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Class name
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _FullName;

        /// <summary>
        /// Full class name
        /// </summary>
        public string FullName
        {
            // The name is held as plain text and is not checked against Parent or Sublevel.
            get { return this._FullName; }
            set { this._FullName = value; }
        }

        /// <summary>
        /// Determine if the entity is active
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _IsActive;

        /// <summary>
        /// Determine if the class is active
        /// </summary>
        public string IsActive
        {
            // The active state is a string rather than a bool, so empty or unexpected values are
            // kept as given and must be interpreted by the consumer.
            get { return this._IsActive; }
            set { this._IsActive = value; }
        }

        /// <summary>
        /// Parent class
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Parent;

        /// <summary>
        /// Parent class
        /// </summary>
        public string Parent
        {
            // The parent is referenced by name as text, so nothing here checks that a class with
            // that name exists.
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        /// <summary>
        /// Subclass level
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Sublevel;

        /// <summary>
        /// Subclass level
        /// </summary>
        public string Sublevel
        {
            // The level is text and is not derived from Parent, so the two can disagree.
            get { return this._Sublevel; }
            set { this._Sublevel = value; }
        }

        /// <summary>
        /// Get entity type
        /// </summary>
        /// <returns>entity type</returns>
        public override EntityType GetEntityType()
        {
            // Unlike checks and charges, this record does not implement ICloneable and sets no
            // custom fields in a constructor.
            return EntityType.Class;
        }
    }
}
