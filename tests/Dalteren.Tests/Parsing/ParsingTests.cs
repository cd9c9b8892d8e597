/*
 * Checks each file parser against small files written to the temp folder. CSV, Excel, IIF, QIF and
 * OFX content is either mapped to customer names through MappingService.getEntityList or read
 * directly as header and row cells. Every test writes its own randomly named file and deletes it
 * in a finally block. Further tests cover file locking after a CSV read, number-formatted Excel
 * cells, culture-independent version parsing and matching host records to an import row by name
 * and date.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// Each parser reads a file written here, and MappingService.getEntityList maps its rows to
    /// customers through a mapping that takes the name from one file column.
    /// </summary>
    public class ParsingTests
    {
        static ParsingTests()
        {
            // Runs once for the class, before the first test, so parsers are registered before any
            // FileParserFactory or MappingService call.
            ProgramStart.InitParsers();
        }

        /// <summary>
        /// fileName is only an extension here. It is appended to a random name, so each call gets
        /// its own file and the extension stays last.
        /// </summary>
        private static List<string> ImportNames(string fileName, string content, string nameHeader, FileData sheet = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + fileName);
            // A null content means an Excel test, which gets the workbook from WriteWorkbook
            // instead of text.
            if (content != null)
                File.WriteAllText(path, content);
            else
                WriteWorkbook(path);
            try
            {
                MappingConfig config = new MappingConfig("Default", MappingType.MULTI_LINE) { Entity = EntityType.Customer };
                // The only mapped field is Name, taken from the file column nameHeader, so each
                // resulting entity carries just that value.
                config.Lines = new List<MappingLine> { new MappingLine("Name", nameHeader) { Selected = true } };
                ImportSetting setting = new ImportSetting { DateFormat = "MM/dd/yyyy" };
                List<PRIVERIOEntity> entities = MappingService.getEntityList(setting, config, path, sheet);
                // Names come back in the order of the rows, which is the order the tests assert.
                return entities.Select(x => x.Name).ToList();
            }
            finally
            {
                // The temp file is deleted even when mapping throws.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Writes a "Customers" sheet with a header row and two data rows.
        /// </summary>
        private static void WriteWorkbook(string path, string numberFormat = null)
        {
            XSSFWorkbook workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Customers");
            string[][] cells = { new[] { "Customer Name", "Phone" }, new[] { "Acme", "555-0100" }, new[] { "Beta", "555-0101" } };
            // A single style object is shared by every number cell.
            var style = workbook.CreateCellStyle();
            if (numberFormat != null)
                style.DataFormat = workbook.CreateDataFormat().GetFormat(numberFormat);
            for (int r = 0; r < cells.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < cells[r].Length; c++)
                    row.CreateCell(c).SetCellValue(cells[r][c]);
                // A number cell in the given format, such as a date or a duration, after the text.
                if (numberFormat != null && r > 0)
                {
                    // cells[r].Length is 2, so the number lands in the third column, index 2.
                    var cell = row.CreateCell(cells[r].Length);
                    // Under m/d/yyyy, ExcelDateCellWithoutDateFormatKeepsItsMonth expects this
                    // value to read as 1/15/2020.
                    cell.SetCellValue(43845.5);
                    cell.CellStyle = style;
                }
            }
            // File.Create overwrites whatever is at the path.
            using (FileStream stream = File.Create(path))
                workbook.Write(stream);
        }

        [Fact]
        public void CsvRowsBecomeCustomers()
        {
            // The empty line between the two data rows must be skipped rather than becoming a
            // customer with an empty name.
            List<string> names = ImportNames(".csv", "Customer Name,Phone\nAcme,555-0100\n\nBeta,555-0101\n", "Customer Name");
            Assert.Equal(new[] { "Acme", "Beta" }, names);
        }

        [Fact]
        public void ExcelSheetRowsBecomeCustomers()
        {
            // The sheet is chosen by name in Data, together with Index 0.
            List<string> names = ImportNames(".xlsx", null, "Customer Name", new FileData { Data = "Customers", Index = 0 });
            Assert.Equal(new[] { "Acme", "Beta" }, names);
        }

        [Fact]
        public void IifCustomerListBecomesCustomers()
        {
            // The "!CUST" line defines the column names, and each "CUST" line is a record under
            // them.
            List<string> names = ImportNames(".iif", "!CUST\tNAME\tPHONE1\nCUST\tAcme\t555-0100\nCUST\tBeta\t555-0101\n", "NAME");
            Assert.Equal(new[] { "Acme", "Beta" }, names);
        }

        [Fact]
        public void IifTransactionRowValuesLineUpWithTheirHeaders()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".iif");
            File.WriteAllText(path, "!TRNS\tTRNSTYPE\tNAME\n!SPL\tTRNSTYPE\tAMOUNT\n!ENDTRNS\nTRNS\tINVOICE\tAcme\nSPL\tINVOICE\t-10.00\nENDTRNS\n");
            try
            {
                FileParserRequest request = new FileParserRequest { Path = path, Entity = EntityType.Invoice };
                IFileParser parser = FileParserFactory.GetParser(request);
                List<FileData> headers = parser.GetHeaders(request);
                // Row 0 is the first transaction. Its TRNS values keep plain header names, and its
                // SPL values are found under names prefixed "SPL_", as the two asserts show.
                List<FileData> row = parser.GetRow(request, 0);
                // Finds the header's Index, then the row cell with the same Index. The casts to
                // string make == compare text instead of object references.
                string Cell(string header) => row.First(x => (string)x.Index == (string)headers.First(h => h.Data == header).Index).Data;
                Assert.Equal("Acme", Cell("NAME"));
                Assert.Equal("-10.00", Cell("SPL_AMOUNT"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void QifBankPayeesBecomeCustomers()
        {
            string qif = "!Account\nNChecking\nTBank\n^\n!Type:Bank\nD01/15/2020\nT-12.50\nPAcme\n^\nD01/16/2020\nT100.00\nPBeta\n^\n";
            // The column is addressed by a dotted path, not by a header in the file.
            List<string> names = ImportNames(".qif", qif, "Transaction.BasicTransaction.Payee");
            Assert.Equal(new[] { "Acme", "Beta" }, names);
        }

        [Fact]
        public void QifSplitsGiveOneRowEachWithTheirAmounts()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".qif");
            // One card transaction with a total of -30.00 and two splits of -10.00 and -20.00.
            File.WriteAllText(path, "!Type:CCard\nD01/15/2020\nT-30.00\nPShop\nSFood\nEsnacks\n$-10.00\nSHome\n$-20.00\n^\n");
            try
            {
                FileParserRequest request = new FileParserRequest { Path = path, DateFormat = "MM/dd/yyyy" };
                List<List<FileData>> rows = FileParserFactory.GetParser(request).GetRows(request);
                // Each split becomes its own row.
                Assert.Equal(2, rows.Count);
                string Cell(List<FileData> row, string key) => row.First(x => (string)x.Index == key).Data;
                Assert.Equal("snacks", Cell(rows[0], "Transaction.BasicTransaction.SplitMemos"));
                Assert.Equal("-20.00", Cell(rows[1], "Transaction.BasicTransaction.SplitAmounts"));
                // The second row's Debit is 30.00, the total -30.00 with its sign dropped, not
                // that split's own -20.00.
                Assert.Equal("30.00", Cell(rows[1], "Transaction.BasicTransaction.Debit"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OfxTransactionNamesBecomeCustomers()
        {
            // SGML-style OFX leaves leaf tags unclosed, and the first DTPOSTED carries a time and
            // a bracketed zone. Both must parse for the two names to come out.
            string ofx = "OFXHEADER:100\nDATA:OFXSGML\n\n<OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><CURDEF>USD\n"
                + "<BANKACCTFROM><BANKID>123<ACCTID>456<ACCTTYPE>CHECKING</BANKACCTFROM>\n"
                + "<BANKTRANLIST><DTSTART>20200101<DTEND>20200131\n"
                + "<STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20200115120000[-5:EST]<TRNAMT>-12.50<FITID>1<NAME>Acme</STMTTRN>\n"
                + "<STMTTRN><TRNTYPE>CREDIT<DTPOSTED>20200116<TRNAMT>100.00<FITID>2<NAME>Beta<MEMO>refund</STMTTRN>\n"
                + "</BANKTRANLIST><LEDGERBAL><BALAMT>87.50<DTASOF>20200131</LEDGERBAL></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>\n";
            List<string> names = ImportNames(".ofx", ofx, "NAME");
            Assert.Equal(new[] { "Acme", "Beta" }, names);
        }

        [Fact]
        public void CsvFileIsFreeAfterItsRowsAreRead()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllText(path, "Customer Name,Phone\nAcme,555-0100\n");
            try
            {
                FileParserRequest request = new FileParserRequest { Path = path };
                // The parser is chosen by FileType here rather than from the request's path.
                IFileParser parser = FileParserFactory.GetParser(FileType.CSV);
                parser.GetHeaders(request);
                parser.GetRows(request);
                // Opening with FileShare.None throws if the parser still holds the file, so the
                // test fails unless GetHeaders and GetRows both released it.
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>Reads the rows of a workbook whose third column holds numbers in the given format.</summary>
        private static List<List<FileData>> ReadWorkbookRows(string numberFormat, string dateFormat)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            WriteWorkbook(path, numberFormat);
            try
            {
                // SheetName matches the sheet that WriteWorkbook creates.
                FileParserRequest request = new FileParserRequest { Path = path, SheetName = "Customers", DateFormat = dateFormat };
                // The rows come back as a List before the finally block deletes the file.
                return FileParserFactory.GetParser(request).GetRows(request);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExcelDurationCellKeepsTheRowsRead()
        {
            // With a duration-formatted third column, both data rows must still be read, checked
            // through their first cell.
            Assert.Equal(new[] { "Acme", "Beta" }, ReadWorkbookRows("[h]:mm:ss", "MM/dd/yyyy").Select(x => x[0].Data));
        }

        [Fact]
        public void ExcelDateCellWithoutDateFormatKeepsItsMonth()
        {
            // [0][2] is the first data row's third column, since the header row is not among the
            // returned rows. With no DateFormat, the cell's own m/d/yyyy format has to give the
            // text.
            Assert.Equal("1/15/2020", ReadWorkbookRows("m/d/yyyy", null)[0][2].Data);
        }

        [Fact]
        public void HostVersionWithADotReadsTheSameUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so "13.0" read under the current
            // culture would not give 13.0.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(13.0, QbXmlSupport.GetMaxVersion("13.0"));
            }
            finally
            {
                // The original culture is restored because the thread, and later tests on it,
                // would otherwise keep de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void HostRecordMatchesARowOfItsDayAndName()
        {
            // The host gives TxnDate as text; an import row gives its date in the job's format.
            FieldRefEntity acme = new FieldRefEntity { FullName = "Acme" };
            // The host's TxnDate is in yyyy-MM-dd form while the row date is parsed with the given
            // format. The two match here because they name the same day.
            Assert.True(new StatementCharge { TxnDate = "2024-03-05", Customer = acme }.Equals("Acme", "03/05/2024", "MM/dd/yyyy"));
            Assert.True(new VendorCredit { TxnDate = "2024-03-05", Vendor = acme }.Equals("Acme", "03/05/2024", "MM/dd/yyyy"));
            Assert.True(new Invoice { TxnDate = "2024-03-05", Customer = acme }.Equals("Acme", "03/05/2024", "MM/dd/yyyy"));
            Assert.True(new Bill { TxnDate = "2024-03-05", Vendor = acme }.Equals("Acme", "03/05/2024", "MM/dd/yyyy"));
            // One day later than the row date, so the Bill must not match even though the name is
            // the same.
            Assert.False(new Bill { TxnDate = "2024-03-06", Vendor = acme }.Equals("Acme", "03/05/2024", "MM/dd/yyyy"));
        }
    }
}
