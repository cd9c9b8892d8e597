/*
 * Checks that the date strings in a batch of imported entities can be parsed in the date format
 * chosen in the import settings. A static table lists, for each entity type, the property names
 * that hold dates. ValidateDateFields samples up to six rows and reads each listed property by
 * reflection. It keeps only the part of the value before the first space, turns dots and dashes
 * into slashes, and tries the configured format first, then a variant with day and month swapped.
 * The first value that fails both attempts is handed back through the out parameter along with
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    public class DateValidationService
    {
        /// <summary>
        /// Property names checked for each entity type. A type with an empty list, such as
        /// ItemDiscount, passes with no check at all. A type missing from this table makes the
        /// lookup in ValidateDateFields throw KeyNotFoundException.
        /// </summary>
        static Dictionary<EntityType, List<string>> dateKeysDictionary = new Dictionary<EntityType, List<string>>()
        {
            { EntityType.Account, new List<string>(){"LastUpdated", "CreatedDate"} },
            { EntityType.BankStatement, new List<string>(){ "FromDate"} },
            { EntityType.Bill, new List<string>(){ "LastUpdated", "FromDate", "TxnDate"} },
            { EntityType.BillPayment, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.BuildAssembly, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.Charge, new List<string>(){ "LastUpdated", "FromDate", "DueDate", "TxnDate"} },
            { EntityType.Check, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.Class, new List<string>(){ "LastUpdated" } },
            { EntityType.CreditCardCharge, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.CreditCardCredit, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.CreditCardStatement, new List<string>(){ "FromDate"} },
            { EntityType.CreditMemo, new List<string>(){ "LastUpdated", "FromDate", "TxnDate", "DeliveryDate", "DispatchDate"} },
            { EntityType.Customer, new List<string>(){ "LastUpdated", "CreatedDate", "StartDate", "EndDate", "CloseDate"} },
            { EntityType.Deposit, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.Employee, new List<string>(){ "LastUpdated", "HiredDate", "ReleasedDate", "BirthDate", "OrginialHireDate"} },
            { EntityType.Estimate, new List<string>(){ "LastUpdated", "FromDate", "TxnDate"} },
            { EntityType.InventoryAdjustment, new List<string>(){ "FromDate"} },
            { EntityType.InventorySite, new List<string>(){ "LastUpdated"} },
            { EntityType.Invoice, new List<string>(){ "LastUpdated", "DueDate", "TxnDate", "DeliveryDate"} },
            { EntityType.Item, new List<string>(){ "LastUpdated"} },
            { EntityType.ItemDiscount, new List<string>() },
            { EntityType.ItemFixedAsset, new List<string>(){ "LastUpdated", "AcquiredDate", "CreatedDate"} },
            { EntityType.ItemGroup, new List<string>(){ "LastUpdated"} },
            { EntityType.ItemInventoryAssembly, new List<string>(){ "LastUpdated", "CreatedDate" } },
            { EntityType.ItemPayment, new List<string>(){ "LastUpdated" } },
            { EntityType.ItemReceipt, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.ItemSalesTax, new List<string>() },
            { EntityType.ItemSalesTaxGroup, new List<string>() },
            { EntityType.ItemSites, new List<string>(){ "LastUpdated"} },
            { EntityType.JournalEntry, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.OtherName, new List<string>(){ "LastUpdated"} },
            { EntityType.PriceLevel, new List<string>(){ "LastUpdated" } },
            { EntityType.PurchaseOrder, new List<string>(){ "LastUpdated", "FromDate", "TxnDate"} },
            { EntityType.ReceivePayment, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.SalesOrder, new List<string>(){ "LastUpdated", "FromDate", "DeliveryDate", "DispatchDate"} },
            { EntityType.SalesReceipt, new List<string>(){ "LastUpdated", "TxnDate", "DeliveryDate", "DispatchDate"} },
            { EntityType.SalesRep, new List<string>(){ "LastUpdated"} },
            { EntityType.TimeTracking, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.Transfer, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.TransferInventory, new List<string>(){ "LastUpdated", "FromDate"} },
            { EntityType.TrialBalance, new List<string>(){ "AsOfDate" } },
            { EntityType.Vehicle, new List<string>(){ "LastUpdated"} },
            { EntityType.VehicleMileage, new List<string>(){ "LastUpdated", "TripStart", "TripEnd"} },
            { EntityType.Vendor, new List<string>(){ "LastUpdated", "CreatedDate"} },
            { EntityType.VendorCredit, new List<string>(){ "LastUpdated", "FromDate"} },
            
        };

        /// <summary>
        /// Returns true with an empty sampleDate when every sampled date parses. Otherwise it
        /// returns false and sets sampleDate to the first failing value, in its slash-normalized
        /// form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateDateFields(JobContext jobContext, List<PRIVERIOEntity> entities, out string sampleDate)
        {
            List<PRIVERIOEntity> entitySampleRow = new List<PRIVERIOEntity>();
            // Only a sample is checked. Six or fewer rows are all taken; larger lists give the
            // first three and the last three, so ten rows give indexes 0, 1, 2 and 7, 8, 9.
            // Because the count is above six, the two halves never overlap.
            if (entities.Count <= 6)
            {
                entitySampleRow.AddRange(entities);
            }
            else
            {
                entitySampleRow.AddRange(entities.Take(3));
                entitySampleRow.AddRange(entities.Skip(entities.Count - 3));
            }
            foreach (var entity in entitySampleRow)
            {
                // GetProperties returns the public properties of the runtime type, so a property
                // is checked only when its name matches a table entry exactly, case included.
                PropertyInfo[] properties = entity.GetType().GetProperties();
                foreach (var prop in properties)
                {
                    // The table is keyed by the job's entity type, not by the class of the row
                    // being inspected.
                    bool isFieldPresent = dateKeysDictionary[jobContext.Entity].Contains(prop.Name);
                    if (isFieldPresent)
                    {
                        // The as cast gives null for properties that are not strings, so typed
                        // values are skipped just like blank ones.
                        var val = prop.GetValue(entity, null) as string;
                        if (val != null)
                        {
                            val = val.Trim();
                        }
                        // Values that are only whitespace become empty after the trim and are
                        // skipped, which also guarantees the split below yields at least one
                        // token.
                        if (val != null && !string.IsNullOrEmpty(val))
                        {
                            // time check starts, "2014-04-21 15:45" or "4/21/2014 10:09:55 AM" will fail if we don't exclude time check alone
                            string entireVal = val.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)[0];

                            // Replacing the date seperators with data slash
                            string incomingDateS = entireVal.Replace('.', '/').Replace('-', '/');

                            // Replacing the format date seperators with data slash
                            string targetFormatS = jobContext.ImportSetting.DateFormat.Replace('.', '/').Replace('-', '/');
                            // Dots and dashes in the chosen format are both swapped to slashes.
                            string dateFormatS = targetFormatS.Replace('.', '/');

                            // for tolerance, accepting both dd/mm/yyyy and mm/dd/yyyy format regardless of other format specified in the import setting
                            if (dateFormatS.IndexOf("m") == -1) // dd/yyyy 
                            {
                                // A format with no lowercase "m", such as "dd/MM/yyyy", gets
                                // day and month swapped, giving "MM/dd/yyyy"
                                // as the second pattern.
                                dateFormatS = dateFormatS.Replace("dd/MM", "MM/dd");
                            }

                            DateTime dt; // this is not actual datetime, just to follow tryparse out parameter
                            // The user's format is tried first, with the separators of both the
                            // format and the incoming value turned into slashes.
                            if (!DateTime.TryParseExact(incomingDateS, targetFormatS, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                            {
                                // Second attempt with the swapped pattern. With "dd/MM/yyyy" and
                                // an input of "04-21-2014", the first attempt fails on month 21;
                                // then "MM/dd/yyyy" parses "04/21/2014".
                                if (!DateTime.TryParseExact(incomingDateS, dateFormatS, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                                {
                                    // The reported sample is the normalized string, so
                                    // "21.13.2014" comes back as "21/13/2014" rather than as
                                    // typed; checking stops at the first failure.
                                    sampleDate = incomingDateS;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no sampled value failed, which includes the cases where nothing was
            // sampled or no listed property held text.
            sampleDate = string.Empty;
            return true;
        }
    }
}
