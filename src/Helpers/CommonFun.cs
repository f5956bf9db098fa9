using System;
using System.Globalization;

namespace FinanceManager.Helpers
{
    public static class CommonFun
    {
        /// <summary>
        /// The date as the service reads it, e.g. 05-Dec-2026.
        /// </summary>
        public static string getDateInDDMMMyyy(DateTime date)
        {
            return date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Full English month name, 1 giving January.
        /// </summary>
        public static string GetMonthName(int month)
        {
            return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
        }
    }
}
