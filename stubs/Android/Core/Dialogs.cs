// Stand-in dell'host Android (non è Android): Dialog, AlertDialog (+Builder), DatePickerDialog, ProgressDialog.
// Un dialog mostrato sta in Host.Dialogs finché non viene chiuso; i pulsanti si premono con PressButton/PressItem.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool created;
        Window window;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        /// <summary>L'Activity a cui appartiene (null se creato con un Context che non è un'Activity).</summary>
        public Activity OwnerActivity => Context as Activity;
        public Window Window => window ?? (window = new Window(Context));
        public bool IsShowing { get; private set; }
        public string Title { get; private set; }
        public bool Cancelable { get; private set; } = true;

        public virtual void SetTitle(string title) => Title = title;
        public void SetTitle(int titleId) => SetTitle(Context.Resources.GetString(titleId));
        public void SetCancelable(bool flag) => Cancelable = flag;
        public View FindViewById(int id) { EnsureCreated(); return Window.FindViewById(id); }
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        internal void EnsureCreated() { if (!created) { created = true; OnCreate(null); } }

        public virtual void Show()
        {
            if (IsShowing) return;
            // Android throws WindowManager.BadTokenException in this case; this stub throws
            // InvalidOperationException with the same message.
            if (OwnerActivity != null && (OwnerActivity.IsFinishing || OwnerActivity.IsDestroyed))
                throw new InvalidOperationException("Unable to add window -- token is not valid; is your activity running?");
            EnsureCreated();
            OnStart();
            IsShowing = true;
            Host.DialogShown(this);
        }

        public virtual void Hide()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.DialogGone(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.DialogGone(this);
            OnStop();
        }

        /// <summary>
        /// Only dismisses in this stub; Android also notifies the cancel listener before
        /// dismissing.
        /// </summary>
        public virtual void Cancel() => Dismiss();

        /// <summary>Il tasto indietro: chiude il dialog se è annullabile.</summary>
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        /// <summary>Descrizione per "show": titolo, testo, pulsanti, voci (le sottoclassi aggiungono il loro).</summary>
        internal virtual void Describe(List<string> lines) { }
    }

    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;

        public AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }
        /// <summary>Le voci dell'elenco (SetItems), o null.</summary>
        public IReadOnlyList<string> ItemTexts => Items;

        public void SetMessage(string message) => Message = message;
        /// <summary>
        /// The icon is ignored in this stub, while Android shows it beside the title.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetView(View view) => Window.SetContentView(view);

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = Tuple.Create(text, handler);
        /// <summary>setButton(text, listener) di Android: è il pulsante positivo.</summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);

        /// <summary>Il pulsante (come Button) se il dialog è mostrato e il pulsante c'è.</summary>
        public Button GetButton(int whichButton)
        {
            if (!Buttons.TryGetValue(whichButton, out var b)) return null;
            // A new Button is built on every call, whether or not the dialog is showing, unlike
            // Android, which returns the dialog's own button; changes such as Enabled on it do not
            // reach the dialog.
            var btn = new Button(Context) { Text = b.Item1 };
            btn.Click += (s, e) => PressButton(whichButton);
            return btn;
        }

        /// <summary>Preme un pulsante: chiama il suo handler e chiude il dialog, come Android.</summary>
        public void PressButton(int whichButton)
        {
            if (!Buttons.TryGetValue(whichButton, out var b)) throw new ArgumentException("il dialog non ha il pulsante " + (DialogButtonType)whichButton);
            b.Item2?.Invoke(this, new DialogClickEventArgs(whichButton));
            Dismiss();
        }

        /// <summary>Sceglie la voce <paramref name="which"/> dell'elenco: handler, poi chiusura.</summary>
        public void PressItem(int which)
        {
            if (Items == null || which < 0 || which >= Items.Length) throw new ArgumentOutOfRangeException(nameof(which), "voce " + which);
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal override void Describe(List<string> lines)
        {
            if (Message != null) lines.Add("messaggio: \"" + Message + "\"");
            foreach (var kv in Buttons.OrderBy(k => -k.Key))
                lines.Add("pulsante " + ((DialogButtonType)kv.Key).ToString().ToLowerInvariant() + ": \"" + kv.Value.Item1 + "\"");
            if (Items != null) for (int i = 0; i < Items.Length; i++) lines.Add("voce [" + i + "] \"" + Items[i] + "\"");
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            bool cancelable = true;
            string[] items;
            EventHandler<DialogClickEventArgs> itemsHandler;
            readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context) { this.context = context; }

            string Str(int id) => context.Resources.GetString(id);
            public Builder SetTitle(string t) { title = t; return this; }
            public Builder SetMessage(string m) { message = m; return this; }
            /// <summary>
            /// The icon is dropped in this stub, while Android's builder shows it in the dialog
            /// title.
            /// </summary>
            public Builder SetIcon(int resId) => this;
            public Builder SetView(View v) { view = v; return this; }
            public Builder SetCancelable(bool c) { cancelable = c; return this; }
            Builder Btn(DialogButtonType t, string text, EventHandler<DialogClickEventArgs> h) { buttons[(int)t] = Tuple.Create(text, h); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogButtonType.Positive, text, h);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> h) => Btn(DialogButtonType.Positive, Str(textId), h);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogButtonType.Negative, text, h);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogButtonType.Neutral, text, h);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> h) => Btn(DialogButtonType.Neutral, Str(textId), h);
            public Builder SetItems(string[] its, EventHandler<DialogClickEventArgs> h) { items = its; itemsHandler = h; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context);
                if (title != null) d.SetTitle(title);
                d.SetMessage(message);
                if (view != null) d.SetView(view);
                d.SetCancelable(cancelable);
                foreach (var kv in buttons) d.Buttons[kv.Key] = kv.Value;
                d.Items = items; d.ItemsHandler = itemsHandler;
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callback;

        /// <summary>Come Android: monthOfYear parte da 0.</summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            callback = callBack;
            Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => callback?.Invoke(this, new DateSetEventArgs(Date)));
            SetButton((int)DialogButtonType.Negative, "Annulla", null);
        }

        /// <summary>La data sul selettore.</summary>
        public DateTime Date { get; private set; }
        public void UpdateDate(DateTime date) => Date = date.Date;

        internal override void Describe(List<string> lines)
        {
            lines.Add("data: " + Date.ToString("yyyy-MM-dd"));
            base.Describe(lines);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }
}
