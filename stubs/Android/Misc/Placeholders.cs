// Stand-in dell'host Android: namespace importati dall'app senza usarne nulla, e i tipi bersaglio di `using static`.
// I segnaposto sono interni; i bersagli sono tipi vuoti, senza membri statici né tipi annidati pubblici (salvo dove lo chiede il `using static`).

namespace Android.Database { internal static class SegnapostoMisc { } }
namespace Android.Database.Sqlite { internal static class SegnapostoMisc { } }
namespace Android.Graphics.Pdf { internal static class SegnapostoMisc { } }
namespace Android.Hardware { internal static class SegnapostoMisc { } }
namespace Android.Hardware.Camera2 { internal static class SegnapostoMisc { } }
namespace Android.Net.Wifi { internal static class SegnapostoMisc { } }
namespace Android.Preferences { internal static class SegnapostoMisc { } }
namespace Android.Print.Pdf { internal static class SegnapostoMisc { } }
namespace Android.Speech { internal static class SegnapostoMisc { } }
namespace Android.Telephony { internal static class SegnapostoMisc { } }
namespace Android.Text.Format { internal static class SegnapostoMisc { } }
namespace Android.Text.Method { internal static class SegnapostoMisc { } }
namespace Android.Text.Style { internal static class SegnapostoMisc { } }
namespace Android.Views.Accessibility { internal static class SegnapostoMisc { } }
namespace Android.Views.Animations { internal static class SegnapostoMisc { } }
namespace Android.Webkit { internal static class SegnapostoMisc { } }
namespace AndroidX.Core.View { internal static class SegnapostoMisc { } }
namespace Java.Net { internal static class SegnapostoMisc { } }
namespace Java.Nio.FileNio { internal static class SegnapostoMisc { } }
namespace Java.Security.Cert { internal static class SegnapostoMisc { } }
namespace Java.Text { internal static class SegnapostoMisc { } }
namespace Javax.Net.Ssl { internal static class SegnapostoMisc { } }
namespace Org.Json { internal static class SegnapostoMisc { } }

namespace Android.App { public class ActivityManager : Java.Lang.Object { } }
namespace Android.Content { public class ClipData : Java.Lang.Object { } }
namespace Android.Renderscripts { public class Sampler : Java.Lang.Object { } }
namespace Android.Media { public class CamcorderProfile : Java.Lang.Object { } }
namespace Android.Media.Audiofx { public class DynamicsProcessing : Java.Lang.Object { } }
namespace Android.InputMethodServices { public class Keyboard : Java.Lang.Object { } }
namespace Android.Icu.Util { public class LocaleData : Java.Lang.Object { } }
namespace Android.Icu.Text { public class CaseMap : Java.Lang.Object { } }
namespace Android.Provider
{
    public class Telephony : Java.Lang.Object { }
    public class UserDictionary : Java.Lang.Object { }
    public class Settings : Java.Lang.Object { }
    public class MediaStore : Java.Lang.Object { }
    // `using static ...ContactsContract.CommonDataKinds` e `...CommonDataKinds.Event`: i due annidati servono
    public class ContactsContract : Java.Lang.Object
    {
        public class CommonDataKinds : Java.Lang.Object
        {
            public class Event : Java.Lang.Object { }
        }
    }
}
namespace Java.Util.Jar { public class Attributes : Java.Lang.Object { } }
namespace Java.Util.Concurrent
{
    public class ThreadLocalRandom : Java.Lang.Object { }
    public class Flow : Java.Lang.Object { }
}
namespace AndroidX.Lifecycle { public class ClassesInfoCache : Java.Lang.Object { } }
namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : Android.Views.ViewGroup
    {
        public ConstraintLayout(Android.Content.Context context) : base(context) { }
        public ConstraintLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}
namespace Xamarin.Essentials { public static class Permissions { } }
