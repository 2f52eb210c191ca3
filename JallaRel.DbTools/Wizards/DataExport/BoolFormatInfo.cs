/*
 * Formats a value as one of two texts picked by its truth value, using a format of the form
 * "TrueText;FalseText". It acts as its own format provider, so string formatting hands every
 * format request back to this formatter.
 */
using System;
using System.Globalization;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
    public class BoolFormatInfo : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return this;
        }
     
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Without a ';' the format has no true/false pair, so the value's own text is returned
            // unchanged.
            int idx = format.IndexOf(';');
            if (idx == -1)
            {
                return arg.ToString();
            }

            bool boolVal;
            if (arg is bool)
            {
                boolVal = ((bool)arg);
            }
            else if (arg is string)
            {
                // The comparison ignores case, so "TRUE" counts as true and any other text,
                // including "yes", counts as false.
                boolVal = (String.Compare((string)arg, "true", true)==0) ;
            }
            else//arg is int/float
            {
                double number;
                // Only a number that parses to exactly zero is false, and text that does not parse
                // counts as true. For example, with format "Yes;No", 0 gives "No" and 2.5 gives
                // "Yes".
                boolVal = !(double.TryParse(Convert.ToString(arg, CultureInfo.InvariantCulture), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out number) && number == 0);
            }
            
            return (boolVal ? format.Substring(0, idx) : format.Substring(idx + 1));
        }
     
    }
}
