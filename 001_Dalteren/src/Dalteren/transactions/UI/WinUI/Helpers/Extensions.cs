using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Builds one mapping per item and keeps the input order.
        /// </summary>
        public static List<EntityMapping> ToEntityMapping(this IEnumerable<EntityItem> entityItems)
        {
            List<EntityMapping> entities = new List<EntityMapping>();
            foreach (var item in entityItems)
            {
                entities.Add(item.ToEntityMapping());
            }
            return entities;
        }

        public static EntityMapping ToEntityMapping(this EntityItem entityItem)
        {
            var entity = new EntityMapping();
            entity.EntityName = entityItem.Name;
            // Types keyed by TxnID map to "Transactions"; every other type maps to
            // "ListEntities". ConvertToEntity throws for names it cannot resolve.
            entity.TxnOrList = Dalteren.PRIVERIO.EntityMetaData.EntityUniqueIdentifier(Constants.ConvertToEntity(entityItem.Name)) !=
                "TxnID"
                ? "ListEntities"
                : "Transactions";
            // When the item has no columns, Columns is left unset.
            if (entityItem.Columns != null)
            {
                entity.Columns = entityItem.Columns.Select(x => new EntityColumnMapping { EntityColumnItem = x })
                    .ToList();
            }
            return entity;
        }

        public static string DataTableToCSV(this System.Data.DataTable datatable, char seperator)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < datatable.Columns.Count; i++)
            {
                sb.Append(datatable.Columns[i]);
                if (i < datatable.Columns.Count - 1)
                    sb.Append(seperator);
            }
            sb.AppendLine();
            foreach (System.Data.DataRow dr in datatable.Rows)
            {
                // Column 0 must hold a bool selection flag, and only checked rows are written. A
                // DBNull or non-bool value there throws InvalidCastException. The flag column is
                // written too, and values go out as their ToString() text, quoted when they hold the
                // separator, a quote or a line break.
                if ((bool)dr[0])
                {
                    for (int i = 0; i < datatable.Columns.Count; i++)
                    {
                        sb.Append(EscapeCsvValue(dr[i].ToString(), seperator));
                        if (i < datatable.Columns.Count - 1)
                            sb.Append(seperator);
                    }
                    sb.AppendLine();
                }
                
            }
            return sb.ToString();
        }

        private static string EscapeCsvValue(string value, char seperator)
        {
            if (value.IndexOf(seperator) < 0 && value.IndexOf('"') < 0 && value.IndexOf('\n') < 0 && value.IndexOf('\r') < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
