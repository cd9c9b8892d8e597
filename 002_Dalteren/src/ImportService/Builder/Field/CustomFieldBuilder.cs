/*
 * Turns up to thirty numbered name/value slots of a CustomFieldsEntity into CustomField entries
 * that match the job's custom field definitions. The name-based methods walk slots 0 to 29, read
 * each slot through FetchValue and FetchName, and keep a slot with a non-empty value when a
 * definition in job.CustomFields has the same name. The non-line variants also require that
 * definition to be assigned to an entity, checked with IsAssignedToEntity. The ByIndex methods
 * instead pair the i-th definition with the i-th slot value by position. Each Get method returns
 * null rather than an empty list when nothing is kept.
 */
using System;
using System.Collections.Generic;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using CustomField = Dalteren.PRIVERIO.CustomField;

namespace ImportService.Builder.Field
{
    internal class CustomFieldBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldAccountBuilder));

        /// <summary>
        /// Keeps a slot only when a definition has the same name and is assigned to the job's
        /// entity. Any exception, including a null AssignToObject list on a matching definition, is
        /// logged and becomes a null result.
        /// </summary>
        internal static List<CustomField> GetField(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            try
            {
                var priverioList = new List<CustomField>();
                var tempCustomFields = job.CustomFields;
                // The entity name is worked out once and then reused for all thirty slots.
                var entity = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                if (tempCustomFields != null && tempCustomFields.Count > 0)
                {
                    // Slots are 0-based here, while FetchValue and FetchName read properties
                    // numbered i+1, so i = 0 reads FieldValue1 and FieldName1, and i = 29 reads
                    // FieldValue30.
                    for (int i = 0; i < 30; i++)
                    {
                        var customFieldValue = FetchValue(i, customFieldEntity);
                        var fieldName = FetchName(i, customFieldEntity);
                        // The value test comes first, so empty slots never reach
                        // IsAssignedToEntity. Names are compared with string.Equals, which is
                        // ordinal and case-sensitive, so "Region" does not match "region".
                        if (tempCustomFields != null)
                            foreach (var ci in tempCustomFields)
                                if (!string.IsNullOrEmpty(customFieldValue) && ci != null && ci.Name != null && ci.Name.Equals(fieldName) && IsAssignedToEntity(ci.AssignToObject, entity))
                                {
                                    priverioList.Add(new CustomField { Name = fieldName, FieldValue = customFieldValue, RequestId = requestId });
                                    // Stops at the first matching definition, so one slot yields
                                    // at most one entry even when several definitions share its
                                    // name.
                                    break;
                                }
                    }
                }
                // Callers get null, not an empty list, when no slot matched or the job has no
                // definitions.
                return priverioList.Count > 0 ? priverioList : null;
            }
            catch (Exception ex) { LOG.Error("Warning! Custom field has errors", ex); }
            return null;
        }

        /// <summary>
        /// Uses the same name-based matching and entity check as GetField, and each entry carries
        /// requestId.
        /// </summary>
        internal static List<CustomField> GetListCustomField(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            try
            {
                var priverioList = new List<CustomField>();
                var tempCustomFields = job.CustomFields;
                var entity = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                if (tempCustomFields != null && tempCustomFields.Count > 0)
                {
                    for (int i = 0; i < 30; i++)
                    {
                        var customFieldValue = FetchValue(i, customFieldEntity);
                        var fieldName = FetchName(i, customFieldEntity);
                        if (tempCustomFields != null)
                            foreach (var ci in tempCustomFields)
                                if (!string.IsNullOrEmpty(customFieldValue) && ci != null && ci.Name != null && ci.Name.Equals(fieldName) && IsAssignedToEntity(ci.AssignToObject, entity))
                                {
                                    priverioList.Add(new CustomField { Name = fieldName, FieldValue = customFieldValue, RequestId = requestId });
                                    break;
                                }
                    }
                }
                return priverioList.Count > 0 ? priverioList : null;
            }
            catch (Exception ex) { LOG.Error("Warning! Custom field has errors", ex); }
            return null;
        }

        /// <summary>
        /// Matches by name only. There is no entity assignment check, and RequestId is left unset.
        /// </summary>
        internal static List<CustomField> GetLineCustomField(ImportJob job, CustomFieldsEntity customFieldEntity)
        {
            try
            {
                var priverioList = new List<CustomField>();
                var tempCustomFields = job.CustomFields;
                if (tempCustomFields != null && tempCustomFields.Count > 0)
                {
                    for (int i = 0; i < 30; i++)
                    {
                        var customFieldValue = FetchValue(i, customFieldEntity);
                        var fieldName = FetchName(i, customFieldEntity);
                        if (tempCustomFields != null)
                            foreach (var ci in tempCustomFields)
                                if (!string.IsNullOrEmpty(customFieldValue) && ci != null && ci.Name != null && ci.Name.Equals(fieldName))
                                {
                                    priverioList.Add(new CustomField { Name = fieldName, FieldValue = customFieldValue });
                                    break;
                                }
                    }
                }
                return priverioList.Count > 0 ? priverioList : null;
            }
            catch (Exception ex) { LOG.Error("Warning! Custom field has errors", ex); }
            return null;
        }

        // To get the list of custom fields using index
        internal static List<CustomField> GetFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            // Definition i is paired with slot i by position, and the slot's FieldName is never
            // read. For example, the definition at index 2 receives FieldValue3 under the
            // definition's own name.
            var priverioList = new List<CustomField>();
            var tempCustomFields = job.CustomFields;

            // When the definitions list is null, i < null is false, so the loop never runs and
            // null is returned. Definitions past index 29 read a null value from FetchValue and
            // are skipped.
            for (int i = 0; i < tempCustomFields?.Count; i++)
            {
                var customFieldValue = FetchValue(i, customFieldEntity);
                // Assignment is checked against Customer whatever the job's entity is. There is no
                // try/catch here, so a null AssignToObject throws to the caller.
                if (!string.IsNullOrEmpty(customFieldValue) && IsAssignedToEntity(tempCustomFields[i].AssignToObject, EntityType.Customer.ToString()))
                {
                    var customField = new CustomField();
                    customField.Name = tempCustomFields[i].Name;
                    customField.FieldValue = customFieldValue;
                    customField.RequestId = requestId;
                    priverioList.Add(customField);
                }
            }
            return priverioList.Count > 0 ? priverioList : null;
        }

        /// <summary>
        /// Pairs definitions and slots by position, as in GetFieldByIndex, but checks assignment
        /// against the job's own entity type.
        /// </summary>
        internal static List<CustomField> GetListCustomFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity, string requestId)
        {
            var priverioList = new List<CustomField>();
            var tempCustomFields = job.CustomFields;
            var entity = EntityMetaData.CustomFieldType(job.JobContext.Entity);

            for (int i = 0; i < tempCustomFields?.Count; i++)
            {
                var customFieldValue = FetchValue(i, customFieldEntity);
                if (!string.IsNullOrEmpty(customFieldValue) && IsAssignedToEntity(tempCustomFields[i].AssignToObject, entity))
                {
                    var customField = new CustomField();
                    customField.Name = tempCustomFields[i].Name;
                    customField.FieldValue = customFieldValue;
                    customField.RequestId = requestId;
                    priverioList.Add(customField);
                }
            }
            return priverioList.Count > 0 ? priverioList : null;
        }

        /// <summary>
        /// Pairs definitions and slots by position, and the entries carry no RequestId.
        /// </summary>
        internal static List<CustomField> GetLineCustomFieldByIndex(ImportJob job, CustomFieldsEntity customFieldEntity)
        {
            var priverioList = new List<CustomField>();
            var tempCustomFields = job.CustomFields;

            for (int i = 0; i < tempCustomFields?.Count; i++)
            {
                var customFieldValue = FetchValue(i, customFieldEntity);
                if (!string.IsNullOrEmpty(customFieldValue) && !IsAssignedToEntity(tempCustomFields[i].AssignToObject, EntityType.InvoiceLine.ToString()))
                {
                    var customField = new CustomField();
                    customField.Name = tempCustomFields[i].Name;
                    customField.FieldValue = customFieldValue;
                    priverioList.Add(customField);
                }
            }
            return priverioList.Count > 0 ? priverioList : null;
        }

        /// <summary>
        /// Returns the value of slot i+1, or null when the entity is null or i is outside 0 to 29.
        /// Every condition is tested, but at most one can hold for a given i.
        /// </summary>
        private static String FetchValue(int i, CustomFieldsEntity customFieldsEntity)
        {
            string value = null;
            if (customFieldsEntity != null)
            {
                if (i == 0) value = customFieldsEntity.FieldValue1; if (i == 1) value = customFieldsEntity.FieldValue2;
                if (i == 2) value = customFieldsEntity.FieldValue3; if (i == 3) value = customFieldsEntity.FieldValue4;
                if (i == 4) value = customFieldsEntity.FieldValue5; if (i == 5) value = customFieldsEntity.FieldValue6;
                if (i == 6) value = customFieldsEntity.FieldValue7; if (i == 7) value = customFieldsEntity.FieldValue8;
                if (i == 8) value = customFieldsEntity.FieldValue9; if (i == 9) value = customFieldsEntity.FieldValue10;
                if (i == 10) value = customFieldsEntity.FieldValue11; if (i == 11) value = customFieldsEntity.FieldValue12;
                if (i == 12) value = customFieldsEntity.FieldValue13; if (i == 13) value = customFieldsEntity.FieldValue14;
                if (i == 14) value = customFieldsEntity.FieldValue15; if (i == 15) value = customFieldsEntity.FieldValue16;
                if (i == 16) value = customFieldsEntity.FieldValue17; if (i == 17) value = customFieldsEntity.FieldValue18;
                if (i == 18) value = customFieldsEntity.FieldValue19; if (i == 19) value = customFieldsEntity.FieldValue20;
                if (i == 20) value = customFieldsEntity.FieldValue21; if (i == 21) value = customFieldsEntity.FieldValue22;
                if (i == 22) value = customFieldsEntity.FieldValue23; if (i == 23) value = customFieldsEntity.FieldValue24;
                if (i == 24) value = customFieldsEntity.FieldValue25; if (i == 25) value = customFieldsEntity.FieldValue26;
                if (i == 26) value = customFieldsEntity.FieldValue27; if (i == 27) value = customFieldsEntity.FieldValue28;
                if (i == 28) value = customFieldsEntity.FieldValue29; if (i == 29) value = customFieldsEntity.FieldValue30;
            }
            return value;
        }

        /// <summary>
        /// Reads the slot names the same way FetchValue reads the values, with the same null and
        /// range behaviour.
        /// </summary>
        private static String FetchName(int i, CustomFieldsEntity customFieldsEntity)
        {
            string value = null;
            if (customFieldsEntity != null)
            {
                if (i == 0) value = customFieldsEntity.FieldName1; if (i == 1) value = customFieldsEntity.FieldName2;
                if (i == 2) value = customFieldsEntity.FieldName3; if (i == 3) value = customFieldsEntity.FieldName4;
                if (i == 4) value = customFieldsEntity.FieldName5; if (i == 5) value = customFieldsEntity.FieldName6;
                if (i == 6) value = customFieldsEntity.FieldName7; if (i == 7) value = customFieldsEntity.FieldName8;
                if (i == 8) value = customFieldsEntity.FieldName9; if (i == 9) value = customFieldsEntity.FieldName10;
                if (i == 10) value = customFieldsEntity.FieldName11; if (i == 11) value = customFieldsEntity.FieldName12;
                if (i == 12) value = customFieldsEntity.FieldName13; if (i == 13) value = customFieldsEntity.FieldName14;
                if (i == 14) value = customFieldsEntity.FieldName15; if (i == 15) value = customFieldsEntity.FieldName16;
                if (i == 16) value = customFieldsEntity.FieldName17; if (i == 17) value = customFieldsEntity.FieldName18;
                if (i == 18) value = customFieldsEntity.FieldName19; if (i == 19) value = customFieldsEntity.FieldName20;
                if (i == 20) value = customFieldsEntity.FieldName21; if (i == 21) value = customFieldsEntity.FieldName22;
                if (i == 22) value = customFieldsEntity.FieldName23; if (i == 23) value = customFieldsEntity.FieldName24;
                if (i == 24) value = customFieldsEntity.FieldName25; if (i == 25) value = customFieldsEntity.FieldName26;
                if (i == 26) value = customFieldsEntity.FieldName27; if (i == 27) value = customFieldsEntity.FieldName28;
                if (i == 28) value = customFieldsEntity.FieldName29; if (i == 29) value = customFieldsEntity.FieldName30;
            }
            return value;
        }

        /// <summary>
        /// List&lt;T&gt;.Find returns the matching string or null, so the result is true only when
        /// a non-empty entity appears in the list. An empty entity string never matches, and a null
        /// list throws NullReferenceException.
        /// </summary>
        private static bool IsAssignedToEntity(List<String> assignToObjectList, String entity)
        {
            return !string.IsNullOrEmpty(assignToObjectList.Find(x => x == entity));
        }
    }
}
