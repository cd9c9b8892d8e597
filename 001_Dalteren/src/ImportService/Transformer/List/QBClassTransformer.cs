/*
 * Turns a QBClass entity into a ClassAddRq or ClassModRq request element. Add or modify is chosen
 * by whether the entity already has a ListID. The outer request carries the entity's RequestId as
 * its requestID attribute. It wraps a single ClassAdd or ClassMod element, which receives the
 * field children in call order.
 */
using System.Xml;
using log4net;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Runtime.CompilerServices;
using ImportService.Helper;

namespace ImportService.Transformer.List
{
    class QBClassTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBClassTransformer));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if the caller passes any other QBEntity type.
            QBClass cModletclass = (QBClass)qbEntity;
            bool isAdd = cModletclass.ListID == null;
            LOG.Debug("BuildXML: start {0}, request id {1}, isAdd {2}", cModletclass.Name, cModletclass.RequestId, isAdd);
            XmlElement cModletclassrecord = xmlDoc.CreateElement(isAdd ? "ClassAddRq" : "ClassModRq");
            cModletclassrecord.SetAttribute("requestID", cModletclass.RequestId);

            XmlElement cModletclasselement = xmlDoc.CreateElement(isAdd ? "ClassAdd" : "ClassMod");
            cModletclassrecord.AppendChild(cModletclasselement);

            // ListID and EditSequence go through AppendStringWoCheck rather than AppendString. On
            // an add, ListID is null by the definition of isAdd.
            AppendStringWoCheck(xmlDoc, cModletclasselement, "ListID", cModletclass.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, cModletclasselement, "EditSequence", cModletclass.EditSequence, 1, job);
            AppendString(xmlDoc, cModletclasselement, "Name", cModletclass.Name, 31, 1, job);
            AppendString(xmlDoc, cModletclasselement, "IsActive", cModletclass.IsActive, 5, 1, job);
            AppendRef(xmlDoc, cModletclasselement, "ParentRef", cModletclass.Parent, 1, job);
            LOG.Debug("BuildXML: done {0}", cModletclass.Name);
            return cModletclassrecord;
        }
    }
}
