// Stand-in for the app's web service: the HTTP side. Each call is a POST of JSON to api/{call},
// signed in calls carry the token from Login in the Token header, and every answer is
// {"Status": code, "Data": JSON text}.
using System.Text.Json;

namespace FinanceService
{
    public static class Service
    {
        /// <summary>
        /// The address the app's ServiceHelper.BaseUrl names, unless --urls gives another.
        /// </summary>
        public const string DefaultUrl = "http://localhost:5080";

        static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Services.AddSingleton<Store>();
            var app = builder.Build();
            app.MapPost("/api/{call}", async (string call, HttpContext context, Store store) =>
            {
                Args request;
                try
                {
                    request = await JsonSerializer.DeserializeAsync<Args>(context.Request.Body, ReadOptions) ?? new Args();
                }
                catch (JsonException)
                {
                    return Results.Json(new Answer(Store.BadRequest, ""), (JsonSerializerOptions)null);
                }
                return Results.Json(store.Handle(call, request, context.Request.Headers["Token"]), (JsonSerializerOptions)null);
            });
            return app;
        }
    }

    public record Answer(string Status, string Data);

    /// <summary>
    /// Every argument a call may carry, by the names the app sends.
    /// </summary>
    public class Args
    {
        public string EmailID { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string ContactNo { get; set; }
        public string NewPassword { get; set; }
        public string OldPassword { get; set; }
        public string Description { get; set; }
        public string Date { get; set; }
        public int UserID { get; set; }
        public int ProjectID { get; set; }
        public int CategoryID { get; set; }
        public int IconID { get; set; }
        public int PaymentTypeID { get; set; }
        public int ExpenseID { get; set; }
        public int IncomeID { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public bool DefaultCategory { get; set; }
        public decimal Amount { get; set; }
    }
}
