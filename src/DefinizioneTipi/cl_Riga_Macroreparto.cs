/*
 * Binds each macro-department entry to a Righe_macroreparti row, showing its description and its
 * macro, department and sub-department codes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    class cl_Riga_Macroreparto : ArrayAdapter<TableItem_Macroreparti>
    {
        private Activity context;
        public cl_Riga_Macroreparto(Activity context, IList<TableItem_Macroreparti> objects)
            : base(context, Android.Resource.Id.Text1, objects)
        {
            this.context = context;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(IxteNia.Resource.Layout.Righe_macroreparti, null);
            }
            TableItem_Macroreparti t = GetItem(position);
            TextView pp = convertView.FindViewById<TextView>(Resource.Id.DL_N_Descrizione);
            // The four fields are written only when the layout contains the description view.
            // Otherwise the view is returned without being filled.
            if (convertView.FindViewById<TextView>(Resource.Id.DL_N_Descrizione) != null)
            {
                // The three code views are not null-checked, so the layout must contain them
                // whenever it contains the description view.
                convertView.FindViewById<TextView>(Resource.Id.DL_N_Descrizione).Text = t.Descrizione;
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceMacro).Text = t.Codicemacro;
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceReparto).Text = t.Codicereparto;
                convertView.FindViewById<TextView>(Resource.Id.DL_N_CodiceSottoreparto).Text = t.Codicesottoreparto;
            }
            t = null;
            return convertView;
        }
    }
}
