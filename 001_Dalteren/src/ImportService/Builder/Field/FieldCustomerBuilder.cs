/*
 * Resolves a customer name held in a BuilderContext to a QuickBooks customer ListID, and creates
 * the customer when the lookup fails and the import settings allow it. GetField drives the flow.
 * FetchEntity first checks the DB through DBHelper, then queries QuickBooks and caches any hit. If
 * nothing is found, CreateFqnEntity walks a colon-separated name one level at a time, looking up
 * each level and creating missing ones through CreateEntity, with the previous level's ListID as
 * parent. CreateEntity builds a CustomerAdd qbXML request and turns the reply's status code into a
 * ListID or an error on the context, while UpdateEntity sends a bill-address-only CustomerMod.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    class FieldCustomerBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerBuilder));
        internal const string DEFAULT_FIELD_NAME = "Customer", CUSTOMER = "Customer";

        /// <summary>
        /// Returns null when the context has no name. Otherwise it returns the FetchEntity result,
        /// replaced by the CreateFqnEntity result only when nothing was found, AutoCreateCustomer
        /// is on and the lookup strategy is full name, trimmed full name or exact name. An empty
        /// name or a missing ListID adds one error to the context rather than throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity customerRef = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                customerRef = FetchEntity(job, builderContext);

                // Any other lookup strategy never triggers creation, so a miss under it ends in a
                // lookup-failure error.
                if (String.IsNullOrEmpty(customerRef.ListID) && job.JobContext.ImportSetting.AutoCreateCustomer &&
                    (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME ||
                     job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.TRIMMED_FULLNAME ||
                     job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME))
                {
                    customerRef = CreateFqnEntity(job, builderContext);
                }

            }

            // The empty-name test comes first so that customerRef, still null in that case, is not
            // dereferenced. The error code follows the same split: MANDATORY_FIELD for no name,
            // ENTITY_LOOKUP_FAILED for a name that resolved to no ListID.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(customerRef.ListID))
            {
                string code = string.IsNullOrEmpty(builderContext.Name) ? ErrorCodes.MANDATORY_FIELD : ErrorCodes.ENTITY_LOOKUP_FAILED;
                builderContext.CreateAndAddError(code, ErrorConstants.errors[code],
                    builderContext.FieldName, false);
            }

            return customerRef;
        }

        /// <summary>
        /// Always returns a non-null FieldRefEntity, whose ListID stays empty when neither the DB
        /// nor QuickBooks knows the name. A DB hit fills address, active flag, email and price
        /// level. A QuickBooks hit fills only ListID, email and price level, and is inserted into
        /// the DB so the next lookup of the same name is served there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldRefEntity FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity customerRef = new FieldRefEntity();

            ImportSetting setting = job.JobContext.ImportSetting;
            // The entity type is set before the DB lookup, which receives the whole context;
            // CreateFqnEntity passes a fresh context here for every level.
            builderContext.EntityType = EntityType.Customer.ToString();
            GenericEntityDetail entityDetail = DBHelper.FetchEntity(builderContext, setting.CustomerLookUpStrategy);
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
            {
                customerRef.ListID = entityDetail.ListID;
                customerRef.Addr = entityDetail.BillAddr;
                customerRef.IsActive = entityDetail.IsActive;
                customerRef.EmailAddr = entityDetail.EmailAddr;
                // The price level is reduced to its ListID, or null when the record has none.
                customerRef.PriceLevelRef = entityDetail.PriceLevelRef != null ? entityDetail.PriceLevelRef.ListID : null;
                return customerRef;
            }

            // Falls back to a QuickBooks query by name. The ListID is read straight from the raw
            // response text, separately from the customer deserialization below.
            string response = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Customer, job);
            string listID = QbXmlUtils.ProcessResponseForTag(response, ElementConstants.LIST_ID_ELEMENT);
            if (!string.IsNullOrEmpty(listID))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.Customer));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, ElementConstants.CUSTOMER_RET_ELEMENT);
                // qbCustomer is null when the response has no customer element; email and price
                // level then stay unset even though a ListID was found.
                Dalteren.PRIVERIO.Customer qbCustomer = reader != null ? serializer.Deserialize(reader.ReadSubtree()) as Dalteren.PRIVERIO.Customer : null;

                // Caches the QuickBooks hit with the context name as both name and full name.
                DBHelper.Insert(new GenericEntityDetail(listID, EntityType.Customer.ToString(), builderContext.Name, builderContext.Name, null));

                customerRef.ListID = listID;
                customerRef.EmailAddr = qbCustomer?.Email;
                customerRef.PriceLevelRef = qbCustomer?.PriceLevel != null ? qbCustomer.PriceLevel.ListID : null;

            }
            else
            {
                LOG.Debug("Customer not found in DB and QuickBooks | Name {0} | Txn No {1}", builderContext.Name, builderContext.TxnNumber);
            }

            return customerRef;
        }

        /// <summary>
        /// Ensures every level of a colon-separated customer path exists, outermost first, and
        /// returns the ListID of the deepest level reached. For "A :: B : C:", the trim gives "A ::
        /// B : C" and the regex gives "A:B:C", split into A, B and C. A is looked up or created
        /// with no parent, B under A's ListID and C under B's. The loop stops at the first level
        /// whose ListID comes back empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldRefEntity CreateFqnEntity(ImportJob job, BuilderContext builderContext)
        {
            string fqnString = builderContext.Name;
            // Trimming colons first keeps the split from producing an empty first or last segment;
            // the regex then folds each run of colons and its surrounding whitespace into one
            // colon.
            fqnString = fqnString.Trim(':');

            fqnString = Regex.Replace(fqnString, @"[\s]*[:]+[\s]*", ":");
           
            // Empty rather than null, so the first level is created without a ParentRef, because
            // CreateEntity adds ParentRef only when it is non-empty.
            string parentRef = "";

            string[] fqnHierarchy = fqnString.Split(':');
            var indexHierarchy = FqnHierarchyIndex(fqnString);
            for (int index = 0; index < fqnHierarchy.Length; index++)
            {


                // Each level is looked up by its full path up to that point, which comes from
                // FqnHierarchyIndex, while a created record gets only its short segment name and
                // keeps the full path as FullName for the cache.
                var newBuilderContext = new BuilderContext(indexHierarchy[index], builderContext.TxnNumber, false);
                // Copies field name, mandatory flag and line number so that errors recorded on
                // this level's context carry the caller's field and line.
                newBuilderContext.FieldName = builderContext.FieldName;
                newBuilderContext.isMandatoryField = builderContext.isMandatoryField;
                newBuilderContext.LineNumber = builderContext.LineNumber;

                FieldRefEntity customerRef = FetchEntity(job, newBuilderContext);

                if (string.IsNullOrEmpty(customerRef.ListID))
                {
                    // Only a missing level receives these values, so every level created in one
                    // call gets the same currency, bill and ship addresses, email and phone.
                    newBuilderContext.ParentRef = parentRef;
                    newBuilderContext.Currency = builderContext.Currency;
                    newBuilderContext.QBEntity = builderContext.QBEntity;
                    newBuilderContext.FieldShipAddr = builderContext.FieldShipAddr;
                    newBuilderContext.Email = builderContext.Email;
                    newBuilderContext.Phone = builderContext.Phone;
                    newBuilderContext.Name = fqnHierarchy[index];
                    newBuilderContext.FullName = indexHierarchy[index];
                    // If creation fails, parentRef becomes null and no further levels are
                    // created. The result then carries a null ListID, which
                    // GetField reports as a lookup failure.
                    parentRef = CreateEntity(job, newBuilderContext);
                }
                else
                    parentRef = customerRef.ListID;

                // Each level's errors are merged into the caller's context, including levels that
                // already existed and needed no creation.
                builderContext.AppendExecutionError(newBuilderContext.ExecutionErrors);
                if (string.IsNullOrEmpty(parentRef))
                    break;
            }

            // Only a ListID is returned; address, email and price level are not filled for an
            // auto-created customer.
            return new FieldRefEntity
            {
                ListID = parentRef
            };
        }

        /// <summary>
        /// Builds and sends one CustomerAdd request and returns the new ListID, or null for any
        /// outcome other than success. Each failure status adds an error to the context instead of
        /// throwing, and a QBException from the send is logged and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            XmlElement customerAddRq = xmlDoc.CreateElement("CustomerAddRq");


            XmlElement customerAdd = xmlDoc.CreateElement("CustomerAdd");
            // The trimmed name passes through ParseString with the customer name length from
            // EntityMetaData, and the same value is sent as both Name and CompanyName.
            string custName = BuilderUtils.ParseString(builderContext.Name?.Trim(), EntityMetaData.NameLength(Dalteren.PRIVERIO.EntityType.Customer));
            customerAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Name", custName));
            if (!string.IsNullOrEmpty(builderContext.ParentRef))
            {
                customerAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "ParentRef", ElementConstants.LIST_ID_ELEMENT, builderContext.ParentRef));
            }
            customerAdd.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "CompanyName", custName));
            // Name parts come from splitting on single spaces: "Ann Marie Lee" gives FirstName
            // "Ann" and LastName "Marie Lee", while a one-word name sends FirstName only. Split
            // always yields at least one element, so index 0 is always taken.
            string[] custNameSplit = custName.Split(' ');
            string firstName = custNameSplit.Length >= 1 ? custNameSplit[0] : string.Empty;
            customerAdd.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FirstName", firstName));

            if(custNameSplit.Length > 1)
            {
                custNameSplit = custNameSplit.Skip(1).ToArray();
                string lastName = String.Join(" ", custNameSplit);
                customerAdd.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "LastName", lastName));
            }
            

            XmlElement billAddr = ConstructBillAddress(xmlDoc, builderContext);
            if (billAddr != null)
            {
                customerAdd.AppendChild(billAddr);
            }

            XmlElement shipAddr = ConstructShipAddress(xmlDoc, builderContext);
            if (shipAddr != null)
            {
                customerAdd.AppendChild(shipAddr);
            }

            if (!string.IsNullOrEmpty(builderContext.Phone))
            {
                customerAdd.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "Phone", builderContext.Phone));
            }

            if (!string.IsNullOrEmpty(builderContext.Email))
            {
                customerAdd.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "Email", builderContext.Email));
            }

            // Currency is resolved through FieldCurrencyBuilder with a separate context, so errors
            // from that lookup stay off this customer's context. CurrencyRef is left out when no
            // ListID comes back.
            if (!string.IsNullOrEmpty(builderContext.Currency))
            {
                BuilderContext currencyContext = new BuilderContext();
                FieldRefEntity currencyRef = FieldCurrencyBuilder.GetField(job, currencyContext.Init(builderContext.Currency, null, "", false));
                var currencyRefListID = currencyRef?.ListID;
                if (!string.IsNullOrEmpty(currencyRefListID))
                {
                    customerAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, ElementConstants.CURRENCY_REF, ElementConstants.LIST_ID_ELEMENT, currencyRefListID));
                }
            }

            customerAddRq.AppendChild(customerAdd);
            root.AppendChild(customerAddRq);

            string response = null;
            // On QBException the response stays null, and the status parsing below decides the
            // outcome.
            try
            {
                response = QBUpsertService.UpsertRecords(null, xmlDoc);
            }
            catch (QBService.QBException ex)
            {
                LOG.Error("Unable to create customer :\"{0}\" | Txn No {1}", ex, builderContext.Name, builderContext.TxnNumber);
                
            }

            string statusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, ElementConstants.CUSTOMER_ADD_RES_ELEMENT, ElementConstants.STATUS_CODE_ATTRIBUTE);

            string listID = null;
            // Any status other than OK, duplicate name or invalid parameter, including an empty
            // one, counts as a generic create failure and leaves listID null.
            if (string.IsNullOrEmpty(statusCode) || (statusCode != QBCommonConstants.STATUS_OK && statusCode != QBCommonConstants.STATUS_DUPLICATE_NAME && statusCode != QBCommonConstants.STATUS_INVALID_PARAMETER))
            {
                LOG.Error("Unable to create customer :\"{0}\" | Txn No {1}", new Exception(response), builderContext.Name, builderContext.TxnNumber);
                builderContext.CreateAndAddError(ErrorCodes.CUSTOMER_CREATE_FAILED, ErrorConstants.errors[ErrorCodes.CUSTOMER_CREATE_FAILED] + builderContext.Name,
                    builderContext.FieldName, false);
            }
            else if (statusCode == QBCommonConstants.STATUS_DUPLICATE_NAME)
            {
                LOG.Error("Unable to create customer since name exists in Qb :\"{0}\" | Txn No {1}", new Exception(response), builderContext.Name, builderContext.TxnNumber);
                // When custName equals the original name, the duplicate is reported as a name
                // under another parent; otherwise it is reported as a plain name clash.
                var message = builderContext.Name == custName ? "name under another parent: " : "name: ";
                builderContext.CreateAndAddError(ErrorCodes.CUSTOMER_CREATE_FAILED, message + builderContext.Name,
                    builderContext.FieldName, false);
            }
            else if (statusCode == QBCommonConstants.STATUS_INVALID_PARAMETER)
            {
                // An invalid-parameter reply is reported under ENTITY_LOOKUP_FAILED as an
                // unsupported multi-level sub-account, and no ListID is returned.
                LOG.Error("Unable to create sub account since Qb does not support fully qualified names for sub-accounts at multiple levels: \"{0}\" | Txn No {1}", new Exception(response), builderContext.Name, builderContext.TxnNumber);
                string message = ErrorCodes.SUB_ACCOUNT_OVER_ONE_LEVEL_NOT_SUPPORTED;
                builderContext.CreateAndAddError(ErrorCodes.ENTITY_LOOKUP_FAILED, message,
                    builderContext.FieldName, true);
            }
            else if (statusCode != QBCommonConstants.STATUS_DUPLICATE_NAME)
            {
                // Reached only for STATUS_OK, because every other status was handled by the
                // branches above.
                LOG.Debug("Successfully created customer :\"{0}\" | Txn No {1}", builderContext.Name, builderContext.TxnNumber);
                listID = QbXmlUtils.ProcessResponseForTag(response, ElementConstants.LIST_ID_ELEMENT);
                // The created ListID is recorded against the transaction in the job's execution
                // data and cached locally under its full path for later lookups.
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Customer, listID));
                DBHelper.Insert(new GenericEntityDetail(listID, EntityType.Customer.ToString(), builderContext.Name, builderContext.FullName, null));
            }

            return listID;
        }

        /// <summary>
        /// Returns a BillAddress element only when QBEntity's runtime type name is exactly
        /// FieldAddr; a subclass or any other type yields null, and no bill address is sent. When
        /// built, all seven child elements are added, each value passed through ParseString with
        /// its own fixed per-field length argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlElement ConstructBillAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement billAddr = null;
            if (builderContext.QBEntity != null && builderContext.QBEntity.GetType().Name.Equals("FieldAddr"))
            {
                FieldAddr fieldBillAddr = (FieldAddr)builderContext.QBEntity;
                billAddr = xmlDoc.CreateElement("BillAddress");
                billAddr.AppendChild(xmlDoc.CreateElement("Addr1")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrLine1, 41);
                billAddr.AppendChild(xmlDoc.CreateElement("Addr2")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrLine2, 41);
                billAddr.AppendChild(xmlDoc.CreateElement("Addr3")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrLine3, 41);
                billAddr.AppendChild(xmlDoc.CreateElement("City")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrCity, 31);
                billAddr.AppendChild(xmlDoc.CreateElement("State")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrState, 21);
                billAddr.AppendChild(xmlDoc.CreateElement("PostalCode")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrPostalCode, 13);
                billAddr.AppendChild(xmlDoc.CreateElement("Country")).InnerText = BuilderUtils.ParseString(fieldBillAddr.AddrCountry, 31);
            }

            return billAddr;
        }

        /// <summary>
        /// Uses the same element layout and length arguments as the bill address, built from
        /// FieldShipAddr, and returns null when that is unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlElement ConstructShipAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement shipAddr = null;
            if (builderContext.FieldShipAddr != null)
            {
                FieldAddr fieldShipAddr = builderContext.FieldShipAddr;
                shipAddr = xmlDoc.CreateElement("ShipAddress");
                shipAddr.AppendChild(xmlDoc.CreateElement("Addr1")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrLine1, 41);
                shipAddr.AppendChild(xmlDoc.CreateElement("Addr2")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrLine2, 41);
                shipAddr.AppendChild(xmlDoc.CreateElement("Addr3")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrLine3, 41);
                shipAddr.AppendChild(xmlDoc.CreateElement("City")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrCity, 31);
                shipAddr.AppendChild(xmlDoc.CreateElement("State")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrState, 21);
                shipAddr.AppendChild(xmlDoc.CreateElement("PostalCode")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrPostalCode, 13);
                shipAddr.AppendChild(xmlDoc.CreateElement("Country")).InnerText = BuilderUtils.ParseString(fieldShipAddr.AddrCountry, 31);
            }

            return shipAddr;
        }

        /// <summary>
        /// Sends a CustomerMod that carries only the bill address, and returns true only when the
        /// reply status is OK. Without a FieldAddr on the context no request is sent and it returns
        /// false; a QBException also yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateEntity(BuilderContext builderContext, string listId)
        {

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            XmlElement CustomerModRq = xmlDoc.CreateElement("CustomerModRq");


            XmlElement CustomerMod = xmlDoc.CreateElement("CustomerMod");

            XmlElement BillAddr = ConstructBillAddress(xmlDoc, builderContext);
            string statusCode = null;
            if (BillAddr != null)
            {
                CustomerMod.AppendChild(BillAddr);
                CustomerModRq.AppendChild(CustomerMod);
                root.AppendChild(CustomerModRq);

                try
                {
                    var response = QBUpsertService.UpsertRecords(null, xmlDoc);
                    statusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, ElementConstants.CUSTOMER_MOD_RES_ELEMENT, ElementConstants.STATUS_CODE_ATTRIBUTE);
                }
                catch (QBService.QBException ex)
                {
                    LOG.Error("Cannot update customer :\"{0}\" | Txn No {1}", ex, builderContext.Name, builderContext.TxnNumber);
                    
                }
            }

            return statusCode == QBCommonConstants.STATUS_OK;
        }
    }
}
