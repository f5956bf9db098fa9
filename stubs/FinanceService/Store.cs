// Stand-in for the app's web service: the data, in memory, and the work of each call.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

namespace FinanceService
{
    public class Store
    {
        public const string Success = "100";
        public const string OldPasswordWrong = "101";
        public const string BadRequest = "102";
        public const string SessionUnknown = "106";
        public const string NotYours = "109";
        public const string UserExists = "110";
        public const string EmailUnknown = "111";
        public const string PasswordWrong = "115";

        const int Expense = 1;
        const int Income = 2;

        class User { public int ID; public string Email, Name, ContactNo, Password, Token; }
        class Project { public int ID, UserID; public string Name, Description; }
        class Category { public int ID, ProjectID, Type, IconID; public string Name, Description; }
        class Entry { public int ID, CategoryID, Type, PaymentTypeID; public DateTime Date; public decimal Amount; public string Description; }

        static readonly string[] DateForms = { "dd-MMM-yyyy", "d-MMM-yyyy", "d-MMMM-yyyy", "dd-MMMM-yyyy" };
        static readonly (string Name, int Icon)[] DefaultExpense = { ("Food", 1), ("Transport", 2), ("Shopping", 3), ("Bills", 4), ("Health", 5), ("Other", 6) };
        static readonly (string Name, int Icon)[] DefaultIncome = { ("Salary", 10), ("Business", 11), ("Other", 12) };

        readonly List<User> users = new List<User>();
        readonly List<Project> projects = new List<Project>();
        readonly List<Category> categories = new List<Category>();
        readonly List<Entry> entries = new List<Entry>();
        int lastID;

        /// <summary>
        /// The mail the service sends; it cannot leave this machine, so each one is written on the console.
        /// </summary>
        public List<(string To, string Subject, string Text)> Outbox { get; } = new List<(string, string, string)>();

        public Answer Handle(string call, Args a, string token)
        {
            lock (this)
            {
                switch (call)
                {
                    case "Login": return Login(a);
                    case "Register": return Register(a);
                    case "ForgotPassword": return ForgotPassword(a);
                }
                var user = users.FirstOrDefault(u => u.Token != null && u.Token == token);
                if (user == null)
                    return new Answer(SessionUnknown, "");
                if (user.ID != a.UserID)
                    return new Answer(NotYours, "");
                return Call(call, a, user);
            }
        }

