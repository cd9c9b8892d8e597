using Dalteren.Common;
using System;

namespace BravoBex
{
    public class ConnectionManager
    {

        /// <summary>
        /// Returns false after logging the reason and stores nothing when any step fails.
        /// </summary>
        public static bool StartQBConnection(string companyFileName = null)
        {
            Dalteren.PRIVERIO.QBCompany qbCompanyObj = null;
            Dalteren.PRIVERIO.HostInfo qbHostObj = null;

            try
            {
                string returnStatus = string.Empty;

                // if company file is null open at current user status
                if (companyFileName == null)
                    returnStatus = QBService.QBSessionManager.OpenQBConnection();
                else
                    returnStatus = QBService.QBSessionManager.OpenQBConnection(companyFileName);

                // if not able to place connection log it and stop
                if (returnStatus != Constants.QB_CONN_STATUS_OPEN)
                {
                    Log.Instance.WriteLog(Dalteren.transactions.UI.WinUI.Properties.Resources.NotAbleToConnectTitle);
                    return false;
                }

                // get the company details
                qbCompanyObj = QBService.QBCompanyService.FetchCompanyDetails();

                // get host qb information
                qbHostObj = QBService.QBCompanyService.FetchHostDetails();

                // Only a missing company stops the connection; a missing host is allowed.
                if (qbCompanyObj == null)
                {
                    Log.Instance.WriteLog(Dalteren.transactions.UI.WinUI.Properties.Resources.NotAbleToConnectTitle);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, so the stack trace is lost.
                Log.Instance.WriteLog(ex.Message);
                return false;
            }

            // save the QBCompany
            Dalteren.transactions.UI.WinUI.StaticData.StaticDataProvider.Instance.CurrentCompany = qbCompanyObj;
            // The shared data is set only after both fetches succeed, so a failed attempt leaves
            // the earlier values in place.
            Dalteren.transactions.UI.WinUI.StaticData.StaticDataProvider.Instance.QBInfo = qbHostObj;

            // save the country to qb session manager which is used in other packaes with QBSession manager instance
            QBService.QBSessionManager.Country = qbHostObj?.Country;

            return true;
        }
    }
}
