/*
 * Defines DataExt, which XmlSerializer fills from the child elements of a data extension record,
 * and RequestContext, which carries the bookkeeping of one request: the source row numbers, a
 * message id, an EntitySubType and a validation message.
 */
namespace ImportService.PRIVERIO
{
    #region System Imports

    using System;
    using Dalteren.PRIVERIO;
    using System.Xml.Serialization;
    #endregion System Imports
    #region DataExt

    /// <summary>
    /// Has only the implicit public parameterless constructor, which XmlSerializer needs to create
    /// it; every property starts as null.
    /// </summary>
    public class DataExt
    {
        private string ownerID;
        private string fieldID;
        private string fieldName;
        private string fieldType;
        private string assignToObject;

        [XmlElement(ElementName = "OwnerID")]
        public string OwnerID
        {
            get
            {
                return ownerID;
            }

            set
            {
                ownerID = value;
            }
        }

        /// <summary>
        /// Elements are matched by the element name, not the property name, so &lt;DataExtID&gt;
        /// fills FieldID and &lt;DataExtName&gt; fills FieldName; renaming these properties leaves
        /// the XML mapping unchanged.
        /// </summary>
        [XmlElement(ElementName = "DataExtID")]
        public string FieldID
        {
            get
            {
                return fieldID;
            }

            set
            {
                fieldID = value;
            }
        }

        [XmlElement(ElementName = "DataExtName")]
        public string FieldName
        {
            get
            {
                return fieldName;
            }

            set
            {
                fieldName = value;
            }
        }

        [XmlElement(ElementName = "DataExtType")]
        public string FieldType
        {
            get
            {
                return fieldType;
            }

            set
            {
                fieldType = value;
            }
        }

        [XmlElement(ElementName = "AssignToObject")]
        public string AssignToObject
        {
            get
            {
                return assignToObject;
            }

            set
            {
                assignToObject = value;
            }
        }
    }

    #endregion DataExt
    #region RequestContext

    /// <summary>
    /// With no parameterless constructor, XmlSerializer cannot create this type; [Serializable]
    /// makes it usable with runtime serialization instead.
    /// </summary>
    [Serializable]
    public class RequestContext
    {
        private string[] rowNumbers;

        private EntitySubType entitySubType;

        private string messageId;

        private string validationMessage;

        /// <summary>
        /// Stores the array reference as given, so later changes the caller makes to its elements
        /// show through RowNumbers. EntitySubType keeps its enum default and ValidationMessage
        /// stays null until set.
        /// </summary>
        public RequestContext(string[] rowNumbers, string messageId)
        {
            RowNumbers = rowNumbers;
            MessageId = messageId;
        }

        public string[] RowNumbers
        {
            get
            {
                return rowNumbers;
            }

            set
            {
                rowNumbers = value;
            }
        }

        public EntitySubType EntitySubType
        {
            get
            {
                return entitySubType;
            }

            set
            {
                entitySubType = value;
            }
        }

        public string MessageId
        {
            get
            {
                return messageId;
            }

            set
            {
                messageId = value;
            }
        }

        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }

            set
            {
                validationMessage = value;
            }
        }
    }

    #endregion RequestContext
}
