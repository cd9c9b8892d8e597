// STAND-IN for the accounting host's company file: one XML file whose root holds CompanyRet, HostRet,
// PreferencesRet and, under Records, the stored records (*Ret) of every entity type. It answers the requests of a
// QBXMLMsgsRq in order (Add, Mod, Query, ListDel/TxnDel, DataExt, company/host/preferences queries).
// Of the host's accounting it keeps only a transaction's totals, summed from its lines (no sales tax), and the open
// balance of an invoice or a bill, lowered by the payments applied to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace QBXMLRP2Lib
{
    /// <summary>
    /// Unlike the host, it loads the whole company file into one XML tree before each batch, under
    /// a lock shared by every instance, and answers each request of the batch in turn against that
    /// tree. The file is written back only when an Add, Mod, delete or custom-field request changed
    /// it. New ids, edit sequences and line ids all come from one counter kept in the root's nextID
    /// attribute. After any write, totals are summed again from the lines, for the record itself
    /// and for each transaction its applied payments name. Query iterators are kept only in this
    /// instance's memory, so they are not in the file and another instance does not know them.
    /// </summary>
    internal class CompanyFile
    {
        private const string StatusOk = "Status OK";
        private const string NoMatch = "A query request did not find a matching object in QuickBooks";
        private static readonly object FileLock = new object();
        private static readonly string[] ListTypes =
        {
            "Account", "BillingRate", "Class", "Currency", "Customer", "CustomerMsg", "CustomerType", "DataExtDef",
            "DateDrivenTerms", "Employee", "InventorySite", "JobType", "OtherName", "PaymentMethod", "PayrollItemNonWage",
            "PayrollItemWage", "PriceLevel", "SalesRep", "SalesTaxCode", "ShipMethod", "StandardTerms", "Template", "ToDo",
            "UnitOfMeasureSet", "Vehicle", "Vendor", "VendorType", "WorkersCompCode"
        };
        // The totals the host computes from a transaction's lines, by the names qbXML gives them for each type.
        private static readonly Dictionary<string, string[]> Totals = new Dictionary<string, string[]>
        {
            { "Invoice", new[] { "Subtotal", "SalesTaxTotal", "BalanceRemaining" } },
            { "SalesReceipt", new[] { "Subtotal", "SalesTaxTotal", "TotalAmount" } },
            { "Estimate", new[] { "Subtotal", "SalesTaxTotal", "TotalAmount" } },
            { "SalesOrder", new[] { "Subtotal", "SalesTaxTotal", "TotalAmount" } },
            { "CreditMemo", new[] { "Subtotal", "SalesTaxTotal", "TotalAmount", "CreditRemaining" } },
            { "PurchaseOrder", new[] { "TotalAmount" } },
            { "ItemReceipt", new[] { "TotalAmount" } },
            { "Bill", new[] { "AmountDue", "OpenAmount" } },
            { "VendorCredit", new[] { "CreditAmount", "OpenAmount" } },
            { "Check", new[] { "Amount" } },
            { "CreditCardCharge", new[] { "Amount" } },
            { "CreditCardCredit", new[] { "Amount" } },
            { "Deposit", new[] { "DepositTotal" } },
            { "Charge", new[] { "BalanceRemaining" } },
            { "BillPaymentCheck", new[] { "Amount" } },
            { "BillPaymentCreditCard", new[] { "Amount" } },
        };
        private static readonly string[] Versions = { "1.0", "1.1", "2.0", "2.1", "3.0", "4.0", "4.1", "5.0", "6.0", "7.0", "8.0", "10.0", "11.0", "12.0", "13.0" };

        // iteratorID -> keys ("type|id") of the records still to be returned
        private readonly Dictionary<string, List<string>> iterators = new Dictionary<string, List<string>>();
        private XDocument doc;

        public string Path { get; }

        public CompanyFile(string path)
        {
            Path = path;
            lock (FileLock)
            {
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    NewFile(System.IO.Path.GetFileNameWithoutExtension(path)).Save(path);
                }
            }
        }

        private XElement Records
        {
            get
            {
                if (doc.Root.Element("Records") == null)
                    doc.Root.Add(new XElement("Records"));
                return doc.Root.Element("Records");
            }
        }

        public string[] SupportedVersions()
        {
            lock (FileLock)
            {
                doc = XDocument.Load(Path);
                return doc.Root.Element("HostRet").Elements("SupportedQBXMLVersion").Select(e => e.Value).ToArray();
            }
        }

        public string ProcessRequest(string xml)
        {
            XDocument request;
            try
            {
                request = XDocument.Parse(xml);
            }
            catch (XmlException e)
            {
                throw new COMException("QuickBooks found an error when parsing the provided XML text stream. " + e.Message);
            }
            XElement msgsRq = request.Root?.Element("QBXMLMsgsRq");
            if (request.Root?.Name.LocalName != "QBXML" || msgsRq == null)
                throw new COMException("QuickBooks found an error when parsing the provided XML text stream.");
            bool stopOnError = (string)msgsRq.Attribute("onError") == "stopOnError";
            XElement msgsRs = new XElement("QBXMLMsgsRs");
            lock (FileLock)
            {
                doc = XDocument.Load(Path);
                bool changed = false;
                foreach (XElement rq in msgsRq.Elements())
                {
                    XElement rs = Answer(rq, ref changed);
                    msgsRs.Add(rs);
                    if (stopOnError && (string)rs.Attribute("statusSeverity") == "Error")
                        break;
                }
                if (changed)
                    doc.Save(Path);
            }
            return "<?xml version=\"1.0\" ?>\n" + new XElement("QBXML", msgsRs).ToString();
        }

        private XElement Answer(XElement rq, ref bool changed)
        {
            string name = rq.Name.LocalName;
            // as the host, a request name without Rq is not supported (3250 below)
            string op = name.EndsWith("Rq") ? name.Substring(0, name.Length - 2) : "";
            switch (op)
            {
                case "HostQuery":
                case "CompanyQuery":
                case "PreferencesQuery":
                    XElement ret = doc.Root.Element(op.Substring(0, op.Length - 5) + "Ret");
                    return ret == null ? Response(rq, 1, "Info", NoMatch) : Response(rq, 0, "Info", StatusOk, new XElement(ret));
                case "ListDel":
                    return Delete(rq, "ListDelType", "ListID", ref changed);
                case "TxnDel":
                    return Delete(rq, "TxnDelType", "TxnID", ref changed);
                case "DataExtAdd":
                case "DataExtMod":
                    return SetDataExt(rq, rq.Element(op), ref changed);
            }
            if (op.EndsWith("Add") && rq.Element(op) != null)
                return Add(rq, op.Substring(0, op.Length - 3), rq.Element(op), ref changed);
            if (op.EndsWith("Mod") && rq.Element(op) != null)
                return Mod(rq, op.Substring(0, op.Length - 3), rq.Element(op), ref changed);
            if (op.EndsWith("Query"))
                return Query(rq, op.Substring(0, op.Length - 5));
            return Response(rq, 3250, "Error", "The request \"" + name + "\" is not supported by this host.");
        }

        /// <summary>
        /// No check is made that a list record with the same name already exists, so a duplicate is
        /// stored. The real host refuses such an Add with status 3100.
        /// </summary>
        private XElement Add(XElement rq, string type, XElement add, ref bool changed)
        {
            bool isList = IsList(type);
            int n = NextNumber();
            string now = Now();
            XElement ret = new XElement(type + "Ret",
                new XElement(isList ? "ListID" : "TxnID", NewId(n, isList)),
                new XElement("TimeCreated", now),
                new XElement("TimeModified", now),
                new XElement("EditSequence", NextNumber()));
            if (!isList)
                ret.Add(new XElement("TxnNumber", n));
            // Request elements are copied as they come, with no check against the qbXML schema, so
            // an unknown or misplaced element is stored and echoed back. The real host rejects
            // such a request.
            ret.Add(add.Elements().Select(ToRet));
            if (!isList && ret.Element("TxnDate") == null)
                ret.Add(new XElement("TxnDate", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            CompleteRefs(ret, type);
            if (isList)
                SetNames(ret);
            SetTotals(ret, type);
            Records.Add(ret);
            SetBalances(ret.Elements("AppliedToTxnRet"));
            changed = true;
            return Response(rq, 0, "Info", StatusOk, new XElement(ret));
        }

        private XElement Mod(XElement rq, string type, XElement mod, ref bool changed)
        {
            string idName = IsList(type) ? "ListID" : "TxnID";
            string id = (string)mod.Element(idName);
            XElement ret = Find(type, idName, id);
            if (ret == null)
                return Response(rq, 3120, "Error", "Object \"" + id + "\" specified in the request cannot be found.");
            List<XElement> applied = ret.Elements("AppliedToTxnRet").ToList();
            HashSet<XName> seen = new HashSet<XName>();
            // The EditSequence sent with a Mod is dropped without being compared, so a Mod built
            // from an out-of-date copy still succeeds. The real host answers it with status 3200.
            foreach (XElement child in mod.Elements().Where(c => c.Name != idName && c.Name != "EditSequence"))
            {
                XElement value = ToRet(child);
                if (!seen.Add(value.Name))
                {
                    ret.Elements(value.Name).Last().AddAfterSelf(value);
                    continue;
                }
                List<XElement> old = ret.Elements(value.Name).ToList();
                if (old.Count == 0)
                    ret.Add(value);
                else
                {
                    old[0].AddBeforeSelf(value);
                    old.Remove();
                }
            }
            ret.SetElementValue("TimeModified", Now());
            ret.SetElementValue("EditSequence", NextNumber());
            CompleteRefs(ret, type);
            if (idName == "ListID")
                SetNames(ret);
            SetTotals(ret, type);
            SetBalances(applied.Concat(ret.Elements("AppliedToTxnRet")));
            changed = true;
            return Response(rq, 0, "Info", StatusOk, new XElement(ret));
        }

        private XElement Delete(XElement rq, string typeTag, string idTag, ref bool changed)
        {
            string type = (string)rq.Element(typeTag);
            string id = (string)rq.Element(idTag);
            XElement ret = Find(type, idTag, id);
            if (ret == null)
                return Response(rq, 3120, "Error", "Object \"" + id + "\" specified in the request cannot be found.");
            // The record is removed even if other records still refer to it, and those references
            // are left as they are.
            ret.Remove();
            changed = true;
            XElement rs = Response(rq, 0, "Info", StatusOk, new XElement(typeTag, type), new XElement(idTag, id), new XElement("TimeDeleted", Now()));
            XElement label = ret.Element(idTag == "ListID" ? "FullName" : "RefNumber");
            if (label != null)
                rs.Add(new XElement(label));
            return rs;
        }

        private XElement SetDataExt(XElement rq, XElement ext, ref bool changed)
        {
            XElement objRef = ext?.Element("ListObjRef");
            string txnId = (string)ext?.Element("TxnID");
            string type = (string)ext?.Element("ListDataExtType") ?? (string)ext?.Element("TxnDataExtType") ?? "";
            XElement ret = objRef != null
                ? Records.Elements().FirstOrDefault(r => TypeMatches(type, TypeOf(r)) && RefMatches(objRef, r))
                : Find(type, "TxnID", txnId);
            if (ret == null)
                return Response(rq, 3120, "Error", "Object \"" + ((string)objRef?.Element("FullName") ?? (string)objRef?.Element("ListID") ?? txnId) + "\" specified in the request cannot be found.");
            string owner = (string)ext.Element("OwnerID");
            string extName = (string)ext.Element("DataExtName");
            string extType = (string)Records.Elements("DataExtDefRet").FirstOrDefault(d => (string)d.Element("DataExtName") == extName)?.Element("DataExtType") ?? "STR255TYPE";
            ret.Elements("DataExtRet").Where(d => (string)d.Element("OwnerID") == owner && (string)d.Element("DataExtName") == extName).Remove();
            XElement value = new XElement("DataExtRet", new XElement("OwnerID", owner), new XElement("DataExtName", extName),
                new XElement("DataExtType", extType), new XElement("DataExtValue", (string)ext.Element("DataExtValue")));
            ret.Add(value);
            changed = true;
            return Response(rq, 0, "Info", StatusOk, new XElement(value));
        }

        private XElement Query(XElement rq, string type)
        {
            bool isList = IsList(type) || type == "Item" || type == "Entity" || type == "Terms";
            string iterator = (string)rq.Attribute("iterator");
            string iteratorId = (string)rq.Attribute("iteratorID");
            List<XElement> matches;
            if (iterator == "Continue")
            {
                List<string> rest;
                if (iteratorId == null || !iterators.TryGetValue(iteratorId, out rest))
                    return Response(rq, 3170, "Error", "The iterator \"" + iteratorId + "\" is not valid.");
                matches = rest.Select(FindByKey).Where(r => r != null).ToList();
            }
            else
            {
                matches = Records.Elements().Where(r => TypeMatches(type, TypeOf(r)) && Filter(rq, r, isList)).ToList();
                iteratorId = iterator == "Start" ? Guid.NewGuid().ToString("B") : null;
            }
            int max;
            List<XElement> page = int.TryParse((string)rq.Element("MaxReturned"), out max) ? matches.Take(max).ToList() : matches;
            XElement rs = page.Count == 0
                ? Response(rq, 1, "Info", NoMatch)
                : Response(rq, 0, "Info", StatusOk, page.Select(r => new XElement(r)));
            if (iteratorId != null)
            {
                int remaining = matches.Count - page.Count;
                rs.SetAttributeValue("iteratorRemainingCount", remaining);
                rs.SetAttributeValue("iteratorID", iteratorId);
                if (remaining > 0)
                    iterators[iteratorId] = matches.Skip(page.Count).Select(Key).ToList();
                else
                    iterators.Remove(iteratorId);
            }
            return rs;
        }

        private static bool Filter(XElement rq, XElement r, bool isList)
        {
            // custom-field definitions are asked for by their owners or by the objects they are assigned to
            if (r.Name == "DataExtDefRet")
                return Named(rq, "OwnerID", r) && Named(rq, "AssignToObject", r);
            string idName = isList ? "ListID" : "TxnID";
            List<string> ids = rq.Elements(idName).Select(e => e.Value).ToList();
            if (ids.Count > 0)
                return ids.Contains((string)r.Element(idName));
            List<string> names = rq.Elements("FullName").Select(e => e.Value).ToList();
            if (names.Count > 0)
                return names.Any(n => Same(n, (string)r.Element("FullName")));
            List<string> refNumbers = rq.Elements("RefNumber").Select(e => e.Value).ToList();
            if (refNumbers.Count > 0)
                return refNumbers.Any(n => Same(n, (string)r.Element("RefNumber")));
            if (isList)
            {
                string status = (string)rq.Element("ActiveStatus") ?? "ActiveOnly";
                bool active = (string)r.Element("IsActive") != "false";
                if ((status == "ActiveOnly" && !active) || (status == "InactiveOnly" && active))
                    return false;
            }
            string paid = (string)rq.Element("PaidStatus");
            bool isPaid = (string)r.Element("IsPaid") == "true";
            if ((paid == "PaidOnly" && !isPaid) || (paid == "NotPaidOnly" && isPaid))
                return false;
            return Matches(rq.Element("NameFilter"), "Name", (string)r.Element("FullName") ?? (string)r.Element("Name"))
                && Matches(rq.Element("RefNumberFilter"), "RefNumber", (string)r.Element("RefNumber"))
                && InRange(rq.Element("NameRangeFilter"), "FromName", "ToName", (string)r.Element("FullName"))
                && InRange(rq.Element("RefNumberRangeFilter"), "FromRefNumber", "ToRefNumber", (string)r.Element("RefNumber"))
                && InDates(rq, "FromModifiedDate", "ToModifiedDate", (string)r.Element("TimeModified"))
                && InDates(rq, "FromTxnDate", "ToTxnDate", (string)r.Element("TxnDate"))
                && HasRef(rq.Element("EntityFilter") ?? rq.Element("TimeTrackingEntityFilter"), r, n => n.EndsWith("EntityRef") || n == "CustomerRef" || n == "VendorRef" || n == "EmployeeRef")
                && HasRef(rq.Element("AccountFilter"), r, n => n.EndsWith("AccountRef"))
                && HasRef(rq.Element("CurrencyFilter"), r, n => n == "CurrencyRef");
        }

        private static bool Named(XElement rq, string tag, XElement r)
        {
            List<string> wanted = rq.Elements(tag).Select(e => e.Value).ToList();
            return wanted.Count == 0 || r.Elements(tag).Any(e => wanted.Any(w => Same(w, e.Value)));
        }

        private static bool Matches(XElement filter, string field, string value)
        {
            if (filter == null)
                return true;
            string wanted = (string)filter.Element(field) ?? "";
            value = value ?? "";
            switch ((string)filter.Element("MatchCriterion"))
            {
                case "Contains": return value.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                case "EndsWith": return value.EndsWith(wanted, StringComparison.OrdinalIgnoreCase);
                default: return value.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static bool InRange(XElement filter, string fromTag, string toTag, string value)
        {
            if (filter == null)
                return true;
            string from = (string)filter.Element(fromTag);
            string to = (string)filter.Element(toTag);
            return value != null && (string.IsNullOrEmpty(from) || Compare(value, from) >= 0) && (string.IsNullOrEmpty(to) || Compare(value, to) <= 0);
        }

        private static int Compare(string a, string b)
        {
            decimal x, y;
            if (decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out x) && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool InDates(XElement rq, string fromTag, string toTag, string value)
        {
            string from = rq.Descendants(fromTag).Select(e => e.Value).FirstOrDefault();
            string to = rq.Descendants(toTag).Select(e => e.Value).FirstOrDefault();
            if (from == null && to == null)
                return true;
            if (value == null)
                return false;
            DateTime date = ParseDate(value);
            if (from != null && date < ParseDate(from))
                return false;
            // a bound without a time of day takes in the whole day
            return to == null || (to.Contains("T") ? date <= ParseDate(to) : date < ParseDate(to).AddDays(1));
        }

        private static DateTime ParseDate(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
        }

        private static bool HasRef(XElement filter, XElement r, Func<string, bool> isRefName)
        {
            return filter == null || r.Descendants().Where(e => isRefName(e.Name.LocalName)).Any(e => RefMatchesFilter(filter, e));
        }

        private static bool RefMatchesFilter(XElement filter, XElement reference)
        {
            return filter.Elements("ListID").Any(id => id.Value == (string)reference.Element("ListID"))
                || filter.Elements("FullName").Any(n => Same(n.Value, (string)reference.Element("FullName")));
        }

        private static bool RefMatches(XElement reference, XElement record)
        {
            string id = (string)reference.Element("ListID");
            string fullName = (string)reference.Element("FullName");
            return id != null ? id == (string)record.Element("ListID") : fullName != null && Same(fullName, (string)record.Element("FullName"));
        }

        /// <summary>A reference given by ListID or FullName gets the other one from the record it names; an applied-to
        /// transaction gets the TxnType, TxnDate and RefNumber of the transaction it names, and keeps its PaymentAmount as Amount.</summary>
        private void CompleteRefs(XElement ret, string type)
        {
            foreach (XElement reference in ret.Descendants().Where(e => e.Name.LocalName.EndsWith("Ref") && (e.Element("ListID") != null || e.Element("FullName") != null)).ToList())
            {
                if (reference.Element("ListID") != null && reference.Element("FullName") != null)
                    continue;
                string refName = reference.Name.LocalName;
                List<XElement> found = Records.Elements().Where(r => r.Element("ListID") != null && RefMatches(reference, r)).ToList();
                XElement target = found.FirstOrDefault(r => refName.Contains(TypeOf(r)))
                    ?? found.FirstOrDefault(r => refName == "ParentRef" && TypeOf(r) == type)
                    ?? found.FirstOrDefault();
                if (target == null)
                    continue;
                if (reference.Element("ListID") == null)
                    reference.AddFirst(new XElement(target.Element("ListID")));
                if (target.Element("FullName") != null)
                    reference.SetElementValue("FullName", target.Element("FullName").Value);
            }
            foreach (XElement applied in ret.Elements("AppliedToTxnRet").Where(e => e.Element("TxnType") == null))
            {
                XElement txn = Records.Elements().FirstOrDefault(r => r.Element("TxnID") != null && (string)r.Element("TxnID") == (string)applied.Element("TxnID"));
                if (txn != null)
                    applied.Element("TxnID").AddAfterSelf(new XElement("TxnType", TypeOf(txn)), txn.Elements("TxnDate"), txn.Elements("RefNumber"));
                foreach (XElement paid in applied.Elements("PaymentAmount"))
                    paid.Name = "Amount";
            }
        }

        /// <summary>Sets the totals of <see cref="Totals"/> to the sum of the lines (or of the payments applied); the sales tax total is 0.
        /// The open balance of an invoice (BalanceRemaining) or a bill (OpenAmount) is the sum less the payments applied to it; at 0 it is paid.</summary>
        private void SetTotals(XElement ret, string type)
        {
            string[] totals;
            if (!Totals.TryGetValue(type, out totals))
                return;
            List<XElement> lines = ret.Descendants().Where(e => (e.Name.LocalName.EndsWith("LineRet") || e.Name == "AppliedToTxnRet")
                && !e.Elements().Any(c => c.Name.LocalName.EndsWith("LineRet"))).ToList();
            decimal sum = (lines.Count > 0 ? lines : new List<XElement> { ret }).Sum(LineAmount);
            foreach (string total in totals)
                ret.SetElementValue(total, Money(total == "SalesTaxTotal" ? 0 : sum));
            string open = type == "Invoice" ? "BalanceRemaining" : type == "Bill" ? "OpenAmount" : null;
            if (open == null)
                return;
            sum -= Records.Elements().SelectMany(r => r.Elements("AppliedToTxnRet")).Where(a => (string)a.Element("TxnID") == (string)ret.Element("TxnID")).Sum(LineAmount);
            ret.SetElementValue(open, Money(sum));
            ret.SetElementValue("IsPaid", sum <= 0 ? "true" : "false");
        }

        /// <summary>The transactions that a payment was or is applied to get their totals and open balances anew.</summary>
        private void SetBalances(IEnumerable<XElement> applied)
        {
            List<string> ids = applied.Select(a => (string)a.Element("TxnID")).ToList();
            foreach (XElement txn in Records.Elements().Where(r => r.Element("TxnID") != null && ids.Contains((string)r.Element("TxnID"))).ToList())
                SetTotals(txn, TypeOf(txn));
        }

        /// <summary>A line's Amount (PaymentAmount for an applied payment), else its Quantity (1 when not given) times its Rate or Cost, which the line keeps as its Amount.</summary>
        private static decimal LineAmount(XElement line)
        {
            decimal amount, rate, quantity;
            if (Number(line.Element("Amount") ?? line.Element("PaymentAmount"), out amount))
                return amount;
            if (!Number(line.Element("Rate") ?? line.Element("Cost"), out rate))
                return 0;
            amount = (Number(line.Element("Quantity"), out quantity) ? quantity : 1) * rate;
            line.SetElementValue("Amount", Money(amount));
            return amount;
        }

        private static bool Number(XElement e, out decimal value)
        {
            value = 0;
            return e != null && decimal.TryParse(e.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        private static string Money(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static void SetNames(XElement ret)
        {
            XElement name = ret.Element("Name");
            if (name == null)
            {
                string[] parts = new[] { "FirstName", "MiddleName", "LastName" }.Select(p => (string)ret.Element(p)).Where(p => !string.IsNullOrEmpty(p)).ToArray();
                if (parts.Length == 0)
                    return;
                ret.Add(name = new XElement("Name", string.Join(" ", parts)));
            }
            string parent = (string)ret.Element("ParentRef")?.Element("FullName");
            ret.SetElementValue("FullName", string.IsNullOrEmpty(parent) ? name.Value : parent + ":" + name.Value);
            ret.SetElementValue("Sublevel", string.IsNullOrEmpty(parent) ? 0 : parent.Count(c => c == ':') + 1);
            if (ret.Element("IsActive") == null)
                ret.Add(new XElement("IsActive", "true"));
        }

        /// <summary>Copies a request element as it is stored: XxxAdd blocks and XxxMod lines become XxxRet, other XxxMod blocks
        /// (SalesOrPurchaseMod) the Xxx they replace; new lines get a TxnLineID.</summary>
        private XElement ToRet(XElement e)
        {
            // the host answers a duration in hours, minutes and seconds (PT1H0M0S), whatever form it was sent in
            if (e.Name == "Duration")
            {
                TimeSpan span = XmlConvert.ToTimeSpan(e.Value);
                return new XElement(e.Name, string.Format("PT{0}H{1}M{2}S", (int)span.TotalHours, span.Minutes, span.Seconds));
            }
            if (!e.HasElements)
                return new XElement(e);
            string name = e.Name.LocalName;
            if (name.EndsWith("Add") || name.EndsWith("Mod"))
                name = name.Substring(0, name.Length - 3) + (name.EndsWith("Mod") && !name.Contains("Line") && name != "AppliedToTxnMod" ? "" : "Ret");
            XElement copy = new XElement(name, e.Attributes(), e.Elements().Select(ToRet));
            if (name.EndsWith("LineRet") || name.EndsWith("LineGroupRet"))
            {
                XElement lineId = copy.Element("TxnLineID");
                if (lineId == null || lineId.Value == "-1")
                {
                    lineId?.Remove();
                    copy.AddFirst(new XElement("TxnLineID", NewId(NextNumber(), false)));
                }
            }
            return copy;
        }

        private XElement Find(string type, string idName, string id)
        {
            return id == null ? null : Records.Elements().FirstOrDefault(r => TypeMatches(type ?? "", TypeOf(r)) && (string)r.Element(idName) == id);
        }

        private XElement FindByKey(string key)
        {
            return Records.Elements().FirstOrDefault(r => Key(r) == key);
        }

        private static string Key(XElement r)
        {
            return TypeOf(r) + "|" + ((string)r.Element("ListID") ?? (string)r.Element("TxnID"));
        }

        private static string TypeOf(XElement r)
        {
            string name = r.Name.LocalName;
            return name.Substring(0, name.Length - 3);
        }

        private static bool IsList(string type)
        {
            return ListTypes.Contains(type) || (type.StartsWith("Item") && type != "ItemReceipt");
        }

        private static bool TypeMatches(string wanted, string stored)
        {
            switch (wanted)
            {
                case "Item": return IsList(stored) && stored.StartsWith("Item");
                case "Entity": return stored == "Customer" || stored == "Vendor" || stored == "Employee" || stored == "OtherName";
                case "Terms": return stored == "StandardTerms" || stored == "DateDrivenTerms";
                default: return wanted == stored;
            }
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private int NextNumber()
        {
            int n = (int?)doc.Root.Attribute("nextID") ?? 1;
            doc.Root.SetAttributeValue("nextID", n + 1);
            return n;
        }

        private static string NewId(int n, bool isList)
        {
            long stamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return isList ? string.Format("{0:X8}-{1}", 0x80000000L + n, stamp) : string.Format("{0:X}-{1}", n, stamp);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        private static XElement Response(XElement rq, int statusCode, string severity, string message, params object[] content)
        {
            string name = rq.Name.LocalName;
            XElement rs = new XElement(name.EndsWith("Rq") ? name.Substring(0, name.Length - 2) + "Rs" : name + "Rs");
            if (rq.Attribute("requestID") != null)
                rs.SetAttributeValue("requestID", (string)rq.Attribute("requestID"));
            rs.SetAttributeValue("statusCode", statusCode);
            rs.SetAttributeValue("statusSeverity", severity);
            rs.SetAttributeValue("statusMessage", message);
            rs.Add(content);
            return rs;
        }

        private static XDocument NewFile(string companyName)
        {
            return new XDocument(new XElement("CompanyFile", new XAttribute("nextID", 1),
                new XComment(" Company file of the QBXMLRP2Lib stand-in for the accounting host (not the host's own format). "),
                new XElement("CompanyRet",
                    new XElement("IsSampleCompany", "false"),
                    new XElement("CompanyName", companyName),
                    new XElement("LegalCompanyName", companyName)),
                new XElement("HostRet",
                    new XElement("ProductName", "QBXMLRP2Lib stand-in"),
                    new XElement("MajorVersion", "13"),
                    new XElement("MinorVersion", "0"),
                    new XElement("Country", "US"),
                    Versions.Select(v => new XElement("SupportedQBXMLVersion", v)),
                    new XElement("IsAutomaticLogin", "false"),
                    new XElement("QBFileMode", "SingleUser")),
                new XElement("PreferencesRet"),
                new XElement("Records")));
        }
    }
}
