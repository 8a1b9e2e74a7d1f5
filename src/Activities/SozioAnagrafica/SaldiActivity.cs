/*
 * Shows the current Cl_Cliente's balance and credit figures as text, using a portrait or landscape
 * layout chosen by Cl_Applicazione.Layout_Vertical. Amounts are formatted with two decimals and
 * counts with none, both in the device culture. Values are read once in OnCreate, so the screen
 * does not follow later changes to Cl_Cliente.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace IxteNia
{
    /// <summary>
    /// The attribute fixes landscape at launch. OnCreate then sets RequestedOrientation again, so
    /// choosing the vertical layout switches the activity to portrait.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Landscape)]
    public class SaldiActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            View view;

            if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
            {
                view = this.LayoutInflater.Inflate(Resource.Layout.SaldoCliente_Vertical, null);
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                view = this.LayoutInflater.Inflate(Resource.Layout.SaldoCliente, null);
                this.RequestedOrientation = ScreenOrientation.Landscape;
            }

            // The content view is set before the lookups, but each lookup runs on the inflated
            // view itself, so this order does not affect FindViewById.
            this.SetContentView(view);

            TextView Scaduto = view.FindViewById<TextView>(Resource.Id.cl_scaduto);
            Scaduto.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.scaduto);
            TextView inscadenza = view.FindViewById<TextView>(Resource.Id.cl_inscadenza);
            inscadenza.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.inscadenza);
            TextView ascadere = view.FindViewById<TextView>(Resource.Id.cl_ascadere);
            ascadere.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.ascadere);
            TextView Rischio = view.FindViewById<TextView>(Resource.Id.cl_rischio);
            Rischio.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.rischio);
            TextView saldo = view.FindViewById<TextView>(Resource.Id.cl_saldo);
            saldo.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.saldo);
            TextView fidovalore = view.FindViewById<TextView>(Resource.Id.cl_fidoutilizzato);
            fidovalore.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.fidovalore);
            TextView fidogiorni = view.FindViewById<TextView>(Resource.Id.cl_fidogiorni);
            // f0 prints no decimals. An integer 30 shows as "30", and a fractional 30.6 is rounded
            // to "31".
            fidogiorni.Text = String.Format("{0:f0}", GestioneApplicazione.Cl_Cliente.fidogiorni);
            TextView fidopartite = view.FindViewById<TextView>(Resource.Id.cl_fidopartite);
            fidopartite.Text = String.Format("{0:f0}", GestioneApplicazione.Cl_Cliente.fidopartite);
            TextView cl_AscadereVS = view.FindViewById<TextView>(Resource.Id.cl_AscadereVS);
            // This field is fed the constant 0, as are cl_ascadere_fido and cl_ClientePosizione,
            // so it shows "0.00" (or "0,00") for every customer.
            cl_AscadereVS.Text = String.Format("{0:f2}", 0);
            TextView cl_ascadere_fido = view.FindViewById<TextView>(Resource.Id.cl_ascadere_fido);
            cl_ascadere_fido.Text = String.Format("{0:f2}", 0);
            TextView cl_Insoluti = view.FindViewById<TextView>(Resource.Id.cl_Insoluti);
            cl_Insoluti.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.Insoluti);
            TextView cl_ClientePosizione = view.FindViewById<TextView>(Resource.Id.cl_ClientePosizione);
            cl_ClientePosizione.Text = String.Format("{0:f2}", 0);
            TextView cl_Dallegale = view.FindViewById<TextView>(Resource.Id.cl_Dallegale);
            // Like the other amounts, this is formatted with two decimals, e.g. 1200 shows as
            // "1200.00" with no thousands separator.
            cl_Dallegale.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.Dallegale);
            TextView cl_Extracontabile = view.FindViewById<TextView>(Resource.Id.cl_Extracontabile);
            cl_Extracontabile.Text = String.Format("{0:f2}", GestioneApplicazione.Cl_Cliente.Extracontabile);
            TextView cl_npartite = view.FindViewById<TextView>(Resource.Id.cl_npartite);
            // The number of open items is shown as a whole number, in the same way as fidogiorni
            // and fidopartite.
            cl_npartite.Text = String.Format("{0:f0}", GestioneApplicazione.Cl_Cliente.NPartite);
        }
    }
}
