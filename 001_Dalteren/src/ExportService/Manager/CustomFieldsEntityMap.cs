using CsvHelper.Configuration;
using Dalteren.Mapping;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ExportService.Manager
{
    /// <summary>
    /// Maps the CustomFieldsEntity members that the "c_" keys name, with the prefix removed.
    /// </summary>
    public sealed class CustomFieldsEntityMap : ClassMap<CustomFieldsEntity>
    {
        private int m_index;

        public CustomFieldsEntityMap(MappingConfig mappingConfig)
        {
            m_index = 0;

            foreach (var line in mappingConfig.Lines)
            {
                // Unlike the outer map, this ignores Selected and HideExport and maps every "c_"
                // line.
                if (line.Key.ToLower().StartsWith("c_"))
                {
                    //Create parameter expression
                    var parameterExpression = Expression.Parameter(typeof(CustomFieldsEntity), "x");
                    // Strips the prefix, so "c_Region" reads member Region; PropertyOrField throws
                    // if no such member exists.
                    MemberExpression member = Expression.PropertyOrField(parameterExpression, line.Key.Substring("c_".Length));
                    var unaryExpression = Expression.Convert(member, typeof(object));
                    var expression =
                        Expression.Lambda<Func<CustomFieldsEntity, object>>(unaryExpression, parameterExpression);

                    Map(typeof(CustomFieldsEntity), member.Member).Name(line.FileHeader).Index(m_index);
                }

                // Counts every line, not only custom ones, so the index is the line's position in
                // the config, e.g. the third line gets index 2.
                m_index++;
            }
        }
    }
}
