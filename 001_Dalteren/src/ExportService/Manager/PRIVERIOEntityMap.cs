using CsvHelper.Configuration;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ExportService.Manager
{
    /// <summary>
    /// Builds CSV columns from the mapping lines, in line order; a column only appears when its key
    /// names a public property of T or starts with "CustomFields." on a T that has CustomFields.
    /// </summary>
    public sealed class PRIVERIOEntityMap<T> : ClassMap<T> where T : PRIVERIOEntity
    {
        /// <summary>
        /// Shared across both constructors, so the extra columns are numbered after the mapped
        /// ones.
        /// </summary>
        private int m_index;

        public PRIVERIOEntityMap(MappingConfig mappingConfig, bool applyHideExport)
        {
            m_index = 0;
            var objectType = typeof(T);
            var properties = objectType.GetProperties();

            foreach (var line in mappingConfig.Lines)
            {
                // When hiding is not applied every selected line is exported; when it is, lines
                // marked HideExport are dropped too.
                bool hideExportCheck = (applyHideExport && !line.HideExport) || !applyHideExport;

                if (line.Selected && hideExportCheck)
                {
                    // The name match is case-sensitive, so a key differing only in case finds no
                    // property and is skipped unless it starts with "CustomFields.".
                    var property = properties.FirstOrDefault(x => x.Name == line.Key);
                    if (property != null)
                    {
                        //Create parameter expression
                        var parameterExpression = Expression.Parameter(typeof(T), "x");
                        MemberExpression member = Expression.PropertyOrField(parameterExpression, property.Name);
                        // The boxing conversion lets value-typed properties fit the Func<T,
                        // object> shape CsvHelper maps.
                        var unaryExpression = Expression.Convert(member, typeof(object));
                        var expression =
                            Expression.Lambda<Func<T, object>>(unaryExpression, parameterExpression);

                        // Indexes run 0, 1, 2 over exported columns only, so skipped lines leave
                        // no gaps.
                        Map(typeof(T), property).Name(line.FileHeader).Index(m_index++);
                    }
                    else if (line.Key.ToLower().StartsWith("customfields.") && properties.Any(x => x.Name == "CustomFields"))
                    {
                        //Special case of CustomFields, map manually
                        var parameterExpression = Expression.Parameter(typeof(T), "x");
                        MemberExpression member = Expression.PropertyOrField(parameterExpression, "CustomFields");
                        var unaryExpression = Expression.Convert(member, typeof(object));
                        var expression =
                            Expression.Lambda<Func<T, object>>(unaryExpression, parameterExpression);

                        // This runs once for every selected custom field line; each call passes the whole
                        // mapping config.
                        References<CustomFieldsEntityMap>(expression, mappingConfig);
                    }
                }
            }
        }

        //Additional constructor that adds in the additional columns
        public PRIVERIOEntityMap(MappingConfig mappingConfig, Dictionary<string, string> additionalColumns, bool applyHideExport)
            : this(mappingConfig, applyHideExport)
        {
            // A null dictionary adds nothing; dictionary keys are property names and values become
            // the header text.
            if (additionalColumns != null)
            {
                var objectType = typeof(T);
                var properties = objectType.GetProperties();
                foreach (var column in additionalColumns)
                {
                    var property = properties.FirstOrDefault(x => x.Name == column.Key);
                    if (property != null)
                    {
                        //Create parameter expression
                        var parameterExpression = Expression.Parameter(typeof(T), "x");
                        MemberExpression member = Expression.PropertyOrField(parameterExpression, property.Name);
                        var unaryExpression = Expression.Convert(member, typeof(object));
                        var expression =
                            Expression.Lambda<Func<T, object>>(unaryExpression, parameterExpression);

                        Map(typeof(T), property).Name(column.Value).Index(m_index++);
                    }
                }
            }
        }
    }
}
