/*
 * Converts UI entity items into mapping models and exports a DataTable as separated text. Each
 * mapping's transaction-or-list category comes from the entity's name through
 * Constants.ConvertToEntity and EntityMetaData.GetEntityType.
 */
using Dalteren.transactions.UI.WinUI.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Keeps the input order and makes one mapping per item. An empty sequence gives an empty
        /// list.
        /// </summary>
        public static List<EntityMapping> ToEntityMapping(this IEnumerable<EntityItem> entityItems)
        {
            List<EntityMapping> entityMappings = new List<EntityMapping>();
            foreach (var item in entityItems)
                entityMappings.Add(item.ToEntityMapping());
            return entityMappings;
        }

        public static EntityMapping ToEntityMapping(this EntityItem entityItem)
        {
            EntityMapping mapping = new EntityMapping();
            mapping.EntityName = entityItem.Name;
            // Any category other than "Transaction" is stored as "List". ConvertToEntity can throw
            // for a name it cannot resolve, which stops the whole conversion.
            mapping.TxnOrList = PRIVERIO.EntityMetaData.GetEntityType(Constants.ConvertToEntity(entityItem.Name)) == "Transaction" ? "Transaction" : "List";
            // When Columns is null, mapping.Columns keeps whatever value EntityMapping gives it.
            if (entityItem.Columns != null)
                mapping.Columns = entityItem.Columns.Select(x => new EntityColumnMapping { EntityColumnItem = x }).ToList();
            return mapping;
        }

        public static string DataTableToCSV(this System.Data.DataTable datatable, char seperator)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < datatable.Columns.Count; i++)
            {
                // Appends the column name through ToString. Column names are not quoted or escaped, so a
                // name containing the separator or a line break shifts the columns.
                sb.Append(datatable.Columns[i]);
                if (i < datatable.Columns.Count - 1)
                    sb.Append(seperator);
            }
            // The header line is always written, even when no data row qualifies.
            sb.AppendLine();
            foreach (System.Data.DataRow dr in datatable.Rows)
            {
                // Only rows whose first column holds true are written, and that flag column is
                // written too. The cast throws when the cell is not a bool, such as DBNull.
                if ((bool)dr[0])
                {
                    for (int i = 0; i < datatable.Columns.Count; i++)
                    {
                        sb.Append(CsvField(dr[i].ToString(), seperator));
                        if (i < datatable.Columns.Count - 1)
                            sb.Append(seperator);
                    }
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        private static string CsvField(string value, char seperator)
        {
            // Fields holding the separator, a quote or a line break are quoted with inner quotes
            // doubled, so a"b becomes "a""b". Other values pass through unchanged.
            if (value.IndexOf(seperator) >= 0 || value.IndexOf('"') >= 0 || value.IndexOf('\r') >= 0 || value.IndexOf('\n') >= 0)
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }
    }
}
