// Stand-in dell'host Android (non è Android): il launcher.
// Avvia l'activity [Activity(MainLauncher = true)] dell'assembly IxteNia (o quella scritta sulla riga di comando),
// poi legge da stdin un'azione dell'utente per riga e la esegue sullo schermo in cima:
//   tap ID | type ID TESTO | pick ID POSIZIONE | check ID | key ID TASTO | dialog PULSANTE-O-VOCE | back | show
// ID è il nome in Resource.Id ("lista/3/campo" = il campo della riga 3 dell'elenco). Righe vuote e "#..." si saltano.
// Un errore stampa "ERRORE: ..." e si va avanti; alla fine dell'input lascia finire il lavoro avviato dall'app
// (al più 60 secondi) ed esce con 0. HOME è la cartella dei dati.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.UseLooperOnThisThread();
            // la lingua del dispositivo: l'app è scritta per un Android in italiano (date dd/MM/yyyy, virgola decimale)
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            // la cartella di lavoro è quella dell'app installata (l'app apre "./Assets/..." con percorsi relativi)
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var app = Assembly.Load("IxteNia");
            try
            {
                var type = args.Length > 0 ? Named(app, args[0]) : MainLauncher(app);
                Host.Start(type);
            }
            catch (Exception e) { Error(e); }
            Host.RunPending();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // prima il lavoro accodato nel frattempo dai thread dell'app (es. il log della trasmissione)
                try { Host.RunPending(); Host.Layout(); Perform(line); }
                catch (Exception e) { Error(e); }
                try { Host.RunPending(); Host.Layout(); }
                catch (Exception e) { Error(e); }
            }

            // fine dell'input: prima di uscire finisce il lavoro avviato dall'app (es. la stampa, in un task che scrive
            // sul Bluetooth, e quel che poi accoda), al più per 60 secondi; i suoi thread in primo piano li aspetta il runtime
            var fine = DateTime.Now.AddSeconds(60);
            new Thread(() => { Thread.Sleep(60000); Console.Out.Flush(); Environment.Exit(0); }) { IsBackground = true }.Start();
            while (DateTime.Now < fine)
            {
                bool occupato = PoolOccupato(); // prima: ciò che un task accoda lo accoda prima di liberare il thread
                try { if (!Host.RunPending() && !occupato) break; Host.Layout(); }
                catch (Exception e) { Error(e); }
            }
            Console.Out.Flush();
            return 0;
        }

        static bool PoolOccupato()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int liberi, out _);
            return liberi < max;
        }

        static void Error(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("ERRORE: " + e.Message + " (" + e.GetType().Name + ")");
        }

        static Type[] TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        static Type MainLauncher(Assembly app)
            => TypesOf(app).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                   && ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute), false))?.MainLauncher == true)
               ?? throw new InvalidOperationException("nessuna activity con [Activity(MainLauncher = true)] in " + app.GetName().Name);

        static Type Named(Assembly app, string name)
        {
            var acts = TypesOf(app).Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return acts.FirstOrDefault(t => t.FullName == name || t.FullName.Replace('+', '.') == name)
                ?? acts.FirstOrDefault(t => t.Name == name)
                ?? acts.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("nessuna activity '" + name + "' in " + app.GetName().Name);
        }

        static void Perform(string line)
        {
            var p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = p[0].ToLowerInvariant();
            string Arg(int i) => p.Length > i ? p[i] : throw new ArgumentException("manca un argomento: " + line);
            switch (verb)
            {
                case "show": Console.Write(Host.Describe()); break;
                case "back": Host.Back(); break;
                case "tap": Tap(Usable(Arg(1))); break;
                case "type":
                    {
                        var v = Usable(Arg(1)) as EditText ?? throw new ArgumentException(p[1] + " non è un campo modificabile (EditText)");
                        v.RequestFocus();
                        v.Text = p.Length > 2 ? p[2] : "";
                        v.SetSelection(v.Length());
                        break;
                    }
                case "check":
                    {
                        var v = Usable(Arg(1)) as CompoundButton ?? throw new ArgumentException(p[1] + " non è una casella (CheckBox/ToggleButton/RadioButton)");
                        v.PerformClick();
                        break;
                    }
                case "pick": Pick(Usable(Arg(1)), Arg(2)); break;
                case "key":
                    {
                        var v = Usable(Arg(1));
                        var code = (Keycode)Enum.Parse(typeof(Keycode), Arg(2), true);
                        if (!v.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, code))) v.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, code));
                        break;
                    }
                case "dialog": DialogAction(line.Substring(p[0].Length).Trim()); break;
                default: throw new ArgumentException("azione sconosciuta '" + p[0] + "' (tap, type, pick, check, key, dialog, back, show)");
            }
        }

        // La view per nome, se l'utente la può toccare: visibile e abilitata
        static View Usable(string id)
        {
            var v = Host.FindView(id);
            if (!v.IsShown) throw new InvalidOperationException(id + " non è visibile");
            if (!v.Enabled) throw new InvalidOperationException(id + " non è abilitato");
            return v;
        }

        // Un tocco: prima il listener Touch (giù, su); se non lo consuma, il click; in una riga senza click, il click sulla riga
        static void Tap(View v)
        {
            bool touched = v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down));
            touched |= v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up));
            if (touched || v.PerformClick()) return;
            for (View c = v; c.Parent is ViewGroup parent; c = parent)
                if (parent is AdapterView list && !(list is AbsSpinner))
                {
                    list.PerformItemClick(c, list.GetPositionForView(c), list.GetItemIdAtPosition(list.GetPositionForView(c)));
                    return;
                }
            Console.WriteLine("(il tocco non ha effetto: nessun listener)");
        }

        static void Pick(View v, string what)
        {
            switch (v)
            {
                case AbsListView list:
                    if (!list.PerformItemClick(Position(list, what))) Console.WriteLine("(il tocco non ha effetto: nessun listener)");
                    break;
                case AbsSpinner spinner: spinner.SetSelection(Position(spinner, what)); break;
                case AndroidX.RecyclerView.Widget.RecyclerView rv: rv.PerformItemClick(int.Parse(what)); break;
                case TabHost tabs: tabs.CurrentTab = int.Parse(what); break;
                case TabWidget widget when widget.Parent is ViewGroup g:
                    var host = widget.Parent as TabHost ?? g.Parent as TabHost ?? throw new ArgumentException("TabWidget fuori da un TabHost");
                    host.CurrentTab = int.Parse(what);
                    break;
                default: throw new ArgumentException(v.GetType().Name + " non è un elenco, uno spinner o un TabHost");
            }
        }

        // Un numero di riga, o il testo (anche parziale) di una riga
        static int Position(AdapterView list, string what)
        {
            if (int.TryParse(what, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return n;
            for (int i = 0; i < list.Count; i++)
            {
                var row = list is AbsSpinner s ? s.Adapter.GetDropDownView(i, null, s) : list.GetChildAt(i - list.FirstVisiblePosition);
                if (row != null && Texts(row).Any(t => t.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)) return i;
            }
            throw new ArgumentException("nessuna riga con '" + what + "'");
        }

        static System.Collections.Generic.IEnumerable<string> Texts(View v)
        {
            if (v is TextView t) yield return t.Text;
            if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) foreach (var s in Texts(g.GetChildAt(i))) yield return s;
        }

        static void DialogAction(string what)
        {
            var d = Host.TopDialog ?? throw new InvalidOperationException("nessun dialog aperto");
            var ad = d as AlertDialog ?? throw new InvalidOperationException("il dialog " + d.GetType().Name + " non ha pulsanti: usare tap/type sulle sue view");
            if (ad is DatePickerDialog dp && TryDate(what, out var date)) { dp.UpdateDate(date); dp.PressButton((int)Android.Content.DialogButtonType.Positive); return; }
            if (Enum.TryParse<Android.Content.DialogButtonType>(what, true, out var which) && Enum.IsDefined(typeof(Android.Content.DialogButtonType), which)
                && !int.TryParse(what, out _)) { ad.PressButton((int)which); return; }
            var buttons = new[] { -1, -2, -3 }.Select(w => Tuple.Create(w, ad.GetButton(w))).Where(b => b.Item2 != null).ToList();
            foreach (var b in buttons)
                if (string.Equals(b.Item2.Text.Trim(), what, StringComparison.OrdinalIgnoreCase)) { ad.PressButton(b.Item1); return; }
            if (ad.ItemTexts != null)
            {
                if (int.TryParse(what, out int i)) { ad.PressItem(i); return; }
                int k = ad.ItemTexts.ToList().FindIndex(s => string.Equals(s, what, StringComparison.OrdinalIgnoreCase));
                if (k >= 0) { ad.PressItem(k); return; }
            }
            throw new ArgumentException("il dialog non ha '" + what + "' (pulsanti: " + string.Join(", ", buttons.Select(b => "\"" + b.Item2.Text + "\"")) + ")");
        }

        static bool TryDate(string s, out DateTime d)
            => DateTime.TryParseExact(s, new[] { "yyyy-MM-dd", "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
    }
}
