// Stand-in dell'host Android (non è Android): adapter e viste a elenco (ListView, Spinner).
// Le righe si costruiscono come fa Android quando l'elenco viene mostrato: Count e GetView dell'adapter,
// al passo di layout (Host.Layout) o quando servono (PerformItemClick, Describe).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IDisposable
    {
        int Count { get; }
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Android.Runtime.JavaObject.Wrap(this[position]);
    }

    public abstract class ArrayAdapter : BaseAdapter
    {
        protected ArrayAdapter() { }
        internal abstract object ItemAt(int position);
        public override Java.Lang.Object GetItem(int position) => Android.Runtime.JavaObject.Wrap(ItemAt(position));
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly Context context;
        readonly int resource, fieldId;
        readonly List<T> objects;

        public ArrayAdapter(Context context, int resource, IList<T> objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : this(context, resource, textViewResourceId, (IList<T>)objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
        {
            this.context = context; this.resource = resource; fieldId = textViewResourceId;
            this.objects = new List<T>(objects ?? new List<T>()); // Xamarin copia l'elenco in una java.util.ArrayList
        }

        public override int Count => objects.Count;
        public new T GetItem(int position) => objects[position];
        internal override object ItemAt(int position) => objects[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, resource);

        // Come ArrayAdapter.createViewFromResource: il testo della riga è item.ToString()
        View Bind(int position, View convertView, ViewGroup parent, int res)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(res, parent, false);
            TextView text;
            if (fieldId == 0)
                text = view as TextView ?? throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            else
                text = view.FindViewById(fieldId) as TextView ?? throw new InvalidOperationException("Failed to find view with ID " + fieldId + " in item layout");
            object item = GetItem(position);
            text.Text = item?.ToString() ?? "null";
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        internal bool dirty = true;
        bool laying;

        protected AdapterView(Context c) : base(c) { }
        protected AdapterView(Context c, IAttributeSet a) : base(c, a) { }

        internal abstract IAdapter RawAdapter { get; }
        public int Count => RawAdapter?.Count ?? 0;
        /// <summary>
        /// Always 0 in this stub, since every row is laid out; on Android it is the first row on
        /// screen after scrolling.
        /// </summary>
        public virtual int FirstVisiblePosition => 0;
        public virtual int LastVisiblePosition => FirstVisiblePosition + ChildCount - 1;
        public long GetItemIdAtPosition(int position) => RawAdapter == null || position < 0 ? long.MinValue : RawAdapter.GetItemId(position);

        /// <summary>La posizione della riga che contiene la view (come getPositionForView), o InvalidPosition.</summary>
        public int GetPositionForView(View view)
        {
            for (View v = view; v != null; v = v.ParentGroup)
                if (v.ParentGroup == this) { int i = Children.IndexOf(v); return i < 0 ? InvalidPosition : FirstVisiblePosition + i; }
            return InvalidPosition;
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>Come performItemClick: chiama il listener ItemClick con la riga.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(view, position));
            return true;
        }

        /// <summary>Click sulla riga <paramref name="position"/> come lo fa l'utente: la riga è quella mostrata.</summary>
        public bool PerformItemClick(int position)
        {
            EnsureLayout();
            if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException(nameof(position), "riga " + position + " di " + Count);
            var row = GetChildAt(position - FirstVisiblePosition);
            return PerformItemClick(row, position, RawAdapter.GetItemId(position));
        }

        internal void RaiseItemSelected(int position)
        {
            if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
        }

        /// <summary>Costruisce le righe se l'adapter è cambiato (il passo di layout di Android).</summary>
        internal void EnsureLayout()
        {
            if (!dirty || laying) return;
            laying = true;
            try { dirty = false; LayoutRows(); }
            finally { laying = false; }
        }

        internal abstract void LayoutRows();

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position) { View = view; Position = position; }
            public View View { get; }
            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        protected AdapterView(Context c) : base(c) { }
        protected AdapterView(Context c, IAttributeSet a) : base(c, a) { }
        public virtual T Adapter
        {
            get => adapter;
            set { adapter = value; dirty = true; RemoveAllViews(); OnAdapterSet(); } // come resetList() di Android
        }
        internal virtual void OnAdapterSet() { }
        internal override IAdapter RawAdapter => adapter;
    }

    /// <summary>Elenco a scorrimento: tutte le righe sono "visibili" (lo schermo del stand-in non ha altezza).</summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context c) : base(c) { }
        protected AbsListView(Context c, IAttributeSet a) : base(c, a) { }
        public bool FastScrollEnabled { get; set; }
        public bool TextFilterEnabled { get; set; }
        /// <summary>
        /// Does nothing in this stub; on Android ListView.setSelection selects that row and scrolls
        /// to it.
        /// </summary>
        public void SetSelection(int position) { }

        readonly List<int> rowTypes = new List<int>();

        /// <summary>
        /// Builds a child for every adapter position, not just those that fit on screen as Android
        /// does. Only the old view at the same position is offered for reuse, and only when its
        /// view type matches.
        /// </summary>
        internal override void LayoutRows()
        {
            var old = Children.ToList();
            RemoveAllViews();
            var a = Adapter;
            int n = a?.Count ?? 0;
            var types = new List<int>();
            for (int i = 0; i < n; i++)
            {
                // riciclo: la riga vecchia della stessa posizione, se è dello stesso tipo
                int type = a.GetItemViewType(i);
                var convert = i < old.Count && i < rowTypes.Count && rowTypes[i] == type ? old[i] : null;
                var row = a.GetView(i, convert, this) ?? throw new InvalidOperationException("Adapter.GetView(" + i + ") returned null");
                if (row.Parent is ViewGroup p) p.RemoveView(row);
                AddView(row);
                types.Add(type);
            }
            rowTypes.Clear(); rowTypes.AddRange(types);
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context c) : base(c) { }
        public ListView(Context c, IAttributeSet a) : base(c, a) { }
        /// <summary>
        /// defStyle is ignored in this stub, while Android applies that style to the view.
        /// </summary>
        public ListView(Context c, IAttributeSet a, int defStyle) : base(c, a) { }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        int selected = InvalidPosition, notified = InvalidPosition;
        protected AbsSpinner(Context c) : base(c) { }
        protected AbsSpinner(Context c, IAttributeSet a) : base(c, a) { }

        public int SelectedItemPosition => selected;

        internal override void OnAdapterSet() { selected = Adapter != null && Adapter.Count > 0 ? 0 : InvalidPosition; notified = InvalidPosition; }

        /// <summary>Sceglie la voce e avvisa ItemSelected se è cambiata.</summary>
        public void SetSelection(int position) => SetSelection(position, false);
        public void SetSelection(int position, bool animate)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) return;
            if (selected != position) dirty = true;
            selected = position;
            EnsureLayout();
            Notify();
        }

        void Notify()
        {
            if (notified == selected) return;
            notified = selected;
            RaiseItemSelected(selected);
        }

        // Lo spinner mostra la sola voce scelta; alla prima comparsa Android avvisa ItemSelected
        internal override void LayoutRows()
        {
            var old = ChildCount > 0 ? GetChildAt(0) : null;
            RemoveAllViews();
            if (Adapter == null || Adapter.Count == 0) { selected = InvalidPosition; return; }
            if (selected < 0 || selected >= Adapter.Count) selected = 0;
            var v = Adapter.GetView(selected, old, this);
            if (v.Parent is ViewGroup p) p.RemoveView(v);
            AddView(v);
        }

        internal void LayoutAndNotify() { EnsureLayout(); if (Adapter != null) Notify(); }

        /// <summary>
        /// Here the error comes when a click is performed and subscribing to ItemClick is accepted;
        /// on Android it is Spinner.setOnItemClickListener that throws.
        /// </summary>
        public override bool PerformItemClick(View view, int position, long id)
            => throw new InvalidOperationException("setOnItemClickListener cannot be used with a spinner.");
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context c) : base(c) { }
        public Spinner(Context c, IAttributeSet a) : base(c, a) { }
        public Spinner(Context c, IAttributeSet a, int defStyle) : base(c, a) { }
    }
}
