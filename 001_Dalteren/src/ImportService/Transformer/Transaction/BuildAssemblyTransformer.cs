/*
 * Turns a BuildAssembly entity into a build assembly add or modify request element, choosing
 * between them by whether TxnID is null, with the request ID as an attribute on the outer element.
 * The header fields are appended in a fixed order under the inner BuildAssemblyAdd or
 * BuildAssemblyMod element, and the outer element is returned unattached for the caller to place.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class BuildAssemblyTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(BuildAssemblyTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            BuildAssembly buildAssembly = (BuildAssembly)qbEntity;

            bool addRq = buildAssembly.TxnID == null;

            LOG.Debug("BuildAssembly({0}, reqId={1}, isAdd:{2})", buildAssembly.RefNumber, buildAssembly.RequestId, addRq);

            XmlElement TxnRq = xmlDoc.CreateElement(addRq ? "BuildAssemblyAddRq" : "BuildAssemblyModRq");
            TxnRq.SetAttribute("requestID", buildAssembly.RequestId);
            XmlElement BuildAssemblyAdd = xmlDoc.CreateElement(addRq ? "BuildAssemblyAdd" : "BuildAssemblyMod");
            TxnRq.AppendChild(BuildAssemblyAdd);

            AppendStringWoCheck(xmlDoc, BuildAssemblyAdd, "TxnID", buildAssembly.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, BuildAssemblyAdd, "EditSequence", buildAssembly.EditSequence, 1, job);
            // The assembly item reference is written only on an add, so a modify request never
            // carries it.
            if (addRq)
            {
                AppendRef(xmlDoc, BuildAssemblyAdd, "ItemInventoryAssemblyRef", buildAssembly.ItemInventoryAssembly, 1, job);
            }
            AppendRef(xmlDoc, BuildAssemblyAdd, "InventorySiteRef", buildAssembly.InventorySite, 10, job);
            AppendRef(xmlDoc, BuildAssemblyAdd, "InventorySiteLocationRef", buildAssembly.InventorySiteLocation, 12, job);
            AppendString(xmlDoc, BuildAssemblyAdd, "SerialNumber", buildAssembly.SerialNumber, 4095, 1, job);
            AppendString(xmlDoc, BuildAssemblyAdd, "LotNumber", buildAssembly.LotNumber, 40, 1, job);
            AppendString(xmlDoc, BuildAssemblyAdd, "ExpirationDateForSerialLotNumber", buildAssembly.ExpirationDateForSerialLotNumber, 1099, 1, job);
            AppendDate(xmlDoc, BuildAssemblyAdd, "TxnDate", buildAssembly.TxnDate, 1, job);
            // RefNumber is sent on every modify, but on an add only when the import setting
            // applies transaction numbers from the file.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, BuildAssemblyAdd, "RefNumber", buildAssembly.RefNumber, 11, 1, job);
            AppendString(xmlDoc, BuildAssemblyAdd, "Memo", buildAssembly.Memo, 4095, 1, job);

            AppendNumber(xmlDoc, BuildAssemblyAdd, "QuantityToBuild", buildAssembly.QuantityToBuild, 1, job);
            AppendString(xmlDoc, BuildAssemblyAdd, "MarkPendingIfRequired", buildAssembly.MarkPendingIfRequired, 5, 1, job);
            // RemovePending is written only for a modify, whereas MarkPendingIfRequired above goes
            // into both request kinds.
            if (!addRq)
            {
                AppendString(xmlDoc, BuildAssemblyAdd, "RemovePending", buildAssembly.RemovePending, 5, 1, job);
            }

            LOG.Debug("End BuildAssembly with RefNumber {0}", buildAssembly.RefNumber);
            return TxnRq;
        }
    }
}
