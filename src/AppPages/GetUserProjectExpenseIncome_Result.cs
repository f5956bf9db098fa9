/*
 * Holds one project's ID and name along with its decimal expense and income totals.
 */
namespace FinanceManager.AppPages
{
    public class GetUserProjectExpenseIncome_Result
    {
        public int ProjectID { get; set; }
        public string ProjectName { get; set; }
        public decimal TotalExpense { get; set; }
        public decimal TotalIncome { get; set; }
    }
}
