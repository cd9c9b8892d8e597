using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BravoBex;
using BravoBex.Model;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.StaticData;
using NPOI.XSSF.UserModel;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The console importer BravoBex: its path after the licence check, and ConsoleValidator's rules.
    /// ServiceFactory and QBSessionManager are static, so these tests share one collection.
    /// </summary>
    [Collection("ServiceFactory")]
    public class BravoBexTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh folder,
        /// which Dispose deletes.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-bravobex", appId: "DalteRenTransactions_QBD", appFolder: "DalteRen_Transactions");
        private readonly string companyFile;
        private readonly string logs;

        public BravoBexTests()
        {
            // As FactoryManager.SetupFactories, with the parsers set up once for all tests.
            QBSessionManager.SetAppID(ServiceFactory.AppName);
            ProgramStart.InitParsers();
            StaticDataProvider.Instance.Initialize();
            companyFile = Path.Combine(app.Folder, "Company.qbw");
            TestAppFolder.UseCompanyFile(companyFile);
            // Passed as -l by Commands and by the import test, so every log lands inside the
            // test's folder.
            logs = Path.Combine(app.Folder, "logs");
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private string Write(string name, string content)
        {
            // Overwrites any file of the same name and returns the full path, which the tests pass
            // as -d, -mapping or -s.
            string file = Path.Combine(app.Folder, name);
            File.WriteAllText(file, content);
            return file;
        }

        /// <summary>The items the invoices name, added to the company file through the host stand-in.</summary>
        private void AddItems(params string[] names)
        {
            TestAppFolder.Host(companyFile, string.Concat(names.Select(name => "<ItemServiceAddRq><ItemServiceAdd><Name>"
                + name + "</Name><SalesOrPurchase><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>")));
        }

        private static object Call(string method, params object[] args)
        {
            // MethodInfo.Invoke copies out parameters back into the args array, which is how the
            // import test reads the ImportData from args[1]. An exception thrown inside the method
            // arrives wrapped in a TargetInvocationException.
            MethodInfo info = typeof(ConsoleValidator).Assembly.GetType("BravoBex.Program").GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            return info.Invoke(null, args);
        }

        /// <summary>The checked arguments with the log path set, as Program.GetCommands prepares them.</summary>
        private Dictionary<string, string> Commands(string line)
        {
            // The -l key and the logs folder are appended to every line, so validation writes its
            // log where LogText can find it.
            Dictionary<string, string> commands = ArgumentParserService.Parse(new List<string> { "d", "l", "e", "sheetName", "m", "mapping" }, line + " -l " + logs);
            // Sets Log.Instance.LogFilePath from the -l entry; LogText reads whatever path the
            // last call here set.
            Log.Instance.GetLogFilePath(commands);
            return commands;
        }

        private bool Validate(string line)
        {
            Dictionary<string, string> commands = Commands(line);
            ImportData importData;
            // With &&, ValidateData runs only when ValidateParameters passes; the ImportData it
            // builds is discarded.
            return ConsoleValidator.ValidateParameters(commands) && ConsoleValidator.ValidateData(commands, out importData);
        }

        private string LogText()
        {
            return File.ReadAllText(Log.Instance.LogFilePath);
        }

        [Fact]
        public void ImportsACsvOfInvoicesWithAMappingNameAndASettingsFile()
        {
            Assert.True(ConnectionManager.StartQBConnection(null));
            // The settings below turn AutoCreateItem off, so the two items that the CSV lines name
            // are added beforehand.
            AddItems("Widget", "Gadget");
            string csv = Write("invoices.csv", "Invoice No,Customer,Date,Item,Qty,Rate\nINV-1,Acme Corp,01/15/2024,Widget,2,10.50\nINV-2,Beta LLC,01/16/2024,Gadget,1,99.00\n");
            // These are key=value lines despite the .json name. Unique(Append) is checked below to
            // come out as InsertStrategy.APPEND.
            string settings = Write("settings.json", "AutoCreateItem=false\nInsertStrategy=Unique(Append)\nFindTxnStrategy=Ref.No/Order No\n");
            // Slot 1 is GetCommands' second argument, null going in and holding the ImportData
            // afterwards; -s names the settings file.
            object[] args = { new[] { "-o", "import", "-e", "Invoice", "-d", csv, "-m", "NetSuite", "-s", settings, "-l", logs }, null };
            // On failure the message is the log text when a log was written, else "no log".
            Assert.True((bool)Call("GetCommands", args), File.Exists(Log.Instance.LogFilePath) ? LogText() : "no log");
            ImportData importData = (ImportData)args[1];
            ImportSetting importSetting;
            Assert.True(BravoBex.Settings.ValidateAndGetImportSettings(importData, out importSetting));
            Assert.Equal(InsertStrategy.APPEND, importSetting.InsertStrategy);

            // The second run finds each invoice by its number and appends its line.
            for (int run = 0; run < 2; run++)
            {
                List<PRIVERIOEntity> entities = (List<PRIVERIOEntity>)Call("GetPRIVERIOEntities", importData);
                BravoBex.Import import = new BravoBex.Import();
                ManualResetEvent done = new ManualResetEvent(false);
                import.SendtoQB(entities, importData, importSetting);
                import.ExitEvent += () => done.Set();
                // Each run is allowed 90 seconds before the test fails.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
                TestAppFolder.WaitForImportCleanUp();
            }

            string company = File.ReadAllText(companyFile);
            string log = LogText();
            Assert.True(company.Contains("INV-1") && company.Contains("INV-2"), log);
            Assert.Contains("INV-1", log);
            Assert.Contains("INV-2", log);
            // Two runs of two one-line invoices. The second run finds INV-1 and INV-2 and appends
            // to them, leaving 2 InvoiceRet with 2 lines each, 4 InvoiceLineRet in all. Inserting
            // anew instead would have left 4 InvoiceRet.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(company, "<InvoiceRet>").Count);
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(company, "<InvoiceLineRet>").Count);
        }

        [Fact]
        public void AMissingMandatoryKeyOrAnUnknownEntityIsRefused()
        {
            // Smallest input that parses: a header and one row.
            string csv = Write("a.csv", "Invoice No\n1\n");
            // No -e key at all.
            Assert.False(Validate("-o import -d " + csv + " -m NetSuite"));
            Assert.Contains("-e is missing", LogText());

            Assert.False(Validate("-o import -e NoSuchThing -d " + csv + " -m NetSuite"));
            Assert.Contains(ConsoleConstants.InvalidEntity, LogText());

            // The operation is export, with all else valid.
            Assert.False(Validate("-o export -e Invoice -d " + csv + " -m NetSuite"));
            Assert.Contains(ConsoleConstants.InvalidOperation, LogText());
        }

        [Fact]
        public void AWorkbookWithSeveralSheetsNeedsTheSheet()
        {
            string mapping = Write("mapping.txt", "Invoice No=Number\n");
            string book = Path.Combine(app.Folder, "book.xlsx");
            XSSFWorkbook workbook = new XSSFWorkbook();
            // Both sheets carry the same header, so only the choice of sheet differs between them.
            workbook.CreateSheet("Sales").CreateRow(0).CreateCell(0).SetCellValue("Invoice No");
            workbook.CreateSheet("Other").CreateRow(0).CreateCell(0).SetCellValue("Invoice No");
            using (FileStream stream = File.Create(book))
                workbook.Write(stream);

            string line = "-o import -e Invoice -mapping " + mapping + " -d " + book;
            // With two sheets and no -sheetName, validation is refused.
            Assert.False(Validate(line));
            Assert.Contains("-sheetName is missing", LogText());
            // The workbook has two sheets, so 3 names neither of them, whether it is read as a
            // name or as a position.
            Assert.False(Validate(line + " -sheetName 3"));
            Assert.Contains(ConsoleConstants.InvalidSheet, LogText());

            // Lower-case "other" still matches, and the assertion expects the workbook's own
            // spelling "Other" back.
            Dictionary<string, string> commands = Commands(line + " -sheetName other");
            ImportData importData;
            Assert.True(ConsoleValidator.ValidateData(commands, out importData));
            Assert.Equal("Other", importData.Sheet.Data);
            Assert.Equal(mapping, importData.MappingFilePath);
        }

        [Fact]
        public void AMappingNameComesBeforeAMappingFileAndEachMustExist()
        {
            string csv = Write("b.csv", "Invoice No\n1\n");
            string mapping = Write("mapping.txt", "Invoice No=Number\n");
            // Neither -m nor -mapping is given.
            Assert.False(Validate("-o import -e Invoice -d " + csv));
            Assert.Contains("-m or -mapping is required", LogText());

            Assert.False(Validate("-o import -e Invoice -d " + csv + " -mapping " + Path.Combine(app.Folder, "none.txt")));
            Assert.Contains("none.txt does not exist", LogText());

            // With both, the name is used: an unknown name fails although the file exists.
            Assert.False(Validate("-o import -e Invoice -d " + csv + " -m No Such Mapping -mapping " + mapping));
            Assert.Contains(ConsoleConstants.InvalidMapping, LogText());

            // The existing mapping file alone is enough to pass.
            Assert.True(Validate("-o import -e Invoice -d " + csv + " -mapping " + mapping));
        }

        [Fact]
        public void ALogPathEndingInLogIsTheLogFile()
        {
            string csv = Write("c.csv", "Invoice No\n1\n");
            string folder = Path.Combine(app.Folder, "out");
            Dictionary<string, string> commands = ArgumentParserService.Parse(new List<string> { "d", "l", "e", "m" }, "-o import -e Invoice -d " + csv + " -m NetSuite -l " + Path.Combine(folder, "run.log"));
            Log.Instance.GetLogFilePath(commands);

            // For a -l path ending in run.log, the log goes in that path's folder under a name
            // that starts with "run_". So the given name is used as a prefix, not as the whole
            // name, and no folder called run.log is made.
            Assert.Equal(folder, Path.GetDirectoryName(Log.Instance.LogFilePath));
            Assert.StartsWith("run_", Path.GetFileName(Log.Instance.LogFilePath));
            Assert.False(Directory.Exists(Path.Combine(folder, "run.log")));
        }

        [Fact]
        public void AMappingLineWithSpacesAroundTheEqualsSignIsUsed()
        {
            string csv = Write("d.csv", "Number\n1\n");
            // The mapping line has spaces on both sides of the equals sign.
            string mapping = Write("spaced.txt", "Invoice No = Number\n");
            Dictionary<string, string> commands = Commands("-o import -e Invoice -d " + csv + " -mapping " + mapping);
            ImportData importData;
            Assert.True(ConsoleValidator.ValidateData(commands, out importData), LogText());

            // The CSV header is "Number", so a selected line with exactly that FileHeader shows
            // the spaces were trimmed off.
            Assert.Contains(importData.MappingConfig.Lines, line => line.FileHeader == "Number" && line.Selected);
        }
    }
}
