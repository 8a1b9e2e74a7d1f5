/*
 * Shows a customer's list of open or closed items (partite) with payment totals, and lets the user
 * open the collection screen or save the amounts entered. OnCreate loads the items, either from
 * MyDatabase or from a list already held in Cl_Ordine, and binds them to the ListView. It then
 * publishes the list, the view and the selected-total label to the static Cl_Ordine, and fills the
 * totals. The tab buttons reload the same list with "0" or "1" and set
 * Cl_Ordine.tipo_partite_aperte, which _Incasso_Part checks before opening IncassoPartita.
 * Calcola_Totali reads Cl_Ordine.myCollectionpartite, not the field, so both must refer to the
 * same list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using System;
using System.Collections.Generic;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using System.Linq;
using Android.Views;
using Clans.Fab;

namespace IxteNia
{

    [Activity(Label = "Scadenzario")]

    public class Elenco_Partite : AppCompatActivity
    {

        /// <summary>
        /// Backing list for the adapter. LeggiPartite fills this instance in place, and OnCreate
        /// shares the same reference through Cl_Ordine.
        /// </summary>
        public List<Item_Partita> myCollectionpartite = new List<Item_Partita>();
        private ListView MYListPartite;
        private View item_view;
        private int position;

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Elenco_Partite);


            // Registers this activity instance in the static Cl_Applicazione.Scadenzario.
            Cl_Applicazione.Scadenzario = this;

            Button Btn_Esci_Part = FindViewById<Button>(Resource.Id.Btn_Esci_Part);
            Btn_Esci_Part.Click += delegate {
                Finish();
            };

            Button Button_Partite_Aperte = FindViewById<Button>(Resource.Id.Button32);
            Button_Partite_Aperte.Click += delegate { Elenco_Aperte(); };

            Button Button_Partite_Chiuse = FindViewById<Button>(Resource.Id.Button31);
            Button_Partite_Chiuse.Click += delegate { Elenco_Chiuse(); };

            Button Btn_Registra_Part = FindViewById<Button>(Resource.Id.Btn_Registra_Part);
            Btn_Registra_Part.Click += delegate
            {
                // Saves the amounts collected on the current list, then closes the screen.
                MyDatabase.Registra_Incassi(myCollectionpartite);
                Finish();
            };

            Button Insert_Button_incasso = FindViewById<Button>(Resource.Id.Button_incasso);
            Insert_Button_incasso.Click += delegate {
                Cl_Ordine.incassodoc = false;
                _Incasso_Part();
            };

            // When Cl_Ordine.No_Activity_part is set, the list already kept in Cl_Ordine is reused
            // and the database is not read. "0" is the same code Elenco_Aperte passes for open
            // items.
            if (!Cl_Ordine.No_Activity_part)

                MyDatabase.LeggiPartite(Cl_Cliente.CodicePartite, myCollectionpartite, "0");
            else
                myCollectionpartite = Cl_Ordine.myCollectionpartite;

            MYListPartite = FindViewById<ListView>(Resource.Id.list_vociscaduto);
            

            if (MYListPartite != null)
            {

                // The adapter is built on the current list instance. Elenco_Aperte and
                // Elenco_Chiuse create a new adapter after each reload.
                MYListPartite.Adapter = new Cl_Stile_Riga_Partita(this, myCollectionpartite);
                MYListPartite.FastScrollEnabled = true;
                MYListPartite.TextFilterEnabled = true;
                MYListPartite.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs args)
                {
                };

                // Shares the list and this activity through Cl_Ordine, but only when the ListView
                // exists. Otherwise Calcola_Totali works on whatever list Cl_Ordine held before.
                Cl_Ordine.myCollectionpartite = myCollectionpartite;
                Cl_Ordine.PArtite_Activity = this;


            }
            // Set even when the lookup returned null.
            Cl_Ordine.MYListPartite = MYListPartite;

            Cl_Ordine.MYTotPArtSel = FindViewById<TextView>(Resource.Id.totscaduto);
            Cl_Ordine.MYTotPArtSel.Text = "0,00";


           Calcola_Totali();

            // Open items are shown first, so _Incasso_Part is allowed until Elenco_Chiuse clears
            // this flag.
            Cl_Ordine.tipo_partite_aperte = true;


            // The extra floating and text tab controls are wired only in vertical layout with
            // TentataVendita. Their lookups are used without null checks, so that layout must
            // contain every one of them.
            if ((Cl_Applicazione.Layout_Vertical) && (Cl_Applicazione.TentataVendita))
            {
                FloatingActionButton B33 = FindViewById<FloatingActionButton>(Resource.Id.button33);
                B33.SetColorNormalResId(Resource.Color.tab_sel);
                B33.Click += delegate { Elenco_Aperte(); };


                TextView Button32B = FindViewById<TextView>(Resource.Id.Button32B);
                Button32B.Selected = true;
                Button32B.Click += delegate { Elenco_Aperte(); };
                TextView Button31B = FindViewById<TextView>(Resource.Id.Button31B);
                Button31B.Selected = false;
                Button31B.Click += delegate { Elenco_Chiuse(); };

                FloatingActionButton B32 = FindViewById<FloatingActionButton>(Resource.Id.button32);
                B32.Click += delegate { Elenco_Chiuse(); };


                FloatingActionButton B35 = FindViewById<FloatingActionButton>(Resource.Id.Btn_Reg_Part_Button);
                B35.Click += delegate
                {
                    MyDatabase.Registra_Incassi(myCollectionpartite);
                    Finish();
                };

                FloatingActionButton Btn_Esci_Part_Button = FindViewById<FloatingActionButton>(Resource.Id.Btn_Esci_Part_Button);
                Btn_Esci_Part_Button.Click += delegate {
                    Finish();
                };

                FloatingActionButton Insert_Button_incasso_Button = FindViewById<FloatingActionButton>(Resource.Id.Button_incasso_Button);
                Insert_Button_incasso_Button.Click += delegate
                {
                    _Incasso_Part();
                };



                Button Btn_Richiedi_Contanti = FindViewById<Button>(Resource.Id.Btn_Contanti);
                Btn_Richiedi_Contanti.Click += delegate
                {
                    MyDatabase.Registra_Incassi(myCollectionpartite);
                    // Collections are saved before printing, so the print is produced after the
                    // save, and the screen stays open. 1009 is passed through unchanged.
                    Cl_Applicazione.Obj_vendita.Stampa(1009, Cl_Cliente.CodicePartite, this,false);

                };

            }
            // If the company name contains "LDG" in any letter case, and at least one item has
            // giorniritardo 99 and Incasso above 0, the floating register button is hidden. For
            // example, an item with giorniritardo 99 and Incasso 10 hides it, and one with Incasso
            // 0 does not.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0)
                if (myCollectionpartite.Where(ee => (ee.giorniritardo == 99) && (ee.Incasso > 0)).FirstOrDefault() != null)

                    FindViewById<FloatingActionButton>(Resource.Id.Btn_Reg_Part_Button).Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Builds a fresh Cl_Ordine.mypart for a single lump-sum payment and opens IncassoPartita
        /// with the extra "salda" set to "true". The amount due comes from the total label, and the
        /// three payment slots start empty, with only the first set to type "C". It does nothing
        /// while closed items are shown.
        /// </summary>
        private void _Incasso_Part()
        {

            if (!Cl_Ordine.tipo_partite_aperte) return;

            TextView _Imponibile = FindViewById<TextView>(Resource.Id.totscaduto);

            Cl_Ordine.mypart = null;
            Cl_Ordine.mypart = new Item_Partita();

            Intent Incasso = new Intent(this, typeof(IncassoPartita));

            Cl_Ordine.incassodoc = false;

            Incasso.PutExtra("salda", "true");
            Cl_Ordine.MyView_Partita = null;

            if (Cl_Ordine.mypart == null) Cl_Ordine.mypart = new Item_Partita();
            Cl_Ordine.mypart.Incasso = 0;

            Cl_Ordine.mypart.DaIncassare = 0;
            try
            {
                // If the text does not parse, the exception is swallowed and DaIncassare stays 0.
                // Under a comma-decimal culture, "12,50" gives 12.5.
                Cl_Ordine.mypart.DaIncassare = Convert.ToDouble(_Imponibile.Text);
            }
            catch { }

            Cl_Ordine.mypart.Abi = "";
            Cl_Ordine.mypart.Cab = "";
            Cl_Ordine.mypart.DataAssegno = DateTime.Today.ToShortDateString();
            Cl_Ordine.mypart.NumeroAssegno = "";
            Cl_Ordine.mypart.Tipopagamento = "C";

            Cl_Ordine.mypart.Totale = 0;

            Cl_Ordine.mypart.Incasso2 = 0;
            Cl_Ordine.mypart.Abi2 = "";
            Cl_Ordine.mypart.Cab2 = "";
            Cl_Ordine.mypart.DataAssegno2 = DateTime.Today.ToShortDateString();
            Cl_Ordine.mypart.NumeroAssegno2 = "";
            Cl_Ordine.mypart.Tipopagamento2 = "";

            Cl_Ordine.mypart.Incasso3 = 0;
            Cl_Ordine.mypart.Abi3 = "";
            Cl_Ordine.mypart.Cab3 = "";
            Cl_Ordine.mypart.DataAssegno3 = DateTime.Today.ToShortDateString();
            Cl_Ordine.mypart.NumeroAssegno3 = "";
            Cl_Ordine.mypart.Tipopagamento3 = "";

            // Cleared so that the next OnCreate reads the items from the database again.
            Cl_Ordine.No_Activity_part = false;
            StartActivity(Incasso);
        }


        /// <summary>
        /// Reloads the open items ("0") into the same list and rebinds a new adapter. It then marks
        /// Button32 as the selected tab and sets the open flag. The totals are not recomputed here.
        /// </summary>
        private void Elenco_Aperte()
        {
            MyDatabase.LeggiPartite(Cl_Cliente.CodicePartite, myCollectionpartite, "0");
            MYListPartite = FindViewById<ListView>(Resource.Id.list_vociscaduto);
            if (MYListPartite != null)
                MYListPartite.Adapter = new Cl_Stile_Riga_Partita(this, myCollectionpartite);

            FindViewById<Button>(Resource.Id.Button32).SetBackgroundResource(Resource.Drawable.tab_selected_graph);
            FindViewById<Button>(Resource.Id.Button31).SetBackgroundResource(Resource.Drawable.tab_unselected_graph);

            Cl_Ordine.tipo_partite_aperte = true;
            if (Cl_Applicazione.Layout_Vertical)
            {
                Set_Tipo_Par_Seleted(true);
            }
        }

        /// <summary>
        /// Mirror of Elenco_Aperte for closed items ("1"). It clears tipo_partite_aperte, which
        /// makes _Incasso_Part return immediately.
        /// </summary>
        private void Elenco_Chiuse()
        {
            MyDatabase.LeggiPartite(Cl_Cliente.CodicePartite, myCollectionpartite, "1");
            MYListPartite = FindViewById<ListView>(Resource.Id.list_vociscaduto);
            if (MYListPartite != null)
                MYListPartite.Adapter = new Cl_Stile_Riga_Partita(this, myCollectionpartite);

            FindViewById<Button>(Resource.Id.Button31).SetBackgroundResource(Resource.Drawable.tab_selected_graph);
            FindViewById<Button>(Resource.Id.Button32).SetBackgroundResource(Resource.Drawable.tab_unselected_graph);

            Cl_Ordine.tipo_partite_aperte = false;
            if (Cl_Applicazione.Layout_Vertical)
            {
                Set_Tipo_Par_Seleted(false);
            }
        }

        /// <summary>
        /// Shows the customer's overdue, due and not-yet-due figures with two decimals, then sums
        /// each item's three collected amounts and its DaIncassare. Exposure is the difference
        /// between the two. Example: items with DaIncassare 100 and 50 and Incasso 30 and 0 give
        /// 150,00 to collect, 30,00 collected and 120,00 exposure.
        /// </summary>
        public void Calcola_Totali()
        {
            Double Totdaincassare = 0;
            Double Totincasso = 0;
            TextView Scaduto = FindViewById<TextView>(Resource.Id.textView34);
            Scaduto.Text = string.Format("{0:f2}", Cl_Cliente.scaduto);

            TextView Inscadenza = FindViewById<TextView>(Resource.Id.textView56);
            Inscadenza.Text = string.Format("{0:f2}", Cl_Cliente.inscadenza);

            TextView Ascadere = FindViewById<TextView>(Resource.Id.textView82);
            Ascadere.Text = string.Format("{0:f2}", Cl_Cliente.ascadere);

            for (int i = 0; i <= Cl_Ordine.myCollectionpartite.Count - 1; i++)
            {

                // Each addition has its own try, so a failing item is skipped and the loop goes on
                // with the next one.
                try
                {
                    Totincasso = Totincasso + Cl_Ordine.myCollectionpartite[i].Incasso + Cl_Ordine.myCollectionpartite[i].Incasso2 + Cl_Ordine.myCollectionpartite[i].Incasso3;
                }
                catch { }
                try
                {
                    Totdaincassare = Totdaincassare + Cl_Ordine.myCollectionpartite[i].DaIncassare;
                }
                catch { }

            }

            TextView EINCASSO = FindViewById<TextView>(Resource.Id.textView867);
            EINCASSO.Text = string.Format("{0:f2}", Totdaincassare);
            TextView INCASSO = FindViewById<TextView>(Resource.Id.totincasso);
            INCASSO.Text = string.Format("{0:f2}", Totincasso);

            TextView ESPOSIZIONE = FindViewById<TextView>(Resource.Id.totgenerale);
            ESPOSIZIONE.Text = string.Format("{0:f2}", Totdaincassare - Totincasso);

        }


        /// <summary>
        /// Updates the vertical-layout tab look. button33 with Button32B is the open tab, and
        /// button32 with Button31B is the closed tab. The images and colors change only when
        /// button33 exists.
        /// </summary>
        private void Set_Tipo_Par_Seleted(bool aperte)
        {


            FloatingActionButton Button32 = FindViewById<FloatingActionButton>(Resource.Id.button33);
            FloatingActionButton Button31 = FindViewById<FloatingActionButton>(Resource.Id.button32);

            TextView Button32B = FindViewById<TextView>(Resource.Id.Button32B);

            TextView Button31B = FindViewById<TextView>(Resource.Id.Button31B);

            // With aperte true, the text tabs are updated only inside the button33 check. With
            // aperte false, they are updated whether or not the floating buttons exist.
            if (aperte)
            { 
                if (Button32 != null)
                {
                    Button32.SetImageResource(Resource.Drawable.imgbuttaperto30);
                     Button31.SetImageResource(Resource.Drawable.ImgButtchiuso);
                    Button32.SetColorNormalResId (Resource.Color.tab_sel);
                    Button31.SetColorNormalResId(Resource.Color.tab_unsel);

                    if (Button31B != null)
                        Button31B.Selected = false;

                    if (Button32B != null)
                        Button32B.Selected = true;
                }
            }
            else
            {
                if (Button32 != null)
                {
                    Button32.SetImageResource(Resource.Drawable.ImgButtchiusoSel);
                    Button31.SetImageResource(Resource.Drawable.imgbuttaperto29);
                    Button31.SetColorNormalResId(Resource.Color.tab_sel);
                    Button32.SetColorNormalResId(Resource.Color.tab_unsel);
                }


                if (Button31B != null)
                    Button31B.Selected = true;

                if (Button32B != null)
                    Button32B.Selected = false;
            }
        }



        /// <summary>
        /// Not an override of Activity.OnStart, so the framework does not call it on its own. It
        /// clears the list, reloads the open items and rebinds them.
        /// </summary>
        protected void onStart()
        {


            myCollectionpartite.Clear();
            // Reads by Cl_Cliente.Codice, whereas the other loads use Cl_Cliente.CodicePartite.
            MyDatabase.LeggiPartite(Cl_Cliente.Codice, myCollectionpartite, "0");

            MYListPartite = FindViewById<ListView>(Resource.Id.list_vociscaduto);
            if (MYListPartite != null)
            {

                MYListPartite.Adapter = new Cl_Stile_Riga_Partita(this, myCollectionpartite);
                MYListPartite.FastScrollEnabled = true;
                MYListPartite.TextFilterEnabled = true;

            }
            Cl_Ordine.MYListPartite = MYListPartite;
            Cl_Ordine.myCollectionpartite = myCollectionpartite;
            // Needs Cl_Ordine.MYTotPArtSel to be assigned already, as OnCreate does.
            Cl_Ordine.MYTotPArtSel.Text = "0,00";
            Cl_Ordine.tipo_partite_aperte = true;

        }


    }
}
