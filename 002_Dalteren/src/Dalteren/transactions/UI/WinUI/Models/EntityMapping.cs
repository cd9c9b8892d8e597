/*
 * Holds a named mapping for one entity: its column mappings and a TxnOrList value.
 */
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Models
{
    public class EntityMapping
    {
        public string EntityName { get; set; }
        public List<EntityColumnMapping> Columns { get; set; }

        public string MappingName { get; set; }
        public string TxnOrList { get; set; }

    }
}
