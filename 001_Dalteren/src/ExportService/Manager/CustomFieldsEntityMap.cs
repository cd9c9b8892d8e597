using CsvHelper.Configuration;
using Dalteren.Mapping;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ExportService.Manager
{
    /// <summary>
    /// Maps the CustomFieldsEntity members that the "CustomFields." keys name, with the prefix removed.
    /// </summary>
    public sealed class CustomFieldsEntityMap : ClassMap<CustomFieldsEntity>
    {
        private int m_index;

        public CustomFieldsEntityMap(MappingConfig mappingConfig)
        {
            m_index = 0;

            foreach (var line in mappingConfig.Lines)
            {
                // Unlike the outer map, this ignores Selected and HideExport and maps every
                // custom field line.
                if (line.Key.ToLower().StartsWith("customfields."))
                {
                    //Create parameter expression
                    var parameterExpression = Expression.Parameter(typeof(CustomFieldsEntity), "x");
                    // Strips the prefix, so "CustomFields.FieldValue1" reads member FieldValue1;
                    // PropertyOrField throws if no such member exists.
                    MemberExpression member = Expression.PropertyOrField(parameterExpression, line.Key.Substring("customfields.".Length));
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
