/*
 * Turns an ItemGroup entity into an add or a modify request element, chosen by whether the group
 * has a ListID. The header fields, an optional bar code and the group's own settings go into an
 * inner element. One child element per group line follows them. The outer element is returned
 * detached, for the caller to place in the document.
 */
using System.Collections.Generic;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.List
{
    class ItemGroupTransformer : XMLTransformer
    {
        readonly static JobLogger LOG = JobLogger.getLogger(typeof(ItemGroupTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws for any entity that is not an ItemGroup.
            ItemGroup itemGroup = (ItemGroup)qbEntity;

            // A null ListID selects ItemGroupAddRq and ItemGroupAdd; a set ListID selects the Mod
            // names.
            bool isCreate = itemGroup.ListID == null;
            LOG.Debug("Build item group({0}, reqid={1}, create={2})", itemGroup.Name, itemGroup.RequestId, isCreate);

            XmlElement itemGroupRet = xmlDoc.CreateElement(isCreate ? QBConst.ItemGroupAddRq : QBConst.ItemGroupModRq);
            itemGroupRet.SetAttribute(QBConst.RequestID, itemGroup.RequestId);

            XmlElement ItemGroupAdd = xmlDoc.CreateElement(isCreate ? QBConst.ItemGroupAdd : QBConst.ItemGroupMod);
            itemGroupRet.AppendChild(ItemGroupAdd);
            AppendStringWoCheck(xmlDoc, ItemGroupAdd, QBConst.ListID, itemGroup.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, ItemGroupAdd, QBConst.EditSequence, itemGroup.EditSequence, 1, job);
            AppendString(xmlDoc, ItemGroupAdd, QBConst.Name, itemGroup.Name, 31, 1, job);

            // A null BarCode, or a value that IsQualified rejects, leaves out the BarCode element
            // entirely.
            if (itemGroup.BarCode != null && IsQualified(itemGroup.BarCode.BarCodeValue, 12, job))
            {
                var tag = xmlDoc.CreateElement(QBConst.BarCode);
                AppendString(xmlDoc, tag, QBConst.BarCodeValue, itemGroup.BarCode.BarCodeValue, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AssignEvenIfUsed, itemGroup.BarCode.AssignEvenIfUsed, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AllowOverride, itemGroup.BarCode.AllowOverride, 50, 1, job);
                ItemGroupAdd.AppendChild(tag);
            }

            AppendString(xmlDoc, ItemGroupAdd, QBConst.IsActive, itemGroup.IsActive, 5, 2, job);
            AppendString(xmlDoc, ItemGroupAdd, QBConst.ItemDesc, itemGroup.ItemDesc, 4095, 1, job);
            AppendRef(xmlDoc, ItemGroupAdd, QBConst.UnitOfMeasureSetRef, itemGroup.UnitOfMeasureSet, 7, job);
            AppendStringWoCheck(xmlDoc, ItemGroupAdd, QBConst.IsPrintItemsInGroup, itemGroup.IsPrintItemsInGroup, 1, job);

            // The null-conditional operator skips the loop when ItemGroupLines is null, and an
            // empty list adds nothing. Otherwise each line becomes an ItemGroupLineAdd element,
            // with that same name on create and on modify. The line elements are appended in list
            // order, after all of the group's own fields.
            itemGroup.ItemGroupLines?.ForEach(delegate (ItemGroupLine groupLine)
            {
                var tag = xmlDoc.CreateElement(QBConst.ItemGroupLineAdd);
                AppendRef(xmlDoc, tag, QBConst.ItemRef, groupLine.Item, 1, job);
                AppendNumber(xmlDoc, tag, QBConst.Quantity, groupLine.Quantity, 1, job);
                // The line's unit of measure is written as a plain string from its
                // UnitOfMeasureSet value, not as a reference like the group's UnitOfMeasureSetRef.
                AppendString(xmlDoc, tag, QBConst.UnitOfMeasure, groupLine.UnitOfMeasureSet, 31, 7, job);
                ItemGroupAdd.AppendChild(tag);
            });

            LOG.Debug("Built item group({0})", itemGroup.Name);

            return itemGroupRet;
        }
    }
}
