/*
 * Drives the finance app through the User helper, one xUnit test per job a person does with it:
 * signing in, registering, recovering and changing a password, managing projects and categories,
 * recording entries, and reading the monthly, daily, yearly and summary views, the export and the
 * ads. Each test begins from User.OnNewPhone, so no test depends on data left by another. Steps go
 * through the same taps, typing, picks and clicks a person makes, in the order the pages need
 * them. Results are checked on the current page type, on named controls, on the last shown message
 * and on the lines in the Printed log.
 */
using FinanceManager.AppPages;
using FinanceManager.WebService;
using MiniExcelLibs;
using OxyPlot.Series;
using Xamarin.Forms;
using Xunit;

namespace FinanceManager.Tests
{
    /// <summary>
    /// One test a job, each from a new install of the app, driven as a user drives it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Month name and four-digit year of the current date in the invariant culture, the form
        /// the Home and Summary date labels are compared against. It is computed once per test run,
        /// so a run that crosses midnight at a month's end could compare against the wrong month.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// A fresh start requests an interstitial ad before any page appears, then lands on Login;
        /// both steps are checked as lines in the Printed log.
        /// </summary>
        [Fact]
        public void Start_PreparesTheInterstitialAndShowsLogin()
        {
            var user = User.OnNewPhone();

            Assert.IsType<Login>(user.Page);
            Assert.Contains("ad: interstitial requested, none loaded (ad stand-in)", user.Printed);
            Assert.Contains("page: Login", user.Printed);
        }

        /// <summary>
        /// Register returns the password sent by mail, and Ok closes its confirmation. A correct
        /// login then replaces MainPage with a NavigationPage whose current page is Home. Home
        /// reports that no project exists, because a new account has none.
        /// </summary>
        [Fact]
        public void Login_WithTheMailedPassword_ShowsHomeInANavigationPage()
        {
            var user = User.OnNewPhone();
            string password = user.Register();
            user.ClickText("Ok");

            user.Type("txtEmail", user.Email);
            user.Type("txtPass", password);
            user.Click("btnLogin");

            var navigation = Assert.IsType<NavigationPage>(user.Phone.App.MainPage);
            Assert.IsType<Home>(navigation.CurrentPage);
            Assert.Equal("Info: No project found. Please add project.", user.Message);
        }

        /// <summary>
        /// SignIn leaves remember-me on by default, so a restart must refill both login fields.
        /// Switching it off counts only once a login goes through, which is why btnLogin is clicked
        /// before the second restart.
        /// </summary>
        [Fact]
        public void RememberMe_KeepsEmailAndPasswordOverARestart_AndSwitchedOffClearsThem()
        {
            var user = User.OnNewPhone();
            string password = user.SignIn();

            user.Restart();
            Assert.Equal(user.Email, user.Find<Entry>("txtEmail").Text);
            Assert.Equal(password, user.Find<Entry>("txtPass").Text);

            user.Find<Switch>("btnRememberME").IsToggled = false;
            user.Click("btnLogin");
            user.Restart();
            // The ?? "" makes a null Text and an empty Text count the same, so either way of
            // clearing the field passes.
            Assert.Equal("", user.Find<Entry>("txtEmail").Text ?? "");
            Assert.Equal("", user.Find<Entry>("txtPass").Text ?? "");
        }

        /// <summary>
        /// The mailed password must have exactly eight characters, and Ok must return to Login with
        /// the new email already typed in. A second registration with the same email must be
        /// refused with the userAlreadyExisit error.
        /// </summary>
        [Fact]
        public void Register_ShowsTheConfirmationAndMailsThePassword_ThenRefusesTheSameEmail()
        {
            var user = User.OnNewPhone();
            string password = user.Register();

            Assert.True(user.Find<ContentView>("cntConfirmEmail").IsVisible);
            Assert.Equal(user.Email, user.Text("lblConfirmation"));
            Assert.Equal(8, password.Length);
            user.ClickText("Ok");
            Assert.IsType<Login>(user.Page);
            Assert.Equal(user.Email, user.Find<Entry>("txtEmail").Text);

            user.Tap("Register");
            user.Type("txtName", "Bob");
            user.Type("txtEmail", user.Email);
            user.Type("txtConfirmEmail", user.Email);
            user.Click("btnRegister");
            Assert.Equal("Error: " + MessageHelper.userAlreadyExisit, user.Message);
        }

