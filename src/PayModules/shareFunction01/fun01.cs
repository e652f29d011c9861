using System;
using System.Text.RegularExpressions;

namespace shareFunction01
{
    /// <summary>
    /// Form input and Republic of China (ROC) dates: the ROC year is the Gregorian year less
    /// 1911, written "yyy/MM/dd" (2025-01-06 is "114/01/06").
    /// </summary>
    public static class fun01
    {
        /// <summary>
        /// A search value as typed, trimmed, keeping letters, digits, spaces and the marks that
        /// codes, dates and names use (. / - _ @ ( )); other characters are dropped. Null gives "".
        /// </summary>
        public static string CleanInput(string pValue)
        {
            return Regex.Replace(pValue ?? "", @"[^\w\s./@()-]", "").Trim();
        }

        /// <summary>The date as an ROC date text, e.g. "114/01/06".</summary>
        public static string Converto_ROCstring(DateTime pDate)
        {
            return (pDate.Year - 1911) + "/" + pDate.Month.ToString("00") + "/" + pDate.Day.ToString("00");
        }

        /// <summary>
        /// The Gregorian date of an ROC date text "y/M/d" (also with "-" or "."), e.g. "114/1/6"
        /// gives 2025-01-06; null when the text is empty or not such a date.
        /// </summary>
        public static DateTime? ConvertoAD(string pRocDate)
        {
            Match m = Regex.Match(pRocDate ?? "", @"^\s*(\d{1,3})[/.-](\d{1,2})[/.-](\d{1,2})\s*$");
            if (!m.Success) return null;
            int year = int.Parse(m.Groups[1].Value) + 1911, month = int.Parse(m.Groups[2].Value), day = int.Parse(m.Groups[3].Value);
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)) return null;
            return new DateTime(year, month, day);
        }
    }
}
