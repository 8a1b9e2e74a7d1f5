/*
 * Binds the same entry type as cl_Riga_Macroreparto to Righe_reparti rows, putting the description
 * in DL_Nome_Articolo along with the macro, department and sub-department codes. Each code view is
 * checked separately, so the layout may leave out any of them.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    class cl_Riga_Reparto : ArrayAdapter<TableItem_Macroreparti>
    {
        private Activity context;
        public cl_Riga_Reparto(Activity context, IList<TableItem_Macroreparti> objects)
            : base(context, Android.Resource.Id.Text1, objects)
        {
            this.context = context;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(IxteNia.Resource.Layout.Righe_reparti, null);
            }
            // The position must be within the adapter's list, because GetItem is called before any
            // view check.
            TableItem_Macroreparti t = GetItem(position);
            TextView tv = convertView.FindViewById<TextView>(Resource.Id.DL_Nome_Articolo);
            
            // If the inflated layout has no DL_Nome_Articolo view, null is returned in place of a
            // row view.
            if (convertView.FindViewById<TextView>(Resource.Id.DL_Nome_Articolo) == null) return null;
            if (convertView.FindViewById<TextView>(Resource.Id.DL_Nome_Articolo) != null)
                {
                convertView.FindViewById<TextView>(Resource.Id.DL_Nome_Articolo).Text = t.Descrizione;
            }
            // Each optional code view is written only when the layout contains it. A missing view
            // is skipped, and any text in a recycled view stays as it was.
            if (convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceMacro) != null)
            {
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceMacro).Text = t.Codicemacro;
            }
            if (convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceReparto) != null)
            {
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceReparto).Text = t.Codicereparto;
            }
            if (convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceSottoreparto) != null)
            {
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceSottoreparto).Text = t.Codicesottoreparto;
            }
            t = null;
            return convertView;
        }
    }
}
