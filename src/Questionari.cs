/*
 * Runs an Android screen where a client's questionnaires are listed and answered, page by page.
 * OnCreate reads the client, agent and status from the Intent and fills the header list. Picking a
 * header runs Seleziona_Questionario, which loads the question rows, groups them into tabs by page
 * code and shows the first page. The answer dialogs and setters write into the shared row list,
 * refresh the row view last touched, recompute the score and enable the buttons. Registering sends
 * the rows, the score and the multiple-choice selections to Cl_Applicazione.Registra_questionario
 * and reloads the questionnaire.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Data.SqlClient;
using System.Collections.Generic;
using IxteNia.DefinizioneTipi;
using SQLite;
using IxteNia.GestioneApplicazione;
using Android.Provider;
using Android.Graphics;
using Android.Net;
using static Android.Views.View;
using Android.Text;
using System.Linq;
using System.Net.Mail;
using Android.Telephony;
using Android.Preferences;
using static Android.Media.Audiofx.DynamicsProcessing;
using static Android.InputMethodServices.Keyboard;
using static Android.Content.ClipData;
using Java.Lang;

namespace IxteNia
{
    [Activity(Label = "Questionari", Theme = "@android:style/Theme.NoTitleBar")]
    public class Questionari : Activity
    {
        /// <summary>
        /// Header rows for the client's questionnaires, bound to the header ListView and searched
        /// by CODICE when a questionnaire is registered.
        /// </summary>
        public List<TableItem_TestataQuestionari> Lista_Questionari;
        public List<TableItem_Pagine> Lista_Pagine = new List<TableItem_Pagine>();

        /// <summary>
        /// Question rows of the current questionnaire, every page together; answer setters change
        /// these objects in place and Calcola_Punteggio sums them.
        /// </summary>
        public List<TableItem_RigheQuestionari> Lista_Righe_Questionari;
        /// <summary>
        /// Options of the tabular question being answered, refilled for each question before the
        /// selection dialog uses it.
        /// </summary>
        public List<TableItem_Risposte_Tabellari> lista_risposte = new List<TableItem_Risposte_Tabellari>();
        /// <summary>
        /// Selected options of multiple-choice questions, keyed by questionnaire code, question
        /// code and CODICE_RISPOSTA; cleared whenever another questionnaire is selected and passed
        /// along on registration.
        /// </summary>
        public List<TableItem_Risposte_Tabellari> lista_risposte_multiple = new List<TableItem_Risposte_Tabellari>();
        ListView listadettaglioquestionari; View view_NoteOrdine;View view_tabella;
        private string scliente; private string snomecliente; private string sagente; private string StatoCliente;
        Button btn_annulla; Button btn_registra;Button btn_chiudi;
        /// <summary>
        /// Code of the questionnaire and of the question now being answered; the dialog confirm
        /// handlers read them, so the Setta_* methods set them before opening a dialog.
        /// </summary>
        string scodice_questionario; string scodice_domanda;
        bool area_manager;
        /// <summary>
        /// max_questionario is recomputed on each selection and is not otherwise read here;
        /// idx_risposta is not read here.
        /// </summary>
        double max_questionario; int idx_risposta;
        TextView edtrispostatesto;DateTime dal;
        ListView lstabelle;Bundle mybundle;
        string risposta_testo = "";
        /// <summary>
        /// Page code chosen by Cambia_Pagina; the answer setters only change rows on this page.
        /// </summary>
        string pagina_Selezionata;
        Dialog dialog_quantita;
        EditText edtquantita;View text_entry_tastiera;
        /// <summary>
        /// Registration time of the current questionnaire, DateTime.MinValue until a questionnaire
        /// supplies one.
        /// </summary>
        public DateTime data_registrazione = DateTime.MinValue;
        public ListView lista_tes_questionari;
        public ListView righe_questionari;
        public ListView righe_questionari2;

        /// <summary>
        /// Row view of the question last acted on, set by the Setta_* methods; Refresh_view_Row
        /// redraws only this view.
        /// </summary>
        View view_riga;
        /// <summary>
        /// dialog_tab is static, so the tabular dialog reference is shared by every instance of
        /// this activity.
        /// </summary>
        AlertDialog.Builder builder;static Dialog dialog_tab;

        /// <summary>
        /// Header row view last clicked, used to show the registration result without reloading the
        /// header list.
        /// </summary>
        View testata_que;

        /// <summary>
        /// Reads the client data from the Intent, wires the buttons, starts with both action
        /// buttons disabled and loads the headers, which also opens the first questionnaire.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            mybundle = bundle;
            SetContentView(Resource.Layout.testi_questionario);

            scliente = Intent.GetStringExtra("codice");
            snomecliente = Intent.GetStringExtra("RagioneSociale");
            sagente = Intent.GetStringExtra("Agente");
            StatoCliente = Intent.GetStringExtra("Nuovo");
            Button btn_esci = FindViewById<Button>(Resource.Id.btn_esci);
            // Before finishing, resets the shared client view's cancel image to the home icon,
            // when that view and its image exist.
            btn_esci.Click += delegate

            {
                if (Cl_Applicazione.view_cliente != null)
                {
                    if (Cl_Applicazione.view_cliente.FindViewById<ImageView>(Resource.Id.btn_Annulla) != null)
                    {
                        Cl_Applicazione.view_cliente.FindViewById<ImageView>(Resource.Id.btn_Annulla).SetImageResource(Resource.Drawable.ic_menu_home);
                    }
                }
                this.Finish();
                return;
            };

            btn_registra = FindViewById<Button>(Resource.Id.btn_Registra);
            // Saves the answers, marks the matching header as reached with the current time, then
            // reloads the same questionnaire so the rows reflect the save.
            btn_registra.Click += delegate

            {

                // Calcola_Punteggio is evaluated here, so the saved score is the sum of
                // peso_calcolato over the rows answered at the moment of the click.
                Cl_Applicazione.Registra_questionario(Lista_Righe_Questionari, scodice_questionario, scliente, Calcola_Punteggio(), snomecliente,lista_risposte_multiple);
             


                data_registrazione = DateTime.Now;
                // Only the first header whose CODICE matches the current questionnaire is updated;
                // the loop breaks after it.
                for (int i = 0; i <= Lista_Questionari.Count() - 1; i++)
                {
                    if (Lista_Questionari[i].CODICE == scodice_questionario)
                    {
                        Lista_Questionari[i].Raggiunto = "S";
                        Lista_Questionari[i].data_registrazione = data_registrazione;
                        // When a header row view was captured by a click, its texts and image are
                        // set directly and the list is not reloaded; with no captured view the
                        // whole header list is rebuilt by Refresh_Questionari.
                        if (testata_que != null)
                        {
                            testata_que.FindViewById<TextView>(Resource.Id.RECORDQ_DataRegistrazione).Text = data_registrazione.ToString();
                            testata_que.FindViewById<TextView>(Resource.Id.RECORDQ_Raggiunto).Text = "S";
                            testata_que.FindViewById<ImageView>(Resource.Id.RECORDQ_ImgRaggiunto).Visibility= ViewStates.Visible;
                            break;
                        }
                        Refresh_Questionari();
                        break;

                    }

                }
                    // This second timestamp replaces the first and is the date given to
                    // Seleziona_Questionario.
                    data_registrazione = DateTime.Now;
                Seleziona_Questionario(scodice_questionario, scliente, area_manager, dal, data_registrazione);
                return;
            };
            btn_annulla = FindViewById<Button>(Resource.Id.btn_Annulla);
            // btn_chiudi resolves the same view id as btn_esci, so that button receives this
            // second Click handler as well, which also finishes.
            btn_chiudi = FindViewById<Button>(Resource.Id.btn_esci);
            btn_chiudi.Click += delegate
            {
                this.Finish();
                return;
            };
            // Cancel only disables the two buttons; answers already written into the rows stay as
            // they are.
            btn_annulla.Click += delegate
            {
                Abilita_Bottoni(false);
                return;
            };
            btn_annulla.Enabled = false;
            Abilita_Bottoni(false);
            // Loads the headers; when there is at least one, the first questionnaire is opened at
            // once.
            Seleziona_Testate_Questionario(scliente,sagente, StatoCliente);
        }
        /// <summary>
        /// Asks Cl_Applicazione.Recupera_Questionari to refresh the same list object, then binds a
        /// fresh row adapter to the header ListView.
        /// </summary>
        public void Refresh_Questionari()
        {
            Cl_Applicazione.Recupera_Questionari(Lista_Questionari, scliente, sagente, StatoCliente);
            lista_tes_questionari = FindViewById<ListView>(Resource.Id.lista_tes_questionario);
            // The previous adapter is disposed before being replaced so the list does not keep it.
            if (lista_tes_questionari.Adapter != null)
            {
                lista_tes_questionari.Adapter.Dispose();
            }
            lista_tes_questionari.Adapter = null;
            lista_tes_questionari.Adapter = new Cl_Stile_RigaTestataQuestionari(this, Lista_Questionari);
        }
        /// <summary>
        /// Creates the header list on first use, has Cl_Applicazione.Recupera_Questionari work on
        /// it, binds it, and opens the first questionnaire if the list is not empty.
        /// </summary>
        public void Seleziona_Testate_Questionario(string scodice,string sagente, string NuovoCliente)
        {
            if (Lista_Questionari == null) Lista_Questionari = new List<TableItem_TestataQuestionari>();
            Cl_Applicazione.Recupera_Questionari(Lista_Questionari,scodice, sagente, NuovoCliente);

            lista_tes_questionari = FindViewById<ListView>(Resource.Id.lista_tes_questionario);
            lista_tes_questionari.Adapter = new Cl_Stile_RigaTestataQuestionari(this, Lista_Questionari);

            lista_tes_questionari.FastScrollEnabled = true;
            lista_tes_questionari.TextFilterEnabled = true;

            // Each click reads code, validity date and registration date from the clicked row's
            // TextViews, so those texts must be in a form Convert.ToDateTime accepts or the
            // handler throws.
            lista_tes_questionari.ItemClick += (sender, args) =>
            {
                var line = args.View;

                scodice_questionario = line.FindViewById<TextView>(Resource.Id.RECORDQ_Codice).Text;

                    Seleziona_Questionario(scodice_questionario, scliente , false, Convert.ToDateTime(line.FindViewById<TextView>(Resource.Id.RECORDQ_VALIDITAAL).Text),Convert.ToDateTime(line.FindViewById<TextView>(Resource.Id.RECORDQ_DataRegistrazione).Text));
                // The clicked view is kept after the selection so the register button can update
                // this header in place.
                testata_que = args.View;
               

            };
            // Reset so that with an empty list the registration date stays DateTime.MinValue.
            data_registrazione = DateTime.MinValue;
            if (Lista_Questionari.Count() > 0)
            {
                data_registrazione = Lista_Questionari[0].data_registrazione;
                Seleziona_Questionario(Lista_Questionari[0].CODICE, scliente, false, Convert.ToDateTime(Lista_Questionari[0].VALIDITAAL), Lista_Questionari[0].data_registrazione);
            }
            
                Abilita_Bottoni(false);
        }
        /// <summary>
        /// Sets both buttons to the given state and colours their text: white when enabled, gray
        /// when disabled.
        /// </summary>
        void Abilita_Bottoni(bool abilitato)
        {
            if (btn_annulla != null)
            {
                btn_annulla.Enabled = abilitato;
            }
            if (btn_registra != null)
            {
                btn_registra.Enabled = abilitato;
            }
            if (btn_annulla.Enabled)
            {
                btn_annulla.SetTextColor(Android.Graphics.Color.White);
            }
            else {
                btn_annulla.SetTextColor(Android.Graphics.Color.Gray);
            }
            if (btn_registra.Enabled)
            {
                btn_registra.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                btn_registra.SetTextColor(Android.Graphics.Color.Gray);
            }

        }
        /// <summary>
        /// Clears lista_risposte, lets Cl_Applicazione.Leggi_Risposte work on it for the given
        /// questionnaire and question, and returns a spinner adapter of the descriptions in the
        /// same order as lista_risposte.
        /// </summary>
        public ArrayAdapter Imposta_Elenco_Risposte(string codice_questionario, string codice_domanda)
        {
            lista_risposte.Clear();
            Cl_Applicazione.Leggi_Risposte(lista_risposte, codice_questionario, codice_domanda);
            List<string> items = new List<string>();
            foreach (TableItem_Risposte_Tabellari it in lista_risposte)
            {
                items.Add(it.Descrizione);
            }
            ArrayAdapter<string> arrAd = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);

            return arrAd;
        }
        /// <summary>
        /// Makes a questionnaire current: stores its code, dates and flag, loads its rows and the
        /// multiple selections, rebuilds one tab per page, shows the first page and computes the
        /// score.
        /// </summary>
        void Seleziona_Questionario(string _scodice_questionario, string scliente, bool _area_manager, DateTime _dal, DateTime data_reg)
        {
            // Cleared before loading so the selections of the previous questionnaire do not carry
            // over.
            lista_risposte_multiple.Clear();
            scodice_questionario = _scodice_questionario;
            data_registrazione = data_reg;
            if (Lista_Righe_Questionari == null) Lista_Righe_Questionari = new List<TableItem_RigheQuestionari>();
           
            area_manager = _area_manager;
            dal = _dal;
            // The same row list and multiple-selection list objects are handed over, so any
            // adapters already holding them stay bound to those objects.
            Cl_Applicazione.Recupera_Domande_Questionari(Lista_Righe_Questionari, scodice_questionario, scliente, lista_risposte_multiple);
           
            Lista_Pagine.Clear();
            string codice = "";int cont = 0;
            TabHost UITabHost=  FindViewById<TabHost>(Android.Resource.Id.TabHost);
            // Any exception thrown while clearing the tabs is discarded and page building
            // continues.
            try
            {
                UITabHost.ClearAllTabs();
            }
            catch
            {
            }
            
            // Rows are sorted by page code and a page is added each time the code changes; for
            // rows on pages B, A, B this gives two pages, "1. " plus A's description and "2. "
            // plus B's description. OrderBy keeps the original order within a page.
            foreach (TableItem_RigheQuestionari riga in Lista_Righe_Questionari.OrderBy(ee => ee.CODICE_PAGINA))
            {
             if (codice != riga.CODICE_PAGINA)
                {
                    cont++;
                    TableItem_Pagine pagina = new TableItem_Pagine();
                    pagina.CODICE_PAGINA = riga.CODICE_PAGINA;
                    pagina.DESCRIZIONE_PAGINA = cont.ToString()+". " + riga.DESCRIZIONE_Pagina;
                    pagina.Selezionata = false;
                    Lista_Pagine.Add(pagina);
                    codice = riga.CODICE_PAGINA;
                }

            }
            
           
            // Tabs are created in Lista_Pagine order, so a tab's position equals its index in
            // Lista_Pagine, which the TabChanged handler relies on.
            string[] arr_pag = new string[Lista_Pagine.Count];
            for (int i=0;i<=Lista_Pagine.Count()-1;i++)
            {
                arr_pag[i] = Lista_Pagine[i].DESCRIZIONE_PAGINA;
                CreateTab(typeof(PaginaActivity), Lista_Pagine[i].CODICE_PAGINA, Lista_Pagine[i].DESCRIZIONE_PAGINA);
            }
            UITabHost.TabChanged += (sender, args) =>
            {
                // first, cast the sender back into a TabHost
                var host = sender as TabHost;

                // then use that to get the current tab position
                var tabPosition = host.CurrentTab;
                // do the actions depending upon the currently selected tab
                Cambia_Pagina(Lista_Pagine[tabPosition].CODICE_PAGINA);
                return;

            };
            // Buttons start disabled after every selection; only a new answer enables them.
            Abilita_Bottoni(false);
            if (Lista_Pagine.Count() > 0)
            {
                Cambia_Pagina(Lista_Pagine[0].CODICE_PAGINA);
            }
            // The score is recomputed from the freshly loaded rows; its result is not stored here.
            max_questionario =Cl_Applicazione.f_Trova_Max_Questionario(scodice_questionario,"");
            Calcola_Punteggio();
         }
        /// <summary>
        /// Adds one tab whose content is a PaginaActivity started with the page code and its label
        /// as extras; the label also becomes the tab's tag and indicator.
        /// </summary>
        void CreateTab(Type activityType, string tag, string label)
        {
            TabHost UITabHost= FindViewById<TabHost>(Android.Resource.Id.TabHost);
            TabHost.TabSpec spec;
            //Create an Intent to launch an Activity for the tab (to be reused)
            var intent = new Intent(this, typeof(PaginaActivity));
            // NewTask is added to the intent's flags before it is used as tab content.
            intent.AddFlags(ActivityFlags.NewTask);

            //Passiamo direttamente il codice della pagina corrente
            intent.PutExtra("scodice_pagina", tag);
            intent.PutExtra("sdescrizione_pagina", label);
            // Initialize a TabSpec for each tab and add it to the TabHost
            spec = UITabHost.NewTabSpec(label);

              spec.SetIndicator(label);
              spec.SetContent(intent); 


            // TabHost needs Setup with a LocalActivityManager before it can host tabs whose
            // content is an Intent; a new manager is created and given the saved bundle each time
            // a tab is added.
            LocalActivityManager mLocalActivityManager = new LocalActivityManager(this, false);
            mLocalActivityManager.DispatchCreate(mybundle);

            UITabHost.Setup(mLocalActivityManager);
             UITabHost.AddTab(spec);
           
        }

        /// <summary>
        /// Sums peso_calcolato over rows with HA_RISPOSTO true; answered rows weighing 2 and 3 and
        /// an unanswered one weighing 5 give 5.
        /// </summary>
        double Calcola_Punteggio()
        {
            double punteggio = 0;
            foreach (TableItem_RigheQuestionari riga in Lista_Righe_Questionari)
            {
                if (riga.HA_RISPOSTO == true)
                {
                    punteggio += riga.peso_calcolato;
                }
            }
            return punteggio;
        }

        /// <summary>
        /// Marks only the given page as selected, records its code and binds the detail list to the
        /// rows of that page. The code must be in Lista_Pagine, or First throws.
        /// </summary>
        public void Cambia_Pagina(string codice_pagina)
        {

            for (int i = 0; i <= Lista_Pagine.Count() - 1; i++)
            {
                Lista_Pagine[i].Selezionata = false;
            }
            Lista_Pagine.Where(ee => ee.CODICE_PAGINA == codice_pagina).First().Selezionata = true;
            pagina_Selezionata = Lista_Pagine.Where(ee => ee.CODICE_PAGINA == codice_pagina).First().CODICE_PAGINA;
            listadettaglioquestionari = FindViewById<ListView>(Resource.Id.listView_dettaglioquestionari);
       
            if (listadettaglioquestionari != null)
            {
                // A new adapter over a filtered copy of the rows is created on each page change;
                // the row objects themselves are shared, so answers made through it reach
                // Lista_Righe_Questionari.
                listadettaglioquestionari.Adapter = new cl_Riga_Dettaglio_Questionari(this, Lista_Righe_Questionari.Where(ee => ee.CODICE_PAGINA == codice_pagina).ToList());
                listadettaglioquestionari.FastScrollEnabled = true;
                listadettaglioquestionari.TextFilterEnabled = true;

                listadettaglioquestionari.ItemClick += (sender, args) =>
                {
                };
            }
            
        }
        /// <summary>
        /// Inserts a keypad key into the number field, replacing any selected text, then reformats
        /// the value unless the key is the comma.
        /// </summary>
        void Key_Edit(string ss)
        {
            if (edtquantita != null)
            {
                int lunghezza, pos;
                // Characters after the selection, kept after the insert; for "45" fully selected,
                // start 0 and end 2, it is 0, so pressing 7 gives "" + "7" + "" = "7".
                lunghezza = edtquantita.Length() - edtquantita.SelectionEnd;
                if (lunghezza < 0)
                {
                    lunghezza = 0;
                }
                pos = edtquantita.SelectionStart;
                if (pos < 0)
                {
                    pos = 0;
                }
                // With the caret at the very start and no selection the key is appended instead,
                // so "12" followed by 3 becomes "123".
                if (edtquantita.SelectionStart == 0 && edtquantita.SelectionEnd == 0)
                {
                    edtquantita.Text = edtquantita.Text + ss;

                }
                else
                {

                    edtquantita.Text = edtquantita.Text.Substring(0, pos) + ss + edtquantita.Text.Substring(edtquantita.SelectionEnd, lunghezza);
                }
                // A comma is left unformatted so "12," survives until the next digit is typed.
                if (ss != ",")
                {

                    double d = 0;
                    try
                    {
                        // Text that does not parse leaves d at 0, so the field is rewritten as
                        // "0".
                        d = Convert.ToDouble(edtquantita.Text);
                    }
                    catch { }
                    // Usually formats with up to two decimals, dropping trailing zeros. A zero
                    // typed right after the comma uses one fixed decimal instead, so with a
                    // comma-decimal culture "12,0" stays "12,0" rather than collapsing to "12".
                    edtquantita.Text = string.Format(ss == "0" && edtquantita.Text.IndexOf(",") == edtquantita.Text.Length - 2 ? "{0:0.0}" : "{0:0.##}", d);
                }
            }

        
        }
        /// <summary>
        /// Stores the row, question code and target TextView, then opens the text dialog with the
        /// row's current text.
        /// </summary>
        public void Setta_risposta_testo(View _view_riga, string _scodice_domanda, TextView testo)
        {
            view_riga = _view_riga;
            scodice_domanda = _scodice_domanda;
            edtrispostatesto = testo;
            risposta_testo = edtrispostatesto.Text;
            // Android creates a managed dialog once per id and reuses it, so when the note view
            // already exists its text is refreshed here.
            if (view_NoteOrdine != null)
            {
                view_NoteOrdine.FindViewById<TextView>(Resource.Id.et_note_descrizione_view).Text = risposta_testo ;

            }
            // Id 15 selects the text-answer branch of OnCreateDialog.
            ShowDialog(15);
        }
        /// <summary>
        /// Stores the row, question code and target TextView, then opens the numeric keypad dialog,
        /// handled by case 502 of OnCreateDialog.
        /// </summary>
        public void Setta_risposta_numero(View _view_riga, string _scodice_domanda, TextView testo)
        {
            view_riga = _view_riga;
            scodice_domanda = _scodice_domanda;
            edtrispostatesto = testo;
            ShowDialog(502);
        }

        /// <summary>
        /// Loads the options of the question and opens the selection dialog (case 112 of
        /// OnCreateDialog).
        /// </summary>
        public void Setta_Risposta_Tabellare(View _view,  string codice_domanda, string codice_risposta)
        {
            view_riga = _view;
            scodice_domanda = codice_domanda;
            Cl_Applicazione.Leggi_Risposte(lista_risposte, scodice_questionario, scodice_domanda);
            // The dialog view is only present after its first creation; on later openings the
            // options are re-marked here from lista_risposte_multiple, since the reused dialog
            // skips Crea_Dialog.
            if (view_tabella != null)
            {
                lstabelle = view_tabella.FindViewById<ListView>(Resource.Id.listView_righedoc);
                for (int i = 0; i <= lista_risposte.Count() - 1; i++)
                {
                    lista_risposte[i].Selezionata = "";
                    lista_risposte[i].CODICE_RISPOSTA = "";
                    // An option is marked selected when a stored multiple selection has the same
                    // questionnaire and question and a CODICE_RISPOSTA equal to the option's
                    // Posizione as text; for Posizione 3 the stored code must be "3".
                    if (lista_risposte_multiple.Where(ee => ee.Codice_Domanda == lista_risposte[i].Codice_Domanda && ee.Codice_Questionario == lista_risposte[i].Codice_Questionario && ee.CODICE_RISPOSTA == lista_risposte[i].Posizione.ToString()).Count() > 0)
                    {
                        lista_risposte[i].CODICE_RISPOSTA = lista_risposte_multiple.Where(ee => ee.Codice_Domanda == lista_risposte[i].Codice_Domanda && ee.Codice_Questionario == lista_risposte[i].Codice_Questionario && ee.CODICE_RISPOSTA == lista_risposte[i].Posizione.ToString()).First().CODICE_RISPOSTA;
                        lista_risposte[i].Selezionata = "S";
                    }
                }
            }
            ShowDialog(112);
        }
        /// <summary>
        /// Builds and shows the tabular selection dialog, disposing any earlier builder and dialog
        /// first, and stores it in dialog_tab.
        /// </summary>
        void Crea_Dialog()
        {
            if (builder != null ) builder.Dispose();
            if (dialog_tab != null) dialog_tab.Dispose();

            builder = new AlertDialog.Builder(this);
            builder.SetIcon(Resource.Drawable.ic_ai_png);
            builder.SetTitle("Risposta tabellare");
            view_tabella = LayoutInflater.Inflate(Resource.Layout.customAlertViewRisplinete, null);

            lstabelle = view_tabella.FindViewById<ListView>(Resource.Id.listView_righedoc);
            // Clears each option's flag and sets it from lista_risposte_multiple with the same
            // Posizione-as-code rule, also writing that code into the option.
            for (int i = 0; i <= lista_risposte.Count() - 1; i++)
            {
                lista_risposte[i].Selezionata = "";
                if (lista_risposte_multiple.Where(ee => ee.Codice_Domanda == lista_risposte[i].Codice_Domanda && ee.Codice_Questionario == lista_risposte[i].Codice_Questionario && ee.CODICE_RISPOSTA == lista_risposte[i].Posizione.ToString()).Count() > 0)
                {
                    lista_risposte[i].Selezionata = "S";
                    lista_risposte[i].CODICE_RISPOSTA = lista_risposte[i].Posizione.ToString();
                }
            }
            lstabelle.Adapter = new cl_Riga_Select_Tabelle(this, lista_risposte);
            lstabelle.FastScrollEnabled = true;
            lstabelle.TextFilterEnabled = true;
            lstabelle.ItemClick += (sender, args) =>
            {
            };
            builder.SetView(view_tabella);
            // "Conferma" is placed on the negative button and "Annulla" on the positive one;
            // confirming runs OkConfermaSelezione.
            builder.SetNegativeButton("Conferma", OkConfermaSelezione);
            builder.SetPositiveButton("Annulla", CancelClicked);
            dialog_tab = builder.Create();
            dialog_tab.Show();
        }
        /// <summary>
        /// Builds the managed dialogs for ids 15 (text), 502 (numeric keypad) and 112 (table
        /// selection); any other id gives null.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            switch (id)
            {
                case 15:
                    AlertDialog.Builder build_note = new AlertDialog.Builder(this);
                    build_note.SetIcon(Resource.Drawable.ic_ai_png);
                    build_note.SetTitle("Risposta testuale");
                    view_NoteOrdine = LayoutInflater.Inflate(Resource.Layout.Layout_NoteQuestionario, null);
                    view_NoteOrdine.FindViewById<TextView>(Resource.Id.et_note_descrizione_view).Text = risposta_testo;
                    build_note.SetView(view_NoteOrdine);
                    build_note.SetNegativeButton("Conferma", OkClicked_Nota);
                    build_note.SetPositiveButton("Annulla", CancelClicked);
                    return build_note.Create();

                case 502:
                    AlertDialog.Builder build_num = new AlertDialog.Builder(this);
                    build_num.SetIcon(Resource.Drawable.ic_ai_png);
                    build_num.SetTitle("Risposta numerica");
                    text_entry_tastiera = LayoutInflater.Inflate(Resource.Layout.DialogNumQuestionario, null);
                    edtquantita = text_entry_tastiera.FindViewById<EditText>(Resource.Id.et_note_descrizione);
                    // The field starts from the row's current text, fully selected, so the first
                    // key typed replaces it through Key_Edit.
                    edtquantita.Text = edtrispostatesto.Text;
                    edtquantita.SelectAll();
                    // Each digit button sends its own trimmed label to Key_Edit.
                    foreach (int id_tasto in new int[] { Resource.Id.Button_num_0, Resource.Id.Button_num_1, Resource.Id.Button_num_2, Resource.Id.Button_num_3, Resource.Id.Button_num_4, Resource.Id.Button_num_5, Resource.Id.Button_num_6, Resource.Id.Button_num_7, Resource.Id.Button_num_8, Resource.Id.Button_num_9 })
                    {
                        Button btnnum = text_entry_tastiera.FindViewById<Button>(id_tasto);
                        btnnum.Click += (object b, EventArgs c) => { Key_Edit(btnnum.Text.Trim()); };
                    }
                    // The Canc button runs om, which resets the field to "0".
                    text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_numCanc).Click += om;
                    build_num.SetView(text_entry_tastiera);
                    build_num.SetNegativeButton("Conferma", OkConfermaQuantita);
                    build_num.SetPositiveButton("Annulla", CancelClicked);
                    return build_num.Create();

                case 112:
                    Crea_Dialog();
                    return dialog_tab;
            }
            return null;
        }
        /// <summary>
        /// Records a text, number or boolean answer on the matching row of the current page, gives
        /// it its full question weight, redraws it and enables the buttons.
        /// </summary>
        public void Imposta_Risposta_Non_Tabellare(string scodice_questionario, string scodice_domanda, string stesto, string snumero,bool check)
        {
            // An empty number is treated as "0" before conversion.
            if (snumero == "") snumero = "0";
            bool trovato = false;int indice=0;
            foreach (TableItem_RigheQuestionari riga in Lista_Righe_Questionari)
            {
               if (riga.CODICE_QUESTIONARIO == scodice_questionario && riga.CODICE_DOMANDA == scodice_domanda)
               {
                   // Rows of the same question on other pages are skipped; only the first match on
                   // the current page is changed.
                   if (riga.CODICE_PAGINA == pagina_Selezionata)
                   {
                        riga.HA_RISPOSTO = true;
                        riga.CODICE_RISPOSTA = "0";
                        riga.NEXTACTION = "";
                      riga.peso_risposta = 0;
                      // TIPOLOGIA picks the field: "S" text, "N" number (left unchanged if it does
                      // not parse), "B" checkbox; other types keep only the common fields.
                      if (riga.TIPOLOGIA == "S" )
                        {
                            riga.Testo_Risposta = stesto;
                        }
                      else
                        {
                            if (riga.TIPOLOGIA == "N")
                            {
                                try
                                {
                                    riga.Numero_Risposta = Convert.ToDouble(snumero);
                                }
                                catch { }
                            }
                            else
                            {
                                if (riga.TIPOLOGIA == "B")
                                {
                                    riga.Bool_Risposta = check;
                                }
                            }
                        }
                        // Both the answer weight and the counted weight equal the question weight,
                        // so a row weighing 4 adds 4 to the score.
                        riga.peso_risposta = riga.peso;
                        riga.peso_calcolato = riga.peso;
                        riga.VISUALIZZA_NEXTACTION = false ;
                        // indice counts over the whole row list, so Refresh_view_Row finds the
                        // same row by position.
                        Refresh_view_Row(indice, null);
                      trovato = true;
                    break;
                   }
               }
                indice++;
            }
            Calcola_Punteggio();
            Abilita_Bottoni(true);
        }
        /// <summary>
        /// Applies a tabular option to the matching row of the current page: answer position, next
        /// action, text, code and weights, then redraws it and closes the selection dialog.
        /// </summary>
        public void Imposta_Risposta(TableItem_Risposte_Tabellari it)
        {
            bool trovato = false;
            int indice = 0;
            // Only rows of the current questionnaire and page are walked, and the row is passed to
            // Refresh_view_Row directly, so the index within this filtered sequence is not used to
            // look it up.
            foreach (TableItem_RigheQuestionari riga in Lista_Righe_Questionari.Where(ee => ee.CODICE_QUESTIONARIO == scodice_questionario && ee.CODICE_PAGINA == pagina_Selezionata))
            {
                if (riga.CODICE_QUESTIONARIO == it.Codice_Questionario && riga.CODICE_DOMANDA == it.Codice_Domanda)
                {
                        if (riga.CODICE_PAGINA == pagina_Selezionata)
                    {       
                        riga.HA_RISPOSTO = true;
                        riga.POSIZIONE = it.Posizione.ToString();
                        riga.NEXTACTION = it.Next_Action;
                        riga.peso_risposta = it.Peso;
                        // The counted weight is the option weight times the question weight; 0.5
                        // times 4 gives 2.
                        riga.peso_calcolato = it.Peso * riga.peso;
                        riga.Testo_Risposta = it.Descrizione;
                        riga.VISUALIZZA_NEXTACTION= it.Attiva_NextAction == "S";
                            riga.CODICE_RISPOSTA = it.CODICE_RISPOSTA;
                            Refresh_view_Row(indice, riga);
                        trovato = true;
                        if(dialog_tab != null)dialog_tab.Cancel();
                            Abilita_Bottoni(true);
                            break;
                        }
                }
                indice++;
            }
            Calcola_Punteggio();
            Abilita_Bottoni(true);
        }
       
        /// <summary>
        /// Sets or clears the answered flag of the matching row from a confirmation toggle and
        /// recomputes its counted weight.
        /// </summary>
        public void Imposta_Conferma(string scodice_questionario, string scodice_domanda, bool selected)
        {
           
            bool trovato = false;
            int indice = 0;
            foreach (TableItem_RigheQuestionari riga in Lista_Righe_Questionari)
            {
                if (riga.CODICE_QUESTIONARIO == scodice_questionario && riga.CODICE_DOMANDA == scodice_domanda && riga.CODICE_PAGINA==pagina_Selezionata)
                {
                   
                    riga.HA_RISPOSTO = selected;
                    if (selected == true)
                    {
                        riga.Confermata = "S";
                    }
                    else
                    {
                        riga.Confermata = "N";
                    }
                        // For text, number and boolean rows the counted weight is the stored
                        // answer weight; other rows multiply question weight by answer weight, as
                        // Imposta_Risposta does.
                        if (riga.TIPOLOGIA == "S" || riga.TIPOLOGIA == "N" || riga.TIPOLOGIA == "B")
                        {
                        riga.peso_calcolato = riga.peso_risposta;
                    }
                    else
                    {
                        riga.peso_calcolato = riga.peso * riga.peso_risposta;
                    }
                    Refresh_view_Row(indice, null);                    trovato = true;
                    break;
                }
                indice++;
            }
            Calcola_Punteggio();
            Abilita_Bottoni(true);
        }
        
        /// <summary>
        /// Cancel buttons close the dialog without changing any answer.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
           
        }
        /// <summary>
        /// Copies the keypad value into the row's number TextView and saves it as a numeric answer.
        /// </summary>
        private void OkConfermaQuantita(object sender, DialogClickEventArgs e)
        {
            edtrispostatesto.Text =  text_entry_tastiera.FindViewById<TextView>(Resource.Id.et_note_descrizione).Text;

            Imposta_Risposta_Non_Tabellare(scodice_questionario, scodice_domanda, "", edtrispostatesto.Text,false);
        }
        /// <summary>
        /// Replaces the stored selections of the current question with the options flagged in the
        /// dialog, then either records a summary answer or marks the question unanswered.
        /// </summary>
        private void OkConfermaSelezione(object sender, DialogClickEventArgs e)
        {
            string sdesc = "";
            // Existing selections of this question are removed first, so confirming the same
            // dialog twice does not duplicate them.
            lista_risposte_multiple.RemoveAll(ee => ee.Codice_Domanda == scodice_domanda && ee.Codice_Questionario == scodice_questionario);
            // Reads the flags from the adapter's items, which is where the dialog rows record
            // their selection.
            foreach (TableItem_Risposte_Tabellari ite in ((lstabelle.Adapter as cl_Riga_Select_Tabelle).items
                .Where(ee => ee.Selezionata == "S")))
            {
                    TableItem_Risposte_Tabellari it_r = new TableItem_Risposte_Tabellari();
                    it_r.Codice_Domanda = ite.Codice_Domanda;
                    it_r.Codice_Questionario = ite.Codice_Questionario;
                    it_r.CODICE_RISPOSTA = ite.CODICE_RISPOSTA==null? "" : ite.CODICE_RISPOSTA ;
                    it_r.CODICE_TIPO_DOMANDA= ite.CODICE_TIPO_DOMANDA == null ? "" : ite.CODICE_TIPO_DOMANDA;
                it_r.Posizione = ite.Posizione;
                    it_r.Descrizione = ite.Descrizione;
                    it_r.Selezionata = "S";
                    lista_risposte_multiple.Add(it_r);

                    sdesc = ite.Descrizione;
                   }
            // With at least one selection, the first row of this question gets an answer whose
            // description is that of the first stored selection.
            if (lista_risposte_multiple.Where(ee => ee.Codice_Domanda == scodice_domanda && ee.Codice_Questionario == scodice_questionario).Count() > 0)
            {
                if (Lista_Righe_Questionari.Where(ee => ee.CODICE_DOMANDA == scodice_domanda && ee.CODICE_QUESTIONARIO == scodice_questionario).Count() > 0)
                {
                    TableItem_RigheQuestionari riga = Lista_Righe_Questionari.Where(ee => ee.CODICE_DOMANDA == scodice_domanda && ee.CODICE_QUESTIONARIO == scodice_questionario).First();
                    riga.HA_RISPOSTO = true;
                    TableItem_Risposte_Tabellari it = new TableItem_Risposte_Tabellari();
                    it.Codice_Domanda = riga.CODICE_DOMANDA;
                    it.Codice_Questionario = riga.CODICE_QUESTIONARIO;
                    it.CODICE_RISPOSTA = riga.CODICE_RISPOSTA;
                    it.CODICE_TIPO_DOMANDA = riga.CODICE_TIPO_DOMANDA;
                    // A null POSIZIONE becomes 0; any other text must parse as an integer.
                    it.Posizione = riga.POSIZIONE==null? 0: Convert.ToInt32(riga.POSIZIONE) ;
                    it.Descrizione ="Seleziona";
                    if (lista_risposte_multiple.Where(ee => ee.Codice_Questionario == scodice_questionario && ee.Codice_Domanda == scodice_domanda).Count() > 0)
                    {
                        it.Descrizione = lista_risposte_multiple.Where(ee => ee.Codice_Questionario == scodice_questionario && ee.Codice_Domanda == scodice_domanda).First().Descrizione;
                    }
                    it.Selezionata = "S";

                    // Imposta_Risposta also closes the dialog, redraws the row and recomputes the
                    // score.
                    Imposta_Risposta(it);
                }


            }
            else {
                // With no option selected, the first row of this question is marked unanswered;
                // its weights are left as they were.
                Lista_Righe_Questionari.Where(ee => ee.CODICE_DOMANDA == scodice_domanda && ee.CODICE_QUESTIONARIO == scodice_questionario).First().HA_RISPOSTO= false;
            }
        }
        /// <summary>
        /// Stores the row and question code and saves the checkbox state as a boolean answer.
        /// </summary>
        public void Setta_risposta_checked(View _view_riga, string _scodice_domanda, bool check)
        {
            view_riga = _view_riga;
            scodice_domanda = _scodice_domanda;
            Imposta_Risposta_Non_Tabellare(scodice_questionario, scodice_domanda, "", "", check);
        }

        /// <summary>
        /// Copies the note text into the row's TextView, keeping at most 100 characters, and saves
        /// it as a text answer.
        /// </summary>
        private void OkClicked_Nota(object sender, DialogClickEventArgs e)
        {
            if (view_NoteOrdine != null)
            {
                edtrispostatesto.Text = view_NoteOrdine.FindViewById<TextView>(Resource.Id.et_note_descrizione_view).Text;
                if (edtrispostatesto.Text.Length > 100)
                {
                    edtrispostatesto.Text = edtrispostatesto.Text.Substring(0, 100);
                }
                Imposta_Risposta_Non_Tabellare(scodice_questionario, scodice_domanda, edtrispostatesto.Text, "",false);

            }
        }
        /// <summary>
        /// Redraws view_riga from a row: status icon, hidden fields, and the one answer widget that
        /// matches the row's type. With no item, the row at position in Lista_Righe_Questionari is
        /// used.
        /// </summary>
        void Refresh_view_Row(int position, TableItem_RigheQuestionari item)
        {
            if (item ==null) item = Lista_Righe_Questionari[position];
            // Without a row view nothing is drawn, although the row data has already been updated
            // by the caller.
            if (view_riga == null) return;
            view_riga.FindViewById<ImageView>(Resource.Id.imageView_domanda).SetImageResource(Resource.Drawable.ic_domanda);
            if (item.HA_RISPOSTO == true)
            {
                view_riga.FindViewById<ImageView>(Resource.Id.imageView_domanda).SetImageResource(Resource.Drawable.ic_domanda_evasa);
            }
            else
            {
                if (item.OBBLIGATORIA == "S")
                {
                    view_riga.FindViewById<ImageView>(Resource.Id.imageView_domanda).SetImageResource(Resource.Drawable.ic_domanda_da_evadere);
                }
            }
            // Hidden TextViews carry the row's codes, flags and weights as text; "S"/"N" stand for
            // the two booleans.
            view_riga.FindViewById<TextView>(Resource.Id.TRISPOSTA).Text = "";
            if (item.HA_RISPOSTO == true)
            {
                view_riga.FindViewById<TextView>(Resource.Id.TRISPOSTA).Text = "S";
            }
            view_riga.FindViewById<TextView>(Resource.Id.DOMANDA).Text =  item.DESCRIZIONE;
            view_riga.FindViewById<TextView>(Resource.Id.NOTE_DOMANDA).Text = item.NOTA;
            view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text = item.TIPOLOGIA;
            view_riga.FindViewById<TextView>(Resource.Id.TES_CODICE_QUESTIONARIO).Text = item.CODICE_QUESTIONARIO;
            view_riga.FindViewById<TextView>(Resource.Id.TES_DOMANDA).Text = item.CODICE_DOMANDA;
            view_riga.FindViewById<TextView>(Resource.Id.item_posizione).Text = item.POSIZIONE;

            view_riga.FindViewById<TextView>(Resource.Id.item_Visualizza_Nextaction).Text ="N";
           if (item.VISUALIZZA_NEXTACTION== true)
            {
                view_riga.FindViewById<TextView>(Resource.Id.item_Visualizza_Nextaction).Text = "S";
            }
            view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).Text = item.Testo_Risposta;
            view_riga.FindViewById<TextView>(Resource.Id.txtRispostaNumero).Text =item.Numero_Risposta.ToString();
            view_riga.FindViewById<TextView>(Resource.Id.item_CODICE_RISPOSTA).Text = item.CODICE_RISPOSTA;
            view_riga.FindViewById<TextView>(Resource.Id.item_peso).Text =item.peso.ToString();
            view_riga.FindViewById<TextView>(Resource.Id.item_peso_calcolato).Text = item.peso_calcolato.ToString();
            view_riga.FindViewById<TextView>(Resource.Id.item_peso_risposta).Text = item.peso_risposta.ToString(); 
            // All answer widgets are hidden and set to zero width before the one for this type is
            // shown.
            view_riga.FindViewById<TextView>(Resource.Id.idButtonDataSelezionata).Visibility = ViewStates.Invisible;
            view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).Visibility = ViewStates.Invisible;
            view_riga.FindViewById<TextView>(Resource.Id.txtRispostaNumero).Visibility = ViewStates.Invisible;
            view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).Visibility = ViewStates.Invisible;
            view_riga.FindViewById<Button>(Resource.Id.cv_button).Visibility = ViewStates.Invisible;
            ViewGroup.LayoutParams paramsQ = view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).LayoutParameters;
            ViewGroup.LayoutParams paramsN = view_riga.FindViewById<TextView>(Resource.Id.txtRispostaNumero).LayoutParameters;
            ViewGroup.LayoutParams paramsC = view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).LayoutParameters;
            ViewGroup.LayoutParams paramsB = view_riga.FindViewById<Button>(Resource.Id.cv_button).LayoutParameters;
            paramsQ.Width = 0;
            paramsN.Width = 0;
            paramsC.Width = 0;
            paramsB.Width = 0;
            // The type is read back from the TextView set just above. "B" shows the checkbox at
            // width 250, checked only when Bool_Risposta is true.
            if (view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text == "B")
            {
                view_riga.FindViewById<ImageView>(Resource.Id.imageView_tipoRiga).SetImageResource(Resource.Drawable.ic_tipo_cheked);
                view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).Visibility = ViewStates.Visible;
                paramsC.Width = 250;
                 view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).Checked = false;
               if ( item.Bool_Risposta==true)view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).Checked = true;
            }
            else
            {
                // "S", "N" and "T" each show their widget at width 250 and return at once; "B" and
                // "F" reach the end of the method.
                if (view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text == "S")
                {
                    view_riga.FindViewById<ImageView>(Resource.Id.imageView_tipoRiga).SetImageResource(Resource.Drawable.ic_tipo_descrizione);
                    view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).Visibility = ViewStates.Visible;
                    
                    paramsQ.Width = 250;
                    view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).RefreshDrawableState();
                    return;
                }
                else
                {
                    if (view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text == "N")
                    {
                        view_riga.FindViewById<ImageView>(Resource.Id.imageView_tipoRiga).SetImageResource(Resource.Drawable.ic_tipo_numerico);
                        view_riga.FindViewById<TextView>(Resource.Id.txtRispostaNumero).Visibility = ViewStates.Visible;
                        paramsN.Width = 250;
                        return;
                    }
                    else
                    {
                        if (view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text == "T")
                        {
                            view_riga.FindViewById<ImageView>(Resource.Id.imageView_tipoRiga).SetImageResource(Resource.Drawable.ic_tipo_tabellare);
                            view_riga.FindViewById<Button>(Resource.Id.cv_button).Visibility = ViewStates.Visible;
                            paramsB.Width = 250;
                            // The button keeps its previous caption when the answer text is empty.
                            if (item.Testo_Risposta!="")
                                view_riga.FindViewById<Button>(Resource.Id.cv_button).Text = item.Testo_Risposta;
                            return;
                        }
                        else
                        {
                            // "F" only changes the type icon and leaves every answer widget
                            // hidden.
                            if (view_riga.FindViewById<TextView>(Resource.Id.TIPOLOGIA_RIGA).Text == "F")
                            {
                                view_riga.FindViewById<ImageView>(Resource.Id.imageView_tipoRiga).SetImageResource(Resource.Drawable.ic_tipo_fittizia);
                                view_riga.FindViewById<TextView>(Resource.Id.idTextView_RispostaTesto).RefreshDrawableState();
                                view_riga.FindViewById<TextView>(Resource.Id.txtRispostaNumero).RefreshDrawableState();
                                view_riga.FindViewById<CheckBox>(Resource.Id.idCheckBox).RefreshDrawableState();
                                view_riga.FindViewById<Button>(Resource.Id.cv_button).RefreshDrawableState();
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Keypad clear handler: resets the number field to "0".
        /// </summary>
        void om(object b, EventArgs c)
        {
            if (edtquantita != null) edtquantita.Text="0";
        }
            /// <summary>
            /// Item click handler for the options list: unless the row's saved-confirmation text is
            /// "S", copies the row's code into the option at that position and applies it through
            /// Imposta_Risposta.
            /// </summary>
            void oo(object sender, AdapterView.ItemClickEventArgs args)
        {

            if (args.View.FindViewById<TextView>(Resource.Id.item_conferma_salvato).Text != "S")
            {
                lista_risposte[args.Position].CODICE_RISPOSTA = args.View.FindViewById<TextView>(Resource.Id.item_coderisp).Text;

                Imposta_Risposta(lista_risposte[args.Position]);
                builder.SetCancelable(true);
            }
        }
        /// <summary>
        /// Content of each page tab: inflates the page layout and shows the page code and
        /// description received from CreateTab's extras.
        /// </summary>
        [Activity(Theme = "@android:style/Theme.NoTitleBar")]
        public class PaginaActivity : Activity
        {
            private string scodice_pagina;
            private string sdescrizione_pagina;

            protected override void OnCreate(Bundle savedInstanceState)
            {

                base.OnCreate(savedInstanceState);

                View plugin = LayoutInflater.Inflate(Resource.Layout.righe_questionario_pagine, null);
                scodice_pagina= Intent.GetStringExtra("scodice_pagina");
                sdescrizione_pagina = Intent.GetStringExtra("sdescrizione_pagina");
                SetContentView(plugin);
                plugin.FindViewById<TextView>(Resource.Id.item_CODICE_PAGINA).Text = scodice_pagina;
                plugin.FindViewById<TextView>(Resource.Id.item_DESCRIZIONE_PAGINA).Text = sdescrizione_pagina;
            }
        }
    }
}
