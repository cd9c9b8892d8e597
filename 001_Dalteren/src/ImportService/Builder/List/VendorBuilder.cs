using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;

using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.List
{
    /// <summary>
    /// Builds one vendor request from a single imported spreadsheet row, reusing the existing
    /// vendor record when one is found so the request becomes an update.
    /// </summary>
    class VendorBuilder : PRIVERIOBuilder
    {
        private static readonly JobLogger LOG = JobLogger.getLogger(typeof(VendorBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            /**
                <VendorAdd>
                  <Name> STRTYPE </Name>
                  <IsActive> BOOLTYPE </IsActive>
                  <ClassRef> ClassRef </ClassRef>
                  <CompanyName> STRTYPE </CompanyName>
                  <Salutation> STRTYPE </Salutation>
                  <FirstName> STRTYPE </FirstName>
                  <MiddleName> STRTYPE </MiddleName>
                  <LastName> STRTYPE </LastName>
                  <JobTitle> STRTYPE </JobTitle>
                  <VendorAddress> VendorAddress </VendorAddress>
                  <ShipAddress> ShipAddress </ShipAddress>
                  <Phone> STRTYPE </Phone> 
                  <AltPhone> STRTYPE </AltPhone> 
                  <Fax> STRTYPE </Fax> 
                  <Email> STRTYPE </Email> 
                  <Cc> STRTYPE </Cc> 
                  <Contact> STRTYPE </Contact> 
                  <AltContact> STRTYPE </AltContact> 
                  <AdditionalContactRef> AdditionalContactRef </AdditionalContactRef>  [0..n]
                  <NameOnCheck> STRTYPE </NameOnCheck>  
                  <AccountNumber> STRTYPE </AccountNumber>  
                  <Notes> STRTYPE </Notes>  
                  <AdditionalNotes> AdditionalNotes  </AdditionalNotes>  
                  <VendorTypeRef> VendorTypeRef </VendorTypeRef>
                  <TermsRef> TermsRef </TermsRef>
                  <CreditLimit> AMTTYPE </CreditLimit>  
                  <VendorTaxIdent> STRTYPE </VendorTaxIdent>  
                  <IsVendorEligibleFor1099> BOOLTYPE  </IsVendorEligibleFor1099> 
                  <OpenBalance> AMTTYPE </OpenBalance>  
                  <OpenBalanceDate> DATETYPE </OpenBalanceDate>  
                  <BillingRateRef> BillingRateRef </BillingRateRef> 
                  <PrefillAccountRef> PrefillAccountRef </PrefillAccountRef>
                  <CurrencyRef> CurrencyRef </CurrencyRef>
                  <!-- CCFields may repeat -->
                  <DataExt> DataExt </DataExt>
                </VendorAdd>


                 <VendorAddress>
                    <Addr1>         STRTYPE  </Addr1>   
                    <Addr2>         STRTYPE   </Addr2>   
                    <Addr3>         STRTYPE   </Addr3>   
                    <Addr4>         STRTYPE   </Addr4>   
                    <Addr5>         STRTYPE    </Addr5>   
                    <City>         STRTYPE    </City>  
                    <State>         STRTYPE    </State>  
                    <Country>         STRTYPE    </Country>  
                    <PostalCode>    STRTYPE   </PostalCode>  
                </VendorAddress>

                <ShipAddress>
                    <Addr1>         STRTYPE  </Addr1>   
                    <Addr2>         STRTYPE   </Addr2>   
                    <Addr3>         STRTYPE   </Addr3>   
                    <Addr4>         STRTYPE   </Addr4>   
                    <Addr5>         STRTYPE    </Addr5>   
                    <City>         STRTYPE    </City>  
                    <State>         STRTYPE    </State>  
                    <Country>         STRTYPE    </Country>  
                    <PostalCode>    STRTYPE   </PostalCode>  
                </ShipAddress>

                <AdditionalContactRef>
                    <ContactName>      STRTYPE </ContactName>    
                    <ContactValue>     STRTYPE   </ContactValue>    
                </AdditionalContactRef>

                <AdditionalNotes>
                    <Note>         STRTYPE  </Note>  
                </AdditionalNotes>

                <ClassRef>
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </ClassRef>

                <VendorTypeRef>
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </VendorTypeRef>

                <TermsRef >
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </TermsRef>

                <BillingRateRef >
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </BillingRateRef>

                <PrefillAccountRef >
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </PrefillAccountRef>

                <CurrencyRef >
                    <ListID>        IDTYPE </ListID>
                    <FullName>        STRTYPE </FullName>
                </CurrencyRef>

                <DataExt>
                    <OwnerID> GUIDTYPE </OwnerID>                 
                    <DataExtName> STRTYPE </DataExtName>          
                    <DataExtValue> STRTYPE </DataExtValue>        
                </DataExt>
            
             */

            if (job.IsStopped)
            {
                // Checked before any lookup so a stopped job does no further round trips for the
                // remaining rows.
                throw new ImportInterruptedException();
            }

            // Only the first entity is read; a vendor is built from exactly one row.
            VendorEntity entity = (VendorEntity)priverioEntities[0];

            LOG.Debug("GetQBEntity For - vendor={0}, rowNumber={1}, Request Id={2}", entity.Name, entity.RowNumber, messageId);

            Dalteren.PRIVERIO.Vendor vendor = null;

            BuilderContext builderContext = new BuilderContext(entity.RowNumber) { LineNumber = entity.RowNumber };

            // An empty name is recorded as an error but the build carries on, so every other error
            // on the row is still gathered before the single ImportException is thrown at the end.
            if (string.IsNullOrEmpty(entity.Name))
            {
                builderContext.CreateAndAddError(ErrorConstants.VENDOR_IS_EMPTY, ErrorConstants.errors[ErrorConstants.VENDOR_IS_EMPTY], Token.VENDOR_NAME_HEADER);
                LOG.Debug("vendor is empty, rowNumber= {0}", entity.RowNumber);
            }

            // Init resets the context's current name; each later Init call retargets it to the
            // field being resolved, so lookups and their errors refer to that field.
            builderContext.Init(name: entity.Name);

            // The first lookup goes by name; the ListID lookup only runs when the name lookup
            // found nothing.
            string xml = Field.FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Vendor);

            string recordId = Dalteren.Common.QbXmlUtils.ProcessResponseForTag(xml, Token.LIST_ID_TAGS);

            // Under UpsertByListId a row whose name did not match can still update an existing
            // record through its Id column.
            if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(recordId))
            {
                xml = FindListById("VendorQueryRq", entity.Id);

                recordId = Dalteren.Common.QbXmlUtils.ProcessResponseForTag(xml, Token.LIST_ID_TAGS);
            }

            // A match switches the context to UPSERT, and the deserialized record is the base that
            // the row's values overwrite.
            if (!string.IsNullOrEmpty(recordId))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.Vendor));

                XmlReader xmlReader = Dalteren.Common.QbXmlUtils.GetXMLReader(xml, "VendorRet");

                // ReadSubtree limits deserialization to the vendor element the reader is
                // positioned on, not the whole response.
                vendor = xmlReader != null ? (Dalteren.PRIVERIO.Vendor)serializer.Deserialize(xmlReader.ReadSubtree()) : null;

                if (vendor != null)
                {
                    builderContext.ImportType = ImportType.UPSERT;

                    LOG.Debug("Vendor already exists - vendor={0}, rowNumber={1}", entity.Name, entity.RowNumber);
                }
            }

            // Checked after the lookup because the decision depends on whether an existing vendor
            // was found; a duplicate aborts the row with DuplicateEntityException.
            if (CheckAndAlertDuplicateList(job.JobContext, vendor))
            {
                LOG.Debug("Duplicate vendor - rowNumber={0}", entity.RowNumber);
                throw new DuplicateEntityException();
            }

            // With no existing record a fresh vendor is built, so the request is an add.
            vendor = vendor ?? new Dalteren.PRIVERIO.Vendor();

            // The request id is assigned before the custom fields are built, because each custom
            // field is stamped with this same id.
            vendor.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            vendor.Name = entity.Name;
            vendor.Class = FieldClassBuilder.GetField(job, builderContext.Init(name: entity.Class));
            vendor.CompanyName = entity.CompanyName;
            vendor.Salutation = entity.Salutation;
            vendor.FirstName = entity.FirstName;
            vendor.MiddleName = entity.MiddleName;
            vendor.LastName = entity.LastName;
            vendor.IsActive = EnumConverterHelper.BooleanString(entity.IsActive);
            vendor.JobTitle = entity.JobTitle;

            // The fourth address line is passed as null, so only lines 1 to 3 come from the row.
            FieldAddr vendorAddress = new FieldAddr(entity.VendorAddressLine1, entity.VendorAddressLine2, entity.VendorAddressLine3, null, entity.VendorAddressCity, entity.VendorAddressState, entity.VendorAddressCountry, entity.VendorAddressPostalCode);
            vendor.VendorAddr = vendorAddress;

            FieldAddr shipAddress = new FieldAddr(entity.ShipAddressLine1, entity.ShipAddressLine2, entity.ShipAddressLine3, null, entity.ShipAddressCity, entity.ShipAddressState, entity.ShipAddressCountry, entity.ShipAddressPostalCode);
            vendor.ShipAddr = shipAddress;

            vendor.Phone = entity.Phone;
            vendor.AltPhone = entity.AltPhone;
            vendor.Fax = entity.Fax;
            vendor.Email = entity.Email;
            vendor.Cc = entity.Cc;
            vendor.Contact = entity.Contact;
            vendor.AltContact = entity.AltContact;

            // Only non-empty phone columns become additional contacts, labelled "Mobile", "Other
            // 1" and "Other 2"; with all three empty the list is empty, not null.
            List<FieldContact> additionalContacts = new List<FieldContact>();
            if (!string.IsNullOrEmpty(entity.Mobile))
            {
                additionalContacts.Add(new FieldContact("Mobile", entity.Mobile));
            }

            if (!string.IsNullOrEmpty(entity.Other1))
            {
                additionalContacts.Add(new FieldContact("Other 1", entity.Other1));
            }

            if (!string.IsNullOrEmpty(entity.Other2))
            {
                additionalContacts.Add(new FieldContact("Other 2", entity.Other2));
            }

            vendor.AdditionalContacts = additionalContacts;


            vendor.NameOnCheck = entity.NameOnCheck;
            vendor.AccountNumber = entity.AccountNumber;
            vendor.Notes = entity.Notes;

            FieldAdditionalNotes additionalNotes = new FieldAdditionalNotes(entity.AdditionalNotes);
            vendor.AdditionalNotes = additionalNotes;

            vendor.VendorType = FieldVendorTypeBuilder.GetField(job, builderContext.Init(name: entity.VendorType));
            vendor.Terms = FieldTermsBuilder.GetField(job, builderContext.Init(name: entity.Terms));
            vendor.CreditLimit = BuilderUtils.NumberTrim(entity.CreditLimit);
            vendor.VendorTaxIdent = entity.VendorTaxIdent;
            vendor.IsVendorEligibleFor1099 = EnumConverterHelper.BooleanString(entity.IsVendorEligibleFor1099);
            vendor.OpenBalance = BuilderUtils.NumberTrim(entity.OpenBalance);
            vendor.OpenBalanceDate = entity.OpenBalanceDate;

            // The billing rate is resolved by full name and only set when a ListID comes back; a
            // name that finds nothing leaves the field unset.
            if (!string.IsNullOrEmpty(entity.BillingRate))
            {
                string billingRateId = Field.FieldEntityRefBuilder.FetchEntity(job, builderContext.Init(name: entity.BillingRate), EntityType.BillingRate, LookUpStrategy.FULL_NAME);

                if (!string.IsNullOrEmpty(billingRateId))
                {
                    FieldRefEntity billingRate = new FieldRefEntity();
                    billingRate.ListID = billingRateId;
                    vendor.BillingRate = billingRate;
                }
            }

            vendor.PrefillAccount = FieldAccountBuilder.GetField(job, builderContext.Init(name: entity.PrefillAccount));
            vendor.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(name: entity.Currency));


            // Returns null when no row value matches a custom field assigned to this record type.
            vendor.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, vendor.RequestId);

            // Warnings are copied onto the entity before the error check, so they are kept even
            // when the row then fails.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings = entity.Warnings ?? new List<ErrorMessage>()).AddRange(builderContext.Warnings);
            }

            // All errors collected while resolving references are thrown together, so the row
            // reports every problem at once.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("vendor ImportException - rowNumber={0}, errors={1}", entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("vendor built - rowNumber={0}", entity.RowNumber);

            return vendor;
        }
    }
}
