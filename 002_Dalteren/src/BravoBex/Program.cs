/*
 * Console entry point that runs one import. It checks the component license, sets up the
 * factories, checks the import license, opens the connection, then reads and validates the
 * arguments and import settings. It builds entities from the data file and sends them on, then
 * blocks until the import raises its exit event. A failed check skips the remaining steps. Every
 * path that does not throw ends by waiting for a key press.
 */
using ImportService.Helper;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using BravoBex.Helpers;
using BravoBex.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using System.Linq;

namespace BravoBex
{
    [LicenseProvider(typeof(ConsoleLicenseProvider))]
    class Program
    {
        /// <summary>
        /// Argument names mapped to their values, filled by GetCommands from ArgumentParserService.
        /// </summary>
        private static Dictionary<String, String> commandsDict = null;

        /// <summary>
        /// Starts unsignalled. The import's ExitEvent sets it, which lets Main continue past
        /// WaitOne.
        /// </summary>
        static AutoResetEvent autoEvent = new AutoResetEvent(false);
        static void Main(string[] args)
        {
            // LicenseManager.Validate throws LicenseException if ConsoleLicenseProvider grants no
            // license, so nothing below runs in that case.
            LicenseManager.Validate(typeof(Program));

            FactoryManager.SetupFactories();
            // A false result prints the trial message and skips the import. A true result still
            // needs a connection, valid commands and valid settings, and any of these failing
            // falls silently through to Exit.
            bool isLicense = ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);

            if (isLicense)
            {
                if (ConnectionManager.StartQBConnection(null))
                {
                    ImportData importData;
                    bool isCommandsValid = GetCommands(args, out importData);
                    if (isCommandsValid)
                    {
                        ImportSetting importSetting;
                        bool isSettingsValid = Settings.ValidateAndGetImportSettings(importData, out importSetting);

                        if (isSettingsValid)
                        {
                            try
                            {
                                List<PRIVERIOEntity> priverioEntities = GetPRIVERIOEntities(importData);
                                Import importDataToQB = new Import();

                                importDataToQB.SendtoQB(priverioEntities, importData, importSetting);

                                // The handler releases autoEvent, and WaitOne keeps the process
                                // alive until it does.
                                importDataToQB.ExitEvent += () => { autoEvent.Set(); };
                                autoEvent.WaitOne();
                            }
                            catch (Exception ex) // handle all non-handled exception and log it
                            {
                                // Only exceptions from building, sending and waiting are caught
                                // here. Failures in earlier steps propagate out of Main.
                                Log.Instance.WriteLog(ex);
                            }
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("This trial version allows only 50 records to import.");
            }


            Exit();
        }

        private static void Exit()
        {
            Console.WriteLine("Press any key to exit the application.");
            Console.ReadKey();
        }

        /// <summary>
        /// Joins the arguments with single spaces, so ["a", "b"] becomes "a b". With no arguments,
        /// it prints usage text and reads one line from the console instead. It returns true only
        /// when both the parameter check and the data check pass.
        /// </summary>
        private static bool GetCommands(string[] args, out ImportData importData)
        {
            importData = null;
            string builtCommand;

            if (args.Length != 0)
            {
                builtCommand = string.Join(" ", args);
            }
            else
            {
                Console.WriteLine(String.Format("Please make sure Sage 50 - US/CA is open and logged in." ));

                Console.WriteLine(Helpers.Utility.GetCommandDiscription());

                builtCommand = Console.ReadLine();
            }

            // Names the parser accepts, with long and short forms as labelled alongside. Only the
            // first three pairs are marked mandatory.
            commandsDict = ArgumentParserService.Parse(new List<string>()
                                                       {
                                                             "dataFilePath" //Mandatory
                                                           , "d" //Mandatory short
                                                           , "l" //Mandatory
                                                           , "logFolderPath" //Mandatory short
                                                           , "e" //Mandatory
                                                           , "tryAndError" //Mandatory short
                                                           , "sheetName"
                                                           , "m"
                                                           , "mapping"
                                                       }, builtCommand);

            // Runs on the parsed values before any validation, so the log path is resolved even
            // when the parameters are later rejected.
            Log.Instance.GetLogFilePath(commandsDict);

            if (ConsoleValidator.ValidateParameters(commandsDict))
            {
                // Returns the data check's verdict, and importData is filled by that call.
                return ConsoleValidator.ValidateData(commandsDict, out importData);
            }

            return false;
        }

        /// <summary>
        /// Entities come from the user import setting read from ImportConstantHelper, not from the
        /// setting validated in Main. When the subscription status is Licensed the full list is
        /// returned. Otherwise only the first 50 are kept, and a null list stays null.
        /// </summary>
        private static List<PRIVERIOEntity> GetPRIVERIOEntities(ImportData importData)
        {
            LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();

            ImportSetting userImportSetting = ImportConstantHelper.GetUserImportSetting();

            return licenseInfo.Status == LicenseStatus.Licensed ? Dalteren.Mapping.MappingService.getEntityList(userImportSetting,
                                                                                                            importData.MappingConfig,
                                                                                                            importData.FilePath,
                                                                                                            importData.Sheet)
                                                               : Dalteren.Mapping.MappingService.getEntityList(userImportSetting,
                                                                                                            importData.MappingConfig,
                                                                                                            importData.FilePath,
                                                                                                            importData.Sheet)?.Take(50).ToList();
        }
    }
}
