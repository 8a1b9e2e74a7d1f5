/*
 * Records the order line held in the shared item_articolo in every place the order is shown and
 * kept. Registra_Articolo_Lotto fills item_articolo from the search results and passes it to
 * Registra_Riga. Registra_Riga recomputes the line's discount total and, when In_Riepilogo is set,
 * refreshes the summary row and its entry in myCollection_Righe_Ordine. It then finds the product
 * in myCollection_Prodotti, refreshes its list or catalog row, copies the line into that
 * collection and writes it through MyDatabase.Registra_Riga_DB. Decurta_Borsellino adds consumed
 * amounts to the matching myList_Borsellino entry, and CalcolaTotdaInc totals the selected open
 * items into a label. All of these read static state, so item_articolo, and position_riga for the
 * summary path, must be set before the call.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using System;
using System.Linq;
using static IxteNia.GestioneApplicazione.Cl_Applicazione;
using Orientation = Android.Views.Orientation;
namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
	{
        /// <summary>
        /// Adds consfat to SPESO_FAT_ORD and consoma to SPESO_OMA_ORD of the first
        /// myList_Borsellino entry whose CATPRODOTTO equals item_articolo.CategoriaBorsellino. With
        /// no match nothing changes, and with several matches only the first is updated. Example:
        /// an entry at 10 and 4, called with 2.5 and 1, ends at 12.5 and 5. Both values are added
        /// as given, so negative arguments lower the spent totals.
        /// </summary>
        public static void Decurta_Borsellino(double consfat, double consoma)
        {
            // The match is looked up again on each of the next two lines. item_articolo must be
            // non-null whenever the list has entries, because the predicate reads it.
            if (myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).Count() > 0)
            {
                myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_FAT_ORD += consfat;
                myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_OMA_ORD += consoma;
            }
        }

        /// <summary>
        /// Registers quantita of the product CodiceProdotto in unit "C" through Registra_Riga. The
        /// lot string is empty, so the quantity passed here is kept rather than replaced by a lot
        /// total. The product must be in lista_ricerca_articoli; otherwise only
        /// item_articolo.Codice changes and nothing is recorded.
        /// </summary>
        public static void Registra_Articolo_Lotto(string CodiceProdotto, double quantita)
        {
            // item_articolo is reused across calls and a new instance is made only when none
            // exists. Any field that fill_articolo_Griglia_Totale does not overwrite keeps the
            // previous article's value.
            if (item_articolo == null)
            {
                item_articolo = new TableArticoli();
            }
            // Codice is written before the lookup, so it changes even when the code is not found.
            item_articolo.Codice = CodiceProdotto;
            if (lista_ricerca_articoli.Where(ee => ee.Codice == CodiceProdotto).Count() > 0)
            {
                // Copies the first search result with this code into item_articolo. Quantity, unit
                // and note are then set explicitly, replacing whatever the fill put there.
                MyDatabase.fill_articolo_Griglia_Totale(item_articolo, lista_ricerca_articoli.Where(ee => ee.Codice == CodiceProdotto).First());
                item_articolo.QtaOrdinata = quantita;
                // With unit "C", the list row in Registra_Riga shows DesCart rather than DesPezzo,
                // because only "U" selects DesPezzo.
                item_articolo.UVOrdinata = "C";
                item_articolo.Nota = "";
                Registra_Riga("");
            }
        }

        /// <summary>
        /// Pushes the current item_articolo to the summary, the product list and the database, in
        /// that order, and does nothing when item_articolo is null. Only whether slotto is empty
        /// matters. When it is non-empty, QtaOrdinata is replaced by the sum of Venduto over
        /// Obj_vendita.mylist_lotti before the product list is updated. position_riga is first read
        /// as an index into myCollection_Righe_Ordine. It is then overwritten with the product's
        /// index in myCollection_Prodotti, or -1, so callers cannot rely on its old value
        /// afterwards.
        /// </summary>
        public static void Registra_Riga(string slotto)
		{
			double imponibile = 0;
			int firstPos = 0;
            double TOTSCONTI = 0;
            double ScontoMaggior=0;
            if (item_articolo != null)
			{
				// The return value of f_tot_riga is discarded here. Only the TOTSCONTI it writes
				// through ref is kept, and it is stored on item_articolo so every later copy in
				// this method carries the recomputed discount total.
				MyDatabase.f_tot_riga(item_articolo,ref ScontoMaggior, ref TOTSCONTI, true);
                item_articolo.TOTSCONTI = TOTSCONTI;
                // The summary row and the summary collection entry are refreshed only while
                // In_Riepilogo is set. MyView_Riga_Riepilogo must then be the row being edited.
                if (In_Riepilogo)
                {
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuQtaFatturata) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuQtaFatturata).Text = item_articolo.QtaOrdinata.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuQtaOmaggio) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuQtaOmaggio).Text = item_articolo.QtaOmaggio.ToString();
                    }
                    // Most summary lookups are null-checked because the layout may leave a field
                    // out. This field and textViewVisuCanvassAppl have no check, so the summary
                    // layout must contain them.
                    MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewTipoScontoValore).Text = item_articolo.FlagTiposco;
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuPrezzo) != null)
                    {
                        // Passes the applied price, the ordered unit, QxP, QxcM, QxcC and whether
                        // FlagPeso is "S" to CalcolaPrezzo_UV_Default4. The result is shown with
                        // Cl_Applicazione.Decimali decimals: with Decimali 3 the format becomes
                        // "{0:f3}", so 1.5 shows as 1.500.
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuPrezzo).Text = string.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", CalcolaPrezzo_UV_Default4(item_articolo.PrezzoApplicato.ToString(), item_articolo.UVOrdinata.ToString(), item_articolo.QxP, item_articolo.QxcM, item_articolo.QxcC, item_articolo.FlagPeso == "S"));
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto1) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto1).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto2) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto2).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto3) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuSconto3).Text = item_articolo.ScontoP3Applicato.ToString();
                    }

                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuUV) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuUV).Text = item_articolo.UVOrdinata.ToString();
                    }
                    // The canvass fields show the applied price and the five applied discounts
                    // again, under separate view ids.
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassArt) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassArt).Text = item_articolo.PrezzoApplicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC1) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC1).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC2) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC2).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC3) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC3).Text = item_articolo.ScontoP3Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC4) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC4).Text = item_articolo.ScontoP4Applicato.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC5) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoCanvassSC5).Text = item_articolo.ScontoP5Applicato.ToString();
                    }

                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsFatt) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsFatt).Text = item_articolo.ConsFatturato.ToString();
                    }
                    // The _old values are shown as they stand on item_articolo. The copies below
                    // then set each _old value from the current ConsFatturato and ConsOmaggi.
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsFattOld) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsFattOld).Text = item_articolo.ConsFatturato_old.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsOmaggi) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsOmaggi).Text = item_articolo.ConsOmaggi.ToString();
                    }
                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsOmaggiOld) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuConsOmaggiOld).Text = item_articolo.ConsOmaggi_old.ToString();
                    }

                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuNota) != null)
                    {
                        MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuNota).Text = item_articolo.Nota;
                    }
                    // A null canvass_appl is shown as an empty string.
                    MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuCanvassAppl).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;

                    if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoBors) != null) {
                    MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuScontoBors).Text = item_articolo.Scontoborsellino.ToString() ;
                }
                if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuOmaggioBors) != null) {
                    // Omaggiborsellino is shown with no decimals, so 2.0 appears as 2.
                    MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuOmaggioBors).Text = String.Format("{0:f0}", item_articolo.Omaggiborsellino);
                }

                // Updates the summary entry at position_riga. Only the collection and the entry's
                // Riga_Articolo are checked for null, so that index must be valid for
                // myCollection_Righe_Ordine.
                if (myCollection_Righe_Ordine != null && myCollection_Righe_Ordine[position_riga].Riga_Articolo != null)
                    {
                        myCollection_Righe_Ordine[position_riga].Riga_Articolo.QtaOrdinata = item_articolo.QtaOrdinata;
                        myCollection_Righe_Ordine[position_riga].Riga_Articolo.QtaOmaggio = item_articolo.QtaOmaggio;
                        myCollection_Righe_Ordine[position_riga].Riga_Articolo.FlagTiposco = item_articolo.FlagTiposco;
                        // A line whose ordered and gift quantities are both zero has its values
                        // copied and is then removed from the summary collection. In this branch
                        // Nota is not copied and canvass_appl is cleared.
                        if (myCollection_Righe_Ordine[position_riga].Riga_Articolo.QtaOrdinata == 0 && myCollection_Righe_Ordine[position_riga].Riga_Articolo.QtaOmaggio == 0)
                        {
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP1Applicato = item_articolo.ScontoP1Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP2Applicato = item_articolo.ScontoP2Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP3Applicato = item_articolo.ScontoP3Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP4Applicato = item_articolo.ScontoP4Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP5Applicato = item_articolo.ScontoP5Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.canvass_appl = "";
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.UVOrdinata = item_articolo.UVOrdinata;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.tipo_fat = item_articolo.tipo_fat;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.Scontoborsellino = item_articolo.Scontoborsellino;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.Omaggiborsellino = item_articolo.Omaggiborsellino;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsFatturato = item_articolo.ConsFatturato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsOmaggi = item_articolo.ConsOmaggi;
                            // Both _old fields take the current values, so after registering, old
                            // and current match until something changes them again.
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsFatturato_old = item_articolo.ConsFatturato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsOmaggi_old = item_articolo.ConsOmaggi;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.TOTSCONTI = TOTSCONTI;
                            // Removing the entry shifts every later entry down one index.
                            myCollection_Righe_Ordine.RemoveAt(position_riga);

                        }
                        else
                        {
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP1Applicato = item_articolo.ScontoP1Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP2Applicato = item_articolo.ScontoP2Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP3Applicato = item_articolo.ScontoP3Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP4Applicato = item_articolo.ScontoP4Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ScontoP5Applicato = item_articolo.ScontoP5Applicato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.Nota = item_articolo.Nota;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.UVOrdinata = item_articolo.UVOrdinata;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.tipo_fat = item_articolo.tipo_fat;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.canvass_appl = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.Scontoborsellino = item_articolo.Scontoborsellino;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.Omaggiborsellino = item_articolo.Omaggiborsellino;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsFatturato = item_articolo.ConsFatturato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsOmaggi = item_articolo.ConsOmaggi;
                            // The _old fields take the current values here too, as in the
                            // zero-quantity branch.
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsFatturato_old = item_articolo.ConsFatturato;
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.ConsOmaggi_old = item_articolo.ConsOmaggi;
                            // item_articolo.TOTSCONTI already holds the TOTSCONTI computed at the
                            // top, so this is the same value the zero-quantity branch stores.
                            myCollection_Righe_Ordine[position_riga].Riga_Articolo.TOTSCONTI = item_articolo.TOTSCONTI;
                            double TotSconti = 0;
                            // f_tot_riga runs a second time with fresh ref targets. Its return
                            // value becomes the entry's Imponibile and is shown with two decimals,
                            // so 123.456 shows as 123.46.
                            myCollection_Righe_Ordine[position_riga].Imponibile = MyDatabase.f_tot_riga(item_articolo,ref imponibile, ref TotSconti, true);
                            if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuImport) != null)
                            {
                                MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuImport).Text = String.Format("{0:f2}", myCollection_Righe_Ordine[position_riga].Imponibile);
                            }
                            if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuOmaggio) != null)
                            {
                                // This field shows tipo_fat, not QtaOmaggio.
                                MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuOmaggio).Text = item_articolo.tipo_fat;
                            }
                            if (MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuNota) != null)
                            {
                                MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuNota).Text = item_articolo.Nota;
                            }
                            MyView_Riga_Riepilogo.FindViewById<TextView>(Resource.Id.textViewVisuCanvassAppl).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                        }
                    }

                }
                // This part runs whether or not the summary was refreshed, but only when the
                // product collection exists.
                if (myCollection_Prodotti != null)
				{
					// Any non-empty slotto, including null since null != "" holds, replaces the
					// ordered quantity with the total sold across all lots. Example: lots with
					// Venduto 2 and 3.5 give QtaOrdinata 5.5. The summary values and TOTSCONTI
					// above were computed before this replacement.
					if (slotto != "")
					{
						double Slotti = 0;
						if (slotto!= "")
                        {
                            // Every lot in Obj_vendita.mylist_lotti is summed; the content of
                            // slotto is not used to pick lots.
                            foreach (Lotti myElement in Obj_vendita.mylist_lotti)
                            {
                                    Slotti += myElement.Venduto;
                            }
                        }
                        item_articolo.QtaOrdinata = Slotti;
					}
					// position_riga is reset and reused as the product's index in
					// myCollection_Prodotti. It stays -1 when no product has this Codice, which
					// skips the view and collection updates below.
					position_riga = -1;
                    if (myCollection_Prodotti.Where(ee => ee.Codice == item_articolo.Codice) != null)
                    {
                        if (myCollection_Prodotti.Where(ee => ee.Codice == item_articolo.Codice).Count() > 0)
                        {
                            // Index of the first product with this code; later products with the
                            // same code are not updated.
                            position_riga = myCollection_Prodotti.IndexOf(myCollection_Prodotti.Where(ee => ee.Codice == item_articolo.Codice).First());
                        }
                    }
					// Both the row refresh and the copy into myCollection_Prodotti need
					// Lista_Prodotti to be non-null, even though the copy itself does not use the
					// list.
					if (position_riga >= 0 && Lista_Prodotti != null)
					{
						firstPos = Lista_Prodotti.FirstVisiblePosition;
                        if (Modalita_Catalogo)
                        {
                            // In catalog mode the row refreshed is MyView_Riga_Catalogo, whatever
                            // position_riga is.
                            MyView_Riga = MyView_Riga_Catalogo;
                        }
                        else
                        {
                            MyView_Riga = null;
                            // GetChildAt counts only the rows on screen, so the product index is
                            // shifted by the first visible position: product 12 with row 10 at the
                            // top is child 2. For an off-screen product the index is out of range
                            // and GetChildAt returns null. In that case the view is skipped and
                            // only the collection entry below is updated.
                            MyView_Riga = Lista_Prodotti.GetChildAt(position_riga - firstPos);
                        }
                        if (MyView_Riga != null)
						{
                            if (Modalita_Catalogo)
                            {
                                // Catalog cells are filled by Setta_View_Catalogo_Ordinato, which
                                // receives the row, item_articolo and the column index NColonna.
                                Cl_Applicazione.Setta_View_Catalogo_Ordinato(MyView_Riga, item_articolo, NColonna);
                            }
                            else
                            {
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaVenduta) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaVenduta).Text = item_articolo.QtaOrdinata.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaOmaggio) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaOmaggio).Text = item_articolo.QtaOmaggio.ToString();
                                }
                                // This field is used without a null check, and so are textViewUDE,
                                // the colour of textViewQtaVenduta and imageViewOrdinato. The list
                                // row layout must contain them.
                                MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTipo_Sconto_Valore).Text = item_articolo.FlagTiposco;
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewPrezzo) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewPrezzo).Text = string.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", CalcolaPrezzo_UV_Default4(item_articolo.PrezzoApplicato.ToString(), item_articolo.UVOrdinata, item_articolo.QxP, item_articolo.QxcM, item_articolo.QxcC, item_articolo.FlagPeso == "S"));
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewSconto1) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewSconto1).Text = item_articolo.ScontoP1Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewSconto2) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewSconto2).Text = item_articolo.ScontoP2Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewUV) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewUV).Text = item_articolo.UVOrdinata.ToString();
                                }
                                // Unit "U" labels the row with DesPezzo; any other unit, such as
                                // the "C" set by Registra_Articolo_Lotto, uses DesCart.
                                if (item_articolo.UVOrdinata == "U")
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewUDE).Text = item_articolo.DesPezzo;
                                }
                                else
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewUDE).Text = item_articolo.DesCart;
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvassArt) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvassArt).Text = item_articolo.PrezzoApplicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC1) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC1).Text = item_articolo.ScontoP1Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC2) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC2).Text = item_articolo.ScontoP2Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC3) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC3).Text = item_articolo.ScontoP3Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC4) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC4).Text = item_articolo.ScontoP4Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC5) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoCanvaSC5).Text = item_articolo.ScontoP5Applicato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewCanvassAppl) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewCanvassAppl).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoBors) != null) {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewScontoBors).Text = item_articolo.Scontoborsellino.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewOmaggioBors) != null) {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewOmaggioBors).Text = String.Format("{0:f0}", item_articolo.Omaggiborsellino);
                                }
                                // A row counts as ordered when it has an ordered quantity, a gift
                                // quantity or borsellino gifts, and then gets a coloured quantity
                                // and the orange button. Otherwise the text colour is #00000000,
                                // whose zero alpha hides the number, and the button is grey.
                                if (item_articolo.QtaOrdinata != 0 || item_articolo.QtaOmaggio != 0 || item_articolo.Omaggiborsellino != 0)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaVenduta).SetTextColor(Color.ParseColor("#A63C21"));
                                    MyView_Riga.FindViewById<ImageView>(Resource.Id.imageViewOrdinato).SetImageResource(Resource.Drawable.bottone_arancio);
                                }
                                else
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewQtaVenduta).SetTextColor(Color.ParseColor("#00000000"));
                                    MyView_Riga.FindViewById<ImageView>(Resource.Id.imageViewOrdinato).SetImageResource(Resource.Drawable.bottone_grigio);
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewNota) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewNota).Text = item_articolo.Nota;
                                }
                                // Both the ConsFatt and TotConsFatt fields show ConsFatturato, and
                                // both omaggi fields below show ConsOmaggi.
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoConsFatt) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoConsFatt).Text = item_articolo.ConsFatturato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoTotConsFatt) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoTotConsFatt).Text = item_articolo.ConsFatturato.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoConsOmaggi) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoConsOmaggi).Text = item_articolo.ConsOmaggi.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoTotConsOmaggi) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoTotConsOmaggi).Text = item_articolo.ConsOmaggi.ToString();
                                }
                                if (MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoQtaMinCanv) != null)
                                {
                                    MyView_Riga.FindViewById<TextView>(Resource.Id.textViewTotConsigliatoQtaMinCanv).Text = item_articolo.qtaminima_canvass.ToString();
                                }
                            }
                        }
						// The collection entry is updated even when its row is off-screen or not
						// found, so the stored data is current wherever the row is drawn from it.
						if (myCollection_Prodotti[position_riga] != null)
						{
							myCollection_Prodotti[position_riga].QtaOrdinata = item_articolo.QtaOrdinata;
							myCollection_Prodotti[position_riga].QtaOmaggio = item_articolo.QtaOmaggio;
							myCollection_Prodotti[position_riga].Nota = item_articolo.Nota;
							myCollection_Prodotti[position_riga].canvass_appl = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                            myCollection_Prodotti[position_riga].Scontoborsellino = item_articolo.Scontoborsellino;
                            myCollection_Prodotti[position_riga].Omaggiborsellino = item_articolo.Omaggiborsellino;
                            myCollection_Prodotti[position_riga].ConsFatturato = item_articolo.ConsFatturato;
                            // As in the summary, each _old value is set from the current one.
                            myCollection_Prodotti[position_riga].ConsFatturato_old = item_articolo.ConsFatturato;
                            myCollection_Prodotti[position_riga].ConsOmaggi = item_articolo.ConsOmaggi;
                            myCollection_Prodotti[position_riga].ConsOmaggi_old = item_articolo.ConsOmaggi;
                            // A null FlagTiposco is stored as "P".
                            myCollection_Prodotti[position_riga].FlagTiposco = item_articolo.FlagTiposco == null? "P" : item_articolo.FlagTiposco;
                            myCollection_Prodotti[position_riga].qtaminima_canvass = item_articolo.qtaminima_canvass;
                            // When the line has an ordered or gift quantity, the applied price and
                            // discounts come from item_articolo. When it has neither, they are
                            // reset to the special values if PrezzoSpeciale is non-zero, or else
                            // to the reference values, with discount 5 set to 0 in both reset
                            // cases. This test does not look at Omaggiborsellino, which the row
                            // colour above does count.
                            if (myCollection_Prodotti[position_riga].QtaOrdinata != 0 || myCollection_Prodotti[position_riga].QtaOmaggio != 0)
							{
								myCollection_Prodotti[position_riga].PrezzoApplicato = item_articolo.PrezzoApplicato;
								myCollection_Prodotti[position_riga].ScontoP1Applicato = item_articolo.ScontoP1Applicato;
								myCollection_Prodotti[position_riga].ScontoP2Applicato = item_articolo.ScontoP2Applicato;
								myCollection_Prodotti[position_riga].ScontoP3Applicato = item_articolo.ScontoP3Applicato;
								myCollection_Prodotti[position_riga].ScontoP4Applicato = item_articolo.ScontoP4Applicato;
								myCollection_Prodotti[position_riga].ScontoP5Applicato = item_articolo.ScontoP5Applicato;
								myCollection_Prodotti[position_riga].UVOrdinata = item_articolo.UVOrdinata;
								myCollection_Prodotti[position_riga].TOTSCONTI = item_articolo.TOTSCONTI;
                                myCollection_Prodotti[position_riga].tipo_fat = item_articolo.tipo_fat;
								myCollection_Prodotti[position_riga].canvass_appl = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;

							}
							else if (item_articolo.PrezzoSpeciale != 0)
							{
								myCollection_Prodotti[position_riga].PrezzoApplicato = item_articolo.PrezzoSpeciale;
								myCollection_Prodotti[position_riga].ScontoP1Applicato = item_articolo.ScontoP1Speciale;
								myCollection_Prodotti[position_riga].ScontoP2Applicato = item_articolo.ScontoP2Speciale;
								myCollection_Prodotti[position_riga].ScontoP3Applicato = item_articolo.ScontoP3Speciale;
								myCollection_Prodotti[position_riga].ScontoP4Applicato = item_articolo.ScontoP4Speciale;
								myCollection_Prodotti[position_riga].ScontoP5Applicato = 0;
							}
							else
							{
								myCollection_Prodotti[position_riga].PrezzoApplicato = item_articolo.PrezzoRiferimento;
								myCollection_Prodotti[position_riga].ScontoP1Applicato = item_articolo.ScontoP1Riferimento;
								myCollection_Prodotti[position_riga].ScontoP2Applicato = item_articolo.ScontoP2Riferimento;
								myCollection_Prodotti[position_riga].ScontoP3Applicato = item_articolo.ScontoP3Riferimento;
								myCollection_Prodotti[position_riga].ScontoP4Applicato = item_articolo.ScontoP4Riferimento;
								myCollection_Prodotti[position_riga].ScontoP5Applicato = 0;
							}

                            // In vertical layout, when Dettaglio_Ordine_Act is set, it is cast to
                            // DettaglioOrdine and Azzera_Edit is called once the collection entry
                            // has been updated.
                            if (Cl_Applicazione.Layout_Vertical)
                            {
                                if (Cl_Applicazione.Dettaglio_Ordine_Act != null)
                                {
                                    (Dettaglio_Ordine_Act as DettaglioOrdine).Azzera_Edit();
                                }
                            }

                        }
                    }
				}
				// Runs on every call with a non-null item_articolo, even when the product was not
				// found or the collections are null. Because it runs last, it stores any lot total
				// set above.
				MyDatabase.Registra_Riga_DB(item_articolo, false, false, "", "", -1);
            }
		}

        /// <summary>
        /// Adds up the amount still to collect, DaIncassare minus TotaleIncassato, over the
        /// myCollectionpartite entries marked seleziona. It writes the total to MYTotPArtSel with
        /// two decimals and returns it. Example: a selected entry of 100 with 30 collected and one
        /// of 50 with none give 70 + 50 = 120, shown as 120.00 with the current culture's
        /// separator. With no selected entries or an empty collection the result is 0, and an entry
        /// collected beyond its amount lowers the total.
        /// </summary>
        public static double CalcolaTotdaInc()
        {
            int i = 0;
            double TotPartSel = 0;
            for (i = 0; i <= myCollectionpartite.Count - 1; i++)
            {
                if (myCollectionpartite[(i)].seleziona)
                {
                    TotPartSel = TotPartSel + myCollectionpartite[(i)].DaIncassare - myCollectionpartite[(i)].TotaleIncassato;
                }
            }
            // The label is written on every call, so MYTotPArtSel must already refer to a view.
            MYTotPArtSel.Text = string.Format("{0:f2}", TotPartSel);
            return TotPartSel;
        }

    }
}
