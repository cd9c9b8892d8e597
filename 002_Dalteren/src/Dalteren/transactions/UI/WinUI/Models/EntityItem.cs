using System;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Models
{
    /// <summary>
    /// Serializable entity description used to list an entity and its columns.
    /// </summary>
    [Serializable]
    public class EntityItem
    {
        public EntityItem()
        {

        }

        /// <summary>
        /// Columns stays null until assigned; callers must set it before enumerating.
        /// </summary>
        public EntityItem(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Name of Entity
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// List of Columns of that Entity
        /// </summary>
        public List<EntityColumnItem> Columns { get; set; }
    }
}
