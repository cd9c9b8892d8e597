/*
 * Describes a named mapping for one entity, made of its column mappings and a TxnOrList value, all
 * starting null.
 */
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Models
{
    public class EntityMapping
    {
        #region Constructor
        public EntityMapping()
        {

        }
        #endregion

        public string EntityName { get; set; }
        public List<EntityColumnMapping> Columns { get; set; }
        public string MappingName { get; set; }

        public string TxnOrList { get; set; }
    }
}
