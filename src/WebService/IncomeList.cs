namespace FinanceManager.WebService
{
    /// <summary>
    /// One income of a day.
    /// </summary>
    public class IncomeList
    {
        public int ID { get; set; }
        public string CategoryName { get; set; }
        public int IconID { get; set; }
        public decimal IncomeAmount { get; set; }
        public string IncomeDesc { get; set; }
    }
}
