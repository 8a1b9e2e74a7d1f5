// Stand-in di AndroidX.RecyclerView.Widget per l'host Android: adapter, view holder e righe costruite su richiesta (BuildRows).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter _adapter;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public virtual void SetAdapter(Adapter adapter) { _adapter = adapter; }
        /// <summary>
        /// The layout manager is discarded, unlike RecyclerView, which uses it to lay out the rows.
        /// </summary>
        public virtual void SetLayoutManager(LayoutManager layout) { }

        // Le righe come le mostra Android: un holder per posizione, creato e legato dall'adapter
        public IEnumerable<View> BuildRows()
        {
            // Nothing is recycled: each call creates and binds a fresh holder for every position,
            // so a long list gets one view per item.
            var rows = new List<View>();
            for (int i = 0; _adapter != null && i < _adapter.ItemCount; i++)
                rows.Add(BuildHolder(i).ItemView);
            return rows;
        }

        public void PerformItemClick(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.ItemCount)
                throw new ArgumentOutOfRangeException(nameof(position));
            BuildHolder(position).ItemView.PerformClick();
        }

        ViewHolder BuildHolder(int position)
        {
            var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
            holder.AdapterPosition = position;
            _adapter.OnBindViewHolder(holder, position);
            return holder;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter() { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;

            // Le righe si ricostruiscono a ogni BuildRows: le notifiche non hanno altro da fare
            public void NotifyDataSetChanged() { }
            public void NotifyItemChanged(int position) { }
            public void NotifyItemInserted(int position) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentException("itemView may not be null"); }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }
}
