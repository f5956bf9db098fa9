/*
 * Wraps each web-service call in a typed method that packs its arguments into an anonymous object
 * and hands it, with the method's own name as the call name, to the private Call. Call builds the
 * POST, attaches the token that Helper.getInstance holds, and turns every failure into a
 * ServiceResponse, so callers branch on Status and need no try/catch. The Data of an answer stays
 * JSON text for the caller to deserialize.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace FinanceManager.WebService
{
    /// <summary>
    /// Every call of the web service: a POST of its arguments as JSON to api/{call}, with the
    /// token from Login in the Token header. A call that cannot reach the service, or gets no
    /// answer it can read, comes back with status "0", which the pages show as the service error.
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// The service's address.
        /// </summary>
        public static string BaseUrl = "http://localhost:5080/";

        /// <summary>
        /// A single HttpClient serves every call so connections are reused; a request that runs
        /// past 30 seconds throws, and the catch in Call turns that into status "0".
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Always returns a ServiceResponse: an exception anywhere in the try, whether from
        /// serializing, sending, reading or parsing, becomes status "0" instead of reaching the
        /// page.
        /// </summary>
        async Task<ServiceResponse> Call(string name, object args)
        {
            try
            {
                // The address is plain concatenation, so BaseUrl must end with "/": base + "api/"
                // + "Login" gives …/api/Login, and without the slash host and path run together.
                var request = new HttpRequestMessage(HttpMethod.Post, BaseUrl + "api/" + name)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(args), Encoding.UTF8, "application/json")
                };
                // Until Helper.InitializeData stores a token, Token is null and the header goes
                // out empty, as it does for Login, Register and ForgotPassword.
                request.Headers.Add("Token", Helper.getInstance.Token ?? "");
                // SendAsync does not throw on an HTTP error status, so a 404 or 500 reply is still
                // read and parsed below.
                var response = await client.SendAsync(request);
                // A body that is not JSON, such as an HTML error page, makes the parser throw and
                // ends in the catch; an empty body parses to null.
                var answer = JsonConvert.DeserializeObject<ServiceResponse>(await response.Content.ReadAsStringAsync());
                // A reply with no Status, such as {} or null, also comes back as "0", so callers
                // can compare Status without a null check.
                return answer?.Status != null ? answer : new ServiceResponse { Status = "0" };
            }
            catch (Exception)
            {
                return new ServiceResponse { Status = "0" };
            }
        }

        /// <summary>
        /// nameof makes the method name the endpoint, so renaming a method changes the URL; the
        /// anonymous object's property names, emailID and password here, become the JSON field
        /// names as written.
        /// </summary>
        public Task<ServiceResponse> Login(string emailID, string password)
            => Call(nameof(Login), new { emailID, password });

        public Task<ServiceResponse> Register(string emailID, string name, string contactNo)
            => Call(nameof(Register), new { emailID, name, contactNo });

        public Task<ServiceResponse> ForgotPassword(string emailID)
            => Call(nameof(ForgotPassword), new { emailID });

        public Task<ServiceResponse> ChangePassword(int userID, string newPassword, string oldPassword)
            => Call(nameof(ChangePassword), new { userID, newPassword, oldPassword });

        public Task<ServiceResponse> GetMyProjects(int userID)
            => Call(nameof(GetMyProjects), new { userID });

        public Task<ServiceResponse> AddProject(int userID, string name, string description, bool defaultCategory)
            => Call(nameof(AddProject), new { userID, name, description, defaultCategory });

        public Task<ServiceResponse> EditProject(int userID, string name, string description, int projectID)
            => Call(nameof(EditProject), new { userID, name, description, projectID });

        public Task<ServiceResponse> DeleteProject(int userID, int projectID)
            => Call(nameof(DeleteProject), new { userID, projectID });

        public Task<ServiceResponse> GetExpenseCategory(int userID, int projectID)
            => Call(nameof(GetExpenseCategory), new { userID, projectID });

        public Task<ServiceResponse> GetIncomeCategory(int userID, int projectID)
            => Call(nameof(GetIncomeCategory), new { userID, projectID });

        public Task<ServiceResponse> AddExpenseCategory(int userID, int projectID, string name, string description, int iconID)
            => Call(nameof(AddExpenseCategory), new { userID, projectID, name, description, iconID });

        public Task<ServiceResponse> AddIncomeCategory(int userID, int projectID, string name, string description, int iconID)
            => Call(nameof(AddIncomeCategory), new { userID, projectID, name, description, iconID });

        public Task<ServiceResponse> UpdateExpenseCategory(int userID, int projectID, string name, string description, int iconID, int categoryID)
            => Call(nameof(UpdateExpenseCategory), new { userID, projectID, name, description, iconID, categoryID });

        public Task<ServiceResponse> UpdateIncomeCategory(int userID, int projectID, string name, string description, int iconID, int categoryID)
            => Call(nameof(UpdateIncomeCategory), new { userID, projectID, name, description, iconID, categoryID });

        public Task<ServiceResponse> DeleteExpenseCategory(int userID, int projectID, int categoryID)
            => Call(nameof(DeleteExpenseCategory), new { userID, projectID, categoryID });

        public Task<ServiceResponse> DeleteIncomeCategory(int userID, int projectID, int categoryID)
            => Call(nameof(DeleteIncomeCategory), new { userID, projectID, categoryID });

        /// <summary>
        /// Dates go as text, not DateTime, so the caller must format them in the form the service
        /// reads, as CommonFun.getDateInDDMMMyyy does.
        /// </summary>
        public Task<ServiceResponse> AddExpense(int userID, int paymentTypeID, string description, int categoryID, string date, decimal amount)
            => Call(nameof(AddExpense), new { userID, paymentTypeID, description, categoryID, date, amount });

        public Task<ServiceResponse> EditExpense(int userID, int paymentTypeID, string description, int categoryID, string date, decimal amount, int expenseID)
            => Call(nameof(EditExpense), new { userID, paymentTypeID, description, categoryID, date, amount, expenseID });

        public Task<ServiceResponse> AddIncome(int userID, string description, int categoryID, string date, decimal amount)
            => Call(nameof(AddIncome), new { userID, description, categoryID, date, amount });

        public Task<ServiceResponse> UpdateIncome(int userID, string description, int categoryID, string date, decimal amount, int incomeID)
            => Call(nameof(UpdateIncome), new { userID, description, categoryID, date, amount, incomeID });

        /// <summary>
        /// Unlike EditExpense and UpdateIncome, the delete calls also send projectID.
        /// </summary>
        public Task<ServiceResponse> DeleteExpense(int userID, int projectID, int expenseID)
            => Call(nameof(DeleteExpense), new { userID, projectID, expenseID });

        public Task<ServiceResponse> DeleteIncome(int userID, int projectID, int incomeID)
            => Call(nameof(DeleteIncome), new { userID, projectID, incomeID });

        public Task<ServiceResponse> GetProjectDaillyExpense(int userID, int projectID, string date)
            => Call(nameof(GetProjectDaillyExpense), new { userID, projectID, date });

        public Task<ServiceResponse> GetProjectDaillyIncome(int userID, int projectID, string date)
            => Call(nameof(GetProjectDaillyIncome), new { userID, projectID, date });

        public Task<ServiceResponse> GetProjectMonthlyData(int userID, int month, int year, int projectID)
            => Call(nameof(GetProjectMonthlyData), new { userID, month, year, projectID });

        public Task<ServiceResponse> GetProjectMonthlyIncomeExpense(int userID, int month, int year)
            => Call(nameof(GetProjectMonthlyIncomeExpense), new { userID, month, year });

        /// <summary>
        /// Here year comes before month, the reverse of GetProjectMonthlyData and GetExcelData, so
        /// callers passing arguments by position must watch the order; the service sees only the
        /// JSON names.
        /// </summary>
        public Task<ServiceResponse> GetProjectYearlyExpenseIncome(int userID, int projectID, int year, int month)
            => Call(nameof(GetProjectYearlyExpenseIncome), new { userID, projectID, year, month });

        public Task<ServiceResponse> GetExcelData(int userID, int projectID, int month, int year)
            => Call(nameof(GetExcelData), new { userID, projectID, month, year });
    }
}
