/*
 * Fixed English texts that pages show for service outcomes; being const, they are compiled into
 * every assembly that uses them.
 */
namespace FinanceManager.WebService
{
    public static class MessageHelper
    {
        public const string ServiceError = "Unable to reach the service. Please try again later.";
        public const string userAlreadyExisit = "This Email ID is already registered.";
        public const string Register = "Password sent! Please check inbox/junk folder.";
        public const string ChangePass = "Password changed.";
    }
}
