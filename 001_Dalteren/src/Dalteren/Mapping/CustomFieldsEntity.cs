/*
 * A plain data holder with no logic. All sixty properties are independent auto-properties that
 * stay null until set. The [Serializable] attribute lets the object's backing fields be serialized
 * along with it. Nothing here checks that a slot's name and value are both set, so a reader of a
 * slot must handle one being null while the other is not.
 */
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// The 30 custom field slots of a record: FieldNameN holds the field's name (set from a "-Header"
    /// mapping line) and FieldValueN its value.
    /// </summary>
    [Serializable]
    public class CustomFieldsEntity
    {
        /// <summary>
        /// Slots are addressed only by the number in the property name. There is no indexer or
        /// array, so the seventh pair is reached only through FieldName7 and FieldValue7 by name.
        /// </summary>
        public string FieldName1 { get; set; }
        /// <summary>
        /// The value of slot 1. Nothing clears it or checks it when FieldName1 changes, so the
        /// pairing rests on the shared number alone.
        /// </summary>
        public string FieldValue1 { get; set; }
        public string FieldName2 { get; set; }
        public string FieldValue2 { get; set; }
        public string FieldName3 { get; set; }
        public string FieldValue3 { get; set; }
        public string FieldName4 { get; set; }
        public string FieldValue4 { get; set; }
        public string FieldName5 { get; set; }
        public string FieldValue5 { get; set; }
        public string FieldName6 { get; set; }
        public string FieldValue6 { get; set; }
        public string FieldName7 { get; set; }
        public string FieldValue7 { get; set; }
        public string FieldName8 { get; set; }
        public string FieldValue8 { get; set; }
        public string FieldName9 { get; set; }
        public string FieldValue9 { get; set; }
        public string FieldName10 { get; set; }
        public string FieldValue10 { get; set; }
        public string FieldName11 { get; set; }
        public string FieldValue11 { get; set; }
        public string FieldName12 { get; set; }
        public string FieldValue12 { get; set; }
        public string FieldName13 { get; set; }
        public string FieldValue13 { get; set; }
        public string FieldName14 { get; set; }
        public string FieldValue14 { get; set; }
        public string FieldName15 { get; set; }
        public string FieldValue15 { get; set; }
        public string FieldName16 { get; set; }
        public string FieldValue16 { get; set; }
        public string FieldName17 { get; set; }
        public string FieldValue17 { get; set; }
        public string FieldName18 { get; set; }
        public string FieldValue18 { get; set; }
        public string FieldName19 { get; set; }
        public string FieldValue19 { get; set; }
        public string FieldName20 { get; set; }
        public string FieldValue20 { get; set; }
        public string FieldName21 { get; set; }
        public string FieldValue21 { get; set; }
        public string FieldName22 { get; set; }
        public string FieldValue22 { get; set; }
        public string FieldName23 { get; set; }
        public string FieldValue23 { get; set; }
        public string FieldName24 { get; set; }
        public string FieldValue24 { get; set; }
        public string FieldName25 { get; set; }
        public string FieldValue25 { get; set; }
        public string FieldName26 { get; set; }
        public string FieldValue26 { get; set; }
        public string FieldName27 { get; set; }
        public string FieldValue27 { get; set; }
        public string FieldName28 { get; set; }
        public string FieldValue28 { get; set; }
        public string FieldName29 { get; set; }
        public string FieldValue29 { get; set; }
        /// <summary>
        /// Slot 30 is the last one. A record with more than thirty custom fields has no place in
        /// this class for the rest.
        /// </summary>
        public string FieldName30 { get; set; }
        public string FieldValue30 { get; set; }
    }
}
