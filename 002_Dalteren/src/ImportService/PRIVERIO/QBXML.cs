/*
 * Mapping for a QBXML response document: the QBXML root wraps one QBXMLMsgsRs, whose attributes
 * carry the message set identifier and status code and whose four lists gather record and data
 * extension add and modify responses.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.PRIVERIO
{
[XmlRoot(ElementName = "QBXML")]
public class QBXML
{
    private QBXMLMsgsRs _qBXMLMsgsRs;

    [XmlElement(ElementName = "QBXMLMsgsRs")]
    public QBXMLMsgsRs QBXMLMsgsRs
    {
        get { return _qBXMLMsgsRs; }
        set { _qBXMLMsgsRs = value; }
    }
}

public class QBXMLMsgsRs
{
    /// <summary>
    /// The property names differ from the attribute names, so the XML keeps newMessageSetID and
    /// messageSetStatusCode.
    /// </summary>
    [XmlAttribute(AttributeName = "newMessageSetID")]
    public string MessageID { get; set; }

    [XmlAttribute(AttributeName = "messageSetStatusCode")]
    public string MessageStatusCode { get; set; }


    /// <summary>
    /// The backing lists are not initialized, so each list property reads null until a list is
    /// assigned.
    /// </summary>
    private List<TxnAddRs> _RecordAddRs;

    public List<TxnAddRs> RecordAddRs
    {
        get { return _RecordAddRs; }
        set { _RecordAddRs = value; }
    }

    private List<TxnAddRs> _RecordModRs;

    /// <summary>
    /// Modify responses reuse TxnAddRs as their item type, so add and modify results share one
    /// status and entity shape.
    /// </summary>
    public List<TxnAddRs> RecordModRs
    {
        get { return _RecordModRs; }
        set { _RecordModRs = value; }
    }

    private List<DataExtRs> _DataExtAddRs;

    public List<DataExtRs> DataExtAddRs
    {
        get { return _DataExtAddRs; }
        set { _DataExtAddRs = value; }
    }

    private List<DataExtRs> _DataExtModRs;

    public List<DataExtRs> DataExtModRs
    {
        get { return _DataExtModRs; }
        set { _DataExtModRs = value; }
    }

}
}
