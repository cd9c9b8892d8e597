/*
 * Two thin adapters expose a QuickBooks qbXML COM request processor through IRequestProcessor.
 * Each creates its COM object from a fixed class ID and forwards every call unchanged.
 * RequestProcessor drives the RequestProcessor3 interface and RequestProcessorBasic drives
 * RequestProcessor2; otherwise their members match. Callers open a connection, begin a session to
 * get a ticket, pass that ticket to the session calls, then end the session and close the
 * connection. Nothing is caught here, so COM failures reach the caller as exceptions.
 */
using System;
using System.Runtime.InteropServices;
using log4net;
using QBXMLRP2Lib;
using QBService;
using Dalteren.Common;

namespace QBDTService.RequestProcessor
{
    public class RequestProcessor : IRequestProcessor
    {
        private RequestProcessor3 m_requestProcessor;
        

        public RequestProcessor()
        {
            // Activator.CreateInstance throws if no COM class is registered under this ID, and the
            // cast throws if the object lacks RequestProcessor3.
            m_requestProcessor = (RequestProcessor3)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("78EDA4EF-E930-450d-94DD-8D52399863D7")));
        }

        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref)
        {
            m_requestProcessor.OpenConnection2(appID, appName, connPref);
        }

        public void CloseConnection()
        {
            m_requestProcessor.CloseConnection();

        }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            // The returned ticket identifies the session and must be passed to ProcessRequest,
            // GetCurrentCompanyFileName, QBXMLVersionsForSession and EndSession.
            string ticket = m_requestProcessor.BeginSession(qbFileName, reqFileMode);
             
            return ticket;
        }

        public void EndSession(string ticket)
        {
            m_requestProcessor.EndSession(ticket);
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            string outputXML = m_requestProcessor.ProcessRequest(ticket, inputRequest);

            return outputXML;
        }

        public string GetCurrentCompanyFileName(string ticket)
        {
            string filename = m_requestProcessor.GetCurrentCompanyFileName(ticket);

            return filename;           
        }

        public Array QBXMLVersionsForSession(string ticket)
        {
            // Reads the processor's indexed property, using the ticket as the index.
            Array arr = m_requestProcessor[ticket];

            return arr;
        }
    }

    public class RequestProcessorBasic : IRequestProcessor
    {
        private RequestProcessor2 m_requestProcessor;
        


        public RequestProcessorBasic()
        {
            // Created the same way as in RequestProcessor, but from a different class ID and cast
            // to RequestProcessor2.
            m_requestProcessor = (RequestProcessor2)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("51C4E09D-853E-43F7-A027-730BE4C0C344")));

        }

        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref)
        {
            m_requestProcessor.OpenConnection2(appID, appName, connPref);
        }

        public void CloseConnection()
        {
            m_requestProcessor.CloseConnection();

        }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            string ticket = m_requestProcessor.BeginSession(qbFileName, reqFileMode);

            return ticket;
        }

        public void EndSession(string ticket)
        {
            m_requestProcessor.EndSession(ticket);
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            string outputXML = m_requestProcessor.ProcessRequest(ticket, inputRequest);

            return outputXML;
        }

        public string GetCurrentCompanyFileName(string ticket)
        {
            string filename = m_requestProcessor.GetCurrentCompanyFileName(ticket);

            return filename;
        }

        public Array QBXMLVersionsForSession(string ticket)
        {
            Array arr = m_requestProcessor[ticket];

            return arr;
        }
    }
}
