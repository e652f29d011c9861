using System;
using System.Globalization;

/// <summary>
/// Conversions of database and form values. Null, DBNull and text that is not a number give 0;
/// numbers may carry thousands separators ("1,234"); ToInt and ToShort drop the fraction.
/// </summary>
public static class DBConver
{
    public static decimal ToDecimal(object pValue)
    {
        decimal value;
        if (pValue == null || pValue is DBNull)
            return 0;
        return decimal.TryParse(Convert.ToString(pValue, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    public static int ToInt(object pValue)
    {
        return (int)ToDecimal(pValue);
    }

    public static short ToShort(object pValue)
    {
        return (short)ToDecimal(pValue);
    }

    /// <summary>An exception's message as one trimmed text for a message box, its line breaks kept as "\n".</summary>
    public static string ToErrorMsg(this string pMessage)
    {
        return (pMessage ?? "").Trim().Replace("\r\n", "\n").Replace('\r', '\n');
    }
}
