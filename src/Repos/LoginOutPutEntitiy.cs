namespace FinanceManager.Repos
{
    /// <summary>
    /// What a successful Login returns.
    /// </summary>
    public class LoginOutPutEntitiy
    {
        public string UserName { get; set; }
        public string Token { get; set; }
        public int UserID { get; set; }
    }
}
