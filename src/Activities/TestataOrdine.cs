/*
 * Builds the header of a new document for the current client held in Cl_Cliente. It shows the
 * client's data and exposure, the order number and dates, the delivery route and the notes. Every
 * document-type button goes through Apri_Documento. That method checks the delivery date, stores
 * the header values in Cl_Ordine, rewrites the temporary header and opens DettaglioOrdine. The
 * deferred-invoice button lists the client's DDTs from history, and the invoicing button passes
 * that list to Genera_Fattura_Differita. The activity registers itself in
 * Cl_Applicazione.Testata_Ordine_Act so that Riepilogo_Ordine can close it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    /// <summary>
    /// Testata ordine: cliente, numero/data/consegna/pagamento/note del nuovo documento e scelta del tipo documento
    /// (ordine o documenti di tentata vendita), poi apre il dettaglio articoli.
    /// </summary>
    [Activity(Label = "Testata ordine")]
    public class TestataOrdine : Activity
    {
        EditText edtDataConsegna;
        EditText edtNoteOrdine;
        /// <summary>
        /// Positions in this list match the spinner positions, because the adapter is built from it
        /// in the same order.
        /// </summary>
        List<TableItem_Giri> lista_giri = new List<TableItem_Giri>();
        /// <summary>
        /// Each item's irow equals its position in this list. The list is refilled on each
        /// Elenco_DDT call and read by the invoicing button.
        /// </summary>
        List<TableItem_ElencoDDT> lista_ddt = new List<TableItem_ElencoDDT>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.TestataOrdine);
            // Set before anything else, so the summary screen can close this header whatever
            // happens below.
            Cl_Applicazione.Testata_Ordine_Act = this;

            // nuovo ordine del cliente: numero (Prossimo_Ordine), date, tipo documento di default, giri, temporanei
            // (l'ordine da modificare l'ha gia' recuperato ElencoOrdini)
            if (Intent.GetStringExtra("Recupero") != "S")
                Cl_Ordine.Recupera_Ordine(Cl_Cliente.Codice, 0, false, false, "");
            // promozioni (canvass) con i listini del cliente letti da Recupera_Cliente
            MyDatabase.Query_Ricerca_Articoli_Canvass(Cl_Ordine.myList_Prodotti_Canvass, Cl_Ordine.myList_Prodotti_OmaCanvass);

            FindViewById<TextView>(Resource.Id.edtragioneSociale1_TestataOrdine).Text = Cl_Cliente.Codice + " " + Cl_Cliente.Nome;
            FindViewById<TextView>(Resource.Id.edtragioneSociale2_TestataOrdine).Text = Cl_Cliente.Nome2;
            FindViewById<TextView>(Resource.Id.edtIndirizzo_TestataOrdine).Text = Cl_Cliente.Indirizzo + " " + Cl_Cliente.Localita;
            FindViewById<TextView>(Resource.Id.edtTelefono_TestataOrdine).Text = Cl_Cliente.Telefono;
            FindViewById<TextView>(Resource.Id.edtPIVA_TestataOrdine).Text = Cl_Cliente.Partitaiva;
            FindViewById<TextView>(Resource.Id.edtCodicefiscale_Testata).Text = Cl_Cliente.CodiceFiscale;
            FindViewById<TextView>(Resource.Id.edtCanale_TestataOrdine).Text = Cl_Cliente.DesCanale;
            FindViewById<TextView>(Resource.Id.edtPagamento_TestataOrdine).Text = Cl_Cliente.DesPagamento;
            FindViewById<TextView>(Resource.Id.edtScaduto_TestataOrdine).Text = String.Format("{0:f2}", Cl_Cliente.scaduto);
            FindViewById<TextView>(Resource.Id.edtInscadenza_TestataOrdine).Text = String.Format("{0:f2}", Cl_Cliente.inscadenza);
            FindViewById<TextView>(Resource.Id.edtAscadere_TestataOrdine).Text = String.Format("{0:f2}", Cl_Cliente.ascadere);
            FindViewById<TextView>(Resource.Id.edtRischio_TestataOrdine).Text = String.Format("{0:f2}", Cl_Cliente.rischio);
            FindViewById<TextView>(Resource.Id.edtSaldo_TestataOrdine).Text = String.Format("{0:f2}", Cl_Cliente.saldo);
            // The warning icon shows if any one of the three out-of-credit flags is set. Invisible
            // keeps the icon's space in the layout.
            FindViewById<ImageView>(Resource.Id.imgfuorifido_TestataOrdine).Visibility =
                (Cl_Cliente.fuorifidovalore || Cl_Cliente.fuorifidogiorni || Cl_Cliente.fuorifidopartite) ? ViewStates.Visible : ViewStates.Invisible;

            FindViewById<TextView>(Resource.Id.edtNumeroOrdine_TestataOrdine).Text = Cl_Ordine.Numero_Ordine.ToString();
            FindViewById<TextView>(Resource.Id.edtDataOrdine_TestataOrdine).Text = Cl_Ordine.DataOrdine.ToString("dd/MM/yyyy");
            edtDataConsegna = FindViewById<EditText>(Resource.Id.edtDataConsegna_TestataOrdine);
            edtDataConsegna.Text = Cl_Ordine.DataConsegna.ToString("dd/MM/yyyy");
            edtDataConsegna.Click += delegate
            {
                DateTime dt = Leggi_Data(edtDataConsegna.Text, Cl_Ordine.DataConsegna);
                // DatePickerDialog takes zero-based months, so March is passed as 2. Unreadable
                // text makes the picker open on the stored delivery date.
                new DatePickerDialog(this, OnDateSet, dt.Year, dt.Month - 1, dt.Day).Show();
            };
            edtNoteOrdine = FindViewById<EditText>(Resource.Id.edtNoteOrdine_TestataOrdine);
            edtNoteOrdine.Text = Cl_Ordine.Nota_Ordine;

            // giri di consegna: quello proposto da F_Giro_Default per primo
            if (Cl_Ordine.myCollection_Giri != null)
                lista_giri = Cl_Ordine.myCollection_Giri.OrderBy(ee => ee.NumCons == Cl_Ordine.numerogiro ? 0 : 1).ToList();
            Spinner cbogiro = FindViewById<Spinner>(Resource.Id.cbogiro_TestataOrdine);
            cbogiro.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, lista_giri.Select(ee => ee.Codice + " " + ee.Descrizione).ToList());
            cbogiro.ItemSelected += (sender, e) =>
            {
                // Positions outside lista_giri are ignored, so an empty spinner never indexes the
                // list.
                if (e.Position < 0 || e.Position >= lista_giri.Count) return;
                Cl_Ordine.vettore = lista_giri[e.Position].Vettore;
                Cl_Ordine.numerogiro = lista_giri[e.Position].NumCons;
                Cl_Ordine.NumSeq = lista_giri[e.Position].ZonaCons;
            };

            // tipo documento
            FindViewById<Button>(Resource.Id.btnOrdine_TestataOrdine).Click += delegate { Apri_Documento("O"); };
            FindViewById<Button>(Resource.Id.btn_Ordine).Click += delegate { Apri_Documento("O"); };
            FindViewById<Button>(Resource.Id.btn_FAT).Click += delegate { Apri_Documento("F"); };
            FindViewById<Button>(Resource.Id.btn_DDT).Click += delegate { Apri_Documento("D"); };
            FindViewById<Button>(Resource.Id.btn_SCO).Click += delegate { Apri_Documento("S"); };
            FindViewById<Button>(Resource.Id.btn_NC).Click += delegate { Apri_Documento("N"); };
            FindViewById<Button>(Resource.Id.btn_Reso).Click += delegate { Apri_Documento("R"); };
            // fattura differita: i DDT del cliente da fatturare (Genera_Fattura_Differita sui selezionati)
            FindViewById<Button>(Resource.Id.btn_Differita).Click += delegate { Elenco_DDT(); };
            FindViewById<Button>(Resource.Id.btnFatturazione).Click += delegate
            {
                // At least one DDT must be selected before Genera_Fattura_Differita is called.
                if (!lista_ddt.Any(ee => ee.Selezionato))
                {
                    Toast.MakeText(this, "Selezionare i DDT da fatturare", ToastLength.Short).Show();
                    return;
                }
                Cl_Applicazione.Obj_vendita.Genera_Fattura_Differita(lista_ddt);
            };

            // i documenti di tentata vendita solo se abilitata sul terminale
            bool tentata = Cl_Applicazione.TentataVendita && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && !Cl_Applicazione.Obj_vendita.PrevenditaDiretta;
            Button btnDocumenti = FindViewById<Button>(Resource.Id.btnDocumenti_TestataOrdine);
            btnDocumenti.Visibility = tentata ? ViewStates.Visible : ViewStates.Gone;
            // Acts as a toggle: the buttons are shown if btn_FAT is currently not visible, and
            // hidden otherwise.
            btnDocumenti.Click += delegate { Visualizza_Documenti(FindViewById<Button>(Resource.Id.btn_FAT).Visibility != ViewStates.Visible); };
            // The document buttons start hidden.
            Visualizza_Documenti(false);

            // schede del cliente
            FindViewById<Button>(Resource.Id.btnAnagrafica).Click += delegate { StartActivity(new Intent(this, typeof(Anagrafica_Cliente))); };
            FindViewById<Button>(Resource.Id.btnRischio).Click += delegate { StartActivity(new Intent(this, typeof(SaldiActivity))); };
            FindViewById<Button>(Resource.Id.btnNota).Click += delegate { StartActivity(new Intent(this, typeof(Note_Cliente))); };
            FindViewById<Button>(Resource.Id.btnIncassi).Click += delegate
            {
                Cl_Ordine.No_Activity_part = false;
                StartActivity(new Intent(this, typeof(Elenco_Partite)));
            };
            FindViewById<Button>(Resource.Id.btnadddestinazione).Click += delegate
            {
                Intent intent = new Intent(this, typeof(Destinazioni));
                intent.PutExtra("vettore", Cl_Ordine.vettore);
                StartActivity(intent);
            };
            FindViewById<ImageView>(Resource.Id.Icon_Questionari).Click += delegate
            {
                Intent intent = new Intent(this, typeof(Questionari));
                intent.PutExtra("codice", Cl_Cliente.Codice);
                intent.PutExtra("RagioneSociale", Cl_Cliente.Nome);
                intent.PutExtra("Agente", Cl_Applicazione.Codicegente);
                intent.PutExtra("Nuovo", Cl_Cliente.Stato);
                StartActivity(intent);
            };
        }

        void Visualizza_Documenti(bool visibili)
        {
            ViewStates vs = visibili ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<Button>(Resource.Id.btn_Ordine).Visibility = vs;
            FindViewById<Button>(Resource.Id.btn_FAT).Visibility = vs;
            FindViewById<Button>(Resource.Id.btn_DDT).Visibility = vs;
            FindViewById<Button>(Resource.Id.btn_SCO).Visibility = vs;
            FindViewById<Button>(Resource.Id.btn_NC).Visibility = vs;
            // The return button also needs returns from clients to be enabled, so it can stay
            // hidden while the others are shown.
            FindViewById<Button>(Resource.Id.btn_Reso).Visibility = visibili && Cl_Applicazione.Obj_vendita.Abilita_Reso_Clienti ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<Button>(Resource.Id.btn_Differita).Visibility = vs;
            // Any show or hide of the document buttons also closes the DDT panel. Only Elenco_DDT
            // opens it again.
            FindViewById<LinearLayout>(Resource.Id.LayFatturazione).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// DDT del cliente nello storico (Testata_Ordine_Sto), non annullati, da scegliere per la fattura differita
        /// </summary>
        void Elenco_DDT()
        {
            lista_ddt.Clear();
            // Uses the shared command object, and its parameters are cleared after reading. A null
            // Annullato counts as not cancelled.
            MyDatabase.mycommand.CommandText = "SELECT NumeroOrdine, NumeroDocumento, Data_Ordine FROM Testata_Ordine_Sto WHERE TipoDocumento = 'D' AND Codice_Cliente = @cliente AND ifnull(Annullato, '') <> 'S' ORDER BY Data_Ordine, NumeroOrdine";
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@cliente", Cl_Cliente.Codice);
            using (var rr = MyDatabase.mycommand.ExecuteReader())
                while (rr.Read())
                    lista_ddt.Add(new TableItem_ElencoDDT { irow = lista_ddt.Count, Numero_Ordine = rr["NumeroOrdine"].ToString(), Numero_DDT = rr["NumeroDocumento"].ToString(), Data_DDT = Convert.ToDateTime(rr["Data_Ordine"].ToString()) });
            MyDatabase.mycommand.Parameters.Clear();
            FindViewById<ListView>(Resource.Id.lista_DDT).Adapter = new cl_Riga_ElencoDDT(this, lista_ddt);
            FindViewById<LinearLayout>(Resource.Id.LayFatturazione).Visibility = ViewStates.Visible;
            // With no DDT, the panel still opens empty and a toast explains why.
            if (lista_ddt.Count == 0)
                Toast.MakeText(this, "Nessun DDT da fatturare", ToastLength.Short).Show();
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the text changes here. Cl_Ordine.DataConsegna is updated in Apri_Documento
            // after validation.
            edtDataConsegna.Text = e.Date.ToString("dd/MM/yyyy");
        }

        static DateTime Leggi_Data(string testo, DateTime predefinita)
        {
            DateTime dt;
            // Only the exact dd/MM/yyyy layout is accepted. Null, empty or differently formatted
            // text returns the fallback.
            if (DateTime.TryParseExact((testo ?? "").Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return predefinita;
        }

        /// <summary>
        /// Imposta la testata per il tipo documento scelto (come Recupera_Ordine / Insert_Documenti_NoClienti) e apre il dettaglio.
        /// stipo: O ordine, F fattura, D DDT, S scontrino, N nota credito, R reso cliente
        /// </summary>
        void Apri_Documento(string stipo)
        {
            // Unreadable text falls back to the date already stored in Cl_Ordine.
            DateTime dataconsegna = Leggi_Data(edtDataConsegna.Text, Cl_Ordine.DataConsegna);

            // With tentata vendita on, the number comes from RECUPERA_NUMERODOC for stipo.
            // Otherwise stipo is ignored and the document is forced to an order with TipoFat "O".
            if (Cl_Applicazione.TentataVendita)
            {
                Cl_Applicazione.Obj_vendita.RECUPERA_NUMERODOC(stipo, Cl_Ordine.NumeroOrdRif, false);
                Cl_Ordine.numerodocumento = Cl_Applicazione.Obj_vendita.MyDoc.Numero.ToString();
            }
            else
            {
                Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc = Tipo_Doc.ORD;
                Cl_Ordine.TipoFat = "O";
            }

            // A non-order document gets today as its delivery date and skips the route check. An
            // order with loaded routes must pass Data_Consegna_Ok. If it fails, a toast is shown
            // and nothing is stored.
            if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.ORD)
            {
                // documento di tentata vendita: consegna immediata
                dataconsegna = DateTime.Today;
                Cl_Ordine._TipoNota = 0;
            }
            else if (Cl_Ordine.myCollection_Giri != null && !Cl_Ordine.Data_Consegna_Ok(dataconsegna))
            {
                Toast.MakeText(this, "Data consegna non prevista dai giri del cliente", ToastLength.Long).Show();
                return;
            }

            // The header values are stored only after the date has passed the checks above.
            Cl_Ordine.DataConsegna = dataconsegna;
            Cl_Ordine.Nota_Ordine = edtNoteOrdine.Text ?? "";
            Cl_Applicazione.Obj_vendita.DocumentoGenerato = false;

            // riscrive la testata temporanea con i dati impostati
            Cl_Ordine.Pulisci_TMP();
            MyDatabase.Insert_Tmp_Ordine();

            StartActivity(new Intent(this, typeof(DettaglioOrdine)));
        }

        protected override void OnDestroy()
        {
            // The reference is cleared only if it still points to this instance, so a newer header
            // screen keeps its own reference.
            if (Cl_Applicazione.Testata_Ordine_Act == this)
                Cl_Applicazione.Testata_Ordine_Act = null;
            base.OnDestroy();
        }
    }
}
