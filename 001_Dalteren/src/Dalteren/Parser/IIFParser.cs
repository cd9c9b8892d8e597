/*
 * Reads IIF-style exports, where the first cell of each line is a keyword, through CsvHelper and
 * turns them into FileData header lists and rows for an import mapping. Each public entry point
 * reads with a tab delimiter first and, if that gives null or nothing, reads the file again with a
 * comma. Entities in the keyword table, such as accounts or customers, take headers from the
 * "!"-keyword line and rows from lines with the bare keyword. All other entities are read as
 * transactions: a TRNS line starts one, SPL lines carry its splits and ENDTRNS closes it. Row cell
 * indexes are numbered to line up with the header indexes from GetFileHeaders, so GetFileRows
 * calls GetHeaders to find where named columns sit.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using CsvHelper;
using OFXSharp;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.Data;

namespace Dalteren.Parser
{
    /// <summary>
    /// Keeps no state between calls apart from the fixed keyword table, so each call opens
    /// request.Path again and reads it from the start.
    /// </summary>
    public class IIFParser : IFileParser
    {
        private SystemLogger LOG = SystemLogger.getLogger( typeof( IIFParser ) );
        /// <summary>
        /// Maps each list entity to the keyword that opens its header line. An entity found here
        /// goes to the list methods instead of the TRNS/SPL transaction path, so adding or removing
        /// an entry changes how that entity is parsed.
        /// </summary>
        Dictionary<EntityType , string> m_listKeyWordDictionary
            = new Dictionary<EntityType , string>
            {
                { EntityType.Account,  "!ACCNT"},
                { EntityType.Class, "!CLASS"},
                { EntityType.Customer, "!CUST"},
                { EntityType.Employee, "!EMP"},
                { EntityType.Vendor, "!VEND"},
                { EntityType.OtherName, "!OTHERNAME" },
                { EntityType.PriceLevel, "!PRICELEVEL" },
            };
        /// <summary>
        /// A null or empty result covers both a file that has no matching lines and a read that
        /// failed, and either one triggers the second pass with a comma.
        /// </summary>
        public List<FileData> GetHeaders( FileParserRequest request )
        {
            List<FileData> result = GetFileHeaders( request , "\t" );
            if ( result == null || result.Count == 0 )
            {
                result = GetFileHeaders( request , "," );
            }
            return result;
        }
        public List<FileData> GetHeadersForList( FileParserRequest request )
        {
            List<FileData> result = GetFileHeadersForList( request , "\t" );
            if ( result == null || result.Count == 0 )
            {
                result = GetFileHeadersForList( request , "," );
            }
            return result;
        }
        /// <summary>
        /// For a list entity the delimiter argument is not used, because GetHeadersForList runs its
        /// own tab-then-comma pass.
        /// </summary>
        public List<FileData> GetFileHeaders( FileParserRequest request , string delimeter )
        {
            if ( m_listKeyWordDictionary.ContainsKey( request.Entity ) )
            {
                return GetHeadersForList( request );
            }
            else
            {
                List<FileData> listOfFileData = new List<FileData>();
                try
                {
                    // HasHeaderRecord is false, so every line comes back as a record, including
                    // the first.
                    using ( CsvReader csv = new CsvReader( new StreamReader( FileUtil.Open( request.Path , FileMode.Open , FileAccess.Read ) ) ) )
                    {
                    csv.Configuration.HasHeaderRecord = false;
                    csv.Configuration.IgnoreBlankLines = true;
                    csv.Configuration.AllowComments = true;
                    csv.Configuration.Delimiter = delimeter;
                    csv.Configuration.SkipEmptyRecords = true;
                    // newColumnIndex numbers the TRNS and SPL cells in one sequence. i numbers the
                    // placeholder names for blank cells so that each is unique: the first blank
                    // becomes Field-Name1 and the next Field-Name2.
                    var newColumnIndex = 0;
                    int i = 1;                    
                    while ( csv.Read() )
                    {
                        var currentRecord = csv.CurrentRecord;
                        {
                            if ( currentRecord == null ) continue;
                            // Header names are the cells of TRNS and SPL lines up to the first
                            // ENDTRNS, with cell 0, the keyword, skipped. A line starting "!TRNS"
                            // is not equal to "TRNS" and is not read here. Example:
                            // TRNS,INVOICE,,100 gives Number(0), INVOICE(1), Field-Name1(2),
                            // 100(3).
                            if ( currentRecord[ 0 ] == "TRNS" )
                            {
                                // Journal entries take no headers from the TRNS line, so their
                                // headers are only the SPL cells, numbered from 0. GetFileRows
                                // likewise indexes journal split cells from 0.
                                if ( request.Entity != EntityType.JournalEntry )
                                {
                                    FileData number = new FileData();
                                    number.Data = "Number";
                                    number.Index = "" + newColumnIndex++;
                                    listOfFileData.Add( number );
                                    for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                    {
                                        string value = string.IsNullOrWhiteSpace( currentRecord[ j ] ) ? "Field-Name" + i++ : string.Format( "{0}" , currentRecord[ j ] );
                                        FileData fileData = new FileData();
                                        fileData.Data = value;
                                        fileData.Index = "" + newColumnIndex++;
                                        listOfFileData.Add( fileData );
                                    }
                                }
                                continue;
                            }
                            // Each SPL line appends its cells with further indexes, so a
                            // transaction with two splits yields two sets of split headers.
                            if ( currentRecord[ 0 ] == "SPL" )
                            {
                                for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                {
                                    string value = string.IsNullOrWhiteSpace( currentRecord[ j ] ) ? "Field-Name" + i++ : string.Format( "{0}" , currentRecord[ j ] );
                                    FileData fileData = new FileData();
                                    fileData.Data = value;
                                    fileData.Index = "" + newColumnIndex++;
                                    listOfFileData.Add( fileData );
                                }
                                continue;
                            }
                            // Stopping here means only the first transaction shapes the headers.
                            if ( currentRecord[ 0 ] == "ENDTRNS" )
                            {
                                break;
                            }
                        }
                    }
                    }
                }
                catch ( Exception ex )
                {
                    // A failure is logged and the headers gathered so far are returned; an empty
                    // list lets GetHeaders retry with a comma.
                    LOG.Error( ex );
                }
                return listOfFileData;
            }
        }
        /// <summary>
        /// Takes headers from the first line whose first cell equals the entity's keyword, such as
        /// "!CUST", in order from cell 1 and indexed from 0.
        /// </summary>
        private List<FileData> GetFileHeadersForList( FileParserRequest request , string delimeter )
        {
            List<FileData> listOfFileData = new List<FileData>();
            try
            {
                using ( CsvReader csv = new CsvReader( new StreamReader( FileUtil.Open( request.Path , FileMode.Open , FileAccess.Read ) ) ) )
                {
                csv.Configuration.HasHeaderRecord = false;
                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                csv.Configuration.SkipEmptyRecords = true;
                var keyWord = string.Format( "{0}" , m_listKeyWordDictionary[ request.Entity ] );
                var newColumnIndex = 0;
                while ( csv.Read() )
                {
                    var currentRecord = csv.CurrentRecord;
                    if ( currentRecord != null && currentRecord[ 0 ] == keyWord )
                    {
                        for ( int j = 1 ; j < currentRecord.Length ; j++ )
                        {
                            // A blank cell ends the list, so trailing empty cells and anything
                            // after a gap are dropped.
                            if ( string.IsNullOrWhiteSpace( currentRecord[ j ] ) ) { return listOfFileData; }
                            string value = currentRecord[ j ];
                            FileData fileData = new FileData();
                            fileData.Data = value;
                            fileData.Index = "" + newColumnIndex++;
                            listOfFileData.Add( fileData );
                        }
                        // Only the first keyword line is used; a file without one gives an empty
                        // list.
                        return listOfFileData;
                    }
                }
                }
            }
            catch ( Exception ex )
            {
                LOG.Error( ex );
            }
            return listOfFileData;
        }

        /// <summary>
        /// GetFileRow returns null when the row is not found or the read fails, and both cases also
        /// trigger the comma pass.
        /// </summary>
        public List<FileData> GetRow( FileParserRequest request , int Number )
        {
            List<FileData> result = GetFileRow( request , Number , "\t" );
            if ( result == null || result.Count == 0 )
            {
                result = GetFileRow( request , Number , "," );
            }
            return result;
        }
        /// <summary>
        /// Number is zero-based: newRowIndex starts at -1 and each TRNS line raises it, so Number 0
        /// selects the first transaction. The row is the TRNS cells followed by the cells of every
        /// SPL line, and it is returned at its ENDTRNS. List entities are not redirected here.
        /// </summary>
        public List<FileData> GetFileRow( FileParserRequest request , int Number , string delimeter )
        {
            try
            {
                using ( CsvReader csv = new CsvReader( new StreamReader( FileUtil.Open( request.Path , FileMode.Open , FileAccess.Read ) ) ) )
                {
                csv.Configuration.HasHeaderRecord = false;
                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                csv.Configuration.SkipEmptyRecords = true;
                var newRowIndex = -1;
                List<FileData> listOfFileData = new List<FileData>();
                int newColumnIndex = 0;
                while ( csv.Read() )
                {
                    var currentRecord = csv.CurrentRecord;
                    // Lines with any other first cell, including "!" header lines, are skipped.
                    if ( currentRecord != null && ( currentRecord[ 0 ] == "TRNS" || currentRecord[ 0 ] == "SPL" || currentRecord[ 0 ] == "ENDTRNS" ) )
                    {
                        if ( currentRecord[ 0 ] == "TRNS" )
                        {
                            newRowIndex++;
                        }
                        if ( Number == newRowIndex )
                        {
                            if ( currentRecord[ 0 ] == "TRNS" )
                            {
                                // Apart from journal entries, the made-up Number cell goes first,
                                // as in GetFileRows, so each value lines up with its header.
                                if ( request.Entity != EntityType.JournalEntry )
                                {
                                    FileData number = new FileData();
                                    // The Number cell is one-based: Number 1 selects the second
                                    // transaction, and its cell reads "2", the same count that
                                    // GetFileRows writes.
                                    number.Data = string.Format( "{0}" , newRowIndex + 1 );
                                    number.Index = "" + newColumnIndex++;
                                    listOfFileData.Add( number );
                                }
                                for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                {
                                    // A null cell ends the cells taken from this line.
                                    if ( currentRecord[ j ] == null ) break;
                                    string value = currentRecord[ j ];
                                    FileData fileData = new FileData();
                                    fileData.Data = value;
                                    fileData.Index = "" + newColumnIndex++;
                                    listOfFileData.Add( fileData );
                                }
                            }
                            else if ( currentRecord[ 0 ] == "SPL" )
                            {
                                for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                {
                                    if ( currentRecord[ j ] == null ) break;
                                    string value = currentRecord[ j ];
                                    FileData fileData = new FileData();
                                    fileData.Data = value;
                                    fileData.Index = "" + newColumnIndex++;
                                    listOfFileData.Add( fileData );
                                }
                            }
                            else if ( currentRecord[ 0 ] == "ENDTRNS" )
                            {
                                // If the selected transaction has no ENDTRNS, or Number is beyond
                                // the last transaction, the loop runs out and the method falls
                                // through to null.
                                return listOfFileData;
                            }
                        }
                    }
                }
                }
            }
            catch ( Exception ex )
            {
                LOG.Error( ex );
            }
            return null;
        }



        /// <summary>
        /// Same fallback rule: null or an empty list from the tab pass leads to a comma pass.
        /// </summary>
        public List<List<FileData>> GetRows( FileParserRequest request )
        {
            List<List<FileData>> listOfFileData = GetFileRows( request , "\t" );
            if ( listOfFileData == null || listOfFileData.Count == 0 )
            {
                listOfFileData = GetFileRows( request , "," );
            }
            return listOfFileData;
        }
        /// <summary>
        /// For transaction entities each output row comes from one SPL line. Outside journal
        /// entries the row is the TRNS cells followed by that split's cells. For journal entries
        /// the TRNS line and each SPL line become separate rows.
        /// </summary>
        public List<List<FileData>> GetFileRows( FileParserRequest request , string delimeter )
        {
            if ( m_listKeyWordDictionary.ContainsKey( request.Entity ) )
            {
                return GetRowsForList( request );
            }
            else
            {
                List<List<FileData>> listOfFileData = new List<List<FileData>>();
                try
                {
                    using ( CsvReader csv = new CsvReader( new StreamReader( FileUtil.Open( request.Path , FileMode.Open , FileAccess.Read ) ) ) )
                    {
                    // With AllRowsData false, the reader is told that the first record is a header
                    // record.
                    if ( request.AllRowsData )
                    {
                        csv.Configuration.HasHeaderRecord = false;
                    }
                    else
                    {
                        csv.Configuration.HasHeaderRecord = true;
                    }
                    csv.Configuration.IgnoreBlankLines = true;
                    csv.Configuration.AllowComments = true;
                    csv.Configuration.Delimiter = delimeter;
                    csv.Configuration.SkipEmptyRecords = true;
                    List<FileData> transData = null;
                    var newColumnIndex = 0;
                    var rowNumber = 1;
                    // These hold header indexes as text, looked up by header name. Each stays null
                    // when its name is missing, which skips its check in the split loop. taxIndex
                    // is an int that stays 0 when nothing is found.
                    dynamic numberIndex = null;
                    dynamic referenceIndex = null;
                    int taxIndex = 0;
                    dynamic entityIndex = null;
                    dynamic splitEntityIndex = null;
                    dynamic positiveNumberIndex = null;
                    dynamic nagitiveNumberIndex = null;

                    // GetHeaders opens and reads the file again to rebuild the header list, so
                    // split cells can be matched to header positions by index.
                    var fileHeaders = GetHeaders( request );

                    if ( EntityMetaData.IsSales( request.Entity ) )
                    {
                        var numberInfo = fileHeaders.Where( x => x.Data == "Number" ).FirstOrDefault();
                        if ( numberInfo != null )
                        {
                            numberIndex = numberInfo.Index;
                        }

                        // Takes the first header whose text contains "SPL"; the split cells are
                        // shifted so that they start at its index.
                        var splitAccountInfo = fileHeaders.Where( x => x.Data.Contains( "SPL" ) ).FirstOrDefault();
                        if ( splitAccountInfo != null )
                        {
                            taxIndex = Convert.ToInt32( splitAccountInfo.Index );
                        }

                        // entityIndex and splitEntityIndex are both looked up by "NAME", so they
                        // hold the same index. In the split loop a matching cell is therefore
                        // trimmed first and then set to empty.
                        var entityInfo = fileHeaders.Where( x => x.Data == "NAME" ).FirstOrDefault();
                        if ( entityInfo != null )
                        {
                            entityIndex = entityInfo.Index;
                        }

                        var splitEntityInfo = fileHeaders.Where( x => x.Data == "NAME" ).FirstOrDefault();
                        if ( splitEntityInfo != null )
                        {
                            splitEntityIndex = splitEntityInfo.Index;
                        }

                        // Both amount indexes come from the first "AMOUNT" header. A split cell
                        // there that contains "TAX" sets isTaxAdd and is then set to null in the
                        // same pass.
                        var positiveAmountInfo = fileHeaders.Where( x => x.Data == "AMOUNT" ).FirstOrDefault();
                        if ( positiveAmountInfo != null )
                        {
                            positiveNumberIndex = positiveAmountInfo.Index;
                        }

                        var nagitiveAmountInfo = fileHeaders.Where( x => x.Data == "AMOUNT" ).FirstOrDefault();
                        if ( nagitiveAmountInfo != null )
                        {
                            nagitiveNumberIndex = nagitiveAmountInfo.Index;
                        }
                    }

                    // Only deposits and journal entries look up REF, which the TRNS loop uses to
                    // fill blank references.
                    if ( request.Entity == EntityType.Deposit || request.Entity == EntityType.JournalEntry )
                    {
                        //For deposit get addtional column number provided in fileheaders.
                        var dateInfo = fileHeaders.Where( x => x.Data == "REF" ).FirstOrDefault();
                        if ( dateInfo != null )
                        {
                            referenceIndex = dateInfo.Index;
                        }
                    }

                    while ( csv.Read() )
                    {
                        var currentRecord = csv.CurrentRecord;
                        {
                            if ( currentRecord == null ) continue;
                            if ( currentRecord[ 0 ] == "TRNS" )
                            {
                                // A TRNS line starts a new transaction, and newColumnIndex
                                // restarts at 0 so the indexes match those from GetFileHeaders.
                                transData = new List<FileData>();
                                newColumnIndex = 0;

                                if ( request.Entity != EntityType.JournalEntry )
                                {
                                    FileData number = new FileData();
                                    // rowNumber counts TRNS lines from 1 and serves as both the
                                    // Number cell and the filler for blank references.
                                    number.Data = string.Format( "{0}" , rowNumber );
                                    number.Index = "" + newColumnIndex++;
                                    transData.Add( number );
                                }

                                for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                {
                                    var value = string.IsNullOrWhiteSpace( currentRecord[ j ] ) ? string.Empty : currentRecord[ j ];
                                    // For deposits and journal entries, a blank cell at the REF
                                    // header's index is filled with the row number, so the third
                                    // transaction gets reference "3". The comparison is made on
                                    // the index as text, and a null referenceIndex never matches.
                                    if ( ( request.Entity == EntityType.Deposit || request.Entity == EntityType.JournalEntry ) && Convert.ToString( newColumnIndex ) == ( referenceIndex ) && string.IsNullOrEmpty( value ) )
                                    {
                                        value = string.Format( "{0}" , rowNumber );
                                    }
                                    FileData fileData = new FileData();
                                    fileData.Data = value;
                                    fileData.Index = "" + newColumnIndex++;
                                    transData.Add( fileData );
                                }

                                // Steps back so that newColumnIndex holds the last index used, and
                                // split cells continue right after it as newColumnIndex + j.
                                // Example: Number plus three TRNS cells use 0 to 3, this leaves 3,
                                // and the first SPL cell gets 4.
                                newColumnIndex = newColumnIndex - 1;

                                // A journal TRNS line is emitted as its own row. Setting -1 makes
                                // its split cells start at index 0, as their headers do.
                                if ( request.Entity == EntityType.JournalEntry ) { listOfFileData.Add( transData ); newColumnIndex = -1; }
                                rowNumber++;
                                continue;
                            }
                            // ENDTRNS and any other lines fall through and are ignored in this
                            // method.
                            if ( currentRecord[ 0 ] == "SPL" )
                            {
                                var splitAccounts = new List<FileData>();

                                var isTaxAdd = false;

                                // When taxIndex lies beyond the last TRNS index, the split indexes
                                // shift so the first split cell lands on taxIndex. Example: with
                                // taxIndex 6 and last TRNS index 3, newColumnIndex becomes 5 and
                                // cell 1 gets 6. A smaller taxIndex, including 0 when none was
                                // found, changes nothing.
                                if ( taxIndex != newColumnIndex )
                                {

                                    if ( taxIndex > newColumnIndex )
                                    {
                                        newColumnIndex = taxIndex - 1;
                                    }
                                }


                                // newColumnIndex is not advanced in this loop, so every SPL line
                                // of a transaction reuses the same indexes, and each split yields
                                // its own row.
                                for ( int j = 1 ; j < currentRecord.Length ; j++ )
                                {
                                    var value = string.IsNullOrWhiteSpace( currentRecord[ j ] ) ? string.Empty : currentRecord[ j ];
                                    FileData fileData = new FileData();
                                    fileData.Data = value;
                                    fileData.Index = "" + ( newColumnIndex + j );
                                    // isTaxAdd is set before the negative-amount check in the same
                                    // pass and stays set for the rest of this SPL line.
                                    if ( positiveNumberIndex != null && fileData.Index == positiveNumberIndex && value != null && value.Contains( "TAX" ) ) { isTaxAdd = true; }
                                    // PositiveNumberTrim strips currency and bracket characters; a
                                    // value that does not parse as a number becomes null.
                                    if ( numberIndex != null && fileData.Index == numberIndex )
                                    {
                                        fileData.Data = PositiveNumberTrim( fileData.Data );
                                    }
                                    if ( entityIndex != null && fileData.Index == entityIndex )
                                    {
                                        fileData.Data = PositiveNumberTrim( fileData.Data );
                                    }
                                    if ( nagitiveNumberIndex != null && fileData.Index == nagitiveNumberIndex && isTaxAdd )
                                    {
                                        fileData.Data = null;
                                    }
                                    if ( splitEntityIndex != null && fileData.Index == splitEntityIndex )
                                    {
                                        fileData.Data = string.Empty;
                                    }

                                    splitAccounts.Add( fileData );
                                }


                                if ( request.Entity == EntityType.JournalEntry )
                                {
                                    listOfFileData.Add( splitAccounts );
                                }
                                else
                                {
                                    // Every row outside journal entries repeats the transaction's
                                    // cells. An SPL line before any TRNS line leaves transData
                                    // null, so Concat throws and the handler below ends the read
                                    // with the rows gathered so far.
                                    listOfFileData.Add( transData.Concat( splitAccounts ).ToList() );
                                }
                                continue;
                            }
                        }
                    }
                    }
                }
                catch ( Exception ex )
                {
                    // The failure is logged and the partial rows are returned; an empty list makes
                    // GetRows retry with a comma.
                    LOG.Error( ex );
                }
                return listOfFileData;
            }
        }

        /// <summary>
        /// Same tab-then-comma fallback, keyed on a null or empty result.
        /// </summary>
        private List<List<FileData>> GetRowsForList( FileParserRequest request )
        {
            List<List<FileData>> listOfFileData = GetFileRowsForList( request , "\t" );
            if ( listOfFileData == null || listOfFileData.Count == 0 )
            {
                listOfFileData = GetFileRowsForList( request , "," );
            }
            return listOfFileData;
        }
        /// <summary>
        /// Cells from index 1 of each keyword line are indexed from 0 to match
        /// GetFileHeadersForList. They are kept as read, without the blank-to-empty conversion the
        /// transaction path applies.
        /// </summary>
        private List<List<FileData>> GetFileRowsForList( FileParserRequest request , string delimeter )
        {
            List<List<FileData>> listOfFileData = new List<List<FileData>>();
            try
            {
                using ( CsvReader csv = new CsvReader( new StreamReader( FileUtil.Open( request.Path , FileMode.Open , FileAccess.Read ) ) ) )
                {
                // HasHeaderRecord follows AllRowsData, as in GetFileRows.
                if ( request.AllRowsData )
                {
                    csv.Configuration.HasHeaderRecord = false;
                }
                else
                {
                    csv.Configuration.HasHeaderRecord = true;
                }
                csv.Configuration.IgnoreBlankLines = true;
                csv.Configuration.AllowComments = true;
                csv.Configuration.Delimiter = delimeter;
                csv.Configuration.SkipEmptyRecords = true;
                List<FileData> transData = null;
                var newColumnIndex = 0;
                // Data lines start with the list keyword without its "!", which marks the header line.
                var keyWord = string.Format( "{0}" , m_listKeyWordDictionary[ request.Entity ] ).TrimStart( '!' );
                while ( csv.Read() )
                {
                    var currentRecord = csv.CurrentRecord;
                    if ( currentRecord != null && currentRecord[ 0 ] == keyWord )
                    {
                        // This line and every line read directly after it becomes a row until a
                        // line starts with something other than the keyword or the file runs out;
                        // lines after that are not read.
                        while ( currentRecord[ 0 ] == keyWord )
                        {
                            transData = new List<FileData>();
                            newColumnIndex = 0;
                            for ( int j = 1 ; j < currentRecord.Length ; j++ )
                            {
                                string value = currentRecord[ j ];
                                FileData fileData = new FileData();
                                fileData.Data = value;
                                fileData.Index = "" + newColumnIndex++;
                                transData.Add( fileData );
                            }
                            listOfFileData.Add( transData );
                            // If the file ends inside the block, the last row has already been
                            // added before the loop is left.
                            if ( !csv.Read() ) break;
                            currentRecord = csv.CurrentRecord;
                        }
                        break;
                    }
                }
                }
            }
            catch ( Exception ex )
            {
                // Logged, and the rows gathered before the failure are returned.
                LOG.Error( ex );
            }
            return listOfFileData;
        }

        /// <summary>
        /// Returns one fixed entry, Sheet1 at index 0, whatever the request holds, so a caller that
        /// picks a sheet always finds one. Index is set here as a number, where the other methods
        /// set it as text.
        /// </summary>
        public List<FileData> GetSheets( FileParserRequest reqeust )
        {
            List<FileData> listOfFileData = new List<FileData>();
            FileData item = new FileData();
            item.Index = 0;
            item.Data = "Sheet1";
            listOfFileData.Add( item );
            return listOfFileData;
        }

        /// <summary>
        /// Strips the characters ( ^ ) $ and comma, and keeps the result only if float.Parse, with
        /// the current culture, accepts it; otherwise it returns null. The stripped text is
        /// returned, not the parsed value. Example: "($1,234.50)" becomes "1234.50", "-5" stays
        /// "-5" because the minus sign is kept, and "ABC", null and empty input all give null.
        /// </summary>
        private static string PositiveNumberTrim( string amount )
        {
            string fPositiveValue = null;
            if ( !string.IsNullOrEmpty( amount ) )
            {
                amount = Regex.Replace( amount , "[(^)$,]" , "" );
                try
                {
                    float.Parse( amount );
                    fPositiveValue = amount.ToString();
                }
                catch ( FormatException ) { }
            }
            return fPositiveValue;
        }
    }
}
