/*
 * Names item kinds; Service is 0 and the default, while NONE is 4.
 */
namespace Dalteren.PRIVERIO
{
    public enum ItemType
    {
        Service,
        Inventory,
        NonInventory,
        OtherCharge,
        NONE
    }
}
