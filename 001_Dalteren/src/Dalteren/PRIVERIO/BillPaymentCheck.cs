/*
 * Gives bill payments made by check the XML root element BillPaymentCheckRet, with no added
 * members.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BillPaymentCheckRet")]
    public class BillPaymentCheck : BillPayment
    {
    }
}
