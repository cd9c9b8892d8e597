/*
 * Holds one QuickBooks connection per process in static fields. OpenQBConnection creates a request
 * processor, opens the connection, begins a session whose ticket marks the connection as open, and
 * picks the qbXML version that later requests are written in. While a ticket is set, further
 * OpenQBConnection calls return without reconnecting, so callers must call CloseQBConnection or
 * EndSession before switching company file. ClearAllMessageSets and ConnectedCompanyFile send
 * their work through the same processor and ticket, and connection failures are mapped through a
 * table of known messages to text meant for end users.
 */
namespace QBService
{
    using Dalteren.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Xml;
    using System.Threading;
    using System.Threading.Tasks;
    using QBDTService.RequestProcessor;
    using QBXMLRP2Lib;

    public partial class QBSessionManager
    {
        /// <summary>
        /// The processor used for every call. It is replaced by a new instance each time
        /// OpenQBConnection runs without a ticket.
        /// </summary>
        private static IRequestProcessor requestProcessor;
        /// <summary>
        /// Session ticket from BeginSession. A non-empty value is what OpenQBConnection treats as
        /// already connected, and it is set back to null by both close paths and after a failed
        /// attempt.
        /// </summary>
        private static string ticket;
        /// <summary>
        /// qbXML version chosen at connect time. ClearAllMessageSets reads it directly, while the
        /// MaxVersion getter reads it and may rewrite it.
        /// </summary>
        private static string maxVersion;
        /// <summary>
        /// Version set by SetUserQbVersion. When non-empty, it replaces the detected version as the
        /// first one probed.
        /// </summary>
        private static string userMaxVersion;
        private static bool errorRecoveryStatus;
        /// <summary>
        /// Path passed to BeginSession, where an empty string is passed as is if no path was set.
        /// Both close paths reset it to empty.
        /// </summary>
        private static string companyFile = "";
        private static string country;
        private static bool multiUserMode;
        private static string appID = "YOUR_APP_ID";
        private static QBFileMode mode = QBFileMode.qbFileOpenDoNotCare;
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(QBSessionManager));
        public static string ERFileGroupId = "GTGRP";
        public static Object syncLock = new Object();
        /// <summary>
        /// Maps raw connection messages to text for end users, matched exactly after
        /// TranslateConnectionError strips a prefix. It is built once at type initialization with
        /// ServiceFactory.AppName included, and keys must stay distinct because the initializer
        /// calls Add, which throws on a duplicate.
        /// </summary>
        private static Dictionary<String, String> errorMessage = new Dictionary<String, String>()
        {
            {"The application has not been authorized to access the QuickBooks company file.",
                "The '" + ServiceFactory.AppName + "' integration application is not yet authorized to access the QuickBooks File. " +
                "Please open or restore the QuickBooks company file, you may be prompted with a QuickBooks security dialog box." +
                " If so, then please select 'Yes, Always; allow access even if QuickBooks is not running'. No further action required"},
            {"QuickBooks could not open the company file that you specified. You may have selected a company file that is already open to another user. " +
                "Only single user access is supported in this sample. If no one else is accessing the company file, try selecting the file again" +
                " and, if you are prompted to do so, obtain 'Administrative' access to the file first.", "QuickBooks is unable to open the company file due to an existing configuration limitation. " +
                "Please check if there is any other technical issue or check with "+ServiceFactory.AppName+" Support Team for further assistance."},
            {"An unexpected error occurred.", "QuickBooks has encountered a configuration error that does not permit"+
                " to open the company file. This need to be corrected manually "+
                "(i.e.open the company file and follow the suggestion presented by QuickBooks)"},
            {"QuickBooks could not be started automatically for an unknown reason.", "“"+ServiceFactory.AppName+"” needs to initialize and synchronize with QuickBooks."+
                " QuickBooks needs to be switched on and open the company file which is configured in this system. Please click ‘OK’ to switch on and open QuickBooks." +
                " If you are not prompted with any messages for few minutes, please look for the QuickBooks window. "+
                "It may be in the background or currently minimized. Please make sure that the QuickBooks application is working before you click this OK button"},
            {"QuickBooks is not running, or the QuickBooks icon is not present in the system tray. Please start QuickBooks before running this sample.",
                "Please start QuickBooks before initializing synchronization to avoid further problems"},
            {"Another user is already connected in single-user mode. Close that instance of QuickBooks and try again.", "Another user has opened the company file in single-user mode."+
                " Wait and try again later"},
            {"No local versions of QuickBooks installed on your machine were found (Support for Enterprise Solutions v11.0 64-bit Edition is not yet available).",
                "QuickBooks version is not supported. Please make sure that the QuickBooks version is greater than or equal to R9 (2006 version) and it must be windows version that supports .NET 4.0"},
            {"IP/Domain Mismatch", "Please select the Web Connector Wizard to configure the user name and password settings from '"+ServiceFactory.AppName+" > File > Settings > General Settings' menu option."},
            { "IncorrectPassword", "'"+ServiceFactory.AppName+"' password does not match with the one configured in the QuickBooks service. Please perform a Web Connector Setup again." +
            " It will ask for the password for your " +ServiceFactory.AppName+ " account and perform password synchronize for future data syncrhonization to be smooth. "},
            { "The application does not have authorization to access the hosting computer.",
                "The '" + ServiceFactory.AppName + "' integration does not have authorization to access the host QuickBooks Desktop. " +
                "The host QuickBooks desktop is set to use the invalid QuickBooks administrative password. Please contact the service provider to update."},
            {  "The file open or create request the QuickBooks DB has not been logged in for the QB desktop being used to connect.", "QuickBooks is unable to open the company file due to an existing configuration limitation. " +
                "Please check if there is any other technical issue or check with "+ServiceFactory.AppName+" Support Team for further assistance."},
            { "The Company file that the QB is using is not configured. Please start QB and open the company file to configure it.",
            "QuickBooks is configured to open a different company file. Please open or restore the QuickBooks company file manually and initalize synchronization."},
            { "The session already exists and will affect the current action.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "The connection has been reset with no active company file.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "QuickBooks could not be switched to the multi-user access mode.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "The session has ended for an unknown reason.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "There is an opened session to this company file that is using QB. To connect to this company file, close QuickBooks and retry.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "An internal error occurred in QuickBooks.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "This file is already being used by a user on the network.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "Insufficient memory. The operation cannot be completed. Quit one or more applications to increase available memory and your computer will most likely restore itself to normal operations.", "The integration provider is not able to process this request at the moment.  Please wait for few minutes and check to see if the issue is resolved."},
            { "The user has QuickBooks in single user mode and there are open dialogs.", "QuickBooks encountered problem while trying to start integration. Please wait few minutes and click sync button again."},
            { "The QuickBooks version installed does not support one or more QBXML requests that were made.", "The QuickBooks version doesn't support this export request. " +
            "Please contact the "+ServiceFactory.AppName+" support team to ask the service provider to "+
            "move to a newer version of QuickBooks or to use the older PLC version of " +ServiceFactory.AppName+ " application."},
            { "The server timed out waiting for the operation to complete. Increase the HTTP timeout value used by the client.", "QuickBooks data connector is unable to export due to communication issue from the synchronization server."+
            " Please ask service provider to increase the timeout value in the client (QuickBooks host) and try again" },
            { "Could not restart QuickBooks (%s).", "QuickBooks data connector is not able to export data in this attemp. Please wait and try again later." },
        };
        public static bool MultiUserMode
        {
            get { return QBSessionManager.multiUserMode; }
            set { QBSessionManager.multiUserMode = value; }
        }
        public static bool ErrorRecoveryStatus
        {
            get { return QBSessionManager.errorRecoveryStatus; }
            set { QBSessionManager.errorRecoveryStatus = value; }
        }

        /// <summary>
        /// Returns null until OpenQBConnection has run once.
        /// </summary>
        public static IRequestProcessor RequestProcessor
        {
            get { return requestProcessor; }
            private set { }
        }

        public static string Ticket
        {
            get { return ticket; }
            private set { }
        }

        /// <summary>
        /// Normalises the stored version on read and writes the result back. " 13.0 " becomes
        /// "13.0", "15.0" or "16.0" becomes "14.0", and text that does not parse as a number is
        /// logged and replaced with "14.0". Null or empty is returned unchanged.
        /// </summary>
        public static string MaxVersion
        {
            get
            {
                if (!String.IsNullOrEmpty(maxVersion))
                {
                    double version = 13.0;
                    maxVersion = maxVersion.Trim();
                    bool valResult = Double.TryParse(maxVersion, out version);
                    if (valResult)
                    {
                        if (version >= 15.0)
                        {
                            //when there are validation issues with new version, then alter processing xml to use a lower version
                            maxVersion = "14.0";
                        }

                        return maxVersion;
                    }
                    else
                    {
                        LOG.Error("Unsupported QBVersion: " + maxVersion);
                        maxVersion = "14.0";
                        return maxVersion;
                    }
                }
                return maxVersion;
            }
            private set { }
        }

        /// <summary>
        /// Asks the processor for the open file name only while a ticket exists, and returns null
        /// otherwise.
        /// </summary>
        public static string ConnectedCompanyFile()
        {
            if (ticket != null)
                return requestProcessor.GetCurrentCompanyFileName(ticket);
            return null;
        }

        /// <summary>
        /// Null or empty yields "US". Other values are upper-cased, so "uk" gives "UK", and
        /// anything outside US, UK and CA, such as "fr", falls back to "CA".
        /// </summary>
        public static string Country
        {
            get
            {
                if (string.IsNullOrEmpty(country))
                {
                    return "US";
                }

                var countryCode = country.ToUpper();
                if (countryCode != "US" && countryCode != "UK" && countryCode != "CA")
                    return "CA";

                return countryCode;
            }
            set
            {
                country = value;
            }
        }

        /// <summary>
        /// The id is passed to OpenConnection2 on the next connect, so it must be set before
        /// OpenQBConnection to take effect.
        /// </summary>
        public static void SetAppID(string id)
        {
            appID = id;
        }

        /// <summary>
        /// Applications must call OpenQBConnection before using QuickBooks.
        /// </summary>
        /// <returns></returns>
        public static string OpenQBConnection(string filePath)
        {
            // The path is stored even when a ticket already exists, but in that case the call
            // below returns at once and the new path is used only after the session has been
            // ended.
            companyFile = filePath;
            return OpenQBConnection();
        }

        /// <summary>
        /// Set this before connecting. A non-empty value skips host detection and becomes the first
        /// version probed.
        /// </summary>
        public static void SetUserQbVersion(string version)
        {
            userMaxVersion = version;
        }

        public static string OpenQBConnection()
        {
            string result = QB_CONN_OK;
            // When a ticket is already present, nothing is opened and QB_CONN_OK is returned.
            if (string.IsNullOrEmpty(ticket))
            {
                try
                {
                    // If constructing the full processor throws, the error is logged and the basic
                    // processor is used for this connection instead.
                    requestProcessor = new RequestProcessor();
                }
                catch (Exception ee)
                {
                    LOG.Error(ee);
                    requestProcessor = new RequestProcessorBasic();
                }
                // Allows at most two attempts. Only the exception path decrements the counter,
                // while every path that completes the try block ends the loop with break.
                int i = 2;
                while (i > 0)
                {
                    try
                    {
                        requestProcessor.OpenConnection2(appID, ServiceFactory.AppName, QBXMLRPConnectionType.localQBD);

                        // BeginSession runs on a separate task so the wait below can put a bound
                        // on it. The ticket is taken from its result only after the wait succeeds.
                        Task<string> t = Task.Factory.StartNew(() => requestProcessor.BeginSession(companyFile, 
                            QBXMLRP2Lib.QBFileMode.qbFileOpenDoNotCare));
                        // Bounds the session start at 120 seconds (120000 ms). On timeout, the
                        // thrown QBException goes to the retry handler below like any other
                        // failure.
                        if (!t.Wait(120000))
                            throw new QBException("Waiting for connection session timeout,"
                                 + "check if QuickBooks is running with correct company file");
                        ticket = t.Result;

                        //different quickbooks can accept different quickbooks version
                        if (string.IsNullOrEmpty(userMaxVersion))
                        {
                            // Host details are fetched with the string "nocheck" in place of a
                            // version, and the last entry of the returned supported-version list
                            // is taken first.
                            var hostDetail = QBCompanyService.FetchHostDetails("nocheck");
                            string[] qbxmlVersionList = hostDetail.SupportedQBXMLVersion.ToArray();
                            maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 1];
                            // The second check sees the result of the first, so both can apply in
                            // turn. For a list ending "14.0", "15.0", "16.0", the last entry
                            // "16.0" steps to "15.0", which then steps to "14.0".
                            if (maxVersion.Contains("16"))
                            {
                                maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 2];
                            }
                            if (maxVersion.Contains("15"))
                            {
                                maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 3];
                            }
                        }
                        else
                        {
                            maxVersion = userMaxVersion;
                        }

                        bool hostQueryOk = false;
                        try
                        {
                            // A successful host query at the chosen version confirms it. On
                            // failure, the version is recomputed from the list reported for this
                            // session, using the same stepping rule.
                            var qbHostDetail = QBCompanyService.FetchHostDetails(maxVersion);
                            hostQueryOk = true;
                        }
                        catch (Exception ex)
                        {
                            string[] qbxmlVersionList = (string[])requestProcessor.QBXMLVersionsForSession(ticket);
                            maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 1];
                            if (maxVersion.Contains("16"))
                            {
                                maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 2];
                            }
                            if (maxVersion.Contains("15"))
                            {
                                maxVersion = qbxmlVersionList[qbxmlVersionList.Length - 3];
                            }
                        }
                        if (!hostQueryOk)
                        {
                            // Tries the current choice, then fixed older versions in order, and
                            // keeps the first one the host query accepts. If all fail, maxVersion
                            // is left at "10.0" and QB_CONN_ERR is returned.
                            string[] qbVersionArray = { maxVersion, "14.0", "13.0", "11.0", "10.0" };
                            foreach (string vvv in qbVersionArray)
                            {
                                try
                                {
                                    maxVersion = vvv;
                                    var qbHostDetail = QBCompanyService.FetchHostDetails(maxVersion);
                                    hostQueryOk = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    LOG.Error(ex);
                                }
                            }
                        }
                        // Reaching this point means a session was opened, so the loop ends whether
                        // or not a version was confirmed.
                        if (hostQueryOk)
                        {
                            LOG.Error(string.Format("Select {0} for host quickbooks",maxVersion));
                            result = QB_CONN_OK;
                        }
                        else
                        {
                            LOG.Error("Connect to quickbooks successfully");
                            result = QB_CONN_ERR;
                        }
                        break;
                    }
                    catch (Exception connectError)
                    {
                        LOG.Error(connectError);
                        LOG.Error(string.Format("Failed to connect to quickbooks,check your Web Connector Setup for Quickbooks POS, Exception={0}", connectError.Message));
                        // A known inner message is returned right away. This ends the retry loop
                        // without the session and connection cleanup that follows.
                        if (connectError.InnerException != null)
                        {
                            string translateMessage = TranslateConnectionError(connectError.InnerException.Message);
                            if (translateMessage != null)
                            {
                                result = translateMessage;
                                break;
                            }
                        }
                        // This holds the friendly text for the outer message, or the message itself
                        // when it is not in the table. Only the result of the last attempt is returned.
                        result = TranslateConnectionError(connectError.Message) ?? connectError.Message;
                        --i;
                        // Ends any session begun on this attempt and closes the connection, so the
                        // next attempt two seconds later starts from scratch. An EndSession
                        // failure is only logged, so the close still runs.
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
                        requestProcessor.CloseConnection();
                        Thread.Sleep(TimeSpan.FromSeconds(2));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applications can call CloseQBConnection when they are finished
        /// using QuickBooks.
        /// </summary>
        public static void CloseQBConnection()
        {
            // Without a ticket, neither the session nor the connection is touched, though the
            // company file is still cleared below.
            if (ticket != null)
            {
                try
                {
                    requestProcessor.EndSession(ticket);
                    // The ticket is cleared before CloseConnection, and the catch clears it as
                    // well if either call throws. In both cases the next OpenQBConnection starts a
                    // new session.
                    ticket = null;
                    requestProcessor.CloseConnection();
                }
                catch (Exception e)
                {
                    ticket = null;
                    LOG.Error(string.Format("Failed to close connection to quickbooks,exception={0}", e.Message));
                }
            }

            companyFile = "";
        }

        /// <summary>
        /// Unlike CloseQBConnection, this leaves the connection open and lets an EndSession
        /// exception propagate, in which case the ticket and company file stay set.
        /// </summary>
        public static void EndSession()
        {
            if (ticket != null)
            {
                requestProcessor.EndSession(ticket);
            }
            ticket = null;
            companyFile = "";
        }

        /// <summary>
        /// Needs an open session, since it uses the current ticket and the raw maxVersion field, so
        /// the 14.0 cap applies only if the MaxVersion getter has already rewritten it. With
        /// version "14.0" and id "7", the request is &lt;?xml version="1.0"
        /// encoding="utf-8"?&gt;&lt;?qbxml
        /// version="14.0"?&gt;&lt;QBXML&gt;&lt;ClearAllMessageSetsRq oldMsgSetID="7" requestID="1"
        /// /&gt;&lt;/QBXML&gt;, and the response is not read.
        /// </summary>
        public static void ClearAllMessageSets(string oldMessageSetID)
        {
            XmlDocument requestXmlDoc = new XmlDocument();
            requestXmlDoc.AppendChild(requestXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            requestXmlDoc.AppendChild(requestXmlDoc.CreateProcessingInstruction("qbxml", "version=\"" + maxVersion + "\""));
            XmlElement outer = requestXmlDoc.CreateElement("QBXML");
            requestXmlDoc.AppendChild(outer);
            XmlElement inner = requestXmlDoc.CreateElement("ClearAllMessageSetsRq");
            outer.AppendChild(inner);
            inner.SetAttribute("oldMsgSetID", oldMessageSetID);
            inner.SetAttribute("requestID", "1");
            requestProcessor.ProcessRequest(ticket, requestXmlDoc.OuterXml);
            LOG.Debug("Received remaining incomplete request ids from quickbooks successfully");
        }

        //Translate connection error

        private static string TranslateConnectionError(string exception)
        {
            // Keeps only the text after the first colon, so "Error: IncorrectPassword" is looked
            // up as "IncorrectPassword". With several colons only the second segment is used, and
            // text without a colon is looked up whole. Null comes back when no key matches
            // exactly, and both callers above test for it before falling back.
            String[] tmp = exception.Split(':');
            exception = tmp.Length > 1 ? tmp[1].Trim() : exception;
            var matchedError = errorMessage.Keys.Contains(exception) ? errorMessage[exception] : null;
            return matchedError;
        }
    }
}
