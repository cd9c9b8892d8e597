/*
 * A plain record for a class, holding full name, active flag, parent and sublevel as strings, and
 * reporting itself as EntityType.Class.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ClassEntity : PRIVERIOEntity
    {
        public string FullName { get; set; }
        public string IsActive { get; set; }
        public string Parent { get; set; }
        public string Sublevel { get; set; }

        public override EntityType GetEntityType()
        {
            return EntityType.Class;
        }
    }
}
