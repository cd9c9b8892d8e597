/*
 * Resolves the "name" reference of a transaction to a ListID. It looks the name up and, depending
 * on the kind of entity being imported and the import settings, may create a customer, vendor,
 * employee or other name. GetField is the entry point: it picks the lookup strategy, and can
 * pre-resolve the ListID by probing vendors, customers and employees in turn. GetInternalField
 * does the lookup, the optional auto-create and the error reporting. EntityNames and TTEntityNames
 * check whether a configured default entity type may be auto-created.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using System;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    class FieldNameEntityBuilder: FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldNameEntityBuilder));

        #region GET FIELD VARIANTS
        
        /// <summary>
        /// This method will do the actual job to find and build field entityref 
        /// </summary>
        /// <returns>FieldRefEntity</returns>
        internal static FieldRefEntity GetInternalField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext, EntityType entityType = EntityType.None
                                            , LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME, string entityListID = null)
        {
            // Stays null unless a ListID is found or created. The final check below depends on
            // that.
            FieldRefEntity fieldRefEntity = null;

            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                // A ListID passed in from GetField skips the lookup entirely. In that case
                // lookUpStrategy has no effect.
                string listID = String.IsNullOrEmpty(entityListID) ? FetchEntity(job, builderContext, EntityType.Entity, lookUpStrategy) : entityListID;
                // The creation branches are mutually exclusive, and each one runs only when
                // nothing was found. Only the BankStatement branch reads the entityType parameter.
                if (String.IsNullOrEmpty(listID) && EntityMetaData.TxnType(job.JobContext.Entity) == "BILL"
                        && job.JobContext.ImportSetting.AutoCreateVendor)
                {
                    listID = CreateEntity(job, builderContext, EntityType.Vendor);
                }
                else if (String.IsNullOrEmpty(listID) && job.JobContext.Entity == EntityType.Deposit && EntityNames(job.JobContext.ImportSetting.DefaultDepositNameEntity))
                {
                    listID = CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultDepositNameEntity);
                }
                else
                {
                    // Journal entries and trial balances use the same Customer/Vendor/Employee
                    // check. Time tracking uses TTEntityNames, which accepts OtherName in place of
                    // Customer.
                    if (String.IsNullOrEmpty(listID) && (job.JobContext.Entity == EntityType.JournalEntry || job.JobContext.Entity == EntityType.TrialBalance)
                        && EntityNames(job.JobContext.ImportSetting.DefaultJournalNameEntity))
                    {
                        listID = CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultJournalNameEntity);
                    }
                    else if (String.IsNullOrEmpty(listID) && job.JobContext.Entity == EntityType.TimeTracking
                        && TTEntityNames(job.JobContext.ImportSetting.DefaultTimeTrackingNameEntity))
                    {
                        listID = CreateEntity(job, builderContext, job.JobContext.ImportSetting.DefaultTimeTrackingNameEntity);
                    }
                    else if (String.IsNullOrEmpty(listID) && job.JobContext.Entity == EntityType.CreditCardStatement 
                        && job.JobContext.ImportSetting.AutoCreateVendor)
                    {
                        listID = CreateEntity(job, builderContext, EntityType.Vendor);
                    }
                    else if (String.IsNullOrEmpty(listID) && job.JobContext.Entity == EntityType.BankStatement)
                    {
                        if (job.JobContext.ImportSetting.AutoCreateVendor && entityType == EntityType.Vendor)
                        {
                            listID = CreateEntity(job, builderContext, EntityType.Vendor);
                        }
                        if (job.JobContext.ImportSetting.AutoCreateCustomer && entityType == EntityType.Customer)
                        {
                            listID = CreateEntity(job, builderContext, EntityType.Customer);
                        }
                    }
                }
                if (!String.IsNullOrEmpty(listID))
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = listID;
                }
                // A failed find-or-create adds a warning here, and the check below then adds an
                // error as well.
                if(String.IsNullOrEmpty(listID))
                {
                    string errorMessage = String.Format(ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE]
                                                    , ImportService.Helper.WarnConstants.warnFieldNames.NAME, builderContext.Name);
                    builderContext.CreateAndAddWarning(ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE, errorMessage, ImportService.Helper.WarnConstants.warnFieldNames.NAME);            
                }
            }

            // An empty name gives ERR_NAME_NOT_FOUND. A name that could not be found or created
            // gives ERR_NOT_FOUND_OR_CREATE. Either way, null is returned.
            if (string.IsNullOrEmpty(builderContext.Name) || fieldRefEntity == null)
            {
                string errorKey = String.IsNullOrEmpty(builderContext.Name) ? ImportService.Helper.ErrorConstants.ERR_NAME_NOT_FOUND : ImportService.Helper.ErrorConstants.ERR_NOT_FOUND_OR_CREATE;
                builderContext.CreateAndAddError(errorKey, ImportService.Helper.ErrorConstants.errors[errorKey], "");
            }
            
            return fieldRefEntity;
        }

        /// <summary>
        /// This method will do try to get one of available entities based on look up strategy - Defaults to FULL_NAME
        /// If not found create new one based on input entity name if not exit
        /// </summary>
        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext, EntityType entityType = EntityType.None)
        {
            // If all three lookup strategies are FULL_NAME, no probing is done and
            // GetInternalField searches by full name.
            LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME;
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME
                && job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME
                && job.JobContext.ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                lookUpStrategy = LookUpStrategy.FULL_NAME;
            }
            else
            {
                // The probes use a separate BuilderContext that carries only the Name. Whatever
                // FetchEntity records during them lands on that object, not on the caller's
                // context.
                ImportService.PRIVERIO.BuilderContext bc = new ImportService.PRIVERIO.BuilderContext();
                bc.Name = builderContext.Name;
                // Vendors are probed first, then customers, then employees, each with its own
                // strategy. The first hit wins. For example, if the vendor probe misses and the
                // customer probe hits, the customer strategy and that ListID are used.
                string listID = FetchEntity(job, bc, EntityType.Vendor, job.JobContext.ImportSetting.VendorLookUpStrategy);
                if (!String.IsNullOrEmpty(listID))
                {
                    lookUpStrategy = job.JobContext.ImportSetting.VendorLookUpStrategy;
                }
                else
                {
                    bc.Name = builderContext.Name;
                    listID = FetchEntity(job, bc, EntityType.Customer, job.JobContext.ImportSetting.CustomerLookUpStrategy);
                    if (!String.IsNullOrEmpty(listID))
                    {
                        lookUpStrategy = job.JobContext.ImportSetting.CustomerLookUpStrategy;
                    }
                    else
                    {
                        bc.Name = builderContext.Name;
                        listID = FetchEntity(job, bc, EntityType.Employee, job.JobContext.ImportSetting.EmployeeLookUpStrategy);
                        if (!String.IsNullOrEmpty(listID))
                        {
                            lookUpStrategy = job.JobContext.ImportSetting.EmployeeLookUpStrategy;
                        }
                    }
                }
                // The found ListID is passed on, so GetInternalField does not fetch again.
                if(!String.IsNullOrEmpty(listID))
                {
                    return GetInternalField(job, builderContext, entityType, lookUpStrategy, listID);
                }
            }
            // This is reached when all strategies are FULL_NAME or every probe missed. In the
            // second case the lookup runs again with FULL_NAME.
            return GetInternalField(job, builderContext, entityType, lookUpStrategy);
        }
        #endregion
        /// <summary>
        /// True only for Customer, Vendor and Employee. These are the default name types that
        /// deposits and journal entries may auto-create.
        /// </summary>
        public static bool EntityNames(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Customer:
                case EntityType.Vendor:
                case EntityType.Employee:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True only for OtherName, Vendor and Employee. These are the default name types that time
        /// tracking may auto-create.
        /// </summary>
        public static bool TTEntityNames(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.OtherName:
                case EntityType.Vendor:
                case EntityType.Employee:
                    return true;
            }
            return false;
        }
    }
}
