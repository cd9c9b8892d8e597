/*
 * Holds export options as plain settable properties: a date format and type string, plus flags for
 * account numbers, multi-line output and unapplied payments.
 */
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
