/*
 * Resolves a transaction's name field to a list ID, matching it against customers, vendors,
 * employees and other names. GetField first picks a lookup strategy: when the customer, vendor and
 * employee lookups all use full name, it keeps full name. Otherwise it probes vendors, then
 * customers, then employees, each with its own strategy on a throwaway context, and passes any ID
 * it finds straight on. GetInternalField then looks up the name and, depending on the transaction
 * type and import settings, may auto-create a missing entity. It records a warning and an error
 * when no ID results. EntityNames and TTEntityNames limit which default entity types may be
 * auto-created.
 */
using System;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    internal class FieldNameEntityBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldNameEntityBuilder));

        /// <summary>
        /// Returns null whenever no ID results. A non-empty entityListID skips the lookup.
        /// entityType matters only for bank statements, where it picks whether a vendor or a
        /// customer is created.
        /// </summary>
        internal static FieldRefEntity GetInternalField(ImportJob job, BuilderContext builderContext, EntityType entityType = EntityType.None, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME, string entityListID = null)
        {
            FieldRefEntity fieldRefEntity = null;

            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // The lookup uses the generic Entity type, so any name list entry that matches
                // under lookUpStrategy counts.
                string NameListId = !string.IsNullOrEmpty(entityListID) ? entityListID : FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.Entity, lookUpStrategy);

                // Each branch requires an empty NameListId and only the first one that holds runs,
                // so at most one creation is tried per call. Purchase transactions, as classed by
                // EntityMetaData.TxnType, create a missing vendor only when AutoCreateVendor is
                // set.
                if (string.IsNullOrEmpty(NameListId) && EntityMetaData.TxnType(job.JobContext.Entity) == "QBPurchase" && job.JobContext.ImportSetting.AutoCreateVendor)
                {
                    NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.Vendor);
                }
                else if (string.IsNullOrEmpty(NameListId) && (job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.Deposit && EntityNames(job.JobContext.ImportSetting.DefaultDepositNameEntity)))
                {
                    // For deposits, the configured default deposit name type is created, but only
                    // when it is customer, vendor or employee.
                    NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultDepositNameEntity);
                }
                else if (string.IsNullOrEmpty(NameListId) && (job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.JournalEntry || job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.TrialBalance) && EntityNames(job.JobContext.ImportSetting.DefaultJournalNameEntity))
                {
                    // Journal entries and trial balances create the default journal name type
                    // under the same customer, vendor or employee rule.
                    NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultJournalNameEntity);
                }
                else if (string.IsNullOrEmpty(NameListId) && job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.TimeTracking && TTEntityNames(job.JobContext.ImportSetting.DefaultTimeTrackingNameEntity))
                {
                    // Time tracking uses its own allowed set: other name, vendor or employee.
                    NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultTimeTrackingNameEntity);
                }
                else if (string.IsNullOrEmpty(NameListId) && job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.CreditCardStatement && job.JobContext.ImportSetting.AutoCreateVendor)
                {
                    NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.Vendor);
                }
                else if (string.IsNullOrEmpty(NameListId) && job.JobContext.Entity == Dalteren.PRIVERIO.EntityType.BankStatement)
                {
                    // On a bank statement, the caller's entityType picks which type to create.
                    // With the default EntityType.None, nothing is created.
                    if (job.JobContext.ImportSetting.AutoCreateVendor && entityType == EntityType.Vendor)
                    {
                        NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.Vendor);
                    }
                    if (job.JobContext.ImportSetting.AutoCreateCustomer && entityType == EntityType.Customer)
                    {
                        NameListId = FieldEntityRefBuilder.CreateEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.Customer);
                    }
                }

                if (!string.IsNullOrEmpty(NameListId))
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = NameListId;
                }
                // When both lookup and creation fail, this warning naming the field is added as
                // well as the error below.
                if (string.IsNullOrEmpty(NameListId))
                {
                    string warningMessage = string.Format(ErrorConstants.errors[ErrorConstants.ERROR_IS_1032], "Name", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.ERROR_IS_1032, warningMessage, "Name");
                }
            }

            // Also reached when the name is empty: then no lookup runs and the error is
            // ERROR_IS_1026. A non-empty name with no result gives ERROR_IS_1027. The field name
            // is passed as an empty string.
            if (string.IsNullOrEmpty(builderContext.Name) || fieldRefEntity == null)
            {
                string errorCode = string.IsNullOrEmpty(builderContext.Name) ? ErrorConstants.ERROR_IS_1026 : ErrorConstants.ERROR_IS_1027;
                builderContext.CreateAndAddError(errorCode, ErrorConstants.errors[errorCode], "", false);
            }
            return fieldRefEntity;
        }

        /// <summary>
        /// Chooses the lookup strategy. When the probing finds an ID, it hands that ID to
        /// GetInternalField so the lookup is not repeated.
        /// </summary>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext, EntityType entityType = EntityType.None)
        {
            LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME;
            
            // If all three strategies are full name, the probing is skipped and the lookup runs by
            // full name.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME &&
                job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME &&
                job.JobContext.ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                lookUpStrategy = LookUpStrategy.FULL_NAME;
            }
            else
            {
                // A fresh context holding only the name, so whatever the probe lookups do to a
                // context happens here and not to the caller's context.
                BuilderContext builderContextTemp = new BuilderContext();
                builderContextTemp.Name = builderContext.Name;
              
                // The probe order is vendor, customer, employee, and the first match fixes the
                // strategy. Example: the vendor lookup finds nothing, the customer lookup finds an
                // ID, so the customer strategy and that ID are used.
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContextTemp, Dalteren.PRIVERIO.EntityType.Vendor, job.JobContext.ImportSetting.VendorLookUpStrategy);
                if (!string.IsNullOrEmpty(listID))
                {
                    lookUpStrategy = job.JobContext.ImportSetting.VendorLookUpStrategy;
                }
                else
                {
                    builderContextTemp.Name = builderContext.Name;
                    listID = FieldEntityRefBuilder.FetchEntity(job, builderContextTemp, Dalteren.PRIVERIO.EntityType.Customer, job.JobContext.ImportSetting.CustomerLookUpStrategy);
                    if (!string.IsNullOrEmpty(listID))
                    {
                        lookUpStrategy = job.JobContext.ImportSetting.CustomerLookUpStrategy;
                    }
                    else
                    {
                        builderContextTemp.Name = builderContext.Name;
                        listID = FieldEntityRefBuilder.FetchEntity(job, builderContextTemp, Dalteren.PRIVERIO.EntityType.Employee, job.JobContext.ImportSetting.EmployeeLookUpStrategy);
                        if (!string.IsNullOrEmpty(listID))
                        {
                            lookUpStrategy = job.JobContext.ImportSetting.EmployeeLookUpStrategy;
                        }
                    }
                }
                // When every probe misses, control falls through to the plain call below with the
                // strategy still full name. GetInternalField then looks the name up again and may
                // auto-create it.
                if (!string.IsNullOrEmpty(listID))
                {
                    return GetInternalField(job, builderContext, entityType, lookUpStrategy, listID);
                }
            }
            return GetInternalField(job, builderContext, entityType, lookUpStrategy);
        }

        /// <summary>
        /// True only for customer, vendor and employee. Used to check the default deposit and
        /// journal name types before creating them.
        /// </summary>
        public static Boolean EntityNames(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Customer:
                    return true;

                case EntityType.Vendor:
                    return true;

                case EntityType.Employee:
                    return true;

                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// The same check for time tracking, which allows other name, vendor and employee but not
        /// customer.
        /// </summary>
        public static Boolean TTEntityNames(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.OtherName:
                    return true;

                case EntityType.Vendor:
                    return true;

                case EntityType.Employee:
                    return true;

                default:
                    break;
            }
            return false;
        }
    }
}
