/*
 * Turns the thirty numbered name and value column pairs of an imported row into CustomField
 * entries, checked against the custom fields the job defines. There are two strategies. The
 * name-matching methods walk all thirty pairs and look up each pair's name among the defined
 * fields. The ByIndex methods walk the defined fields and read the value at the same position.
 * Both read pairs through FetchValue and FetchName, and the entity check goes through
 * IsAssignedToEntity; each list builder returns null rather than an empty list when nothing is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Field
{
    class CustomFieldBuilder
    {
        private readonly static JobLogger LOG = JobLogger.getLogger(typeof(FieldAccountBuilder));

        /// <summary>
        /// Pairs are matched by name; a pair with no name column takes the name of the defined field
        /// at its position, as the default mapping fills FieldValueN in the order of the defined
        /// fields. A value is kept only when a defined field has that exact, case-sensitive name and
        /// is assigned to the job's entity type. Any exception is logged and null is returned.
        /// </summary>
        internal static List<CustomField> GetField(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            List<CustomField> customFields = new List<CustomField>();
            try
            {
                List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;
                // The entity's custom field type is worked out once, before the loop, and then
                // compared by exact string equality against each defined field's AssignToObject
                // entries.
                string customFieldType = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                // With no defined fields, no column pair is read at all and the method falls
                // through to return null.
                if (customFieldDefined != null && customFieldDefined.Count > 0)
                {
                    // The bound of 30 matches the pairs FetchValue and FetchName can read; any
                    // higher index would only yield null from both.
                    for (int i = 0; i < 30; i++)
                    {
                        string value = FetchValue(i, customFieldEntity);
                        // Example: if FieldName3 is null and the third defined field is named
                        // Color, pair three is treated as Color. If FieldName3 is "Size", Size is
                        // used whatever the third defined field is. Past the end of the defined
                        // list, ElementAtOrDefault gives null, so a pair without a name column can
                        // match nothing.
                        string name = FetchName(i, customFieldEntity) ?? customFieldDefined.ElementAtOrDefault(i)?.Name;


                        if (customFieldDefined != null)
                        {
                            foreach (CustomField cf in customFieldDefined)
                            {

                                // The value must be non-empty. Names are compared with
                                // string.Equals, which is ordinal and case-sensitive, so "color"
                                // does not match "Color". A null name never matches.
                                if (!string.IsNullOrEmpty(value) && cf != null && cf.Name != null && cf.Name.Equals(name) && IsAssignedToEntity(cf.AssignToObject, customFieldType))
                                {
                                    CustomField customField = new CustomField();
                                    customField.Name = name;
                                    customField.FieldValue = value;
                                    customField.RequestId = requestId;
                                    customFields.Add(customField);
                                    // Stopping at the first match means a name repeated in the
                                    // defined list still adds one entry per column pair. Two pairs
                                    // that carry the same name each add their own entry, though.
                                    break;
                                }
                            }
                        }
                    }
                }

                // Callers get null both when no pair matched and when an exception was caught
                // below, so they cannot tell the two apart.
                return customFields.Count > 0 ? customFields : null;

            }
            catch (Exception e)
            {
                LOG.Error("Unexpected error!", e);
            }

            return null;
        }

        /// <summary>
        /// Works exactly like GetField: pairs are matched by name or position, the entity's custom
        /// field type is checked, and the request id is stamped. VendorBuilder calls it with the
        /// row's custom field columns and the vendor's request id.
        /// </summary>
        internal static List<CustomField> GetListCustomField(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            List<CustomField> customFields = new List<CustomField>();
            try
            {
                List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;
                string customFieldType = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                if (customFieldDefined != null && customFieldDefined.Count > 0)
                {
                    for (int i = 0; i < 30; i++)
                    {
                        string value = FetchValue(i, customFieldEntity);
                        string name = FetchName(i, customFieldEntity) ?? customFieldDefined.ElementAtOrDefault(i)?.Name;


                        if (customFieldDefined != null)
                        {
                            foreach (CustomField cf in customFieldDefined)
                            {

                                if (!string.IsNullOrEmpty(value) && cf != null && cf.Name != null && cf.Name.Equals(name) && IsAssignedToEntity(cf.AssignToObject, customFieldType))
                                {
                                    CustomField customField = new CustomField();
                                    customField.Name = name;
                                    customField.FieldValue = value;
                                    customField.RequestId = requestId;
                                    customFields.Add(customField);
                                    break;
                                }
                            }
                        }
                    }
                }

                return customFields.Count > 0 ? customFields : null;

            }
            catch (Exception e)
            {
                LOG.Error("Unexpected error!", e);
            }

            return null;
        }

        /// <summary>
        /// Line-level variant: matches by name (or position) only, with no check of the assigned
        /// record type and no request id on the results.
        /// </summary>
        internal static List<CustomField> GetLineCustomField(ImportJob job, CustomFieldsEntity customFieldEntity)
        {
            List<CustomField> customFields = new List<CustomField>();
            try
            {
                List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;

                if (customFieldDefined != null && customFieldDefined.Count > 0)
                {
                    for (int i = 0; i < 30; i++)
                    {
                        string value = FetchValue(i, customFieldEntity);
                        string name = FetchName(i, customFieldEntity) ?? customFieldDefined.ElementAtOrDefault(i)?.Name;


                        if (customFieldDefined != null)
                        {
                            foreach (CustomField cf in customFieldDefined)
                            {

                                if (!string.IsNullOrEmpty(value) && cf != null && cf.Name != null && cf.Name.Equals(name))
                                {
                                    CustomField customField = new CustomField();
                                    customField.Name = name;
                                    customField.FieldValue = value;
                                    customFields.Add(customField);
                                    break;
                                }
                            }
                        }
                    }
                }

                return customFields.Count > 0 ? customFields : null;

            }
            catch (Exception e)
            {
                // Any exception, for example from a null job, is logged and handled like no match,
                // with null returned.
                LOG.Error("Unexpected error!", e);
            }

            return null;
        }

        /// <summary>
        /// Pairs defined field i with FieldValue(i+1), and takes the name from the definition only,
        /// so name columns are ignored. The assignment check always uses the Customer type, not the
        /// job's entity. There is no try/catch, so exceptions reach the caller. Example: with three
        /// defined fields and only FieldValue2 set to "Blue", one entry is returned, named after
        /// the second definition, and only if that definition is assigned to Customer.
        /// </summary>
        internal static List<CustomField> GetFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            List<CustomField> customFields = new List<CustomField>();
            List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;
            // A null list makes the lifted comparison false, so the loop does not run and null is
            // returned. With more than 30 definitions, positions from 30 on read null and are
            // skipped.
            for (int i = 0; i < customFieldDefined?.Count; i++)
            {
                string value = FetchValue(i, customFieldEntity);

                if (!string.IsNullOrEmpty(value))
                {
                    if (IsAssignedToEntity(customFieldDefined[i].AssignToObject, EntityType.Customer.ToString()))
                    {
                        CustomField customField = new CustomField();
                        customField.Name = customFieldDefined[i].Name;
                        customField.FieldValue = value;
                        customField.RequestId = requestId;
                        customFields.Add(customField);
                    }
                }
            }

            return customFields.Count > 0 ? customFields : null;
        }

        /// <summary>
        /// Same positional pairing as GetFieldByIndex, but the assignment check uses the custom
        /// field type of the job's entity instead of Customer.
        /// </summary>
        internal static List<CustomField> GetListCustomFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            List<CustomField> customFields = new List<CustomField>();
            List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;
            string customFieldType = EntityMetaData.CustomFieldType(job.JobContext.Entity);
            for (int i = 0; i < customFieldDefined?.Count; i++)
            {
                string value = FetchValue(i, customFieldEntity);

                if (!string.IsNullOrEmpty(value) && IsAssignedToEntity(customFieldDefined[i].AssignToObject, customFieldType))
                {
                    CustomField customField = new CustomField();
                    customField.Name = customFieldDefined[i].Name;
                    customField.FieldValue = value;
                    customField.RequestId = requestId;
                    customFields.Add(customField);
                }
            }

            return customFields.Count > 0 ? customFields : null;
        }

        /// <summary>
        /// Positional line-level variant: it keeps only values whose definition is not assigned to
        /// Customer and sets no request id.
        /// </summary>
        internal static List<CustomField> GetLineCustomFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity)
        {
            List<CustomField> customFields = new List<CustomField>();
            List<Dalteren.PRIVERIO.CustomField> customFieldDefined = job.CustomFields;

            for (int i = 0; i < customFieldDefined?.Count; i++)
            {
                string value = FetchValue(i, customFieldEntity);

                // The test is a negation, so a definition assigned to Customer and to other types
                // as well is still excluded.
                if (!string.IsNullOrEmpty(value) && !IsAssignedToEntity(customFieldDefined[i].AssignToObject, Dalteren.PRIVERIO.EntityType.Customer.ToString()))
                {
                    CustomField customField = new CustomField();
                    customField.Name = customFieldDefined[i].Name;
                    customField.FieldValue = value;
                    customFields.Add(customField);
                }
            }

            return customFields.Count > 0 ? customFields : null;
        }

        /// <summary>
        /// Maps index 0 to 29 onto FieldValue1 to FieldValue30. A null entity or any other index
        /// gives null, which every caller treats as an empty value and skips.
        /// </summary>
        private static string FetchValue(int i, CustomFieldsEntity customFieldsEntity)
        {
            string fieldValue = null;
            if (customFieldsEntity != null)
            {
                // The checks run one after another rather than as an else chain, but at most one
                // index can match, so only one property is read.
                if (i == 0)
                {
                    fieldValue = customFieldsEntity.FieldValue1;
                }

                if (i == 1)
                {
                    fieldValue = customFieldsEntity.FieldValue2;
                }

                if (i == 2)
                {
                    fieldValue = customFieldsEntity.FieldValue3;
                }

                if (i == 3)
                {
                    fieldValue = customFieldsEntity.FieldValue4;
                }

                if (i == 4)
                {
                    fieldValue = customFieldsEntity.FieldValue5;
                }

                if (i == 5)
                {
                    fieldValue = customFieldsEntity.FieldValue6;
                }

                if (i == 6)
                {
                    fieldValue = customFieldsEntity.FieldValue7;
                }

                if (i == 7)
                {
                    fieldValue = customFieldsEntity.FieldValue8;
                }

                if (i == 8)
                {
                    fieldValue = customFieldsEntity.FieldValue9;
                }

                if (i == 9)
                {
                    fieldValue = customFieldsEntity.FieldValue10;
                }

                if (i == 10)
                {
                    fieldValue = customFieldsEntity.FieldValue11;
                }

                if (i == 11)
                {
                    fieldValue = customFieldsEntity.FieldValue12;
                }

                if (i == 12)
                {
                    fieldValue = customFieldsEntity.FieldValue13;
                }

                if (i == 13)
                {
                    fieldValue = customFieldsEntity.FieldValue14;
                }

                if (i == 14)
                {
                    fieldValue = customFieldsEntity.FieldValue15;
                }

                if (i == 15)
                {
                    fieldValue = customFieldsEntity.FieldValue16;
                }

                if (i == 16)
                {
                    fieldValue = customFieldsEntity.FieldValue17;
                }

                if (i == 17)
                {
                    fieldValue = customFieldsEntity.FieldValue18;
                }

                if (i == 18)
                {
                    fieldValue = customFieldsEntity.FieldValue19;
                }

                if (i == 19)
                {
                    fieldValue = customFieldsEntity.FieldValue20;
                }

                if (i == 20)
                {
                    fieldValue = customFieldsEntity.FieldValue21;
                }

                if (i == 21)
                {
                    fieldValue = customFieldsEntity.FieldValue22;
                }

                if (i == 22)
                {
                    fieldValue = customFieldsEntity.FieldValue23;
                }

                if (i == 23)
                {
                    fieldValue = customFieldsEntity.FieldValue24;
                }

                if (i == 24)
                {
                    fieldValue = customFieldsEntity.FieldValue25;
                }

                if (i == 25)
                {
                    fieldValue = customFieldsEntity.FieldValue26;
                }

                if (i == 26)
                {
                    fieldValue = customFieldsEntity.FieldValue27;
                }

                if (i == 27)
                {
                    fieldValue = customFieldsEntity.FieldValue28;
                }

                if (i == 28)
                {
                    fieldValue = customFieldsEntity.FieldValue29;
                }

                if (i == 29)
                {
                    fieldValue = customFieldsEntity.FieldValue30;
                }
            }


            return fieldValue;
        }

        /// <summary>
        /// Same index mapping as FetchValue, for FieldName1 to FieldName30. A null result lets the
        /// name-matching methods fall back to the defined field's name at that position.
        /// </summary>
        private static string FetchName(int i, CustomFieldsEntity customFieldsEntity)
        {
            string fieldName = null;
            if (customFieldsEntity != null)
            {
                if (i == 0)
                {
                    fieldName = customFieldsEntity.FieldName1;
                }

                if (i == 1)
                {
                    fieldName = customFieldsEntity.FieldName2;
                }

                if (i == 2)
                {
                    fieldName = customFieldsEntity.FieldName3;
                }

                if (i == 3)
                {
                    fieldName = customFieldsEntity.FieldName4;
                }

                if (i == 4)
                {
                    fieldName = customFieldsEntity.FieldName5;
                }

                if (i == 5)
                {
                    fieldName = customFieldsEntity.FieldName6;
                }

                if (i == 6)
                {
                    fieldName = customFieldsEntity.FieldName7;
                }

                if (i == 7)
                {
                    fieldName = customFieldsEntity.FieldName8;
                }

                if (i == 8)
                {
                    fieldName = customFieldsEntity.FieldName9;
                }

                if (i == 9)
                {
                    fieldName = customFieldsEntity.FieldName10;
                }

                if (i == 10)
                {
                    fieldName = customFieldsEntity.FieldName11;
                }

                if (i == 11)
                {
                    fieldName = customFieldsEntity.FieldName12;
                }

                if (i == 12)
                {
                    fieldName = customFieldsEntity.FieldName13;
                }

                if (i == 13)
                {
                    fieldName = customFieldsEntity.FieldName14;
                }

                if (i == 14)
                {
                    fieldName = customFieldsEntity.FieldName15;
                }

                if (i == 15)
                {
                    fieldName = customFieldsEntity.FieldName16;
                }

                if (i == 16)
                {
                    fieldName = customFieldsEntity.FieldName17;
                }

                if (i == 17)
                {
                    fieldName = customFieldsEntity.FieldName18;
                }

                if (i == 18)
                {
                    fieldName = customFieldsEntity.FieldName19;
                }

                if (i == 19)
                {
                    fieldName = customFieldsEntity.FieldName20;
                }

                if (i == 20)
                {
                    fieldName = customFieldsEntity.FieldName21;
                }

                if (i == 21)
                {
                    fieldName = customFieldsEntity.FieldName22;
                }

                if (i == 22)
                {
                    fieldName = customFieldsEntity.FieldName23;
                }

                if (i == 23)
                {
                    fieldName = customFieldsEntity.FieldName24;
                }

                if (i == 24)
                {
                    fieldName = customFieldsEntity.FieldName25;
                }

                if (i == 25)
                {
                    fieldName = customFieldsEntity.FieldName26;
                }

                if (i == 26)
                {
                    fieldName = customFieldsEntity.FieldName27;
                }

                if (i == 27)
                {
                    fieldName = customFieldsEntity.FieldName28;
                }

                if (i == 28)
                {
                    fieldName = customFieldsEntity.FieldName29;
                }

                if (i == 29)
                {
                    fieldName = customFieldsEntity.FieldName30;
                }
            }

            return fieldName;
        }

        /// <summary>
        /// True only when the list holds an entry equal, by ordinal string equality, to the given
        /// type. Find returns null when nothing matches, and an empty-string entry is also treated
        /// as no match. A null list throws; GetField and GetListCustomField catch that, while the
        /// ByIndex methods let it propagate.
        /// </summary>
        private static bool IsAssignedToEntity(List<string> assignToObjectList, string entity)
        {
            return !string.IsNullOrEmpty(assignToObjectList.Find(x => x == entity));
        }
    }
}
