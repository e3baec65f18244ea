// Stand-in for Xamarin.Essentials: the device opens nothing here; it writes to standard output
// what it would open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[Launcher] {uri}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Only four of Xamarin.Essentials' Placemark properties exist here; the real class also has
    /// Location, PostalCode and others.
    /// </summary>
    public class Placemark
    {
        public string CountryName { get; set; }
        public string AdminArea { get; set; }
        public string Locality { get; set; }
        public string Thoroughfare { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            Console.WriteLine($"[Map] {options.Name}: {placemark.Thoroughfare}, {placemark.Locality} - {placemark.AdminArea}, {placemark.CountryName}");
            return Task.CompletedTask;
        }
    }
}
