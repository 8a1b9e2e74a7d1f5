// Stand-in dell'host Android (non è Android): TabHost, TabWidget, TabSpec e le risorse di sistema (Android.Resource).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TabWidget : LinearLayout
    {
        public TabWidget(Context c) : base(c) { }
        public TabWidget(Context c, IAttributeSet a) : base(c, a) { }
    }

    public class TabHost : FrameLayout
    {
        readonly List<TabSpec> specs = new List<TabSpec>();
        int current = -1;
        LocalActivityManager lam;

        public TabHost(Context c) : base(c) { }
        public TabHost(Context c, IAttributeSet a) : base(c, a) { }

        public TabWidget TabWidget { get; private set; }
        public FrameLayout TabContentView { get; private set; }
        public View CurrentView { get; private set; }
        public event EventHandler<TabChangeEventArgs> TabChanged;

        public void Setup()
        {
            TabWidget = FindViewById(Android.Resource.Id.Tabs) as TabWidget
                ?? throw new InvalidOperationException("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs'");
            TabContentView = FindViewById(Android.Resource.Id.TabContent) as FrameLayout
                ?? throw new InvalidOperationException("Your TabHost must have a FrameLayout whose id attribute is 'android.R.id.tabcontent'");
        }

        public void Setup(LocalActivityManager activityGroup) { Setup(); lam = activityGroup; }

        public TabSpec NewTabSpec(string tag)
        {
            if (tag == null) throw new ArgumentNullException(nameof(tag), "tag must be non-null");
            return new TabSpec(this, tag);
        }

        public void AddTab(TabSpec spec)
        {
            if (TabWidget == null) throw new InvalidOperationException("TabHost.Setup() non chiamato");
            if (spec.Label == null) throw new ArgumentException("you must specify a way to create the tab indicator.");
            if (spec.ContentIntent == null) throw new ArgumentException("you must specify a way to create the tab content");
            // The indicator is a plain TextView holding the label, not a view inflated from
            // Android's tab indicator layout.
            var indicator = new TextView(Context) { Text = spec.Label };
            int index = specs.Count;
            indicator.Click += (s, e) => CurrentTab = index;
            TabWidget.AddView(indicator);
            specs.Add(spec);
            if (current == -1) CurrentTab = 0;
        }

        public void ClearAllTabs()
        {
            TabWidget?.RemoveAllViews();
            TabContentView?.RemoveAllViews();
            specs.Clear();
            current = -1;
            CurrentView = null;
        }

        /// <summary>Cambia scheda: nasconde il contenuto vecchio, mostra il nuovo (avviando l'activity se è un intent) e avvisa TabChanged.</summary>
        public int CurrentTab
        {
            get => current;
            set
            {
                if (value < 0 || value >= specs.Count || value == current) return;
                if (current != -1 && CurrentView != null) CurrentView.Visibility = ViewStates.Gone;
                current = value;
                for (int i = 0; i < TabWidget.ChildCount; i++) TabWidget.GetChildAt(i).Selected = i == current;
                var spec = specs[current];
                if (lam == null) throw new InvalidOperationException("Did you forget to call 'public void setup(LocalActivityManager activityGroup)'?");
                var decor = lam.StartActivity(spec.Tag, spec.ContentIntent).DecorView;
                if (spec.Launched != null && spec.Launched != decor) TabContentView.RemoveView(spec.Launched);
                spec.Launched = decor;
                if (decor.Parent == null) TabContentView.AddView(decor, new ViewGroup.LayoutParams(-1, -1));
                CurrentView = decor;
                CurrentView.Visibility = ViewStates.Visible;
                // The event args carry no tab tag, whereas Android's OnTabChangeListener receives
                // the tag of the new tab.
                TabChanged?.Invoke(this, new TabChangeEventArgs());
            }
        }

        public class TabSpec : Java.Lang.Object
        {
            readonly TabHost host;
            internal TabSpec(TabHost host, string tag) { this.host = host; Tag = tag; }
            public string Tag { get; }
            internal string Label;
            internal Intent ContentIntent;
            internal View Launched;
            /// <summary>
            /// Only a text label and an Intent can be set, so tab content always starts an activity
            /// through the LocalActivityManager; Android also accepts a view id or a
            /// TabContentFactory.
            /// </summary>
            public TabSpec SetIndicator(string label) { Label = label; return this; }
            public TabSpec SetContent(Intent intent) { ContentIntent = intent; return this; }
        }

        public class TabChangeEventArgs : EventArgs { }
    }
}

namespace Android
{
    /// <summary>Le risorse di sistema (android.R) usate dall'app, con i valori di Android.</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Text1 = 16908308;     // 0x01020014
            public const int TabContent = 16908305; // 0x01020011
            public const int TabHost = 16908306;   // 0x01020012
            public const int Tabs = 16908307;      // 0x01020013
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;          // 0x01090003
            public const int SimpleSpinnerItem = 17367048;        // 0x01090008
        }
    }
}
