/*
 * Declares the callback shape that turns a QBEntity into an XmlElement, given the job and the
 * target XmlDocument.
 */
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer
{
    public delegate XmlElement Transformer(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity);
}
