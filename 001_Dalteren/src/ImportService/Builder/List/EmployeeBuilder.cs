/*
 * Builds one employee record for import from the first mapped row, reusing an existing record when
 * a lookup by name returns one and otherwise starting a new one. If the name is missing, it is
 * first assembled from the first, middle and last names, and a duplicate check then runs and can
 * stop the row. Source fields are copied onto the record. Coded values are accepted only when they
 * exactly match the fixed lists declared here, and ethnicity is first mapped by keyword. One
 * BuilderContext is reused for every reference lookup, and its warnings and errors are applied
 * only at the end.
 */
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

namespace ImportService.Builder.List
{
	internal class EmployeeBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(EmployeeBuilder));

		/// <summary>
		/// Allowed employee types. Matching in GetQBEntity uses Array.IndexOf, which is exact and
		/// case-sensitive, so "Regular" is not accepted and the field is left unset.
		/// </summary>
		private static string[] EMP_TYPE = new string[4]
		{
			"REGULAR",
			"TEMPORARY",
			"OWNER",
			"OFFICER"
		};

		private static string[] PART_TIME = new string[2]
		{
			"FULL TIME",
			"PART TIME"
		};

		private static string[] MARITAL_STATUS = new string[6]
		{
			"SINGLE",
			"COMMON LAW",
			"MARRIED PERSON WITH SPOUSE PRESENT",
			"MARRIED PERSON WITH SPOUSE ABSENT",
			"MARRIED",
			"DIVORCED"
		};

		private static string[] EXEMPT_STATUS = new string[2]
		{
			"EXEMPT",
			"NON EXEMPT"
		};

		private static string[] GENDER = new string[2]
		{
			"MALE",
			"FEMALE"
		};

		private static string[] MILITARY_STATUS = new string[2]
		{
			"ACTIVE",
			"VETERAN"
		};

		/// <summary>
		/// Returns the built employee or throws. It throws ImportInterruptedException when the job
		/// is stopped, DuplicateEntityException when the duplicate check reports true, and
		/// ImportException when the context has collected errors. Only the first entity in the list
		/// is read.
		/// </summary>
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			EmployeeEntity employeeEntity = (EmployeeEntity)priverioEntities[0];
			LOG.Debug("Creating PRIVERIO for: name:{0} row:{1} msgId:{2}", employeeEntity.Name, employeeEntity.RowNumber, messageId);
			Dalteren.PRIVERIO.Employee emp = null;
			BuilderContext builderContext = new BuilderContext(employeeEntity.RowNumber)
			{
				LineNumber = employeeEntity.RowNumber
			};
			// When Name is empty it is rebuilt from the non-empty name parts, each followed by a
			// space. For example, First "Ann" and Last "Lee" give "Ann Lee " with a trailing
			// space. The result is written back onto the entity. If all parts are empty, Name
			// stays as it was and the lookup below is skipped.
			if (string.IsNullOrEmpty(employeeEntity.Name))
			{
				StringBuilder stringBuilder = new StringBuilder();
				if (!string.IsNullOrEmpty(employeeEntity.FirstName))
				{
					stringBuilder.Append(employeeEntity.FirstName);
					stringBuilder.Append(" ");
				}
				if (!string.IsNullOrEmpty(employeeEntity.MiddleName))
				{
					stringBuilder.Append(employeeEntity.MiddleName);
					stringBuilder.Append(" ");
				}
				if (!string.IsNullOrEmpty(employeeEntity.LastName))
				{
					stringBuilder.Append(employeeEntity.LastName);
					stringBuilder.Append(" ");
				}
				if (stringBuilder.Length > 0)
				{
					employeeEntity.Name = stringBuilder.ToString();
				}
			}
			builderContext.Init(employeeEntity.Name);
			if (!string.IsNullOrEmpty(employeeEntity.Name))
			{
				string inXml = Field.FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Employee);
				// Deserialization runs only when the response has a QBXMLMsgsRs part and an
				// EmployeeRet reader can be made. Otherwise emp stays null and a new employee is
				// created below.
				if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(inXml, "QBXMLMsgsRs")))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.Employee));
					XmlReader xmlReader = QbXmlUtils.GetXMLReader(inXml, "EmployeeRet");
					emp = ((xmlReader != null) ? ((Dalteren.PRIVERIO.Employee)serializer.Deserialize(xmlReader.ReadSubtree())) : null);
					if (emp != null)
					{
						builderContext.ImportType = "FETCH_FROM_ACCPAC";
						LOG.Debug("Fetched From Accpac for: name:{0} row:{1} ", employeeEntity.Name, employeeEntity.RowNumber);
					}
				}
			}
			// This check runs even when no existing employee was found, in which case null is
			// passed.
			if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, emp))
			{
				LOG.Debug("Skipping Duplicate List from duplicate records in source for: row:{0} ", employeeEntity.RowNumber);
				throw new DuplicateEntityException();
			}
			emp = (emp ?? new Dalteren.PRIVERIO.Employee());
			emp.RequestId = AddToRequestMap(job, priverioEntities, messageId);
			// Plain fields are assigned without checks. On a fetched employee they replace the
			// stored values, even when the input is null or empty.
			emp.Salutation = employeeEntity.Salutation;
			emp.FirstName = employeeEntity.FirstName;
			emp.MiddleName = employeeEntity.MiddleName;
			emp.LastName = employeeEntity.LastName;
			emp.IsActive = EnumConverterHelper.BooleanString(employeeEntity.IsActive);
			emp.JobTitle = employeeEntity.JobTitle;
			emp.Supervisor = Field.FieldEmployeeBuilder.GetField(job, builderContext.Init(employeeEntity.Supervisor));
			emp.Department = employeeEntity.Department;
			emp.Description = employeeEntity.Description;
			emp.TargetBonus = BuilderUtils.NumberTrim(employeeEntity.TargetBonus);
			FieldAddr employeeAddress = new FieldAddr(employeeEntity.EmployeeAddressLine1, employeeEntity.EmployeeAddressLine2, employeeEntity.EmployeeAddressLine3, null, employeeEntity.EmployeeAddressCity, employeeEntity.EmployeeAddressState, employeeEntity.EmployeeAddressCountry, employeeEntity.EmployeeAddressPostalCode);
			emp.EmployeeAddress = employeeAddress;
			emp.PrintAs = employeeEntity.PrintAs;
			emp.Phone = employeeEntity.Phone;
			emp.Mobile = employeeEntity.Mobile;
			emp.Pager = employeeEntity.Pager;
			emp.PagerPIN = employeeEntity.PagerPIN;
			emp.AltPhone = employeeEntity.AltPhone;
			emp.Fax = employeeEntity.Fax;
			emp.SSN = employeeEntity.SSN;
			emp.Email = employeeEntity.Email;
			if (!string.IsNullOrEmpty(employeeEntity.AdditionalContactName))
			{
				List<Dalteren.PRIVERIO.FieldContact> additionalContacts = new List<Dalteren.PRIVERIO.FieldContact>();
				additionalContacts.Add(new Dalteren.PRIVERIO.FieldContact(employeeEntity.AdditionalContactName, employeeEntity.AdditionalContactValue, employeeEntity.AdditionalContactRelation));
				emp.AdditionalContacts = additionalContacts;
			}
			// The coded fields below are set only on an exact match with their list. Unmatched or
			// null input leaves the fetched value, or the default on a new employee, in place.
			if (Array.IndexOf(EMP_TYPE, employeeEntity.EmployeeType) > -1)
			{
				emp.EmployeeType = employeeEntity.EmployeeType;
			}
			if (Array.IndexOf(PART_TIME, employeeEntity.PartOrFullTime) > -1)
			{
				emp.PartOrFullTime = employeeEntity.PartOrFullTime;
			}
			if (Array.IndexOf(EXEMPT_STATUS, employeeEntity.Exempt) > -1)
			{
				emp.Exempt = employeeEntity.Exempt;
			}
			emp.KeyEmployee = EnumConverterHelper.YesNoString(employeeEntity.KeyEmployee);
			if (Array.IndexOf(GENDER, employeeEntity.Gender) > -1)
			{
				emp.Gender = employeeEntity.Gender;
			}
			emp.HiredDate = employeeEntity.HiredDate;
			emp.OriginalHiredDate = employeeEntity.OriginalHiredDate;
			emp.AdjustedServiceDate = employeeEntity.AdjustedServiceDate;
			emp.ReleasedDate = employeeEntity.ReleasedDate;
			emp.BirthDate = employeeEntity.BirthDate;
			emp.USCitizen = EnumConverterHelper.YesNoString(employeeEntity.USCitizen);
			// The entity's Ethnicity is overwritten with the keyword result. The record gets it
			// only when it is a defined name of the Ethnicity enum, so a null result leaves the
			// record unchanged.
			employeeEntity.Ethnicity = Ethnicity(employeeEntity.Ethnicity);
			if (!string.IsNullOrEmpty(employeeEntity.Ethnicity) && Enum.IsDefined(typeof(Ethnicity), employeeEntity.Ethnicity))
			{
				emp.Ethnicity = employeeEntity.Ethnicity;
			}
			emp.Disabled = EnumConverterHelper.YesNoString(employeeEntity.Disabled);
			emp.DisabilityDesc = employeeEntity.DisabilityDesc;
			emp.OnFile = EnumConverterHelper.YesNoString(employeeEntity.OnFile);
			emp.WorkAuthExpireDate = employeeEntity.WorkAuthExpireDate;
			emp.USVeteran = EnumConverterHelper.YesNoString(employeeEntity.USVeteran);
			if (Array.IndexOf(MILITARY_STATUS, employeeEntity.MilitaryStatus) > -1)
			{
				emp.MilitaryStatus = employeeEntity.MilitaryStatus;
			}
			emp.AccountNumber = employeeEntity.AccountNumber;
			emp.Notes = employeeEntity.Notes;
			FieldAdditionalNotes additionalNotes = new FieldAdditionalNotes(employeeEntity.AdditionalNotes);
			emp.AdditionalNotes = additionalNotes;
			// The lookup result is used as the ListID. An empty result leaves BillingRate
			// untouched, so a fetched rate survives.
			string field = Field.FieldEntityRefBuilder.FetchEntity(job, builderContext.Init(employeeEntity.BillingRate), EntityType.BillingRate, LookUpStrategy.FULL_NAME);
			if (!string.IsNullOrEmpty(field))
			{
				Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
				fieldRefEntity.ListID = field;
				emp.BillingRate = fieldRefEntity;
			}
			emp.CustomFields = Field.CustomFieldBuilder.GetListCustomField(job, employeeEntity.CustomFields, emp.RequestId);
			List<ErrorMessage> warnings;
			// Warnings are copied to the entity, creating its list if needed, before the error
			// check. This way they are kept even when the row then fails.
			if (builderContext.Warnings?.Count > 0)
			{
				warnings = ((employeeEntity.Warnings != null) ? employeeEntity.Warnings : (employeeEntity.Warnings = new List<ErrorMessage>()));
				warnings.AddRange(builderContext.Warnings);
			}
			if (builderContext.ExecutionErrors?.Count > 0)
			{
				LOG.Debug("Skipping List for: row:{0} with Data Errors  errors:{1}", employeeEntity.RowNumber, builderContext.ExecutionErrors?.Count);
				throw new ImportException(builderContext.ExecutionErrors);
			}
			LOG.Debug("Returning PRIVERIO for: row:{0} ", employeeEntity.RowNumber);
			return emp;
		}

		/// <summary>
		/// Maps free text onto an Ethnicity enum name by keyword. Spaces are removed and the text
		/// is lower-cased first. The order of checks matters: "Asian Indian" matches "indian" first
		/// and becomes AmericanIndianorAlaskaNative. Text containing "hawaiian" is matched before the
		/// "islander" and "pacific" checks. "Hispanic" alone matches nothing and
		/// returns null.
		/// </summary>
		public static string Ethnicity(string str)
		{
			string result = null;
			if (!string.IsNullOrEmpty(str))
			{
				// Spaces are removed before matching. So "African American" becomes
				// "africanamerican" and hits the "african" branch, while "Native American" passes
				// every earlier check and reaches the "native" branch, giving
				// NativeHawaiianorOtherPacificIslander.
				str = str.Replace(" ", "").ToLower();
				if (str.Contains("hispanic") && str.Contains("latino"))
				{
					result = "HispanicorLatino";
				}
				else if (str.Contains("indian"))
				{
					result = "AmericanIndianorAlaskaNative";
				}
				else if (str.Contains("hawaiian"))
				{
					result = "NativeHawaiianorOtherPacificIslander";
				}
				else if (str.Contains("islander"))
				{
					result = "AsianorPacificIslander";
				}
				else if (str.Contains("pacific"))
				{
					result = "AsianorPacificIslander";
				}
				else if (str.Contains("black"))
				{
					result = "BlackorAfricanAmerican";
				}
				else if (str.Contains("african"))
				{
					result = "BlackorAfricanAmerican";
				}
				else if (str.Contains("native"))
				{
					result = "NativeHawaiianorOtherPacificIslander";
				}
				else if (str.Contains("white"))
				{
					result = "WhiteCaucasian";
				}
			}
			return result;
		}
	}
}
