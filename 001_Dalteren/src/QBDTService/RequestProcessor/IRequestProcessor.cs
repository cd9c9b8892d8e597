/************************************************
 * File Name: IRequestProcessor.cs
 * Description: interface declaration of IRequestProcessor
 * **********************************************/

using System;
using QBXMLRP2Lib;

namespace QBDTService.RequestProcessor
{
    /// <summary>
    /// interface IRequestProcessor. This interface is used to declare the functional interface and share between implementors
    /// </summary>
    public interface IRequestProcessor
    {
        /// <summary>
        /// Open Connection in Quick Books with application id, application name and connectionpreferences
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="appName"></param>
        /// <param name="connPref"></param>
        void OpenConnection2(String appID, String appName, QBXMLRPConnectionType connPref);

        /// <summary>
        /// Close opend connection in Quick Books
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Begin session with quickbooks
        /// </summary>
        /// <param name="qbFileName"></param>
        /// <param name="reqFileMode"></param>
        /// <returns></returns>
        String BeginSession(String qbFileName, QBFileMode reqFileMode);

        /// <summary>
        /// End Session per ticket basis
        /// </summary>
        /// <param name="ticket"></param>
        void EndSession(string ticket);

        /// <summary>
        /// Process Request on the basis of inputRequest and session ticket
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="inputRequest"></param>
        /// <returns></returns>
        String ProcessRequest(string ticket, string inputRequest);

        /// <summary>
        /// Return current filename
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        string GetCurrentCompanyFileName(string ticket);

        /// <summary>
        /// Return QBXMLversions supported for session
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        Array QBXMLVersionsForSession(string ticket);
    }
}
