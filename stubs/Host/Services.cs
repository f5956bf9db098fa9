// Stand-in for the services a phone platform registers in DependencyService for the app.
using FinanceManager.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FinanceManager.Host
{
    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in a file of the app's data folder, so they outlast a restart.
    /// </summary>
    class PropertiesFile : IDeserializer
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "FinanceManager", "Properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                    properties[pair.Key] = pair.Value;
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Stand-in for the ad service: loads and shows no ad, and says so.
    /// </summary>
    class AdStandIn : IDeviceHelper
    {
        public void PrepareInterstitialAd()
        {
            Console.WriteLine("ad: interstitial requested, none loaded (ad stand-in)");
        }

        public void ShowInterstitialAd()
        {
            Console.WriteLine("ad: interstitial not shown, none loaded (ad stand-in)");
        }

        /// <summary>
        /// What the platform's AdMobRenderer does for each banner view of a page shown.
        /// </summary>
        public static void ShowBanners(Element element)
        {
            if (element is AdMobView)
                Console.WriteLine("ad: banner requested, none loaded (ad stand-in)");
            foreach (var child in ((IElementController)element).LogicalChildren)
                ShowBanners(child);
        }
    }
}
