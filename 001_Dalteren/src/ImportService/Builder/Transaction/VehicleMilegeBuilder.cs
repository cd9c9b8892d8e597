/*
 * Builds one vehicle mileage request from the first imported row. GetQBEntity searches for an
 * existing record by Id or by trip dates, rejects flagged duplicates, and chooses between a new
 * record and an update. It then resolves vehicle, customer, item and class and checks that a
 * distance is given. All lookups share one BuilderContext, whose errors end the call with an
 * ImportException.
 */
namespace ImportService.Builder.Transaction
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Serialization;
	using ImportService.Builder.Field;
	using ImportService.PRIVERIO;
	using ImportService.Helper;
	using Dalteren.PRIVERIO;
	using Dalteren.Common;
	using Dalteren.Mapping;

	internal class VehicleMilegeBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(VehicleMilegeBuilder));

		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				// job is stopped by user, do not continue
				throw new ImportInterruptedException();
			}
			VehicleMilegeEntity vehicleMilegeEntity = (VehicleMilegeEntity) priverioEntities[0];
			LOG.Debug(
				"( ͡° ͜ʖ ͡°)╭∩╮ ( ͡ಠ ʖ̯ ͡ಠ)  Processing VehicleMilege {0} on row {1}. MessageID: {2}",
				vehicleMilegeEntity.Number,
				vehicleMilegeEntity.RowNumber,
				messageId);
			ImportSetting importSetting = (job.JobContext).ImportSetting;

			VehicleMilege vehicleMilege = null;
			string importType = null;

			// When the strategy is not TXN_ID or the Id is empty, the search falls back to the
			// date lookup with TripStartDate and TripEndDate.
			string res = (importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(vehicleMilegeEntity.Id))
				? FindTxnById(QBEntityType.VEHICLE_MILEAGE, vehicleMilegeEntity.Id)
				: FindTxnByDateAndEntity(QBEntityType.VEHICLE_MILEAGE, vehicleMilegeEntity.TripStartDate, importSetting.DateFormat, null, vehicleMilegeEntity.TripEndDate);

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(VehicleMilege));
			// The reader looks for VehicleMileageRet inside VehicleMileageQueryRs; a null reader
			// leaves the record null, so a new one is built below.
			XmlReader reader = GetXMLReader(res, "VehicleMileageQueryRs", "VehicleMileageRet");
			vehicleMilege = (reader != null) ? (VehicleMilege)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;
			if (CheckAndAlertDuplicate(job.JobContext, vehicleMilege))
			{
				LOG.Debug(
					"  ¯\\_(ツ)_/¯  This record is duplicated and will not be imported. Row: {0}",
					vehicleMilegeEntity.RowNumber);
				throw new DuplicateEntityException();
			}
			// Under DUPLICATE a match is ignored and a new record is built; otherwise the match is
			// updated and importType marks the update.
			if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || vehicleMilege == null)
			{
				LOG.Debug(
					"(ｵಠ‿ʖ‿ಠ)ｵ This record will be imported as a new transaction. Row: {0}",
					vehicleMilegeEntity.RowNumber);
				vehicleMilege = new VehicleMilege();
				vehicleMilege.RefNumber = vehicleMilegeEntity.Number;
			}
			else
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ This record will update an existing {0} on row {1}.",
					"VehicleMilege",
					vehicleMilegeEntity.RowNumber);
				importType = ImportType.UPDATE;
			}

			vehicleMilege.RequestId = AddToRequestMap(job, priverioEntities, messageId);

			BuilderContext context = new BuilderContext(vehicleMilegeEntity.RowNumber, false) { LineNumber = vehicleMilegeEntity.RowNumber };
			context.ImportType = importType;

			CheckOperationSupported(EntityType.VehicleMileage, context);

			// Only the vehicle is required; customer, item and class are optional lookups.
			vehicleMilege.Vehicle = FieldVehicleBuilder.GetField(job, context.Init(vehicleMilegeEntity.Vehicle, null, FieldVehicleBuilder.VEHICLE, true));
			vehicleMilege.Customer = FieldCustomerBuilder.GetField(job, context.Init(vehicleMilegeEntity.Customer, null, "", false));
			vehicleMilege.Item = FieldItemBuilder.GetField(job, context.Init(vehicleMilegeEntity.Item, null, "", false));
			vehicleMilege.Class = FieldClassBuilder.GetField(job, context.Init(vehicleMilegeEntity.Class, null, "", false));
			// TotalMiles wins: when it is given, the row's odometer values are not read.
			if (!string.IsNullOrEmpty(vehicleMilegeEntity.TotalMiles))
			{
				vehicleMilege.TotalMiles = BuilderUtils.NumberTrim(vehicleMilegeEntity.TotalMiles);
			}
			else
			{
				vehicleMilege.OdometerStart = BuilderUtils.NumberTrim(vehicleMilegeEntity.OdometerStart);
				vehicleMilege.OdometerEnd = BuilderUtils.NumberTrim(vehicleMilegeEntity.OdometerEnd);
			}
			// Example: TotalMiles empty, OdometerStart given and OdometerEnd empty gives error
			// 601. When TotalMiles is set, the check passes with the odometers unset. On an
			// update, odometer values already on the matched record also count.
			if (string.IsNullOrEmpty(vehicleMilege.OdometerStart) || string.IsNullOrEmpty(vehicleMilege.OdometerEnd))
			{
				// The VehicleMilege data requires either TotalMiles or OdometerStart and OdometerEnd to be populated
				if (string.IsNullOrEmpty(vehicleMilege.TotalMiles))
				{
					context.CreateAndAddError("601", ErrorConstants.errors["601"]);
				}
			}
			vehicleMilege.TripStartDate = vehicleMilegeEntity.TripStartDate;
			vehicleMilege.TripEndDate = vehicleMilegeEntity.TripEndDate;
			vehicleMilege.Notes = vehicleMilegeEntity.Notes;
			// Billable status is set only when both customer and item resolved to a ListID;
			// otherwise it keeps whatever the record already had.
			if (vehicleMilege.Customer != null && !string.IsNullOrEmpty(vehicleMilege.Customer.ListID)
				&& vehicleMilege.Item != null && !string.IsNullOrEmpty(vehicleMilege.Item.ListID))
			{
				vehicleMilege.BillableStatus = EnumConverterHelper.BillableStatus(vehicleMilegeEntity.BillableStatus);
			}

			// Throw exception when there is 1 or more errors
			if (context.Warnings?.Count > 0)
			{
				// Warnings are kept on the row; the errors below abort the build.
				vehicleMilegeEntity.Warnings = vehicleMilegeEntity.Warnings ?? new List<ErrorMessage>();
				vehicleMilegeEntity.Warnings.AddRange(context.Warnings);
			}
			if (context.ExecutionErrors?.Count > 0)
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ this record failed with Row: {0}, error count: {1}",
					vehicleMilegeEntity.RowNumber,
					context.ExecutionErrors?.Count);
				throw new ImportException(context.ExecutionErrors);
			}

			LOG.Debug(
				"<( ^◡^)> - Ending PRIVERIO line from Import Service for DC: {0}",
				vehicleMilegeEntity.RowNumber);

			return vehicleMilege;
		}
	}
}
