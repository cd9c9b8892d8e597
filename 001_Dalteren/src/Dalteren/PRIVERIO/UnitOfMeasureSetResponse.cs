/*
 * Binds a UnitOfMeasureSetQueryRs XML reply and collects its unit of measure sets.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("UnitOfMeasureSetQueryRs")]
    public class UnitOfMeasureSetResponse : QueryResponse
    {
        /// <summary>
        /// Each UnitOfMeasureSetRet child maps to one FieldUnitOfMeasureSet item.
        /// </summary>
        [XmlElement(ElementName = "UnitOfMeasureSetRet")]
        public List<FieldUnitOfMeasureSet> Entities { get; set; }
    }
}
