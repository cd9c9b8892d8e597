/*
 * Serializable holder for a single column name; the parameterless constructor leaves ColumnName
 * null.
 */
using System;

namespace Dalteren.transactions.UI.WinUI.Models
{
    [Serializable]
    public class EntityColumnItem
    {
        #region Attributes
        private string sColumnName;
        #endregion

        public EntityColumnItem(string name)
        {
            this.ColumnName = name;
        }

        public EntityColumnItem()
        {

        }

        public string ColumnName { get => sColumnName; set => sColumnName = value; }
    }
}
