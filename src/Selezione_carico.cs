/*
 * Lets the user pick how a load or unload document without a customer is created, then creates it
 * through Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti. The "Tipo" extra chooses between
 * a load ("C") and an unload ("T"). Each button passes a source code ("M", "A", "U" or empty) and,
 * for agent documents, the agent code taken from the spinner. Picking an agent in the spinner
 * creates the document at once. Tests on the company name in Cl_Applicazione.Societa hide buttons,
 * enable the spinner, or route the warehouse load through an invoice chosen in Lista_Fat_Ord and
 * handled in OnActivityResult.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database.Sqlite;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Data.SqlClient;
using IxteNia;
using Mono.Data.Sqlite;
using Graphics = System.Drawing.Graphics;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using static Android.Icu.Text.CaseMap;
using Xamarin.Essentials;
using static Java.Util.Jar.Attributes;
using Android.Graphics;
using Android.Runtime;
using Android.Views.Accessibility;
using Clans.Fab;
using static Java.Util.Concurrent.ThreadLocalRandom;
using System.Runtime.InteropServices.ComTypes;
using Android.Icu.Util;
using System.Timers;
using Android.Views.Animations;
using static Android.Renderscripts.Sampler;
using static Android.Provider.Telephony;

namespace IxteNia
{
    [Activity(Label = "Selezione_Carico")]
    public class Selezione_Carico : Activity
    {
        /// <summary>
        /// Agents shown in the spinner. SelectedItemHandler indexes this list by spinner position,
        /// so it must stay in the adapter's order.
        /// </summary>
        private List<AGENTI> myListagenti;
        /// <summary>
        /// "C" means a load. Anything else means an unload, including a missing extra, which is
        /// read as empty.
        /// </summary>
        private string stipo = "";
        /// <summary>
        /// Agent code chosen in the spinner. It stays empty until a non-blank agent is selected,
        /// and the agent button checks for that.
        /// </summary>
        private string sagente = "";
        private Type_Carico type_CC;

        #region"Eventi Form"
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.form_selcarico);


            stipo = Intent.GetStringExtra("Tipo") ?? "";

            myListagenti = new List<AGENTI>();
            myListagenti = MyDatabase.LeggiAgenti();

            Spinner spnagenti = FindViewById<Spinner>(Resource.Id.spinner_agentecarico);
            spnagenti.Adapter = new ArrayAdapter<AGENTI>(this,
                                Resource.Layout.simple_spinner, myListagenti);

            spnagenti.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(SelectedItemHandler);

            this.FindViewById<FloatingActionButton>(Resource.Id.FloatingActionButton_fisso3).Click += (o, e) => {
                Finish();
            };


            // The spinner starts disabled. It is enabled when the agent button is pressed without
            // an agent, or for the company matched further down.
            spnagenti.Enabled = false;

            if(stipo == "C")
            {
                this.FindViewById<Button>(Resource.Id.button_carmag).Text= "Carico Magazzino";
                this.FindViewById<Button>(Resource.Id.button_carico).Visibility= ViewStates.Gone;

                this.FindViewById<Button>(Resource.Id.button_carico).Text = "Carico Unilever";
              //Carico per agente
                this.FindViewById<Button>(Resource.Id.button_scaricoAgente).Text = "Carico Agente";
                // Company tests are substring searches in the upper-cased Cl_Applicazione.Societa.
                if(Cl_Applicazione.Societa.ToUpper().IndexOf("MELRALIX") >= 0)
                {
                    this.FindViewById<Button>(Resource.Id.button_carico).Visibility = ViewStates.Gone;
                }

            }
            else
            {
                this.FindViewById<Button>(Resource.Id.button_carmag).Text = "Scarico Magazzino";
                this.FindViewById<Button>(Resource.Id.button_scaricoAgente).Text = "Scarico ad agente";
                this.FindViewById<Button>(Resource.Id.button_carico).Visibility = ViewStates.Gone;

            }
            // For this company the warehouse button is hidden and agents can be picked straight
            // away.
            if(Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0)
            {
                this.FindViewById<Button>(Resource.Id.button_carmag).Visibility = ViewStates.Gone;
                this.FindViewById<Spinner>(Resource.Id.spinner_agentecarico).Enabled = true;
            }

            // Warehouse button. For a load, one company first picks an invoice in Lista_Fat_Ord
            // and the document is built in OnActivityResult. Otherwise a "C"/"M" or "T" document
            // dated today is inserted at once, with no agent.
            this.FindViewById<Button>(Resource.Id.button_carmag).Click += (sender, e) => {
                
                   if(stipo == "C")
                    {
                     if(Cl_Applicazione.Societa.ToUpper().IndexOf("MELRALIX") >= 0)
                    { 
                    Intent returnIntent = new Intent(this, typeof(Lista_Fat_Ord));
                     StartActivityForResult(returnIntent, 1); //int requestCode not less than 0
                    }
                   else
                    {
                    Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "C",
                    this,
                    DateTime.Today,
                    false,
                    "M",
                    ""
                    );
                }
                    }

                   else
                    {
                    Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "T",
                    this,
                    DateTime.Today,
                    false,
                    "",
                    ""
                    );

                }
                // The activity stays open only in the invoice case, so that it can receive the
                // result from Lista_Fat_Ord.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("MELRALIX") < 0)
               {
                    Finish();
               }
                    

            };

            // Agent button. Without an agent it shows an info dialog and enables the spinner.
            // Choosing an agent then creates the document through SelectedItemHandler.
            this.FindViewById<Button>(Resource.Id.button_scaricoAgente).Click += (sender, e) => {
                //Carico per agente
                if (sagente == "")
                {
                    Android.App.AlertDialog builder = new AlertDialog.Builder(this).Create();
                    builder.SetTitle("Info");
                    builder.SetMessage("Selezionare l'agente");
                    builder.SetButton("OK", Dismiss_Dlg);
                    builder.Show();
                    this.FindViewById<Spinner>(Resource.Id.spinner_agentecarico).Enabled = true;
                    return;
                }
                // With an agent set, a load is inserted as "C" with "A" and an unload as "T" with
                // an empty code. Both carry the agent.
                if (stipo == "C")
                {
                    Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "C",
                    this,
                    DateTime.Today,
                    false,
                    "A",
                    sagente
                    );

                }
                else
                {
                    Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "T",
                    this,
                    DateTime.Today,
                    false,
                    "",
                    sagente
                    );

                }

                Finish();
            };

            // Third button, hidden in both branches above. For a load it inserts "C" with "U";
            // otherwise it inserts "T".
            this.FindViewById<Button>(Resource.Id.button_carico).Click += (sender, e) => {
                if (stipo == "C")
                {
                   Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "C",
                    this,
                    DateTime.Today,
                    false,
                    "U",
                    ""
                    );

                }
                else
                {
                    Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "T",
                    this,
                    DateTime.Today,
                    false,
                    "",
                    ""
                    );

                }
                Finish();
            };
            
        }
        /// <summary>
        /// Choosing an agent creates the document right away. An empty list or a blank code is
        /// ignored. The code is cut to 15 characters (an 18-character code keeps its first 15) and
        /// stored in Cl_Ordine.DescrizionePrenotazione. It is then passed with "A" in a "C" or "T"
        /// document before the activity finishes.
        /// </summary>
        private void SelectedItemHandler(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (myListagenti.Count == 0)
            {
                return;
            }
            if (myListagenti[e.Position].CODICE.Trim() == "")
            {
                return;
            }
            if (stipo == "C")
            {
                sagente = myListagenti[e.Position].CODICE.Trim();
            }
            else
            {
                sagente = myListagenti[e.Position].CODICE.Trim();
            }
            if (sagente.Length > 15)
            {
                sagente = sagente.Substring(0, 15);
            }
            Cl_Ordine.DescrizionePrenotazione = sagente;

           if(stipo == "C")
           {
                Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    stipo,
                    this,
                    DateTime.Today,
                    false,
                    "A",
                    sagente
               );
            }
           else
           {
                Cl_Applicazione.Obj_vendita.Insert_Documenti_NoClienti(
                    "T",
                    this,
                    DateTime.Today,
                    false,
                    "A",
                    sagente
               );
            }
            Finish();

        }

        /// <summary>
        /// Closes the info dialog. sender is the AlertDialog whose button was pressed.
        /// </summary>
        private void Dismiss_Dlg(object sender, DialogClickEventArgs e)
        {
            ((Android.App.AlertDialog)sender).Dismiss();

            
        }
       
         
        /// <summary>
        /// Receives the invoice picked in Lista_Fat_Ord. Dates that are missing or cannot be parsed
        /// become DateTime.MinValue. stampa_XE is reset first. Only when an invoice number is
        /// present is it set from Ci_Sono_Giacenze, after which Genera_Carico_Fat builds the load
        /// and the activity finishes. A result other than Ok, or an empty number, leaves the screen
        /// open.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
             if (resultCode == Result.Ok)
            {
                string sfattura = data.GetStringExtra("NumeroFattura");
               

                DateTime dfatturadoc;
                try
                {
                    dfatturadoc = Convert.ToDateTime(data.GetStringExtra("data_Fattura"));
                }
                catch
                {
                    dfatturadoc = DateTime.MinValue;
                }

                string sordine = data.GetStringExtra("NumeroOrdine");


                DateTime dordinedoc;
                try
                {
                    dordinedoc = Convert.ToDateTime(data.GetStringExtra("DataOrdine"));
                }
                catch
                {
                    dordinedoc = DateTime.MinValue;
                }

                Cl_Applicazione.Obj_vendita.stampa_XE = false;
                if (sfattura != "")
                {
                    Cl_Applicazione.Obj_vendita.stampa_XE = Cl_Applicazione.Obj_vendita.Ci_Sono_Giacenze();

                    Cl_Applicazione.Obj_vendita.Genera_Carico_Fat(sfattura, dfatturadoc, sordine, dordinedoc, this);
                    Finish();
                }
            }

        }





        #endregion
    }
}
