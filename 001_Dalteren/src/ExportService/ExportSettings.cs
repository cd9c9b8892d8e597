/*
 * Holds export options as plain get-set properties with no defaults or checks; each ExportJob
 * keeps the instance handed to InitJob.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;

namespace ExportService
{
    public class ExportSettings
    {
        public string DateFormat { get; set; }
        public bool CustomerAccountNumber { get; set; }
        public bool VendorAccountNumber { get; set; }
        public bool EnableMultiLine { get; set; }
        public string Type { get; set; }
        public bool ShowAccountNumber { get; set; }
        public bool ShowUnappliedPayments { get; set; }
    }
}
