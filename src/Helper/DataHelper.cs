/*
 * Formats a DateTime as invariant-culture yyyy-MM-dd text, with or without a 24-hour time,
 * whatever the user's locale.
 */
using System;
using System.Globalization;

namespace Helper
{
    public static class DataHelper
    {
        public static string GetSQLDATE(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static string GetSQLDATETIME(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
