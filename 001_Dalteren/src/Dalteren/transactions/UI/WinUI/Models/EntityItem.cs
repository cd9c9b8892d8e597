/*
 * Serializable entity description made of a name and its list of column items.
 */
using System;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Models
{
    [Serializable]
    public class EntityItem
    {
        #region Attributes
        private string sName;
        private List<EntityColumnItem> arrayColumns;
        #endregion

        /// <summary>
        /// Neither constructor creates the Columns list, so it stays null until a caller assigns
        /// one.
        /// </summary>
        public EntityItem(string name)
        {
            this.Name = name;
        }

        public EntityItem()
        {

        }

        public string Name { get => sName; set => sName = value; }
        public List<EntityColumnItem> Columns { get => arrayColumns; set => arrayColumns = value; }
    }
}
