/*
 * Reads lists from the company through QBService: custom fields, accounts of two given kinds, and
 * tax codes. Each method starts with an empty list and swallows any exception, so a failure
 * returns that empty list. Accounts are sorted by full name and tax codes by name.
 */
using QBService;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BravoBex
{
    public class QBFetchManager
    {
        public static List<CustomField> GetCustomFields()
        {
            List<CustomField> customFields = new List<CustomField>();

            try
            {
                // Opens the connection before the fetch. The other two methods assume a connection
                // is already open.
                QBSessionManager.OpenQBConnection();
                customFields = QBCompanyService.FetchCompanyCustomFields();
            }
            catch (Exception) { }

            return customFields;
        }

        public static List<Account> GetAccounts()
        {
            List<Account> accounts = new List<Account>();

            try
            {
                // Passes "Asset" and "Income" as the filter for the account list.
                var entities = QBService.QBGeneralService.FetchEntityList(EntityType.Account,new List<string> { "Asset", "Income" });
                accounts = entities.Select(x => x as Account).OrderBy(y => y.FullName).ToList();
            }
            catch (Exception) { }

            return accounts;
        }

        public static List<ListEntity> GetAllTaxCodes()
        {
            List<ListEntity> details = new List<ListEntity>();

            try
            {
                List<QBEntity> entities = new List<QBEntity>();

                // For country "CA", the result joins sales tax items and sales tax groups. Every
                // other country gets sales tax codes.
                if (QBService.QBSessionManager.Country == "CA")
                {
                    entities.AddRange(QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTax, null));
                    entities.AddRange(QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTaxGroup, null));
                }
                else
                {
                    entities = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null);
                }

                // The CA branch appends to the list made above, while the other branch replaces it
                // outright.
                details = entities.Select(x => x as ListEntity).OrderBy(y => y.Name).ToList();
            }
            catch (Exception) { }

            return details;
        }
    }
}
