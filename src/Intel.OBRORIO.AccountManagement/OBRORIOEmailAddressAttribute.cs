/*
 * Data annotation that checks a string is an email address by requiring a regular expression match
 * over the whole value. Empty values are left to other attributes such as Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Intel.OBRORIO.AccountManagement
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class OBRORIOEmailAddressAttribute : DataTypeAttribute
    {
        private readonly Regex regex = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*", RegexOptions.Compiled);

        public OBRORIOEmailAddressAttribute()
            : base(DataType.EmailAddress)
        {
        }

        public override bool IsValid(object value)
        {
            string valueAsString = Convert.ToString(value, CultureInfo.CurrentCulture);
            if (string.IsNullOrWhiteSpace(valueAsString))
            {
                // not responsible for validating empty value
                return true;
            }

            Match match = regex.Match(valueAsString);

            // success if matches entire valueAsString
            return match.Success
                && match.Index == 0
                && match.Length == valueAsString.Length;
        }
    }
}
