/*
 * Builds a FieldBarCode from an imported bar code string once its leading zeros and hyphens are
 * stripped.
 */
using System.Text.RegularExpressions;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using static ImportService.Helper.ErrorConstants;

namespace ImportService.Builder.Field
{
    internal class FieldBarCodeBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldBarCodeBuilder));

        internal static FieldBarCode GetField(BuilderContext builderContext, string barCode, string assignEvenIfUsed, string allowOverride)
        {
            FieldBarCode barCodeField = null;
            if (!string.IsNullOrEmpty(barCode))
            {
                // The pattern removes any leading run of '0' and '-' characters, so "00-123"
                // becomes "123" and "000" becomes empty.
                barCode =Regex.Replace(barCode,"^[0-]+","");
                // Values shorter than two characters after stripping yield null.
                if (barCode.Length >= 2)
                {
                    barCodeField = new FieldBarCode();
                    barCodeField.BarCodeValue = barCode;
                    barCodeField.AssignEvenIfUsed = "true";
                    barCodeField.AllowOverride = "1";
                }
            }
            return barCodeField;
        }
    }
}
