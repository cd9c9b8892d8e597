/*
 * Provides static helpers for the console importer. They read the embedded help text, turn a typed
 * list into a DataTable through reflection, and write a DataTable to a CSV file. ToDataTable and
 * ExportToCSV work as a pair: a list turned into a table can be written out, with cells that hold
 * error message lists flattened to text. Both I/O helpers log any exception instead of throwing
 * it, and GetCommandDiscription then returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BravoBex.Helpers
{
    public class Utility
    {
        public static string GetCommandDiscription()
        {
            string result = string.Empty;
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                // A missing resource gives a null stream, and the StreamReader constructor throws
                // on it. That exception is caught below, leaving the empty result.
                using (Stream stream = assembly.GetManifestResourceStream(BravoBex.ConsoleConstants.CommandDiscriptionPath))
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.WriteLog(ex);
            }
            return result;
        }

        //Function to Convert List<> to Datatable:
        public static System.Data.DataTable ToDataTable<T>(List<T> items)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable(typeof(T).Name);

            if (items != null && items.Count > 0)
            {
                //Get all the properties
                PropertyInfo[] Props = items[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                // DataColumn does not accept Nullable<T> types, so each nullable property is
                // unwrapped, and an int? property becomes an int column.
                foreach (PropertyInfo prop in Props)
                {
                    //Defining type of data column gives proper data table 
                    var type = (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(prop.PropertyType) : prop.PropertyType);
                    //Setting column names as Property names
                    dataTable.Columns.Add(prop.Name, type);
                }
                foreach (T item in items)
                {
                    var values = new object[Props.Length];
                    for (var i = 0; i < Props.Length; i++)
                    {
                        //inserting property values to datatable rows
                        values[i] = Props[i].GetValue(item, null);
                    }
                    // Values are in property order, which is the order the columns were added.
                    dataTable.Rows.Add(values);
                }
            }
            return dataTable;
        }

        public static void ExportToCSV(System.Data.DataTable excelDataTable, string filePath)
        {
            try
            {
                // The file is opened for appending, so any existing content is kept and a new
                // header row is written after it.
                using (StreamWriter sw = new StreamWriter(filePath, true))
                using (var csv = new CsvHelper.CsvWriter(sw))
                {

                    foreach (System.Data.DataColumn column in excelDataTable.Columns)
                    {
                        csv.WriteField(column.ColumnName);
                    }
                    csv.NextRecord();
                    var type = typeof(List<Dalteren.Mapping.ErrorMessage>);                    

                    foreach (System.Data.DataRow row in excelDataTable.Rows)
                    {
                        for (var i = 0; i < excelDataTable.Columns.Count; i++)
                        {
                            // A cell holding a List<ErrorMessage> is written as the messages'
                            // ToString texts joined by single spaces; every other cell is written
                            // as it is.
                            if (type == row[i].GetType())
                            {
                                csv.WriteField(String.Join(" ", (row[i] as List<Dalteren.Mapping.ErrorMessage>).Select(x => x.ToString()).ToArray()));                                
                            }
                            else
                            {
                                csv.WriteField(row[i]);
                            }
                        }
                        csv.NextRecord();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.WriteLog(ex);
            }
        }
    }
}
