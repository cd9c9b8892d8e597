/*
 * Gives bill payments made by credit card the XML root element BillPaymentCreditCardRet, with no
 * added members.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BillPaymentCreditCardRet")]
    public class BillPaymentCreditCard : BillPayment
    {
    }
}
