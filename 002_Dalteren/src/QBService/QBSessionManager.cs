/*
 * Keeps one process-wide QuickBooks Desktop connection in static fields so any code can send qbXML
 * requests through the shared request processor and session ticket. OpenQBConnection creates the
 * processor, opens the connection, and begins a session on the stored company file with a bounded
 * wait. It then settles on a qbXML version by querying host details and falling back through other
 * versions, and makes at most two attempts. Failure text is turned into a user message through the
 * errorMessage table. Callers set the app id and file path first, then read RequestProcessor,
 * Ticket and MaxVersion, and finish with CloseQBConnection or EndSession.
 */
using QBDTService.RequestProcessor;
using Dalteren.Common;
using QBXMLRP2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Management;
using Dalteren.PRIVERIO;
using System.Xml;
using System.Runtime.CompilerServices;

namespace QBService
{
    /// <summary>
    /// Singleton class to hold the Request Processor and Session Ticket
    /// so that any code with in the application can talk to QuickBooks
    /// </summary>
    public class QBSessionManager
    {
        #region Members

        /// <summary>
        /// Created by OpenQBConnection each time it starts a new session; the RequestProcessor
        /// property's setter is empty, so only that assignment changes it.
        /// </summary>
        static IRequestProcessor requestProcessor = null;
        /// <summary>
        /// Null until BeginSession returns; OpenQBConnection treats null or empty as "no session"
        /// and starts a new one, and the close methods reset it to null.
        /// </summary>
        static string ticket = null;
        /// <summary>
        /// Raw qbXML version chosen in OpenQBConnection; ClearAllMessageSets reads this field
        /// directly, while the MaxVersion property normalizes it on read.
        /// </summary>
        static string maxVersion;
        /// <summary>
        /// Version set through SetUserQbVersion; when it is not empty, OpenQBConnection uses it in
        /// place of the version list reported by QuickBooks.
        /// </summary>
        static string userMaxVersion = null;
        static Boolean errorRecoveryStatus;
        
        /// <summary>
        /// Path handed to BeginSession; set by OpenQBConnection(string) and reset to an empty
        /// string by both close methods.
        /// </summary>
        static string companyFile = "";
        static string country;
        static bool multiUserMode = false;
        /// <summary>
        /// Passed as the first argument of OpenConnection2 on every attempt, so SetAppID must be
        /// called before OpenQBConnection to take effect.
        /// </summary>
        static string appID = "";
        static QBFileMode mode = QBFileMode.qbFileOpenDoNotCare;

        static SystemLogger LOG = SystemLogger.getLogger(typeof(QBSessionManager));
        #endregion

