/*
 * Binds each price-list entry to a Righe_elenco_listini row, showing the list code, the price and
 * four discounts with two decimals, and the qxc value with none.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    class cl_Riga_Listini : ArrayAdapter<TableItem_Listini>
    {
        private Activity context;
        public cl_Riga_Listini(Activity context, IList<TableItem_Listini> objects)
            : base(context, Android.Resource.Id.Text1, objects)
        {
            this.context = context;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(IxteNia.Resource.Layout.Righe_elenco_listini, null);
            }
            // Each bind overwrites every field, so a recycled view shows nothing left over from
            // another entry.
            TableItem_Listini t = GetItem(position);
            convertView.FindViewById<TextView>(Resource.Id.Codice_lst).Text = t.CodiceListino;
            // f2 rounds to two decimals, so a price of 3.456 is shown as "3.46" with the culture's
            // decimal separator.
            convertView.FindViewById<TextView>(Resource.Id.DL_L_PrzLst).Text = string.Format("{0:f2}", t.Prezzo);
            convertView.FindViewById<TextView>(Resource.Id.DL_L_Sc1).Text = string.Format("{0:f2}", t.Sconto1);
            convertView.FindViewById<TextView>(Resource.Id.DL_L_Sc2).Text = string.Format("{0:f2}", t.Sconto2);
            convertView.FindViewById<TextView>(Resource.Id.DL_L_Sc3).Text = string.Format("{0:f2}", t.Sconto3);
            convertView.FindViewById<TextView>(Resource.Id.DL_L_Sc4).Text = string.Format("{0:f2}", t.Sconto4);
            // The qxc value is shown with no decimals in the view with id DL_L_PrzLstScont.
            convertView.FindViewById<TextView>(Resource.Id.DL_L_PrzLstScont).Text = string.Format("{0:f0}", t.qxc);
            t = null;
            return convertView;
        }
    }
}
