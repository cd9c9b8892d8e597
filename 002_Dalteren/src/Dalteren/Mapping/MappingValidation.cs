/*
 * Checks imported records before mapping. Sampled date fields are parsed against the job's
 * configured date format, and field names are looked up in tables to decide which are mandatory,
 * important or dependent on other fields. Each service class keeps its tables in static fields.
 * The date table is built in a static constructor. The text-file tables are read on first use and
 * kept for later calls. The classes do not call one another, so a caller uses whichever check it
 * needs.
 */
using PropertyDictionary = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IDictionary<string, string>>;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Date Validation check
    /// </summary>
    public class DateValidationService
    {
        /// <summary>
        /// Maps each entity type to the names of its properties that hold dates as text. A type
        /// with an empty list has no fields checked, and properties not named here are skipped.
        /// </summary>
        static Dictionary<EntityType, List<string>> dateKeysDictionary;
        /// <summary>
        /// Returns false at the first listed date value that fits neither format, with the stripped
        /// text in sampleDate; otherwise returns true with sampleDate empty. Neither entities nor
        /// jobContext may be null, and jobContext.Entity must be a key of the table or the lookup
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateDateFields(JobContext jobContext, List<PRIVERIOEntity> entities, out string sampleDate)
        {
            List<PRIVERIOEntity> currentEntities = new List<PRIVERIOEntity>();
            // Checks at most six records. With more than six it takes the first three and the last
            // three, so 10 records checks indices 0, 1, 2, 7, 8 and 9, while exactly 6 checks all
            // of them.
            if(entities.Count > 6)
            {
                currentEntities.AddRange(entities.Take(3));
                currentEntities.AddRange(entities.Skip( entities.Count - 3));
            }
            else
            {
                currentEntities.AddRange(entities);

            }
            foreach (PRIVERIOEntity entity in currentEntities)
            {
                PropertyInfo[] infos = entity.GetType().GetProperties();
                foreach (PropertyInfo info in infos)
                {
                    if (dateKeysDictionary[jobContext.Entity].Contains(info.Name))
                    {
                        // Non-string properties yield null here and are skipped, along with blank
                        // values.
                        string dateStr = info.GetValue(entity,null) as string;

                        if(dateStr!=null)
                        {
                            dateStr = dateStr.Trim();
                        }
                        if (dateStr != null && !string.IsNullOrEmpty(dateStr))
                        {
                            // Keeps the text before the first space, dropping any time part. The
                            // value is non-blank after trimming, so dateArr always has at least
                            // one entry.
                            string[] dateArr = dateStr.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                            string testDate = dateArr[0];
                            // Strips slashes and dashes, so "03/15/2021 10:00" yields "03152021".
                            // The format is then applied to this separator-free text.
                            string tempDate = testDate.Replace("/", "").Replace("-", "");

                            string dateFormatStr = jobContext.ImportSetting.DateFormat;
                            // The second attempt widens a two-digit year, so "MMddyy" becomes
                            // "MMddyyyy". Then "03152021" fails the first parse and passes the
                            // second. A format that already holds "yyyy" becomes eight y's here.
                            string secondFormat = dateFormatStr.Replace("yy", "yyyy");
                            // When the format has no "yy" at all, MM is replaced by dd in the
                            // second format.
                            if (secondFormat.IndexOf("yyyy") == -1)
                            {
                                secondFormat = secondFormat.Replace("MM", "dd");
                            }
                            DateTime firstTime;
                            // A null provider makes the parse use the current culture's settings.
                            if (!DateTime.TryParseExact(tempDate, dateFormatStr, null, System.Globalization.DateTimeStyles.None, out firstTime))
                            {
                                DateTime secondTime;
                                if(!DateTime.TryParseExact(tempDate,secondFormat,null, System.Globalization.DateTimeStyles.None, out secondTime))
                                {
                                    // Stops at the first failure, so later values and records are
                                    // not examined.
                                    sampleDate = tempDate;
                                    return false;
                                }
                            }
                                
                        }
                        
                    }
                }
            }
            sampleDate = string.Empty;
            return true;
        }

        /// <summary>
        /// Builds the date-field table before first use. Names are matched against property names
        /// exactly, case included.
        /// </summary>
        static DateValidationService()
        {
            dateKeysDictionary = new Dictionary<EntityType, List<string>>()
            {
                { EntityType.Account, new List<string>(){"TxnDate" , "DateModified" } },
                { EntityType.BankStatement , new List<string>(){ "TimeModified" } },
                { EntityType.Bill,new List<string>(){ "TxnDate" , "TimeModified" ,"DueDate" } },
                { EntityType.BillPayment,new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.BuildAssembly, new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.Charge , new List<string>(){ "TxnDate" , "TimeModified" , "PrintDate" ,"DueDate" } },
                { EntityType.Check,new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.Class , new List<string>(){  "DateModified" } },
                { EntityType.CreditCardCharge , new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.CreditCardCredit , new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.CreditCardStatement , new List<string>(){ "TimeModified" } },
                { EntityType.CreditMemo , new List<string>(){ "StartDate" ,"TxnDate" , "TimeModified" ,"DueDate" , "BackmatchDate" } },
                { EntityType.Customer , new List<string>(){ "Since" , "TxnDate" , "JobStartDate" , "JobProjectedEndDate" ,"JobEndDate" } },
                { EntityType.Deposit,new List<string>(){ "TxnDate" , "TimeModified" } },
                { EntityType.Employee, new List<string>(){ "TxnDate" , "HiredDate" , "ReleasedDate" , "DateOfBirth" ,"OrgStartDate" , "TimeModified" } },
                { EntityType.Estimate , new List<string>(){ "TxnDate" , "TimeModified" , "ExpirationDate" } },
                { EntityType.InventoryAdjustment,new List<string>(){ "TimeModified"} },
                { EntityType.InventorySite , new List<string>(){ "TimeModified"} },
                { EntityType.Invoice , new List<string>(){ "TxnDate" , "TimeModified" ,"DueDate" , "BackmatchDate" } },
                { EntityType.Item , new List<string>(){ "InventoryStartDate" } },
                { EntityType.ItemDiscount,new List<string>(){} },
                { EntityType.ItemFixedAsset , new List<string>(){ "TxnDate" , "TimeModified" , "AcquiredDate" ,"SoldDate"} },
                { EntityType.ItemGroup,new List<string>(){ "TimeModified" } },
                { EntityType.ItemInventoryAssembly , new List<string>(){ "TimeModified" , "InventoryStartDate"} },
                { EntityType.ItemPayment , new List<string>(){"TimeModified"} },
                { EntityType.ItemReceipt , new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.ItemSalesTax,new List<string>(){} },
                { EntityType.ItemSalesTaxGroup , new List<string>(){} },
                { EntityType.ItemSites , new List<string>(){ "TimeModified"} },
                { EntityType.JournalEntry , new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.OtherName , new List<string>(){ "TimeModified"} },
                { EntityType.PriceLevel , new List<string>(){ "TimeModified"} },
                { EntityType.PurchaseOrder , new List<string>(){ "TxnDate" , "TimeModified","ExpectedDate" } },
                { EntityType.ReceivePayment,new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.SalesOrder , new List<string>(){ "TxnDate" , "TimeModified","DueDate" , "BackmatchDate"} },
                { EntityType.SalesReceipt , new List<string>(){ "TxnDate" , "TimeModified", "BackmatchDate","DueDate"} },
                { EntityType.SalesRep , new List<string>(){ "TimeModified"} },
                { EntityType.TimeTracking, new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.Transfer , new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.TransferInventory, new List<string>(){ "TxnDate" , "TimeModified"} },
                { EntityType.TrialBalance , new List<string>(){"LastDayofFiscalYear"} },
                { EntityType.Vehicle ,new List<string>(){ "TimeModified" } },
                { EntityType.VehicleMileage , new List<string>(){ "TimeModified" , "DateVehicle" , "FromTxnDate"} },
                { EntityType.Vendor , new List<string>(){ "Since" , "TimeModified"} },
                { EntityType.VendorCredit , new List<string>(){ "TxnDate" , "TimeModified"} }
            };
        }

    }

    /// <summary>
    /// Looks up, per entity, which fields depend on which main fields, using the file
    /// "&lt;entity&gt;MandatoryDependents.txt". Its keys are dependent field names, and its values
    /// are comma-separated main field names.
    /// </summary>
    public class DependentMandatoryMappingService
    {
        /// <summary>
        /// Keyed by entity name. Each entity's file is read on the first request for it and reused
        /// afterwards.
        /// </summary>
        static IDictionary<string, IDictionary<string, string>> dictionaries;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllDependentFields(string entity)
        {
            // Both public methods load the file if it is missing, so either one can be called
            // first.
            if (!dictionaries.Keys.Contains(entity))
            {
                var dictionary = PropertyUtil.ReadDepententMandatoryDictionaryFile(entity + "MandatoryDependents.txt");
                dictionaries.Add(entity, dictionary);
            }
            
            return dictionaries[entity].Keys.ToList();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllMainFields(string entity, string dependentField)
        {
            if (!dictionaries.Keys.Contains(entity))
            {
                var dictionary = PropertyUtil.ReadDepententMandatoryDictionaryFile(entity + "MandatoryDependents.txt");
                dictionaries.Add(entity, dictionary);
            }
            
            // Splits the stored list on commas and drops empty pieces, so "A,,B," gives ["A",
            // "B"].
            return dictionaries[entity][dependentField].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        static DependentMandatoryMappingService()
        {
            dictionaries = new Dictionary<string, IDictionary<string,string>>();
        }

    }

    public class MandatoryMappingService
    {
        /// <summary>
        /// Maps an entity name to a comma-delimited string of field names, read from
        /// MandatoryMapping.txt.
        /// </summary>
        static IDictionary<string, string> dictionary;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            // Reads the file only while nothing is loaded. IsMandatory calls this itself, so an
            // explicit call is optional.
            if (dictionary == null)
            {
                dictionary = PropertyUtil.ReadDictionaryFile("MandatoryMapping.txt");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMandatory(string entity, string fld)
        {
            if (dictionary == null)
            {
                Init();
            }
            if (dictionary.ContainsKey(entity))
            {
                // Searches for the name wrapped in commas, so "Date" does not match inside
                // "TxnDate". The stored list must begin and end with a comma, as in
                // ",TxnDate,RefNumber,", for its first and last names to be found.
                return dictionary[entity].IndexOf("," + fld + ",") > -1;
            }
            // An entity absent from the file has no mandatory fields.
            return false;
        }

        static MandatoryMappingService()
        {
            dictionary = null;
        }
    }


    public class ImportantMappingService
    {
        /// <summary>
        /// Uses the same comma-wrapped layout as the mandatory table, read from
        /// ImportantMapping.txt.
        /// </summary>
        static IDictionary<string, string> dictionary;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            if (dictionary == null)
            {
                dictionary = PropertyUtil.ReadDictionaryFile("ImportantMapping.txt");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsImportant(string entity, string fld)
        {
            if (dictionary == null)
            {
                Init();
            }
            if (dictionary.ContainsKey(entity))
            {
                return dictionary[entity].IndexOf("," + fld + ",") > -1;
            }
            // Unlike IsMandatory, an entity missing from the file counts every field as important.
            return true;
        }


        static ImportantMappingService()
        {
            dictionary = null;
        }
    }
}
