/*
 * Holds an email ID, a user name and a token as publicly settable string properties.
 */
namespace FinanceManager
{
    public class GoogleLogin
    {
        public string emailID { get; set; }
        public string userName { get; set; }
        public string token { get; set; }
    }
}
