/*
 * Builds a vehicle mileage record from the first VehicleMilegeEntity in the group. An existing
 * record is searched for by id when TXN_ID is set and an id is present, or else by the trip start
 * and end dates. A found record goes through the duplicate check and is then updated, unless
 * INSERT_ONLY is set or nothing was found. Vehicle, customer, item and class are resolved through
 * one shared BuilderContext. Mileage comes either from a total or from an odometer pair, and the
 * billable status is set only when both the customer and the item resolve. Context warnings are
 * copied to the row, and errors are thrown together.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using PRIVERIOEnume = Dalteren.PRIVERIO;
using Common = Dalteren.Common;
using Mapping = Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    class VehicleMilegeBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(VehicleMilegeBuilder));

        public static PRIVERIOEnume.QBEntity GetQBEntity(ImportJob job, string messageId, List<Mapping.PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only the first entity is read. The full list goes only to AddToRequestMap.
            Mapping.VehicleMilegeEntity txn = (Mapping.VehicleMilegeEntity)priverioEntities[0];
            LOG.Debug("VehicleMilege Builder, Number {0},  Row {1},  Message {2}", txn.Number, txn.RowNumber, messageId);

            var setting = job.JobContext.ImportSetting;
            // The date search passes both the trip start and end dates, with no entity name.
            var txns = setting.FindTxnStrategy == PRIVERIOEnume.FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(txn.Id)
                ? FindTxnById(PRIVERIOEnume.EntityType.VehicleMileage.ToString(), txn.Id)
                : FindTxnByDateAndEntity(PRIVERIOEnume.EntityType.VehicleMileage.ToString(), txn.TripStartDate, setting.DateFormat, null, txn.TripEndDate);

            XmlSerializer parser = new XmlSerializer(typeof(PRIVERIOEnume.VehicleMilege));
            var reader = GetXMLReader(txns, Constants.VehicleMilegeRet, Constants.VehicleMilegeRet);
            PRIVERIOEnume.VehicleMilege priverio = reader == null ? null : (PRIVERIOEnume.VehicleMilege)parser.Deserialize(reader.ReadSubtree());
           
            // Duplicates are rejected before the insert or update choice.
            if (CheckAndAlertDuplicate(job.JobContext, priverio))
            {
                LOG.Debug("Entity is duplicated, no insert or update {0}", txn.RowNumber);
                throw new DuplicateEntityException();
            }

            //insert
            string importType = null;
            // INSERT_ONLY discards any match and builds a new record, leaving importType null.
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.INSERT_ONLY || priverio == null)
            {
                LOG.Debug("To insert VehicleMilege {0}", txn.RowNumber);
                priverio = new PRIVERIOEnume.VehicleMilege();
                priverio.RefNumber = txn.Number;
            }
            else //update
            {
                LOG.Debug("To update VehicleMilege {0}", txn.RowNumber);
                importType = Constants.TypeUpdate;
            }

            // The RequestId ties this record to its job.RequestMap entry.
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            //validate and build priverio
            BuilderContext context = new BuilderContext(txn.RowNumber) { LineNumber = txn.RowNumber };
            context.ImportType = importType;
            CheckOperationSupported(PRIVERIOEnume.EntityType.VehicleMileage, context);

            // The vehicle is looked up with the required flag set and the active-vehicle setting.
            // Customer, item and class are looked up with the required flag cleared.
            priverio.Vehicle = FieldVehicleBuilder.GetField(job, context.Init(txn.Vehicle, null, Constants.VehicleIsActive, true));

            priverio.Customer = FieldCustomerBuilder.GetField(job, context.Init(txn.Customer, null, "", false));
            priverio.Item = FieldItemBuilder.GetField(job, context.Init(txn.Item, null, "", false));
            priverio.Class = FieldClassBuilder.GetField(job, context.Init(txn.Class, null, "", false));

            // A non-empty TotalMiles takes precedence, and the odometer fields are then not set
            // from the row. Odometer readings are used only when the total is blank.
            if (!string.IsNullOrEmpty(txn.TotalMiles))
            {
                priverio.TotalMiles = BuilderUtils.NumberTrim(txn.TotalMiles);
            }
            else
            {
                priverio.OdometerStart = BuilderUtils.NumberTrim(txn.OdometerStart);
                priverio.OdometerEnd = BuilderUtils.NumberTrim(txn.OdometerEnd);
            }
            // An error is added only when the odometer pair is incomplete and there is also no
            // total. Example: TotalMiles "", OdometerStart "10", OdometerEnd "" raises the error
            // when those values come through NumberTrim unchanged.
            if (string.IsNullOrEmpty(priverio.OdometerStart) || string.IsNullOrEmpty(priverio.OdometerEnd))
            {
                if (string.IsNullOrEmpty(priverio.TotalMiles)) context.CreateAndAddError(Constants.DefaultErrorCode + 50, ErrorConstants.errors[Constants.DefaultErrorCode + 50], "", true);
            }

            priverio.TripStartDate = txn.TripStartDate;
            priverio.TripEndDate = txn.TripEndDate;
            priverio.Notes = txn.Notes;

            // Billable status is set only when both the customer and the item resolved to records
            // with a ListID. Otherwise it is left unset.
            if (priverio.Customer != null && !string.IsNullOrEmpty(priverio.Customer.ListID) && priverio.Item != null && !string.IsNullOrEmpty(priverio.Item.ListID))
            {
                priverio.BillableStatus = EnumConverterHelper.BillableStatus(txn.BillableStatus);
            }

            //if there is any warning, append it to the import entity
            if (context.Warnings?.Count > 0)
            {
                (txn.Warnings ??= new List<Mapping.ErrorMessage>()).AddRange(context.Warnings);
            }

            //validation error in builder, throw exception
            if (context.ExecutionErrors?.Count > 0)
            {
                // Warnings are already copied to the row, so they survive this throw.
                LOG.Debug("Has {1} errors in the Bill Builder {0}", txn.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Bill Builder success {0}", txn.RowNumber);
            return priverio;
        }
    }
}
