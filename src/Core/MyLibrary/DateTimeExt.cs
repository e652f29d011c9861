/*
 * Checks whether text is a date, reading ROC calendar forms by regex before falling back to an
 * invariant-culture Gregorian parse.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MyLibrary
{
    public static class DateTimeExt
    {
        /// <summary>
        /// Whether the text is a date, and which: a ROC date ("114/01/05", "114-1-5", "1140105")
        /// gives year + 1911; other text is read as a Gregorian date.
        /// </summary>
        public static bool IsValidDate(string pText, out DateTime pDate)
        {
            pDate = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(pText))
                return false;
            Match roc = Regex.Match(pText.Trim(), @"^(\d{2,3})[/.-](\d{1,2})[/.-](\d{1,2})$|^(\d{3})(\d{2})(\d{2})$");
            if (roc.Success)
            {
                // Group 1 matches only in the separated form; the compact seven-digit form fills
                // groups 4 to 6, so "1140105" gives 114, 01, 05 and thus 2025-01-05.
                int offset = roc.Groups[1].Success ? 1 : 4;
                try
                {
                    pDate = new DateTime(int.Parse(roc.Groups[offset].Value) + 1911, int.Parse(roc.Groups[offset + 1].Value), int.Parse(roc.Groups[offset + 2].Value));
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A month or day out of range, such as "114/13/01", makes the constructor
                    // throw and ends here as false.
                    return false;
                }
            }
            return DateTime.TryParse(pText, CultureInfo.InvariantCulture, DateTimeStyles.None, out pDate);
        }
    }
}
