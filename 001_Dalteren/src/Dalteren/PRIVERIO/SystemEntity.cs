/*
 * Defines two plain in-memory classes with no XML mapping: an activity record with a lazily
 * created reference list, and a name and value setting pair.
 */
using System;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    public class Activity
    {
        public String Group
        {
            get;
            set;
        }

        public String Type
        {
            get;
            set;
        }

        public ActivityAction Action
        {
            get;
            set;
        }

        public List<String> References
        {
            get;
            set;
        }

        /// <summary>
        /// Creates References on first use, so callers need not set it beforehand.
        /// </summary>
        public void AddReference(String reference)
        {
            if (this.References == null)
            {
                this.References = new List<String>();
            }

            this.References.Add(reference);
        }

        /// <summary>
        /// Marks the activity MODIFIED and appends two entries, old value first, then new; passing
        /// null for either argument throws on ToString.
        /// </summary>
        public void AddValueChange(Object oldReference, Object newReference)
        {
            this.Action = ActivityAction.MODIFIED;

            if (this.References == null)
            {
                this.References = new List<String>();
            }

            this.References.Add(oldReference.ToString());
            this.References.Add(newReference.ToString());
        }
    }

    public class ApplicationSetting
    {
        public String Name
        {
            get;
            set;
        }

        public String Value
        {
            get;
            set;
        }
    }
}
