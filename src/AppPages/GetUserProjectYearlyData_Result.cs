/*
 * Holds one month's figures for a yearly view: the month as a number and a name, with its expense
 * and income totals.
 */
namespace FinanceManager.AppPages
{
    public class GetUserProjectYearlyData_Result
    { 
        public int MonthNumber { get; set; }
        public string MonthName { get; set; }
        public decimal Expense { get; set; }
        public decimal Income { get; set; }
    }
}
