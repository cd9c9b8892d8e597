/*
 * Deserialization target for a class query reply: the ClassQueryRs root maps to this QueryResponse
 * subclass, and its returned classes are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// ClassResponse
    /// </summary>
    [XmlRoot("ClassQueryRs")]
    public class ClassResponse : QueryResponse
    {
        /// <summary>
        /// Each ClassRet element becomes one QBClass entry in document order, with no wrapper
        /// element expected.
        /// </summary>
        private List<QBClass> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "ClassRet")]
        public List<QBClass> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
