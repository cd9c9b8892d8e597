/*
 * Builds CsvHelper class maps that turn the selected lines of a MappingConfig into CSV columns.
 * Each line naming a public property of T becomes an x => (object)x.Property lambda, mapped under
 * the line's FileHeader with a running index. Custom-field lines share one reference to
 * CustomFieldsEntityMap through the member named by Strings.CUSTOM_FIELD_MEMBERS. The
 * three-argument constructor runs the two-argument one first and then appends extra property
 * columns.
 */
using CsvHelper.Configuration;
using ExportService.Filters;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ExportService.Manager
{
    public sealed class PRIVERIOEntityMap<T> : CsvClassMap<T> where T : PRIVERIOEntity
    {
        /// <summary>
        /// Next column index, advanced per mapped property; the additional columns continue from
        /// where the mapping lines stopped.
        /// </summary>
        int m_index = 0;
        public PRIVERIOEntityMap(MappingConfig mappingConfig, bool applyHideExport)
        {
            var propertyType = typeof (T);
            var properties = propertyType.GetProperties();
            bool customFieldsMapped = false;

            foreach (MappingLine line in mappingConfig.Lines)
            {
                // When applyHideExport is false, HideExport lines are still exported; unselected
                // lines never are.
                if (!line.Selected || (applyHideExport && line.HideExport))
                    continue;

                PropertyInfo property = properties.FirstOrDefault(x => x.Name == line.Key);
                if (property != null)
                {
                    // The member is known only by name at run time, so the lambda Map needs is
                    // assembled from expression nodes, and Convert boxes value-type properties.
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                    var propertyOrField = System.Linq.Expressions.Expression.PropertyOrField(parameter, property.Name);
                    var convert = System.Linq.Expressions.Expression.Convert(propertyOrField, typeof(object));
                    var expression = System.Linq.Expressions.Expression.Lambda<Func<T, object>>(convert, parameter);

                    Map(expression).Name(line.FileHeader).Index(m_index++);
                }
                else if (!customFieldsMapped && line.Key.ToLower().StartsWith(Strings.CUSTOM_FIELD_KEY))
                {
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                    // If T has no member with this name, PropertyOrField throws and the whole map
                    // fails to build.
                    var propertyOrField = System.Linq.Expressions.Expression.PropertyOrField(parameter, Strings.CUSTOM_FIELD_MEMBERS);
                    var convert = System.Linq.Expressions.Expression.Convert(propertyOrField, typeof(object));
                    var expression = System.Linq.Expressions.Expression.Lambda<Func<T, object>>(convert, parameter);

                    // A single reference map is registered, at the first custom field line. These lines take
                    // no m_index here, so their positions come from CustomFieldsEntityMap.
                    this.References<CustomFieldsEntityMap>(expression, mappingConfig);
                    customFieldsMapped = true;
                }
            }
        }

        public PRIVERIOEntityMap(MappingConfig mappingConfig, Dictionary<string, string> additionalColumns, bool applyHideExport) : this(mappingConfig, applyHideExport)
        {
            if(additionalColumns != null)
            {
                var propertyType = typeof(T);
                var properties = propertyType.GetProperties();

                foreach (KeyValuePair<string, string> column in additionalColumns)
                {
                    // Keys that name no property of T are skipped; the dictionary value becomes
                    // the header.
                    PropertyInfo property = properties.FirstOrDefault(x => x.Name == column.Key);
                    if (property != null)
                    {
                        var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                        var propertyOrField = System.Linq.Expressions.Expression.PropertyOrField(parameter, property.Name);
                        var convert = System.Linq.Expressions.Expression.Convert(propertyOrField, typeof(object));
                        var expression = System.Linq.Expressions.Expression.Lambda<Func<T, object>>(convert, parameter);

                        Map(expression).Name(column.Value).Index(m_index++);
                    }
                }
            }
        }

    }

    public sealed class CustomFieldsEntityMap : CsvClassMap<CustomFieldsEntity>
    {
        int m_index = 0;
        public CustomFieldsEntityMap(MappingConfig mappingConfig)
        {
            // Every line with the custom-field prefix is mapped, selected or not. The prefix is
            // cut off to name the CustomFieldsEntity member, and an unknown member makes
            // PropertyOrField throw.
            foreach (MappingLine line in mappingConfig.Lines)
            {
                if (line.Key.ToLower().StartsWith(Strings.CUSTOM_FIELD_KEY))
                {
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(CustomFieldsEntity), "x");
                    var propertyOrField = System.Linq.Expressions.Expression.PropertyOrField(parameter, line.Key.Substring(Strings.CUSTOM_FIELD_KEY.Length));
                    var convert = System.Linq.Expressions.Expression.Convert(propertyOrField, typeof(object));
                    var expression = System.Linq.Expressions.Expression.Lambda<Func<CustomFieldsEntity, object>>(convert, parameter);

                    Map(expression).Name(line.FileHeader).Index(m_index);
                }
                // Advanced for every line, so a custom field's index is its position in Lines:
                // with Name, a custom field, then Amount, the custom field gets index 1.
                m_index++;
            }
        }
    }
}
