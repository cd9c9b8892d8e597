/*
 * Wraps a RequestProcessor3 COM object behind IRequestProcessor and forwards every call unchanged.
 * Callers open a connection, begin a session to get a ticket, pass that ticket to the request and
 * query methods, then end the session and close the connection.
 */
using QBXMLRP2Lib;
using System;
using System.Runtime.CompilerServices;

namespace QBDTService.RequestProcessor
{
    public class RequestProcessor : IRequestProcessor
    {
        // data member
        private RequestProcessor3 m_requestProcessor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref)
        {
            m_requestProcessor.OpenConnection2(appID, appName, connPref);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseConnection()
        {
            m_requestProcessor.CloseConnection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            // Returns the ticket that EndSession, ProcessRequest and the query methods take.
            return m_requestProcessor.BeginSession(qbFileName, reqFileMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndSession(string ticket)
        {
            m_requestProcessor.EndSession(ticket);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ProcessRequest(string ticket, string inputRequest)
        {
            // Sends one XML request on the session named by ticket and returns the raw response
            // text.
            return m_requestProcessor.ProcessRequest(ticket, inputRequest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCurrentCompanyFileName(string ticket)
        {
            return m_requestProcessor.GetCurrentCompanyFileName(ticket);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Array QBXMLVersionsForSession(string ticket)
        {
            return m_requestProcessor.QBXMLVersionsForSession(ticket);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequestProcessor()
        {
            m_requestProcessor = new RequestProcessor3();
        }
    }
}
