/*
 * Maps a QBXML response onto objects for XmlSerializer. QBXML is the root and holds one
 * QBXMLMsgsRs element. That element's attributes give the message set id and status code, and its
 * lists hold the per-request results for transaction adds and modifies (TxnAddRs) and for data
 * extension adds and modifies (DataExtRs). Every result type inherits ResponseCode, so each one
 * carries its own request id and status attributes. Properties without an XmlElement attribute are
 * matched by their own names, so renaming one changes which element it reads.
 */
namespace ImportService.PRIVERIO
{
    #region System Imports

    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    #endregion System Imports
    #region ResponseCode

    /// <summary>
    /// All response entities in QB extend from ResponseCode class.
    /// </summary>
    public class ResponseCode
    {
        #region Instance fields

        private string requestID;

        private string statusCode;

        private string statusSeverity;

        private string statusMessage;

        #endregion

        #region Public Instance properties

        /// <summary>
        /// Read from attributes of the result element itself, so requestID="7" on a TxnAddRs
        /// element fills RequestID with the string "7". All four values are kept as strings, and an
        /// absent attribute leaves its property null.
        /// </summary>
        [XmlAttribute(AttributeName = "requestID")]
        public string RequestID
        {
            get { return requestID; }
            set { requestID = value; }
        }

        [XmlAttribute(AttributeName = "statusCode")]
        public string StatusCode
        {
            get { return statusCode; }
            set { statusCode = value; }
        }

        [XmlAttribute(AttributeName = "statusSeverity")]
        public string StatusSeverity
        {
            get { return statusSeverity; }
            set { statusSeverity = value; }
        }

        [XmlAttribute(AttributeName = "statusMessage")]
        public string StatusMessage
        {
            get { return statusMessage; }
            set { statusMessage = value; }
        }

        #endregion
    }

    #endregion ResponseCode

    #region DataExtRs

    /// <summary>
    /// DataExtAdd and DataExtMod are each filled from a child element of the same name; one that is
    /// absent stays null.
    /// </summary>
    public class DataExtRs : ResponseCode
    {
        #region Instance fields

        DataExt dataExtAdd;

        DataExt dataExtMod;
        #endregion

        #region Public Instance Properties

        public DataExt DataExtAdd
        {
            get
            {
                return dataExtAdd;
            }
            set
            {
                dataExtAdd = value;
            }
        }

        public DataExt DataExtMod
        {
            get
            {
                return dataExtMod;
            }
            set
            {
                dataExtMod = value;
            }
        }
        #endregion
    }

    #endregion DataExtRs

    #region TxnAddRs

    /// <summary>
    /// Used for both the RecordAddRs and RecordModRs lists; its result record is read from a child
    /// element named TxnEntity.
    /// </summary>
    public class TxnAddRs : ResponseCode
    {
        #region Instance fields

        Dalteren.PRIVERIO.TxnEntity txnEntity;

        #endregion

        #region Public Instance Properties

        public Dalteren.PRIVERIO.TxnEntity TxnEntity
        {
            get
            {
                return txnEntity;
            }

            set
            {
                txnEntity = value;
            }
        }

        #endregion Public Instance Properties
    }

    #endregion TxnAddRs

    #region QBXMLMsgsRs

    /// <summary>
    /// QBXMLMsgsRs is for the response QBFC sent to the application.
    /// </summary>
    
    public class QBXMLMsgsRs
    {
        #region Instance fields
        /// <summary>
        /// A List property without attributes is read as a wrapper element named after the
        /// property, with one child per item named after the item type, so
        /// &lt;RecordAddRs&gt;&lt;TxnAddRs requestID="1"/&gt;&lt;TxnAddRs
        /// requestID="2"/&gt;&lt;/RecordAddRs&gt; gives a two-item list. No list is created here,
        /// so a list whose element is missing stays null.
        /// </summary>
        List<TxnAddRs> recordAddRs;
        List<TxnAddRs> recordModRs;
        List<DataExtRs> dataExtAddRs;
        List<DataExtRs> dataExtModRs;
        string messageId;

        string messageStatusCode;
        #endregion

        #region Public Instance properties
        
        public List<TxnAddRs> RecordAddRs
        {
            get
            {
                return recordAddRs;
            }
            set
            {
                recordAddRs = value;
            }
        }

        public List<TxnAddRs> RecordModRs
        {
            get
            {
                return recordModRs;
            }
            set
            {
                recordModRs = value;
            }
        }
        
        public List<DataExtRs> DataExtAddRs
        {
            get
            {
                return dataExtAddRs;
            }
            set
            {
                dataExtAddRs = value;
            }
        }

        public List<DataExtRs> DataExtModRs
        {
            get
            {
                return dataExtModRs;
            }
            set
            {
                dataExtModRs = value;
            }
        }

        /// <summary>
        /// The XML attribute names differ from the property names: newMessageSetID fills MessageID,
        /// and messageSetStatusCode fills MessageStatusCode.
        /// </summary>
        [XmlAttribute(AttributeName = "newMessageSetID")]
        public string MessageID
        {
            get { return messageId; }
            set { messageId = value; }
        }

        [XmlAttribute(AttributeName = "messageSetStatusCode")]
        public string MessageStatusCode
        {
            get { return messageStatusCode; }
            set { messageStatusCode = value; }
        }

        #endregion
    }

    #endregion QBXMLMsgsRs

    #region QBXML

    /// <summary>
    /// Deserialization expects the document's root element to be named QBXML; any other root name
    /// makes XmlSerializer throw an exception.
    /// </summary>
    [XmlRoot(ElementName = "QBXML")]
    public class QBXML
    {
        #region Instance Fields
        QBXMLMsgsRs qBXMLMsgsRs;
        #endregion

        #region Public Instance properties
        [XmlElement(ElementName = "QBXMLMsgsRs")]
        public QBXMLMsgsRs QBXMLMsgsRs
        {
            get
            {
                return qBXMLMsgsRs;
            }
            set
            {
                qBXMLMsgsRs = value;
            }
        }
        #endregion
    }

    #endregion QBXML
}
