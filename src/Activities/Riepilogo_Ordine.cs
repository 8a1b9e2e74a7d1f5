/*
 * Summarises the document being entered: its number and dates, a row list rebuilt from the
 * temporary rows on every resume, and the totals. Tapping a row reopens Riga_Ordine on that row.
 * ShowLotti and ClearLotti edit an article's lots, and both end by registering the row and
 * rebuilding the list. ShowLotti does this through OnActivityResult. Registra confirms the
 * document and closes this screen, the detail screen and the header screen. All state is shared
 * through Cl_Ordine and Cl_Applicazione statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    /// <summary>
    /// Riepilogo ordine/documento: righe inserite (cl_Riga_Riepilogo), totali, lotti per articolo (Lotti_Frag)
    /// e conferma del documento con Cl_Ordine.Registra_Ordine (che chiede la stampa).
    /// </summary>
    [Activity(Label = "Riepilogo ordine")]
    public class Riepilogo_Ordine : Activity
    {
        /// <summary>
        /// Request code that OnActivityResult uses to recognise the Lotti_Frag result.
        /// </summary>
        const int RICHIESTA_LOTTI = 2;
        ListView listaRiepilogo;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.RiepilogoOrdine);

            // An order shows Cl_Ordine.Numero_Ordine, while any other document type shows
            // MyDoc.Numero. For example, a non-order document numbered 15 shows its description
            // followed by " 15".
            FindViewById<TextView>(Resource.Id.edtNumeroOrdine_RiepilogoOrdine).Text =
                Cl_Applicazione.Obj_vendita.Descrizione_Doc() + " " + (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ORD ? Cl_Ordine.Numero_Ordine : Cl_Applicazione.Obj_vendita.MyDoc.Numero).ToString();
            FindViewById<TextView>(Resource.Id.edtDataOrdine_RiepilogoOrdine).Text = Cl_Ordine.DataOrdine.ToString("dd/MM/yyyy");
            FindViewById<TextView>(Resource.Id.edtDataConsegna_RiepilogoOrdine).Text = Cl_Ordine.DataConsegna.ToString("dd/MM/yyyy");

            listaRiepilogo = FindViewById<ListView>(Resource.Id.listaRiepilogo);
            // args.Position indexes myCollection_Righe_Ordine directly. This holds because
            // Carica_Righe builds the adapter from that same list.
            listaRiepilogo.ItemClick += (sender, args) =>
            {
                // modifica della riga dal riepilogo
                Cl_Ordine.position_riga = args.Position;
                Cl_Ordine.item_articolo = Cl_Ordine.myCollection_Righe_Ordine[args.Position].Riga_Articolo;
                Intent intent = new Intent(this, typeof(Riga_Ordine));
                intent.PutExtra("Riepilogo", "SI");
                StartActivity(intent);
            };

            // ordine: registra; documento di tentata vendita: conferma
            bool ordine = Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ORD;
            Button btnRegistra = FindViewById<Button>(Resource.Id.btnRegistra_Ordine);
            Button btnConferma = FindViewById<Button>(Resource.Id.btnConfermaDocumento);
            // Only one of the two buttons is visible at a time, and both run the same Registra.
            btnRegistra.Visibility = ordine ? ViewStates.Visible : ViewStates.Gone;
            btnConferma.Visibility = ordine ? ViewStates.Gone : ViewStates.Visible;
            btnRegistra.Click += delegate { Registra(); };
            btnConferma.Click += delegate { Registra(); };

            FindViewById<Button>(Resource.Id.btnRientro_Riepilogo).Click += delegate
            {
                // The flag is set before Finish, and no result is set, unlike in Registra.
                Cl_Ordine.Rientro_Da_Riepilogo = true;
                Finish();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebuilding on every resume makes changes made in Riga_Ordine or Lotti_Frag appear
            // when those screens return.
            Carica_Righe();
        }

        /// <summary>
        /// Righe del documento: gli articoli presenti nelle righe temporanee, con imponibile e totali
        /// </summary>
        void Carica_Righe()
        {
            List<TableArticoli> articoli = new List<TableArticoli>();
            MyDatabase.Ricerca_Prodotti_Base("", "", false, false, "", "", 41, 44, articoli, false, "", false);
            // Only search entries that have an order article code count as articles of the
            // document.
            Cl_Ordine.lista_ricerca_articoli_ordine = Cl_Ordine.lista_ricerca_articoli
                .Where(ee => !string.IsNullOrEmpty(ee.Codice_Articolo_ordine)).ToList();

            if (Cl_Ordine.myCollection_Righe_Ordine == null)
                Cl_Ordine.myCollection_Righe_Ordine = new List<RigaOrdine>();
            // The same list object is cleared and refilled rather than replaced, so the row click
            // handler and Trova_Riga keep indexing the current rows.
            Cl_Ordine.myCollection_Righe_Ordine.Clear();
            // A row is made only for articles found in both lists, in the order of articoli. A
            // document article missing from the product search gets no row.
            foreach (TableArticoli art in articoli.Where(ee => Cl_Ordine.lista_ricerca_articoli_ordine.Any(rr => rr.Codice == ee.Codice)))
            {
                // With duplicate codes in the order list, only the first match is used.
                MyDatabase.fill_articolo_Griglia_Totale(art, Cl_Ordine.lista_ricerca_articoli_ordine.First(rr => rr.Codice == art.Codice));
                double netto = 0, sconti = 0;
                RigaOrdine riga = new RigaOrdine();
                riga.Riga_Articolo = art;
                // netto and sconti are required ref outputs and are discarded. Only the returned
                // value becomes Imponibile.
                riga.Imponibile = MyDatabase.f_tot_riga(art, ref netto, ref sconti, false);
                Cl_Ordine.myCollection_Righe_Ordine.Add(riga);
            }
            listaRiepilogo.Adapter = new cl_Riga_Riepilogo(this, Cl_Ordine.myCollection_Righe_Ordine);

            double totimp = 0, totiva = 0, totale = 0, totcorr = 0, totfat = 0, totcau = 0, totcosto = 0, totimp_margine = 0, totsconti = 0;
            int totpezzi = 0;
            // The ref locals are ignored. The labels below read the Cl_Ordine totals, which are
            // assumed to be updated by this call.
            Cl_Ordine.Calcola_Totali_Ordine(ref totimp, ref totiva, ref totale, ref totcorr, ref totfat, ref totpezzi, ref totcau, ref totcosto, ref totimp_margine, ref totsconti);
            FindViewById<TextView>(Resource.Id.lbltotRighe).Text = Cl_Ordine.myCollection_Righe_Ordine.Count.ToString();
            FindViewById<TextView>(Resource.Id.lbltotimp).Text = String.Format("{0:f2}", Cl_Ordine.Totale_imponibile);
            FindViewById<TextView>(Resource.Id.lbltotiva).Text = String.Format("{0:f2}", Cl_Ordine.Totale_iva);
            FindViewById<TextView>(Resource.Id.lbltotale).Text = String.Format("{0:f2}", Cl_Ordine.Totale_Ordine);
        }

        RigaOrdine Trova_Riga(string codice)
        {
            // Returns null when no row has the code. Both callers then return without doing
            // anything.
            return Cl_Ordine.myCollection_Righe_Ordine.Where(ee => ee.Riga_Articolo.Codice == codice).FirstOrDefault();
        }

        /// <summary>
        /// Lotti dell'articolo (da cl_Riga_Riepilogo): apre Lotti_Frag sulla quantità della riga
        /// </summary>
        public void ShowLotti(string codice, string descrizione = "", string qta = "")
        {
            RigaOrdine riga = Trova_Riga(codice);
            if (riga == null) return;
            Cl_Ordine.item_articolo = riga.Riga_Articolo;
            // Without an explicit quantity, the row's current ordered quantity is sent as the lots
            // total.
            if (string.IsNullOrEmpty(qta)) qta = riga.Riga_Articolo.QtaOrdinata.ToString();
            // Loads and inventories are flagged "S" for Lotti_Frag, and every other type is
            // flagged "N".
            bool carico = Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV;
            // The article's lots are loaded for the current quantity before Lotti_Frag opens.
            Cl_Applicazione.Obj_vendita.Recupera_Lotti(codice, riga.Riga_Articolo.QtaOrdinata);

            Intent intent = new Intent(this, typeof(Lotti_Frag));
            intent.PutExtra("QtaTot", qta);
            intent.PutExtra("QtaSost", "0");
            intent.PutExtra("Articolo", codice);
            intent.PutExtra("DescrizioneArticolo", string.IsNullOrEmpty(descrizione) ? riga.Riga_Articolo.Descrizione : descrizione);
            intent.PutExtra("In_Carico_Scarico", carico ? "S" : "N");
            StartActivityForResult(intent, RICHIESTA_LOTTI);
        }

        /// <summary>
        /// Azzera i lotti (e la quantità contata) dell'articolo e ne registra la riga
        /// </summary>
        public void ClearLotti(string codice)
        {
            RigaOrdine riga = Trova_Riga(codice);
            if (riga == null) return;
            Cl_Ordine.item_articolo = riga.Riga_Articolo;
            // Steps: reload the lots with quantity 0, zero each lot's Venduto, zero the ordered
            // quantity, register the row, then rebuild the list and the totals.
            Cl_Applicazione.Obj_vendita.Recupera_Lotti(codice, 0);
            foreach (Lotti lotto in Cl_Applicazione.Obj_vendita.mylist_lotti)
                lotto.Venduto = 0;
            Cl_Ordine.item_articolo.QtaOrdinata = 0;
            Cl_Ordine.Registra_Riga("");
            Carica_Righe();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == RICHIESTA_LOTTI)
            {
                // lotti confermati: nuova quantità della riga dai lotti
                if (resultCode != Result.Canceled && data != null && Cl_Ordine.item_articolo != null)
                {
                    double qtatot;
                    if (double.TryParse(data.GetStringExtra("qtatot"), out qtatot))
                        Cl_Ordine.item_articolo.QtaOrdinata = qtatot;
                    Cl_Ordine.Registra_Riga("");
                    Carica_Righe();
                }
                // The base handler is skipped for this request code only.
                return;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Conferma del documento: imponibili per aliquota e registrazione (Registra_Ordine chiede la stampa)
        /// </summary>
        void Registra()
        {
            // An empty or null row list shows a toast and registers nothing.
            if (Cl_Ordine.myCollection_Righe_Ordine == null || Cl_Ordine.myCollection_Righe_Ordine.Count == 0)
            {
                Toast.MakeText(this, "Nessuna riga da registrare", ToastLength.Short).Show();
                return;
            }
            // Per-rate taxable amounts are computed before Registra_Ordine, which runs right
            // after.
            Cl_Ordine.Calcola_ImponibiliIva();
            Cl_Ordine.Registra_Ordine("N", true, this, Cl_Ordine.sfirmaCliente);
            // The result is set before Finish so the caller receives Ok.
            SetResult(Result.Ok);

            // fine documento: si torna all'elenco clienti (o a chi ha generato il documento)
            Finish();
            // The detail and header screens are closed through their static references if those
            // are still set. TestataOrdine clears its reference in OnDestroy.
            if (Cl_Applicazione.Dettaglio_Ordine_Act != null)
                Cl_Applicazione.Dettaglio_Ordine_Act.Finish();
            if (Cl_Applicazione.Testata_Ordine_Act != null)
                Cl_Applicazione.Testata_Ordine_Act.Finish();
        }
    }
}
