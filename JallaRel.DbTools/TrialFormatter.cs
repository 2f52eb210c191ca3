/*
 * Formats the trial days-left text. Format ignores its format and argument and fills
 * TrialForm.TrialDaysLeftText with DaysLeft and TrialPeriod. GetFormat returns the same instance
 * for every type.
 */
namespace JallaRel.DbTools
{
    using System;

    internal class TrialFormatter : IFormatProvider, ICustomFormatter
    {
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return string.Format(TrialForm.TrialDaysLeftText, TrialForm.DaysLeft, TrialForm.TrialPeriod);
        }

        public object GetFormat(Type type)
        {
            return this;
        }
    }
}
