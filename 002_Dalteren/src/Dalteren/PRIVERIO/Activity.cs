/*
 * Holds one activity entry whose reference list is created on first add, so References stays null
 * until something is appended.
 */
using System;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    public class Activity
    {
        public string Group { get; set; }
        public string Type { get; set; }
        public ActivityAction Action { get; set; }
        public List<string> References { get; set; }

        public void AddReference(string reference)
        {
            if (References == null) References = new List<string>();
            References.Add(reference);
        }

        /// <summary>
        /// Sets Action to MODIFIED and appends the old value's text, then the new one's; both
        /// arguments must be non-null.
        /// </summary>
        public void AddValueChange(object oldReference, object newReference)
        {
            Action = ActivityAction.MODIFIED;
            if (References == null) References = new List<string>();
            References.Add(oldReference.ToString());
            References.Add(newReference.ToString());
        }
    }
}
