// Stand-in dell'host Android (non è Android): i tipi base su cui poggia il resto del stand-in
// (Java.Lang.Object, Android.Runtime, Android.Util, Android.Text, Android.OS, System.IO.AndroidExtensions).
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        public virtual void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>Un oggetto .NET visto come Java.Lang.Object (come fa Xamarin, es. per BaseAdapter&lt;T&gt;.GetItem).</summary>
    public class JavaObject : Java.Lang.Object
    {
        public JavaObject(object instance) { Instance = instance; }
        public object Instance { get; }
        public override string ToString() => Instance?.ToString();
        internal static Java.Lang.Object Wrap(object o) => o == null ? null : o as Java.Lang.Object ?? new JavaObject(o);
    }

    public static class ResourceIdManager
    {
        // Su Android aggiorna gli id delle librerie; qui gli id sono già costanti.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string ns, string name);
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message) { }
        public AndroidRuntimeException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.Values) Values[kv.Key] = kv.Value; }
        public bool ContainsKey(string key) => Values.ContainsKey(key);
        public object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key) as string;
    }

    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }

    public interface IParcelable { }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";

        // La memoria esterna del dispositivo è la cartella dati dell'host.
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Android.App.Host.DataDir);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string dir = Path.Combine(Android.App.Host.DataDir, type ?? "");
            if (type == DirectoryDcim) Directory.CreateDirectory(dir); // DCIM c'è su ogni dispositivo
            return new Java.IO.File(dir);
        }
    }

    public enum BuildVersionCodes
    {
        Base = 1, IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23,
        N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q; // Android 10
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000
    }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager() { }
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(levelAndFlags, tag);

        public class WakeLock : Java.Lang.Object
        {
            int count;
            internal WakeLock(WakeLockFlags flags, string tag) { Flags = flags; Tag = tag; }
            public WakeLockFlags Flags { get; }
            public string Tag { get; }
            public bool IsHeld => count > 0;
            public void Acquire() { count++; }
            public void Release()
            {
                // come Android: rilasciare un wake lock non tenuto è un errore
                if (count == 0) throw new InvalidOperationException("WakeLock under-locked " + Tag);
                count--;
            }
        }
    }

    public class ParcelUuid : Java.Lang.Object, IParcelable
    {
        public ParcelUuid(Java.Util.UUID uuid) { Uuid = uuid; }
        public Java.Util.UUID Uuid { get; }
        public override string ToString() => Uuid?.ToString();
    }
}

namespace System.IO
{
    public static class AndroidExtensions
    {
        // Stream.IsDataAvailable() di Mono.Android: ci sono byte da leggere senza bloccare.
        public static bool IsDataAvailable(this Stream stream)
        {
            if (stream is System.Net.Sockets.NetworkStream n) return n.DataAvailable;
            return stream.CanSeek && stream.Position < stream.Length;
        }
    }
}
