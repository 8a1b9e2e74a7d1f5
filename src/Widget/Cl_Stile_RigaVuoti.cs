/*
 * Builds one ListView row per ClientiVuoti record: its description, the Saldocasse and
 * Saldobottiglie balances as whole numbers, and the Cauzionicasse, Cauzionibottiglie and Totale
 * amounts with two decimals.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    class Cl_Stile_RigaVuoti : ArrayAdapter<ClientiVuoti>
    {
        Activity context;
        public Cl_Stile_RigaVuoti(Activity context, IList<ClientiVuoti> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)

                convertView = context.LayoutInflater.Inflate(Resource.Layout.Cl_Stile_RigaVuoti, null);
            var clientiVuoti = this.GetItem(position);

            convertView.FindViewById<TextView>(Resource.Id.DescrizioneVuoto).Text = clientiVuoti.Descrizione_vuoto;
            // {0:0} drops decimals by rounding, so 3.5 shows as "4", while whole values show
            // unchanged.
            convertView.FindViewById<TextView>(Resource.Id.SaldoQtaCasse).Text = string.Format("{0:0}", clientiVuoti.Saldocasse);
            convertView.FindViewById<TextView>(Resource.Id.SaldoQtaBottiglie).Text = string.Format("{0:0}", clientiVuoti.Saldobottiglie);
            convertView.FindViewById<TextView>(Resource.Id.SaldoCauzioniCasse).Text = string.Format("{0:0.00}", clientiVuoti.Cauzionicasse);
            convertView.FindViewById<TextView>(Resource.Id.SaldoCauzioniBottiglie).Text = string.Format("{0:0.00}", clientiVuoti.Cauzionibottiglie);
            // Totale is shown as stored, not summed from the two amounts above.
            convertView.FindViewById<TextView>(Resource.Id.SaldoCauzioniTotale).Text = string.Format("{0:0.00}", clientiVuoti.Totale);

            clientiVuoti = null;

            return convertView;

        }
    }
}
