// Stand-in dell'host Android (non è Android): Context, Intent, ricevitori, SharedPreferences, risorse e asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string PowerService = "power";
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Shared;
        public virtual Android.Content.Res.AssetManager Assets => Resources.Assets;
        public virtual Java.IO.File CacheDir => HostDir("cache");

        static Java.IO.File HostDir(string sub)
        {
            string d = Path.Combine(Host.DataDir, sub);
            Directory.CreateDirectory(d);
            return new Java.IO.File(d);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>
        /// Only the power, input method and connectivity names are served, each call making a new
        /// manager. Any other name gives null here, including names of real Android services, for
        /// which Android returns their manager.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case PowerService: return new PowerManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                default: return null; // come Android per un servizio sconosciuto
            }
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        /// <summary>
        /// The missing NewTask flag is rejected here only for an explicit intent, one with a
        /// ComponentType. An implicit intent without the flag goes through, while Android refuses
        /// both.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            // Android: fuori da un'Activity serve FLAG_ACTIVITY_NEW_TASK
            if ((intent.Flags & ActivityFlags.NewTask) == 0 && intent.ComponentType != null)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            Host.StartFrom(null, intent, -1);
        }
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Host.Register(this, receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Host.Unregister(receiver);
    }

    public interface IDialogInterface { }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewDocument = 0x80000, ClearTop = 0x4000000, NoHistory = 0x40000000, NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraNotUnknownSource = "android.intent.extra.NOT_UNKNOWN_SOURCE";

        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { ComponentType = type; }

        /// <summary>La classe dell'Activity destinataria (intent esplicito), o null.</summary>
        public System.Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        Intent Put(string name, object value) { (extras ?? (extras = new Bundle())).Values[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);

        object Get(string name) => extras != null && extras.Values.TryGetValue(name, out var v) ? v : null;
        // Come Bundle di Android: un valore di tipo diverso dà il valore di default.
        public string GetStringExtra(string name) => Get(name) as string;
        public int GetIntExtra(string name, int defaultValue) => Get(name) is int v ? v : defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => Get(name) is double v ? v : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name) is bool v ? v : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => Get(name) as Java.Lang.Object;

        /// <summary>
        /// The component is printed as the .NET full type name and placed before the flags. Android
        /// prints flg= ahead of cmp= and gives the component in package/class form.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.FullName);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter(string action) { actions.Add(action); }
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
    }

    /// <summary>Preferenze nel file &lt;dati&gt;/shared_prefs/&lt;nome&gt;.xml, nel formato di Android.</summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        internal static SharedPreferences Get(string name)
        {
            string path = Path.Combine(Host.DataDir, "shared_prefs", name + ".xml");
            lock (open)
            {
                if (!open.TryGetValue(path, out var p)) open[path] = p = new SharedPreferences(path);
                return p;
            }
        }
        internal static void ForgetAll() { lock (open) open.Clear(); }

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            // Only string and int entries are loaded. Boolean, long, float and string-set entries,
            // which Android also keeps in this file, are skipped.
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                string key = (string)e.Attribute("name"), v = (string)e.Attribute("value");
                var ci = System.Globalization.CultureInfo.InvariantCulture;
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "int": map[key] = int.Parse(v, ci); break;
                }
            }
        }

        T Read<T>(string key, T def)
        {
            lock (map)
            {
                if (!map.TryGetValue(key, out var v)) return def;
                if (v is T t) return t;
                throw new InvalidCastException("java.lang.ClassCastException: " + key + " is a " + v.GetType().Name + ", not " + typeof(T).Name);
            }
        }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write()
        {
            var ci = System.Globalization.CultureInfo.InvariantCulture;
            var root = new XElement("map");
            lock (map)
                foreach (var kv in map)
                {
                    var name = new XAttribute("name", kv.Key);
                    switch (kv.Value)
                    {
                        case string s: root.Add(new XElement("string", name, s)); break;
                        case int i: root.Add(new XElement("int", name, new XAttribute("value", i.ToString(ci)))); break;
                    }
                }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = System.Xml.XmlWriter.Create(path, new System.Xml.XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), Indent = true }))
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(w);
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            static readonly object Removed = new object();
            public Editor(SharedPreferences p) { prefs = p; }
            ISharedPreferencesEditor Put(string k, object v) { changes[k] = v ?? Removed; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            /// <summary>
            /// This always answers true, and a failure inside Write surfaces as an exception.
            /// Android's commit reports a failed write by returning false.
            /// </summary>
            public bool Commit()
            {
                lock (prefs.map)
                {
                    foreach (var kv in changes)
                        if (kv.Value == Removed) prefs.map.Remove(kv.Key); else prefs.map[kv.Key] = kv.Value;
                    changes.Clear();
                }
                prefs.Write();
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { KeyboardHidden = 32, Orientation = 128 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object { }

    /// <summary>Le risorse dell'app: nomi dalla classe Resource, testi da values/*.xml.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();
        Dictionary<string, string> strings;
        string stringsDir;

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public AssetManager Assets { get; } = new AssetManager();

        string NameOf(string kind, int id)
        {
            string n = Host.ResourceName(kind, id);
            if (n == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + kind + ")");
            return n;
        }

        Dictionary<string, string> Values(string element)
        {
            var d = new Dictionary<string, string>();
            string dir = Path.Combine(Host.ResourceDir, "values");
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.xml"))
                    foreach (var e in XDocument.Load(f).Root.Elements(element))
                        d[(string)e.Attribute("name")] = Unescape(e.Value);
            return d;
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@");
        }

        internal string StringByName(string name)
        {
            if (strings == null || stringsDir != Host.ResourceDir) { strings = Values("string"); stringsDir = Host.ResourceDir; }
            if (!strings.TryGetValue(name, out var s)) throw new NotFoundException("String resource not found: " + name);
            return s;
        }

        public string GetString(int id) => StringByName(NameOf("String", id));
        // il drawable esiste se c'è il suo file drawable/<nome>.png, come nell'apk
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            string n = NameOf("Drawable", id);
            // Only a .png directly under drawable counts. Android also resolves XML drawables,
            // other image formats and density-qualified folders such as drawable-hdpi.
            if (!File.Exists(Path.Combine(Host.ResourceDir, "drawable", n + ".png"))) throw new NotFoundException("Drawable resource not found: " + n);
            return new Android.Graphics.Drawables.Drawable(n);
        }
        // colori da values/colors.xml
        public Android.Graphics.Color GetColor(int id)
        {
            string n = NameOf("Color", id);
            if (!Values("color").TryGetValue(n, out var c)) throw new NotFoundException("Color resource not found: " + n);
            return Android.Graphics.Color.ParseColor(c);
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager() { }

        string PathOf(string name) => Path.Combine(Host.AssetsDir, name.Replace('/', Path.DirectorySeparatorChar));

        public Stream Open(string fileName)
        {
            string p = PathOf(fileName);
            if (!File.Exists(p)) throw new FileNotFoundException(fileName, fileName); // come java.io.FileNotFoundException di Android
            return new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        public void Close() { }
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>
    /// GetUriForFile here puts the file's whole absolute path after the authority and accepts any
    /// file. AndroidX maps the file to a root named in the provider's configured paths and throws
    /// IllegalArgumentException for a file outside them.
    /// </summary>
    public class FileProvider : Java.Lang.Object
    {
        // content://<authority>/<percorso>, come FileProvider di AndroidX
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse("content://" + authority + "/" + file.AbsolutePath.TrimStart('/'));
    }
}
