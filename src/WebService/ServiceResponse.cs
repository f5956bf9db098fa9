namespace FinanceManager.WebService
{
    /// <summary>
    /// A service answer: the status code ("100" is success) and the JSON text of its data.
    /// </summary>
    public class ServiceResponse
    {
        public string Status { get; set; }
        public string Data { get; set; }
    }
}
