/*
 * Builds an add or modify request for one other-name list entry. A null ListID selects the Add
 * element names, and any other value selects the Mod names. Name, contact and note fields are
 * appended in a fixed order through the inherited helpers. The address block comes from
 * FieldAddrTransformer, sits between the name fields and the phone fields, and is added only when
 * that builder returns an element. The caller receives a detached request element.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using System.Xml;

namespace ImportService.Transformer.List {
using ImportService.Transformer.Field;

  internal class OtherNameTransformer : XMLTransformer {
    private static new JobLogger LOG = JobLogger.getLogger(typeof(OtherNameTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc,
        QBEntity qbEntity) {
      OtherName thisOtherName = (OtherName)qbEntity;
      // As in the other list builders, the add-or-modify choice rests only on whether ListID is
      // null.
      bool isAdd = (thisOtherName.ListID == null);

      LOG.Debug("build AddressInfo for {0}, id: {1}, isAdd: {2}", thisOtherName.Name, thisOtherName.RequestId, isAdd);

      XmlElement retValue = xmlDoc.CreateElement(isAdd ? "OtherNameAddRq" : "OtherNameModRq");
      retValue.SetAttribute("requestID", thisOtherName.RequestId);

      XmlElement element = xmlDoc.CreateElement(isAdd ? "OtherNameAdd" : "OtherNameMod");
      retValue.AppendChild(element);

      AppendStringWoCheck(xmlDoc, element, "ListID", thisOtherName.ListID, 1, job, "");
      AppendStringWoCheck(xmlDoc, element, "EditSequence", thisOtherName.EditSequence, 1, job, "");
      AppendString(xmlDoc, element, "Name", thisOtherName.Name, 41, 1, job, "");
      AppendString(xmlDoc, element, "IsActive", thisOtherName.IsActive, 5, 2, job, "");
      AppendString(xmlDoc, element, "CompanyName", thisOtherName.CompanyName, 41, 1, job, "");
      AppendString(xmlDoc, element, "Salutation", thisOtherName.Salutation, 15, 1, job, "");
      AppendString(xmlDoc, element, "FirstName", thisOtherName.FirstName, 25, 1, job, "");
      AppendString(xmlDoc, element, "MiddleName", thisOtherName.MiddleName, 5, 1, job, "");
      AppendString(xmlDoc, element, "LastName", thisOtherName.LastName, 25, 1, job, "");

      // FieldAddrTransformer.BuildElement can return null, and the check below covers that case.
      // Placing the block here keeps it after LastName and before Phone.
      XmlElement subElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "OtherNameAddressBlock", thisOtherName.Address);
      if (subElement != null) {
        element.AppendChild(subElement);
      }

      // The remaining fields follow the address block, so moving them above it would change the
      // child order.
      AppendString(xmlDoc, element, "Phone", thisOtherName.Phone, 21, 1, job, "");
      AppendString(xmlDoc, element, "AltPhone", thisOtherName.AltPhone, 21, 1, job, "");
      AppendString(xmlDoc, element, "Fax", thisOtherName.Fax, 21, 1, job, "");
      AppendString(xmlDoc, element, "Email", thisOtherName.Email, 1023, 1, job, "");
      AppendString(xmlDoc, element, "Contact", thisOtherName.Contact, 41, 1, job, "");
      AppendString(xmlDoc, element, "AltContact", thisOtherName.AltContact, 41, 1, job, "");
      AppendString(xmlDoc, element, "AccountNumber", thisOtherName.AccountNumber, 99, 1, job, "");
      AppendString(xmlDoc, element, "Notes", thisOtherName.Notes, 4095, 1, job, "");

      LOG.Debug("create AddressInfo element for {0} done", thisOtherName.Name);
      return retValue;
    }
  }
}
