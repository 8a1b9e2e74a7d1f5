/*
 * Shows the products for the current order as a plain list or as a photo catalogue grid. They can
 * be filtered by text (by code or by description) or by a macro-department and department picked
 * from two pop-up lists. Every search fills the shared Cl_Ordine.myCollection_Prodotti, and
 * Visualizza_Elenco redraws whichever view Cl_Applicazione.Modalita_Catalogo selects from that
 * same list. Clicking an article stores it, with its position, in Cl_Ordine and opens Riga_Ordine.
 * OnResume reloads the search so changes made on other screens appear. The activity registers
 * itself in Cl_Applicazione.Dettaglio_Ordine_Act, and when destroyed it clears that reference and
 * switches catalogue mode off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    /// <summary>
    /// Dettaglio ordine: elenco (o catalogo) degli articoli con ricerca per descrizione/codice e per macroreparto/reparto;
    /// il click su un articolo apre la riga ordine, il riepilogo apre Riepilogo_Ordine.
    /// </summary>
    [Activity(Label = "Dettaglio ordine")]
    public class DettaglioOrdine : Activity
    {
        ListView listaArticoli;
        ListView listaCatalogo;
        ListView listamacroreparti;
        ListView listareparti;
        EditText edtRicerca;
        CheckBox chkpercodice;
        List<TableItem_Macroreparti> lista_macro = new List<TableItem_Macroreparti>();
        List<TableItem_Macroreparti> lista_reparti = new List<TableItem_Macroreparti>();
        /// <summary>
        /// An empty string means no filter; Carica_Articoli reads smacro to pick the search type
        /// and passes both as the macro and department filters.
        /// </summary>
        string smacro = "";
        string sreparto = "";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DettaglioOrdine);
            Cl_Applicazione.Dettaglio_Ordine_Act = this;
            // The shared product list must exist before the first search writes into it; a list
            // already there is kept.
            if (Cl_Ordine.myCollection_Prodotti == null)
                Cl_Ordine.myCollection_Prodotti = new List<TableArticoli>();

            edtRicerca = FindViewById<EditText>(Resource.Id.edtRicerca_Prodotto);
            chkpercodice = FindViewById<CheckBox>(Resource.Id.chkpercodice);
            FindViewById<Button>(Resource.Id.btnRicerca).Click += delegate
            {
                // A text search drops the department filters, so the search type falls back to
                // code or description (40 or 41).
                smacro = "";
                sreparto = "";
                Carica_Articoli();
            };

            listaArticoli = FindViewById<ListView>(Resource.Id.listaArticoli);
            listaArticoli.FastScrollEnabled = true;
            listaArticoli.ItemClick += (sender, args) => Apri_Riga(args.Position);

            listaCatalogo = FindViewById<ListView>(Resource.Id.listaCatalogo);
            FindViewById<Button>(Resource.Id.btnCatalogo).Click += delegate
            {
                // The mode lives in Cl_Applicazione, so it holds across screens; the current
                // results are only redrawn, not searched again.
                Cl_Applicazione.Modalita_Catalogo = !Cl_Applicazione.Modalita_Catalogo;
                Visualizza_Elenco();
            };

            // macroreparti e reparti
            listamacroreparti = FindViewById<ListView>(Resource.Id.listamacroreparti);
            listareparti = FindViewById<ListView>(Resource.Id.listareparti);
            // Both pop-up lists start hidden and are opened by their buttons.
            listamacroreparti.Visibility = ViewStates.Gone;
            listareparti.Visibility = ViewStates.Gone;
            FindViewById<Button>(Resource.Id.btnMacroreparti).Click += delegate
            {
                // A second press on the button closes the macro-department list instead of
                // reloading it.
                if (listamacroreparti.Visibility == ViewStates.Visible)
                {
                    listamacroreparti.Visibility = ViewStates.Gone;
                    return;
                }
                // The list is emptied before each read so the adapter shows only what this read
                // adds.
                lista_macro.Clear();
                MyDatabase.Leggi_Macroeparti(lista_macro);
                listamacroreparti.Adapter = new cl_Riga_Macroreparto(this, lista_macro);
                listamacroreparti.Visibility = ViewStates.Visible;
            };
            listamacroreparti.ItemClick += (sender, args) =>
            {
                // Choosing a macro-department sets it as the filter, drops any department and
                // loads that macro's departments for the department button. It also clears the
                // search text, so the filter alone drives the search.
                smacro = lista_macro[args.Position].Codicemacro;
                sreparto = "";
                lista_reparti.Clear();
                MyDatabase.Leggi_Reparti(smacro, true, lista_reparti);
                listareparti.Adapter = new cl_Riga_Reparto(this, lista_reparti);
                listamacroreparti.Visibility = ViewStates.Gone;
                edtRicerca.Text = "";
                Carica_Articoli();
            };
            FindViewById<Button>(Resource.Id.btnreparti).Click += delegate
            {
                // The department list stays hidden while lista_reparti is empty, that is, until a
                // macro-department has been chosen.
                listareparti.Visibility = listareparti.Visibility == ViewStates.Visible || lista_reparti.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            };
            listareparti.ItemClick += (sender, args) =>
            {
                // Each department row carries its own macro code, so both filters come from the
                // same row.
                smacro = lista_reparti[args.Position].Codicemacro;
                sreparto = lista_reparti[args.Position].Codicereparto;
                listareparti.Visibility = ViewStates.Gone;
                Carica_Articoli();
            };

            FindViewById<Button>(Resource.Id.btnCanvass).Click += delegate { StartActivity(new Intent(this, typeof(Canvass))); };
            FindViewById<Button>(Resource.Id.btnRiepilogo).Click += delegate { StartActivity(new Intent(this, typeof(Riepilogo_Ordine))); };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // rientro da riga ordine, canvass o riepilogo: le quantità sono nelle righe temporanee
            Carica_Articoli();
        }

        /// <summary>
        /// Ricerca articoli (catalogo completo: inqualericerca 44) per macroreparto/reparto, codice o descrizione
        /// </summary>
        void Carica_Articoli()
        {
            // A null Text is treated as an empty search.
            string stesto = edtRicerca.Text ?? "";
            // Example: with a macro-department chosen the type is 42 whatever the checkbox says;
            // with no macro and "per codice" ticked it is 40; otherwise it is 41.
            int tiporicerca = smacro != "" ? 42 : (chkpercodice.Checked ? 40 : 41);
            // The same text is passed as both code and description, and the two flags switch the
            // macro and department filters on only when their codes are set; results land in
            // Cl_Ordine.myCollection_Prodotti.
            MyDatabase.Ricerca_Prodotti_Base(smacro, sreparto, smacro != "", sreparto != "", stesto, stesto, tiporicerca, 44,
                Cl_Ordine.myCollection_Prodotti, false, "", false);
            // Redrawing in the current mode keeps list and catalogue in step with the new results.
            Visualizza_Elenco();
        }

        void Visualizza_Elenco()
        {
            if (Cl_Applicazione.Modalita_Catalogo)
            {
                // The columns setting is clamped to 1..3; a value of 0 or 4 falls back to 3.
                int ncol = Cl_Applicazione.NumberColumn_foto < 1 || Cl_Applicazione.NumberColumn_foto > 3 ? 3 : Cl_Applicazione.NumberColumn_foto;
                Cl_Applicazione.lista_articoli_catalogo.Clear();
                // Products are grouped into rows of ncol items. Example: 7 products with ncol 3
                // give rows of 3, 3 and 1.
                for (int i = 0; i < Cl_Ordine.myCollection_Prodotti.Count; i += ncol)
                {
                    TableArticoli_Catalogo riga = new TableArticoli_Catalogo();
                    riga.lista_articoli = Cl_Ordine.myCollection_Prodotti.Skip(i).Take(ncol).ToList();
                    Cl_Applicazione.lista_articoli_catalogo.Add(riga);
                }
                // The catalogue rows live in Cl_Applicazione.lista_articoli_catalogo, which is
                // rebuilt from scratch on every redraw.
                listaCatalogo.Adapter = new Cl_Riga_Articoli_Catalogo(this, Cl_Applicazione.lista_articoli_catalogo);
                listaCatalogo.Visibility = ViewStates.Visible;
                listaArticoli.Visibility = ViewStates.Gone;
            }
            else
            {
                // The adapter is bound directly to the shared product list, so a click position is
                // an index into it.
                listaArticoli.Adapter = new cl_Riga_Articolo(this, Cl_Ordine.myCollection_Prodotti);
                listaArticoli.Visibility = ViewStates.Visible;
                listaCatalogo.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Articolo scelto: diventa l'articolo corrente dell'ordine e si apre la riga ordine
        /// </summary>
        void Apri_Riga(int position)
        {
            // position comes from listaArticoli, whose rows match Cl_Ordine.myCollection_Prodotti
            // one for one.
            TableArticoli art = Cl_Ordine.myCollection_Prodotti[position];
            // The search row with the same article code, if there is one, fills the article's grid
            // totals; if none is found, the article is used as it is.
            QUERY_RICERCA_PRODOTTI ricerca = Cl_Ordine.lista_ricerca_articoli.Where(ee => ee.Codice == art.Codice).FirstOrDefault();
            if (ricerca != null)
                MyDatabase.fill_articolo_Griglia_Totale(art, ricerca);
            // Riga_Ordine reads the chosen article and its position from these Cl_Ordine fields.
            Cl_Ordine.position_riga = position;
            Cl_Ordine.item_articolo = art;
            StartActivity(new Intent(this, typeof(Riga_Ordine)));
        }

        /// <summary>
        /// Dopo la conferma (o l'annullo) di una riga: pulisce la ricerca e ricarica l'elenco
        /// </summary>
        public void Azzera_Edit()
        {
            // Clears the text and both department filters, so the reload runs the plain search
            // type 40 or 41.
            edtRicerca.Text = "";
            smacro = "";
            sreparto = "";
            Carica_Articoli();
        }

        /// <summary>
        /// Foto (immagine del catalogo) in un dialogo, o scheda PDF con il visualizzatore
        /// </summary>
        public void Visualizza_Foto(string spath, bool pdf)
        {
            // A missing file gives a short message and nothing is opened.
            if (!System.IO.File.Exists(spath))
            {
                Toast.MakeText(this, "File non trovato: " + spath, ToastLength.Short).Show();
                return;
            }
            if (pdf)
            {
                // The PDF goes to an external viewer through a file URI; NoHistory keeps the
                // viewer out of the back stack once the user leaves it.
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(spath)), "application/pdf");
                intent.SetFlags(ActivityFlags.NoHistory);
                StartActivity(intent);
                return;
            }
            // The layout follows the orientation flag in Cl_Applicazione.
            View view = LayoutInflater.Inflate(Cl_Applicazione.Layout_Vertical ? Resource.Layout.layout_foto : Resource.Layout.layout_foto_landscape, null);
            view.FindViewById<ImageView>(Resource.Id.imageView_frm_foto).SetImageBitmap(BitmapFactory.DecodeFile(spath));
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetView(view);
            builder.SetTitle("Foto");
            // The only button just closes the dialog.
            builder.SetNeutralButton("Chiudi", (s, e) => { });
            builder.Show();
        }

        protected override void OnDestroy()
        {
            // The global reference is cleared only if it still points to this instance, so a newer
            // instance stays registered.
            if (Cl_Applicazione.Dettaglio_Ordine_Act == this)
                Cl_Applicazione.Dettaglio_Ordine_Act = null;
            // Catalogue mode is reset, so the next time the screen opens it starts as a plain
            // list.
            Cl_Applicazione.Modalita_Catalogo = false;
            base.OnDestroy();
        }
    }
}
