/*
 * Sets the application's name, identifier and folder on ServiceFactory, hands the name to the
 * session manager, then initializes the service factory, the file parser factory and the static
 * data provider, in that order.
 */
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.StaticData;

namespace BravoBex
{
    public class FactoryManager
    {
        public static void SetupFactories()
        {
            ServiceFactory.AppName = "dalterentransactions";
            ServiceFactory.AppId = "DalteRenTransactions_QBD";
            
            // The session manager gets AppName here, not AppId.
            QBService.QBSessionManager.SetAppID(ServiceFactory.AppName);
            ServiceFactory.APP_FOLDER = "DalteRen_Transactions";

            ServiceFactory.Init();
            FileParserFactory.Init();
            StaticDataProvider.Instance.Initialize();
        }
    }
}
