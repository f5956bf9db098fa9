/*
 * Holds the signed-in user for the whole process in one shared instance. EmailID and Password are
 * open to any caller, while name, token and ID change only through InitializeData, and
 * ServiceHelper reads Token on every request.
 */
namespace FinanceManager.WebService
{
    /// <summary>
    /// The signed-in user, kept for every page while the app runs.
    /// </summary>
    public class Helper
    {
        public static Helper getInstance { get; } = new Helper();

        public string EmailID { get; set; }
        public string Password { get; set; }
        public string UserName { get; private set; }
        public string Token { get; private set; }
        public int UserID { get; private set; }

        public void InitializeData(string userName, string token, int userID)
        {
            UserName = userName;
            Token = token;
            UserID = userID;
        }

        /// <summary>
        /// Gives 0 until InitializeData has run.
        /// </summary>
        public int GetUserDBID()
        {
            return UserID;
        }
    }
}