        /// <summary>
        /// Asking again for a forgotten password sends the same password as registration did, so
        /// the two mailed values must match. Acknowledging the message closes ForgotPass and
        /// returns to Login.
        /// </summary>
        [Fact]
        public void ForgotPassword_MailsThePasswordAgain_AndOkClosesThePage()
        {
            var user = User.OnNewPhone();
            string password = user.Register();
            user.ClickText("Ok");

            user.Tap("Forgot Password ?");
            Assert.IsType<ForgotPass>(user.Page);
            user.Type("txtEmail", user.Email);
            user.Click("btnGetPassword");

            Assert.Equal("Message: " + MessageHelper.Register, user.Message);
            Assert.Equal(password, User.MailedPassword(user.Email));
            user.Acknowledge();
            Assert.IsType<Login>(user.Page);
        }

        /// <summary>
        /// Remember-me is off here, so the restart shows empty fields and the new password has to
        /// be typed in. Dismiss clears the no-project message that Home shows after sign-in.
        /// </summary>
        [Fact]
        public void ChangePassword_ThenTheNewPasswordLogsIn()
        {
            var user = User.OnNewPhone();
            string password = user.SignIn(rememberMe: false);
            user.Dismiss();

            user.Tap("changepass.png");
            Assert.IsType<ChangePassword>(user.Page);
            user.Type("txtOldPass", password);
            user.Type("txtNewPass", "s3cret");
            user.Type("txtConfirmNewPass", "s3cret");
            // On ChangePassword the save button is named btnRegister.
            user.Click("btnRegister");
            Assert.Equal("Message: " + MessageHelper.ChangePass, user.Message);
            user.Acknowledge();
            Assert.IsType<Home>(user.Page);

            // A restart followed by a login with the new password proves the change was stored,
            // not just accepted on the page.
            user.Restart();
            user.Type("txtEmail", user.Email);
            user.Type("txtPass", "s3cret");
            user.Click("btnLogin");
            Assert.IsType<Home>(user.Page);
        }

        /// <summary>
        /// Contact us and Help are reached from Login without signing in, while the rating icon
        /// only appears on Home after sign-in. Opening an external link is checked as an open: line
        /// in the Printed log.
        /// </summary>
        [Fact]
        public void ContactUs_RateMe_AndHelp()
        {
            var user = User.OnNewPhone();
            user.Tap("Contact us");
            Assert.Contains("open: mailto:support@mail.example", user.Printed);

            user.Tap("Help");
            Assert.IsType<Help>(user.Page);
            user.Tap("backicon.png");
            Assert.IsType<Login>(user.Page);

            user.SignIn();
            user.Dismiss();
            user.Tap("like.png");
            Assert.Contains("open: https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID", user.Printed);
        }

        /// <summary>
        /// AddEntry records an amount in the chosen project for the current month. A project picked
        /// on Home is remembered over a restart.
        /// </summary>
        [Fact]
        public void Home_ShowsTheRememberedProjectsMonth_WithTotalsChartsListsTabsAndArrows()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddProject("Car");
            user.Pick("pickerProjects", 1);
            user.AddEntry("addexpense.png", "12.50", "fuel");
            user.AddEntry("addincome.png", "100", "sold seat");

