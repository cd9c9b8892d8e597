/*
 * Turns an InventorySite entity into a qbXML add or modify request and follows the same pattern as
 * the employee transformer. A non-null ListID selects modify, and the outer request element
 * carries the RequestId. An inner add/mod element is filled through the inherited Append helpers
 * in a fixed order. The site address is built by FieldAddrTransformer and attached last, but only
 * when that builder returns an element.
 */
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.List
{
    /// <summary>
    ///  InventorySite Transformer, supporting both Add and Name-Address modifying.
    /// PRIVERIO class: InventorySite
    /// QBImport samples v12.0: InventorySiteAdd, InventorySiteModify
    ///  </summary>

    class InventorySiteTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventorySiteTransformer));
        #region BuildXML()

        /// <summary>
        /// @see XMLTransformer.BuildXML() <br/> @see XMLTransformer.GetXMLData()
        /// @see XMLTransformer.BeforeBuild()
        /// @see XMLTransformer.AppendXML()
        /// @see XMLTransformer.AppendChildNodeWithString()
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The direct cast throws InvalidCastException for any entity that is not an
            // InventorySite.
            InventorySite inventorySite = ((InventorySite)qbEntity);

            // A null ListID marks a new site, and any other value makes this a modify request.
            bool isNameModify = inventorySite.ListID != null;

            LOG.Debug("Building XML for {0}, requestId:{1}, isNameModify:{2}", inventorySite.Name, inventorySite.RequestId, isNameModify);

            // Despite its name, inventorySiteAdd holds the outer request wrapper on both paths,
            // and it is what the method returns.
            XmlElement inventorySiteAdd = xmlDoc.CreateElement(isNameModify ? QBXMLConstants.InventorySiteModifyRq : QBXMLConstants.InventorySiteAddRq);
            inventorySiteAdd.SetAttribute(QBXMLConstants.Rqid, inventorySite.RequestId);

            XmlElement inventorySiteAddMod = xmlDoc.CreateElement(isNameModify ? QBXMLConstants.InventorySiteMod : QBXMLConstants.InventorySiteAdd);
            inventorySiteAdd.AppendChild(inventorySiteAddMod);

            AppendStringWoCheck(xmlDoc, inventorySiteAddMod, QBXMLConstants.ListID, inventorySite.ListID, StrTypeMaxLength.Strtype1, job);
            AppendStringWoCheck(xmlDoc, inventorySiteAddMod, QBXMLConstants.EditSequenceValue, inventorySite.EditSequence, StrTypeMaxLength.Strtype1, job);
            // Unlike the employee request, this one writes the Name into the add/mod element,
            // right after ListID and EditSequence.
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.Name, inventorySite.Name, StrTypeMaxLength.Strtype31, 1, job);

            AppendRef(xmlDoc, inventorySiteAddMod, QBXMLConstants.ParentSiteRef, inventorySite.ParentSite, 1, job);
           
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.Description, inventorySite.Description, StrTypeMaxLength.Strtype100, 1, job);
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.Contact, inventorySite.Contact, StrTypeMaxLength.Strtype41, 1, job);
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.NameAddrPhone, inventorySite.Phone, StrTypeMaxLength.Strtype21, 1, job);
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.NameAddrFax, inventorySite.Fax, StrTypeMaxLength.Strtype21, 1, job);
            AppendString(xmlDoc, inventorySiteAddMod, QBXMLConstants.NameAddrEmail, inventorySite.Email, StrTypeMaxLength.Strtype1023, 1, job);
            // Here the plain BuildElement is used with the SiteAddressBlock tag. A null result
            // leaves the element without an address.
            XmlElement addressElem = FieldAddrTransformer.BuildElement(job, xmlDoc, QBXMLConstants.SiteAddressBlock, inventorySite.SiteAddr);

            if (addressElem != null)
            {
                inventorySiteAddMod.AppendChild(addressElem);
            }
            LOG.Debug("XML for {0} building is done.", inventorySite.Name);

            return inventorySiteAdd;
        }

        #endregion
    }
}
