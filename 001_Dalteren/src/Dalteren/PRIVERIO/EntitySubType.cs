/*
 * Names two bill payment subtypes plus NA; NA is 2, while the default is BillPaymentCheck.
 */
namespace Dalteren.PRIVERIO {
    public enum EntitySubType {
        BillPaymentCheck,
        BillPaymentCreditCard,
        NA
    }
}