            var projects = user.Find<Picker>("pickerProjects");
            // The picker keeps projects in the order they were added, and index 1 is Car because
            // it was picked last.
            Assert.Equal(new[] { "House", "Car" }, projects.ItemsSource.Cast<ProjectEntity>().Select(p => p.Name));
            Assert.Equal(1, projects.SelectedIndex);
            Assert.Equal(Today, user.Text("lblDate"));
            // Totals use two decimals: "100" becomes 100.00, while "12.50" is shown as typed.
            Assert.Equal("12.50", user.Text("lblTotalExpense"));
            Assert.Equal("100.00", user.Text("lblTotalIncome"));
            var pie = (PieSeries)user.Find<OxyPlot.Xamarin.Forms.PlotView>("oxyPie").Model.Series.Single();
            // The pie holds the income slice first and then the expense slice.
            Assert.Equal(new[] { 100.0, 12.5 }, pie.Slices.Select(s => s.Value));
            var bars = (ColumnSeries)user.Find<OxyPlot.Xamarin.Forms.PlotView>("oxyBarExpense").Model.Series.Single();
            Assert.Equal(12.5, bars.Items.Single().Value);
            // Rows show the category name and the amount, not the description typed into AddEntry.
            Assert.Equal(new[] { "Food", "12.50" }, User.Texts(user.Rows("listviewExpenes").Single()));
            Assert.Equal(new[] { "Salary", "100.00" }, User.Texts(user.Rows("listviewIncome").Single()));

            Assert.True(user.Find<ContentView>("ctnSummary").IsVisible);
            // Switching to the Income tab hides the summary, and the income column label turns red
            // to mark the chosen tab.
            user.ClickText("Income");
            Assert.True(user.Find<ContentView>("ctnIncome").IsVisible);
            Assert.False(user.Find<ContentView>("ctnSummary").IsVisible);
            Assert.Equal(Color.Red, user.Find<Label>("lblIncomeCol").BackgroundColor);

            // The left arrow moves to the previous month, which has no entries here, so the total
            // drops to 0.00. The right arrow brings back the current month's 12.50.
            user.Tap("leftarrow.png");
            Assert.Equal("0.00", user.Text("lblTotalExpense"));
            user.Tap("rightarrow.png");
            Assert.Equal("12.50", user.Text("lblTotalExpense"));
            // After rapid arrow taps the label must read the same total, and the expense list must
            // still hold a single row, so no stale month and no doubled rows are left behind.
            Assert.Equal("12.50", user.TapArrowsQuickly("lblTotalExpense"));
            Assert.Single(user.Rows("listviewExpenes"));

