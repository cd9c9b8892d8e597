/*
 * Runs whole import jobs against a host company file and checks what arrives there. Run writes the
 * file, parses its first sheet and maps the rows into entities with MappingService. It then hands
 * the rows to an Import built with an AutoResetEvent and waits for the event before returning the
 * job. The tests add lists and transactions to the host with Host, run one or more imports with a
 * changed ImportSetting, and then read the host's XML replies, the job's counts and per-row
 * errors, and the history records. Other tests cover undoing imports through Deleter.BulkDelete,
 * the import page's grouping of entities, the qbXML message head, and adding to
 * ExecutionDictionary from many threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using ImportService.PRIVERIO;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The import job: a file read and mapped, handed to Importer.BulkImport by the program's Import
    /// runner, sent to the host stand-in's company file, with its history record.
    /// ServiceFactory and QBSessionManager are static, so these tests share one collection.
    /// </summary>
    [Collection("ServiceFactory")]
    public class ImportJobTests : IDisposable
    {
        /// <summary>
        /// A folder and company file for each test instance. The folder name keeps its files apart
        /// from the other test class.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-import");
        private readonly string companyFile;

        /// <summary>
        /// ProgramStart.InitParsers runs before any file is parsed in Run.
        /// </summary>
        public ImportJobTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        /// <summary>
        /// The base setting that tests copy and change. It finds records by Ref No, uses DUPLICATE,
        /// warns on duplicate list records, and looks up by full name. It auto-creates items,
        /// customers, accounts and classes but not vendors, and continues past a failing row. Each
        /// call returns a new object, so a change in one test leaves the others alone.
        /// </summary>
        private static ImportSetting Setting()
        {
            return new ImportSetting
            {
                DateFormat = "MM/dd/yyyy",
                ApplyTxnNoFromFile = true,
                FindTxnStrategy = FindTxnStrategy.BY_REF_NO,
                InsertStrategy = InsertStrategy.DUPLICATE,
                ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME,
                CustomerLookUpStrategy = LookUpStrategy.FULL_NAME,
                VendorLookUpStrategy = LookUpStrategy.FULL_NAME,
                EmployeeLookUpStrategy = LookUpStrategy.FULL_NAME,
                TaxCodeLookUpStrategy = LookUpStrategy.FULL_NAME,
                ClassLookUpStrategy = LookUpStrategy.FULL_NAME,
                AutoCreateItem = true,
                AutoCreateCustomer = true,
                AutoCreateAccount = true,
                AutoCreateClass = true,
                DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError,
                AutoCreatedColumnsSize = 20
            };
        }

        /// <summary>
        /// The column names must match InvoiceHeader word for word, since each MappingLine ties a
        /// field to a column header.
        /// </summary>
        private static MappingConfig Invoices()
        {
            return new MappingConfig
            {
                Name = "Invoices",
                Entity = EntityType.Invoice,
                Lines = new List<MappingLine>
                {
                    new MappingLine("Number", "Invoice No") { Selected = true },
                    new MappingLine("Customer", "Customer") { Selected = true },
                    new MappingLine("InvoiceDate", "Date") { Selected = true },
                    new MappingLine("Item", "Item") { Selected = true },
                    new MappingLine("Quantity", "Qty") { Selected = true },
                    new MappingLine("Rate", "Rate") { Selected = true },
                }
            };
        }

        /// <summary>Reads, maps and imports the file as the scheduled import hands it on, and waits for the job.</summary>
        private ExternalStore.Executor.Import Run(string name, string content, MappingConfig mapping, ImportSetting setting)
        {
            string file = Path.Combine(app.Folder, name);
            // A null content means the file already exists. Path.Combine returns the second path
            // when it is absolute, so the xlsx test's full path is used as it is.
            if (content != null)
                File.WriteAllText(file, content);
            FileParserRequest request = new FileParserRequest { Path = file };
            // Only the first sheet of the file is imported.
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            List<PRIVERIOEntity> rows = MappingService.getEntityList(setting, mapping, file, sheet);
            AutoResetEvent done = new AutoResetEvent(false);
            // The job gets the event that the wait below blocks on.
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping, EntityName = mapping.Entity.ToString() }, done, sheet, file);
            import.SendtoQB(rows, true, setting);
            // Gives up after 90 seconds, so a job that never signals fails the test instead of
            // hanging it.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            // Waits for the import's clean-up before the caller runs its next import or query.
            TestAppFolder.WaitForImportCleanUp();
            return import;
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        private static int Count(string xml, string element)
        {
            // Counts only the exact opening tag, so the element name must be exact.
            return System.Text.RegularExpressions.Regex.Matches(xml, "<" + element + ">").Count;
        }

        /// <summary>A mapping of the entity from pairs of field and column.</summary>
        private static MappingConfig Mapping(EntityType entity, params string[] fieldsAndColumns)
        {
            // The arguments come in field-then-column pairs. For example,
            // ("Number","No","TxnDate","Date") gives two selected lines. An odd count throws when
            // fieldsAndColumns[i + 1] is read.
            MappingConfig mapping = new MappingConfig { Name = entity.ToString(), Entity = entity, Lines = new List<MappingLine>() };
            for (int i = 0; i < fieldsAndColumns.Length; i += 2)
                mapping.Lines.Add(new MappingLine(fieldsAndColumns[i], fieldsAndColumns[i + 1]) { Selected = true });
            return mapping;
        }

        [Fact]
        public void ImportsThreeInvoicesWithTheirCustomerAndItemAndRecordsTheHistory()
        {
            AddCustomerAndItem();

            // Four rows. INV-1 appears twice with quantities 2 and 5, and INV-2 and INV-3 once
            // each.
            ExternalStore.Executor.Import import = Run("invoices.csv",
                InvoiceHeader +
                "INV-1,Oak Bakery,01/05/2024,Baking,2,10\n" +
                "INV-1,Oak Bakery,01/05/2024,Baking,5,10\n" +
                "INV-2,Oak Bakery,01/06/2024,Baking,1,10\n" +
                "INV-3,Oak Bakery,01/07/2024,Baking,3,10\n", Invoices(), Setting());

            string invoices = Host("<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
            foreach (string number in new[] { "INV-1", "INV-2", "INV-3" })
                Assert.Contains("<RefNumber>" + number + "</RefNumber>", invoices);
            Assert.Contains("<FullName>Oak Bakery</FullName>", invoices);
            Assert.Contains("<FullName>Baking</FullName>", invoices);
            // The two rows of INV-1 make one invoice of two lines.
            Assert.Equal(3, Count(invoices, "InvoiceRet"));
            // Two lines for INV-1 plus one each for INV-2 and INV-3 make 4.
            Assert.Equal(4, Count(invoices, "InvoiceLineRet"));

            // Single also asserts that this run left exactly one history record. Its counts are
            // per row, so 4 and not 3.
            History history = ServiceFactory.HistoryManager.GetAll().Single();
            Assert.Equal(HistoryAction.IMPORT, history.Action);
            Assert.Equal(4, history.SuccessCount);
            Assert.Equal(0, history.ErrorCount);
            Assert.Equal(4, import.SuccessCount);
        }

        [Fact]
        public void TheDebitAndCreditRowsOfAJournalEntryMakeOneEntry()
        {
            Host("<AccountAddRq><AccountAdd><Name>Cash</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Sales</Name><AccountType>Income</AccountType></AccountAdd></AccountAddRq>");
            // Both rows carry J-1: a debit of 10 to Cash and a credit of 10 to Sales.
            Run("journal.csv", "No,Date,Account,Debit,Credit\nJ-1,01/05/2024,Cash,10,\nJ-1,01/05/2024,Sales,,10\n",
                Mapping(EntityType.JournalEntry, "Number", "No", "TxnDate", "Date", "Account", "Account", "Debit", "Debit", "Credit", "Credit"), Setting());

            string entries = Host("<JournalEntryQueryRq></JournalEntryQueryRq>");
            Assert.Equal(1, Count(entries, "JournalEntryRet"));
            Assert.Equal(1, Count(entries, "JournalDebitLineRet"));
            Assert.Equal(1, Count(entries, "JournalCreditLineRet"));
        }

        [Fact]
        public void ABankStatementReachesTheHostAsACheckAndADepositAndARowWithoutAnAccountShowsItsError()
        {
            AddCustomerAndItem();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");
            // Three rows. A debit to the vendor, a credit from the customer, and a third debit
            // whose Account cell is empty.
            ExternalStore.Executor.Import import = Run("statement.csv", "Date,Bank,Payee,Debit,Credit,Account\n01/05/2024,Checking,Mill Co,45.10,,Rent\n01/06/2024,Checking,Oak Bakery,,60,Rent\n01/08/2024,Checking,Mill Co,5,,\n",
                Mapping(EntityType.BankStatement, "TxnDate", "Date", "BankAccount", "Bank", "Payee", "Payee", "Debit", "Debit", "Credit", "Credit", "Account", "Account"), Setting());
            // Two of the three rows succeed, and the third fails.
            Assert.Equal(2, import.SuccessCount);
            // the row without an expense account shows the builder's own message for it
            Assert.Equal("Expense account is missing.", import.AllFileData.Single(r => r.Error).ErrorMessage.Message);

            string check = Host("<CheckQueryRq></CheckQueryRq>");
            Assert.Contains("<FullName>Mill Co</FullName>", check);
            Assert.Contains("<Amount>45.10</Amount>", check);
            Assert.Contains("<FullName>Oak Bakery</FullName>", Host("<DepositQueryRq><IncludeLineItems>true</IncludeLineItems></DepositQueryRq>"));
        }

        [Fact]
        public void UndoingChargeTimeAndStatementImportsDeletesTheTransactionsTheirRowsCreatedAndNothingElse()
        {
            AddCustomerAndItem();
            // Adds a vendor, a bank account, a credit-card account and an expense account, plus
            // one check. The check is the only transaction added, so the first TxnID in the reply
            // is its id, and the undo must leave it in place.
            string old = System.Text.RegularExpressions.Regex.Match(Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq><AccountAddRq><AccountAdd><Name>Visa</Name><AccountType>CreditCard</AccountType></AccountAdd></AccountAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq><CheckAddRq><CheckAdd><AccountRef><FullName>Checking</FullName></AccountRef></CheckAdd></CheckAddRq>"), "<TxnID>([^<]+)<").Groups[1].Value;
            ImportSetting time = Setting();
            time.DefaultTimeTrackingNameEntity = EntityType.Employee; // the time's employee is created
            // {0} is the statement's account and {1} the payee. Each file has one debit row and
            // one credit row.
            string statement = "Date,Account,Payee,Debit,Credit,Expense\n01/05/2024,{0},Mill Co,45.10,,Rent\n01/06/2024,{0},{1},,60,Rent\n";
            // The account argument is the field that the Account column fills: BankAccount for a
            // bank statement and CardAccount for a card statement. The Expense column fills the
            // Account field.
            Func<EntityType, string, MappingConfig> statementMapping = (type, account) => Mapping(type, "TxnDate", "Date", account, "Account", "Payee", "Payee", "Debit", "Debit", "Credit", "Credit", "Account", "Expense");
            // Four imports of two rows each follow: charges, time, bank and card. That makes 8
            // transactions.
            Run("charges.csv", "No,Customer,Date,Item,Qty\nCH-1,Oak Bakery,01/05/2024,Baking,1\nCH-2,Oak Bakery,01/06/2024,Baking,2\n",
                Mapping(EntityType.Charge, "Number", "No", "Customer", "Customer", "TxnDate", "Date", "Item", "Item", "Quantity", "Qty"), Setting());
            Run("time.csv", "Date,Employee,Customer,Service,Hours\n01/05/2024,Ann Lee,Oak Bakery,Baking,2\n01/06/2024,Ann Lee,Oak Bakery,Baking,3\n",
                Mapping(EntityType.TimeTracking, "TxnDate", "Date", "Entity", "Employee", "Customer", "Customer", "ItemService", "Service", "Hours", "Hours"), time);
            Run("bank.csv", string.Format(statement, "Checking", "Oak Bakery"), statementMapping(EntityType.BankStatement, "BankAccount"), Setting());
            Run("card.csv", string.Format(statement, "Visa", "Mill Co"), statementMapping(EntityType.CreditCardStatement, "CardAccount"), Setting());
            // One message that queries all six transaction types the imports can create.
            string txns = string.Concat(new[] { "Charge", "TimeTracking", "Check", "Deposit", "CreditCardCharge", "CreditCardCredit" }.Select(t => "<" + t + "QueryRq></" + t + "QueryRq>"));
            // Takes only a TxnID that comes straight after a "Ret>" tag, and sorts the ids so
            // lists can be compared in any order. Each call queries the host again.
            Func<IEnumerable<string>> txnIds = () => System.Text.RegularExpressions.Regex.Matches(Host(txns), @"Ret>\s*<TxnID>([^<]+)<").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).OrderBy(id => id);
            List<string> created = txnIds().Where(id => id != old).ToList();
            // A snapshot of the customer, employee, vendor and account lists, compared after the
            // undo.
            string listQuery = "<CustomerQueryRq></CustomerQueryRq><EmployeeQueryRq></EmployeeQueryRq><VendorQueryRq></VendorQueryRq><AccountQueryRq></AccountQueryRq>", lists = Host(listQuery);

            // ImportViewModel.OnUndoCommand: DeleteViewModel.OnDetail reopens each import's rows that succeeded, and
            // ProcessDelete deletes their ids, a statement row's as the transaction that it created.
            List<string> rowIds = new List<string>();
            foreach (History history in ServiceFactory.HistoryManager.GetAll())
            {
                // Keeps the successful rows of this job, keyed by their Id. ToDictionary throws if
                // two rows share an Id.
                Dictionary<string, PRIVERIOEntity> rows = ((System.Collections.IEnumerable)ServiceFactory.HistoryManager.GetHistoryData(history.JobId)).Cast<PRIVERIOEntity>().Where(r => r.Success).ToDictionary(r => r.Id);
                rowIds.AddRange(rows.Keys);
                // Only bank and credit-card statement rows get a converted entity in the last
                // argument. The other entities are deleted by their ids alone.
                var undo = DalteRen.DeleteService.Deleter.BulkDelete(history.Entity.ConvertToEntity(), rows.Keys.ToArray(), new JobContext(),
                    rows.Where(x => x.Value is BankStatementEntity || x.Value is CreditCardStatementEntity).ToDictionary(x => x.Key, x => Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity((object)x.Value)));
                // Polls every 100 ms, for at most 300 times (30 seconds), until every row has been
                // processed.
                for (int i = 0; i < 300 && undo.ProcessedCount < undo.TotalCount; i++)
                    Thread.Sleep(100);
                // Every import had two rows, so each undo must delete two transactions.
                Assert.Equal(2, undo.SuccessCount);
            }

            // Each row kept the TxnID of the transaction that it created; the check from before and the lists stay.
            Assert.Equal(8, created.Count);
            // The ids of the successful rows, in sorted order, are exactly the TxnIDs that
            // appeared.
            Assert.Equal(created, rowIds.OrderBy(id => id));
            Assert.Equal(new[] { old }, txnIds());
            // The lists are unchanged, including the employee that the time import created.
            Assert.Equal(lists, Host(listQuery));
        }

        [Fact]
        public void AnItemReachesTheHostWithItsNameAndPriceAndIsUpdatedByALaterImport()
        {
            Host("<AccountAddRq><AccountAdd><Name>Sales</Name><AccountType>Income</AccountType></AccountAdd></AccountAddRq>");
            MappingConfig items = Mapping(EntityType.Item, "Name", "Item Name", "ItemType", "Type", "Price", "Price", "IncomeAccount", "Account");
            // The price 25 comes back from the host as 25.00.
            Assert.Equal(1, Run("items.csv", "Item Name,Type,Price,Account\nPruning,Service,25,Sales\n", items, Setting()).SuccessCount);

            string item = Host("<ItemQueryRq><FullName>Pruning</FullName></ItemQueryRq>");
            Assert.Contains("<Name>Pruning</Name>", item);
            Assert.Contains("<Price>25.00</Price>", item);

            ImportSetting update = Setting();
            // The second run finds Pruning by name and updates its price to 30, and the host still
            // holds one service item.
            update.ListInsertStrategy = ListInsertStrategy.UPDATE_IF_DUPLICATE;
            Assert.Equal(1, Run("update.csv", "Item Name,Type,Price,Account\nPruning,Service,30,Sales\n", items, update).SuccessCount);
            item = Host("<ItemQueryRq></ItemQueryRq>");
            Assert.Equal(1, Count(item, "ItemServiceRet"));
            Assert.Contains("<Price>30.00</Price>", item);
            Assert.DoesNotContain("<Price>25.00</Price>", item);
        }

        [Fact]
        public void ABillAndASalesReceiptOfAKnownNumberAreUpdated()
        {
            AddCustomerAndItem();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                 "<BillAddRq><BillAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><RefNumber>B-1</RefNumber><ExpenseLineAdd><AccountRef><FullName>Rent</FullName></AccountRef><Amount>5.00</Amount></ExpenseLineAdd></BillAdd></BillAddRq>" +
                 "<SalesReceiptAddRq><SalesReceiptAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><RefNumber>S-1</RefNumber><SalesReceiptLineAdd><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>1</Quantity></SalesReceiptLineAdd></SalesReceiptAdd></SalesReceiptAddRq>");
            ImportSetting setting = Setting();
            // Under OVERRIDE with Ref No lookup, B-1 and S-1 already exist in the host. The
            // imported rows replace them: the amount 5 becomes 7 and the quantity 1 becomes 4.
            setting.InsertStrategy = InsertStrategy.OVERRIDE;

            Run("bills.csv", "No,Vendor,Date,Account,Amount\nB-1,Mill Co,01/05/2024,Rent,7\n",
                Mapping(EntityType.Bill, "Number", "No", "Vendor", "Vendor", "TxnDate", "Date", "Account", "Account", "ExpAmount", "Amount"), setting);
            Run("receipts.csv", "No,Customer,Date,Item,Qty\nS-1,Oak Bakery,01/05/2024,Baking,4\n",
                Mapping(EntityType.SalesReceipt, "Number", "No", "Customer", "Customer", "TxnDate", "Date", "Item", "Item", "Quantity", "Qty"), setting);

            string bills = Host("<BillQueryRq></BillQueryRq>");
            Assert.Equal(1, Count(bills, "BillRet"));
            Assert.Contains("<Amount>7.00</Amount>", bills);
            Assert.DoesNotContain("<Amount>5.00</Amount>", bills);
            string receipts = Host("<SalesReceiptQueryRq></SalesReceiptQueryRq>");
            Assert.Equal(1, Count(receipts, "SalesReceiptRet"));
            Assert.Contains("<Quantity>4</Quantity>", receipts);
            Assert.DoesNotContain("<Quantity>1</Quantity>", receipts);
        }
    
        [Fact]
        public void TheRequestsCarryQbXmlsNamesAndValues()
        {
            AddCustomerAndItem();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                 "<ItemGroupAddRq><ItemGroupAdd><Name>Kit</Name><ItemGroupLine><ItemRef><FullName>Baking</FullName></ItemRef></ItemGroupLine></ItemGroupAdd></ItemGroupAddRq>" +
                 "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><RefNumber>INV-9</RefNumber><InvoiceLineGroupAdd><ItemGroupRef><FullName>Kit</FullName></ItemGroupRef><Quantity>1</Quantity></InvoiceLineGroupAdd></InvoiceAdd></InvoiceAddRq>");
            ImportSetting append = Setting();
            append.InsertStrategy = InsertStrategy.APPEND;

            // Appends a line to INV-9, which already holds a group line for Kit.
            Run("append.csv", InvoiceHeader + "INV-9,Oak Bakery,01/05/2024,Baking,1,10\n", Invoices(), append);
            // One bill row with a billable expense line for the customer and an item line for the
            // group Kit, which has no quantity cell.
            Run("bill.csv", "No,Vendor,Date,Account,Amount,Customer,Billable,Item\nB-1,Mill Co,01/05/2024,Rent,5,Oak Bakery,Billable,Kit\n",
                Mapping(EntityType.Bill, "Number", "No", "Vendor", "Vendor", "TxnDate", "Date", "Account", "Account", "ExpAmount", "Amount",
                    "ExpCustomer", "Customer", "ExpBillableStatus", "Billable", "Item", "Item"), Setting());
            // The Yes in the 1099 column arrives in the host as true.
            Run("vendors.csv", "Vendor,1099\nElm Supply,Yes\n", Mapping(EntityType.Vendor, "Name", "Vendor", "IsVendorEligibleFor1099", "1099"), Setting());

            // A line added by a modify is "-1", and the invoice's group line goes back under qbXML's names.
            string invoice = Host("<InvoiceQueryRq><RefNumber>INV-9</RefNumber></InvoiceQueryRq>");
            Assert.DoesNotContain("NewID", invoice);
            Assert.Equal(1, Count(invoice, "InvoiceLineRet"));
            Assert.Contains("<ItemGroupRef>", invoice);
            // A billable expense line, and an item group line with no quantity.
            string bill = Host("<BillQueryRq></BillQueryRq>");
            Assert.Contains("<BillableStatus>Billable</BillableStatus>", bill);
            Assert.Contains("<Quantity>1</Quantity>", bill);
            Assert.Contains("<IsVendorEligibleFor1099>true</IsVendorEligibleFor1099>", Host("<VendorQueryRq><FullName>Elm Supply</FullName></VendorQueryRq>"));
            // A message goes on past a failed request.
            Assert.Equal("continueOnError", ImportService.Helper.XmlHelper.ContructXMLHead(new System.Xml.XmlDocument(), "1").GetAttribute("onError"));
        }

        [Fact]
        public void TheImportPageListsListEntitiesApartFromTransactions()
        {
            // Customer and PriceLevel are grouped as list entities, and Invoice as a transaction.
            List<Dalteren.transactions.UI.WinUI.Models.EntityMapping> mappings = new[] { "Customer", "PriceLevel", "Invoice" }
                .Select(name => new Dalteren.transactions.UI.WinUI.Models.EntityItem(name)).ToEntityMapping();
            Assert.Equal(new[] { "ListEntities", "ListEntities", "Transactions" }, mappings.Select(m => m.TxnOrList));
        }

        [Fact]
        public void ARateWithACurrencySymbolIsImportedForACustomerWithAPriceLevel()
        {
            // A price level of -10%, a customer that uses it, and an item priced at 10.
            Host("<PriceLevelAddRq><PriceLevelAdd><Name>Trade</Name><PriceLevelFixedPercentage>-10.0</PriceLevelFixedPercentage></PriceLevelAdd></PriceLevelAddRq>" +
                 "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name><PriceLevelRef><FullName>Trade</FullName></PriceLevelRef></CustomerAdd></CustomerAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");
            ImportSetting setting = Setting();
            setting.ApplyCustomerPriceLevel = true;

            // The rate cell is quoted, so its comma stays inside the cell, and it has a currency
            // symbol and a thousands separator. The test asserts only that the invoice was added.
            Assert.Equal(1, Run("levels.csv", InvoiceHeader + "INV-1,Oak Bakery,01/05/2024,Baking,1,\"$1,200.00\"\n", Invoices(), setting).SuccessCount);
            Assert.Contains("<RefNumber>INV-1</RefNumber>", Host("<InvoiceQueryRq></InvoiceQueryRq>"));
        }

        /// <summary>
        /// Column names that the Invoices mapping expects.
        /// </summary>
        private const string InvoiceHeader = "Invoice No,Customer,Date,Item,Qty,Rate\n";

        private void AddCustomerAndItem()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");
        }

        /// <summary>
        /// Maps the customer name and company columns, the only two in these tests' files.
        /// </summary>
        private static MappingConfig Customers()
        {
            return new MappingConfig
            {
                Name = "Customers",
                Entity = EntityType.Customer,
                Lines = new List<MappingLine>
                {
                    new MappingLine("Name", "Customer Name") { Selected = true },
                    new MappingLine("CompanyName", "Company") { Selected = true }
                }
            };
        }

        [Fact]
        public void ACustomerNameWithAnApostropheAndAnAccentReachesTheHostAsTyped()
        {
            // The name has an apostrophe and an ampersand, and the company has an accented letter
            // and angle brackets.
            Assert.Equal(1, Run("names.csv", "Customer Name,Company\nO'Brien & Sons,Caf\u00e9 <Nord>\n", Customers(), Setting()).SuccessCount);

            string stored = Host("<CustomerQueryRq></CustomerQueryRq>");
            // In the XML reply, & comes back as &amp; and the angle brackets as &lt; and &gt;,
            // with the accent unchanged.
            Assert.Contains("<Name>O'Brien &amp; Sons</Name>", stored);
            Assert.Contains("<CompanyName>Caf\u00e9 &lt;Nord&gt;</CompanyName>", stored);
        }

        [Fact]
        public void AnExistingCustomerIsUpdatedOrSkippedAsTheInsertStrategySays()
        {
            // An existing customer whose company is Oak.
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name><CompanyName>Oak</CompanyName></CustomerAdd></CustomerAddRq>");
            ImportSetting setting = Setting();

            setting.ListInsertStrategy = ListInsertStrategy.UPDATE_IF_DUPLICATE;
            // UPDATE_IF_DUPLICATE changes the company to Oak and Sons.
            Assert.Equal(1, Run("update.csv", "Customer Name,Company\nOak Bakery,Oak and Sons\n", Customers(), setting).SuccessCount);

            setting.ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            // SHOW_WARNING_IF_DUPLICATE makes the duplicate row an error, and the company stays as
            // the first run left it.
            ExternalStore.Executor.Import skipped = Run("skip.csv", "Customer Name,Company\nOak Bakery,Oak Ltd\n", Customers(), setting);
            Assert.Equal(1, skipped.ErrorCount);
            Assert.True(skipped.AllFileData.Single().Error);

            string stored = Host("<CustomerQueryRq></CustomerQueryRq>");
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(stored, "<CustomerRet>").Cast<object>());
            Assert.Contains("<CompanyName>Oak and Sons</CompanyName>", stored);
        }

        [Fact]
        public void AMissingCustomerVendorOrAccountIsCreatedOrReportedAsTheLookUpSettingsSay()
        {
            AddCustomerAndItem();
            ImportSetting setting = Setting();
            // Vendor creation is turned on here. Customers and accounts are already auto-created
            // by the base setting.
            setting.AutoCreateVendor = true;

            // An unknown customer is created on the fly.
            Assert.Equal(1, Run("create.csv", InvoiceHeader + "INV-1,Elm Cafe,01/05/2024,Baking,1,10\n", Invoices(), setting).SuccessCount);
            Assert.Contains("<Name>Elm Cafe</Name>", Host("<CustomerQueryRq><FullName>Elm Cafe</FullName></CustomerQueryRq>"));
            MappingConfig bills = Mapping(EntityType.Bill, "Number", "No", "Vendor", "Vendor", "TxnDate", "Date", "Account", "Account", "ExpAmount", "Amount");
            // Both the vendor and the Rent account are missing, and both are created.
            Assert.Equal(1, Run("bill.csv", "No,Vendor,Date,Account,Amount\nB-1,Elm Supply,01/05/2024,Rent,5\n", bills, setting).SuccessCount);
            string bill = Host("<BillQueryRq></BillQueryRq>");
            Assert.Contains("<FullName>Elm Supply</FullName>", bill);
            Assert.Contains("<FullName>Rent</FullName>", bill);

            // With customer creation off, the unknown customer's row fails. Neither the customer
            // nor the invoice reaches the host.
            setting.AutoCreateCustomer = false;
            ExternalStore.Executor.Import reported = Run("report.csv", InvoiceHeader + "INV-2,Pine Diner,01/06/2024,Baking,1,10\n", Invoices(), setting);
            Assert.Equal(1, reported.ErrorCount);
            Assert.Equal("Not found in the company file", reported.AllFileData.Single().ErrorMessage.Message);
            Assert.DoesNotContain("<Name>Pine Diner</Name>", Host("<CustomerQueryRq></CustomerQueryRq>"));
            Assert.DoesNotContain("INV-2", Host("<InvoiceQueryRq></InvoiceQueryRq>"));

            // a bill row whose account is missing and not created fails, naming the account, and stores no bill
            setting.AutoCreateAccount = false;
            // The Fuel account is missing and may not be created, so the row fails and only the
            // earlier bill remains.
            ExternalStore.Executor.Import noAccount = Run("fuel.csv", "No,Vendor,Date,Account,Amount\nB-2,Elm Supply,01/06/2024,Fuel,5\n", bills, setting);
            Assert.Equal("No line could be built for: Fuel.", noAccount.AllFileData.Single().ErrorMessage.Message);
            Assert.Equal(1, Count(Host("<BillQueryRq></BillQueryRq>"), "BillRet"));
        }

        [Fact]
        public void AnUnknownItemIsNotCreatedUnderTheExactNameLookUpWhenAutoCreateIsOff()
        {
            AddCustomerAndItem();
            ImportSetting setting = Setting();
            // With an exact-name lookup and item creation off, the unknown Pastry item fails its
            // row.
            setting.ItemLookUpStrategy = LookUpStrategy.EXACT_NAME;
            setting.AutoCreateItem = false;

            ExternalStore.Executor.Import import = Run("exact.csv", InvoiceHeader + "INV-1,Oak Bakery,01/05/2024,Pastry,1,10\n", Invoices(), setting);
            Assert.Equal(1, import.ErrorCount);
            Assert.DoesNotContain("Pastry", Host("<ItemQueryRq></ItemQueryRq>"));
            Assert.DoesNotContain("INV-1", Host("<InvoiceQueryRq></InvoiceQueryRq>"));
        }

        [Fact]
        public void CustomersAreImportedFromXlsxAndARowWithoutANameGoesToTheErrorRows()
        {
            string file = Path.Combine(app.Folder, "customers.xlsx");
            NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("Customers");
            // A header and three rows. The middle row has an empty name.
            string[][] cells = { new[] { "Customer Name", "Company" }, new[] { "Gamma LLC", "Gamma" }, new[] { "", "Nameless" }, new[] { "Delta Co", "Delta" } };
            for (int r = 0; r < cells.Length; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r);
                for (int c = 0; c < 2; c++)
                    row.CreateCell(c).SetCellValue(cells[r][c]);
            }
            // NPOI writes the workbook to the xlsx file that Run then parses.
            using (FileStream stream = File.Create(file))
                book.Write(stream);
            // A null content keeps the xlsx file as written, and the absolute path passes through
            // Path.Combine unchanged.
            ExternalStore.Executor.Import import = Run(file, null, Customers(), Setting());

            Assert.Equal(2, import.SuccessCount);
            Assert.Equal(1, import.ErrorCount);
            // The failing row keeps its mapped company name.
            Assert.Equal("Nameless", ((CustomerEntity)import.AllFileData.Single(r => r.Error)).CompanyName);
            string stored = Host("<CustomerQueryRq></CustomerQueryRq>");
            Assert.Contains("<Name>Gamma LLC</Name>", stored);
            Assert.Contains("<CompanyName>Delta</CompanyName>", stored);
            Assert.DoesNotContain("Nameless", stored);
        }

        [Fact]
        public void ABillPaymentsDiscountClassIsTheClassOfThatNameNotAnAccount()
        {
            // The class's ListID, which the payment's DiscountClassRef must carry.
            string retail = TestAppFolder.Id(Host("<ClassAddRq><ClassAdd><Name>Retail</Name></ClassAdd></ClassAddRq>"), "ListID");
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                 "<BillAddRq><BillAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><TxnDate>2024-01-06</TxnDate><RefNumber>B-1</RefNumber><ExpenseLineAdd><AccountRef><FullName>Rent</FullName></AccountRef><Amount>100.00</Amount></ExpenseLineAdd></BillAdd></BillAddRq>");
            // A payment of 30 against B-1, whose discount class names Retail.
            Assert.Equal(1, Run("payment.csv", "No,Vendor,Date,Bank,Bill,Amount,Discount Class\nP-1,Mill Co,01/07/2024,Checking,B-1,30,Retail\n", Mapping(EntityType.BillPayment,
                "Number", "No", "Payee", "Vendor", "TxnDate", "Date", "BankAccount", "Bank", "BillNumber", "Bill", "Amount", "Amount", "DiscountClass", "Discount Class"), Setting()).SuccessCount);
            Assert.Matches("<DiscountClassRef>\\s*<ListID>" + retail + "</ListID>", Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));
            // No account called Retail was created, even though account creation is on.
            Assert.DoesNotContain("Retail", Host("<AccountQueryRq></AccountQueryRq>"));
        }

        [Fact]
        public void ABillPaymentImportedAgainWithItsTxnIdIsUpdated()
        {
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                 "<BillAddRq><BillAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><TxnDate>2024-01-06</TxnDate><RefNumber>B-1</RefNumber><ExpenseLineAdd><AccountRef><FullName>Rent</FullName></AccountRef><Amount>100.00</Amount></ExpenseLineAdd></BillAdd></BillAddRq>");
            // The Id column is mapped. In the first file it is empty, so that payment is added.
            MappingConfig payments = Mapping(EntityType.BillPayment, "Id", "Id", "Number", "No", "Payee", "Vendor", "TxnDate", "Date", "BankAccount", "Bank", "BillNumber", "Bill", "Amount", "Amount", "Memo", "Memo");
            ImportSetting setting = Setting();
            Assert.Equal(1, Run("first.csv", "Id,No,Vendor,Date,Bank,Bill,Amount,Memo\n,P-1,Mill Co,01/07/2024,Checking,B-1,30,First\n", payments, setting).SuccessCount);
            setting.InsertStrategy = InsertStrategy.OVERRIDE;
            setting.FindTxnStrategy = FindTxnStrategy.TXN_ID;
            string p1 = TestAppFolder.Id(Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));
            // The second file carries P-1's TxnID under OVERRIDE with TXN_ID lookup, with the
            // amount 40 and the memo Second.
            Assert.Equal(1, Run("again.csv", "Id,No,Vendor,Date,Bank,Bill,Amount,Memo\n" + p1 + ",P-1,Mill Co,01/07/2024,Checking,B-1,40,Second\n", payments, setting).SuccessCount);
            string paid = Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>");
            Assert.Equal(1, Count(paid, "BillPaymentCheckRet"));
            Assert.Contains("<Memo>Second</Memo>", paid);
        }

        [Fact]
        public void ASubCustomerCreatedByAnImportIsNotTakenForATopLevelCustomerOfItsShortName()
        {
            AddCustomerAndItem();
            ImportSetting setting = Setting();
            // The first row creates Cafe as a sub-customer under the existing customer. The second
            // row names Cafe alone and must get a separate top-level customer.
            setting.CustomerLookUpStrategy = LookUpStrategy.TRIMMED_FULLNAME;
            Assert.Equal(2, Run("sub.csv", InvoiceHeader + "INV-1,Oak Bakery:Cafe,01/05/2024,Baking,1,10\nINV-2,Cafe,01/06/2024,Baking,1,10\n", Invoices(), setting).SuccessCount);
            // INV-2's customer full name must be just Cafe, not the sub-customer's colon-joined
            // name.
            Assert.Matches("<CustomerRef>\\s*<ListID>[^<]*</ListID>\\s*<FullName>Cafe</FullName>", Host("<InvoiceQueryRq><RefNumber>INV-2</RefNumber></InvoiceQueryRq>"));
        }

        [Fact]
        public void ACustomersAdditionalNoteReachesTheHostAsANote()
        {
            Assert.Equal(1, Run("notes.csv", "Customer Name,Note\nOak Bakery,Call before noon\n", Mapping(EntityType.Customer, "Name", "Customer Name", "AdditionalNotes", "Note"), Setting()).SuccessCount);
            // Accepts either AdditionalNotes or AdditionalNotesRet as the element around the note.
            Assert.Matches("<AdditionalNotes(Ret)?>\\s*<Note>Call before noon</Note>", Host("<CustomerQueryRq></CustomerQueryRq>"));
        }

        [Fact]
        public void ExecutionDataAddedForTheSameRowsFromManyThreadsAtOnceIsAllKept()
        {
            ImportService.ImportJob job = ImportService.ImportJob.InitJob(new JobContext { Entity = EntityType.Customer, ImportSetting = Setting() }, 1, 1);
            // Eight threads each add rows "0" to "19999", so every key gets 8 entries, and 8 ×
            // 20000 = 160000 must all be kept.
            System.Threading.Tasks.Parallel.For(0, 8, t =>
            {
                for (int row = 0; row < 20000; row++)
                    job.AddToExecutionDictionary(row.ToString(), new ExecutionData(EntityType.Customer, t + "-" + row));
            });
            Assert.Equal(8 * 20000, job.ExecutionDictionary.Values.Sum(list => list.Count));
        }
    }
}
