/*
 * A serializable holder for a single column name, created empty or with the name given.
 */
using System;

namespace Dalteren.transactions.UI.WinUI.Models
{
    [Serializable]
    public class EntityColumnItem
    {
        public EntityColumnItem()
        {

        }

        public EntityColumnItem(string name)
        {
            this.ColumnName = name;
        }

        public string ColumnName { get; set; }
    }
}