            // After the restart, remember-me refills the login, and the picker must reopen on Car,
            // the project picked last.
            user.Restart();
            user.Click("btnLogin");
            Assert.Equal("Car", ((ProjectEntity)user.Find<Picker>("pickerProjects").SelectedItem).Name);
            user.Tap("dayview.png");
            Assert.IsType<dayview>(user.Page);
            user.Back();
            // Home has exactly one toolbar item, and it opens ManageProject.
            user.Click(user.Page.ToolbarItems.Single());
            Assert.IsType<ManageProject>(user.Page);
        }

        /// <summary>
        /// Passing false to AddProject creates a project without default categories. Deleting a
        /// project only happens after the confirmation is answered Yes.
        /// </summary>
        [Fact]
        public void ManageProjects_ListsAddsEditsAndDeletesAfterConfirmation()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddProject("Bare", false);
            user.Click(user.Page.ToolbarItems.Single());
            Assert.Equal(new[] { "House", "Bare" }, user.Rows("ItemsListView").Select(r => User.Texts(r)[0]));

            user.TapIn(user.Rows("ItemsListView")[0], "managecat.png");
            // House got the default categories, which include six expense categories. Bare got
            // none, so its category page shows the no-category message.
            Assert.Equal(6, user.Rows("listviewExpenes").Count);
            user.Back();
            user.TapIn(user.Rows("ItemsListView")[1], "managecat.png");
            Assert.Equal("Info: No expense category found.", user.Message);
            user.Back();

            var row = user.Rows("ItemsListView")[0];
            // The more icon swaps the row's menus: moreMenu becomes opaque and takes input, and
            // lessMenu fades to zero.
            user.TapIn(row, "more.png");
            Assert.Equal(1, row.FindByName<StackLayout>("moreMenu").Opacity);
            Assert.Equal(0, row.FindByName<Grid>("lessMenu").Opacity);
            Assert.False(row.FindByName<StackLayout>("moreMenu").InputTransparent);
            user.TapIn(row, "edit.png");
            Assert.Equal("House", user.Find<Entry>("txtName").Text);
            // When a project is edited, the switch that adds default categories is hidden.
            Assert.False(user.Find<Switch>("btnDefaultCategory").IsVisible);
            user.Type("txtName", "Flat");
            user.Click("btnSave");
            // Acknowledge closes the save message and returns to the project list, which shows the
            // new name in the old position.
            user.Acknowledge();
            Assert.Equal(new[] { "Flat", "Bare" }, user.Rows("ItemsListView").Select(r => User.Texts(r)[0]));

            user.TapIn(user.Rows("ItemsListView")[1], "deleteicon.png");
            // Answering No must leave both projects in place, and only Yes removes the row.
            user.ClickText("No");
            Assert.Equal(2, user.Rows("ItemsListView").Count);
            user.TapIn(user.Rows("ItemsListView")[1], "deleteicon.png");
            user.ClickText("Yes");
            Assert.Equal(new[] { "Flat" }, user.Rows("ItemsListView").Select(r => User.Texts(r)[0]));

            // Maps each row icon to the page it must open from the remaining project's row.
            var pages = new Dictionary<string, Type>
            {
                ["addexpense.png"] = typeof(AddExpense), ["addincome.png"] = typeof(AddIncome), ["download.png"] = typeof(DownloadData),
                ["dayview.png"] = typeof(dayview), ["year.png"] = typeof(YearlyView),
            };
            // For every icon, Back returns to the list and Dismiss clears what remains, so the
            // next row tap reaches the list.
            foreach (var icon in pages)
            {
                user.TapIn(user.Rows("ItemsListView")[0], icon.Key);
                Assert.IsType(icon.Value, user.Page);
                user.Back();
                user.Dismiss();
            }
            user.Click("btnSummary");
            Assert.IsType<Summary>(user.Page);
        }

        /// <summary>
        /// Entries go to two projects in the current month, and the Summary reached from
        /// ManageProject shows them per project and added together.
        /// </summary>
        [Fact]
        public void Summary_ShowsEveryProjectsMonth_AndTheArrowsChangeIt()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddProject("Car");
            user.Pick("pickerProjects", 0);
            user.AddEntry("addexpense.png", "40", "rent");
            user.Pick("pickerProjects", 1);
            user.AddEntry("addexpense.png", "2.25", "air");
            user.AddEntry("addincome.png", "7", "lift");

            user.Click(user.Page.ToolbarItems.Single());
            user.Click("btnSummary");
            // Each row holds the project name, two captions, then the expense and income totals.
            // The overall expense is 40 + 2.25 = 42.25, and the overall income is 7.00.
            Assert.Equal(new[] { "House", "Total Expense", "Total Income", "40.00", "0.00" }, User.Texts(user.Rows("ItemsListView")[0]));
            Assert.Equal(new[] { "Car", "Total Expense", "Total Income", "2.25", "7.00" }, User.Texts(user.Rows("ItemsListView")[1]));
            Assert.Equal("42.25", user.Text("lblTotalExpense"));
            Assert.Equal("7.00", user.Text("lblTotalIncome"));
            // Runs the rapid-tap check three times in a row, and the total must stay 42.25 every
            // time.
            Assert.All(Enumerable.Range(0, 3), _ => Assert.Equal("42.25", user.TapArrowsQuickly("lblTotalExpense")));

            // The previous month has no entries, so the overall total and every row's expense, the
            // fourth text, read 0.00.
            user.Tap("leftarrow.png");
            Assert.Equal("0.00", user.Text("lblTotalExpense"));
            Assert.All(user.Rows("ItemsListView"), r => Assert.Equal("0.00", User.Texts(r)[3]));
        }

        /// <summary>
        /// Trip is created without default categories. Dismiss clears the no-category message that
        /// both the Expense and the Income tab raise on an empty list.
        /// </summary>
        [Fact]
        public void ManageCategories_AddsWithAnIcon_EditsAndDeletesAfterConfirmation()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("Trip", false);
            user.Click(user.Page.ToolbarItems.Single());
            user.TapIn(user.Rows("ItemsListView")[0], "managecat.png");
            user.Dismiss();
            user.ClickText("Income");
            user.Dismiss();

            user.Click("btnIncomeCat");
            user.Type("txtCatName", "Refund");
            user.Type("txtDesc", "money back");
            // Tapping c0 and then c7 must move the selection, so cell 0 loses its red background
            // and the saved category records IconID 7.
            user.Tap("c0.png");
            user.Tap("c7.png");
            Assert.NotEqual(Color.Red, user.Find<FinanceManager.Controls.GridViewCtl>("grdImages").FindByName<Grid>("grdView").Children[0].BackgroundColor);
            user.Click("btnSave");
            Assert.Equal("Message: Category Saved.", user.Message);
            user.Acknowledge();
            Assert.IsType<ManageCategory>(user.Page);
            // After saving, the page comes back on the Income tab with the new category as its
            // only item.
            Assert.True(user.Find<ContentView>("ctnIncome").IsVisible);
            var refund = (AddCategory)user.Find<ListView>("listviewIncome").ItemsSource.Cast<object>().Single();
            Assert.Equal(("Refund", "money back", 7), (refund.Name, refund.Description, refund.IconID));

            user.TapIn(user.Rows("listviewIncome")[0], "edit.png");
            Assert.Equal("Refund", user.Find<Entry>("txtCatName").Text);
            // Editing marks the stored icon, cell 7, in red. Picking c9 then changes IconID to 9
            // together with the new name.
            Assert.Equal(Color.Red, user.Find<FinanceManager.Controls.GridViewCtl>("grdImages").FindByName<Grid>("grdView").Children[7].BackgroundColor);
            user.Type("txtCatName", "Refunds");
            user.Tap("c9.png");
            user.Click("btnSave");
            user.Acknowledge();
            refund = (AddCategory)user.Find<ListView>("listviewIncome").ItemsSource.Cast<object>().Single();
            Assert.Equal(("Refunds", 9), (refund.Name, refund.IconID));

            user.ClickText("Expense");
            user.Dismiss();
            user.Click("btnEpenseCat");
            user.Type("txtCatName", "Hotel");
            user.Type("txtDesc", "nights");
            user.Click("btnSave");
            user.Acknowledge();
            Assert.Equal(new[] { "Hotel" }, user.Rows("listviewExpenes").Select(r => User.Texts(r)[0]));

            // The delete icon first shows the expense delete confirmation, and only Yes removes
            // the row.
            user.TapIn(user.Rows("listviewExpenes")[0], "deleteicon.png");
            Assert.True(user.Find<FinanceManager.Controls.DeleteConfirmationCtl>("DeleteExpenseConfirmCtl").IsVisible);
            user.ClickText("Yes");
            Assert.Empty(user.Rows("listviewExpenes"));
            // With the last expense category gone, the list is empty and the no-category message
            // appears again.
            Assert.Equal("Info: No expense category found.", user.Message);
        }

        /// <summary>
        /// House gets the default categories, in which index 3 of the category picker is Bills.
        /// </summary>
        [Fact]
        public void Expense_AddAndEdit()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.Tap("addexpense.png");
            // The payment modes appear in this fixed order.
            Assert.Equal(new[] { "Cash", "Credit Card", "Debit Card", "Bank Transfer", "Other" }, user.Find<Picker>("pickPaymentMod").ItemsSource.Cast<string>());
            user.Pick("pickCategory", 3);
            user.Pick("pickPaymentMod", 1);
            user.Type("txtAmount", "30.10");
            user.Type("txtDesc", "power");
            user.Click("btnSave");
            Assert.Equal("Message: Expense saved.", user.Message);
            user.Acknowledge();
            Assert.IsType<Home>(user.Page);
            Assert.Equal("30.10", user.Text("lblTotalExpense"));

            user.Tap("dayview.png");
            // The edit page opens with the stored category, payment mode and description already
            // chosen.
            user.TapIn(user.Rows("listviewExpenes")[0], "edit.png");
            Assert.Equal("Bills", ((AddCategory)user.Find<Picker>("pickCategory").SelectedItem).Name);
            Assert.Equal("Credit Card", user.Find<Picker>("pickPaymentMod").SelectedItem);
            Assert.Equal("power", user.Find<Editor>("txtDesc").Text);
            user.Type("txtAmount", "31");
            user.Pick("pickPaymentMod", 4);
            user.Click("btnSave");
            user.Acknowledge();
            Assert.IsType<dayview>(user.Page);
            user.ClickText("Expense");
            // After the edit, the day view lists one row with the new amount, 31 shown as 31.00.
            Assert.Equal(new[] { "Bills", "31.00" }, User.Texts(user.Rows("listviewExpenes").Single()));
            // Picking index 4, the fifth mode Other, stores PaymentTypeID 5.
            Assert.Equal(5, ((ExpList)user.Find<ListView>("listviewExpenes").ItemsSource.Cast<object>().Single()).PaymentTypeID);

            // After the category is renamed outside the page, the edit page must select nothing
            // rather than a stale item.
            User.RenameCategoryElsewhere(true, "Bills", "Utilities");
            user.TapIn(user.Rows("listviewExpenes")[0], "edit.png");
            Assert.Equal(-1, user.Find<Picker>("pickCategory").SelectedIndex);
        }

        /// <summary>
        /// Index 1 of the income category picker is Business in the default categories.
        /// </summary>
        [Fact]
        public void Income_AddAndEdit()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.Tap("addincome.png");
            user.Pick("pickCategory", 1);
            user.Type("txtAmount", "250");
            user.Type("txtDesc", "shop");
            user.Click("btnSave");
            Assert.Equal("Message: Income data saved.", user.Message);
            user.Acknowledge();
            Assert.Equal("250.00", user.Text("lblTotalIncome"));

            user.Tap("dayview.png");
            user.ClickText("Income");
            user.TapIn(user.Rows("listviewIncome")[0], "edit.png");
            Assert.Equal("Edit Income", user.Page.Title);
            Assert.Equal("Business", ((AddCategory)user.Find<Picker>("pickCategory").SelectedItem).Name);
            // The amount 260.5 is shown as 260.50 once saved.
            user.Type("txtAmount", "260.5");
            user.Click("btnSave");
            user.Acknowledge();
            user.ClickText("Income");
            Assert.Equal(new[] { "Business", "260.50" }, User.Texts(user.Rows("listviewIncome").Single()));

            // As with expenses, a rename made elsewhere leaves the income picker without a
            // selection when the entry is edited.
            User.RenameCategoryElsewhere(false, "Business", "Trade");
            user.TapIn(user.Rows("listviewIncome")[0], "edit.png");
            Assert.Equal(-1, user.Find<Picker>("pickCategory").SelectedIndex);
        }

        [Fact]
        public void DayView_ShowsTheDaysEntriesAndTotals_ArrowsDatePickerAndDelete()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddEntry("addexpense.png", "5", "bread");
            user.AddEntry("addexpense.png", "2.5", "milk");
            user.AddEntry("addincome.png", "9", "gift");
            user.Tap("dayview.png");

            var today = DateTime.Now;
            // The day label puts the day number in front of the month and year, for example "5 "
            // followed by the month name and year.
            Assert.Equal($"{today.Day} {today:MMMM yyyy}", user.Text("lblDate"));
            Assert.Equal(2, user.Rows("listviewExpenes").Count);
            // Two expenses in one day add up: 5 + 2.5 = 7.50.
            Assert.Equal("7.50", user.Text("lblTotalExpense"));
            user.ClickText("Income");
            Assert.Equal("9.00", user.Text("lblTotalIncome"));
            Assert.All(Enumerable.Range(0, 3), _ => Assert.Equal("9.00", user.TapArrowsQuickly("lblTotalIncome")));

            // The left arrow goes to the previous day, which has no income, so the message appears
            // and the total reads 0.00.
            user.Tap("leftarrow.png");
            Assert.Equal("Info: No income found.", user.Message);
            Assert.Equal("0.00", user.Text("lblTotalIncome"));
            user.Dismiss();
            // The calendar icon opens the date picker. Setting it back to today and letting
            // pending work run with Settle restores the 9.00 total.
            user.Tap("cal.png");
            user.Find<DatePicker>("datePicker").Date = today.Date;
            user.Settle();
            Assert.Equal("9.00", user.Text("lblTotalIncome"));

            user.ClickText("Expense");
            // The first expense row is the 5 for bread, so deleting it leaves only the 2.50 row.
            user.TapIn(user.Rows("listviewExpenes")[0], "deleteicon.png");
            user.ClickText("Yes");
            Assert.Equal("2.50", user.Text("lblTotalExpense"));
            Assert.Equal(new[] { "Food", "2.50" }, User.Texts(user.Rows("listviewExpenes").Single()));
        }

        [Fact]
        public void YearlyView_ShowsEachMonthAndTheTotals_AndTheArrowsChangeTheYear()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddEntry("addexpense.png", "20", "food");
            user.AddEntry("addincome.png", "50", "pay");
            user.Click(user.Page.ToolbarItems.Single());
            var row = user.Rows("ItemsListView")[0];
            // The year icon is tapped after the more icon on the same row object.
            user.TapIn(row, "more.png");
            user.TapIn(row, "year.png");

            Assert.Equal($"Year {DateTime.Now.Year}", user.Text("lblDate"));
            // A single row for the current month holds the month name, then expense and income as
            // 20.00 and 50.00.
            Assert.Equal(new[] { DateTime.Now.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture), "20.00", "50.00" }, User.Texts(user.Rows("listviewExpenes").Single()));
            Assert.Equal("20.00", user.Text("lblTotalExpense"));
            Assert.Equal("50.00", user.Text("lblTotalIncome"));
            Assert.All(Enumerable.Range(0, 3), _ => Assert.Equal("20.00", user.TapArrowsQuickly("lblTotalExpense")));

            // The previous year has no entries, so the view reports no data and the totals read
            // 0.00.
            user.Tap("leftarrow.png");
            Assert.Equal("Info: No data found.", user.Message);
            Assert.Equal("0.00", user.Text("lblTotalIncome"));
        }

        /// <summary>
        /// Download writes the chosen month to MonthlyData.xlsx in the app data folder and drafts a
        /// mail with that file attached. Both steps are checked in the Printed log.
        /// </summary>
        [Fact]
        public void DownloadData_WritesTheMonthToAWorkbook_AndDraftsAMailWithIt()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.AddEntry("addexpense.png", "20", "food");
            user.AddEntry("addincome.png", "50", "pay");
            user.Click(user.Page.ToolbarItems.Single());
            user.TapIn(user.Rows("ItemsListView")[0], "download.png");
            Assert.Equal("House", user.Text("lblPRojectName"));

            user.Click("btnDownload");
            string path = Path.Combine(User.DataFolder, "MonthlyData.xlsx");
            Assert.Contains("mail draft: Monthly Data for House", user.Printed);
            Assert.Contains("  attached: " + path, user.Printed);
            // MiniExcel reads the workbook back into typed rows by column header. The rows must
            // hold the expense before the income, each with its category and amount.
            var rows = MiniExcel.Query<GetUserProjectMonthlyDataDateWiseResult>(path).ToList();
            Assert.Equal(new[] { ("Expense", "Food", 20m), ("Income", "Salary", 50m) }, rows.Select(r => (r.Type, r.CategoryName, r.Amount)));

            // For month m this picks index (m + 10) % 12, which is one below the zero-based month
            // index and wraps 0 to 11. March (3) gives 1, and January (1) gives 11, which is why
            // January also picks index 1 of the year picker. The chosen month holds no entries.
            user.Pick("pickMonth", (DateTime.Now.Month + 10) % 12);
            if (DateTime.Now.Month == 1)
                user.Pick("pickyear", 1);
            user.Click("btnDownload");
            // A month without entries raises an alert instead of a mail draft.
            Assert.Contains("alert: Data: No recored found. [Ok]", user.Printed);
        }

        /// <summary>
        /// Sign-in requests the banner ad. Leaving Home through the toolbar tries the interstitial,
        /// which is not shown because none was loaded; both outcomes appear in the Printed log.
        /// </summary>
        [Fact]
        public void Ads_TheBannerAndTheInterstitialsReachTheAdStandIn()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            Assert.Contains("ad: banner requested, none loaded (ad stand-in)", user.Printed);

            user.Dismiss();
            user.Click(user.Page.ToolbarItems.Single());
            Assert.Contains("ad: interstitial not shown, none loaded (ad stand-in)", user.Printed);
        }
    }
}
