/*
 * Shows the read-only master data of the customer currently held in the static Cl_Cliente state.
 * It inflates a vertical or horizontal layout according to Cl_Applicazione.Layout_Vertical. Each
 * field is copied once in OnCreate, so the screen reflects Cl_Cliente as it was when the activity
 * was created. Cl_Applicazione flags (Watt_Desktop, Gestione_Distributori, Abilita_cliente_Nuovo)
 * relabel some fields, swap their source values and decide whether the edit button is shown. The
 * button opens NuovoCliente with the customer's keys as extras, and the activity registers itself
 * in Cl_Applicazione.Anagrafica once its content is set.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util;
using System;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    [Activity]
    public class Anagrafica_Cliente : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
          

            base.OnCreate(savedInstanceState);

            View view;

            if (Cl_Applicazione.Layout_Vertical)
            {
                // Both layouts must define every id looked up below, because FindViewById returns
                // null for a missing id and the Text assignment that follows would then throw.
                view = this.LayoutInflater.Inflate(Resource.Layout.AnagraficaCliente_Vertical, null);
            }
            else
            {
                view = LayoutInflater.Inflate(Resource.Layout.AnagraficaCliente_Horizontal, null);
            }

            //Anagrafica Cliente
            TextView cl_acanale = view.FindViewById<TextView>(Resource.Id.cl_acanale);
            cl_acanale.Text = Cl_Cliente.DesCanale;
            TextView cl_ACanaleTitle = view.FindViewById<TextView>(Resource.Id.cl_ACanaleTitle);
            cl_ACanaleTitle.Text = Cl_Applicazione.Watt_Desktop ? "Vettore" : "Canale";
            TextView cl_PagamentoCliente = view.FindViewById<TextView>(Resource.Id.cl_PagamentoCliente);
            cl_PagamentoCliente.Text = Cl_Cliente.DesPagamento;
            // Distributor mode only renames the channel label to "Categoria". The value under it
            // is still DesCanale.
            if (Cl_Applicazione.Gestione_Distributori)
            {
                view.FindViewById<TextView>(Resource.Id.cl_CanaleLabel).Text = "Categoria";
            }
            TextView contatti = view.FindViewById<TextView>(Resource.Id.cl_contatti);
            contatti.Text = Cl_Cliente.Telefono + " " + Cl_Cliente.Cellulare;
            TextView DatiFiscaliCliente = view.FindViewById<TextView>(Resource.Id.cl_DatiFiscaliCliente);
            // Distributor mode shows only Partitaiva. Otherwise the billing VAT number and the tax
            // code are joined as "X - Y".
            if (Cl_Applicazione.Gestione_Distributori)
            {
                DatiFiscaliCliente.Text = Cl_Cliente.Partitaiva;
            }
            else
            {
                DatiFiscaliCliente.Text = Cl_Cliente.PivaFatturazione + " - " + Cl_Cliente.CodiceFiscale;
            }
            TextView cl_tipo = view.FindViewById<TextView>(Resource.Id.cl_tipo);
            cl_tipo.Text = Cl_Cliente.DesTipoCliente;
            TextView cl_TipoClienteTitle = view.FindViewById<TextView>(Resource.Id.cl_TipoClienteTitle);
            cl_TipoClienteTitle.Text = "Tipo Cliente";
            TextView cl_email = view.FindViewById<TextView>(Resource.Id.cl_email);
            cl_email.Text = Cl_Cliente.Email;
            // In the vertical layout the e-mail value and its label use Invisible rather than
            // Gone, so they are hidden but still take up their space.
            if (Cl_Applicazione.Layout_Vertical)
            {
                cl_email.Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.cl_EmailLayout).Visibility = ViewStates.Invisible;
            }
            TextView cl_listino = view.FindViewById<TextView>(Resource.Id.cl_listino);
            // Four price codes are joined with " / ". For example, reference list A, special list
            // B, special discount C and discount D give "A / B / C / D".
            cl_listino.Text = Cl_Cliente.Listino_Riferimento + " / " + Cl_Cliente.Listino_Speciale + " / " + Cl_Cliente.CodiceScontoSpeciale + " / " + Cl_Cliente.CodiceSconto;
            TextView cl_scontocassa = view.FindViewById<TextView>(Resource.Id.cl_scontocassa);
            // Shows two decimals in the device culture, so 2.5 becomes "2.50", or "2,50" under a
            // comma-decimal culture.
            cl_scontocassa.Text = String.Format("{0:f2}", Cl_Cliente.ScontoCassa);
            TextView cl_IndustriaTitle = view.FindViewById<TextView>(Resource.Id.cl_IndustriaTitle);
            cl_IndustriaTitle.Text = Cl_Cliente.DesTipoCliente;
            TextView cl_giornivisita = view.FindViewById<TextView>(Resource.Id.cl_giornivisita);
            cl_giornivisita.Text = Cl_Cliente.Giornivisita;
            TextView cl_giorniChiusura = view.FindViewById<TextView>(Resource.Id.cl_giorniChiusura);
            cl_giorniChiusura.Text = Cl_Cliente.Giornichiusura;
            // This finds the same cl_PagamentoCliente view as above, so the next line writes the
            // same text again. In distributor mode the block below replaces it with DesCategoria
            // and replaces the closing days with DesChiusura.
            TextView cl_pagamentoTerzi = view.FindViewById<TextView>(Resource.Id.cl_PagamentoCliente);
            cl_pagamentoTerzi.Text = Cl_Cliente.DesPagamento;

            if (Cl_Applicazione.Gestione_Distributori)
            {
                cl_pagamentoTerzi.Text = Cl_Cliente.DesCategoria;
                cl_giorniChiusura.Text = Cl_Cliente.DesChiusura;
            }

            TextView cl_CodiceClienteCard = view.FindViewById<TextView>(Resource.Id.cl_CodiceClienteCard);
            cl_CodiceClienteCard.Text = Cl_Cliente.Codice;

            //Nuovo Cliente
            ToggleButton but = view.FindViewById<ToggleButton>(Resource.Id.cl_new_detail);

            // Invisible hides the button but keeps its space in the layout.
            but.Visibility = Cl_Applicazione.Abilita_cliente_Nuovo ? ViewStates.Visible : ViewStates.Invisible;
            // The handler reads Cl_Cliente when tapped, not when OnCreate runs, so it sends
            // whichever customer is current at click time.
            but.Click += delegate
            {
                var intent = new Intent(this, typeof(NuovoCliente));
                intent.PutExtra("codice", Cl_Cliente.Codice);
                intent.PutExtra("codice_Fat", Cl_Cliente.ClienteFatturazione);
                intent.PutExtra("stato", Cl_Cliente.Stato);
                intent.PutExtra("tipomodifica", "M");
                // True when the customer's code equals its billing customer code, e.g. Codice "C1"
                // with ClienteFatturazione "C1".
                intent.PutExtra("solodestinazione", Cl_Cliente.Codice == Cl_Cliente.ClienteFatturazione);

                this.StartActivity(intent);
            };
            this.SetContentView(view);
            // The activity is published only after SetContentView, so code that reads
            // Cl_Applicazione.Anagrafica gets an activity whose views are already in place.
            Cl_Applicazione.Anagrafica = this;
        }
    }
}
