/*
 * Turns one build-assembly entity into an add or modify request element, choosing the form by
 * whether it already has a TxnID. That choice also gates three fields: the assembly item reference
 * is written only on add, RemovePending only on modify, and RefNumber on modify or when the import
 * setting applies numbers from the file. The returned element is not yet attached to xmlDoc.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
    class BuildAssemblyTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BuildAssemblyTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The type is named in full because the local BuildAssembly declared below is in scope
            // for the whole method and would hide the simple type name.
            Dalteren.PRIVERIO.BuildAssembly quickBookEntity = (Dalteren.PRIVERIO.BuildAssembly)qbEntity;
            bool addRq = (null == quickBookEntity.TxnID);
            LOG.Debug("RefNumber: {0}, RequestId: {1}, Add: {2}", quickBookEntity.RefNumber, quickBookEntity.RequestId, addRq);
            XmlElement rq = xmlDoc.CreateElement(addRq ? "BuildAssemblyAddRq" : "BuildAssemblyModRq");
            rq.SetAttribute("requestID", quickBookEntity.RequestId);
            XmlElement BuildAssembly = xmlDoc.CreateElement(addRq ? "BuildAssemblyAdd" : "BuildAssemblyMod");
            rq.AppendChild(BuildAssembly);

            XMLTransformer.AppendStringWoCheck(xmlDoc, BuildAssembly, "TxnID", quickBookEntity.TxnID, 1, job);
            XMLTransformer.AppendStringWoCheck(xmlDoc, BuildAssembly, "EditSequence", quickBookEntity.EditSequence, 1, job);
            // A modify request never carries ItemInventoryAssemblyRef; only a new build names the
            // assembly item.
            if(addRq)
                XMLTransformer.AppendRef(xmlDoc, BuildAssembly, "ItemInventoryAssemblyRef", quickBookEntity.ItemInventoryAssembly, 1, job);
            XMLTransformer.AppendRef(xmlDoc, BuildAssembly, "InventorySiteRef", quickBookEntity.InventorySite, 10, job);
            XMLTransformer.AppendRef(xmlDoc, BuildAssembly, "InventorySiteLocationRef", quickBookEntity.InventorySiteLocation, 12, job);
            XMLTransformer.AppendString(xmlDoc, BuildAssembly, "SerialNumber", quickBookEntity.SerialNumber, 4095, 1, job);
            XMLTransformer.AppendString(xmlDoc, BuildAssembly, "LotNumber", quickBookEntity.LotNumber, 40, 1, job);
            XMLTransformer.AppendString(xmlDoc, BuildAssembly, "ExpirationDateForSerialLotNumber", quickBookEntity.ExpirationDateForSerialLotNumber, 1099, 1, job);
            XMLTransformer.AppendDate(xmlDoc, BuildAssembly, "TxnDate", quickBookEntity.TxnDate, 1, job);
            // On an add request RefNumber is left out unless the import setting takes transaction
            // numbers from the file.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                XMLTransformer.AppendString(xmlDoc, BuildAssembly, "RefNumber", quickBookEntity.RefNumber, 11, 1, job);
            XMLTransformer.AppendString(xmlDoc, BuildAssembly, "Memo", quickBookEntity.Memo, 4095, 1, job);
            // QuantityToBuild goes through the numeric helper, unlike the string helpers used for
            // the neighbouring fields.
            XMLTransformer.AppendNumber(xmlDoc, BuildAssembly, "QuantityToBuild", quickBookEntity.QuantityToBuild, 1, job);
            XMLTransformer.AppendString(xmlDoc, BuildAssembly, "MarkPendingIfRequired", quickBookEntity.MarkPendingIfRequired, 5, 1, job);
            // RemovePending is written on modify requests only, mirroring the add-only assembly
            // reference above.
            if(!addRq)
                XMLTransformer.AppendString(xmlDoc, BuildAssembly, "RemovePending", quickBookEntity.RemovePending, 5, 1, job);

            LOG.Debug("RefNumber: {0} is built", quickBookEntity.RefNumber);
            return rq;
        }
    }
}
