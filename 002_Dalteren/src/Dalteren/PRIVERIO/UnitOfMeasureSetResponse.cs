/*
 * Deserialization target for a unit of measure set query reply: the UnitOfMeasureSetQueryRs root
 * maps to this QueryResponse subclass, and its sets are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// UnitOfMeasureSetResponse
    /// </summary>
    [XmlRoot("UnitOfMeasureSetQueryRs")]
    public class UnitOfMeasureSetResponse : QueryResponse
    {
        /// <summary>
        /// The element type comes from the field namespace imported above. Each UnitOfMeasureSetRet
        /// child becomes one entry, with no wrapper element.
        /// </summary>
        private List<FieldUnitOfMeasureSet> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "UnitOfMeasureSetRet")]
        public List<FieldUnitOfMeasureSet> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
