/*
 * Plain property bag pairing a category's ID and name with a decimal amount, an icon ID and an
 * integer type.
 */
using System;

namespace FinanceManager
{
    public class GetUserProjectMonthlyData_Result
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public decimal Amount { get; set; }
        public int IconID { get; set; }
        public int Type { get; set; }
    }
}
