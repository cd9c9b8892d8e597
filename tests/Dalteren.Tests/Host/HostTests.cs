/*
 * Opens a connection to a company file named in a temporary folder, sends qbXML requests through
 * the program's services and checks both the answers and the connection state. Request wraps the
 * request elements that each test adds in an envelope at the session's highest supported version.
 * Connect must run first in every test that sends requests, and Dispose closes the static
 * connection so the next test in the collection starts unconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The connection to the host (the QBXMLRP2Lib stand-in) and the services every job sends its
    /// requests through. QBSessionManager is static, so these tests share one collection.
    /// </summary>
    [Collection("PRIVERIO host")]
    public class HostTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so company files never carry records from one test
        /// to the next.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dalteren-host-" + Guid.NewGuid().ToString("N"));

        public HostTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Closes the connection before the folder is deleted.
            QBSessionManager.CloseQBConnection();
            Directory.Delete(folder, true);
        }

        private string Connect()
        {
            string file = Path.Combine(folder, "Acme Supplies.xml");
            // The file is only named, never created; the call must report the open status.
            Assert.Equal(Constants.QB_CONN_STATUS_OPEN, QBSessionManager.OpenQBConnection(file));
            return file;
        }

        private static XmlDocument Request(Action<XmlDocument, XmlElement> fill)
        {
            XmlDocument doc = new XmlDocument();
            // The envelope is built at MaxVersion, so Connect has to have run first.
            fill(doc, QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion));
            return doc;
        }

        [Fact]
        public void ConnectsToTheCompanyFileAndReadsItsDetails()
        {
            string file = Connect();

            Assert.Equal(file, QBSessionManager.ConnectedCompanyFile());
            // The company name checked below is the file's name without its extension.
            Assert.Equal("13.0", QBSessionManager.MaxVersion);
            Assert.Equal("Acme Supplies", QBCompanyService.FetchCompanyDetails().CompanyName);
            Assert.Contains("13.0", QBCompanyService.FetchHostDetails().SupportedQBXMLVersion);

            QBSessionManager.CloseQBConnection();
            // Closing clears both the ticket and the connected file.
            Assert.Null(QBSessionManager.Ticket);
            Assert.Null(QBSessionManager.ConnectedCompanyFile());
        }

        [Fact]
        public void AddsCustomersReadsThemBackPageByPageAndDeletesOne()
        {
            Connect();
            // more customers than one page of the iterator, so the read has to continue it
            const int count = 501;
            XmlDocument add = Request((doc, msgs) =>
            {
                for (int i = 1; i <= count; i++)
                {
                    XmlElement rq = doc.CreateElement("CustomerAddRq");
                    // requestID numbers each request, so each of the 501 should get its own
                    // response.
                    rq.SetAttribute("requestID", i.ToString());
                    XmlElement customer = doc.CreateElement("CustomerAdd");
                    customer.AppendChild(QbXmlUtils.CreateXmlElement(doc, "Name", "Customer " + i));
                    rq.AppendChild(customer);
                    msgs.AppendChild(rq);
                }
            });
            string added = QBUpsertService.GetQBManager()("import-1", add);
            // A count of 501 CustomerRet elements shows that every request in the batch succeeded.
            Assert.Equal(count, QbXmlUtils.ProcessResponseForTags(added, new[] { "CustomerRet" }).Count);

            List<QBEntity> customers = QBGeneralService.FetchEntityList(EntityType.Customer);
            Assert.Equal(count, customers.Count);
            // The last customer is read to get the ListID that the delete request needs.
            Customer last = customers.Cast<Customer>().Single(c => c.Name == "Customer 501");
            Assert.False(string.IsNullOrEmpty(last.ListID));

            XmlDocument delete = Request((doc, msgs) =>
            {
                XmlElement rq = doc.CreateElement("ListDelRq");
                rq.SetAttribute("requestID", last.ListID);
                rq.AppendChild(QbXmlUtils.CreateXmlElement(doc, "ListDelType", "Customer"));
                rq.AppendChild(QbXmlUtils.CreateXmlElement(doc, "ListID", last.ListID));
                msgs.AppendChild(rq);
            });
            string deleted = QBDeleteService.GetQBDeleteManager()("delete-1", delete);
            // Status code "0" means the host accepted the delete.
            Assert.Equal("0", QbXmlUtils.FetchStatusCode(deleted, "ListDelRs"));

            Assert.Empty(QBGeneralService.FetchEntityListByName(EntityType.Customer, new List<string> { "Customer 501" }));
            // The total drops from 501 to 500.
            Assert.Equal(count - 1, QBGeneralService.FetchEntityList(EntityType.Customer).Count);
        }

        [Fact]
        public void AConnectionTheHostRefusesWithAnUnknownMessageAnswersAnErrorMessage()
        {
            // no company file named here nor in the environment: both attempts fail with a message the table does not know
            Environment.SetEnvironmentVariable(QBXMLRP2Lib.RequestProcessor2.CompanyFileVariable, null);

            // With an empty path and the variable cleared, the host has no company file to open.
            string status = QBSessionManager.OpenQBConnection("");

            Assert.False(string.IsNullOrEmpty(status));
            // The status must be some message, not empty, and not the open status.
            Assert.NotEqual(Constants.QB_CONN_STATUS_OPEN, status);
        }

        [Fact]
        public void AFailureOfTheHostReachesTheCallerAsQBException()
        {
            Connect();
            // the host drops the session while the program still holds its ticket
            QBSessionManager.RequestProcessor.EndSession(QBSessionManager.Ticket);

            // Reading details after the session has ended must raise QBException with the
            // service's own message prefix.
            QBException read = Assert.Throws<QBException>(() => QBCompanyService.FetchCompanyDetails());
            Assert.StartsWith("error while processing the request on QBD", read.QBErrorMessage);

            XmlDocument add = Request((doc, msgs) =>
            {
                XmlElement rq = doc.CreateElement("CustomerAddRq");
                XmlElement customer = doc.CreateElement("CustomerAdd");
                customer.AppendChild(QbXmlUtils.CreateXmlElement(doc, "Name", "Late customer"));
                rq.AppendChild(customer);
                msgs.AppendChild(rq);
            });
            QBException upsert = Assert.Throws<QBException>(() => QBUpsertService.GetQBManager()("import-2", add));
            // The upsert path passes on the host's own message about the stale ticket.
            Assert.Equal("The ticket parameter is invalid.", upsert.QBErrorMessage);
        }
    }
}
