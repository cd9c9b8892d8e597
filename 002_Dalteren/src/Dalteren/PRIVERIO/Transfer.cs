/*
 * Binds a TransferRet XML element to a move of money between two accounts, on top of the shared
 * transaction fields. It holds each account's balance, a class, the amount and a memo.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("TransferRet")]
    public class Transfer : TxnEntity
    {
        [XmlElement(ElementName = "TransferFromAccountRef")]
        public FieldRefEntity TransferFromAccount { get; set; }

        /// <summary>
        /// Balances and Amount stay as raw strings; nothing here parses them as numbers.
        /// </summary>
        [XmlElement(ElementName = "FromAccountBalance")]
        public string FromAccountBalance { get; set; }

        [XmlElement(ElementName = "TransferToAccountRef")]
        public FieldRefEntity TransferToAccount { get; set; }

        [XmlElement(ElementName = "ToAccountBalance")]
        public string ToAccountBalance { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
    }
}
