/*
 * Transaction record response: inherited status attributes plus the returned entity, used for add
 * and modify lists.
 */
using System.Xml.Serialization;

namespace ImportService.PRIVERIO
{
public class TxnAddRs : ResponseCode
{
    public Dalteren.PRIVERIO.TxnEntity TxnEntity { get; set; }
}
}
