using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService;
using ImportService.PRIVERIO;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>The step after an import adds the payments of the new records, and the job then ends.</summary>
    [Collection("ServiceFactory")]
    public class PostImportTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-postimport");
        private readonly string companyFile;

        public PostImportTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>The end-of-job step of each job listed in the history has written its metadata.</summary>
        private static void Ended(int jobs)
        {
            History[] history = ServiceFactory.HistoryManager.GetAll().ToArray();
            Assert.Equal(jobs, history.Length);
            Assert.All(history, h => Assert.NotNull(JobMetaData.FetchJobMetaData(h.JobId)));
        }

        [Fact]
        public void WithApplyPaymentANewInvoiceAndANewBillArePaidInFullAndTheJobsEnd()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>" +
                 "<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Accounts Payable</Name><AccountType>AccountsPayable</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq><AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");
            ImportSetting setting = TestAppFolder.Setting();
            setting.ApplyPayment = true;
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Invoice, setting).SuccessCount);
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Bill, setting).SuccessCount);
            Assert.Matches("<AppliedToTxnRet>\\s*<TxnID>" + TestAppFolder.Id(Host("<InvoiceQueryRq></InvoiceQueryRq>")) + "</TxnID>(?:(?!</AppliedToTxnRet>)[\\s\\S])*<Amount>80.00</Amount>", Host("<ReceivePaymentQueryRq></ReceivePaymentQueryRq>"));
            Assert.Matches("<AppliedToTxnRet>\\s*<TxnID>" + TestAppFolder.Id(Host("<BillQueryRq></BillQueryRq>")) + "</TxnID>(?:(?!</AppliedToTxnRet>)[\\s\\S])*<Amount>500.00</Amount>", Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));
            Ended(2);
        }
    }
}
