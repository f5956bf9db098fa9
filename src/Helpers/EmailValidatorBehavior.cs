using System.Text.RegularExpressions;

namespace FinanceManager.Helpers
{
    /// <summary>
    /// Valid while the entry holds one e-mail address, such as name@mail.example.
    /// </summary>
    public class EmailValidatorBehavior : RequireValidatorBehavior
    {
        static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        protected override bool Validate(string text)
        {
            return text != null && EmailRegex.IsMatch(text.Trim());
        }
    }
}
