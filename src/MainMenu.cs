using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    // Menu principale: avvio dell'applicazione, log e avanzamento della trasmissione, giro di tentata vendita
    [Activity(Label = "IxteNia", MainLauncher = true, Theme = "@android:style/Theme.NoTitleBar")]
    public class MainMenu : FragmentActivity
    {
        const int RICHIESTA_CONTA_MONETE = 1;
        EditText edtLog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MainMenu);
            Cl_Applicazione.Act_Menu = this;
            Cl_Applicazione.Activity_appl = this;

            // avvio: cartelle, database, allineamento, parametri, stampante, prima inizializzazione
            Cl_Applicazione.Imposta_Directory();
            if (MyDatabase.Crea_Database())
            {
                MyDatabase.GetConnection();
                Cl_Applicazione.Allinea_DB();
                MyDatabase.Leggi_Parametri();
                MyDatabase.Verifica_Inizializzazione();
            }
            Utils.LoadConfig();

            edtLog = FindViewById<EditText>(Resource.Id.edtLog_Trasmissione);
            FindViewById<TextView>(Resource.Id.lblAgente_Main).Text = Cl_Applicazione.Nomeagente;
            FindViewById<TextView>(Resource.Id.lblCodiceTerminale).Text = Cl_Applicazione.Codice_terminale;

            FindViewById<Button>(Resource.Id.btnStatistiche).Click += (s, e) => StartActivity(new Intent(this, typeof(Statistiche_Act)));
            FindViewById<Button>(Resource.Id.btnUtility).Click += (s, e) => StartActivity(new Intent(this, typeof(Configurazione)));
            FindViewById<Button>(Resource.Id.btninizio_giro).Click += (s, e) =>
            {
                if (!Cl_Applicazione.Obj_vendita.InizioGiro)
                {
                    Set_Inizio_Giro();
                }
                else
                {
                    // fine giro: stampa di chiusura, poi conta monete / conferma (PrintModule)
                    Cl_Applicazione.Obj_vendita.Stampa(1008, "", this, false);
                }
            };
        }

        public void Apdate_Dati(string testo, bool fine = false)
        {
            RunOnUiThread(() =>
            {
                edtLog.Text += testo;
                if (fine)
                {
                    MyDatabase.f_SalvaLog(testo);
                }
            });
        }

        public void Update(string tabella, double percentuale)
        {
            RunOnUiThread(() => FindViewById<TextView>(Resource.Id.txtlog1).Text = tabella.Trim() + " " + Math.Round(percentuale).ToString() + "%");
        }

        public void Stop_Imp()
        {
            RunOnUiThread(() =>
            {
                FindViewById<Button>(Resource.Id.btnTrasmetti).Enabled = true;
                FindViewById<Button>(Resource.Id.btnchiudi_trasmissione).Visibility = ViewStates.Visible;
            });
        }

        public void Fn_ChiudiApp_Async()
        {
            RunOnUiThread(() => Finish());
        }

        public void Set_Inizio_Giro()
        {
            Cl_Applicazione.Obj_vendita.Setting_Inifio_Fine_Giro(true);
            FindViewById<Button>(Resource.Id.btninizio_giro).Text = "Fine giro";
        }

        public void Run_Count_Money()
        {
            StartActivityForResult(new Intent(this, typeof(Count_Money)), RICHIESTA_CONTA_MONETE);
        }

        public void Ask_fineGiro()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("Fine giro");
            builder.SetMessage("Chiudere il giro di tentata vendita?");
            builder.SetPositiveButton("SI", (s, e) =>
            {
                Cl_Applicazione.Obj_vendita.Setting_Inifio_Fine_Giro(false);
                FindViewById<Button>(Resource.Id.btninizio_giro).Text = "Inizio giro";
            });
            builder.SetNegativeButton("NO", (s, e) => { });
            builder.Create().Show();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == RICHIESTA_CONTA_MONETE && resultCode == Result.FirstUser)
            {
                Ask_fineGiro();
            }
        }
    }
}
