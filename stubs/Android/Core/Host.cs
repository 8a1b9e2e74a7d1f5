// Stand-in dell'host Android (non è Android): il "sistema" che fa girare le activity.
// Pila delle activity, dialog aperti, toast, ricevitori, intent verso altre app, risorse dell'app,
// il passo di layout degli elenchi e la descrizione dello schermo ("show").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Host
    {
        static readonly object sync = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<Tuple<Context, BroadcastReceiver, IntentFilter>> receivers = new List<Tuple<Context, BroadcastReceiver, IntentFilter>>();
        static int toastsShown;
        static string dataDirValue;

        /// <summary>I testi dei Toast mostrati (dall'ultimo Reset).</summary>
        public static List<string> Toasts { get; } = new List<string>();
        /// <summary>Gli intent per altre app (ACTION_VIEW di un PDF, installazione di un apk, ...).</summary>
        public static List<Intent> ExternalIntents { get; } = new List<Intent>();

        /// <summary>La cartella dei dati (default $HOME): shared_prefs, cache, DCIM.</summary>
        public static string DataDir => dataDirValue ?? (Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        /// <summary>La cartella delle risorse (layout/, values/): &lt;BaseDirectory&gt;/PelvoVo/Resources.</summary>
        public static string ResourceDir { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelvoVo", "Resources");
        /// <summary>La cartella degli asset: &lt;BaseDirectory&gt;/Assets.</summary>
        public static string AssetsDir { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");

        // ===================== activity =====================

        public static Activity Top { get { lock (sync) return stack.Count == 0 ? null : stack[stack.Count - 1]; } }
        public static IReadOnlyList<Activity> Stack { get { lock (sync) return stack.ToArray(); } }

        /// <summary>Avvia un'activity come il launcher di Android: OnCreate(null), OnStart, OnResume; va in cima alla pila.</summary>
        public static Activity Start(Type activityType, Intent intent = null)
        {
            intent = intent ?? new Intent();
            intent.ComponentType = activityType;
            return StartFrom(null, intent, -1);
        }

        /// <summary>Riporta lo stato iniziale per una nuova prova (pila, dialog, toast, ricevitori) e sceglie la cartella dati.</summary>
        public static void Reset(string dataDir = null)
        {
            lock (sync)
            {
                stack.Clear(); dialogs.Clear(); receivers.Clear(); ExternalIntents.Clear();
                lock (Toasts) { Toasts.Clear(); toastsShown = 0; }
                dataDirValue = dataDir;
            }
            SharedPreferences.ForgetAll();
        }

        internal static Activity StartFrom(Activity from, Intent intent, int requestCode)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            var type = intent.ComponentType;
            if (type == null) { External(intent); return null; }
            if (!typeof(Activity).IsAssignableFrom(type) || type.IsAbstract)
                throw new ActivityNotFoundException("Unable to find explicit activity class {" + type.FullName + "}; have you declared this activity in your AndroidManifest.xml?");

            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                Activity existing;
                lock (sync) existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                    foreach (var a in Stack.Reverse().TakeWhile(a => a != existing).Concat(new[] { existing }).ToList()) { a.IsFinishing = true; Complete(a, false); }
            }

            var act = (Activity)Create(type);
            act.Intent = intent;
            if (requestCode >= 0) { act.Caller = from; act.RequestCode = requestCode; }
            Activity prev = Top;
            if (prev != null && prev.state == Activity.State.Resumed) prev.PerformPause();
            lock (sync) stack.Add(act);
            try { act.PerformCreate(null); }
            catch
            {
                lock (sync) stack.Remove(act);
                act.state = Activity.State.Destroyed;
                if (prev != null && Top == prev) Activate(prev);
                throw;
            }
            if (act.IsFinishing) { Complete(act, true); return act; }
            if (Top == act) { act.PerformStart(); act.PerformResume(); }
            if (prev != null && prev != Top && prev.state == Activity.State.Paused && !prev.IsFinishing)
            {
                prev.PerformStop();
                if ((prev.Intent != null && (prev.Intent.Flags & ActivityFlags.NoHistory) != 0) || NoHistory(prev)) prev.Finish();
            }
            Layout();
            return act;
        }

        static bool NoHistory(Activity a) => ((ActivityAttribute)Attribute.GetCustomAttribute(a.GetType(), typeof(ActivityAttribute), false))?.NoHistory == true;

        static object Create(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static void External(Intent intent)
        {
            lock (sync) ExternalIntents.Add(intent);
            if (intent.Action == Intent.ActionView) Console.WriteLine("VIEW " + intent.Data + " " + intent.Type);
            else Console.WriteLine("INTENT " + intent.Action + (intent.Data != null ? " " + intent.Data : "") + (intent.Type != null ? " " + intent.Type : ""));
        }

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing || a.state == Activity.State.Destroyed) return;
            a.IsFinishing = true;
            if (a.Parent != null) { a.Parent.Finish(); return; } // finishFromChild: chiude l'activity che contiene la scheda
            bool inStack; lock (sync) inStack = stack.Contains(a);
            if (!inStack || a.state == Activity.State.Creating) return; // durante OnCreate: si chiude dopo
            Complete(a, true);
        }

        // Toglie l'activity dalla pila, consegna il risultato al chiamante, riprende quella sotto, poi OnStop/OnDestroy.
        static void Complete(Activity a, bool resumeBelow)
        {
            bool wasTop;
            Dialog[] owned;
            lock (sync)
            {
                wasTop = stack.Count > 0 && stack[stack.Count - 1] == a;
                stack.Remove(a);
                owned = dialogs.Where(d => d.OwnerActivity == a).ToArray();
            }
            foreach (var d in owned) d.Dismiss(); // la finestra se ne va con l'activity
            if (a.state == Activity.State.Resumed) a.PerformPause();
            if (a.Caller != null && a.RequestCode >= 0)
                a.Caller.PendingResults.Add(Tuple.Create(a.RequestCode, a.ResultCode, a.ResultData));
            var next = Top;
            if (wasTop && resumeBelow && next != null) Activate(next);
            if (a.state == Activity.State.Paused || a.state == Activity.State.Started) a.PerformStop();
            if (a.state != Activity.State.Destroyed) a.PerformDestroy();
            if (resumeBelow) Layout();
        }

        // Porta l'activity in primo piano: OnRestart/OnStart se ferma, i risultati attesi, OnResume.
        static void Activate(Activity a)
        {
            if (a.state == Activity.State.Stopped) { a.PerformRestart(); a.PerformStart(); }
            else if (a.state == Activity.State.Created) a.PerformStart();
            while (a.PendingResults.Count > 0)
            {
                var r = a.PendingResults[0];
                a.PendingResults.RemoveAt(0);
                a.DeliverResult(r.Item1, r.Item2, r.Item3);
            }
            if (a.state != Activity.State.Resumed && !a.IsFinishing && Top == a) a.PerformResume();
        }

        // Activity figlie (schede di un TabHost)
        internal static Activity CreateChild(Activity parent, Intent intent)
        {
            var a = (Activity)Create(intent.ComponentType);
            a.Intent = intent; a.Parent = parent;
            a.PerformCreate(null);
            a.PerformStart();
            if (parent.state == Activity.State.Resumed) a.PerformResume();
            return a;
        }

        internal static void DestroyChild(Activity a)
        {
            if (a.state == Activity.State.Resumed) a.PerformPause();
            if (a.state == Activity.State.Paused || a.state == Activity.State.Started) a.PerformStop();
            if (a.state != Activity.State.Destroyed) a.PerformDestroy();
        }

        /// <summary>Il tasto indietro: chiude il dialog in cima (se annullabile) o chiama OnBackPressed dell'activity in cima.</summary>
        public static void Back()
        {
            var d = TopDialog;
            if (d != null) { d.OnBackPressed(); return; }
            Top?.OnBackPressed();
            Layout();
        }

        // ===================== dialog e toast =====================

        public static IReadOnlyList<Dialog> Dialogs { get { lock (sync) return dialogs.ToArray(); } }

        /// <summary>Il dialog aperto più recente dell'activity in cima (o di nessuna activity), o null.</summary>
        public static Dialog TopDialog
        {
            get
            {
                var top = Top;
                lock (sync) return dialogs.LastOrDefault(d => OnScreen(d, top));
            }
        }

        // un dialog si vede se è dell'activity in cima (o di una sua scheda) o di nessuna activity
        static bool OnScreen(Dialog d, Activity top) => d.OwnerActivity == null || d.OwnerActivity == top || d.OwnerActivity.Parent == top;

        internal static void DialogShown(Dialog d) { lock (sync) { dialogs.Remove(d); dialogs.Add(d); } }
        internal static void DialogGone(Dialog d) { lock (sync) dialogs.Remove(d); }

        internal static void AddToast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Console.WriteLine("TOAST: " + text);
        }

        // ===================== broadcast =====================

        internal static Intent Register(Context c, BroadcastReceiver r, IntentFilter f)
        {
            lock (sync) receivers.Add(Tuple.Create(c, r, f));
            return null; // nessun broadcast "sticky"
        }

        internal static void Unregister(BroadcastReceiver r)
        {
            lock (sync)
                if (receivers.RemoveAll(x => x.Item2 == r) == 0)
                    throw new ArgumentException("Receiver not registered: " + r);
        }

        /// <summary>Consegna il broadcast a OnReceive dei ricevitori registrati per la sua action.</summary>
        public static void SendBroadcast(Intent intent)
        {
            Tuple<Context, BroadcastReceiver, IntentFilter>[] list;
            lock (sync) list = receivers.Where(x => x.Item3.HasAction(intent.Action)).ToArray();
            foreach (var x in list) x.Item2.OnReceive(x.Item1, intent);
        }

        // ===================== thread dell'interfaccia =====================

        static Looper looper;

        /// <summary>Fa del thread corrente il thread dell'interfaccia: Post e le continuazioni async vanno in coda e girano con RunPending.</summary>
        public static void UseLooperOnThisThread()
        {
            looper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(looper);
        }

        /// <summary>Esegue il lavoro in coda per il thread dell'interfaccia finché per quietMs non arriva altro; true se ne ha eseguito.</summary>
        public static bool RunPending(int quietMs = 50) => looper != null && looper.Run(quietMs);

        internal static void Post(Action a)
        {
            if (looper != null) looper.Post(_ => a(), null); else a();
        }

        internal static void RunOnUiThread(Action a)
        {
            if (looper == null || Thread.CurrentThread == looper.Thread) a(); else Post(a);
        }

        sealed class Looper : SynchronizationContext
        {
            readonly BlockingCollection<Tuple<SendOrPostCallback, object>> queue = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
            internal readonly Thread Thread;
            public Looper(Thread t) { Thread = t; }
            public override void Post(SendOrPostCallback d, object state) => queue.Add(Tuple.Create(d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (System.Threading.Thread.CurrentThread == Thread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    queue.Add(Tuple.Create<SendOrPostCallback, object>(s => { try { d(s); } finally { done.Set(); } }, state));
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
            public bool Run(int quietMs)
            {
                bool any = false;
                for (; queue.TryTake(out var item, quietMs); any = true) item.Item1(item.Item2);
                return any;
            }
        }

        // ===================== risorse dell'app =====================

        static Type resourceType;
        static readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        static readonly Dictionary<string, int> syntheticIds = new Dictionary<string, int>();
        static Dictionary<string, string> layoutFiles;
        static string layoutFilesDir;

        /// <summary>La classe Resource dell'app (con le classi annidate Id, Layout, Drawable, String, ...).
        /// Default: la prima classe "Resource" con un "Layout" annidato fuori da questo assembly.</summary>
        public static Type ResourceType
        {
            get
            {
                lock (names)
                {
                    if (resourceType == null)
                        resourceType = AppDomain.CurrentDomain.GetAssemblies()
                            .Where(a => a != typeof(Host).Assembly && !a.IsDynamic && !a.GlobalAssemblyCache)
                            .SelectMany(TypesOf)
                            .FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
                    return resourceType;
                }
            }
        }

        internal static IEnumerable<Type> TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static Dictionary<int, string> Table(string kind)
        {
            lock (names)
            {
                if (names.TryGetValue(kind, out var t)) return t;
                t = new Dictionary<int, string>();
                var nested = ResourceType?.GetNestedType(kind);
                if (nested != null)
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        int v = (int)(f.IsLiteral ? f.GetRawConstantValue() : f.GetValue(null));
                        if (!t.ContainsKey(v)) t[v] = f.Name;
                    }
                if (ResourceType != null) names[kind] = t;
                return t;
            }
        }

        /// <summary>Il nome della risorsa (es. kind "Id", "Layout", "Drawable", "String") dal suo valore, o null.</summary>
        public static string ResourceName(string kind, int value)
        {
            if (Table(kind).TryGetValue(value, out var n)) return n;
            if (kind == "Id")
            {
                foreach (var kv in Inflater.FrameworkIds) if (kv.Value == value) return kv.Key;
                lock (syntheticIds) foreach (var kv in syntheticIds) if (kv.Value == value) return kv.Key;
            }
            return null;
        }

        /// <summary>Il valore della risorsa dal nome (prima esatto, poi senza maiuscole/minuscole), o 0.</summary>
        public static int ResourceId(string kind, string name)
        {
            var t = Table(kind);
            foreach (var kv in t) if (kv.Value == name) return kv.Key;
            foreach (var kv in t) if (string.Equals(kv.Value, name, StringComparison.OrdinalIgnoreCase)) return kv.Key;
            return 0;
        }

        /// <summary>L'id di "@+id/nome": quello di Resource.Id, o uno nuovo se la classe non lo ha (come aapt).</summary>
        internal static int IdFor(string name)
        {
            int v = ResourceId("Id", name);
            if (v != 0) return v;
            lock (syntheticIds)
            {
                if (!syntheticIds.TryGetValue(name, out v)) syntheticIds[name] = v = 0x7f1f0000 + syntheticIds.Count;
                return v;
            }
        }

        /// <summary>L'id di una view dal nome: Resource.Id dell'app, poi android:id (text1, tabhost, ...), poi gli id nuovi dei layout.</summary>
        public static int ViewId(string name)
        {
            int v = ResourceId("Id", name);
            if (v != 0) return v;
            if (Inflater.FrameworkIds.TryGetValue(name, out v)) return v;
            lock (syntheticIds) return syntheticIds.TryGetValue(name, out v) ? v : 0;
        }

        internal static string LayoutFile(string name)
        {
            string dir = Path.Combine(ResourceDir, "layout");
            lock (names)
            {
                if (layoutFiles == null || layoutFilesDir != dir)
                {
                    layoutFilesDir = dir;
                    layoutFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (Directory.Exists(dir))
                        foreach (var f in Directory.GetFiles(dir).Where(f => f.EndsWith(".xml") || f.EndsWith(".axml")))
                            layoutFiles[Path.GetFileNameWithoutExtension(f)] = f;
                }
                return layoutFiles.TryGetValue(name, out var p) ? p : null;
            }
        }

        // ===================== layout e "show" =====================

        /// <summary>Il passo di layout di Android: gli elenchi visibili chiedono le righe all'adapter (Count, GetView),
        /// gli spinner mostrano la voce scelta e avvisano ItemSelected.</summary>
        public static void Layout()
        {
            for (int pass = 0; pass < 3; pass++)
            {
                bool any = false;
                foreach (var root in Roots()) any |= LayoutTree(root);
                if (!any) break;
            }
        }

        static IEnumerable<View> Roots()
        {
            var top = Top;
            if (top != null) yield return top.Window.DecorView;
            foreach (var d in Dialogs.Where(d => OnScreen(d, top))) yield return d.Window.DecorView;
        }

        static bool LayoutTree(View v)
        {
            if (v.Visibility == ViewStates.Gone) return false;
            bool changed = false;
            if (v is AdapterView av)
            {
                changed = av.dirty;
                if (av is AbsSpinner sp) sp.LayoutAndNotify(); else av.EnsureLayout();
            }
            if (v is ViewGroup g) foreach (var c in g.Children.ToArray()) changed |= LayoutTree(c);
            return changed;
        }

        /// <summary>Trova una view dello schermo in cima per nome di id (prima nel dialog aperto, se c'è).
        /// "lista/3/campo" è la view "campo" della riga 3 dell'elenco "lista".</summary>
        public static View FindView(string idPath)
        {
            Layout();
            var parts = idPath.Split('/');
            var dialog = TopDialog;
            // con un dialog aperto si tocca solo il dialog, come su Android
            View found = Find(dialog != null ? dialog.Window.DecorView : Top?.Window.DecorView, parts[0])
                ?? throw new ArgumentException("nessuna view '" + parts[0] + "' sullo schermo" + (dialog != null ? " (c'è un dialog aperto)" : ""));
            for (int i = 1; i + 1 < parts.Length; i += 2)
            {
                var list = found as AdapterView ?? throw new ArgumentException("'" + parts[i - 1] + "' non è un elenco");
                list.EnsureLayout();
                var row = list.GetChildAt(int.Parse(parts[i]) - list.FirstVisiblePosition) ?? throw new ArgumentException("l'elenco non ha la riga " + parts[i]);
                found = Find(row, parts[i + 1]) ?? throw new ArgumentException("la riga " + parts[i] + " non ha '" + parts[i + 1] + "'");
            }
            return found;
        }

        static View Find(View root, string name)
        {
            if (root == null) return null;
            int id = ViewId(name);
            return id == 0 ? null : root.FindViewById(id);
        }

        /// <summary>Lo schermo in testo: l'activity in cima e le sue view con id (tipo, testo, stato), le righe degli elenchi,
        /// il dialog aperto e i toast dall'ultima descrizione.</summary>
        public static string Describe()
        {
            Layout();
            var sb = new StringBuilder();
            var top = Top;
            if (top == null) sb.AppendLine("(nessuna activity)");
            else
            {
                sb.AppendLine("ACTIVITY " + top.GetType().FullName + (top.LabelText != null ? " \"" + top.LabelText + "\"" : ""));
                DescribeTree(top.Window.DecorView, sb, "  ");
            }
            foreach (var d in Dialogs.Where(d => OnScreen(d, top)))
            {
                sb.AppendLine("DIALOG " + d.GetType().Name + (d.Title != null ? " \"" + d.Title + "\"" : ""));
                var lines = new List<string>();
                d.Describe(lines);
                foreach (var l in lines) sb.AppendLine("  " + l);
                DescribeTree(d.Window.DecorView, sb, "  ");
            }
            lock (Toasts)
            {
                for (; toastsShown < Toasts.Count; toastsShown++) sb.AppendLine("TOAST: " + Toasts[toastsShown]);
            }
            return sb.ToString();
        }

        static string IdName(View v) => v.Id == View.NoId ? null : ResourceName("Id", v.Id);

        static string State(View v)
        {
            var s = new List<string>();
            if (v is CompoundButton cb) s.Add(cb.Checked ? "[x]" : "[ ]");
            if (v is TextView t && (t.Text.Length > 0 || IdName(v) != null)) s.Add(Quote(t.Text));
            if (v is EditText e && e.Text.Length == 0 && !string.IsNullOrEmpty(e.Hint)) s.Add("hint=" + Quote(e.Hint));
            if (v is ImageView iv && iv.ImageResource != 0) s.Add("img=" + (ResourceName("Drawable", iv.ImageResource) ?? ResourceName("Mipmap", iv.ImageResource) ?? iv.ImageResource.ToString()));
            if (v.Selected) s.Add("selezionato");
            if (!v.Enabled) s.Add("disabilitato");
            if (v.Visibility == ViewStates.Invisible) s.Add("invisibile");
            if (v.Visibility == ViewStates.Gone) s.Add("nascosto");
            return string.Join(" ", s);
        }

        static string Quote(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

        static void DescribeTree(View parent, StringBuilder sb, string indent)
        {
            if (!(parent is ViewGroup g)) return;
            foreach (var v in g.Children.ToArray())
            {
                string name = IdName(v);
                bool text = v is TextView tv && tv.Text.Length > 0;
                bool line = name != null || text;
                if (line) sb.AppendLine(indent + (name ?? "-") + " " + v.GetType().Name + (State(v) is var st && st.Length > 0 ? " " + st : ""));
                if (v.Visibility != ViewStates.Visible) continue; // il contenuto di una view nascosta non si vede
                if (v is AbsListView lv)
                {
                    sb.AppendLine(indent + "  (" + lv.Count + " righe)");
                    for (int i = 0; i < lv.ChildCount; i++) sb.AppendLine(indent + "  [" + (lv.FirstVisiblePosition + i) + "] " + Row(lv.GetChildAt(i)));
                }
                else if (v is AbsSpinner sp && sp.Adapter != null)
                {
                    for (int i = 0; i < sp.Adapter.Count; i++)
                        sb.AppendLine(indent + "  " + (i == sp.SelectedItemPosition ? "*" : " ") + "[" + i + "] " + Row(sp.Adapter.GetDropDownView(i, null, sp)));
                }
                else if (v is AndroidX.RecyclerView.Widget.RecyclerView rv)
                {
                    int i = 0;
                    foreach (var row in rv.BuildRows()) sb.AppendLine(indent + "  [" + i++ + "] " + Row(row));
                }
                else DescribeTree(v, sb, line ? indent + "  " : indent);
            }
        }

        // Una riga d'elenco: i campi con id (nome=valore) e i testi senza id
        static string Row(View row)
        {
            var parts = new List<string>();
            void Walk(View v)
            {
                if (v.Visibility == ViewStates.Gone) return;
                string name = IdName(v), st = null;
                if (v is CompoundButton cb) st = (cb.Checked ? "[x]" : "[ ]") + (cb.Text.Length > 0 ? Quote(cb.Text) : "");
                else if (v is TextView t && (t.Text.Length > 0 || name != null)) st = Quote(t.Text);
                else if (v is ImageView iv && iv.ImageResource != 0 && name != null) st = "img:" + ResourceName("Drawable", iv.ImageResource);
                if (st != null) parts.Add(name != null ? name + "=" + st : st);
                if (v is ViewGroup g) foreach (var c in g.Children) Walk(c);
            }
            Walk(row);
            return string.Join(" ", parts);
        }
    }
}
