/*
 * Drives the app through User, a test helper that types, taps, picks and reads alerts, and checks
 * the exact message each form shows for each wrong input, in the order the form checks its fields.
 * Most tests start from User.OnNewPhone, and tests of pages behind the login call SignIn first
 * and, where a project is needed, AddProject. A table of rows is typed one row after another on
 * the same page, and each message is acknowledged before the next row. The whole alert line is
 * compared, prefix included ("Message: " on the login page, "Error: " elsewhere), so a changed
 * word fails the test. The last test checks the sums and bar charts of the home page.
 */
using FinanceManager.AppPages;
using FinanceManager.Helpers;
using FinanceManager.WebService;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xamarin.Forms;
using Xunit;

namespace FinanceManager.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void Validators_FollowEveryTextChange_AndMaxLengthCutsTheText()
        {
            User.OnNewPhone();
            var required = new RequireValidatorBehavior();
            var email = new EmailValidatorBehavior();
            var entry = new Entry { Text = "" };
            entry.Behaviors.Add(required);
            entry.Behaviors.Add(email);
            entry.Behaviors.Add(new MaxLengthValidatorBehavior { MaxLength = 12 });
            // An empty text fails the required check from the start, before any change.
            Assert.False(required.IsValid);

            // Text made only of spaces still counts as empty for the required check.
            entry.Text = "   ";
            Assert.False(required.IsValid);
            // This text passes the required check but fails the email check.
            entry.Text = "ann@mail";
            Assert.True(required.IsValid);
            Assert.False(email.IsValid);
            entry.Text = "a@mail.example";
            Assert.Equal("a@mail.examp", entry.Text);
            // This text is 12 characters long, within the limit, and differs from the next one
            // only by the space, so the space alone makes the email check fail.
            entry.Text = "a b@mail.exa";
            Assert.False(email.IsValid);
            entry.Text = "ab@mail.exa";
            Assert.True(email.IsValid);
        }
    }

    public class AccountRuleTests
    {
        [Fact]
        public void Login_ChecksTheFormInOrder_ThenShowsTheServicesAnswer()
        {
            var user = User.OnNewPhone();
            // With both fields empty, the email is checked first; once an email is typed, the
            // password is checked.
            user.Click("btnLogin");
            Assert.Equal("Message: Enter Email ID.", user.Message);
            user.Acknowledge();
            user.Type("txtEmail", "ann@mail.example");
            user.Click("btnLogin");
            Assert.Equal("Message: Enter Password.", user.Message);
            user.Acknowledge();

            // Register returns the new account's password; the last row below spoils it by adding
            // one character.
            string password = user.Register();
            user.ClickText("Ok");

            // Each row gets one check further than the row before it: the email format, then the
            // password length ("abc" has 3 characters), then an email the service does not know,
            // then a wrong password for a known email.
            foreach (var (email, pass, message) in new[]
            {
                ("ann@mail", "", "Enter Valid Email ID."),
                (user.Email, "abc", "Password length should be greater than 4 character."),
                ("nobody@mail.example", "abcd", "Email ID not found. Pelase register"),
                (user.Email, password + "x", "Invalid Password"),
            })
            {
                user.Type("txtEmail", email);
                user.Type("txtPass", pass);
                user.Click("btnLogin");
                Assert.Equal("Message: " + message, user.Message);
                user.Acknowledge();
                // A failed login leaves the login page on top.
                Assert.IsType<Login>(user.Page);
            }
        }

        [Fact]
        public void AServiceThatCannotBeReached_ShowsTheServiceError()
        {
            var user = User.OnNewPhone();
            // BaseUrl is static, so the old address is kept here and put back in finally;
            // otherwise later tests would call the same dead address.
            string address = ServiceHelper.BaseUrl;
            // No answer is expected from this address, so the login call fails and the page shows
            // MessageHelper.ServiceError.
            ServiceHelper.BaseUrl = "http://localhost:9/";
            try
            {
                user.Type("txtEmail", "ann@mail.example");
                user.Type("txtPass", "abcd");
                user.Click("btnLogin");
                Assert.Equal("Message: " + MessageHelper.ServiceError, user.Message);
            }
            finally
            {
                ServiceHelper.BaseUrl = address;
            }
        }

        [Fact]
        public void Register_ChecksTheFormInOrder()
        {
            var user = User.OnNewPhone();
            user.Tap("Register");
            // Each row fills in or fixes one more field, so each reaches the next check: name,
            // email, email format, confirm email, its format, and then whether the two emails
            // match.
            foreach (var (name, email, confirm, message) in new[]
            {
                ("", "", "", "Enter your name."),
                ("Ann", "", "", "Enter Email ID."),
                ("Ann", "ann@", "", "Invalid Email Address"),
                ("Ann", "ann@mail.example", "", "Enter Confirm Email ID."),
                ("Ann", "ann@mail.example", "ann@mail", "Invalid Confirm Email Address"),
                ("Ann", "ann@mail.example", "bob@mail.example", "Email and Confirm Email should be same."),
            })
            {
                user.Type("txtName", name);
                user.Type("txtEmail", email);
                user.Type("txtConfirmEmail", confirm);
                user.Click("btnRegister");
                Assert.Equal("Error: " + message, user.Message);
                user.Acknowledge();
            }
            // No row gets past the checks, so the confirm-email content view is still hidden at
            // the end.
            Assert.False(user.Find<ContentView>("cntConfirmEmail").IsVisible);
        }

        [Fact]
        public void ForgotPassword_RefusesAnUnknownEmail_AndTheMessageKeepsThePage()
        {
            var user = User.OnNewPhone();
            user.Tap("Forgot Password ?");
            // An empty email draws its own message before any call to the service.
            user.Type("txtEmail", "");
            user.Click("btnGetPassword");
            Assert.Equal("Error: Enter Registered Email ID.", user.Message);
            user.Acknowledge();

            // An unknown email gives a different message, and after it is acknowledged the
            // ForgotPass page is still on top.
            user.Type("txtEmail", "nobody@mail.example");
            user.Click("btnGetPassword");
            Assert.Equal("Error: Please enter your registered email ID.", user.Message);
            user.Acknowledge();
            Assert.IsType<ForgotPass>(user.Page);
        }

        [Fact]
        public void ChangePassword_ChecksTheForm_AndAWrongOldPassword()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.Dismiss();
            user.Tap("changepass.png");
            // The rows follow the order of the checks: old, new and confirm passwords present,
            // confirm equal to new, new length from 4 to 12 ("abc" has 3), and last the old
            // password; "new12" has 5 characters, so only the old password "old1" is left to be
            // refused.
            foreach (var (old, fresh, confirm, message) in new[]
            {
                ("", "", "", "Enter old password."),
                ("old1", "", "", "Enter new password."),
                ("old1", "new1", "", "Enter confirm password."),
                ("old1", "new1", "new2", "Confirm Password and New Password should be same."),
                ("old1", "abc", "abc", "New password length should be between 4 to 12 char."),
                ("old1", "new12", "new12", "Old Password is not correct."),
            })
            {
                user.Type("txtOldPass", old);
                user.Type("txtNewPass", fresh);
                user.Type("txtConfirmNewPass", confirm);
                user.Click("btnRegister");
                Assert.Equal("Error: " + message, user.Message);
                user.Acknowledge();
                Assert.IsType<ChangePassword>(user.Page);
            }
        }
    }

    public class SaveCheckTests
    {
        [Fact]
        public void Expense_IsCheckedBeforeTheServiceIsCalled()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.Tap("addexpense.png");
            // A pick of -1 draws the "select" message, so it leaves that picker without a choice;
            // each row fixes the earlier fault, and the last fails because "1.2.3" is not a
            // number.
            foreach (var (category, mode, amount, message) in new[]
            {
                (-1, -1, "", "Select expense category."),
                (0, -1, "", "Select payment mode."),
                (0, 0, "", "Enter expense amount."),
                (0, 0, "1.2.3", "Invalid expense amount."),
            })
            {
                user.Pick("pickCategory", category);
                user.Pick("pickPaymentMod", mode);
                user.Type("txtAmount", amount);
                user.Click("btnSave");
                Assert.Equal("Error: " + message, user.Message);
                user.Acknowledge();
            }
            // Back on the home page the total is still 0.00, which shows that none of the rows
            // saved an expense.
            user.Back();
            Assert.Equal("0.00", user.Text("lblTotalExpense"));
        }

        [Fact]
        public void Income_IsCheckedBeforeTheServiceIsCalled()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            user.Tap("addincome.png");
            // Here the category is checked before the amount, and "five" fails as a number.
            foreach (var (category, amount, message) in new[]
            {
                (-1, "5", "Select income category."),
                (0, "", "Enter amount."),
                (0, "five", "Invalid income amount."),
            })
            {
                user.Pick("pickCategory", category);
                user.Type("txtAmount", amount);
                user.Click("btnSave");
                Assert.Equal("Error: " + message, user.Message);
                user.Acknowledge();
            }
        }

        [Fact]
        public void ProjectAndCategory_NeedTheirFields()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            // Single also fails the test if the page has other than exactly one toolbar item.
            user.Click(user.Page.ToolbarItems.Single());
            user.Click("btnAddProject");
            user.Click("btnSave");
            // This alert is read from the printed lines, in the form the phone prints it: "alert:
            // ", then the title, ": ", the message, and the button in brackets.
            Assert.Contains("alert: Error: Enter project name. [OK]", user.Printed);
            user.Type("txtName", "Car");
            user.Click("btnSave");
            Assert.Equal("Error: Enter project detail.", user.Message);
            user.Acknowledge();
            user.Back();

            // Opens the categories through the first row of the project list.
            user.TapIn(user.Rows("ItemsListView")[0], "managecat.png");
            user.Click("btnEpenseCat");
            // A name of one space counts as empty.
            user.Type("txtCatName", " ");
            user.Click("btnSave");
            Assert.Equal("Error: Enter category name", user.Message);
            user.Acknowledge();
            user.Type("txtCatName", "Tax");
            user.Click("btnSave");
            Assert.Equal("Error: Enter category description", user.Message);
        }

        [Fact]
        public void ASessionTheServiceNoLongerKnows_AsksToStartAgain()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.Dismiss();
            var signedIn = Helper.getInstance;
            // Keeps the signed-in name and user id but puts "stale" in place of the second value,
            // after which the service calls below fail.
            signedIn.InitializeData(signedIn.UserName, "stale", signedIn.UserID);
            // With the stale value, the toolbar call fails with the general service error.
            user.Click(user.Page.ToolbarItems.Single());
            Assert.Equal("Error: " + MessageHelper.ServiceError, user.Message);
            user.Acknowledge();
            user.Click("btnAddProject");
            user.Type("txtName", "Car");
            user.Type("txtDetail", "mine");
            // Saving a project with the stale value gives the message that asks the user to
            // restart the app instead.
            user.Click("btnSave");
            Assert.Equal("Error: Please close and start App again.", user.Message);
        }
    }

    public class HomeTests
    {
        [Fact]
        public void TheMonthSplitsIntoExpenseAndIncome_AndTheBarsCycleFiveColours()
        {
            var user = User.OnNewPhone();
            user.SignIn();
            user.AddProject("House");
            // Six expenses of 1 to 6, one in each of categories 0 to 5, add up to 21, which shows
            // as "21.00"; the income of 0.5 shows as "0.50".
            for (int category = 0; category < 6; category++)
            {
                user.Tap("addexpense.png");
                user.Pick("pickCategory", category);
                user.Pick("pickPaymentMod", 0);
                user.Type("txtAmount", (category + 1).ToString());
                user.Click("btnSave");
                user.Acknowledge();
            }
            user.AddEntry("addincome.png", "0.5", "tip");

            Assert.Equal("21.00", user.Text("lblTotalExpense"));
            Assert.Equal("0.50", user.Text("lblTotalIncome"));
            Assert.Equal(6, user.Rows("listviewExpenes").Count);
            var expense = user.Find<OxyPlot.Xamarin.Forms.PlotView>("oxyBarExpense").Model;
            var columns = ((ColumnSeries)expense.Series.Single()).Items;
            // Six columns in five colours: the colours cycle, so column 5 takes column 0's colour
            // again.
            Assert.Equal(5, columns.Select(c => c.Color).Distinct().Count());
            Assert.Equal(columns[0].Color, columns[5].Color);
            // The left axis tops out at the largest value: 6 for the expenses, and 0.5 for the
            // income below.
            Assert.Equal(6, expense.Axes.Single(a => a.Position == AxisPosition.Left).Maximum);
            Assert.Equal(6, expense.Axes.OfType<CategoryAxis>().Single().Labels.Count);
            var income = user.Find<OxyPlot.Xamarin.Forms.PlotView>("oxyBarIncome").Model;
            Assert.Equal(0.5, income.Axes.Single(a => a.Position == AxisPosition.Left).Maximum);
            // BarChart with an empty list gives a left axis maximum of 0.
            Assert.Equal(0, ((Home)user.Page).BarChart(new List<FinanceManager.GetUserProjectMonthlyData_Result>()).Axes.Single(a => a.Position == AxisPosition.Left).Maximum);
        }
    }
}
