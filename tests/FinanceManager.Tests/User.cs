using FinanceManager.Controls;
using FinanceManager.Host;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FinanceManager.Tests
{
    /// <summary>
    /// Drives the app on the phone stand-in as a user would, against the service replacement,
    /// which it starts once on a free loopback port.
    /// </summary>
    public class User
    {
        static readonly FinanceService.Store store = StartService();
        static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "FinanceManager.Tests." + Environment.ProcessId);
        static int lastEmail;

        public Phone Phone { get; private set; }
        public string Email { get; private set; }

        static FinanceService.Store StartService()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var service = FinanceService.Service.Build(new[] { "--urls", $"http://localhost:{port}" });
            service.StartAsync().Wait();
            ServiceHelper.BaseUrl = $"http://localhost:{port}/";
            return service.Services.GetService(typeof(FinanceService.Store)) as FinanceService.Store;
        }

        /// <summary>
        /// A phone on which the app was just installed: no data kept, nobody signed in.
        /// </summary>
        public static User OnNewPhone()
        {
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
            Helper.getInstance.EmailID = null;
            Helper.getInstance.Password = null;
            Helper.getInstance.InitializeData(null, null, 0);
            var user = new User();
            user.Restart();
            return user;
        }

        /// <summary>
        /// Ends the app as the phone does (it sleeps, saving its properties) and starts it again.
        /// </summary>
        public void Restart()
        {
            Phone?.Sleep();
            Helper.getInstance.EmailID = null;
            Helper.getInstance.Password = null;
            Phone = Phone.Start();
            Settle();
        }

        public Page Page => Phone.CurrentPage;

        /// <summary>
        /// The page's element of that name, or one of that name inside its controls.
        /// </summary>
        public T Find<T>(string name) where T : Element
            => Page.FindByName<T>(name) ?? Descendants(Page).OfType<T>().FirstOrDefault(e => e.StyleId == name);

        public static string DataFolder => dataFolder;

        /// <summary>
        /// Lets the main thread run until the app is idle: no call to the service pending, no work queued.
        /// </summary>
        public void Settle()
        {
            Assert.True(Phone.RunUntilIdle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10)), "the page is still busy");
            Assert.True(Phone.RunUntil(() => Find<PopupProgressBarCtl>("overlay")?.IsVisible != true, TimeSpan.FromSeconds(10)), "the page still loads");
            Assert.True(Phone.RunUntilIdle(TimeSpan.FromMilliseconds(50), TimeSpan.FromSeconds(10)), "the page is still busy");
        }

        public void Type(string entry, string text)
        {
            Find<InputView>(entry).Text = text;
        }

        public void Click(string button)
        {
            Click(Find<Button>(button));
        }

        public void Click(Button button)
        {
            button.SendClicked();
            Settle();
        }

        /// <summary>
        /// Clicks the button of the page, its popups included, that shows this text.
        /// </summary>
        public void ClickText(string text)
        {
            Click(Descendants(Page).OfType<Button>().Single(b => b.Text == text && IsShown(b)));
        }

        public void Tap(View view, bool settle = true)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
            if (settle)
                Settle();
        }

        /// <summary>
        /// Taps the label or the image (by its source file) that the page shows; without settling,
        /// the next tap comes before the service answers this one.
        /// </summary>
        public void Tap(string textOrImage, bool settle = true)
        {
            Tap(Descendants(Page).OfType<View>().First(v => IsShown(v)
                && (v is Label label && label.Text?.Trim() == textOrImage || v is Image image && image.Source?.ToString() == "File: " + textOrImage)), settle);
        }

        /// <summary>
        /// Taps the right arrow and then the left arrow, five times over and faster than the
        /// service answers, so the page comes back to where it was; gives the label's text then.
        /// </summary>
        public string TapArrowsQuickly(string label)
        {
            for (int i = 0; i < 10; i++)
                Tap(i % 2 == 0 ? "rightarrow.png" : "leftarrow.png", settle: false);
            Settle();
            return Text(label);
        }

        public void Pick(string picker, int index)
        {
            Find<Picker>(picker).SelectedIndex = index;
            Settle();
        }

        /// <summary>
        /// The title and text of the message popup, or null while it is hidden.
        /// </summary>
        public string Message
        {
            get
            {
                var popup = Find<PopupMessageCtl>("overlayMessage");
                return popup.IsVisible ? popup.FindByName<Label>("lblTitle").Text + ": " + popup.FindByName<Label>("lblMessage").Text : null;
            }
        }

        /// <summary>
        /// Closes the message popup with OK, as a user does before going on, if it is shown.
        /// </summary>
        public void Dismiss()
        {
            if (Message != null)
                Acknowledge();
        }

        public void Acknowledge()
        {
            Click(Find<PopupMessageCtl>("overlayMessage").FindByName<Button>("btnOK"));
        }

        public string Text(string label) => Find<Label>(label).Text;

        /// <summary>
        /// The rows of a list, each made from its item template as the platform makes them.
        /// </summary>
        public List<View> Rows(string list)
        {
            var listView = Find<ListView>(list);
            var rows = new List<View>();
            foreach (var item in listView.ItemsSource ?? new object[0])
            {
                var cell = (ViewCell)listView.ItemTemplate.CreateContent();
                cell.BindingContext = item;
                cell.Parent = listView;
                rows.Add(cell.View);
            }
            return rows;
        }

        public static List<string> Texts(View row) => Descendants(row).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();

        public void TapIn(View row, string image)
        {
            Tap(Descendants(row).OfType<Image>().First(i => i.Source.ToString() == "File: " + image));
        }

        public static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var below in Descendants(child))
                    yield return below;
            }
        }

        static bool IsShown(VisualElement view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        public IEnumerable<string> Printed => Phone.Log.Lines;

        /// <summary>
        /// Registers a new e-mail address and reads the password the service mailed for it.
        /// </summary>
        public string Register()
        {
            Email = $"user{Interlocked.Increment(ref lastEmail)}.{Environment.ProcessId}@mail.example";
            Tap("Register");
            Type("txtName", "Ann");
            Type("txtEmail", Email);
            Type("txtConfirmEmail", Email);
            Click("btnRegister");
            return MailedPassword(Email);
        }

        /// <summary>
        /// The signed-in user, on another phone, renames a category of the only project.
        /// </summary>
        public static void RenameCategoryElsewhere(bool expense, string name, string newName)
        {
            Task.Run(async () =>
            {
                var service = new ServiceHelper();
                int userID = Helper.getInstance.GetUserDBID();
                int projectID = JsonConvert.DeserializeObject<List<ProjectEntity>>((await service.GetMyProjects(userID)).Data).Single().ProjectID;
                var categories = expense ? await service.GetExpenseCategory(userID, projectID) : await service.GetIncomeCategory(userID, projectID);
                var category = JsonConvert.DeserializeObject<List<AddCategory>>(categories.Data).Single(c => c.Name == name);
                var renamed = expense
                    ? await service.UpdateExpenseCategory(userID, projectID, newName, category.Description, category.IconID, category.ID)
                    : await service.UpdateIncomeCategory(userID, projectID, newName, category.Description, category.IconID, category.ID);
                Assert.Equal("100", renamed.Status);
            }).Wait();
        }

        public static string MailedPassword(string email)
        {
            var mail = store.Outbox.Last(m => m.To == email);
            return mail.Text.Substring(mail.Text.LastIndexOf(' ') + 1);
        }

        /// <summary>
        /// Registers, closes the confirmation, and logs in: Home is shown. Gives the password.
        /// </summary>
        public string SignIn(bool rememberMe = true)
        {
            string password = Register();
            ClickText("Ok");
            Find<Switch>("btnRememberME").IsToggled = rememberMe;
            Type("txtEmail", Email);
            Type("txtPass", password);
            Click("btnLogin");
            return password;
        }

        /// <summary>
        /// From Home, adds a project through Manage Projects and goes back to Home.
        /// </summary>
        public void AddProject(string name, bool defaultCategories = true)
        {
            Click(Page.ToolbarItems.Single());
            Dismiss();
            Click("btnAddProject");
            Type("txtName", name);
            Type("txtDetail", name + " detail");
            Find<Switch>("btnDefaultCategory").IsToggled = defaultCategories;
            Click("btnSave");
            Acknowledge();
            Dismiss();
            Back();
            Dismiss();
        }

        /// <summary>
        /// From a page with the add icons, records an expense or an income of the first category today.
        /// </summary>
        public void AddEntry(string icon, string amount, string description)
        {
            Tap(icon);
            Pick("pickCategory", 0);
            if (icon == "addexpense.png")
                Pick("pickPaymentMod", 0);
            Type("txtAmount", amount);
            Type("txtDesc", description);
            Click("btnSave");
            Acknowledge();
            Dismiss();
        }

        public void Click(ToolbarItem item)
        {
            ((IMenuItemController)item).Activate();
            Settle();
        }

        public void Back()
        {
            Page.Navigation.PopAsync();
            Settle();
        }
    }
}
