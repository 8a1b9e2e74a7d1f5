// Stand-in di Android.Net e Android.Locations per l'host Android: Uri, la rete da ANDROID_NETWORK=wifi|mobile|none, Location.
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _uri;
        Uri(string uri) { _uri = uri; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme { get { int i = _uri.IndexOf(':'); return i > 0 ? _uri.Substring(0, i) : null; } }

        // Il percorso di un uri gerarchico (scheme://autorità/percorso); null se opaco
        public string Path
        {
            get
            {
                string s = _uri;
                int cut = s.IndexOfAny(new[] { '?', '#' });
                if (cut >= 0) s = s.Substring(0, cut);
                int sep = s.IndexOf("://", StringComparison.Ordinal);
                if (sep >= 0) { int slash = s.IndexOf('/', sep + 3); return slash >= 0 ? System.Uri.UnescapeDataString(s.Substring(slash)) : ""; }
                return Scheme == null ? System.Uri.UnescapeDataString(s) : null;
            }
        }

        public override string ToString() => _uri;
        public override bool Equals(object obj) => obj is Uri u && u._uri == _uri;
        public override int GetHashCode() => _uri.GetHashCode();
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type, bool connected) { Type = type; IsConnected = connected; }
        public ConnectivityType Type { get; }
        public bool IsConnected { get; }
    }

    // La rete attiva viene da ANDROID_NETWORK: wifi (predefinita), mobile o none
    public class ConnectivityManager : Java.Lang.Object
    {
        public ConnectivityManager() { }

        static string Mode => (System.Environment.GetEnvironmentVariable("ANDROID_NETWORK") ?? "wifi").Trim().ToLowerInvariant();

        public NetworkInfo[] GetAllNetworkInfo() => new[]
        {
            new NetworkInfo(ConnectivityType.Wifi, Mode == "wifi"),
            new NetworkInfo(ConnectivityType.Mobile, Mode == "mobile"),
        };
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        /// <summary>
        /// Both coordinates are always 0, since there is no setter or constructor, unlike Android's
        /// Location.
        /// </summary>
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class LocationManager : Java.Lang.Object { }
}
