/*
 * Turns the first row entity of an import group into an Employee record. If the row has no name,
 * it builds one from the name parts. It then looks up an existing employee by that name; a match
 * is reused so the row updates it, and duplicates are rejected. The row's fields are copied and
 * normalized, one BuilderContext carrying each lookup's input and collecting warnings and errors.
 * Enumerated fields are copied only when they match a fixed list of accepted values, and ethnicity
 * text is first mapped through Ethnicity. Collected errors abort the row with ImportException.
 */
namespace ImportService.Builder.List
{
    using ImportService.Builder.Field;
    using ImportService.PRIVERIO;
    using ImportService.Helper;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// EmployeeBuilder
    /// </summary>
    internal class EmployeeBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(EmployeeBuilder));

        private static string[] EMP_TYPE = { "Regular", "Temporary", "Statutory", "Officer" };
        private static string[] PART_TIME = { "Full", "Part" };
        private static string[] MARITAL_STATUS = { "Married", "Separated", "Divorced", "Widowed", "Single", "Maiden" };
        private static string[] EXEMPT_STATUS = { "Yes", "No" };
        private static string[] GENDER = { "Male", "Female" };
        private static string[] MILITARY_STATUS = { "Active", "Inactive" };

        /// <summary>
        /// GetQBEntity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="messageId"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        public static QBEntity GetQBEntity(
            ImportJob job,
            string messageId,
            List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work, so a stopped job ends this row with
            // ImportInterruptedException and no lookups are made.
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only the first entity is read. The list must be non-empty and that entity must be an
            // EmployeeEntity, or the index or the cast throws.
            EmployeeEntity entity = (EmployeeEntity)priverioEntities[0];
            LOG.Debug(MessageResource.NextValue, entity.Name, entity.RowNumber, messageId);
            Employee emp = null;
            BuilderContext builderContext = new BuilderContext(entity.RowNumber, false);
            builderContext.LineNumber = entity.RowNumber;

            //name from FirstName + Middle Name + LastName
            if (string.IsNullOrEmpty(entity.Name))
            {
                // Each part that is present is followed by a space and the trailing space is
                // removed, so "Ann" and "Lee" give "Ann Lee". That value is also used to look up
                // an existing employee.
                StringBuilder namebuilder = new StringBuilder();

                if (!string.IsNullOrEmpty(entity.FirstName))
                {
                    namebuilder.Append(entity.FirstName);
                    namebuilder.Append(" ");
                }
                if (!string.IsNullOrEmpty(entity.MiddleName))
                {
                    namebuilder.Append(entity.MiddleName);
                    namebuilder.Append(" ");
                }
                if (!string.IsNullOrEmpty(entity.LastName))
                {
                    namebuilder.Append(entity.LastName);
                    namebuilder.Append(" ");
                }

                // When all three parts are empty the builder stays empty and Name keeps its prior
                // value, so the lookup below is skipped and a new Employee is created.
                if (namebuilder.Length > 0) entity.Name = namebuilder.ToString().TrimEnd(' ');
            }

            // Init loads the name into the context, and the lookup that follows reads the name
            // from there.
            builderContext.Init(entity.Name, null, string.Empty, false);

            if (!string.IsNullOrEmpty(entity.Name))
            {
                string entityResponse = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Employee, null);
                // Only a response carrying a ListID counts as a match; the matched record is then
                // deserialized so the existing employee is changed in place.
                if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(entityResponse, TAG_ListID)))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Employee));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(entityResponse, TAG_List);
                    // A missing reader leaves emp null, so the row falls through to creating a new
                    // Employee.
                    emp = (xmlReader != null) ? (Employee)xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
                    if (emp != null)
                    {
                        builderContext.ImportType = PriverioConstants.PRIVERIO_IMPORT_TYPE_UPDATE; ;
                        LOG.Debug(MessageResource.FoundList, entity.Name, entity.RowNumber);
                    }
                }
            }

            // Runs with emp still null when nothing matched, and before AddToRequestMap, so a
            // rejected duplicate is never registered in the request map.
            if (CheckAndAlertDuplicateList(job.JobContext, emp))
            {
                LOG.Debug(MessageResource.DuplicateIgnore, entity.RowNumber);
                throw new DuplicateEntityException();
            }

            emp = (emp == null) ? new Employee() : emp;
            // The RequestId links the built record to the source rows under messageId;
            // CustomFieldBuilder also receives it below.
            emp.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            emp.Salutation = entity.Salutation;
            emp.FirstName = entity.FirstName;
            emp.MiddleName = entity.MiddleName;
            emp.LastName = entity.LastName;
            emp.IsActive = EnumConverterHelper.BooleanString(entity.IsActive);
            emp.JobTitle = entity.JobTitle;
            // Init overwrites the context's value, so every lookup that shares builderContext must
            // call Init with its own input first.
            emp.Supervisor = FieldEmployeeBuilder.GetField(job, builderContext.Init(entity.Supervisor, null, string.Empty, false));
            emp.Department = entity.Department;
            emp.Description = entity.Description;
            emp.TargetBonus = BuilderUtils.NumberTrim(entity.TargetBonus);
            // Only three street lines are mapped; the fourth line slot is passed as null.
            FieldAddr employeeaddress = new FieldAddr(entity.EmployeeAddressLine1,
                entity.EmployeeAddressLine2,
                entity.EmployeeAddressLine3,
                null,
                entity.EmployeeAddressCity,
                entity.EmployeeAddressState,
                entity.EmployeeAddressCountry,
                entity.EmployeeAddressPostalCode);

            emp.EmployeeAddress = employeeaddress;

            emp.PrintAs = entity.PrintAs;
            emp.Phone = entity.Phone;
            emp.Mobile = entity.Mobile;
            emp.Pager = entity.Pager;
            emp.PagerPIN = entity.PagerPIN;
            emp.AltPhone = entity.AltPhone;
            emp.Fax = entity.Fax;
            emp.SSN = entity.SSN;
            emp.Email = entity.Email;
            // At most one additional contact is built, and only when a contact name is present;
            // otherwise AdditionalContacts keeps the found employee's value.
            if (!string.IsNullOrEmpty(entity.AdditionalContactName))
            {
                List<FieldContact> contactNotes = new List<FieldContact>();
                contactNotes.Add(new FieldContact(entity.AdditionalContactName, entity.AdditionalContactValue, entity.AdditionalContactRelation));
                emp.AdditionalContacts = contactNotes;
            }
            // Array.IndexOf matches strings exactly and case-sensitively, so "regular" or
            // "Full-time" leaves the field untouched. This rule holds for each of these list
            // checks.
            if (Array.IndexOf(EMP_TYPE, entity.EmployeeType) > -1) emp.EmployeeType = entity.EmployeeType;
            if (Array.IndexOf(PART_TIME, entity.PartOrFullTime) > -1) emp.PartOrFullTime = entity.PartOrFullTime;
            if (Array.IndexOf(EXEMPT_STATUS, entity.Exempt) > -1) emp.Exempt = entity.Exempt;
            emp.KeyEmployee = EnumConverterHelper.YesNoString(entity.KeyEmployee);
            if (Array.IndexOf(GENDER, entity.Gender) > -1) emp.Gender = entity.Gender;
            emp.HiredDate = entity.HiredDate;
            emp.OriginalHiredDate = entity.OriginalHiredDate;
            emp.AdjustedServiceDate = entity.AdjustedServiceDate;
            emp.ReleasedDate = entity.ReleasedDate;
            emp.BirthDate = entity.BirthDate;
            emp.USCitizen = EnumConverterHelper.YesNoString(entity.USCitizen);
            // Free text is reduced to an enum name and written back to the entity, e.g. "Native
            // American" becomes "Native_Am". Enum.IsDefined then accepts only an exact name of the
            // Ethnicity enum, so null or an unknown result leaves emp.Ethnicity as it was.
            entity.Ethnicity = Ethnicity(entity.Ethnicity);
            if (!string.IsNullOrEmpty(entity.Ethnicity) && Enum.IsDefined(typeof(Ethnicity),
                entity.Ethnicity)) emp.Ethnicity = entity.Ethnicity;
            emp.Disabled = EnumConverterHelper.YesNoString(entity.Disabled);
            emp.DisabilityDesc = entity.DisabilityDesc;
            emp.OnFile = EnumConverterHelper.YesNoString(entity.OnFile);
            emp.WorkAuthExpireDate = entity.WorkAuthExpireDate;
            emp.USVeteran = EnumConverterHelper.YesNoString(entity.USVeteran);
            if (Array.IndexOf(MILITARY_STATUS, entity.MilitaryStatus) > -1) emp.MilitaryStatus = entity.MilitaryStatus;
            emp.AccountNumber = entity.AccountNumber;
            emp.Notes = entity.Notes;
            FieldAdditionalNotes notes = new FieldAdditionalNotes(entity.AdditionalNotes);
            emp.AdditionalNotes = notes;
            builderContext.Init(entity.BillingRate, null, string.Empty, false);
            // The billing rate is resolved by full name. A non-empty ListID is wrapped in a
            // reference; an empty result leaves BillingRate unchanged.
            string entityRef = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.BillingRate, LookUpStrategy.FULL_NAME);
            if (!string.IsNullOrEmpty(entityRef))
            {
                FieldRefEntity billingefEntity = new FieldRefEntity();
                billingefEntity.ListID = entityRef;
                emp.BillingRate = billingefEntity;
            }
            emp.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, emp.RequestId);
            // Warnings are copied onto the entity before errors are checked, so a row that then
            // fails still keeps its warnings.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(MessageResource.CreateListErrors, entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(MessageResource.NextValueSuccess, entity.RowNumber);
            return emp;
        }

        /// <summary>
        /// Strips every space and lowercases the text, then tests keywords in a fixed order where
        /// the first hit wins. "Japanese American" becomes "japaneseamerican", which has no
        /// "native", so it gives "Japanese_Am". Text containing both "black" and "hispanic" gives
        /// "Black". Null, empty or unmatched input returns null.
        /// </summary>
        public static string Ethnicity(string str)
        {
            string enumValue = null;
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(" ", "").ToLower();
                if (str.Contains("native") && str.Contains("american")) enumValue = "Native_Am";
                else if (str.Contains("japanese")) enumValue = "Japanese_Am";
                else if (str.Contains("chinese")) enumValue = "Chinese_Am";
                else if (str.Contains("korean")) enumValue = "Korean_Am";
                else if (str.Contains("subcontinent")) enumValue = "Other_Asian_Pacific_Islander";
                else if (str.Contains("black")) enumValue = "Black";
                else if (str.Contains("hispanic")) enumValue = "Hispanic";
                else if (str.Contains("white")) enumValue = "White";
            }

            return enumValue;
        }
    }
}