        Answer Call(string call, Args a, User user)
        {
            var project = projects.FirstOrDefault(p => p.ID == a.ProjectID && p.UserID == user.ID);
            var category = categories.FirstOrDefault(c => c.ID == a.CategoryID && projects.Any(p => p.ID == c.ProjectID && p.UserID == user.ID));
            switch (call)
            {
                case "ChangePassword":
                    if (user.Password != a.OldPassword)
                        return new Answer(OldPasswordWrong, "");
                    if (string.IsNullOrEmpty(a.NewPassword))
                        return new Answer(BadRequest, "");
                    user.Password = a.NewPassword;
                    return Done();
                case "GetMyProjects":
                    return Done(projects.Where(p => p.UserID == user.ID).Select(p => new { ProjectID = p.ID, p.Name, p.Description }));
                case "AddProject":
                    if (string.IsNullOrEmpty(a.Name))
                        return new Answer(BadRequest, "");
                    project = new Project { ID = ++lastID, UserID = user.ID, Name = a.Name, Description = a.Description };
                    projects.Add(project);
                    if (a.DefaultCategory)
                    {
                        foreach (var c in DefaultExpense)
                            categories.Add(new Category { ID = ++lastID, ProjectID = project.ID, Type = Expense, Name = c.Name, Description = c.Name, IconID = c.Icon });
                        foreach (var c in DefaultIncome)
                            categories.Add(new Category { ID = ++lastID, ProjectID = project.ID, Type = Income, Name = c.Name, Description = c.Name, IconID = c.Icon });
                    }
                    return Done();
                case "GetExpenseCategory":
                case "GetIncomeCategory":
                    if (project == null)
                        return new Answer(NotYours, "");
                    int listType = call == "GetExpenseCategory" ? Expense : Income;
                    return Done(categories.Where(c => c.ProjectID == project.ID && c.Type == listType)
                        .Select(c => new { c.ID, c.Name, c.Description, c.IconID }));
                case "AddExpenseCategory":
                case "AddIncomeCategory":
                    if (project == null)
                        return new Answer(NotYours, "");
                    categories.Add(new Category { ID = ++lastID, ProjectID = project.ID, Type = call == "AddExpenseCategory" ? Expense : Income, Name = a.Name, Description = a.Description, IconID = a.IconID });
                    return Done();
                case "AddExpense":
                case "AddIncome":
                    int entryType = call == "AddExpense" ? Expense : Income;
                    if (category == null || category.Type != entryType)
                        return new Answer(NotYours, "");
                    if (!TryDate(a.Date, out var date))
                        return new Answer(BadRequest, "");
                    entries.Add(new Entry { ID = ++lastID, CategoryID = category.ID, Type = entryType, PaymentTypeID = a.PaymentTypeID, Date = date, Amount = a.Amount, Description = a.Description });
                    return Done();
                case "EditExpense":
                case "UpdateIncome":
                    int editType = call == "EditExpense" ? Expense : Income;
                    var entry = entries.FirstOrDefault(e => e.ID == (call == "EditExpense" ? a.ExpenseID : a.IncomeID) && e.Type == editType);
                    if (entry == null || category == null || category.Type != editType || CategoryOf(entry).ProjectID != category.ProjectID)
                        return new Answer(NotYours, "");
                    if (!TryDate(a.Date, out var editDate))
                        return new Answer(BadRequest, "");
                    entry.CategoryID = category.ID;
                    entry.PaymentTypeID = a.PaymentTypeID;
                    entry.Date = editDate;
                    entry.Amount = a.Amount;
                    entry.Description = a.Description;
                    return Done();
                case "GetProjectMonthlyIncomeExpense":
                    return Done(projects.Where(p => p.UserID == user.ID).Select(p =>
                    {
                        var month = EntriesOf(p).Where(e => e.Date.Month == a.Month && e.Date.Year == a.Year).ToList();
                        return new { ProjectID = p.ID, ProjectName = p.Name, TotalExpense = Sum(month, Expense), TotalIncome = Sum(month, Income) };
                    }));
            }
            if (project == null)
                return new Answer(NotYours, "");
            return ProjectCall(call, a, project, category);
        }

