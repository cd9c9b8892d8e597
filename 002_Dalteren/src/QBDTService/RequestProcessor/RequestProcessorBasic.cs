/*
 * Same forwarding wrapper as RequestProcessor but over a RequestProcessor2 COM object, so callers
 * can use either one through IRequestProcessor. Every method passes its arguments straight through
 * and returns the COM result as it is, so any COM error reaches the caller unchanged.
 */
using QBXMLRP2Lib;
using System;
using System.Runtime.CompilerServices;

namespace QBDTService.RequestProcessor
{
    public class RequestProcessorBasic : IRequestProcessor
    {
        // data member
        private RequestProcessor2 m_requestProcessor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequestProcessorBasic()
        {
            m_requestProcessor = new RequestProcessor2();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref)
        {
            // The connection must be open before BeginSession can return a ticket; CloseConnection
            // ends it.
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
            return m_requestProcessor.BeginSession(qbFileName, reqFileMode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndSession(string ticket)
        {
            // Takes the ticket that BeginSession returned.
            m_requestProcessor.EndSession(ticket);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ProcessRequest(string ticket, string inputRequest)
        {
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
            // Returns the XML versions the session supports as an untyped Array.
            return m_requestProcessor.QBXMLVersionsForSession(ticket);
        }

    }
}