        #region Public Properties
        public static String ERFileGroupId = "Enterprise";
        public static object syncLock = new object();
        /// <summary>
        /// Indicates whether this connection should be in multi user mode
        /// by default the connection will be in single user mode to force
        /// other users out of quickbooks.
        /// </summary>
        public static bool MultiUserMode
        {
            // NoInlining keeps the JIT from inlining each of these accessors and methods, so every
            // call goes through a real method body.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return multiUserMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { multiUserMode = value; }
        }
        /// <summary>
        /// Plain stored flag with no effect on the connection logic in this class.
        /// </summary>
        public static bool ErrorRecoveryStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return errorRecoveryStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { errorRecoveryStatus = value; }
        }
        /// <summary>
        /// Accesses the Request Processor so that message requests can be sent
        /// to QuickBooks
        /// </summary>
        public static IRequestProcessor RequestProcessor
        {
            // Returns the processor built by the last OpenQBConnection; it is null before the
            // first call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return requestProcessor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { }
        }
        /// <summary>
        /// Session Ticket used for all communcation with QuickBooks if the Ticket
        /// is null then OpenConnection has not been called
        /// </summary>
        public static string Ticket
        {
            // Callers pass this ticket with every ProcessRequest call; a null value means no
            // session is open.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ticket; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { }
        }
        /// <summary>
        /// Version that this sample will send messages down to QuickBooks as
        /// </summary>
        public static string MaxVersion
        {
            // Normalizes the stored version on each read and writes the result back into the
            // field, so later direct reads of maxVersion see the normalized text.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!String.IsNullOrEmpty(maxVersion))
                {
                    Double doubleVersion = 13;
                    maxVersion = maxVersion.Trim();
                    // TryParse overwrites the starting value; for example "13.0" parses to 13 and
                    // is returned trimmed as "13.0".
                    if (Double.TryParse(maxVersion, out doubleVersion))
                    {
                        // Any parsed value of 15 or more is clamped, so "15.0" or "16.0" becomes
                        // "8.0", while "14.0" is kept.
                        if (doubleVersion >= 15)
                        {
                            maxVersion = "8.0";
                        }
                        return maxVersion;
                    }
                    else
                    {
                        // Text that is not a number, such as "abc", is logged and replaced with
                        // "8.0".
                        LOG.Error("Error Maximum Quickbooks Version Is :" + maxVersion);
                        maxVersion = "8.0";
                        return maxVersion;
                    }
                }
                else
                {
                    // Null or empty is returned as it is, with no default applied.
                    return maxVersion;
                }
            }            
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { }
        }

        /// <summary>
        /// Returns the name of the company file that has been opened
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConnectedCompanyFile()
        {
            // Asks QuickBooks for the file name only while a session ticket exists; with no ticket
            // the result is null.
            if (ticket != null)
            {
                return requestProcessor.GetCurrentCompanyFileName(ticket);
            }
            else
                return null;
        }

        /// <summary>
        /// Country of the company file that has been opened
        /// </summary>
        public static string Country
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The getter maps every input into one of three codes: null or empty gives "US",
                // "ca" gives "CA", and any other code such as "au" gives "UK".
                if (String.IsNullOrEmpty(country))
                    return "US";
                else
                {
                    var tempCountry = country.ToUpper();
                    if (tempCountry != "US" && tempCountry != "CA" && tempCountry != "UK")
                        return "UK";
                    else
                        return tempCountry;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stores the raw value; the getter normalizes it on each read.
                country = value;
            }
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Allows the developer to change the appid that connects to QuickBooks
        /// </summary>
        /// <param name="id"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAppID(string id)
        {
            // Only stores the id; it is used the next time OpenQBConnection calls OpenConnection2.
            appID = id;
        }
        /// <summary>
        /// Opens a connection to QuickBooks and begins a session on a company file.
        /// </summary>
        /// <param name="filePath">Full path to the company file</param>
        /// <returns>"OK" if it successfully opened a session, otherwise an error message</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String OpenQBConnection(string filePath)
        {
            // Stores the path first because the parameterless overload reads companyFile when it
            // begins the session.
            companyFile = filePath;
            return OpenQBConnection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetUserQbVersion(string version)
        {
            // Stored for the next OpenQBConnection; an already open session keeps its version.
            userMaxVersion = version; 
        }

        /// <summary>
        /// Opens a connection to QuickBooks and begin a session on a company file.
        /// </summary>
        /// <returns>"OK" if it successfully opens a session, otherwise an error message</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String OpenQBConnection()
        {            
            // Stays "OK" when a session already exists, so a repeat call does nothing and still
            // reports success.
            String status = "OK";
            // A ticket already present means a session is open, so everything below is skipped.
            if(String.IsNullOrEmpty( ticket))
            {
                /*create request processor object*/
                try
                {
                    // If the full processor cannot be constructed, the error is logged and the
                    // basic processor is used instead, so the code below always has a processor.
                    requestProcessor = new RequestProcessor();
                }
                catch (Exception exc)
                {
                    LOG.Error(exc);
                    requestProcessor = new RequestProcessorBasic();
                }

                // Allows two attempts: each failure below lowers the count, so 2 becomes 1 for a
                // second try and then 0, which ends the loop.
                int retryTime = 2;
                while(retryTime > 0)
                {
                    try
                    {
                        // Connects to the local QuickBooks Desktop under the stored app id; this
                        // is repeated on each attempt because a failed attempt closes the
                        // connection.
                        requestProcessor.OpenConnection2(appID, ServiceFactory.AppName, QBXMLRPConnectionType.localQBD);
                        // BeginSession runs on a worker task so the wait below can be bounded. On
                        // timeout the task is not cancelled, but its result is not kept as the ticket.
                        Task<string> openConnectionTask = Task.Factory.StartNew(() => requestProcessor.BeginSession(companyFile, QBFileMode.qbFileOpenDoNotCare));

                        // Waits at most 120000 ms, that is two minutes; the thrown QBException is
                        // caught below like any other connection error.
                        if (!openConnectionTask.Wait(120000))
                        {
                            throw new QBException("Connection timed out waiting for ticket.  Response may have been too large to deliver. Please  refine at least one of the report filters.");
                        }
                        // The ticket is stored before the version is chosen, so a failure in the
                        // steps below leaves a session that the catch block ends.
                        ticket = openConnectionTask.Result;
                        #region 

                        Dalteren.PRIVERIO.HostInfo info = null;
                        // Without a user override, the supported version list comes from a first
                        // host query and its last entry is taken.
                        if (string.IsNullOrEmpty(userMaxVersion))
                        {
                            info = QBCompanyService.FetchHostDetails("ERPConsole");
                            string[] versions = info.SupportedQBXMLVersion.ToArray();
                            maxVersion = versions[versions.Length - 1];
                            // Version text is checked by substring: with a list ending "13.0",
                            // "14.0", "16.0", the "16" check moves to "14.0" and the "14" check
                            // then moves to "13.0"; an index outside the array throws into the
                            // outer catch as a failed attempt.
                            if (maxVersion.Contains("16"))
                            {
                                maxVersion = versions[versions.Length - 2];
                            }
                            // A last entry containing "14" moves straight to the entry three from
                            // the end, skipping the one before it.
                            if (maxVersion.Contains("14"))
                            {
                                maxVersion = versions[versions.Length - 3];
                            }
                        }
                        else
                        {
                            // The user's version is taken as given and only checked by the host
                            // query below.
                            maxVersion = userMaxVersion;
                        }


                        // Records whether any host query with a candidate version has succeeded;
                        // it decides both the fallback loop and the final status.
                        bool hostQueryOk = false;
                        try
                        {
                            // Queries host details with the chosen version; success keeps that
                            // version and skips both fallbacks.
                            info = QBCompanyService.FetchHostDetails(maxVersion);
                            hostQueryOk = true;
                        }
                        catch (Exception)
                        {
                            // On failure, the version list is taken from the open session instead
                            // and trimmed the same way as above.
                            string[] sessionVersions = (string[])requestProcessor.QBXMLVersionsForSession(ticket);
                            maxVersion = sessionVersions[sessionVersions.Length - 1];
                            if (maxVersion.Contains("16"))
                            {
                                maxVersion = sessionVersions[sessionVersions.Length - 2];
                            }
                            if (maxVersion.Contains("14"))
                            {
                                maxVersion = sessionVersions[sessionVersions.Length - 3];
                            }
                        }
                        if (!hostQueryOk)
                        {
                            // Candidates are tried in this order: the session-derived version,
                            // then "8.0", "7.1", "4.0" and "3.0"; the first that queries without
                            // error is kept.
                            string[] supportVersion = new string[] { maxVersion, "8.0", "7.1", "4.0", "3.0" };
                            foreach (string version in supportVersion)
                            {
                                try
                                {
                                    // The field is set before each try, so when every candidate
                                    // fails maxVersion is left at "3.0".
                                    maxVersion = version;
                                    info = QBCompanyService.FetchHostDetails(maxVersion);
                                    hostQueryOk = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    LOG.Error(ex);
                                }
                            }
                        }
                        // The outcome of the host queries sets the status, but either way the loop
                        // ends at the break below with the ticket still held.
                        if (hostQueryOk)
                        {
                            LOG.Error(string.Format("#DEBUG# QuickBooks Connetion Version{0}", maxVersion));
                            status = "OK";
                        }
                        else
                        {
                            // This failure does not retry or end the session; the caller only
                            // receives the message.
                            LOG.Error("##ERROR## Unable To Connect QuickBooks." );
                            status = "Cannot retrieve company file information from QuickBooks. Please ensure that QuickBooks is open and click Retry.";
                        }

                        #endregion
                    }
                    catch (Exception connectError)
                    {
                        // Handles any failure in the attempt, including the timeout above and an
                        // exception thrown from inside the first catch block.
                        LOG.Error( connectError);
                        LOG.Error(string.Format("##ERROR## Unable To Connect QuickBooks.Msg:{0}", connectError.Message));
                        // An inner message that matches a known code is returned at once, which
                        // skips the remaining attempt and the session cleanup below.
                        if (connectError.InnerException != null)
                        {
                            // Translation keeps the text after the first colon; for example
                            // "Error: ParseError" is looked up as "ParseError".
                            String msg = TranslateConnectionError(connectError.InnerException.Message);
                            if (msg != null)
                                return msg;
                        }

                        // A message that matches no known code is kept as it is, so the status
                        // stays an error message when the attempts run out.
                        status = TranslateConnectionError(connectError.Message) ?? connectError.Message;
                        // Counts this attempt; when the count reaches 0 the loop ends and the last
                        // status is returned.
                        retryTime--;
                        // A session begun before the failure is ended, so no stale ticket stays.
                        if (ticket != null)
                        {
                            try
                            {
                                requestProcessor.EndSession(ticket);
                            }
                            catch (Exception endSessionError)
                            {
                                LOG.Error(endSessionError);
                            }
                            ticket = null;
                        }
                        // The connection is closed so the next attempt can open it again from the
                        // start.
                        requestProcessor.CloseConnection();
                        // Pauses two seconds before the loop test, including after the last
                        // attempt.
                        Thread.Sleep(TimeSpan.FromSeconds(2));
                        continue;
                    }
                    // Reached only when the try block finishes without an exception, so one
                    // complete pass ends the loop whatever its status.
                    break;
                }
               
            }
            // Returns "OK", a translated message, or the raw exception text from the last failed
            // attempt.
            return status;
        }
        /// <summary>
        /// Closes connection to QB and ends the session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseQBConnection()
        {
            // With no ticket there is nothing to end, and only the file path is reset.
            if (ticket != null)
            {
                try
                {
                    // The ticket is cleared only after EndSession succeeds; if EndSession throws,
                    // CloseConnection is skipped and the catch block clears the ticket.
                    requestProcessor.EndSession(ticket);
                    ticket = null;
                    requestProcessor.CloseConnection();
                }
                catch (Exception ex)
                {
                    // The ticket is dropped even on failure, so the next OpenQBConnection starts a
                    // new session instead of reusing this one.
                    ticket = null;
                    LOG.Error(String.Format("##ERROR## Close Quickbooks connection.Msg:{0}", ex.Message));
                }
            }
            // Cleared in every case, so the parameterless OpenQBConnection will not reopen the
            // previous file until a path is set again.
            companyFile="";
        }
        //for forcing qbapp to end a session which does not response for a long time .
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static  void EndSession()
        {
            // Ends only the session and leaves the connection open; an exception from EndSession
            // leaves the ticket and file path in place.
            if (ticket != null)
            {
                requestProcessor.EndSession(ticket);
            }
            // The ticket is cleared even when none was set, so OpenQBConnection will begin a new
            // session next time.
            ticket = null;
            companyFile = "";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearAllMessageSets(string oldMessageSetID)
        {
            // Builds a request that has only a message-set header and no child requests, then
            // sends it on the current session; an open session must exist first.
            XmlDocument requestXmlDoc = new XmlDocument();
            requestXmlDoc.AppendChild(requestXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            // Uses the raw maxVersion field; for "13.0" and id "5" the XML is <?xml version="1.0"
            // encoding="utf-8"?><?qbxml version="13.0"?><QBXML><QBXMLMsgsRq responseMsgSetID="5"
            // onError="continueOnError" /></QBXML>.
            requestXmlDoc.AppendChild(requestXmlDoc.CreateProcessingInstruction("qbxml", "version=\"" + maxVersion + "\""));
            XmlElement qbXML = requestXmlDoc.CreateElement("QBXML");
            requestXmlDoc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = requestXmlDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("responseMsgSetID", oldMessageSetID);
            qbXMLMsgsRq.SetAttribute("onError", "continueOnError");
            // The response is not read or checked; only the debug line below records the call.
            requestProcessor.ProcessRequest(ticket, requestXmlDoc.OuterXml);
            LOG.Debug("<--clear all message sets-->");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string TranslateConnectionError(string exception)
        {
            // Maps a raw error message to user text with one lookup in errorMessage and returns
            // null when nothing matches.
            string[] tempStrings = exception.Split(':');
            // With a colon, the second piece is trimmed and used, so "a: b: c" gives "b"; without
            // one, the whole message is looked up exactly as it is.
            exception = tempStrings.Length > 1 ? tempStrings[1].Trim() : exception;
            // A value that is itself another key, such as the value stored for
            // CONNECT_BadAppVersion, is returned as that text because the lookup is not repeated.
            string status = errorMessage.Keys.Contains(exception) ? errorMessage[exception] : null;

            return status;
        }

        #endregion
        
        /// <summary>
        /// Maps error codes and message fragments to the user text that OpenQBConnection returns;
        /// the values that use string.Format read ServiceFactory.AppName once, when this static
        /// field is initialized.
        /// </summary>
        static Dictionary<string, string> errorMessage = new Dictionary<string, string>()
        {
            {
                "ParseError", "Incorrect format of QBXML request sent from Dalteren ERP Console. Please contact support@helpdesk.example and troubleshoot."
            },
            {
                "WrongMessageSet", "Too many Quickbooks messages open at one time. Please close/shut down all system processes and re-open Dalteren to try again or contact support@helpdesk.example."
            },
            {
                "IsRequired", "Please contact reseller/provider to open database for Dalteren Integration."
            },
            {
                "DBNotOpened", "Database is currently not open. Please contact reseller/provider to open database for Dalteren Integration."
            },
            {
                "WrongCOMObject", "Failed to connect to QuickBooks Desktop or get data request. Do you have Quickbooks installed and opened on the same machine where Dalteren Console is running? If not please troubleshoot. If yes, please contact support@helpdesk.example."
            },
            {
                "ApplicationNotFound", "Please contact reseller/provider to open database for Dalteren Integration."
            },
            {
                "DBAlreadyOpened", "Failed to get data request as QuickBooks Desktop database is already opened or being used by another system process. Please contact reseller/provider to open database for Dalteren Integration."
            },
            {
                "QBBlockingCall", "QuickBooks Desktop Pop-up Dialog Window – Access/Usage for QBSDK... You have requested that the application will respond to this dialog automatically. You should remove the check mark from 'Ask me this question again' and select 'Yes' and click 'OK', oterhwise Dalteren integration will not work properly. If you do not see this window or did not respond within 30 seconds 'QuickBooks Desktop Pop-up Window' will be forcefully closed and subsequently it will cause the pop-up window to temp ban Quickbooks SDK access for 3-5 minutes. Please refer to Step 6 in our troubleshooting guide."
            },
            {
                "SDKWrongMajorVersion", "Failed to get data request as QuickBooks connection inconsistency. Please restart your Dalteren Console and Quickbooks and try again. If the error persists, please contact support@helpdesk.example."
            },
            {
               "ERROR", "Failed to get access to QuickBooks. Please ensure that QuickBooks is open."
            },
            {
               "QuickBooks Load Exception, and or Not Launch Successfully", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "QuickBooks Load Exception, and or Not Launch Successfully", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "ApplicationIsBusy", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "ApplicationIsBusy", Dalteren.Common.ServiceFactory.AppName)
            },   
            {
                "Intuit Help - QuickBooksFtts Cannot Load File", "QuickBooksFtts Cannot Load File... You have requested that the application will respond to this dialog automatically. Please remove the check mark from 'Ask me this question again' and select 'Yes' and click 'OK'.Restart your QuickBooks and Dalteren Console and try the integration. If the problem parsists, please contact support@helpdesk.example" 
            },                             
            {
                "Intuit Help - wrongMajorVerionNumber", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "Intuit Help - wrongMajorVerionNumber", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "QBXML is without an XML declaration", "Incorrect format of QBXML request sent from Dalteren ERP Console. Please contact support@helpdesk.example and troubleshoot."
            },            
            {
                "E_ABORT", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "E_ABORT", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_MissingQBType", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "CONNECT_MissingQBType", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_NoQBAppInstalled", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "CONNECT_NoQBAppInstalled", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_BadAppVersion", "WrongCOMObject"
            },
            {
                "CONNECT_BadPath", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "CONNECT_BadPath", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_ServerTooNew", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "CONNECT_ServerTooNew", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_ServerTooOld", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "CONNECT_ServerTooOld", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "CONNECT_Server_ServerRefused", "Failed to connect to QuickBooks Desktop or get data request. Do you have Quickbooks installed and opened on the same machine where Dalteren Console is running? If not please troubleshoot. If yes, please contact support@helpdesk.example."
            },
            {
                "CONNECT_Server_ServerBad", "Failed to connect to QuickBooks Desktop or get data request. Do you have Quickbooks installed and opened on the same machine where Dalteren Console is running? If not please troubleshoot. If yes, please contact support@helpdesk.example."
            },
            {
                "Customer is missing from Dalteren ERP", "ApplicationNotFound"
            },
            {
                "Vendor is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "Account is missing from Dalteren ERP", string.Format("Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {0} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose ümain file >> Prepares for >> Third-Party Access >>{0}",Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "QuickBooks doesn’t have a transaction from Dalteren that you are trying to change", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "Class is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "Tax Group is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "QBXMLRP2.RequestProcessor", "IsRequired"
            },
            {
                "Payment Term is missing from Dalteren ERP", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },
            {
                "Payment Method is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "Item Product is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },  
            {
                "AccountsPayable and Accounts Payable do not connect", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },     
            {
                "Bill Credit is missing from Dalteren ERP", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },  
            {
                "Bill is missing from Dalteren ERP", string.Format("{0}: Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks -> choose ümain file -> Prepares for -> Third-Party Access -> {1}.", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },  
            {
                "Inventory Assembly Item Product is missing from Dalteren ERP", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },  
            {
                "Finance Charge Item is missing from Dalteren ERP", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },  
            {
                "Inventory Item Product is missing from Dalteren ERP", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },  
            {
                "PurchaseOrder and Purchase Order do not connect", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },  
            {
                "Journal Entry is missing from Dalteren ERP", string.Format("{0}: Failed to get access to QuickBooks. Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks Desktop >> choose “Main file” >> Prepares for >> Third-Party Access >> {1}", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },  
            {
                "SalesReceipt and Sales Receipt do not connect", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },
            {
                "Invoice is missing from Dalteren ERP", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },
            {
                "Credit Memo is missing from Dalteren ERP", string.Format("{0}: Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks -> choose ümain file -> Prepares for -> Third-Party Access -> {1}.", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },    
            {
                "Return Authorization is missing from Dalteren ERP", string.Format("Failed to get data request and synchronize with QuickBooks. {0}", "Inventory Item Product is missing from Dalteren ERP")
            },  
            {
                "Customer and Vendor do not connect", string.Format("{0}: Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open and {1} permission is set to access QuickBooks by going to Quickbooks -> choose ümain file -> Prepares for -> Third-Party Access -> {1}.", "Payment Term is missing from Dalteren ERP", Dalteren.Common.ServiceFactory.AppName)
            },   
            {
                "PaymentVoucher and Payment Voucher do not connect", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            },   
            {
                "Receipt and Receive Payment do not connect", "Failed to get data request and synchronize with QuickBooks.  Please ensure that QuickBooks is open."
            }
        };
    }
}
