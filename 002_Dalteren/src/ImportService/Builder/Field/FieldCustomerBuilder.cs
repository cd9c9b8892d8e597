/*
 * Resolves a customer name from an import row to a QB list id and, when the import settings allow,
 * creates customers that do not exist yet. GetField calls FetchEntity, which checks the local
 * datastore first and then queries QB, caching any QB hit. If nothing is found, auto-create is on
 * and the lookup strategy is full name, trimmed full name or exact name, CreateFqnEntity walks the
 * colon-separated name from the top level down. It fetches or creates each level through
 * CreateEntity, passing the list id of the level above as parent. Errors from every step are
 * collected on the caller's BuilderContext rather than thrown.
 */
using System;
using System.Linq;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Xml.Serialization;
using QBService;
using System.Text.RegularExpressions;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// All members are static; the only shared state is the LOG logger, so calls for different rows
    /// do not affect each other through this class.
    /// </summary>
    class FieldCustomerBuilder : FieldEntityRefBuilder
    {
        // Create logger using the Log4net.
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerBuilder));

        /// <summary>
        /// Returns null when Name is empty; otherwise it returns a FieldRefEntity whose ListID may
        /// be empty. Callers learn of failure through the error added to builderContext, not
        /// through an exception or a null result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity field = null;

            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // Fetch the customer.
                field = FetchEntity(job, builderContext);
                // Creation is tried only after both the datastore and the QB lookup missed. Under
                // any other lookup strategy a miss is never auto-created and ends as
                // INVALID_CUSTOMER.
                if (string.IsNullOrEmpty(field.ListID) && job.JobContext.ImportSetting.AutoCreateCustomer)
                {
                    if ((LookUpStrategy.FULL_NAME == job.JobContext.ImportSetting.CustomerLookUpStrategy) ||
                        (LookUpStrategy.TRIMMED_FULLNAME == job.JobContext.ImportSetting.CustomerLookUpStrategy) ||
                        (LookUpStrategy.EXACT_NAME == job.JobContext.ImportSetting.CustomerLookUpStrategy))
                    {
                        // The empty fetched field is replaced by the hierarchy walk's result,
                        // which carries only ListID. Email, address and price level are therefore
                        // not set for a customer found or created here.
                        field = CreateFqnEntity(job, builderContext);
                    }
                }
            }

            // Name is tested first so that field, which is still null when Name is empty, is not
            // dereferenced in that case.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(field.ListID))
            {
                // An empty name maps to CUSTMER_EMPTY_NAME and an unresolved name maps to
                // INVALID_CUSTOMER. The same key indexes ErrorConstants.errors, so each key used
                // here needs an entry there.
                string Error_Key = string.IsNullOrEmpty(builderContext.Name) ? RuntimeConstants.CUSTMER_EMPTY_NAME : RuntimeConstants.INVALID_CUSTOMER;
                builderContext.CreateAndAddError(Error_Key, ImportService.Helper.ErrorConstants.errors[Error_Key], builderContext.FieldName, false);
            }
            return field;
        }

        /// <summary>
        /// This method fetches customer from database and if not found
        /// fetches from QB.
        /// </summary>
        /// <param name="job"></param>
        /// <param name="builderContext"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static FieldRefEntity FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            // Initialize result.
            FieldRefEntity field = new FieldRefEntity();

            // Get the import setting local reference.
            ImportSetting importSetting = job.JobContext.ImportSetting;
            // The customer type is written onto the passed context before the datastore lookup
            // reads it, replacing any type the context already held.
            builderContext.EntityType = EntityType.Customer.ToString();
            // Start with database as attempt here is to avoid same request going to QB every time.
            GenericEntityDetail entityDetail = ImportService.Helper.DBHelper.FetchEntity(builderContext, importSetting.CustomerLookUpStrategy);
            // A datastore row counts as a hit only with a non-empty ListID; a row without one
            // falls through to the QB query.
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
            {
                field.ListID = entityDetail.ListID;
                field.Addr = entityDetail.BillAddr;
                field.IsActive = entityDetail.IsActive;
                field.EmailAddr = entityDetail.EmailAddr;
                // The null-conditional leaves PriceLevelRef null when the cached row has no price
                // level reference.
                field.PriceLevelRef = entityDetail.PriceLevelRef?.ListID;

                // Only this datastore path fills Addr and IsActive; a customer found through QB
                // below returns without them.
                return field;
            }

            // At this point, we are unable to locate the
            // customer name in the DB. So call the QB.
            string response = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Customer, job);
            // The list id is read from the ListID tag of the raw response text. An empty result
            // means QB has no such customer.
            string listId = QbXmlUtils.ProcessResponseForTag(response, RuntimeConstants.QB_LIST_ID);

            // At this point, if the requested customer is available in QB,
            // we will keep it in the datastore.
            if (!string.IsNullOrEmpty(listId))
            {
                // The Customer node is deserialized only to read the email and price level; the
                // list id already comes from the tag lookup above.
                XmlSerializer serializer = new XmlSerializer(typeof(Customer));

                XmlReader reader = QbXmlUtils.GetXMLReader(response, RuntimeConstants.QB_CUSTOMER_NODE);
                // When the response has no customer node, customer is null and email and price
                // level stay unset.
                Customer customer = reader != null ? (Customer)serializer.Deserialize(reader.ReadSubtree()) : null;

                // Insert the value to the datastore.
                ImportService.Helper.DBHelper.Insert(new GenericEntityDetail(listId, EntityType.Customer.ToString(), builderContext.Name, builderContext.Name, null));

                // The cache row above stores builderContext.Name as both name and full name. The
                // returned field gets ListID, email and price level, but not the address or active
                // flag.
                field.ListID = listId;
                field.EmailAddr = customer?.Email;
                field.PriceLevelRef = customer?.PriceLevel?.ListID;
            }
            else
            {
                // A miss is logged only at debug level. The empty ListID returned is what drives
                // auto-create or the error in GetField.
                LOG.Debug(RuntimeConstants.QUICKBOOKS_ENTITY_NOT_FOUND, builderContext.Name, builderContext.TxnNumber);
            }

            return field;
        }


        /// <summary>
        /// Makes sure every level of a colon-separated customer path exists, parent first, and
        /// returns the deepest level's list id. For "A:B:C" where A exists and B does not, A's id
        /// is fetched, B is created under A, then C is looked up and, if missing, created under B.
        /// If a level cannot be resolved, the loop stops and that level's empty or null id is
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static FieldRefEntity CreateFqnEntity(ImportJob job, BuilderContext builderContext)
        {
            // Need to read the customer's Fully-Qualified Name.
            string name = builderContext.Name;

            // Stripping outer colons keeps Split from producing empty first or last segments, so
            // ":A:B:" is handled as "A:B".
            name = name.Trim(':');
            // Replace :: with : so that each colon separates one level.
            // A single : is left as it is.
            name = Regex.Replace(name, @"(::|:)", @":");

            // Starts empty so the top level is created with no ParentRef; CreateEntity adds the
            // parent element only for a non-empty ParentRef.
            string listId = "";
            string[] customerNames = name.Split(':');

            // Get the hierarchy index of the fully qualified name
            string[] hierarchyIndex = FqnHierarchyIndex(name);

            // Loop through the stack from the top.
            for (int count = 0; count < customerNames.Length; count++)
            {
                // Each level gets its own context, keyed by hierarchyIndex[count], which is
                // indexed in step with the short segments in customerNames.
                BuilderContext builderCtx = new BuilderContext(hierarchyIndex[count], builderContext.TxnNumber, false);
                builderCtx.FieldName = builderContext.FieldName;
                // The field name, mandatory flag and line number are copied so that errors
                // recorded on the child context point at the original field and row.
                builderCtx.isMandatoryField = builderContext.isMandatoryField;
                builderCtx.LineNumber = builderContext.LineNumber;
                FieldRefEntity finalEntity = FetchEntity(job, builderCtx);
                if (string.IsNullOrEmpty(finalEntity.ListID))
                {
                    // ParentRef is the id of the level above, either found or created in the
                    // previous pass. On the first pass it is empty.
                    builderCtx.ParentRef = listId;
                    // Currency, bill address entity, ship address, email and phone from the
                    // original row go to every level that has to be created, not only the last
                    // one.
                    builderCtx.Currency = builderContext.Currency;
                    builderCtx.QBEntity = builderContext.QBEntity;
                    builderCtx.FieldShipAddr = builderContext.FieldShipAddr;
                    builderCtx.Email = builderContext.Email;
                    builderCtx.Phone = builderContext.Phone;
                    // Only the short segment is sent as the name; the parent link supplies the
                    // hierarchy. The full path goes to FullName for the cache.
                    builderCtx.Name = customerNames[count];
                    builderCtx.FullName = hierarchyIndex[count];
                    // If creation fails, listId becomes null and no further level is created.
                    listId = CreateEntity(job, builderCtx);
                }
                else
                {
                    // An existing level supplies the parent id for the next level without sending
                    // a create request.
                    listId = finalEntity.ListID;
                }
                // Child errors are merged on every pass, so errors from any level reach the caller
                // even when the loop breaks early.
                builderContext.AppendExecutionError(builderCtx.ExecutionErrors);
                if (string.IsNullOrEmpty(listId))
                    break;
            }
            // Only ListID is returned, so the caller's empty-id check in GetField decides whether
            // an error is raised.
            return new FieldRefEntity()
            {
                ListID = listId
            };

        }

        /// <summary>
        /// Builds a CustomerAdd request from the context and sends it through QBUpsertService. It
        /// returns the new list id only when QB reports OK; every other outcome logs, records an
        /// error on the context and returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            // Create the XML Document object.
            XmlDocument xmlDoc = new XmlDocument();
            // The envelope is prepared for QBSessionManager.MaxVersion; the request element is
            // appended into it after the customer node is complete.
            XmlElement nodeQBXMLMsgs = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // CustomerAddRq
            XmlElement nodeRqType = xmlDoc.CreateElement(RuntimeConstants.CUST_ADD_RQ);

            // CustomerAddRq/CustomerAdd
            XmlElement nodeEntity = xmlDoc.CreateElement(RuntimeConstants.CUST_ADD);

            // The trimmed name is passed to ParseString with the customer name length limit from
            // EntityMetaData. The result is used as the name, the company name and the source of
            // the first and last names.
            string customerName = BuilderUtils.ParseString(builderContext.Name?.Trim(), EntityMetaData.NameLength(EntityType.Customer));

            // Add the Customer/Name.
            nodeEntity.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, RuntimeConstants.CUST_NAME, customerName));

            if (!string.IsNullOrEmpty(builderContext.ParentRef))
            {
                nodeEntity.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, RuntimeConstants.CUST_PARENT, RuntimeConstants.QB_LIST_ID, builderContext.ParentRef));
            }

            nodeEntity.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, RuntimeConstants.CUST_COMPANY_NAME, customerName));

            // For example, "Jane Ann Doe" gives first name "Jane" and last name "Ann Doe", while a
            // single word gives only a first name.
            string[] names = customerName.Split(' ');
            string firstName = names.Length >= 1 ? names[0] : string.Empty;
            nodeEntity.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, RuntimeConstants.CUST_FIRST_NAME, firstName));

            if (names.Length > 1)
            {
                names = names.Skip(1).ToArray();
                string lastName = string.Join(RuntimeConstants.SPACE_STRING, names);
                nodeEntity.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc,
                    RuntimeConstants.CUST_LAST_NAME, lastName));
            }

            // Billing Address.
            XmlElement nodeBillAddress = ConstructBillAddress(xmlDoc, builderContext);
            // Each address element is added only when its builder returned one.
            if (nodeBillAddress != null) nodeEntity.AppendChild(nodeBillAddress);

            // Shipping Address.
            XmlElement nodeShipAddress = ConstructShipAddress(xmlDoc, builderContext);
            if (nodeShipAddress != null) nodeEntity.AppendChild(nodeShipAddress);

            if (!string.IsNullOrEmpty(builderContext.Phone))
            {
                nodeEntity.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, RuntimeConstants.CUST_PHONE, builderContext.Phone));
            }

            if (!string.IsNullOrEmpty(builderContext.Email))
            {
                nodeEntity.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, RuntimeConstants.CUST_EMAIL, builderContext.Email));
            }

            // Currency is resolved with a fresh context, so the currency lookup's errors are not
            // appended to this context. If no currency list id comes back, the request is sent
            // without CurrencyRef.
            if (!string.IsNullOrEmpty(builderContext.Currency))
            {
                BuilderContext builderCtx = new BuilderContext();
                string currencyListId = FieldCurrencyBuilder.GetField(job, builderCtx.Init(builderContext.Currency, null, string.Empty, isEnableAutoCalc: false))?.ListID;

                if (!string.IsNullOrEmpty(currencyListId))
                {
                    nodeEntity.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, RuntimeConstants.CURRENCY_REF, RuntimeConstants.QB_LIST_ID, currencyListId));
                }
            }
            nodeRqType.AppendChild(nodeEntity);
            nodeQBXMLMsgs.AppendChild(nodeRqType);

            string response = null;
            // A QBException is only logged. The response stays null and is still passed to the
            // status check below.
            try
            {
                response = QBUpsertService.UpsertRecords(null, xmlDoc);
            }
            catch (QBException ex)
            {
                LOG.Error(RuntimeConstants.QUICKBOOKS_ERROR, ex, builderContext.Name, builderContext.TxnNumber);
            }
            // The status is read from the statusCode attribute of the CustomerAddRs element.
            string statusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, RuntimeConstants.CUST_ADD_RS, RuntimeConstants.QB_STATUS_CODE);

            string entityListId = null;
            
            // Check the status code and act on the response.
            if (string.IsNullOrEmpty(statusCode) || ((statusCode != RuntimeConstants.QB_STATUS_OK) &&
                                                     (statusCode != RuntimeConstants.CUST_ADD_RS_STATUS_EXISTS) &&
                                                     (statusCode != RuntimeConstants.CUST_ADD_RS_STATUS_INSUFFICIENT_ACCESS))
                                                 )                                                 
            {
                LOG.Error(RuntimeConstants.QUICKBOOKS_CREATE_ENTITY_STATUSCODE, new Exception(response), builderContext.Name, builderContext.TxnNumber);
                builderContext.CreateAndAddError(RuntimeConstants.QUICKBOOKS_ERROR_STATUS, ImportService.Helper.ErrorConstants.errors[RuntimeConstants.QUICKBOOKS_ERROR_STATUS] + builderContext.Name, builderContext.FieldName, false);
            }
            else if (statusCode == RuntimeConstants.CUST_ADD_RS_STATUS_EXISTS)
            {
                LOG.Error(RuntimeConstants.CUST_ADD_NAME_IN_USE, new Exception(response), builderContext.Name, builderContext.TxnNumber);

                // customerName differs from Name when ParseString changed it, for example by
                // shortening it. The in-use message is used only when the sent name equals the
                // given name; otherwise the invalid-entity message is used.
                string exMessage = builderContext.Name == customerName ? RuntimeConstants.CUST_ADD_RS_EX_INUSE :
                    string.Format(RuntimeConstants.INVALID_ENTITY, RuntimeConstants.QB_CUSTOMER_NODE);

                // Errors during entity creation are considered as an error for billing entries.
                builderContext.CreateAndAddError(RuntimeConstants.QUICKBOOKS_ERROR_STATUS, exMessage + builderContext.Name, builderContext.FieldName, false);
            }
            else if (statusCode == RuntimeConstants.CUST_ADD_RS_STATUS_INSUFFICIENT_ACCESS)
            {
                LOG.Error(RuntimeConstants.CUST_ADD_INSUFFICIENT_ACCESS, new Exception(response), builderContext.Name, builderContext.TxnNumber);
                // Errors during entity creation are considered as an error for billing entries.
                string exMessage = RuntimeConstants.INSUFFICIENT_ACCESS_RIGHTS;
                // This is the only error in this method created with true as its last argument.
                builderContext.CreateAndAddError(RuntimeConstants.CUST_ADD_RQ_INSUFFICIENT_ACCESS_RIGHT, exMessage, builderContext.FieldName, true);
            }
            else if (statusCode != RuntimeConstants.CUST_ADD_RS_STATUS_EXISTS)
            {
                // With the branches above, this is reached only for an OK status.
                LOG.Debug(RuntimeConstants.QUICKBOOKS_CREATE_ENTITY_SUCCESS, builderContext.Name, builderContext.TxnNumber);

                // Extract the list id from the response.
                entityListId = QbXmlUtils.ProcessResponseForTag(response, RuntimeConstants.QB_LIST_ID);
                // The new customer is recorded in the job's execution data under the transaction
                // number. It is then cached with both the short Name and the FullName of this
                // level.
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Customer, entityListId));
                //Insert the value to the datastore.
                ImportService.Helper.DBHelper.Insert(new GenericEntityDetail(entityListId, EntityType.Customer.ToString(), builderContext.Name, builderContext.FullName, null));
            }

            // Null unless the create succeeded, which makes the caller's loop stop at this level.
            return entityListId;
        }

        /// <summary>
        /// This will build the bill address element from the address in the builder context.
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="builderContext"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static XmlElement ConstructBillAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement nodeBillAddress = null;
            // The bill address comes from QBEntity only when its runtime type name equals
            // QB_FIELD_ADDR. Any other entity gives null, and no BillAddr element is sent.
            if (builderContext.QBEntity != null && builderContext.QBEntity.GetType().Name.Equals(RuntimeConstants.QB_FIELD_ADDR))
            {
                FieldAddr fieldAddr = (FieldAddr)builderContext.QBEntity;
                nodeBillAddress = xmlDoc.CreateElement(RuntimeConstants.CUST_BILLADDR);
                // Each part goes through ParseString with its own maximum: 41 for address lines,
                // 31 for city and country, 21 for state and 13 for postal code. All seven elements
                // are appended even when a source value is empty.
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE1)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine1, 41);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE2)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine2, 41);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE3)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine3, 41);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_CITY)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrCity, 31);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_STATE)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrState, 21);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_POSTAL_CODE)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrPostalCode, 13);
                nodeBillAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_COUNTRY)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrCountry, 31);
            }
            return nodeBillAddress;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static XmlElement ConstructShipAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement nodeShipAddress = null;
            // The ship address is read from FieldShipAddr directly, with the same per-field limits
            // as the bill address.
            if (builderContext.FieldShipAddr != null)
            {
                FieldAddr fieldAddr = builderContext.FieldShipAddr;
                nodeShipAddress = xmlDoc.CreateElement(RuntimeConstants.CUST_SHIPADDR);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE1)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine1, 41);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE2)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine2, 41);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_LINE3)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrLine3, 41);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_CITY)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrCity, 31);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_STATE)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrState, 21);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_POSTAL_CODE)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrPostalCode, 13);
                nodeShipAddress.AppendChild(xmlDoc.CreateElement(RuntimeConstants.QB_ADDR_COUNTRY)).InnerText = BuilderUtils.ParseString(fieldAddr.AddrCountry, 31);
            }
            return nodeShipAddress;
        }


        /// <summary>
        /// This will send a request to update the customer's bill address.
        /// </summary>
        /// <param name="builderContext"></param>
        /// <param name="listId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool UpdateEntity(BuilderContext builderContext, string listId)
        {
            // Create the XML Document object.
            XmlDocument xmlDoc = new XmlDocument();
            // The modify request carries only the bill address. When ConstructBillAddress returns
            // null, nothing is sent and statusCode stays null.
            XmlElement nodeQBXMLMsgs = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // CustomerModRq
            XmlElement nodeRqType = xmlDoc.CreateElement(RuntimeConstants.CUST_MOD_RQ);

            // CustomerModRq/CustomerMod
            XmlElement nodeEntity = xmlDoc.CreateElement(RuntimeConstants.CUST_MOD);

            // Billing Address.
            XmlElement nodeBillAddress = ConstructBillAddress(xmlDoc, builderContext);
            string statusCode = null;
            if (nodeBillAddress != null)
            {
                nodeEntity.AppendChild(nodeBillAddress);

                nodeRqType.AppendChild(nodeEntity);
                nodeQBXMLMsgs.AppendChild(nodeRqType);

                try
                {
                    string response = QBUpsertService.UpsertRecords(null, xmlDoc);
                    statusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, RuntimeConstants.CUST_MOD_RS, RuntimeConstants.QB_STATUS_CODE);
                }
                catch (QBException ex)
                {
                    LOG.Error(RuntimeConstants.QUICKBOOKS_ERROR, ex, builderContext.Name, builderContext.TxnNumber);
                }

            }
            // True only for an OK status in CustomerModRs. A QBException or a missing address
            // leaves statusCode null, which gives false.
            return (statusCode == RuntimeConstants.QB_STATUS_OK);
        }

    }
}
