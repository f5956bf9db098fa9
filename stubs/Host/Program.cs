// Stand-in for the Android head's start (MainActivity.OnCreate): sets up the phone platform,
// loads the app, and runs its main thread until the input ends; then the app goes to sleep,
// which saves its properties.
var phone = FinanceManager.Host.Phone.Start();
var input = new Thread(() =>
{
    while (Console.In.ReadLine() != null)
    {
    }
    phone.Quit();
}) { IsBackground = true };
input.Start();
phone.RunUntil(() => phone.HasQuit, Timeout.InfiniteTimeSpan);
phone.Sleep();
