/*
 * Shows a statistics list driven by three selectors: customer or agent mode, grouping 0 or 1 in
 * Quale_Gruppo, and measure 0, 1 or 2 in Cl_Applicazione.Quale_Valore. Each button changes one
 * selector, moves the highlighted background to itself, and calls Imposta_Statistiche.
 * Imposta_Statistiche reloads Cl_Applicazione.list_statistiche for Cl_Cliente.Codice and rebinds
 * the list. OnCreate resets every selector to its default before the first load.
 */
using Android.App;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    [Activity(Label = "Statistiche")]
    public class Statistiche_Act : Activity
    {
        private ListView MYListStatistiche;
        /// <summary>
        /// The two mode flags are always set opposite to each other. Customer mode labels the
        /// grouping buttons Articoli/Gruppi and agent mode labels them Agente/Clienti. Only
        /// Sta_Per_Agente is passed to Leggi_Statistiche.
        /// </summary>
        public bool Sta_Per_Cliente = true;
        public bool Sta_Per_Agente = false;
        /// <summary>
        /// Grouping sent to Leggi_Statistiche: 0 for the first grouping button, 1 (the default) for
        /// the second.
        /// </summary>
        public int Quale_Gruppo = 1;

        /// <summary>
        /// Reloads the statistics for the current mode, grouping and Quale_Valore, then binds a new
        /// adapter. Every selector button calls this after changing its value.
        /// </summary>
        private void Imposta_Statistiche()
        {
            Cl_Applicazione.Leggi_Statistiche(Sta_Per_Agente, Cl_Cliente.Codice, Quale_Gruppo,Cl_Applicazione.Quale_Valore);
            MYListStatistiche = FindViewById<ListView>(Resource.Id.listView_Statistiche);
            if (MYListStatistiche != null)
            {
                this.MYListStatistiche.Adapter = new Cl_Stile_RigaStatistiche(this, Cl_Applicazione.list_statistiche);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Sta_Per_Cliente = true;
            Sta_Per_Agente = false;
            // Quale_Valore lives in Cl_Applicazione, so it is reset here and a choice from an
            // earlier visit does not carry over.
            Cl_Applicazione.Quale_Valore = 0;
            Quale_Gruppo = 1;
            SetContentView(Resource.Layout.form_statistiche);

            Button btnqualesta = FindViewById<Button>(Resource.Id.btnqualesta);
            Button btnqualestaC = FindViewById<Button>(Resource.Id.btnqualestaC);

            Button btnqualestat1 = FindViewById<Button>(Resource.Id.btnqualestat1);
            Button btnqualestat2 = FindViewById<Button>(Resource.Id.btnqualestat2);

            btnqualesta.Click += (sender, e) =>
            {
                Sta_Per_Cliente = false;
                Sta_Per_Agente = true;
                btnqualestat1.Text = "Agente";
                btnqualestat2.Text = "Clienti";
                Imposta_Statistiche();
                btnqualesta.SetBackgroundResource(Resource.Drawable.ButtonI48);
                btnqualestaC.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
            };

            btnqualestaC.Click += (sender, e) =>
            {
                Sta_Per_Cliente = true;
                Sta_Per_Agente = false;
                btnqualestat1.Text = "Articoli";
                btnqualestat2.Text = "Gruppi";
                btnqualesta.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                btnqualestaC.SetBackgroundResource(Resource.Drawable.ButtonI48);
                Imposta_Statistiche();
            };

            // These are the same buttons as btnqualestat1 and btnqualestat2. The mode buttons
            // relabel them, and these handlers choose the grouping. The second one starts
            // highlighted to match Quale_Gruppo = 1.
            Button GruppoSta1 = FindViewById<Button>(Resource.Id.btnqualestat1);
            Button GruppoSta2 = FindViewById<Button>(Resource.Id.btnqualestat2);

            GruppoSta1.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
            GruppoSta2.SetBackgroundResource(Resource.Drawable.ButtonI48);

            // In agent mode both grouping choices label the header Clienti.
            GruppoSta1.Click += (sender, e) =>
            {
                Quale_Gruppo = 0;
                TextView lblQualeGruppo = FindViewById<TextView>(Resource.Id.lblQualeStat);

                if (Sta_Per_Cliente)
                {
                    lblQualeGruppo.Text = "Articoli";
                }
                else
                {
                    lblQualeGruppo.Text = "Clienti";
                }
                Imposta_Statistiche();
                GruppoSta2.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                GruppoSta1.SetBackgroundResource(Resource.Drawable.ButtonI48);
            };
            GruppoSta2.Click += (sender, e) =>
            {
                Quale_Gruppo = 1;
                TextView lblQualeGruppo = FindViewById<TextView>(Resource.Id.lblQualeStat);

                if (Sta_Per_Cliente)
                {
                    lblQualeGruppo.Text = "Categorie";
                }
                else
                {
                    lblQualeGruppo.Text = "Clienti";
                }

                GruppoSta1.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                GruppoSta2.SetBackgroundResource(Resource.Drawable.ButtonI48);
                Imposta_Statistiche();
            };

            Button btnValore = FindViewById<Button>(Resource.Id.btnQualeValore);
            Button btnQuantita = FindViewById<Button>(Resource.Id.btnQualeQuantita);
            Button btnEttolitri = FindViewById<Button>(Resource.Id.btnQualeEttolitri);

            // Measure selector. It writes 0, 1 or 2 into Cl_Applicazione.Quale_Valore, highlights
            // the pressed button and greys the other two.
            btnValore.Click += (sender, e) =>
            {
                Cl_Applicazione.Quale_Valore = 0;
                btnEttolitri.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                btnQuantita.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                btnValore.SetBackgroundResource(Resource.Drawable.ButtonI48);
                Imposta_Statistiche();
            };
            btnQuantita.Click += (sender, e) =>
            {
                Cl_Applicazione.Quale_Valore = 1;
                btnEttolitri.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                btnQuantita.SetBackgroundResource(Resource.Drawable.ButtonI48);
                btnValore.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                Imposta_Statistiche();
            };
            btnEttolitri.Click += (sender, e) =>
            {
                Cl_Applicazione.Quale_Valore = 2;
                btnEttolitri.SetBackgroundResource(Resource.Drawable.ButtonI48);
                btnQuantita.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                btnValore.SetBackgroundResource(Resource.Drawable.ButtonI48_Grigio);
                Imposta_Statistiche();
            };

            // Sets the labels for the defaults above ("Categorie" matches grouping 1 in customer
            // mode), then loads the first list.
            TextView lblQualeStat = FindViewById<TextView>(Resource.Id.lblQualeStat);
            Button btnqualestat1_ = FindViewById<Button>(Resource.Id.btnqualestat1);
            Button btnqualestat2_ = FindViewById<Button>(Resource.Id.btnqualestat2);
            lblQualeStat.Text = "Categorie";
            if (Sta_Per_Cliente)
            {
                btnqualestat1_.Text = "Articoli";
                btnqualestat2_.Text = "Gruppi";
            }
            else
            {
                btnqualestat1_.Text = "Agente";
                btnqualestat2_.Text = "Clienti";
            }
            Imposta_Statistiche();

            Button btnEsci = FindViewById<Button>(Resource.Id.btnEsciStatistiche);
            btnEsci.Click += (sender, e) =>
            {
                Finish();
            };
        }
    }
}
