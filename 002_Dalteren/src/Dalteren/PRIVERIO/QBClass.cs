using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Maps one ClassRet element; all its fields come from ListEntity.
    /// </summary>
    [XmlRoot(ElementName = "ClassRet")]
    public class QBClass : ListEntity
    {
    }
}
