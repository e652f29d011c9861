using System;
using System.Globalization;

namespace ToolsFun
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StrFun
    {
        /// <summary>
        /// The integer at the start of the value's text, as C's atoi reads it: leading blanks and
        /// a sign, then digits up to the first other character ("100000.0000" gives 100000).
        /// Null, DBNull and text without leading digits give 0.
        /// </summary>
        public static int atoi(this object pValue)
        {
            string s = Convert.ToString(pValue, CultureInfo.InvariantCulture) ?? "";
            s = s.TrimStart();
            int i = 0, sign = 1;
            long n = 0;
            if (i < s.Length && (s[i] == '-' || s[i] == '+')) sign = s[i++] == '-' ? -1 : 1;
            while (i < s.Length && s[i] >= '0' && s[i] <= '9' && n <= int.MaxValue) n = n * 10 + (s[i++] - '0');
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, sign * n));
        }
    }
}
