/*
 * Lists the customers and lets the agent search them by name or code, by initial letter, by
 * weekday of the visit round or by locality. Every search goes through Carica_Clienti into
 * lista_clienti and redraws the list. The search types are numbered: 20 by code, 21 by name, 22 by
 * weekday, 23 by locality and 24 by letter. On opening, the screen repeats the last search
 * remembered in Cl_Applicazione when its type is 20 or more. Otherwise it loads today's round and,
 * if that is empty, runs a name search with empty text. A clicked customer is loaded with
 * Cl_Cliente.Recupera_Cliente before TestataOrdine opens, and its index is kept so the list
 * scrolls back to it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    //Elenco clienti del giro visite: ricerca, indice A-Z, giro del giorno; click su cliente -> testata ordine
    [Activity(Label = "Elenco Clienti")]
    public class ElencoClienti : Activity
    {
        ListView MyListClienti;
        EditText edtricerca;
        CheckBox chkpercodice;
        CheckBox chkfuoriagente;
        Spinner cbogiri;

        List<TableItem_Cliente> lista_clienti = new List<TableItem_Cliente>();
        List<TableItem> lista_lettere;
        List<string> lista_localita = new List<string>();

        /// <summary>
        /// Index 0 is Monday, so a spinner position plus one gives the round day 1..7.
        /// </summary>
        static readonly string[] Giorni = { "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato", "Domenica" };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ElencoClienti);
            Cl_Applicazione.ElencoClienti = this;

            MyListClienti = FindViewById<ListView>(Resource.Id.listaclienti);
            edtricerca = FindViewById<EditText>(Resource.Id.edtricerca_cliente);
            chkpercodice = FindViewById<CheckBox>(Resource.Id.chkpercodice);
            chkfuoriagente = FindViewById<CheckBox>(Resource.Id.chkfuoriagente);
            cbogiri = FindViewById<Spinner>(Resource.Id.cbogiri);

            //Click su cliente: lo seleziona e apre la testata ordine
            MyListClienti.FastScrollEnabled = true;
            MyListClienti.ItemClick += (sender, e) =>
            {
                // The clicked index is kept globally; OnCreate uses it to scroll back to the same
                // row.
                Cl_Applicazione._Index_cli_selected = e.Position;
                Cl_Applicazione.view_cliente = e.View;
                Cl_Cliente.Recupera_Cliente(lista_clienti[e.Position].CodiceCliente);
                StartActivity(new Intent(this, typeof(TestataOrdine)));
            };

            //Ricerca per ragione sociale (o per codice)
            FindViewById<Button>(Resource.Id.btn_ric_cli).Click += delegate
            {
                // The checkbox chooses search by code (20) or by name (21); the text is trimmed
                // first.
                Carica_Clienti(chkpercodice.Checked ? 20 : 21, edtricerca.Text.Trim());
            };

            //Indice alfabetico: clienti la cui ragione sociale inizia con la lettera
            lista_lettere = Cl_Applicazione.Imposta_Lettere();
            ListView listaalfabetico = FindViewById<ListView>(Resource.Id.listaalfabetico);
            listaalfabetico.Adapter = new cl_Stile_riga_alfa(this, lista_lettere);
            // The tapped row's Heading is the letter that names must start with.
            listaalfabetico.ItemClick += (sender, e) => Carica_Clienti(24, lista_lettere[e.Position].Heading);

            //Giro visite per giorno della settimana (GIRVIS.GIORNO 1=lunedì .. 7=domenica)
            int oggi = Giorno_Settimana(DateTime.Today);
            cbogiri.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Giorni);
            // Spinner positions are zero-based, so today's day number minus one selects it.
            // Example: Sunday is 7, which gives position 6.
            cbogiri.SetSelection(oggi - 1);
            FindViewById<Button>(Resource.Id.btn_giri).Click += delegate
            {
                // The chosen position plus one is sent as the day number, as text.
                Carica_Clienti(22, (cbogiri.SelectedItemPosition + 1).ToString());
            };

            //Località
            Spinner cboelencolocalita = FindViewById<Spinner>(Resource.Id.cboelencolocalita);
            // The blank first entry lets the spinner start with no locality; the selection handler
            // ignores position 0, so nothing is searched until a real locality is picked.
            lista_localita.Add("");
            MyDatabase.LeggiLocalita(lista_localita);
            cboelencolocalita.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, lista_localita);
            cboelencolocalita.ItemSelected += (sender, e) =>
            {
                if (e.Position > 0) Carica_Clienti(23, lista_localita[e.Position]);
            };

            //Nuovo cliente
            Button btnNuovoCliente = FindViewById<Button>(Resource.Id.btnNuovoCliente);
            // The new-customer button is shown only when the application setting allows it.
            btnNuovoCliente.Visibility = Cl_Applicazione.Abilita_cliente_Nuovo ? ViewStates.Visible : ViewStates.Gone;
            btnNuovoCliente.Click += delegate
            {
                StartActivity(new Intent(this, typeof(NuovoCliente)));
            };

            //DDT di consegna dal numero di registrazione del documento da consegnare (SIA_TESTATAORDINI_CONTA): il cliente è il suo
            FindViewById<Button>(Resource.Id.btnnuovoDDT).Click += delegate
            {
                // These locals are filled through the ref arguments of f_recCliReg from the
                // document number typed in.
                string scliente = "", sreg = "", sclifat = "", snumerp = "";
                DateTime dtdoc = DateTime.Today;
                string esito = Cl_Applicazione.Obj_vendita.f_recCliReg(FindViewById<EditText>(Resource.Id.edtDocDelivery).Text.Trim(), ref scliente, ref sreg, ref sclifat, ref dtdoc, ref snumerp);
                // A non-empty result is an error message; it is shown and no DDT is generated.
                if (esito != "")
                {
                    Toast.MakeText(this, esito, ToastLength.Short).Show();
                    return;
                }
                Cl_Applicazione.Obj_vendita.Genera_DDT_DELIVERY(sreg, scliente, this, true, false, sclifat, dtdoc, snumerp);
            };

            //Ripropone l'ultima ricerca; altrimenti il giro di oggi, o tutti i clienti se il giro è vuoto
            if (Cl_Applicazione.Tipo_Ricerca_Cliente >= 20)
            {
                Carica_Clienti(Cl_Applicazione.Tipo_Ricerca_Cliente, Cl_Applicazione._stringa_ricerca);
            }
            else
            {
                Carica_Clienti(22, oggi.ToString());
                // An empty round for today falls back to the name search with empty text.
                if (lista_clienti.Count == 0) Carica_Clienti(21, "");
            }
            // The stored index is reused only while it is inside the new list.
            if (Cl_Applicazione._Index_cli_selected < lista_clienti.Count)
            {
                MyListClienti.SetSelection(Cl_Applicazione._Index_cli_selected);
            }
        }

        void Carica_Clienti(int tipo_ricerca, string stringa)
        {
            // The "fuori agente" checkbox is passed on every search, so it also applies to the
            // search repeated on opening.
            MyDatabase.Ricerca_Cliente(lista_clienti, tipo_ricerca, stringa, false, false, chkfuoriagente.Checked);
            Mostra_Clienti();
        }

        void Mostra_Clienti()
        {
            // A new adapter is built on each redraw, over the same lista_clienti.
            MyListClienti.Adapter = new cl_Riga_Elenco_Clienti(this, lista_clienti);
        }

        //Dopo la registrazione di un documento del cliente (consegnatari): rilegge la sua riga (DDT consegnati)
        public void ResetCliDocDelivered(string codice)
        {
            // The remembered search type and text are saved here and written back after the lookup
            // below, so this single-customer read does not replace the last search.
            int tipo = Cl_Applicazione.Tipo_Ricerca_Cliente;
            string stringa = Cl_Applicazione._stringa_ricerca;
            List<TableItem_Cliente> riga = new List<TableItem_Cliente>();
            // A by-code lookup (20) goes into a separate list, so lista_clienti is not
            // overwritten.
            MyDatabase.Ricerca_Cliente(riga, 20, codice, false, false, chkfuoriagente.Checked);
            Cl_Applicazione.Tipo_Ricerca_Cliente = tipo;
            Cl_Applicazione._stringa_ricerca = stringa;

            int i = lista_clienti.FindIndex(c => c.CodiceCliente == codice);
            // Nothing changes if the customer is not in the list shown or the lookup found no row.
            if (i < 0 || riga.Count == 0) return;
            // Only that row is replaced, and the list is scrolled back to it.
            lista_clienti[i] = riga[0];
            Mostra_Clienti();
            MyListClienti.SetSelection(i);
        }

        static int Giorno_Settimana(DateTime data)
        {
            // DayOfWeek counts Sunday as 0 and Monday to Saturday as 1..6, so mapping Sunday to 7
            // gives 1..7 starting on Monday.
            return data.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)data.DayOfWeek;
        }
    }
}