        Answer ProjectCall(string call, Args a, Project project, Category category)
        {
            var ofProject = EntriesOf(project).ToList();
            switch (call)
            {
                case "EditProject":
                    project.Name = a.Name;
                    project.Description = a.Description;
                    return Done();
                case "DeleteProject":
                    entries.RemoveAll(ofProject.Contains);
                    categories.RemoveAll(c => c.ProjectID == project.ID);
                    projects.Remove(project);
                    return Done();
                case "UpdateExpenseCategory":
                case "UpdateIncomeCategory":
                case "DeleteExpenseCategory":
                case "DeleteIncomeCategory":
                    int type = call.Contains("Expense") ? Expense : Income;
                    if (category == null || category.ProjectID != project.ID || category.Type != type)
                        return new Answer(NotYours, "");
                    if (call.StartsWith("Delete"))
                    {
                        entries.RemoveAll(e => e.CategoryID == category.ID);
                        categories.Remove(category);
                        return Done();
                    }
                    category.Name = a.Name;
                    category.Description = a.Description;
                    category.IconID = a.IconID;
                    return Done();
                case "DeleteExpense":
                case "DeleteIncome":
                    int id = call == "DeleteExpense" ? a.ExpenseID : a.IncomeID;
                    var gone = ofProject.FirstOrDefault(e => e.ID == id && e.Type == (call == "DeleteExpense" ? Expense : Income));
                    if (gone == null)
                        return new Answer(NotYours, "");
                    entries.Remove(gone);
                    return Done();
                case "GetProjectDaillyExpense":
                case "GetProjectDaillyIncome":
                    if (!TryDate(a.Date, out var day))
                        return new Answer(BadRequest, "");
                    var ofDay = ofProject.Where(e => e.Date == day).Select(e => (Entry: e, Category: CategoryOf(e)));
                    if (call == "GetProjectDaillyExpense")
                        return Done(ofDay.Where(x => x.Entry.Type == Expense).Select(x => new { x.Entry.ID, CategoryName = x.Category.Name, x.Category.IconID, ExpenseAmount = x.Entry.Amount, ExpenseDesc = x.Entry.Description, x.Entry.PaymentTypeID }));
                    return Done(ofDay.Where(x => x.Entry.Type == Income).Select(x => new { x.Entry.ID, CategoryName = x.Category.Name, x.Category.IconID, IncomeAmount = x.Entry.Amount, IncomeDesc = x.Entry.Description }));
                case "GetProjectMonthlyData":
                    return Done(ofProject.Where(e => e.Date.Month == a.Month && e.Date.Year == a.Year)
                        .GroupBy(CategoryOf)
                        .OrderBy(g => g.Key.Type).ThenBy(g => g.Key.Name)
                        .Select(g => new { CategoryID = g.Key.ID, CategoryName = g.Key.Name, Amount = g.Sum(e => e.Amount), g.Key.IconID, g.Key.Type }));
                case "GetProjectYearlyExpenseIncome":
                    return Done(ofProject.Where(e => e.Date.Year == a.Year)
                        .GroupBy(e => e.Date.Month).OrderBy(g => g.Key)
                        .Select(g => new { MonthNumber = g.Key, MonthName = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(g.Key), Expense = Sum(g, Expense), Income = Sum(g, Income) }));
                case "GetExcelData":
                    return Done(ofProject.Where(e => e.Date.Month == a.Month && e.Date.Year == a.Year)
                        .OrderBy(e => e.Date).ThenBy(e => e.ID)
                        .Select(e => new { Date = e.Date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture), Type = e.Type == Expense ? "Expense" : "Income", CategoryName = CategoryOf(e).Name, e.Description, e.Amount }));
            }
            return new Answer(BadRequest, "");
        }

        Answer Login(Args a)
        {
            var user = FindUser(a.EmailID);
            if (user == null)
                return new Answer(EmailUnknown, "");
            if (user.Password != a.Password)
                return new Answer(PasswordWrong, "");
            user.Token = NewSecret(32);
            return Done(new { UserName = user.Name, user.Token, UserID = user.ID });
        }

        Answer Register(Args a)
        {
            if (string.IsNullOrWhiteSpace(a.EmailID) || string.IsNullOrWhiteSpace(a.Name))
                return new Answer(BadRequest, "");
            if (FindUser(a.EmailID) != null)
                return new Answer(UserExists, "");
            var user = new User { ID = ++lastID, Email = a.EmailID.Trim(), Name = a.Name, ContactNo = a.ContactNo, Password = NewSecret(8) };
            users.Add(user);
            Mail(user, "Your Finance Manager password");
            return Done();
        }

        Answer ForgotPassword(Args a)
        {
            var user = FindUser(a.EmailID);
            if (user == null)
                return new Answer(EmailUnknown, "");
            Mail(user, "Your Finance Manager password");
            return Done();
        }

        User FindUser(string email)
        {
            return users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        void Mail(User user, string subject)
        {
            string text = $"Dear {user.Name}, your password is {user.Password}";
            Outbox.Add((user.Email, subject, text));
            Console.WriteLine($"mail to: {user.Email}\nsubject: {subject}\n{text}\n");
        }

        IEnumerable<Entry> EntriesOf(Project project)
        {
            return entries.Where(e => CategoryOf(e).ProjectID == project.ID);
        }

        Category CategoryOf(Entry entry)
        {
            return categories.First(c => c.ID == entry.CategoryID);
        }

        static decimal Sum(IEnumerable<Entry> list, int type)
        {
            return list.Where(e => e.Type == type).Sum(e => e.Amount);
        }

        static bool TryDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, DateForms, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        static string NewSecret(int length)
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            return RandomNumberGenerator.GetString(letters, length);
        }

        static Answer Done(object data = null)
        {
            return new Answer(Success, data == null ? "" : JsonSerializer.Serialize(data));
        }
    }
}
