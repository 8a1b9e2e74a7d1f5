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
        // come Xamarin: un int si passa dove serve un Java.Lang.Object (es. View.Tag) e se ne riprende con un cast
        public static implicit operator Object(int value) => new Android.Runtime.JavaObject(value);
        public static explicit operator int(Object value) => (int)((Android.Runtime.JavaObject)value).Instance;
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

    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }

    public static class ResourceIdManager
    {
        // Su Android aggiorna gli id delle librerie; qui gli id sono già costanti.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    public enum ComplexUnitType { Dip = 1 }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message) { }
        public AndroidRuntimeException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";

        // La memoria esterna del dispositivo è la cartella dati dell'host.
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string dir = Path.Combine(Android.App.Host.DataDir, type ?? "");
            if (type == DirectoryDcim) Directory.CreateDirectory(dir); // DCIM c'è su ogni dispositivo
            return new Java.IO.File(dir);
        }
    }

    public enum BuildVersionCodes { Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed here whatever the machine, whereas on a device it reports the API level
            /// actually running.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q; // Android 10
        }
    }

    [Flags]
    public enum WakeLockFlags { ScreenDim = 6, Full = 26, OnAfterRelease = 0x20000000 }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager() { }
        /// <summary>
        /// The level and flags are ignored and holding the lock keeps nothing awake here, whereas
        /// on Android it keeps the CPU or screen on.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public class WakeLock : Java.Lang.Object
        {
            int count;
            internal WakeLock(string tag) { Tag = tag; }
            public string Tag { get; }
            public void Acquire() { count++; }
            public bool IsHeld => count > 0;
            public void Release()
            {
                // come Android: rilasciare un wake lock non tenuto è un errore
                if (count == 0) throw new InvalidOperationException("WakeLock under-locked " + Tag);
                count--;
            }
        }
    }

    public class ParcelUuid : Java.Lang.Object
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
