namespace FinanceManager.WebService
{
    /// <summary>
    /// One expense of a day; PaymentTypeID runs from 1 (Cash) to 5 (Other).
    /// </summary>
    public class ExpList
    {
        public int ID { get; set; }
        public string CategoryName { get; set; }
        public int IconID { get; set; }
        public decimal ExpenseAmount { get; set; }
        public string ExpenseDesc { get; set; }
        public int PaymentTypeID { get; set; }
    }
}
