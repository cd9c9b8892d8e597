/*
 * Reads Microsoft Access databases through OLE DB and returns their tables, column names and row
 * values as FileData lists. Each reading method opens its own connection through GetConnection,
 * which starts with the Jet provider and switches to ACE once when Jet is reported unusable. The
 * request's SheetName picks the source: a plain name is wrapped in a select over that table, while
 * a value prefixed with "TABLE:" is run as the command text itself. GetRows and the row-number
 * overload of GetRow pass each positioned reader row to the reader overload of GetRow, which turns
 * every column into a name/value pair. Errors are logged in each public reading method, which then
 * returns what it has (an empty list, a partial row or null) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace Dalteren.Parser {
    public class MsAccessParser : IFileParser {
        /// <summary>
        /// Shared logger; every catch block in the class writes the exception here before returning
        /// its fallback value.
        /// </summary>
        private SystemLogger LOG = SystemLogger.getLogger(typeof(MsAccessParser));
        private Type TYPE_TIME_SPAN = typeof(TimeSpan);

        /// <summary>
        /// Returns one FileData per result column, with both Data and Index set to the column name.
        /// Only the schema is needed, so "top 1" keeps the query to a single row; with the "TABLE:"
        /// prefix the given command runs unaltered and its own columns are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetHeaders(FileParserRequest reqeust) {
            List<FileData> fileTypes = new List<FileData>();
            try {
                OleDbConnection connection = GetConnection(reqeust, null);
                string selectCommand = "";
                // The prefix is six characters, so Substring(6) leaves exactly the command text;
                // for example "TABLE:select a from t" runs "select a from t".
                if (reqeust.SheetName.StartsWith("TABLE:")) {
                    selectCommand = reqeust.SheetName.Substring(6);
                } else {
                    selectCommand = "select top 1 * from [" + reqeust.SheetName + "]";
                }
                // The using takes the already opened connection, so it is disposed along with the
                // command and reader, also when reading throws.
                using (connection)
                using (OleDbCommand cmd = new OleDbCommand(selectCommand, connection)) {
                    // create data reader
                    using (OleDbDataReader reader = cmd.ExecuteReader()) {
                        // get the schema table - which is one table with columns : ColumnName, DataType
                        DataTable schemaTable = reader.GetSchemaTable();
                        // Each schema row describes one result column; of its columns only
                        // ColumnName is read, so one FileData is added per result column, in query
                        // order.
                        foreach (DataRow row in schemaTable.Rows) {
                            foreach (DataColumn col in schemaTable.Columns) {
                                if (col.ColumnName.Equals("ColumnName")) {
                                    FileData fileDataType = new FileData();
                                    fileDataType.Data = row[col].ToString();
                                    fileDataType.Index = row[col].ToString();
                                    fileTypes.Add(fileDataType);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc) {
                // Failures land here, including the exception GetConnection throws when no
                // provider opens, and the caller gets whatever headers were collected so far,
                // often none.
                LOG.Error(exc);
            }
            return fileTypes;
        }

        /// <summary>
        /// Returns the zero-based Number-th row, or null when the result has fewer rows, Number is
        /// negative, or an error occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetRow(FileParserRequest reqeust, int Number) {
            try {
                OleDbConnection connection = GetConnection(reqeust, null);
                string selectCommand = "";
                if (reqeust.SheetName.StartsWith("TABLE:")) {
                    selectCommand = reqeust.SheetName.Substring(6);
                } else {
                    selectCommand = "select * from [" + reqeust.SheetName + "]";
                }
                using (connection)
                using (OleDbCommand cmd = new OleDbCommand(selectCommand, connection)) {
                    // create data reader
                    using (OleDbDataReader reader = cmd.ExecuteReader()) {
                        // get the schema table - which is one table with columns : ColumnName, DataType
                        DataTable schemaTable = reader.GetSchemaTable();
                        // Read is evaluated before the bound, so the reader is on row i before it
                        // is tested; for Number 2 the loop reads three rows and returns on the
                        // third, while a two-row result ends when the third Read returns false.
                        for (int i = 0; reader.Read() && i <= Number; i++) {
                            if (i == Number) {
                                // Returning from inside the using blocks still disposes reader,
                                // command and connection, after the values have been copied into
                                // the list.
                                return GetRow(reqeust, reader);
                            }
                        }
                    }
                }
            }
            catch (Exception exc) {
                LOG.Error(exc);
            }
            return null;
        }

        /// <summary>
        /// Copies the row the reader currently sits on, so the caller must already have called Read
        /// and got true. Index holds the column name and Data the value as text, and a database
        /// null becomes an empty string through DBNull.ToString. An error part way through is
        /// logged and the columns read so far are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetRow(FileParserRequest reqeust, OleDbDataReader reader) {
            List<FileData> fileData = new List<FileData>();
            try {
                int fields = reader.FieldCount;
                for (int i = 0; i < fields; i++) {
                    Type type = reader.GetFieldType(i);

                    FileData fileParameter = new FileData();
                    fileParameter.Index = reader.GetName(i);
                    // Every branch, default included, stores GetValue(i).ToString(), so numbers
                    // and dates come out in the current culture's default format whatever the type
                    // code.
                    switch (Type.GetTypeCode(type)) {
                        case TypeCode.Boolean:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Int16:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Int32:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Int64:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Decimal:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Double:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.Char:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.DateTime:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                        case TypeCode.String:
                        default:
                            fileParameter.Data = reader.GetValue(i).ToString();
                            fileData.Add(fileParameter);
                            break;
                    }
                }
            }
            catch (Exception exc) {
                LOG.Error(exc);
            }
            return fileData;
        }

        /// <summary>
        /// Returns every row of the selected table or command in reader order, each as column
        /// name/value pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<List<FileData>> GetRows(FileParserRequest reqeust) {
            List<List<FileData>> rows = new List<List<FileData>>();
            try {
                OleDbConnection connection = GetConnection(reqeust, null);
                string selectCommand = "";
                if (reqeust.SheetName.StartsWith("TABLE:")) {
                    selectCommand = reqeust.SheetName.Substring(6);
                } else {
                    selectCommand = "select * from [" + reqeust.SheetName + "]";
                }
                using (connection)
                using (OleDbCommand cmd = new OleDbCommand(selectCommand, connection)) {
                    // create data reader
                    using (OleDbDataReader reader = cmd.ExecuteReader()) {
                        // get the schema table - which is one table with columns : ColumnName, DataType
                        DataTable schemaTable = reader.GetSchemaTable();
                        while (reader.Read()) {
                            List<FileData> line = GetRow(reqeust, reader);
                            // Rows that produced no columns, for example when GetRow failed on the
                            // first field, are dropped, so the list can hold fewer entries than
                            // the result had rows.
                            if (line.Count > 0) {
                                rows.Add(line);
                            }
                        }
                    }
                }
            }
            catch (Exception exc) {
                LOG.Error(exc);
            }
            return rows;
        }

        /// <summary>
        /// Opens and returns a connection to the file at reqeust.Path; the caller owns it and must
        /// close it. A null provider means start with Jet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OleDbConnection GetConnection(FileParserRequest reqeust, string connectionProvider) {
            OleDbConnection connection = null;
            try {
                if (connectionProvider == null) {
                    connectionProvider = "Microsoft.Jet.OLEDB.4.0";
                }
                connection = new OleDbConnection(@"Provider=" + connectionProvider + @";Data Source=" + reqeust.Path + @";");
                connection.Open();
            }
            catch (InvalidOperationException ioe) {
                LOG.Error(ioe);
                // When Jet is reported unusable, retry once with ACE; the provider check keeps an
                // ACE failure whose message still names Jet from recursing again.
                if (ioe.Message.Contains("Microsoft.Jet.OLEDB.4.0") && !connectionProvider.Equals("Microsoft.ACE.OLEDB.12.0")) {
                    return GetConnection(reqeust, "Microsoft.ACE.OLEDB.12.0");
                }
                // The message names a provider that could not be used, so the error is replaced
                // with one telling the user which drivers to install.
                if (ioe.Message.Contains("Microsoft.Jet.OLEDB.4.0") || ioe.Message.Contains("Microsoft.ACE.OLEDB.12.0")) {
                    throw new Exception("Microsoft 2010 Access Database drivers need to be installed for MS Access connection support.");
                }
            }
            catch (Exception exc) {
                LOG.Error(exc);
                throw exc;
            }
            return connection;
        }

        /// <summary>
        /// Lists the database's tables and views as FileData entries with only Data set to the
        /// name; Index is left unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetSheets(FileParserRequest reqeust) {
            List<FileData> fileTables = new List<FileData>();
            try {
                DataTable dt = null;
                OleDbConnection connection = GetConnection(reqeust, null);
                // Microsoft Access Tables are named schemaGuid.Tables, this query type will get field/table names
                dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt != null) {
                    foreach (DataRow row in dt.Rows) {
                        string tableName = row["TABLE_NAME"].ToString();
                        string tableType = row["TABLE_TYPE"].ToString();
                        // The schema query had no restrictions and so returns every table-like
                        // object; only plain tables and views are kept, so entries of other types,
                        // such as SYSTEM TABLE, are skipped.
                        if (tableType == "TABLE" || tableType == "VIEW") {
                            FileData fileTable = new FileData();
                            fileTable.Data = tableName;
                            fileTables.Add(fileTable);
                        }
                    }
                }
                if (connection != null) {
                    connection.Close();
                }
            }
            catch (Exception exc) {
                LOG.Error(exc);
            }
            return fileTables;
        }
    }
}
