namespace FinanceManager.AppPages
{
    /// <summary>
    /// One expense or income of a month, a row of the downloaded workbook.
    /// </summary>
    public class GetUserProjectMonthlyDataDateWiseResult
    {
        public string Date { get; set; }
        public string Type { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }
}
