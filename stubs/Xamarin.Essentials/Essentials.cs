// Stand-in for the device part of Xamarin.Essentials: the served package's netstandard build
// throws on every device call, so here the browser and the maps app are lines on standard
// output, secure storage is a file in the local application-data folder, and the installed
// version is the entry program's (the host, which stands for the installed app package).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred }

    public enum NavigationMode { None, Walking }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[browser] " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.WriteLine($"[maps] {location.Latitude},{location.Longitude} {options.Name} {options.NavigationMode}");
            return Task.CompletedTask;
        }
    }

    public static class SecureStorage
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FendeLor.SecureStorage.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) =>
            Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);

        public static Task SetAsync(string key, string value)
        {
            var values = Read();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3);
    }
}
