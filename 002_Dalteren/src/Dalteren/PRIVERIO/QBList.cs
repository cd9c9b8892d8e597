/*
 * Maps the XML of each query reply onto a response class derived from QueryResponse, so that
 * XmlSerializer can turn one reply element into typed entity lists. Each class names its reply's
 * root with XmlRoot and gathers every repeated child element of one name into a list. GetQBList in
 * QBQueryResponse later casts these objects back by entity type and reads the lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(elementName: "InvoiceQueryRs")]
    public class InvoiceResponse : QueryResponse
    {
        /// <summary>
        /// XmlElement on a list puts each InvoiceRet element directly under the root into the list
        /// as one item, with no wrapping element; two InvoiceRet children give a two-item list.
        /// </summary>
        [XmlElement(ElementName = "InvoiceRet")]
        public List<Invoice> Entities { get; set; }
    }
    [XmlRoot(elementName: "BillQueryRs")]
    public class BillResponse : QueryResponse
    {
        [XmlElement(ElementName = "BillRet")]
        public List<Bill> Entities { get; set; }
    }

    [XmlRoot(elementName: "DataExtDefQueryRs")]
    public class CustomFieldsResponse : QueryResponse
    {
        [XmlElement(ElementName = "DataExtDefRet")]
        public List<CustomField> Entities { get; set; }
    }

    [XmlRoot(elementName: "EntityQueryRs")]
    public class EntityResponse : QueryResponse
    {
        /// <summary>
        /// One reply carries both customer and vendor records, and each child element goes to the
        /// list that matches its name. The two lists keep separate orders.
        /// </summary>
        [XmlElement(ElementName = "CustomerRet")]
        public List<Customer> CustomerEntities { get; set; }

        [XmlElement(ElementName = "VendorRet")]
        public List<Vendor> VendorEntities { get; set; }
    }

    [XmlRoot(elementName: "SalesTaxCodeQueryRs")]
    public class SalesTaxCodeResponse : QueryResponse
    {
        [XmlElement(ElementName = "SalesTaxCodeRet")]
        public List<SalesTaxCode> Entities { get; set; }
    }
    [XmlRoot(elementName: "BillPaymentCheckQueryRs")]
    public class BillPaymentCheckResponse : QueryResponse
    {
        /// <summary>
        /// Holds the same BillPayment class as BillPaymentCreditCardResponse; only the root and
        /// child element names differ.
        /// </summary>
        [XmlElement(ElementName = "BillPaymentCheckRet")]
        public List<BillPayment> Entities { get; set; }
    }

    [XmlRoot(elementName: "BillPaymentCreditCardQueryRs")]
    public class BillPaymentCreditCardResponse : QueryResponse
    {
        /// <summary>
        /// The item class is shared with the check payment reply, so the element names alone tell
        /// the two replies apart.
        /// </summary>
        [XmlElement(ElementName = "BillPaymentCreditCardRet")]
        public List<BillPayment> Entities { get; set; }
    }

    [XmlRoot(elementName: "CheckQueryRs")]
    public class CheckResponse : QueryResponse
    {
        [XmlElement(ElementName = "CheckRet")]
        public List<Check> Entities { get; set; }
    }
    [XmlRoot(elementName: "CreditCardChargeQueryRs")]
    public class CreditCardChargeResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditCardChargeRet")]
        public List<CreditCardCharge> Entities { get; set; }
    }

    [XmlRoot(elementName: "CreditCardCreditQueryRs")]
    public class CreditCardCreditResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditCardCreditRet")]
        public List<CreditCardCredit> Entities { get; set; }
    }

    [XmlRoot(elementName: "CreditMemoQueryRs")]
    public class CreditMemoResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditMemoRet")]
        public List<CreditMemo> Entities { get; set; }
    }
    [XmlRoot(elementName: "DepositQueryRs")]
    public class DepositResponse : QueryResponse
    {
        [XmlElement(ElementName = "DepositRet")]
        public List<Deposit> Entities { get; set; }
    }
}
