/*
 * Runs the app's main screen: on creation it publishes itself through the static Cl_Applicazione
 * fields, prepares folders and the database, and loads parameters, terminal, agent and canvass
 * promotions before wiring the menu buttons. The transmit button starts a background thread with
 * one of two paths. The first is an FTP exchange (Scambio_FTP: export, send, receive, import of a
 * zipped bundle, optional app update). The second is a SOAP sync through Cl_TrasmissioneSQL, which
 * is given this activity and reports back through Apdate_Dati, Update and Stop_Imp. Those
 * callbacks post their UI work with RunOnUiThread. The sales round button starts the round or
 * prints its closing, and a coin count result of FirstUser leads to the closing confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using C1.C1Zip;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    // Menu principale: avvio dell'applicazione, log e avanzamento della trasmissione, giro di tentata vendita
    [Activity(Label = "IxteNia", MainLauncher = true, Theme = "@android:style/Theme.NoTitleBar")]
    public class MainMenu : FragmentActivity
    {
        /// <summary>
        /// Request code used by Run_Count_Money and checked in OnActivityResult, so results from
        /// other activities do not trigger the end-of-round question.
        /// </summary>
        const int RICHIESTA_CONTA_MONETE = 1;
        EditText edtLog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MainMenu);
            // Both static references are set first, ahead of the database setup below, so the rest
            // of the startup sequence runs with them in place.
            Cl_Applicazione.Act_Menu = this;
            Cl_Applicazione.Activity_appl = this;

            // avvio: cartelle, database, allineamento, parametri, stampante, prima inizializzazione
            Cl_Applicazione.Imposta_Directory();
            Cl_Applicazione.Path_Dcim = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath; // stampadoc.txt
            // The connection is opened and the data loaded only when Crea_Database returns true;
            // otherwise the menu still comes up and Utils.LoadConfig still runs.
            if (MyDatabase.Crea_Database())
            {
                MyDatabase.GetConnection();
                Cl_Applicazione.Allinea_DB();
                MyDatabase.Leggi_Parametri();
                MyDatabase.Leggi_Terminale();
                MyDatabase.Verifica_Inizializzazione();
                MyDatabase.GetConnection(); // Verifica_Inizializzazione chiude la connessione condivisa
                // agente del terminale e promozioni (canvass), come dopo la ricezione dei dati
                MyDatabase.Leggi_Agente();
                MyDatabase.Query_Ricerca_Articoli_Canvass(Cl_Ordine.myList_Prodotti_Canvass, Cl_Ordine.myList_Prodotti_OmaCanvass);
                MyDatabase.Leggi_Testata_Canvass(Cl_Ordine.lista_tes_canvass);
            }
            Utils.LoadConfig();

            edtLog = FindViewById<EditText>(Resource.Id.edtLog_Trasmissione);

            FindViewById<Button>(Resource.Id.btnInserimento).Click += (s, e) => StartActivity(new Intent(this, typeof(ElencoClienti)));
            FindViewById<Button>(Resource.Id.btnConsultazione).Click += (s, e) => StartActivity(new Intent(this, typeof(ElencoOrdini)));
            FindViewById<Button>(Resource.Id.btnStatistiche).Click += (s, e) => StartActivity(new Intent(this, typeof(Statistiche_Act)));
            FindViewById<Button>(Resource.Id.btnUtility).Click += (s, e) => StartActivity(new Intent(this, typeof(Parametri)));
            // carico del furgone ("C") e scarico a magazzino o ad altro agente (documenti "T")
            FindViewById<Button>(Resource.Id.btnCaricoMagazzino).Click += (s, e) => Cl_Applicazione.Obj_vendita.Select_type_Carico(this, "C");
            FindViewById<Button>(Resource.Id.btnCaricoAgente).Click += (s, e) => Cl_Applicazione.Obj_vendita.Select_type_Carico(this, "T");
            FindViewById<Button>(Resource.Id.btnTrasmetti).Click += (s, e) =>
            {
                // The button stays disabled while a transmission runs, so a second thread cannot
                // start; only Stop_Imp enables it again.
                FindViewById<Button>(Resource.Id.btnTrasmetti).Enabled = false;
                FindViewById<Button>(Resource.Id.btnchiudi_trasmissione).Visibility = ViewStates.Gone;
                edtLog.Text = "";
                // Checkbox states are read here on the UI thread and captured as plain values,
                // because the worker thread must not read views.
                bool wifi = FindViewById<CheckBox>(Resource.Id.chkwifi).Checked;
                if (string.IsNullOrEmpty(Cl_Applicazione.s_webservice) || Cl_Applicazione.Trasmetti_PDF)
                {
                    // senza indirizzo del servizio web (PARAMETRI.INDIRIZZO_WEB_SERVER) la trasmissione va per FTP;
                    // con Trasmetti_PDF anche, ma ordini e incassi vanno a quell'indirizzo per REST (Cl_Trasmission.Trasmetti)
                    bool invia_db = FindViewById<CheckBox>(Resource.Id.chkinviadb).Checked, ricevi_db = FindViewById<CheckBox>(Resource.Id.chkricevidb).Checked;
                    new Thread(() => Trasmetti_FTP(wifi, invia_db, ricevi_db)).Start();
                    return;
                }
                // col servizio web, la sincronizzazione SOAP (Cl_TrasmissioneSQL): i suoi thread scrivono il log e finiscono con Stop_Imp
                bool anagrafiche = FindViewById<CheckBox>(Resource.Id.chkricevianagrafiche).Checked;
                // Articoli_Disponibili() is evaluated inside the lambda, so its database query and
                // web service call also run on the new thread, not on the UI thread.
                new Thread(() => new Cl_TrasmissioneSQL(MyDatabase.conn, this).Trasmetti(Cl_Applicazione.s_webservice, Cl_Applicazione.Codice_terminale,
                    Cl_Applicazione.Data_Ultimo_Aggiornamento, Cl_Applicazione.VersioneSoftware, false, "", anagrafiche, true, -1, "", Articoli_Disponibili(), wifi)).Start();
            };
            FindViewById<Button>(Resource.Id.btnchiudi_trasmissione).Click += (s, e) => FindViewById<Button>(Resource.Id.btnchiudi_trasmissione).Visibility = ViewStates.Gone;
            // The label follows the round state already held by Obj_vendita when the screen is
            // created; afterwards Set_Inizio_Giro and Ask_fineGiro switch it.
            if (Cl_Applicazione.Obj_vendita.InizioGiro)
            {
                FindViewById<Button>(Resource.Id.btninizio_giro).Text = "Fine giro";
            }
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

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshed on every resume, so agent and terminal values changed while another screen
            // was open show when the user comes back.
            FindViewById<TextView>(Resource.Id.lblAgente_Main).Text = Cl_Applicazione.Nomeagente;
            FindViewById<TextView>(Resource.Id.lblCodiceTerminale).Text = Cl_Applicazione.Codice_terminale;
        }

        // con Blocca_APIDISPO la giacenza degli articoli, chiesta al servizio WEB_APIDISPO, va in ettolitri all'importazione degli articoli
        static List<ARTICOLI> Articoli_Disponibili()
        {
            // Without Blocca_APIDISPO, or with an empty WEB_APIDISPO, no service is called and
            // null is passed on to the SOAP sync.
            if (!Cl_Applicazione.Blocca_APIDISPO || Cl_Applicazione.WEB_APIDISPO == "")
            {
                return null;
            }
            // Every article code in the table goes into the request; rows A1, A2, A3 give
            // productList ["A1","A2","A3"].
            List<string> codici = new List<string>();
            using (var cmd = MyDatabase.conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Codice FROM ARTICOLI";
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) codici.Add(r.GetString(0));
            }
            // The null-conditional turns a null service reply into null instead of an exception;
            // each entry keeps only its code and its stock, cast to double, in ettolitri.
            return new ApiServizio.clsApiServizio().InvokeWebService_ListDispo2(new DefinizioneTipi.ProductListRequest { productList = codici.ToArray() })
                ?.Select(d => new ARTICOLI { Codice = d.codiceprodotto, ettolitri = (double)d.giacenza }).ToList();
        }

        // Trasmissione FTP (Cl_Trasmission): invio dei file di tx, ricezione e importazione di quelli della sede
        void Trasmetti_FTP(bool wifi, bool invia_db, bool ricevi_db)
        {
            try
            {
                // Any exception from the exchange becomes an "Errore..." line that is also saved
                // to the log, and Stop_Imp below runs in every case.
                Scambio_FTP(wifi, invia_db, ricevi_db);
            }
            catch (Exception ex)
            {
                Apdate_Dati("Errore..." + ex.Message + "\n", true);
            }
            Stop_Imp();
        }

        void Scambio_FTP(bool wifi, bool invia_db, bool ricevi_db)
        {
            // rx is the folder, under the application path, that receives the files from head
            // office.
            string msg = "", msgInc = "", rx = Path.Combine(Cl_Applicazione.spath_application, "rx");
            bool conferme = false, agg = false;
            Apdate_Dati("Trasmissione dati in corso...\n");
            // The export into tx comes before Imposta_Ordini and Cl_Trasmission.Trasmetti, so the
            // outgoing files exist when sending starts.
            Cl_Applicazione.Esporta_Anavar(Path.Combine(Cl_Applicazione.spath_application, "tx"));
            MyDatabase.Imposta_Ordini(); // i documenti registrati (stato N) passano a S: Esporta_Ordini esporta quelli
            // If sending fails, msg and msgInc are logged together and nothing is received.
            if (!Cl_Trasmission.Trasmetti(ref msg, ref msgInc, wifi, false, invia_db, ricevi_db))
            {
                Apdate_Dati("Errore trasmissione: " + msg + msgInc + "\n", true);
                return;
            }
            Apdate_Dati("Trasmessi dati ...\n", true);
            // Ricevi reports through the ref flags whether order confirmations (conferme) and a
            // data bundle (agg) arrived.
            if (!Cl_Trasmission.Ricevi(ref msg, wifi, ref conferme, ref agg, false))
            {
                Apdate_Dati("Errore ricezione: " + msg + "\n", true);
                return;
            }
            if (conferme)
            {
                // For terminal "07" this imports rx/siaordini_z.07.
                MyDatabase.Importa_Conferme_Ordini(Path.Combine(rx, "siaordini_z." + Cl_Applicazione.Codice_terminale));
            }
            if (agg)
            {
                // sede<terminale>.000 è lo zip dei file SIA*.<terminale> da importare
                Apdate_Dati("Elaborazione in corso...\n");
                // For terminal "07" the bundle is rx/sede07.000.
                string sede = Path.Combine(rx, "sede" + Cl_Applicazione.Codice_terminale + ".000");
                C1ZipFile zip = new C1ZipFile();
                zip.Open(sede);
                // Each entry is extracted into rx, imported under its name without extension
                // ("SIACLIENTI.07" gives "SIACLIENTI"), deleted, and shown at 100%; an exception
                // here skips Close and the deletes and reaches Trasmetti_FTP's catch.
                foreach (C1ZipEntry voce in zip.Entries)
                {
                    string sfile = Path.Combine(rx, voce.FileName);
                    voce.Extract(sfile);
                    using (StreamReader sr = new StreamReader(sfile))
                    {
                        MyDatabase.Importa_File(sr, Path.GetFileNameWithoutExtension(sfile));
                    }
                    // The delete comes after the using block, so the reader has released the file.
                    File.Delete(sfile);
                    Update(voce.FileName, 100);
                }
                // The archive is closed before it is deleted.
                zip.Close();
                File.Delete(sede);
            }
            if (Cl_Applicazione.Borscapoarea)
            {
                Cl_Trasmission.Ricevi_BorsCapo(ref msg, wifi);
            }
            string apk = Cl_Trasmission.Ricevi_Agg_Software(ref msg, wifi);
            // The final message depends only on agg, not on confirmations or the software check.
            Apdate_Dati(agg ? "Ricevuti dati ...\n" : "Nessun dato da ricevere\n", true);
            // An empty string means no update; otherwise the update is started on the UI thread
            // after the log line.
            if (apk != "")
            {
                RunOnUiThread(() => Cl_Applicazione.Aggiorna_app(this, apk));
            }
        }

        /// <summary>
        /// Callable from any thread; with fine set, the same text is also saved through f_SalvaLog
        /// inside the posted callback, so saves keep the order in which they were posted.
        /// </summary>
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
            // The percentage is rounded before display: (" ARTICOLI ", 99.6) shows "ARTICOLI
            // 100%".
            RunOnUiThread(() => FindViewById<TextView>(Resource.Id.txtlog1).Text = tabella.Trim() + " " + Math.Round(percentuale).ToString() + "%");
        }

        /// <summary>
        /// The end of every transmission: it enables the transmit button again and shows the close
        /// button, which hides only itself when pressed.
        /// </summary>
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
            // Lets code on another thread close the activity by posting Finish to the UI thread.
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

        /// <summary>
        /// Only SI closes the round and resets the label; NO leaves the round open with "Fine giro"
        /// still showing.
        /// </summary>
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
            // Both the request code and FirstUser are required; Ok or Canceled from the coin count
            // does not ask.
            if (requestCode == RICHIESTA_CONTA_MONETE && resultCode == Result.FirstUser)
            {
                Ask_fineGiro();
            }
        }
    }
}
