/*
 * Turns an Employee entity into a qbXML request element, choosing between an add request and a
 * modify request by whether the entity already has a ListID. BuildXML creates the outer request
 * element, tagged with the entity's RequestId, and nests an add or mod element inside it. It fills
 * that inner element through the inherited Append helpers in one fixed sequence and passes the
 * ImportJob to each helper. The address, the additional contacts and the additional note are built
 * separately and attached only when they pass the checks below. The caller gets back the outer
 * request element, which this method creates from the given XmlDocument but never attaches to it.
 */
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.List
{
    /// <summary>
    ///  Employee Transformer, supporting both Add and Name-Address modifying.
    /// PRIVERIO class: Employee
    /// QBImport samples v12.0: EmployeeAdd
    /// SCHEMA( 
    /// http://developer.intuit.com/qbSDK-current/doc/schema_v12.0/Employee.htm )
    /// <EmployeeAdd> 
    ///     <Name> STRTYPE </Name> [IS REQUIRED] 
    ///     <SupervisorRef> REFERENCE TYPE </SupervisorRef> [OPTIONAL]
    /// </EmployeeAdd> 
    /// @see com.dalteren.importService.transformer.QBEntityTransformer.BuildXML()
    /// @see com.dalteren.PRIVERIO.Employee
    ///  </summary>

    class EmployeeTransformer : XMLTransformer
    {
        /// <summary>
        /// Every call shares this static logger, and BuildXML uses it only for the debug lines at
        /// its start and end.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(EmployeeTransformer));

        #region BuildXML()

        /// <summary>
        /// @see XMLTransformer.BuildXML() <br/> @see XMLTransformer.GetXMLData()
        /// @see XMLTransformer.BeforeBuild()
        /// @see XMLTransformer.AppendXML()
        /// @see XMLTransformer.AppendChildNodeWithString()
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The direct cast throws InvalidCastException when the entity is not an Employee, so
            // this method must only be dispatched for Employee entities.
            Employee employee = ((Employee)qbEntity);

            // A null ListID means a new employee, and any non-null ListID selects the modify path.
            // The element names and the SSN, Gender and note branches below all hinge on this
            // flag.
            bool isNameModify = employee.ListID != null;

            LOG.Debug("Building XML for {0}, requestId:{1}, isNameModify:{2}", employee.Name, employee.RequestId, isNameModify);

            // The outer element is the request wrapper that is returned. For example, an employee
            // with a ListID gets the EmployeeModifyRq tag, and one without gets EmployeeAddRq.
            XmlElement employeeAddModify = xmlDoc.CreateElement(isNameModify ? QBXMLConstants.EmployeeModifyRq : QBXMLConstants.EmployeeAddRq);
            employeeAddModify.SetAttribute(QBXMLConstants.Rqid, employee.RequestId);

            XmlElement EmployeeAdd = xmlDoc.CreateElement(isNameModify ? QBXMLConstants.EmployeeMod : QBXMLConstants.EmployeeAdd);
            employeeAddModify.AppendChild(EmployeeAdd);

            // ListID and EditSequence go through AppendStringWoCheck on both paths. On the add
            // path ListID is null by the flag above, so what ends up in the element is left to
            // that helper.
            AppendStringWoCheck(xmlDoc, EmployeeAdd, QBXMLConstants.ListID, employee.ListID, StrTypeMaxLength.Strtype1, job);
            AppendStringWoCheck(xmlDoc, EmployeeAdd, QBXMLConstants.EditSequenceValue, employee.EditSequence, StrTypeMaxLength.Strtype1, job);

            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.IsActive, employee.IsActive, StrTypeMaxLength.Strtype5, 2, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrSalutation, employee.Salutation, StrTypeMaxLength.Strtype15, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrFirstName, employee.FirstName, StrTypeMaxLength.Strtype25, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrMiddleName, employee.MiddleName, StrTypeMaxLength.Strtype5, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrLastName, employee.LastName, StrTypeMaxLength.Strtype25, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrJobTitle, employee.JobTitle, StrTypeMaxLength.Strtype41, 12, job);
            AppendRef(xmlDoc, EmployeeAdd, QBXMLConstants.SupervisorRef, employee.Supervisor, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrDepartment, employee.Department, StrTypeMaxLength.Strtype31, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrDescription, employee.Description, StrTypeMaxLength.Strtype64, 13, job);
            AppendAmount(xmlDoc, EmployeeAdd, QBXMLConstants.TargetBonus, employee.TargetBonus, 13, job);
            // The address is built with BuildElementWithEssentialChildren, not the plain
            // BuildElement that the site transformer uses. When the result is null, nothing is
            // attached. Otherwise the element is appended at this point in the sequence, after
            // TargetBonus and before PrintAs.
            XmlElement employeeAddressElem = FieldAddrTransformer.BuildElementWithEssentialChildren(job, xmlDoc, QBXMLConstants.EmployeeAddress, employee.EmployeeAddress);

            if (employeeAddressElem != null)
            {
                EmployeeAdd.AppendChild(employeeAddressElem);
            }
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.PrintAs, employee.PrintAs, StrTypeMaxLength.Strtype41, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrPhone, employee.Phone, StrTypeMaxLength.Strtype21, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Mobile, employee.Mobile, StrTypeMaxLength.Strtype21, 2, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Pager, employee.Pager, StrTypeMaxLength.Strtype21, 2, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.PagerPIN, employee.PagerPIN, StrTypeMaxLength.Strtype10, 2, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrAltPhone, employee.AltPhone, StrTypeMaxLength.Strtype21, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrFax, employee.Fax, StrTypeMaxLength.Strtype21, 2, job);

            // SSN is written only when adding, so a modify request leaves it out even when the
            // entity carries a value.
            if (!isNameModify)
            {
                AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrSSN, employee.SSN, StrTypeMaxLength.Strtype15, 1, job);

            }

            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrEmail, employee.Email, StrTypeMaxLength.Strtype1023, 1, job);

            // The null-conditional call skips the loop when AdditionalContacts is null. Each
            // contact is built on its own and attached only if IsQualifiedRef accepts it, so a
            // rejected contact is dropped without stopping the rest.
            employee.AdditionalContacts?.ForEach(additionalContact =>
            {
                XmlElement FieldContactElem = FieldContactTransformer.BuildElement(job, xmlDoc, QBXMLConstants.AdditionalContactRef, additionalContact);
                if (IsQualifiedRef(FieldContactElem, 12, job))
                {
                    EmployeeAdd.AppendChild(FieldContactElem);
                }
            });
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrEmployeeType, employee.EmployeeType, StrTypeMaxLength.Strtype100, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.PartOrFullTime, employee.PartOrFullTime, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Exempt, employee.Exempt, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.KeyEmployee, employee.KeyEmployee, StrTypeMaxLength.Strtype100, 13, job);
            // Like SSN, Gender is included only on the add path.
            if (!isNameModify)
            {
                AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Gender, employee.Gender, StrTypeMaxLength.Strtype100, 1, job);
            }
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.EmployeeHiredDate, employee.HiredDate, 1, job);
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.OriginalHireDate, employee.OriginalHiredDate, 13, job);
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.AdjustedServiceDate, employee.AdjustedServiceDate, 13, job);
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.EmployeeReleasedDate, employee.ReleasedDate, 1, job);
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.NameAddrBirthDate, employee.BirthDate, 2, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.USCitizen, employee.USCitizen, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Ethnicity, employee.Ethnicity, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Disabled, employee.Disabled, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.DisabilityDesc, employee.DisabilityDesc, StrTypeMaxLength.Strtype25, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.OnFile, employee.OnFile, StrTypeMaxLength.Strtype100, 13, job);
            AppendDate(xmlDoc, EmployeeAdd, QBXMLConstants.WorkAuthExpireDate, employee.WorkAuthExpireDate, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.USVeteran, employee.USVeteran, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.MilitaryStatus, employee.MilitaryStatus, StrTypeMaxLength.Strtype100, 13, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.AccountNumber, employee.AccountNumber, StrTypeMaxLength.Strtype99, 1, job);
            AppendString(xmlDoc, EmployeeAdd, QBXMLConstants.Notes, employee.Notes, StrTypeMaxLength.Strtype4095, 1, job);
            // A note is sent only when AdditionalNotes exists and its Note text is non-empty, so a
            // null or empty note produces no element.
            if (employee.AdditionalNotes != null && !string.IsNullOrEmpty(employee.AdditionalNotes.Note))
            {
                XmlElement noteElem = xmlDoc.CreateElement(isNameModify ? QBXMLConstants.AdditionalNoteAddRs : QBXMLConstants.AdditionalNoteAdd);
                if (isNameModify)
                {
                    // On modify, a NoteDate child taken from the UtcDateTime constant is written
                    // first, ahead of the Note text.
                    AppendStringWoCheck(xmlDoc, noteElem, QBXMLConstants.NoteDate, QBXMLConstants.UtcDateTime, StrTypeMaxLength.Strtype1, job);

                }
                AppendString(xmlDoc, noteElem, QBXMLConstants.Note, employee.AdditionalNotes.Note, StrTypeMaxLength.Strtype4095, 1, job);
                // The note element is attached only if IsQualifiedRef passes. Otherwise it stays
                // unattached and is discarded.
                if(IsQualifiedRef(noteElem, 12, job))
                {
                    EmployeeAdd.AppendChild(noteElem);
                }
            }
            // BillingRateRef is the last child built, after the note.
            AppendRef(xmlDoc, EmployeeAdd, QBXMLConstants.BillingRateRef, employee.BillingRate, 6, job);
            LOG.Debug("XML for {0} building is done.", employee.Name);

            // The method returns the wrapper, not the inner add/mod element, so the caller
            // receives the request tagged with the RequestId.
            return employeeAddModify;
        }

        #endregion
    }
}
