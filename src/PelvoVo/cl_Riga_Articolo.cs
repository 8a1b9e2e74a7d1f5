/*
 * Binds a list of TableArticoli to Android row views, using a vertical or horizontal layout
 * depending on Cl_Applicazione.Layout_Vertical. GetView first passes the item and any matching
 * entry in Cl_Ordine.lista_ricerca_articoli to MyDatabase.fill_articolo_Griglia_Totale. Only when
 * no recycled view is supplied does it inflate a new view and attach photo and offer click
 * handlers. It then writes the item's prices, discounts, quantities, units and flags into the
 * view's TextViews. For the displayed price and discounts, applied values override special ones,
 * and special ones override reference ones. The offer icon turns on when
 * Cl_Ordine.myList_Prodotti_Canvass holds a header matching the current customer and article, and
 * clicking it then opens the Canvass activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using SQLite;
using System.IO;
using Path = System.IO.Path;
using Xamarin.Essentials;
using IxteNia.GestioneApplicazione;
using Android.Database;
using System.Data;
using Newtonsoft.Json;
using Org.Json;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// Adapter whose positions map directly to list indexes and to item ids.
    /// </summary>
    public class cl_Riga_Articolo : BaseAdapter<TableArticoli>
    {
        /// <summary>
        /// Rows to show, held by reference, so Count and the indexer reflect any change made to
        /// this same list elsewhere.
        /// </summary>
        List<TableArticoli> items;
        /// <summary>
        /// Activity whose LayoutInflater builds new row views and from which nothing else is read.
        /// </summary>
        Activity context;

     

        /// <summary>
        /// Stores both references as given, without copying the list.
        /// </summary>
        public cl_Riga_Articolo(Activity context, List<TableArticoli> items)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// The position doubles as the row id, so an id stays tied to an article only while the
        /// list order is unchanged.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Plain list indexing; a position outside 0..Count-1 raises ArgumentOutOfRangeException
        /// from List&lt;T&gt;.
        /// </summary>
        public override TableArticoli this[int position]
        {
            get { return items[position]; }
        }

        /// <summary>
        /// Read from the list each time the ListView asks, never cached.
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }

        private void Clicked_Foto(object sender, DialogClickEventArgs e, string sfoto)
        {
        }
        //Mappatura Articoli x voci lb_voci di File Magazzino
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // sfoto is set during binding only when a Foto1 file is found on disk; the photo click
            // handler reassigns it before using it.
            string sfoto = "";
            // spdf is written only by the photo click handler, when it falls back to a PDF.
            string spdf = "";
            // The search list can be null, and then the merge step is skipped entirely.
            if (Cl_Ordine.lista_ricerca_articoli != null)
            {
                // Matches on Codice, and with duplicates only the first match is passed on; the
                // call runs before any field below is read, so its effect on the item is what gets
                // displayed.
                if (Cl_Ordine.lista_ricerca_articoli.Where(ee => ee.Codice == items[position].Codice).Count() > 0)
                {
                    MyDatabase.fill_articolo_Griglia_Totale(items[position], Cl_Ordine.lista_ricerca_articoli.Where(ee => ee.Codice == items[position].Codice).First());
                }
            }

            // Handlers are attached only to newly inflated views. A recycled view keeps the
            // handlers it got when it was created, and they read the codice and flagcanvass
            // TextViews at click time, so they act on whichever item was last bound into that
            // view.
            if (convertView == null)
            {
                try
                {
                    // The vertical layout supplies extra views (giacenza_vert, imgprodottoscelta,
                    // flagpubbl, testocanvass and others) that are written only inside the
                    // vertical branches further down.
                    if (Cl_Applicazione.Layout_Vertical)
                        convertView = context.LayoutInflater.Inflate(Resource.Layout.layoutArticolo_vertical, null);//Set your layout here
                    else
                        convertView = context.LayoutInflater.Inflate(Resource.Layout.layoutArticolo, null);//Set your layout here

                    try
                    {
                        // FindViewById returns null when the inflated layout lacks the id, so the
                        // photo handler is attached only where imgFoto exists.
                        if (convertView.FindViewById<ImageView>(Resource.Id.imgFoto) != null)
                        {
                            convertView.FindViewById<ImageView>(Resource.Id.imgFoto).Click += delegate
                            {
                                // The code comes from the codice TextView at click time. For
                                // example, code A12 gives A12.100k.jpg, which is looked up under
                                // Path_Dcim/spath_catalogo and shown with false as the second
                                // argument.
                                sfoto = convertView.FindViewById<TextView>(Resource.Id.codice).Text + ".100k.jpg";

                                if (File.Exists(Path.Combine(Cl_Applicazione.Path_Dcim, Cl_Applicazione.spath_catalogo, sfoto)))
                                {
                                    (Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).Visualizza_Foto(Path.Combine(Cl_Applicazione.Path_Dcim, Cl_Applicazione.spath_catalogo, sfoto), false);
                                }

                                else
                                {
                                    // With no JPG, code.pdf is tried first and then code.pdf.pdf.
                                    // For example, A12 tries A12.pdf and otherwise uses
                                    // A12.pdf.pdf, and Visualizza_Foto gets true as its second
                                    // argument for either path.
                                    spdf = Path.Combine(Cl_Applicazione.Path_Dcim, Cl_Applicazione.spath_catalogo, convertView.FindViewById<TextView>(Resource.Id.codice).Text + ".pdf");
                                    if (!File.Exists(spdf))
                                        spdf = Path.Combine(Cl_Applicazione.Path_Dcim, Cl_Applicazione.spath_catalogo, convertView.FindViewById<TextView>(Resource.Id.codice).Text + ".pdf" + ".pdf");

                                    if (spdf != "")
                                    {
                                        (Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).Visualizza_Foto(spdf, true);
                                    };
                                }
                            };
                        }
                        // Attached to every new view. The click does something only when binding
                        // has set flagcanvass to "S", which happens only for a matching canvass
                        // header.
                        convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).Click += delegate
                        {
                            if (convertView.FindViewById<TextView>(Resource.Id.flagcanvass).Text == "S")
                            {
                                // The intent is kept in Cl_Ordine.MyView_Canvass and started from
                                // the DettaglioOrdine activity held in Cl_Applicazione, with the
                                // article code passed as the ARTICOLO extra.
                                Cl_Ordine.MyView_Canvass = null;
                                Cl_Ordine.MyView_Canvass = new Intent((Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine), typeof(Canvass));
                                Cl_Ordine.MyView_Canvass.PutExtra("ARTICOLO", convertView.FindViewById<TextView>(Resource.Id.codice).Text);
                                (Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).StartActivity(Cl_Ordine.MyView_Canvass);
                            }
                        };
                    }
                    catch { }
                }
                catch
                {

                }
            }
            // Everything from here runs for both new and recycled views, so each field a previous
            // item may have set is written again. An exception anywhere in this block stops the
            // remaining writes, and the partly bound view is still returned.
            try
            {
                convertView.FindViewById<TextView>(Resource.Id.flagscontomerce).Text = items[position].Flagscontomerce;
                // With TELDAZA on, OmaggioOk replaces Flagscontomerce in the same field.
                if (Cl_Applicazione.TELDAZA)
                    convertView.FindViewById<TextView>(Resource.Id.flagscontomerce).Text = items[position].OmaggioOk;
                convertView.FindViewById<TextView>(Resource.Id.prevreso).Text = items[position].ArticoloPrenotazione;
                convertView.FindViewById<TextView>(Resource.Id.tiposco).Text = items[position].FlagTiposco;
                // A recycled view may still show icons from its previous item, so all three are
                // hidden here and turned on again only by the checks below.
                convertView.FindViewById<ImageView>(Resource.Id.imgSpeciale).Visibility = ViewStates.Invisible;
                convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).Visibility = ViewStates.Invisible;
                convertView.FindViewById<ImageView>(Resource.Id.imgFoto).Visibility = ViewStates.Invisible;
                // diversi starts at "0" and becomes "1" when any special discount or a special
                // price is found further down.
                convertView.FindViewById<TextView>(Resource.Id.diversi).Text = "0";

                // Cost and minimum price are written as plain ToString text, so they use the
                // device culture's number format.
                convertView.FindViewById<TextView>(Resource.Id.costo).Text = items[position].Costo.ToString();

                // Null strings such as CodiceMacro, IDCanvass fields, CodSconto2 and Nota are
                // written as empty text, so recycled views never keep the previous value.
                convertView.FindViewById<TextView>(Resource.Id.codice_macro).Text = items[position].CodiceMacro == null ? "" : items[position].CodiceMacro;

                // Only a true FlagBlocco writes "S"; false gives an empty string.
                convertView.FindViewById<TextView>(Resource.Id.flag_blocco).Text = items[position].FlagBlocco == true ? "S" : "";

                // InOfferta holds a drawable resource id, with 0 meaning no offer icon.
                if (items[position].InOfferta != 0)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).SetImageResource(items[position].InOfferta);
                    convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).Visibility = ViewStates.Visible;
                }

                // The photo file names are also kept in text fields, separate from the image
                // loading below.
                convertView.FindViewById<TextView>(Resource.Id.foto1).Text = items[position].Foto1;
                convertView.FindViewById<TextView>(Resource.Id.foto2).Text = items[position].Foto2;
                // Quantities start at "0". tot_ordinato is overwritten from QtaOrdinata further
                // down, and tot_omaggio is overwritten only when an applied price exists.
                convertView.FindViewById<TextView>(Resource.Id.tot_ordinato).Text = "0";
                convertView.FindViewById<TextView>(Resource.Id.tot_omaggio).Text = "0";
                convertView.FindViewById<TextView>(Resource.Id.prezzo_Mimimo).Text = items[position].PREZZOMINIMO.ToString();

                convertView.FindViewById<TextView>(Resource.Id.IDCanvassArticolo).Text = items[position].IDCanvassArticolo == null ? "" : items[position].IDCanvassArticolo;
                convertView.FindViewById<TextView>(Resource.Id.IDCanvass_ordine).Text = items[position].IDCanvass_ordine == null ? "" : items[position].IDCanvass_ordine;
                var val = convertView.FindViewById<TextView>(Resource.Id.IDCanvass_ordine).Text;
                convertView.FindViewById<TextView>(Resource.Id.codsconto2).Text = items[position].CodSconto2 == null ? "" : items[position].CodSconto2;

                convertView.FindViewById<TextView>(Resource.Id.nota).Text = items[position].Nota == null ? "" : items[position].Nota;

                // A nonzero Foto_Prodotto resource takes priority over a Foto1 file. The file is
                // looked up under the public DCIM directory plus spath_catalogo, not under the
                // Cl_Applicazione.Path_Dcim used by the click handler.
                if (items[position].Foto_Prodotto != 0)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imgFoto).SetImageResource(items[position].Foto_Prodotto);
                    convertView.FindViewById<ImageView>(Resource.Id.imgFoto).Visibility = ViewStates.Visible;
                }
                else
                {
                    if (items[position].Foto1 != "")
                    {
                        string sdcim = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();

                        sfoto = Path.Combine(sdcim, Cl_Applicazione.spath_catalogo, items[position].Foto1);
                        // The file is decoded at full size on every bind. A missing file clears
                        // sfoto so that the placeholder below is used.
                        if (File.Exists(sfoto))
                        {
                            Java.IO.File file = new Java.IO.File(sfoto);
                            Android.Graphics.Bitmap myBitmap = Android.Graphics.BitmapFactory.DecodeFile(file.AbsolutePath);
                            convertView.FindViewById<ImageView>(Resource.Id.imgFoto).SetImageBitmap(myBitmap);
                        }
                        else
                            sfoto = "";
                    }
                }
                // imgFoto always ends up visible. It keeps the resource or file image when one was
                // set; otherwise it shows the nofoto drawable.
                if (sfoto != "" || items[position].Foto_Prodotto != 0)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imgFoto).Visibility = ViewStates.Visible;
                }
                else
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imgFoto).SetImageResource(Resource.Drawable.nofoto);
                    convertView.FindViewById<ImageView>(Resource.Id.imgFoto).Visibility = ViewStates.Visible;
                }

                //prezzi speciali
                convertView.FindViewById<TextView>(Resource.Id.prezzospeciale).Text = items[position].CategoriaBorsellino.ToString();
                // Each reference and special field is written in its own try, so a failure on one
                // still lets the others be written.
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.prezzoRiferimento).Text = items[position].PrezzoRiferimento.ToString();
                }
                catch { }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP1Riferimento).Text = items[position].ScontoP1Riferimento.ToString();
                }
                catch { }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP2Riferimento).Text = items[position].ScontoP2Riferimento.ToString();
                }
                catch { }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP3Riferimento).Text = items[position].ScontoP3Riferimento.ToString();
                }
                catch { }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP4Riferimento).Text = items[position].ScontoP4Riferimento.ToString();
                }
                catch { }

                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.qtavenRiferimento).Text = items[position].QtaVenRiferimento.ToString();
                }
                catch { }

                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.qtaomaRiferimento).Text = items[position].QtaOmaRiferimento.ToString();
                }
                catch { }

                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.prezzoSpeciale).Text = items[position].PrezzoSpeciale.ToString();
                }
                catch
                {
                }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP1Speciale).Text = items[position].ScontoP1Speciale.ToString();
                }
                catch
                {
                }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP2Speciale).Text = items[position].ScontoP2Speciale.ToString();
                }
                catch
                {
                }
                // sconto_rsub is cleared first and set to "S" only when escludi_sc_qta is true, so
                // a recycled row never keeps the previous article's mark.
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.sconto_rsub).Text = "";
                    if (items[position].escludi_sc_qta == true)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.sconto_rsub).Text = "S";
                    }

                }
                catch
                {
                }

                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP3Speciale).Text = items[position].ScontoP3Speciale.ToString();
                }
                catch
                {
                }
				
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontoP4Speciale).Text = items[position].ScontoP4Speciale.ToString();
                }
                catch
                {
                }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.qtavenSpeciale).Text = items[position].QtaVenSpeciale.ToString();
                }
                catch
                {
                }
                try
                {
                    convertView.FindViewById<TextView>(Resource.Id.qtaomaSpeciale).Text = items[position].QtaOmaSpeciale.ToString();
                }
                catch
                {
                }
                // AListinoSpeciale is a drawable id like InOfferta, with 0 meaning no special-list
                // icon.
                if (items[position].AListinoSpeciale != 0)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imgSpeciale).SetImageResource(items[position].AListinoSpeciale);
                    convertView.FindViewById<ImageView>(Resource.Id.imgSpeciale).Visibility = ViewStates.Visible;
                }




                //fine gestione prezzi speciali
                convertView.FindViewById<TextView>(Resource.Id.codice).Text = items[position].Codice;
                // The vertical layout hides codice but still keeps its text, which the click
                // handlers and the canvass check read back. The horizontal layout appends " Giac:
                // " and Disponibilita to the code and description instead.
                if (Cl_Applicazione.Layout_Vertical)
                {

                    convertView.FindViewById<TextView>(Resource.Id.codice).Visibility = ViewStates.Gone;

                    // The trimmed length decides, but the untrimmed text is cut. A 40-character
                    // description shows as the code, a space and its first 33 characters;
                    // Watt_Desktop always keeps the full text.
                    if (items[position].Descrizione.Trim().Length > 33 && Cl_Applicazione.Watt_Desktop == false)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.descrizione).Text = items[position].Codice + " " + items[position].Descrizione.Substring(0, 33);
                    }
                    else
                    {
                        convertView.FindViewById<TextView>(Resource.Id.descrizione).Text = items[position].Codice + " " + items[position].Descrizione;
                    }
                    // Vertical rows show Giacenza here, while the giacenza field written later
                    // always gets Disponibilita.
                    convertView.FindViewById<TextView>(Resource.Id.giacenza_vert).Text = items[position].Giacenza.ToString();
                }
                else
                    convertView.FindViewById<TextView>(Resource.Id.descrizione).Text = items[position].Codice + " " + items[position].Descrizione + " Giac: " + items[position].Disponibilita;
                // Gestione_Distributori replaces either description form with the bare
                // description, dropping the code and the stock text.
                if (Cl_Applicazione.Gestione_Distributori)
                {
                    convertView.FindViewById<TextView>(Resource.Id.descrizione).Text = items[position].Descrizione;
                }
                // These ordered values are provisional. UVOrdinata_tot is replaced with
                // UnitaDefault further down unless an applied price exists.
                convertView.FindViewById<TextView>(Resource.Id.tot_ordinato).Text = items[position].QtaOrdinata.ToString();
                convertView.FindViewById<TextView>(Resource.Id.UVOrdinata_tot).Text = items[position].UVOrdinata.ToString();
                // Any nonzero special discount makes all four special discounts the displayed
                // ones, zeros included. For example, special 0/5/0/0 shows 0,5,0,0 and never mixes
                // in reference values.
                if (items[position].ScontoP1Speciale != 0 || items[position].ScontoP2Speciale != 0 || items[position].ScontoP3Speciale != 0 || items[position].ScontoP4Speciale != 0)
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontop1).Text = items[position].ScontoP1Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop2).Text = items[position].ScontoP2Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop3).Text = items[position].ScontoP3Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop4).Text = items[position].ScontoP4Speciale.ToString();


                    convertView.FindViewById<TextView>(Resource.Id.scontop1_2).Text = items[position].ScontoP1Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop2_2).Text = items[position].ScontoP2Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop3_2).Text = items[position].ScontoP3Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop4_2).Text = items[position].ScontoP4Speciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.diversi).Text = "1";
                }
                else
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontop1).Text = items[position].ScontoP1Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop2).Text = items[position].ScontoP2Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop3).Text = items[position].ScontoP3Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop4).Text = items[position].ScontoP4Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop1_2).Text = items[position].ScontoP1Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop2_2).Text = items[position].ScontoP2Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop3_2).Text = items[position].ScontoP3Riferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop4_2).Text = items[position].ScontoP4Riferimento.ToString();
                }


                // A nonzero PrezzoSpeciale selects the special price and quantities; otherwise the
                // reference ones are shown.
                if (items[position].PrezzoSpeciale != 0)
                {
                    // Decimals are capped at 4: Decimali 2 gives "{0:f2}" and Decimali 6 gives
                    // "{0:f4}", so 1.23456 shows as 1.2346. The unit price comes from
                    // Cl_Ordine.CalcolaPrezzo_UV_Default4, which gets the price as a string, the
                    // default unit, QxP, QxcM, QxcC, and FlagPeso == "S" as the last argument.
                    convertView.FindViewById<TextView>(Resource.Id.prezzoUv).Text = String.Format("{0:f" + (Cl_Applicazione.Decimali >= 4 ? 4 : Cl_Applicazione.Decimali).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(items[position].PrezzoSpeciale.ToString(), items[position].UnitaDefault.ToString(), items[position].QxP, items[position].QxcM, items[position].QxcC, items[position].FlagPeso == "S" ? true : false));
                    // The special price uses a fixed two decimals, while the reference branch
                    // below formats with Decimali uncapped.
                    convertView.FindViewById<TextView>(Resource.Id.Prezzo_ridotto).Text = String.Format("{0:0.00}", items[position].PrezzoSpeciale);
                    convertView.FindViewById<TextView>(Resource.Id.qtaven).Text = items[position].QtaVenSpeciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.qtaoma).Text = items[position].QtaOmaSpeciale.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.diversi).Text = "1";
                }
                else
                {
                    convertView.FindViewById<TextView>(Resource.Id.prezzoUv).Text = String.Format("{0:f" + (Cl_Applicazione.Decimali >= 4 ? 4 : Cl_Applicazione.Decimali).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(items[position].PrezzoRiferimento.ToString(), items[position].UnitaDefault.ToString(), items[position].QxP, items[position].QxcM, items[position].QxcC, items[position].FlagPeso == "S" ? true : false));
                    convertView.FindViewById<TextView>(Resource.Id.Prezzo_ridotto).Text = String.Format("{0:f" + (Cl_Applicazione.Decimali).ToString() + "}", items[position].PrezzoRiferimento);
                    convertView.FindViewById<TextView>(Resource.Id.qtaven).Text = items[position].QtaVenRiferimento.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.qtaoma).Text = items[position].QtaOmaRiferimento.ToString();

                }


                convertView.FindViewById<TextView>(Resource.Id.flagpeso).Text = items[position].FlagPeso;
                convertView.FindViewById<TextView>(Resource.Id.pesopezzo).Text = items[position].Pesopezzo.ToString();

                // OmaggioSpeciale is cleared first and filled only when FLAG_SPECIALE is exactly
                // "S", so it holds either "S" or an empty string.
                convertView.FindViewById<TextView>(Resource.Id.OmaggioSpeciale).Text = "";
                if (items[position].FLAG_SPECIALE == "S")
                {
                    convertView.FindViewById<TextView>(Resource.Id.OmaggioSpeciale).Text = items[position].FLAG_SPECIALE == null ? "" : items[position].FLAG_SPECIALE;
                }
                convertView.FindViewById<TextView>(Resource.Id.qxp).Text = items[position].QxP.ToString();
                convertView.FindViewById<TextView>(Resource.Id.qxccart).Text = items[position].QxcC.ToString();
                convertView.FindViewById<TextView>(Resource.Id.qxcm).Text = items[position].QxcM.ToString();
                convertView.FindViewById<TextView>(Resource.Id.UVDefault).Text = items[position].UnitaDefault.ToString();
                // A missing DesPezzo or DesCart both fall back to "CT" in these two fields.
                convertView.FindViewById<TextView>(Resource.Id.des_pezzo).Text = items[position].DesPezzo == null ? "CT" : items[position].DesPezzo.ToString();
                convertView.FindViewById<TextView>(Resource.Id.des_cart).Text = items[position].DesCart == null ? "CT" : items[position].DesCart.ToString();

                convertView.FindViewById<TextView>(Resource.Id.iva).Text = items[position].IVA.ToString();
                convertView.FindViewById<TextView>(Resource.Id.prezzoapplicato).Text = items[position].PrezzoApplicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.scontop1_80).Text = items[position].ScontoP1Applicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.scontop2_85).Text = items[position].ScontoP2Applicato.ToString();

                convertView.FindViewById<TextView>(Resource.Id.scontop3_90).Text = items[position].ScontoP3Applicato.ToString();

                convertView.FindViewById<TextView>(Resource.Id.scontop4_95).Text = items[position].ScontoP4Applicato.ToString();

                convertView.FindViewById<TextView>(Resource.Id.scontop5_100).Text = items[position].ScontoP5Applicato.ToString();

                // The default unit is written here so that items without an applied price show it.
                // For example, with PrezzoApplicato 0, UnitaDefault "C" and UVOrdinata "U", the
                // row shows "C".
                convertView.FindViewById<TextView>(Resource.Id.UVOrdinata_tot).Text = items[position].UnitaDefault;
                // An applied price takes final priority. It recomputes prezzoUv on the ordered
                // unit rather than the default one, and replaces the displayed discounts, unit and
                // both quantities set above.
                if (items[position].PrezzoApplicato != 0)
                {
                    convertView.FindViewById<TextView>(Resource.Id.prezzoUv).Text = String.Format("{0:f" + (Cl_Applicazione.Decimali >= 4 ? 4 : Cl_Applicazione.Decimali).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(items[position].PrezzoApplicato.ToString(), items[position].UVOrdinata.ToString(), items[position].QxP, items[position].QxcM, items[position].QxcC, items[position].FlagPeso == "S" ? true : false));
                    convertView.FindViewById<TextView>(Resource.Id.UVOrdinata_tot).Text = items[position].UVOrdinata;

                    convertView.FindViewById<TextView>(Resource.Id.scontop1).Text = items[position].ScontoP1Applicato.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop2).Text = items[position].ScontoP2Applicato.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop3).Text = items[position].ScontoP3Applicato.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.scontop4).Text = items[position].ScontoP4Applicato.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.UVOrdinata_tot).Text = items[position].UVOrdinata;
                    convertView.FindViewById<TextView>(Resource.Id.tot_ordinato).Text = items[position].QtaOrdinata.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.tot_omaggio).Text = items[position].QtaOmaggio.ToString();
                }

                // "U" selects the piece description, falling back to "PZ". Any other unit selects
                // the carton description, falling back to "CT".
                if (convertView.FindViewById<TextView>(Resource.Id.UVOrdinata_tot).Text == "U")
                {
                    convertView.FindViewById<TextView>(Resource.Id.UVOrdinataDesc_tot).Text = items[position].DesPezzo == null ? "PZ" : items[position].DesPezzo.ToString();
                }
                else
                {
                    convertView.FindViewById<TextView>(Resource.Id.UVOrdinataDesc_tot).Text = items[position].DesCart == null ? "CT" : items[position].DesCart.ToString();
                }

                convertView.FindViewById<TextView>(Resource.Id.accisa).Text = items[position].Accisa.ToString();
                convertView.FindViewById<TextView>(Resource.Id.conai).Text = items[position].Conai.ToString();
                convertView.FindViewById<TextView>(Resource.Id.contrassegno).Text = items[position].Contrassegno.ToString();
                convertView.FindViewById<TextView>(Resource.Id.tassa).Text = items[position].Tassa.ToString();
                convertView.FindViewById<TextView>(Resource.Id.cauzioneMCM).Text = items[position].CauzioneBottiglia.ToString();
                convertView.FindViewById<TextView>(Resource.Id.cauzioneCassa).Text = items[position].CauzioneCassa.ToString();


                convertView.FindViewById<TextView>(Resource.Id.nota).Text = items[position].Nota == null ? "" : items[position].Nota;

                convertView.FindViewById<TextView>(Resource.Id.giacenza).Text = items[position].Disponibilita.ToString();

                // These views are absent from some layouts, so each is written only when
                // FindViewById finds it.
                if (convertView.FindViewById<TextView>(Resource.Id.scontBorsellino) != null)
                {
                    convertView.FindViewById<TextView>(Resource.Id.scontBorsellino).Text = String.Format("{0:0.00}" , items[position].Scontoborsellino);
                }
                if (convertView.FindViewById<TextView>(Resource.Id.omaggioborsellino) != null)
                    convertView.FindViewById<TextView>(Resource.Id.omaggioborsellino).Text = items[position].Omaggiborsellino.ToString();

                if (convertView.FindViewById<TextView>(Resource.Id.ScontoConsBonusOld) != null)
                    convertView.FindViewById<TextView>(Resource.Id.ScontoConsBonusOld).Text = items[position].ConsFatturato.ToString();

                if (convertView.FindViewById<TextView>(Resource.Id.ScontoConsBonus) != null)
                    convertView.FindViewById<TextView>(Resource.Id.ScontoConsBonus).Text = items[position].ConsFatturato_old.ToString();

                if (convertView.FindViewById<TextView>(Resource.Id.OmaggioConsBonusOld) != null)
                    convertView.FindViewById<TextView>(Resource.Id.OmaggioConsBonusOld).Text = items[position].ConsOmaggi.ToString();

                if (convertView.FindViewById<TextView>(Resource.Id.OmaggioConsBonus) != null)
                    convertView.FindViewById<TextView>(Resource.Id.OmaggioConsBonus).Text = items[position].ConsOmaggi_old.ToString();

                if (convertView.FindViewById<TextView>(Resource.Id.ScontoCFOld) != null)
                    convertView.FindViewById<TextView>(Resource.Id.ScontoCFOld).Text = items[position].codice_sconto;

                // Cleared so that a recycled view loses the previous article's canvass flag before
                // the check below.
                convertView.FindViewById<TextView>(Resource.Id.flagcanvass).Text = "";

                // A blank header field matches anything. For example, a header with empty
                // Listino_tes and Cliente_tes, the customer's channel, a matching filiale and this
                // code applies to every customer in that channel. The code is read back from the
                // codice TextView, so this check must stay after that field is written.
                if (Cl_Ordine.myList_Prodotti_Canvass.Where(ee =>
                                        (ee.Listino_tes.Trim() == Cl_Cliente.Listino_Riferimento.Trim() || ee.Listino_tes.Trim() == "") &&
                                         (ee.Cliente_tes.Trim() == Cl_Cliente.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                         (ee.Canale_tes.Trim() == Cl_Cliente.CodiceCanale.Trim() || ee.Canale_tes.Trim() == "") &&
                                         (ee.Filiale_tes.Trim() == Cl_Applicazione.Filiale_Agente.Trim() || ee.Filiale_tes.Trim() == "") &&

                                         ee.Codice.Trim() == convertView.FindViewById<TextView>(Resource.Id.codice).Text.Trim()).Count() > 0)
                {
                    // A canvass match replaces any InOfferta icon with volantino_red.
                    convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).SetImageResource(Resource.Drawable.volantino_red);
                    convertView.FindViewById<ImageView>(Resource.Id.imgOfferta).Visibility = ViewStates.Visible;
                    convertView.FindViewById<TextView>(Resource.Id.flagcanvass).Text = "S";

                }


                // Vertical only. An ordered or gifted quantity above zero shows the checked icon;
                // otherwise the grey icon is shown and the quantity text becomes fully transparent
                // (#00000000 is ARGB with zero alpha).
                if (Cl_Applicazione.Layout_Vertical)
                {
                    if (items[position].QtaOrdinata > 0 || items[position].QtaOmaggio > 0)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.tot_ordinato).SetTextColor(Color.ParseColor("#A63C21"));
                        convertView.FindViewById<ImageView>(Resource.Id.imgprodottoscelta).SetImageResource(Resource.Drawable.check128);

                    }
                    else
                    {
                        convertView.FindViewById<ImageView>(Resource.Id.imgprodottoscelta).SetImageResource(Resource.Drawable.check128gr);
                        convertView.FindViewById<TextView>(Resource.Id.tot_ordinato).SetTextColor(Color.ParseColor("#00000000"));
                    }
                    // With TELDAZA, codsconto2 shows qxc_alg instead of CodSconto2, but only in
                    // the vertical layout.
                    if (Cl_Applicazione.TELDAZA)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.codsconto2).Text = items[position].qxc_alg.ToString();
                    }
                    // GiacMag is written only for Briravan, so in other cases giac_mag keeps
                    // whatever the layout or a previous item left there.
                    if (Cl_Applicazione.Briravan)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.giac_mag).Text = items[position].GiacMag.ToString();
                    }

                    convertView.FindViewById<TextView>(Resource.Id.flagpubbl).Text = items[position].FlagPubbl == null ? "" : items[position].FlagPubbl;
                    convertView.FindViewById<TextView>(Resource.Id.testocanvass).Text = items[position].Sottolinea == null ? "" : items[position].Sottolinea;
                    convertView.FindViewById<TextView>(Resource.Id.qta_minima_canvass).Text = items[position].qtaminima_canvass.ToString();

                    // In this case scontop1 and scontop2 take Cl_Cliente.Sconto1 and Sconto2 only
                    // when the article's reference, special and applied P1 discounts are all zero.
                    // For example, with customer discounts 10/5 and all article P1 values 0, the
                    // row shows 10 and 5, and scontop2 is replaced even if the article had its own
                    // P2.
                    if (Cl_Applicazione.Watt_Desktop)
                    {
                        if (Cl_Cliente.Sconto1 > 0 || Cl_Cliente.Sconto2 > 0)
                        {
                            if (items[position].ScontoP1Riferimento == 0 && items[position].ScontoP1Speciale == 0 && 
                                items[position].ScontoP1Applicato == 0)
                            {
                                convertView.FindViewById<TextView>(Resource.Id.scontop1).Text = (Cl_Cliente.Sconto1).ToString();
                                convertView.FindViewById<TextView>(Resource.Id.scontop2).Text = (Cl_Cliente.Sconto2).ToString();
                            }
                        }
                    }
                }

            }
            catch (System.Exception ee)
            {
                // The message is only stored in a local, and the view is returned with whatever
                // fields were written before the failure.
                var p = ee.Message;

            }

            // When recycling, this is the same view object the caller passed in, now rebound to
            // this position.
            return convertView;
        }


    }


}
