/*
 * Data extension add or modify response: inherited status attributes plus the returned field
 * definition.
 */
using System.Xml.Serialization;

namespace ImportService.PRIVERIO
{
public class DataExtRs : ResponseCode
{
    public DataExt DataExtAdd { get; set; }

    public DataExt DataExtMod { get; set; }
}
}
