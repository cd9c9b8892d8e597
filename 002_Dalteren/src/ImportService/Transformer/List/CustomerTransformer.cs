/*
 * Turns one Customer entity into a qbXML customer request element, choosing an add request when
 * the customer has no ListID and a modify request otherwise. A root element carries the RequestId
 * attribute and wraps one inner element, and every field is appended to that inner element through
 * the helpers inherited from XMLTransformer. Address, contact and credit-card subtrees are built
 * by their own field transformers and attached only when they come back usable. Children appear in
 * the output in call order, so moving a call moves its element. The method also writes into the
 * customer's AdditionalContact items before building them, and the returned root is created by
 * xmlDoc but not attached to it.
 */
using System;
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QBEntity = ImportService.Transformer.List.QBEntityTags;

namespace ImportService.Transformer.List
{
    /// <summary>
    /// Holds only the static BuildXML entry point and a logger, so it keeps no state between calls.
    /// </summary>
    class CustomerTransformer : XMLTransformer
    {
        /// <summary>
        /// One logger shared by every call, created once when the class is first used.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(CustomerTransformer));

        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if qbEntity is another QBEntity subtype; a null
            // entity gets through the cast and fails at the ListID read below.
            Customer customer = (Customer)qbEntity;
            // Only null counts as "new": a ListID of "" is not null, so that customer still
            // produces a CustomerModRq.
            Boolean isAdd = (customer.ListID == null); // If no ListID is assigned then we assume ListAdd Transaction must be performed
            LOG.Debug("----- Customers found: [{0}] RequestId: {1} IsAdd: {2}", customer.Name, customer.RequestId, isAdd);
            XmlElement customerRoot = xmlDoc.CreateElement(isAdd ? QBEntity.TAG_CUSTOMER_ADD_RQ : QBEntity.TAG_CUSTOMER_MOD_RQ);
            customerRoot.SetAttribute(QBEntity.TAG_REQUEST_ID, customer.RequestId);
            // The variable is named CustomerAdd but holds the "CustomerMod" element on a modify,
            // so every append below goes into whichever element was chosen here.
            XmlElement CustomerAdd = xmlDoc.CreateElement(isAdd ? QBEntity.TAG_CUSTOMER_ADD : "CustomerMod");
            customerRoot.AppendChild(CustomerAdd);
            //--------------------------------------------------------------------------------------------------
            // <CustomerAdd>
            AppendStringWoCheck(xmlDoc, CustomerAdd, "ListID", customer.ListID, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // EditSequence is passed on adds as well as modifies.
            AppendStringWoCheck(xmlDoc, CustomerAdd, "EditSequence", customer.EditSequence, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // The two integers after the value differ per field: Name passes 41 and 1, IsActive
            // passes 5 and 2, Notes passes 4095 and 3. Keep each pair with its field when editing.
            AppendString(xmlDoc, CustomerAdd, "Name", customer.Name, 41, 1, job, QBEntity.TAG_CUSTOMER_MOD);

            AppendString(xmlDoc, CustomerAdd, "IsActive", customer.IsActive, 5, 2, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendRef(xmlDoc, CustomerAdd, "ClassRef", customer.Class, 1, job, QBEntity.TAG_CUSTOMER_MOD);

            AppendRef(xmlDoc, CustomerAdd, "ParentRef", customer.Parent, 1, job, QBEntity.TAG_CUSTOMER_MOD);

            AppendString(xmlDoc, CustomerAdd, "CompanyName", customer.CompanyName, 41, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "Salutation", customer.Salutation, 15, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "FirstName", customer.FirstName, 25, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "MiddleName", customer.MiddleName, 5, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "LastName", customer.LastName, 25, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "JobTitle", customer.JobTitle, 41, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // BuildElement may return null, so each address is appended only when an element comes
            // back; the order is BillAddress, ShipAddress, then the ShipToAddress tag.
            XmlElement addr5Element = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", customer.BillAddr);
            if (addr5Element != null) CustomerAdd.AppendChild(addr5Element);
            XmlElement shipAddrElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", customer.ShipAddr);
            if (shipAddrElement != null) CustomerAdd.AppendChild(shipAddrElement);
			XmlElement shipToAddrElement = FieldAddrTransformer.BuildElement(job, xmlDoc, QBEntity.TAG_CUST_SHIP_TO_ADDRESS, customer.ShipToAddr);
			if (shipToAddrElement != null) CustomerAdd.AppendChild(shipToAddrElement);
			// Phone, AltPhone and Fax share the 21 limit argument, while Email and Cc pass 1023.
			AppendString(xmlDoc, CustomerAdd, "Phone", customer.Phone, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "AltPhone", customer.AltPhone, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "Fax", customer.Fax, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "Email", customer.Email, 1023, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "Cc", customer.Cc, 1023, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "Contact", customer.Contact, 41, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "AltContact", customer.AltContact, 41, 1, job, QBEntity.TAG_CUSTOMER_MOD);
			// *** Additional contact fields "Other1", "Other2", "Mobile" ***
            if (customer.AdditionalContact != null)
            {
                // Runs once per contact in list order. Each contact's ContactValue may be
                // overwritten from the matching customer field before its element is built, and
                // that change stays on the customer object after this method returns.
                customer.AdditionalContact.ForEach(delegate (FieldContact additionalContact)
                    {
                        // The null check on ContactName guards the Equals call. The branches are
                        // exclusive, so only the first matching name can copy a value.
                        if(additionalContact.ContactName != null && additionalContact.ContactName.Equals(FieldContact.CONTRACT_CLASSIFICATION_EMAIL) && !string.IsNullOrEmpty(customer.Email))
						{
							// A value is copied only when the customer field is non-empty. For
							// example, a contact named as the mobile classification keeps its own
							// ContactValue when customer.Mobile is "".
							additionalContact.ContactValue = customer.Email;
						}else if(additionalContact.ContactName != null && additionalContact.ContactName.Equals(FieldContact.CONTRACT_CLASSIFICATION_CC) && !string.IsNullOrEmpty(customer.Cc))
						{
							additionalContact.ContactValue = customer.Cc;
						}
						else if(additionalContact.ContactName != null && additionalContact.ContactName.Equals(FieldContact.CONTACT_CLASSIFICATION_MOBILE) && !string.IsNullOrEmpty(customer.Mobile))
						{
							additionalContact.ContactValue = customer.Mobile;	
						}
						else if(additionalContact.ContactName != null && additionalContact.ContactName.Equals(FieldContact.CONTACT_CLASSIFICATION_OTHER1) && !string.IsNullOrEmpty(customer.Other1))
						{
							additionalContact.ContactValue = customer.Other1;	
						}
						else if(additionalContact.ContactName != null && additionalContact.ContactName.Equals(FieldContact.CONTACT_CLASSIFICATION_OTHER2) && !string.IsNullOrEmpty(customer.Other2))
						{
							additionalContact.ContactValue = customer.Other2;	
						}
						
						// Every contact is built here, matched or not, so contacts with other
						// names still reach the check below with their own values.
						XmlElement additionalContactElement = FieldContactTransformer.BuildElement(job, xmlDoc, "AdditionalContactRef", additionalContact);
                        // The element is appended only when IsQualifiedRef passes with 12 for this
                        // job.
                        if (IsQualifiedRef(additionalContactElement, 12, job, QBEntity.TAG_CUSTOMER_MOD))
                            CustomerAdd.AppendChild(additionalContactElement);
                    }
                );
            }
			// *** End ***
            AppendRef(xmlDoc, CustomerAdd, "CustomerTypeRef", customer.CustomerType, 1, job, QBEntity.TAG_CUSTOMER_MOD);

            // The reference helpers pass 1 here, while PriceLevelRef and CurrencyRef below pass 4
            // and 8.
            AppendRef(xmlDoc, CustomerAdd, "TermsRef", customer.Terms, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // <xsd:element name="SalesRep" type="SalesRepRef"> in (QBXML13.0), QBXMLMsgsRs.xsd 
            AppendRef(xmlDoc, CustomerAdd, "SalesRepRef", customer.SalesRep, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // OpenBalance and OpenBalanceDate are written only on an add; a modify leaves both out
            // even when the customer carries values for them.
            if (isAdd)
            {
                /*
                 * <xsd:element name="OpenBalance">
					<xsd:simpleType>
						<xsd:restriction base="xsd:decimal">
							<xsd:totalDigits value="13"/>
						</xsd:restriction>
					</xsd:simpleType>
					</xsd:element>
                 */
                AppendAmount(xmlDoc, CustomerAdd, "OpenBalance", customer.OpenBalance, 1, job, QBEntity.TAG_CUSTOMER_MOD);

                /*
                 OpenBalanceDate
                 <xsd:element name="OpenBalanceDate" type="xsd:date">
                 */
                AppendDate(xmlDoc, CustomerAdd, "OpenBalanceDate", customer.OpenBalanceDate, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            }
            // Name of Sales Taxt Code assigned to the Customer
            // SalesTaxCodeRef
            AppendRef(xmlDoc, CustomerAdd, "SalesTaxCodeRef", customer.SalesTaxCode, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            /*
             * -------------------------------------
             * <xsd:element name="ItemSalesTaxRef" type="ItemSalesTaxRef"/>
				<xsd:complexType name="ItemSalesTaxRef">
					<xsd:sequence>
						<xsd:element name="FullName" type="STRTYPE"/>
					</xsd:sequence>
				</xsd:complexType>
             * -------------------------------------
	         * 
             */
            AppendRef(xmlDoc, CustomerAdd, "ItemSalesTaxRef", customer.ItemSalesTax, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // ResaleNumber and AccountNumber both pass 21.
            AppendString(xmlDoc, CustomerAdd, "ResaleNumber", customer.ResaleNumber, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "AccountNumber", customer.AccountNumber, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            /*
             * <xsd:element name="CreditLimit" type="AMTTYPE"><
             *  	<xsd:simpleType>
	                    <xsd:restriction base="xsd:decimal">
		                    <xsd:totalDigits value="13"/>
	                    </xsd:restriction>
                    </xsd:simpleType>
                    </xsd:element>
             */
            AppendAmount(xmlDoc, CustomerAdd, "CreditLimit", customer.CreditLimit, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            /*
             * <xsd:element name="PaymentMethodRef" type="PaymentMethodRef"/>
				<xsd:complexType name="PaymentMethodRef">
					<xsd:sequence>
						<xsd:element name="FullName" type="STRTYPE"/>
					</xsd:sequence>
				</xsd:complexType>
             */
            AppendRef(xmlDoc, CustomerAdd, "PaymentMethodRef", customer.PaymentMethod, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            /*
             * <xsd:element name="CreditCardInfo" type="CreditCardInfo" > 
             */
            if (customer.CreditCardInfo != null)
            {
                // Reached only for a non-null CreditCardInfo, and the built element is appended
                // only if IsQualifiedRef passes with 3.
                XmlElement CCInfoElement = FieldCreditCardTransformer.BuildElement(job, xmlDoc, "CreditCardInfo", customer.CreditCardInfo);
                if (IsQualifiedRef(CCInfoElement, 3, job, QBEntity.TAG_CUSTOMER_MOD))
                    CustomerAdd.AppendChild(CCInfoElement);
            }
            // The job fields follow in a fixed order: status, three dates, description, type, then
            // Notes.
            AppendString(xmlDoc, CustomerAdd, "JobStatus", customer.JobStatus, 21, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendDate(xmlDoc, CustomerAdd, "JobStartDate", customer.JobStartDate, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendDate(xmlDoc, CustomerAdd, "JobProjectedEndDate", customer.JobProjectedEndDate, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendDate(xmlDoc, CustomerAdd, "JobEndDate", customer.JobEndDate, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendString(xmlDoc, CustomerAdd, "JobDesc", customer.JobDesc, 99, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            AppendRef(xmlDoc, CustomerAdd, "JobTypeRef", customer.JobType, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // Notes is the only plain string field here that passes 3 as its second integer.
            AppendString(xmlDoc, CustomerAdd, "Notes", customer.Notes, 4095, 3, job, QBEntity.TAG_CUSTOMER_MOD);
            // The additional notes element is always created, but it is appended only when a
            // non-empty additional note exists and the level-12 check passes.
            XmlElement DataExtElement = xmlDoc.CreateElement(isAdd ? QBXMLConstants.AdditionalNoteAdd : QBXMLConstants.AdditionalNoteAddRs);
            // The && chain short-circuits left to right. A null AdditionalNotes or an empty Note
            // skips the IsQualifiedRef call entirely, and the element built above is then dropped.
            if ((customer.AdditionalNotes != null) && !String.IsNullOrEmpty(customer.AdditionalNotes.Note) && IsQualifiedRef(DataExtElement, 12, job, QBEntity.TAG_CUSTOMER_MOD))
            {
                // A modify must name the note it changes, so NoteID is added only when isAdd is
                // false.
                if (!isAdd) AppendStringWoCheck(xmlDoc, DataExtElement, "NoteID", customer.AdditionalNotes.NoteId, 1, job, QBEntity.TAG_CUSTOMER_MOD);
                // Note is appended after any NoteID, so in a modify NoteID comes first inside the
                // element.
                AppendString(xmlDoc, DataExtElement, QBXMLConstants.Note, customer.AdditionalNotes.Note, 4095, 1, job, QBEntity.TAG_CUSTOMER_MOD);
                // The notes element goes in after Notes and before PreferredDeliveryMethod.
                CustomerAdd.AppendChild(DataExtElement);
            }

            /*
             * 
             * <xsd:element name="PreferredDeliveryMethod">
				    <xsd:simpleType>
					<xsd:restriction base="xsd:string">
						<xsd:enumeration value="None"/>
						<xsd:enumeration value="Email"/>
						<xsd:enumeration value="Fax"/>
						<xsd:enumeration value="Mail"/>
					</xsd:restriction>
				    </xsd:simpleType>
			    </xsd:element>
             */
            AppendStringWoCheck(xmlDoc, CustomerAdd, "PreferredDeliveryMethod", customer.PreferredDeliveryMethod, 3, job, QBEntity.TAG_CUSTOMER_MOD);
            // PriceLevelRef passes 4 and CurrencyRef passes 8, unlike the 1 used by the earlier
            // references.
            AppendRef(xmlDoc, CustomerAdd, "PriceLevelRef", customer.PriceLevel, 4, job, QBEntity.TAG_CUSTOMER_MOD);
            // <xsd:element name="CurrencyRef" type="CurrencyRef">
            AppendRef(xmlDoc, CustomerAdd, "CurrencyRef", customer.Currency, 8, job, QBEntity.TAG_CUSTOMER_MOD);
            // Logged only once every field has been appended.
            LOG.Debug("*** Customer transaction formed for name: [{0}]", customer.Name);
            // The root is returned unattached, so the caller has to append it to the document or
            // to a request message.
            return customerRoot;
        }
    }
}
