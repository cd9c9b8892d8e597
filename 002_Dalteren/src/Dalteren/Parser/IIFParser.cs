/*
 * Reads comma- or tab-separated text files into flat lists of FileData values, each holding a Data
 * text and a position Index. It can return the headers for one entity type, the values of a single
 * transaction, or every row. Each public entry point parses with the comma delimiter first, and
 * parses the whole file again with tab only when the comma pass gives null or an empty list.
 * Entity types found in m_listKeyWordDictionary are list records, read as one run of lines keyed
 * by their first field. All other types are transactions, whose header line and split lines are
 * merged so that values line up with the positions from GetFileHeaders. Each parsing pass opens
 * the file anew through FileUtil.Open, and no reader state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Dalteren;
using CsvHelper;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Text.RegularExpressions;
namespace Dalteren.Parser
{
    public class IIFParser : IFileParser
    {
        private SystemLogger LOG;
        private Dictionary<EntityType, string> m_listKeyWordDictionary;
        /// <summary>
        /// Entity types with a keyword here take the list path in GetFileHeaders and GetFileRows,
        /// and any other type takes the transaction path. Data lines are matched against the
        /// keyword as it stands, while the header line is matched against the keyword passed
        /// through the ListHeaderData format.
        /// </summary>
        public IIFParser()
        {
            LOG = SystemLogger.getLogger(typeof(IIFParser));
            m_listKeyWordDictionary = new Dictionary<EntityType, string>
            {

                {EntityType.Account,Common.Constants.IIF.Account},
                {EntityType.Class,Common.Constants.IIF.Class}, 
                {EntityType.Customer,Common.Constants.IIF.Customer}, 
                {EntityType.Employee,Common.Constants.IIF.Employee}, 
                {EntityType.Vendor,Common.Constants.IIF.Vendor} ,
                {EntityType.OtherName,Common.Constants.IIF.OtherName} ,
                {EntityType.PriceLevel,Common.Constants.IIF.PriceLevel} 
            };
        }

        /// <summary>
        /// A tab-separated line read with the comma delimiter arrives as one field, so its first
        /// field usually matches no marker. The resulting empty list triggers the tab pass.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest request)
        {
            List<FileData> fileData = GetFileHeaders(request, Common.Constants.IIF.Comma);
            if (fileData == null || fileData.Count == 0)
                fileData = GetFileHeaders(request, Common.Constants.IIF.Tab);
            return fileData;
        }

        public List<FileData> GetHeadersForList(FileParserRequest request)
        {
            List<FileData> fileData = GetFileHeadersForList(request, Common.Constants.IIF.Comma);
            if (fileData == null || fileData.Count == 0)
                fileData = GetFileHeadersForList(request, Common.Constants.IIF.Tab);
            return fileData;
        }
        public List<FileData> GetFileHeaders(FileParserRequest request, string delimeter)
        {

            // List entity types go to GetHeadersForList, which runs its own comma-then-tab passes,
            // so the delimeter argument plays no part on this path.
            if (m_listKeyWordDictionary.ContainsKey(request.Entity))
                return GetHeadersForList(request);


            List<FileData> listHeaders = new List<FileData>();

            try
            {
                using (CsvReader reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {

                // Every line is read as data because marker lines sit anywhere in the file.
                // Comment lines and lines whose fields are all null or empty are skipped, so a
                // blank line never reaches the record[0] checks.
                reader.Configuration.HasHeaderRecord = false;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);

                // index numbers every header across both marker lines in one sequence. headerIndex
                // numbers only blank header cells, so two blank cells become EMPTYHEADER followed
                // by 1 and then 2.
                int index = 0;
                int headerIndex = 1;

                while (reader.Read())
                {
                    string[] record = reader.Context.Record;

                    if (record != null)
                    {
                        if (record[0] == Common.Constants.IIF.Transaction)
                        {
                            if (request.Entity != EntityType.JournalEntry)
                            {
                                // Non-journal types get a placeholder at position 0 because
                                // GetFileRows and GetFileRow put the row number there, and the
                                // named fields start at 1. For a journal entry this line adds no
                                // headers, so its headers come only from the Trns line.
                                FileData fdata = new FileData { Data = Common.Constants.IIF.SKIPCOLUMN, Index = (index++) + "" };
                                listHeaders.Add(fdata);

                                for (int i = 1; i < record.Length; i++)
                                {
                                    // Field 0 is the marker itself and is skipped. Every other
                                    // field is passed through the TransactionHeader format string,
                                    // unless it is blank.
                                    string header = string.IsNullOrWhiteSpace(record[i]) ? Common.Constants.IIF.EMPTYHEADER + (headerIndex++) : string.Format(Common.Constants.IIF.TransactionHeader, record[i]);
                                    FileData fileData = new FileData { Data = header, Index = (index++) + "" };
                                    listHeaders.Add(fileData);
                                }
                            }
                        }
                        else if (record[0] == Common.Constants.IIF.Trns)
                        {
                            for (int i = 1; i < record.Length; i++)
                            {
                                // Split-line headers continue the same index sequence with no
                                // placeholder. A transaction line with headers at 0..5 puts the
                                // first split header at 6.
                                string header = string.IsNullOrWhiteSpace(record[i]) ? Common.Constants.IIF.EMPTYHEADER + (headerIndex++) : string.Format(Common.Constants.IIF.TrnsHeader, record[i]);
                                FileData fileData = new FileData { Data = header, Index = (index++) + "" };
                                listHeaders.Add(fileData);
                            }
                        }
                        else if (record[0] == Common.Constants.IIF.EndTrns)
                        {
                            // Reading stops at the first EndTrns line, so only the first
                            // transaction block defines headers. A file without one is read to the
                            // end.
                            break;
                        }
                    }
                }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return listHeaders;
        }

        /// <summary>
        /// Reads a list entity's header names from the first line whose first field equals the
        /// entity keyword passed through ListHeaderData. An entity type missing from
        /// m_listKeyWordDictionary makes the lookup throw inside the try, so the error is logged
        /// and an empty list comes back.
        /// </summary>
        private List<FileData> GetFileHeadersForList(FileParserRequest request, string delimeter)
        {
            List<FileData> listHeaders = new List<FileData>();

            try
            {
                using (CsvReader reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {

                reader.Configuration.HasHeaderRecord = false;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);


                string keyword = string.Format(Common.Constants.IIF.ListHeaderData, m_listKeyWordDictionary[request.Entity]);

                int index = 0;
                while (reader.Read())
                {
                    string[] record = reader.Context.Record;

                    if (record != null && record[0] == keyword)
                    {
                        for (int i = 1; i < record.Length; i++)
                        {
                            // The header list ends at the first blank cell, so trailing empty
                            // columns are dropped. A blank cell in the middle also cuts off
                            // everything after it.
                            if (string.IsNullOrWhiteSpace(record[i]))
                                break;

                            string head = record[i];
                            FileData fileData = new FileData { Data = head, Index = (index++) + "" };
                            listHeaders.Add(fileData);
                        }

                        // Only the first matching header line is used, and the rest of the file is
                        // not read.
                        break;
                    }
                }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return listHeaders;
        }
        /// <summary>
        /// Number is zero-based, so 0 selects the first transaction header line in the file.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest request, int Number)
        {
            List<FileData> fileData = GetFileRow(request, Number, Common.Constants.IIF.Comma);
            if (fileData == null || fileData.Count == 0)
                fileData = GetFileRow(request, Number, Common.Constants.IIF.Tab);
            return fileData;
        }

        /// <summary>
        /// Scans the file, counting transaction header lines, and collects the fields of the
        /// Number-th transaction followed by its split lines up to the next EndTrns. Returns null
        /// when no such transaction exists, when its block has no EndTrns, or when reading fails,
        /// and each of these makes GetRow retry with tab.
        /// </summary>
        public List<FileData> GetFileRow(FileParserRequest request, int Number, string delimeter)
        {
            try
            {
                using (CsvReader reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {

                reader.Configuration.HasHeaderRecord = false;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);
                // Starting at -1 means the first TransHeader line raises it to 0, which matches a
                // Number of 0.
                int rowIndex = -1;

                List<FileData> listHeaders = new List<FileData>();
                int index = 0;


                while (reader.Read())
                {
                    string[] record = reader.Context.Record;
                    if (record != null)
                    {
                        // Lines with any other first field are ignored.
                        if (record[0] == Common.Constants.IIF.TransHeader || record[0] == Common.Constants.IIF.ListHeader || record[0] == Common.Constants.IIF.EndTrns)
                        {
                            if (record[0] == Common.Constants.IIF.TransHeader)
                                rowIndex++;
                            // Once the wanted transaction is reached, its own fields and then its
                            // split fields are added to one flat list, numbered from 0. Apart from
                            // journal entries, position 0 holds the row number, as in GetFileRows,
                            // so each value lines up with its header from GetFileHeaders.
                            if (Number == rowIndex)
                            {
                                if (record[0] == Common.Constants.IIF.TransHeader)
                                {
                                    if (request.Entity != EntityType.JournalEntry)
                                        listHeaders.Add(new FileData { Data = (rowIndex + 1) + "", Index = (index++) + "" });
                                    for (int i = 1; i < record.Length; i++)
                                    {
                                        // Copying stops at a null field, while blank strings are
                                        // kept as they are.
                                        if (null == record[i])
                                            break;
                                        string data = record[i];
                                        FileData fileData = new FileData { Data = data, Index = (index++) + "" };
                                        listHeaders.Add(fileData);
                                    }
                                }
                                else if (record[0] == Common.Constants.IIF.ListHeader)
                                {
                                    for (int i = 1; i < record.Length; i++)
                                    {
                                        if (null == record[i])
                                            break;
                                        string data = record[i];
                                        FileData fileData = new FileData { Data = data, Index = (index++) + "" };
                                        listHeaders.Add(fileData);
                                    }
                                }
                                else if (record[0] == Common.Constants.IIF.EndTrns)
                                {
                                    // The EndTrns after the wanted transaction ends its block and
                                    // returns everything collected. EndTrns lines of earlier
                                    // blocks fail the Number check and are passed over.
                                    return listHeaders;
                                }
                            }
                        }
                    }
                }

                // Reached when the file ends before the EndTrns of the wanted transaction.
                return null;
                }
            }

            catch (Exception ex)
            {
                LOG.Error(ex);
                // A read failure is logged and returns null, which GetRow treats the same as no
                // match.
                return null;
            }
        }
        public List<List<FileData>> GetRows(FileParserRequest request)
        {
            List<List<FileData>> fileData = GetFileRows(request, Common.Constants.IIF.Comma);
            if (fileData == null || fileData.Count == 0)
                fileData = GetFileRows(request, Common.Constants.IIF.Tab);
            return fileData;
        }
        /// <summary>
        /// For non-journal entities, builds one output row per split line: the current
        /// transaction's fields followed by that split's fields. A transaction with three split
        /// lines therefore yields three rows that repeat its fields. Journal entries instead get
        /// the transaction line and each split line as separate rows. List entity types go to
        /// GetRowsForList, and the delimeter argument is unused on that path.
        /// </summary>
        public List<List<FileData>> GetFileRows(FileParserRequest request, string delimeter)
        {
            if (m_listKeyWordDictionary.ContainsKey(request.Entity))
                return GetRowsForList(request);



            List<List<FileData>> listListHeaders = new List<List<FileData>>();
            try
            {
                using (CsvReader reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {
                // AllRowsData decides whether the reader treats the first line as a header record.
                if (request.AllRowsData)
                    reader.Configuration.HasHeaderRecord = false;
                else
                    reader.Configuration.HasHeaderRecord = true;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);

                List<FileData> listHeaders = null;
                int index = 0;
                // rowIndex is the one-based transaction number. It is written into position 0 and
                // also used to fill empty class cells.
                int rowIndex = 1;


                // These hold header positions as the Index values returned by GetHeaders. Each
                // stays null when its header is absent, which switches off the matching per-field
                // rule below.
                dynamic entryIndex = null;
                dynamic splitIndex = null;
                int CreditAmountIndex = 0;
                dynamic docNoIndex = null;
                dynamic doNoIndex = null;
                dynamic descriptionIndex = null;
                dynamic termsIndex = null;


                // GetHeaders runs its own comma-then-tab detection regardless of the delimiter in
                // use here, so the file is opened again before the loop.
                List<FileData> headers = GetHeaders(request);
                if (EntityMetaData.IsSales(request.Entity))
                {
                    var amount = headers.Where(x => x.Data == Common.Constants.IIF.Amount).FirstOrDefault();
                    if (amount != null)
                        entryIndex = amount.Index;

                    var trans = headers.Where(x => x.Data.Contains(Common.Constants.IIF.ListHeader)).FirstOrDefault();
                    // CreditAmountIndex is the position of the first header containing the
                    // ListHeader text, and split fields are shifted to start there. For non-sales
                    // entities it stays 0.
                    if (trans != null)
                        CreditAmountIndex = short.Parse((string)trans.Index);



                    var docNo = headers.Where(x => x.Data == Common.Constants.IIF.DOCNUM).FirstOrDefault();
                    if (docNo != null)
                        docNoIndex = docNo.Index;

                    var desc = headers.Where(x => x.Data == Common.Constants.IIF.DESCRIPTION).FirstOrDefault();
                    if (desc != null)
                        descriptionIndex = desc.Index;

                    var terms = headers.Where(x => x.Data == Common.Constants.IIF.Terms).FirstOrDefault();
                    if (terms != null)
                        termsIndex = terms.Index;

                    var dono = headers.Where(x => x.Data == Common.Constants.IIF.DONOTPRINT).FirstOrDefault();
                    if (dono != null)
                        doNoIndex = dono.Index;

                }



                // For deposits and journal entries, the CLASS header position lets empty class
                // cells on transaction lines be filled with the row number.
                if (request.Entity == EntityType.Deposit || request.Entity == EntityType.JournalEntry)
                {
                    var cnum = headers.Where(x => x.Data == Common.Constants.IIF.CLASS).FirstOrDefault();
                    if (cnum != null)
                        splitIndex = cnum.Index;
                }



                while (reader.Read())
                {
                    string[] record = reader.Context.Record;

                    if (record != null)
                    {
                        if (record[0] == Common.Constants.IIF.TransHeader)
                        {
                            listHeaders = new List<FileData>();

                            // index restarts at each transaction line, so positions never carry
                            // over between transactions.
                            index = 0;

                            if (request.Entity != EntityType.JournalEntry)
                            {
                                FileData rowIndexData = new FileData { Data = rowIndex + "" };
                                rowIndexData.Index = (index++) + "";
                                listHeaders.Add(rowIndexData);
                            }
                            for (int i = 1; i < record.Length; i++)
                            {
                                string data = string.IsNullOrWhiteSpace(record[i]) ? string.Empty : record[i];

                                // Only an empty cell at the class position is replaced. index is
                                // turned into a string because it is compared with the header's
                                // Index value.
                                if ((request.Entity == EntityType.Deposit || request.Entity == EntityType.JournalEntry) && (index + "") == splitIndex && string.IsNullOrEmpty(data))
                                    data = rowIndex + "";

                                FileData fileData = new FileData { Data = data };
                                fileData.Index = (index++) + "";
                                listHeaders.Add(fileData);
                            }

                            // After the loop, index is one past the last field, and stepping back
                            // leaves it on the last used position. For example, a row number at 0
                            // and fields at 1..5 leave index at 5, so split field 1 lands at 6.
                            index--;
                            // A journal entry's transaction line is emitted as its own row at
                            // once. Setting index to -1 makes split fields start at position 0,
                            // since index + i with i = 1 gives 0.
                            if (request.Entity == EntityType.JournalEntry)
                            {
                                listListHeaders.Add(listHeaders);
                                index = -1;
                            }

                            rowIndex++;
                        }
                        else if (record[0] == Common.Constants.IIF.ListHeader)
                        {
                            List<FileData> listSplitHeaders = new List<FileData>();

                            bool isCreditFileFound = false;

                            // When the first split header lies beyond the last transaction field,
                            // index jumps so that split field 1 lands exactly on
                            // CreditAmountIndex. For example, fields ending at 5 with
                            // CreditAmountIndex 8 set index to 7, so split fields take 8, 9 and
                            // onward, and positions 6 and 7 get no values.
                            if (CreditAmountIndex != index && CreditAmountIndex > index)
                                index = CreditAmountIndex - 1;

                            for (int i = 1; i < record.Length; i++)
                            {
                                string data = string.IsNullOrWhiteSpace(record[i]) ? string.Empty : record[i];

                                FileData recordData = new FileData { Data = data };
                                // index is not advanced in this loop, so every split line of one
                                // transaction is numbered from the same start.
                                recordData.Index = (index + i) + "";

                                // The credit flag is set while fields are read left to right. It
                                // therefore only affects a terms field that comes after the
                                // description in the same split line.
                                if (descriptionIndex != null && recordData.Index == descriptionIndex && data != null && data.Contains(Common.Constants.IIF.NEGAMT))
                                    isCreditFileFound = true;

                                // Amount and doc number values are reduced by PositiveNumberTrim
                                // to digits, dots and minus signs, or to null when the result does
                                // not parse as a number.
                                if (entryIndex != null && (index + i) + "" == entryIndex)
                                    recordData.Data = PositiveNumberTrim(recordData.Data);

                                if (docNoIndex != null && (index + i) + "" == docNoIndex)
                                    recordData.Data = PositiveNumberTrim(recordData.Data);

                                // On a split line whose description contains NEGAMT, a later terms
                                // value is cleared to null.
                                if (termsIndex != null && (index + i) + "" == termsIndex && isCreditFileFound)
                                    recordData.Data = null;

                                // Do-not-print values are replaced by HideValue whatever the file
                                // holds.
                                if (doNoIndex != null && (index + i) + "" == doNoIndex)
                                    recordData.Data = Common.Constants.IIF.HideValue;


                                listSplitHeaders.Add(recordData);
                            }
                            // Concat builds a new list for each split line, but all rows built
                            // from one transaction share the same FileData objects. A non-journal
                            // transaction with no split lines produces no row at all.
                            if (request.Entity == EntityType.JournalEntry)
                                listListHeaders.Add(listSplitHeaders);
                            else
                                listListHeaders.Add(listHeaders.Concat(listSplitHeaders).ToList());
                        }
                    }
                }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return listListHeaders;
        }

        /// <summary>
        /// Tries comma and retries with tab only on a null or empty result.
        /// </summary>
        private List<List<FileData>> GetRowsForList(FileParserRequest request)
        {
            List<List<FileData>> fileData = GetFileRowsForList(request, Common.Constants.IIF.Comma);
            if (fileData == null || fileData.Count == 0)
                fileData = GetFileRowsForList(request, Common.Constants.IIF.Tab);
            return fileData;
        }
        /// <summary>
        /// The raw keyword is compared here, not the ListHeaderData form that GetFileHeadersForList
        /// uses for the header line.
        /// </summary>
        private List<List<FileData>> GetFileRowsForList(FileParserRequest request, string delimeter)
        {
            List<List<FileData>> listListHeaders = new List<List<FileData>>();
            try
            {
                using (CsvReader reader = new CsvReader(new StreamReader(FileUtil.Open(request.Path, FileMode.Open, FileAccess.Read))))
                {
                if (request.AllRowsData)
                    reader.Configuration.HasHeaderRecord = false;
                else
                    reader.Configuration.HasHeaderRecord = true;
                reader.Configuration.IgnoreBlankLines = true;
                reader.Configuration.AllowComments = true;
                reader.Configuration.Delimiter = delimeter;
                reader.Configuration.ShouldSkipRecord = record => record.All(string.IsNullOrEmpty);
                List<FileData> listHeaders = null;
                int index = 0;
                string keyword = m_listKeyWordDictionary[request.Entity];
                while (reader.Read())
                {
                    string[] record = reader.Context.Record;
                    if (record != null && record[0] == keyword)
                    {
                        // Once the first data line is found, lines are consumed while they keep
                        // the keyword. The first line with another first field, or the end of the
                        // file, ends the run, so any later run of keyword lines is not read.
                        while (record[0] == keyword)
                        {
                            listHeaders = new List<FileData>();
                            index = 0;
                            // Every field after the first is kept as read, including null and
                            // blank values, and indexed from 0. A row can therefore hold more
                            // values than the header list, which stops at its first blank cell.
                            for (int i = 1; i < record.Length; i++)
                            {
                                string data = record[i];
                                FileData fileData = new FileData { Data = data, Index = (index++) + "" };
                                listHeaders.Add(fileData);
                            }
                            listListHeaders.Add(listHeaders);

                            // When Read returns false, the run ends with the rows collected so
                            // far.
                            if (!reader.Read())
                                break;
                            record = reader.Context.Record;
                        }
                        break;
                    }
                }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return listListHeaders;
        }
        /// <summary>
        /// Offers a single sheet at index 0, named by the CSV file-name constant. The request is
        /// not used.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest reqeust)
        {
            List<FileData> sheets = new List<FileData>();
            FileData data = new FileData();
            data.Index = 0;
            data.Data = Common.Constants.CSV.FileName;
            sheets.Add(data);
            return sheets;
        }

        /// <summary>
        /// Returns null for null or empty input, and for text that no longer parses as a number
        /// after filtering.
        /// </summary>
        private static String PositiveNumberTrim(String amount)
        {
            String trimmedAmount = null;
            if (!string.IsNullOrEmpty(amount))
            {
                // Keeps only digits, dots and minus signs. For example, "$1,234.50" becomes
                // "1234.50", "(12)" becomes "12", and "-5" stays "-5".
                amount = Regex.Replace(amount, @"[^\d.-]", "");
                try
                {
                    // float.Parse is used only as a check, and the filtered string is returned
                    // rather than the parsed value. "1-2" passes the filter unchanged but fails to
                    // parse, so it yields null.
                    float.Parse(amount);
                    trimmedAmount = amount.ToString();
                }
                catch (FormatException)
                {
                }
            }
            return trimmedAmount;
        }
    }
}
