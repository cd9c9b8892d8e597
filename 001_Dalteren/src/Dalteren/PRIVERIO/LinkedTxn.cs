/*
 * Refers to another transaction by ID and type, with its link type and amount, in XML form.
 */
using System.Xml.Serialization;
namespace Dalteren.PRIVERIO
{
    public class LinkedTxn : TxnEntity
    {
        #region constructor
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public LinkedTxn()
        {
        }

        public LinkedTxn(string txnId, string txnType)
        {
            TxnID = txnId;
            TxnType = txnType;
        }

        #endregion

        #region property

        [XmlElement(ElementName = "TxnType")]
        public string TxnType { get; set; }

        [XmlElement(ElementName = "LinkType")]
        public string LinkType { get; set; }

        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }

        /// <summary>
        /// Being internal, this is skipped by XmlSerializer and never read from or written to XML.
        /// </summary>
        internal string Name { get; set; }

        #endregion

        /// <summary>
        /// With no attribute, this maps to an element named ARAccount.
        /// </summary>
        public FieldRefEntity ARAccount { get; set; }
    }
}
