/*
 * Reads tables and views of an Access database file through OLE DB and turns them into lists of
 * FileData, where Index holds the column name and Data the cell text. Each public method opens its
 * own connection via GetConnection, which tries the ACE 12.0 provider first and falls back once to
 * Jet 4.0. GetSheets lists the selectable tables. GetHeaders, GetRow and GetRows resolve the
 * request's SheetName to a command and read it with a data reader; the reader-based GetRow
 * overload converts the current record for the other two. Failures are logged, and the methods
 * return an empty list or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using System.Data.OleDb;
using Dalteren.Common;
using System.Data;

namespace Dalteren.Parser
{
    public class MsAccessParser:IFileParser
    {
        /// <summary>
        /// Shared by every method here; each catch block logs through it before returning its
        /// fallback value.
        /// </summary>
        private SystemLogger LOG = SystemLogger.getLogger(typeof(MsAccessParser));
        private Type TYPE_TIME_SPAN = typeof(TimeSpan);

        /// <summary>
        /// Returns one entry per result column, with both Data and Index set to the column name. On
        /// any failure the error is logged and the entries gathered so far are returned, possibly
        /// none.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest reqeust)
        {

            List<FileData> headers = new List<FileData>();
            try
            {

                OleDbConnection connection = GetConnection(reqeust,null);
                string selectCommand;
                // A SheetName starting with "TABLE:" is run as raw command text after those six
                // characters, e.g. "TABLE:SELECT A FROM T" runs "SELECT A FROM T". Any other name
                // is bracket-quoted with each ] doubled, so "My]Tab" becomes "SELECT * FROM
                // [My]]Tab]".
                if (reqeust.SheetName.StartsWith("TABLE:"))
                    selectCommand = reqeust.SheetName.Substring(6);
                else
                    selectCommand = "SELECT * FROM [" + reqeust.SheetName.Replace("]", "]]") + "]";
                // GetConnection returns an already opened connection; this using block is what
                // closes it.
                using (connection)
                using (OleDbCommand command = new OleDbCommand(selectCommand, connection))
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        // The schema table has one row per result column; only its "ColumnName"
                        // cell is kept.
                        DataTable schemaTable = reader.GetSchemaTable();
                        foreach (DataRow myField in schemaTable.Rows)
                        {
                            foreach (DataColumn myPro in schemaTable.Columns)
                            {
                                if (myPro.ColumnName.Equals("ColumnName"))
                                {
                                    FileData fileData = new FileData();
                                    fileData.Data = myField[myPro].ToString();
                                    fileData.Index = myField[myPro].ToString();
                                    headers.Add(fileData);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return headers;
        }

        /// <summary>
        /// Returns the record at zero-based position Number, e.g. Number 2 reads three records and
        /// converts the third. It returns null when the table has fewer records or when any step
        /// throws, since the error is only logged.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest reqeust, int Number)
        {
            try
            {

                OleDbConnection connection = GetConnection(reqeust,null);
                string selectCommand;
                if (reqeust.SheetName.StartsWith("TABLE:"))
                    selectCommand = reqeust.SheetName.Substring(6);
                else
                    selectCommand = "SELECT * FROM [" + reqeust.SheetName.Replace("]", "]]") + "]";
                using (connection)
                using (OleDbCommand command = new OleDbCommand(selectCommand, connection))
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        DataTable schemaTable = reader.GetSchemaTable();
                        // The i <= Number bound stops the reader as soon as the wanted record is
                        // reached, so later records are never read.
                        for (int i = 0; reader.Read() && i <= Number; i++)
                            if (i == Number)
                                return GetRow(reqeust, reader);
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Converts the reader's current record, so the caller must already have called Read. Each
        /// field becomes one entry keyed by its column name, in column order.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest reqeust, OleDbDataReader reader)
        {
            List<FileData> fileDatas = new List<FileData>();
            try
            {

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    Type readerType = reader.GetFieldType(i);
                    FileData fileData = new FileData();
                    fileData.Index = reader.GetName(i);
                    // Every branch, the default included, stores GetValue(i).ToString(), so the
                    // text does not depend on the field type.
                    switch (Type.GetTypeCode(readerType))
                    {
                        case TypeCode.Boolean:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Int16:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Int32:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Int64:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Decimal:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Double:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.Char:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.DateTime:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                        case TypeCode.String:
                        default:
                            fileData.Data = reader.GetValue(i).ToString();
                            fileDatas.Add(fileData);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A field that throws ends the loop, and the entries built before it are still
                // returned.
                LOG.Error(ex);
            }
            return fileDatas;
        }
        
        /// <summary>
        /// Reads every record of the selected table or command in order. On failure it logs and
        /// returns the rows collected up to that point.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest reqeust)
        {
            List<List<FileData>> fileDatasList = new List<List<FileData>>();
            try
            {

                OleDbConnection connection = GetConnection(reqeust,null);
                string selectCommand;
                if (reqeust.SheetName.StartsWith("TABLE:"))
                    selectCommand = reqeust.SheetName.Substring(6);
                else
                    selectCommand = "SELECT * FROM [" + reqeust.SheetName.Replace("]", "]]") + "]";
                using (connection)
                using (OleDbCommand command = new OleDbCommand(selectCommand, connection))
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        DataTable schemaTable = reader.GetSchemaTable();

                        while (reader.Read())
                        {
                            List<FileData> fileDatas = GetRow(reqeust, reader);
                            // Only a record that yielded no entries at all is left out.
                            if (fileDatas.Count > 0)
                                fileDatasList.Add(fileDatas);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return fileDatasList;
        }

        /// <summary>
        /// Pass null to start with the ACE 12.0 provider. The caller owns the opened connection and
        /// must close it.
        /// </summary>
        public OleDbConnection GetConnection(FileParserRequest reqeust,string connectionProvider)
        {
            OleDbConnection connection = null;
            try
            {
                if(connectionProvider==null)
                    connectionProvider= "Microsoft.ACE.OLEDB.12.0";
                connection = new OleDbConnection("Provider="+ connectionProvider + "; Data Source=" + reqeust.Path + ";");
                connection.Open();
            }
            catch (InvalidOperationException ioe)
            {
                LOG.Error(ioe);
                // A provider error message triggers one retry with Jet 4.0; if Jet is already the
                // provider, the missing-provider exception is thrown to the caller instead.
                if (ioe.Message.Contains("provider") && !connectionProvider.Equals("Microsoft.Jet.OLEDB.4.0"))
                    return GetConnection(reqeust, "Microsoft.Jet.OLEDB.4.0");
                else if(ioe.Message.Contains("provider"))
                    throw new Exception("Provider Microsoft.Jet.OLEDB.4.0 or Microsoft.ACE.OLEDB.12.0 Not Installed");
            }
            catch (Exception ex)
            {
                // Any other failure is logged and rethrown, so callers see it in their own catch
                // blocks.
                LOG.Error(ex);
                throw ex;
            }
            return connection;
        }

        /// <summary>
        /// Lists the names of user tables and views, each as Data with Index left unset. Schema
        /// rows of any other TABLE_TYPE are skipped.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest reqeust)
        {
            List<FileData> fileDatas = new List<FileData>();
            try
            {

                DataTable tbl = null;
                OleDbConnection connection = GetConnection(reqeust,null);
                tbl = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (tbl != null)
                {
                    foreach (DataRow dr in tbl.Rows)
                    {
                        string sheetName = dr["TABLE_NAME"].ToString();
                        if (dr["TABLE_TYPE"].ToString() == "TABLE" || dr["TABLE_TYPE"].ToString() == "VIEW")
                        {
                            FileData file = new FileData();
                            file.Data=sheetName;
                            fileDatas.Add(file);
                        }
                    }
                }
                // The connection is closed here explicitly, because this method does not wrap it
                // in a using block.
                if (connection != null)
                    connection.Close();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return fileDatas;
        }
    }
}
