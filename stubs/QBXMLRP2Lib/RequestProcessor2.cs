// STAND-IN for the accounting host's request processor (QBXMLRP2Lib), which cannot be had here.
// It is not the host: it keeps the company file as one XML file (see CompanyFile) and answers qbXML
// requests from it, with no accounting rules but a transaction's totals summed from its lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace QBXMLRP2Lib
{
    public class RequestProcessor2
    {
        /// <summary>Names the company file when BeginSession is given an empty path.</summary>
        public const string CompanyFileVariable = "DALTEREN_COMPANY_FILE";

        private readonly Dictionary<string, CompanyFile> sessions = new Dictionary<string, CompanyFile>();
        private bool connected;

        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref)
        {
            connected = true;
        }

        public void CloseConnection()
        {
            lock (sessions)
            {
                sessions.Clear();
            }
            connected = false;
        }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            if (!connected)
                throw new COMException("A connection must be opened with OpenConnection2 before BeginSession.");
            string path = string.IsNullOrEmpty(qbFileName) ? Environment.GetEnvironmentVariable(CompanyFileVariable) : qbFileName;
            if (string.IsNullOrEmpty(path))
                throw new COMException("Could not start QuickBooks: no company file is open.");
            CompanyFile file = new CompanyFile(Path.GetFullPath(path));
            string ticket = Guid.NewGuid().ToString("B");
            lock (sessions)
            {
                sessions[ticket] = file;
            }
            return ticket;
        }

        public void EndSession(string ticket)
        {
            lock (sessions)
            {
                if (!sessions.Remove(ticket ?? ""))
                    throw new COMException("The ticket parameter is invalid.");
            }
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            return Session(ticket).ProcessRequest(inputRequest);
        }

        public string GetCurrentCompanyFileName(string ticket)
        {
            return Session(ticket).Path;
        }

        public Array QBXMLVersionsForSession(string ticket)
        {
            return Session(ticket).SupportedVersions();
        }

        private CompanyFile Session(string ticket)
        {
            lock (sessions)
            {
                CompanyFile file;
                if (ticket == null || !sessions.TryGetValue(ticket, out file))
                    throw new COMException("The ticket parameter is invalid.");
                return file;
            }
        }
    }
}
