/*
 * Shows a list of Righe_Documenti rows in an Android list, one RighedocumentoRow layout per item,
 * with description, quantity, unit, price, five discounts, taxable amount and gift field. The base
 * ArrayAdapter holds the list and supplies GetItem. GetView reuses the recycled view it is given,
 * or inflates a new one, then writes every field into it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Graphics;

namespace IxteNia.DefinizioneTipi
{
    class Cl_Stile_RigaRighe_Document: ArrayAdapter<Righe_Documenti>
    {
        /// <summary>
        /// Kept so GetView can reach the activity's LayoutInflater.
        /// </summary>
        Activity context;
        /// <summary>
        /// SimpleListItem1 goes to the base only, since GetView inflates its own layout.
        /// </summary>
        public Cl_Stile_RigaRighe_Document(Activity context, IList<Righe_Documenti> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.RighedocumentoRow, null);
            Righe_Documenti rr = GetItem(position);
            convertView.FindViewById<TextView>(Resource.Id.descrizione).Text =rr.Descrizione_Articolo;
            // The "0" format prints no decimals, so 2.7 shows as "3".
            convertView.FindViewById<TextView>(Resource.Id.Quantita).Text =string.Format("{0:0}", rr.Quantita);
            convertView.FindViewById<TextView>(Resource.Id.UV).Text = rr.UV;
            convertView.FindViewById<TextView>(Resource.Id.cpz).Text = rr.QxC.ToString();
            // Two decimals, so 3.456 shows as "3.46".
            convertView.FindViewById<TextView>(Resource.Id.PrzUnitarioa).Text = string.Format("{0:0.00}", rr.Prezzo);
            convertView.FindViewById<TextView>(Resource.Id.scontoP1).Text = string.Format("{0:0.00}", rr.scontoP1);
            convertView.FindViewById<TextView>(Resource.Id.scontoP2).Text = string.Format("{0:0.00}", rr.scontoP2);
            convertView.FindViewById<TextView>(Resource.Id.scontoP3).Text = string.Format("{0:0.00}", rr.scontoP3);
            convertView.FindViewById<TextView>(Resource.Id.scontoP4).Text = string.Format("{0:0.00}", rr.scontoP4);
            convertView.FindViewById<TextView>(Resource.Id.scontoP5).Text = string.Format("{0:0.00}", rr.scontoP5);
            convertView.FindViewById<TextView>(Resource.Id.totImponibile).Text = string.Format("{0:0.00}", rr.Imponibile);
            convertView.FindViewById<TextView>(Resource.Id.omaggio).Text=rr.Omaggio;

            rr = null;
            return convertView;

        }
    }
}
