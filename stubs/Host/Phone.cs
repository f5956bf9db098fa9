// Stand-in for Xamarin.Forms.Platform.Android and the phone: one main thread, the platform
// services Xamarin.Forms asks for, and the page lifecycle a platform drives. Nothing is drawn;
// what the phone would show or open outside the app is printed.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FinanceManager.Host
{
    public class Phone : SynchronizationContext, IPlatformServices
    {
        static readonly TextWriter Screen = Console.Out;
        static Phone current;

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread mainThread = Thread.CurrentThread;
        int animating;

        public App App { get; private set; }
        public bool HasQuit { get; private set; }

        /// <summary>
        /// Every line the phone printed: pages shown, alerts, opened links, mail drafts, ads.
        /// </summary>
        public ConsoleLog Log { get; } = new ConsoleLog(Screen);

        /// <summary>
        /// Makes the calling thread the main thread, sets the platform up and loads the app.
        /// </summary>
        public static Phone Start()
        {
            if (current != null)
                MessagingCenter.Unsubscribe<Page, AlertArguments>(current, Page.AlertSignalName);
            var phone = current = new Phone();
            Console.SetOut(phone.Log);
            SetSynchronizationContext(phone);
            Device.PlatformServices = phone;
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            DependencyService.Register<Helpers.IDeviceHelper, AdStandIn>();
            // Every alert is printed and answered at once, as if its button were tapped: the
            // answer is true when the alert has an accept button. Xamarin.Forms on Android shows a
            // dialog instead and waits for the user's tap.
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                alert.SetResult(alert.Accept != null);
            });
            phone.App = new App();
            phone.Follow(phone.App);
            phone.App.SendStart();
            phone.Show(phone.App.MainPage);
            return phone;
        }

        /// <summary>
        /// The page on top: the last modal page, else the main page's current page.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                var modal = App.MainPage.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal;
                return App.MainPage is NavigationPage navigation ? navigation.CurrentPage : App.MainPage;
            }
        }

        /// <summary>
        /// Runs the main thread's work until done() holds or the timeout passes; says whether it held.
        /// </summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var end = timeout == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
            while (!done())
            {
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                    return false;
                if (queue.TryTake(out var work, left > TimeSpan.FromMilliseconds(50) ? TimeSpan.FromMilliseconds(50) : left))
                    work();
            }
            return true;
        }

        /// <summary>
        /// Runs the main thread's work until none has come for the quiet time and no animation
        /// runs, or the timeout passes.
        /// </summary>
        public bool RunUntilIdle(TimeSpan quiet, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                if (queue.TryTake(out var work, quiet))
                    work();
                else if (animating == 0)
                    return true;
            }
            return false;
        }

        public void Quit()
        {
            queue.Add(() => HasQuit = true);
        }

        /// <summary>
        /// Sends the app to sleep, as the phone does when it leaves it; that saves its properties.
        /// </summary>
        public void Sleep()
        {
            var sleep = App.SendSleepAsync();
            RunUntil(() => sleep.IsCompleted, TimeSpan.FromSeconds(10));
        }

        void Follow(Application app)
        {
            app.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    app.MainPage?.SendDisappearing();
            };
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                if (app.MainPage is NavigationPage navigation)
                {
                    navigation.Pushed += (_, pushed) => Hide(navigation.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault(), pushed.Page);
                    navigation.Popped += (_, popped) => Hide(popped.Page, navigation.CurrentPage);
                }
                Show(app.MainPage);
            };
            app.ModalPushed += (s, e) => Hide(Below(e.Modal), e.Modal);
            app.ModalPopped += (s, e) => Hide(e.Modal, CurrentPage);
        }

        Page Below(Page modal)
        {
            var stack = App.MainPage.Navigation.ModalStack;
            int index = stack.ToList().IndexOf(modal);
            return index > 0 ? stack[index - 1] : App.MainPage;
        }

        void Hide(Page hidden, Page shown)
        {
            hidden?.SendDisappearing();
            Show(shown);
        }

        void Show(Page page)
        {
            var top = page is NavigationPage navigation ? navigation.CurrentPage : page;
            page.IsPlatformEnabled = top.IsPlatformEnabled = true;
            page.SendAppearing();
            Console.WriteLine($"page: {top.GetType().Name}" + (string.IsNullOrEmpty(top.Title) ? "" : $" \"{top.Title}\""));
            AdStandIn.ShowBanners(top);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here; on Android this follows the phone's theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            queue.Add(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(this);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Header: return 19;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>
        /// Returns an empty stream and fetches nothing; the Android platform downloads the URI.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Task.FromResult<Stream>(new MemoryStream());
        }

        /// <summary>
        /// Throws here, where the Android platform gives the app its isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The phone stand-in keeps no isolated storage.");
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => queue.Add(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Quit();
        }

        /// <summary>
        /// Every view measures 100 by 40 whatever its constraints; the Android platform measures
        /// the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(100, 40));
        }

        /// <summary>
        /// Fixed screen sizes with a scaling factor of 3; on a phone these come from its display.
        /// </summary>
        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>
        /// Animation frames, every 16 ms on the main thread, while an animation runs.
        /// </summary>
        class PhoneTicker : Ticker
        {
            readonly Phone phone;
            Timer timer;

            public PhoneTicker(Phone phone)
            {
                this.phone = phone;
            }

            protected override void EnableTimer()
            {
                phone.animating++;
                timer = new Timer(_ => phone.queue.Add(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                if (timer == null)
                    return;
                phone.animating--;
                timer.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>
    /// The console, with every line written to it kept.
    /// </summary>
    public class ConsoleLog : TextWriter
    {
        readonly TextWriter console;
        readonly StringBuilder line = new StringBuilder();
        readonly List<string> lines = new List<string>();

        public ConsoleLog(TextWriter console)
        {
            this.console = console;
        }

        public override Encoding Encoding => console.Encoding;

        public IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToList(); }
        }

        public override void Write(char value)
        {
            console.Write(value);
            lock (lines)
            {
                if (value == '\n')
                {
                    lines.Add(line.ToString());
                    line.Clear();
                }
                else if (value != '\r')
                    line.Append(value);
            }
        }
    }
}
