/*
 * Builds a bar code field from raw text, keeping only ASCII letters and digits, and gives null
 * when fewer than two characters remain.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

using System;
using System.Text.RegularExpressions;

namespace ImportService.Builder.Field
{
    class FieldBarCodeBuilder
    {
        private readonly static JobLogger LOG = JobLogger.getLogger(typeof(FieldBarCodeBuilder));

        internal static FieldBarCode GetField(BuilderContext builderContext, string barCode, string assignEvenIfUsed, string allowOverride)
        {
            FieldBarCode fieldBarCode = null;
            if (!string.IsNullOrEmpty(barCode))
            {
                // Example: "AB-12 34" becomes "AB1234", while "#-7" shrinks to "7" and is dropped.
                barCode = Regex.Replace(barCode, @"[^0-9a-zA-Z]+", "");
                // Zero or one surviving character yields null.
                if (barCode.Length >= 2)
                {
                    fieldBarCode = new FieldBarCode();
                    fieldBarCode.BarCodeValue = barCode;
                    fieldBarCode.AssignEvenIfUsed = "true";
                    fieldBarCode.AllowOverride = "false";
                }
            }

            return fieldBarCode;
        }
    }
}
