// Stand-in dell'host Android (non è Android): Activity e ciclo di vita, Application, Fragment, LocalActivityManager, AndroidX.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class SuperNotCalledException : Android.Util.AndroidRuntimeException
    {
        public SuperNotCalledException(string message) : base(message) { }
    }

    public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Application : Context
    {
        internal static readonly Application Instance = new Application();
        public Application() { }
        /// <summary>Il Context dell'applicazione (Application.Context di Xamarin).</summary>
        public static Android.Content.Context Context => Instance;
    }

    public class Activity : Context
    {
        internal enum State { None, Creating, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal State state;
        bool superCalled;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<Tuple<int, Result, Intent>> PendingResults = new List<Tuple<int, Result, Intent>>();
        readonly Dictionary<int, Dialog> managedDialogs = new Dictionary<int, Dialog>();
        Window window;
        FragmentManager fragmentManager;

        public Activity() { }

        public Intent Intent { get; set; }
        public Window Window => window ?? (window = new Window(this));
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        public bool IsFinishing { get; internal set; }
        internal bool IsDestroyed => state == State.Destroyed;
        public Activity Parent { get; internal set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        // --- contenuto ---
        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)Window.FindViewById(id);
        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        /// <summary>
        /// This does nothing in this stub, whereas on Android it shows or hides the indeterminate
        /// progress indicator in the window's title bar.
        /// </summary>
        public void SetProgressBarIndeterminateVisibility(bool visible) { }
        public void RunOnUiThread(Action action) => Host.RunOnUiThread(action);

        // --- altre activity ---
        public override void StartActivity(Intent intent) => Host.StartFrom(this, intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartFrom(this, intent, requestCode);
        public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => Host.Finish(this);
        public virtual void OnBackPressed() => Finish();

        // --- dialog gestiti (showDialog/onCreateDialog) ---
        // il dialog di un id si crea una volta sola (OnCreateDialog) e poi si rimostra, come su Android
        public void ShowDialog(int id)
        {
            if (!managedDialogs.TryGetValue(id, out var d))
            {
                d = OnCreateDialog(id);
                if (d == null) return; // come Android: niente dialog
                managedDialogs[id] = d;
            }
            d.Show();
        }
        protected virtual Dialog OnCreateDialog(int id) => null;
        // come Android: il dialog dell'id si dimentica e al prossimo ShowDialog si ricrea
        public void RemoveDialog(int id)
        {
            if (managedDialogs.TryGetValue(id, out var d)) { d.Dismiss(); managedDialogs.Remove(id); }
        }

        // --- ciclo di vita (le sovrascritture devono chiamare la base, come su Android) ---
        protected virtual void OnCreate(Bundle savedInstanceState) { superCalled = true; }
        protected virtual void OnStart() { superCalled = true; }
        protected virtual void OnRestart() { superCalled = true; }
        protected virtual void OnResume() { superCalled = true; }
        protected virtual void OnPostResume() { superCalled = true; }
        protected virtual void OnPause() { superCalled = true; }
        protected virtual void OnStop() { superCalled = true; }
        protected virtual void OnDestroy() { superCalled = true; }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        void Call(Action step, string name, State next)
        {
            superCalled = false;
            step();
            if (!superCalled) throw new SuperNotCalledException("Activity " + GetType().FullName + " did not call through to super." + name + "()");
            state = next;
        }
        internal void PerformCreate(Bundle b) { state = State.Creating; Call(() => OnCreate(b), "onCreate", State.Created); }
        internal void PerformStart() { Call(OnStart, "onStart", State.Started); }
        internal void PerformRestart() { Call(OnRestart, "onRestart", State.Stopped); }
        internal void PerformResume() { Call(OnResume, "onResume", State.Resumed); Call(OnPostResume, "onPostResume", State.Resumed); }
        internal void PerformPause() { Call(OnPause, "onPause", State.Paused); }
        internal void PerformStop() { Call(OnStop, "onStop", State.Stopped); }
        internal void PerformDestroy()
        {
            foreach (var d in managedDialogs.Values) if (d.IsShowing) d.Dismiss();
            FragmentManager.DestroyAll();
            Call(OnDestroy, "onDestroy", State.Destroyed);
        }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>L'etichetta di [Activity(Label=...)].</summary>
        internal string LabelText => ((ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute), false))?.Label;
    }

    // --- Fragment (android.app.Fragment) ---

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        internal int ContainerId;

        public virtual void OnAttach(Android.Content.Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Fragment> added = new List<Fragment>();
        internal FragmentManager(Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Add(int containerId, Fragment f)
        {
            ViewGroup container = null;
            if (containerId != 0)
            {
                container = activity.FindViewById(containerId) as ViewGroup;
                if (container == null)
                    throw new ArgumentException("No view found for id 0x" + containerId.ToString("x") + " (" + Host.ResourceName("Id", containerId) + ") for fragment " + f.GetType().Name);
            }
            f.Activity = activity; f.ContainerId = containerId;
            added.Add(f);
            f.OnAttach(activity);
            f.OnCreate(null);
            var view = f.OnCreateView(LayoutInflater.From(activity), container, null);
            f.View = view;
            if (view != null)
            {
                if (container != null) container.AddView(view);
                f.OnViewCreated(view, null);
            }
            f.OnActivityCreated(null);
            if (activity.state >= Activity.State.Started && activity.state != Activity.State.Destroyed) f.OnStart();
            if (activity.state == Activity.State.Resumed) f.OnResume();
        }

        internal void Remove(Fragment f)
        {
            if (!added.Remove(f)) return;
            if (activity.state == Activity.State.Resumed) f.OnPause();
            if (activity.state >= Activity.State.Started) f.OnStop();
            if (f.View != null)
            {
                f.OnDestroyView();
                (f.View.Parent as ViewGroup)?.RemoveView(f.View);
                f.View = null;
            }
            f.OnDestroy();
            f.OnDetach();
            f.Activity = null;
        }

        internal void RemoveIn(int containerId) { foreach (var f in added.FindAll(x => x.ContainerId == containerId)) Remove(f); }
        internal void DestroyAll() { foreach (var f in added.ToArray()) Remove(f); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        bool committed;
        internal FragmentTransaction(FragmentManager m) { manager = m; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(() => { manager.RemoveIn(containerViewId); manager.Add(containerViewId, fragment); });
            return this;
        }

        /// <summary>Esegue le operazioni (Android le esegue al giro successivo del looper: qui subito).</summary>
        public int Commit()
        {
            if (committed) throw new InvalidOperationException("commit already called");
            committed = true;
            foreach (var op in ops) op();
            // This always returns 0. Android returns a negative number for a transaction that was
            // not added to the back stack, and no transaction can be added to one here.
            return 0;
        }
    }

    /// <summary>Le activity figlie delle schede (TabHost con SetContent(intent)).</summary>
    public class LocalActivityManager : Java.Lang.Object
    {
        readonly Activity parent;
        readonly bool singleMode;
        readonly Dictionary<string, Activity> children = new Dictionary<string, Activity>();
        bool created;

        public LocalActivityManager(Activity parent, bool singleMode) { this.parent = parent; this.singleMode = singleMode; }
        public Activity CurrentActivity { get; private set; }
        string currentId;
        /// <summary>
        /// The saved state is ignored here, so nothing is restored. On Android, the state bundle
        /// given to DispatchCreate restores the child activities it describes.
        /// </summary>
        public void DispatchCreate(Bundle state) { created = true; }

        public Window StartActivity(string id, Intent intent)
        {
            if (!created) throw new InvalidOperationException("Activities can't be added until the containing group has been created.");
            if (singleMode && CurrentActivity != null && currentId != id && CurrentActivity.state == Activity.State.Resumed) CurrentActivity.PerformPause();
            if (!children.TryGetValue(id, out var a) || a.GetType() != intent.ComponentType || a.IsFinishing)
            {
                if (a != null) Host.DestroyChild(a);
                a = Host.CreateChild(parent, intent);
                children[id] = a;
            }
            else
            {
                a.Intent = intent;
                if (a.state == Activity.State.Stopped) { a.PerformRestart(); a.PerformStart(); }
                if (a.state != Activity.State.Resumed && parent.state == Activity.State.Resumed) a.PerformResume();
            }
            CurrentActivity = a; currentId = id;
            return a.Window;
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity { }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}
