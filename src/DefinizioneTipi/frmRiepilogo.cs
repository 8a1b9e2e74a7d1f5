/*
 * Binds order lines to list rows for an order summary screen, turning each line's article data
 * into the texts, icons and colours of one row view. The list view calls GetView once per visible
 * position. GetView first refreshes the article through MyDatabase using the matching entry from
 * Cl_Ordine.lista_ricerca_articoli_ordine. It then picks a layout from global flags in
 * Cl_Applicazione, writes special, reference or applied prices and discounts, and computes the row
 * total. Row buttons send clicks back to the hosting Riepilogo_Ordine activity, which reads the
 * row's code and description from the view's own TextViews.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using C1.Zip;
using Clans.Fab;
using Newtonsoft.Json;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// List adapter over a caller-owned list of RigaOrdine. The list is held by reference, so
    /// changes the caller makes to it show up at the next redraw. GetView also writes back into the
    /// articles it displays (FlagTiposco, APrezzoSpeciale).
    /// </summary>
    public class cl_Riga_Riepilogo : BaseAdapter<RigaOrdine>
    {
        /// <summary>
        /// Backing list. Position, indexer, count and GetView all index straight into it.
        /// </summary>
        List<RigaOrdine> items;
        /// <summary>
        /// Hosting activity. It supplies the LayoutInflater, and when it is a Riepilogo_Ordine it
        /// also receives the row button clicks.
        /// </summary>
        Activity context;
        public cl_Riga_Riepilogo(Activity context, List<RigaOrdine> items)
            : base()
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// Row id is the position itself, so ids are only stable while the list order does not
        /// change.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override RigaOrdine this[int position] { get { return items[position]; } }

        public override int Count { get { return items.Count; } }

        /// <summary>
        /// Builds or rebinds one row. Nearly every view is looked up with FindViewById and no null
        /// check, so those ids must exist in all three row layouts or a NullReferenceException
        /// follows. Views that only some layouts contain are guarded with a null check or wrapped
        /// in try/catch.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RigaOrdine item = items[position];
            // imponibile and iva_importo only receive ref outputs from the total calculators. Of
            // the three, only ivatotale is displayed.
            double iva_importo = 0;
            double imponibile = 0;
            double ivatotale = 0;
            // Reloads the row's article from the matching search-list entry before any field is
            // read. First() throws InvalidOperationException when no entry has the same Codice, so
            // every order line must also appear in lista_ricerca_articoli_ordine.
            MyDatabase.fill_articolo_Griglia_Totale(item.Riga_Articolo, Cl_Ordine.lista_ricerca_articoli_ordine.Where(ee => ee.Codice == item.Riga_Articolo.Codice).First());

            // Normalises a null FlagTiposco to an empty string on the model itself, so the value
            // is permanent and not only shown on screen.
            if (item.Riga_Articolo.FlagTiposco == null)
                item.Riga_Articolo.FlagTiposco = "";
            // Layout choice and click wiring happen only for a fresh view. A recycled convertView
            // keeps whatever layout it was first inflated with, even if the flags have changed
            // since.
            if (convertView == null)
            {
                if (Cl_Applicazione.Layout_Vertical)
                {
                    // Vertical layout has two variants. The full one needs a generated document
                    // with tentata vendita enabled, a document type equal to the delivery type,
                    // and consignee management or contacarico on. Every other vertical case uses
                    // the _old layout. Horizontal mode always uses the tblPO layout and wires no
                    // buttons.
                    if (Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Cl_Applicazione.Obj_vendita.Get_tipoDoc(Cl_Applicazione.TipoDocumentoDelivery)
                        && (Cl_Applicazione.Gestioneconsegnatari || Cl_Applicazione.Attivacontacarico))
                        convertView = context.LayoutInflater.Inflate(Resource.Layout.RigaRiepilogoOrdine, null);
                    else
                        convertView = context.LayoutInflater.Inflate(Resource.Layout.RigaRiepilogoOrdine_old, null);
                    // The delete button may be missing from some layouts. Its handler reads
                    // txtCodice when clicked, not when wired, so a recycled row still sends the
                    // code it currently shows.
                    var btnDel = convertView.FindViewById<FloatingActionButton>(Resource.Id.btnDel);
                    if (btnDel != null)
                        btnDel.Click += (b, c) =>
                        {
                            if (context is Riepilogo_Ordine)
                            {
                                ((Riepilogo_Ordine)context).ClearLotti(convertView.FindViewById<TextView>(Resource.Id.txtCodice).Text);
                            }
                        };
                    // The lots button passes code, description and ordered quantity, all read from
                    // the row's current TextViews when clicked.
                    var btnLotti = convertView.FindViewById<Button>(Resource.Id.btnLotti);
                    if (btnLotti != null)
                    {
                        btnLotti.Click += (b, c) =>
                        {
                            if (context is Riepilogo_Ordine)
                            {
                                ((Riepilogo_Ordine)context).ShowLotti(convertView.FindViewById<TextView>(Resource.Id.txtCodice).Text
                                    , convertView.FindViewById<TextView>(Resource.Id.txtDescrizione).Text
                                    , convertView.FindViewById<TextView>(Resource.Id.txtQta1).Text
                                );
                            }
                        };
                        // Lots are hidden whenever contacarico is active, and shown otherwise.
                        btnLotti.Visibility = Cl_Applicazione.Attivacontacarico ? ViewStates.Gone : ViewStates.Visible;
                    }
                    // Hides the amount column once a document is generated with contacarico
                    // active. The text is still written further down.
                    if (convertView.FindViewById<TextView>(Resource.Id.txtimporto) != null)
                        convertView.FindViewById<TextView>(Resource.Id.txtimporto).Visibility = Cl_Applicazione.Attivacontacarico && Cl_Applicazione.Obj_vendita.DocumentoGenerato ? ViewStates.Gone : ViewStates.Visible;
                }
                else
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.RigaRiepilogoOrdine_tblPO, null);
            }
            if (convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato) != null)
                convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato).Visibility = ViewStates.Invisible; convertView.FindViewById<TextView>(Resource.Id.txt_flagscontomerce).Text = item.Riga_Articolo.Flagscontomerce;
            convertView.FindViewById<TextView>(Resource.Id.txt_flagtiposconto).Text = item.Riga_Articolo.FlagTiposco;
            convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato2).Visibility = ViewStates.Invisible;
            convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato1).Visibility = ViewStates.Invisible;
            // IDpromoweb starts at "0" and becomes "1" when special discounts or a special price
            // are applied below.
            convertView.FindViewById<TextView>(Resource.Id.IDpromoweb).Text = "0";
            // A non-zero InOfferta is used directly as a drawable resource id for the offer icon.
            if (item.Riga_Articolo.InOfferta != 0)
            {
                convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato2).SetImageResource(item.Riga_Articolo.InOfferta);
                convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato2).Visibility = ViewStates.Visible;
            }
            // txt_scontoq is always set to "S", whatever the line holds.
            convertView.FindViewById<TextView>(Resource.Id.txt_scontoq).Text = "S";
            convertView.FindViewById<TextView>(Resource.Id.txtcanvassprezzomin).Text = item.Riga_Articolo.PREZZOMINIMO.ToString();
            // Each try/catch below silently skips a field whose view or value throws. The TextView
            // then keeps its previous text, which for a recycled row belongs to an earlier line.
            try
            { convertView.FindViewById<TextView>(Resource.Id.txtcanvassprezzorif).Text = item.Riga_Articolo.PrezzoRiferimento.ToString(); }
            catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txtcanvassmacro).Text = item.Riga_Articolo.CodiceMacro; } catch { }
            convertView.FindViewById<TextView>(Resource.Id.txtCategoriaCliente).Text = items[position].Riga_Articolo.CategoriaBorsellino.ToString();
            try { convertView.FindViewById<TextView>(Resource.Id.txtcanvassappl).Text = item.Riga_Articolo.canvass_appl == null ? "" : item.Riga_Articolo.canvass_appl; }
            catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txtIDCanvassArticolo).Text = item.Riga_Articolo.IDCanvassArticolo == null ? "" : item.Riga_Articolo.IDCanvassArticolo; }
            catch { }
            try
            {
                convertView.FindViewById<TextView>(Resource.Id.txtcanvassappgiamagazzino).Text = item.Riga_Articolo.Giacenza.ToString();
            }
            catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco1_rif).Text = item.Riga_Articolo.ScontoP1Riferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco2_rif).Text = item.Riga_Articolo.ScontoP2Riferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco3_rif).Text = item.Riga_Articolo.ScontoP3Riferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco4_rif).Text = item.Riga_Articolo.ScontoP4Riferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_qtaV_rif).Text = item.Riga_Articolo.QtaVenRiferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_qtaP_rif).Text = item.Riga_Articolo.QtaOmaRiferimento.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_prezzospeciale).Text = item.Riga_Articolo.PrezzoSpeciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco1_spe).Text = item.Riga_Articolo.ScontoP1Speciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco2_spe).Text = item.Riga_Articolo.ScontoP2Speciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco3_spe).Text = item.Riga_Articolo.ScontoP3Speciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_sco4_spe).Text = item.Riga_Articolo.ScontoP4Speciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_qtaV_spe).Text = item.Riga_Articolo.QtaVenSpeciale.ToString(); } catch { }
            try { convertView.FindViewById<TextView>(Resource.Id.txt_qtaP_spe).Text = item.Riga_Articolo.QtaOmaSpeciale.ToString(); } catch { }
            // Marks the article as having a special price, as a side effect of drawing it, and
            // shows the same icon slot used for offers.
            if (item.Riga_Articolo.PrezzoSpeciale != 0)
            {
                item.Riga_Articolo.APrezzoSpeciale = true;
                convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditato2).Visibility = ViewStates.Visible;
            }
            // Code, description and quantity are written here. The lots and delete handlers read
            // them back later.
            convertView.FindViewById<TextView>(Resource.Id.txtCodice).Text = item.Riga_Articolo.Codice;
            convertView.FindViewById<TextView>(Resource.Id.txtDescrizione).Text = item.Riga_Articolo.Descrizione;
            convertView.FindViewById<TextView>(Resource.Id.txtQta1).Text = item.Riga_Articolo.QtaOrdinata.ToString();
            // This UV text is replaced below: first by UnitaDefault, and again by UVOrdinata when
            // an applied price exists.
            convertView.FindViewById<TextView>(Resource.Id.txtUVOrdinata).Text = item.Riga_Articolo.UVOrdinata.ToString();
            // Discount columns take either all four special discounts or all four reference ones,
            // never a mix. For example, special discounts 0/5/0/0 with reference 10/0/0/0 show
            // 0/5/0/0, so the reference 10 is not displayed.
            if (item.Riga_Articolo.ScontoP1Speciale != 0 || item.Riga_Articolo.ScontoP2Speciale != 0 || item.Riga_Articolo.ScontoP3Speciale != 0 || item.Riga_Articolo.ScontoP4Speciale != 0)
            {
                convertView.FindViewById<TextView>(Resource.Id.txtSc11_1).Text = item.Riga_Articolo.ScontoP1Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc12_1).Text = item.Riga_Articolo.ScontoP2Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc13_1).Text = item.Riga_Articolo.ScontoP3Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc15_1).Text = item.Riga_Articolo.ScontoP4Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc16_1).Text = "0";
                convertView.FindViewById<TextView>(Resource.Id.txtSc11).Text = item.Riga_Articolo.ScontoP1Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc12).Text = item.Riga_Articolo.ScontoP2Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc13).Text = item.Riga_Articolo.ScontoP3Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc15).Text = item.Riga_Articolo.ScontoP4Speciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.IDpromoweb).Text = "1";
            }
            else
            {
                convertView.FindViewById<TextView>(Resource.Id.txtSc11_1).Text = item.Riga_Articolo.ScontoP1Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc12_1).Text = item.Riga_Articolo.ScontoP2Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc13_1).Text = item.Riga_Articolo.ScontoP3Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc15_1).Text = item.Riga_Articolo.ScontoP4Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc16_1).Text = "0";
                convertView.FindViewById<TextView>(Resource.Id.txtSc11).Text = item.Riga_Articolo.ScontoP1Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc12).Text = item.Riga_Articolo.ScontoP2Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc13).Text = item.Riga_Articolo.ScontoP3Riferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc15).Text = item.Riga_Articolo.ScontoP4Riferimento.ToString();
            }
            // Price source is the special price when it is non-zero, else the reference price. It
            // goes through CalcolaPrezzo_UV_Default4 with the ordered unit and the pack
            // quantities; FlagPeso "S" is passed as true. Decimali sets the decimals, so with
            // Decimali 2 the format is "{0:f2}" and 3.5 shows as "3.50".
            if (item.Riga_Articolo.PrezzoSpeciale != 0)
            {
                convertView.FindViewById<TextView>(Resource.Id.txtPrezzo).Text = string.Format("{0:f" + (Cl_Applicazione.Decimali).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(item.Riga_Articolo.PrezzoSpeciale.ToString(), item.Riga_Articolo.UVOrdinata.ToString(), item.Riga_Articolo.QxP, item.Riga_Articolo.QxcM, item.Riga_Articolo.QxcC, (item.Riga_Articolo.FlagPeso == "S" ? true : false)));
                // txtprezzo_ori keeps the unconverted source price next to the per-unit displayed
                // price.
                convertView.FindViewById<TextView>(Resource.Id.txtprezzo_ori).Text = item.Riga_Articolo.PrezzoSpeciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtQxVen).Text = item.Riga_Articolo.QtaVenSpeciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtQxOma).Text = item.Riga_Articolo.QtaOmaSpeciale.ToString();
                convertView.FindViewById<TextView>(Resource.Id.IDpromoweb).Text = "1";
            }
            else
            {
                convertView.FindViewById<TextView>(Resource.Id.txtPrezzo).Text = string.Format("{0:f" + (Cl_Applicazione.Decimali).ToString() + "}", item.Riga_Articolo.PrezzoRiferimento);
                convertView.FindViewById<TextView>(Resource.Id.txtPrezzo).Text = string.Format("{0:f" + (Cl_Applicazione.Decimali).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(item.Riga_Articolo.PrezzoRiferimento.ToString(), item.Riga_Articolo.UVOrdinata.ToString(), item.Riga_Articolo.QxP, item.Riga_Articolo.QxcM, item.Riga_Articolo.QxcC, (item.Riga_Articolo.FlagPeso == "S" ? true : false)));
                convertView.FindViewById<TextView>(Resource.Id.txtprezzo_ori).Text = item.Riga_Articolo.PrezzoRiferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtQxVen).Text = item.Riga_Articolo.QtaVenRiferimento.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtQxOma).Text = item.Riga_Articolo.QtaOmaRiferimento.ToString();
            }
            convertView.FindViewById<TextView>(Resource.Id.txtQxP).Text = item.Riga_Articolo.QxP.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtQxC).Text = item.Riga_Articolo.QxcC.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtQxM).Text = item.Riga_Articolo.QxcM.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtColl).Text = item.Riga_Articolo.UnitaDefault.ToString();
            // Unit labels fall back to "PZ" and "CT" when the article has none.
            convertView.FindViewById<TextView>(Resource.Id.txtDesPezzo).Text = item.Riga_Articolo.DesPezzo == null ? "PZ" : item.Riga_Articolo.DesPezzo.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtDesCart).Text = item.Riga_Articolo.DesCart == null ? "CT" : item.Riga_Articolo.DesCart.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtIva).Text = item.Riga_Articolo.IVA.ToString();
            // The applied values go into the _2 fields every time, even when they are zero and the
            // visible columns show special or reference data.
            convertView.FindViewById<TextView>(Resource.Id.txtPrezzo2).Text = item.Riga_Articolo.PrezzoApplicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtSc11_2).Text = item.Riga_Articolo.ScontoP1Applicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtSc12_2).Text = item.Riga_Articolo.ScontoP2Applicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtSc13_2).Text = item.Riga_Articolo.ScontoP3Applicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtSc15_2).Text = item.Riga_Articolo.ScontoP4Applicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtSc16_2).Text = item.Riga_Articolo.ScontoP5Applicato.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtUVOrdinata).Text = item.Riga_Articolo.UnitaDefault;
            // A non-zero applied price overrides the visible price, discounts, unit and quantities
            // from the steps above. Decimals here are capped at 3, so Decimali 4 gives "{0:f3}"
            // while Decimali 2 stays "{0:f2}".
            if (item.Riga_Articolo.PrezzoApplicato != 0)
            {
                convertView.FindViewById<TextView>(Resource.Id.txtPrezzo).Text = string.Format("{0:f" + ((Cl_Applicazione.Decimali > 3 ? 3 : Cl_Applicazione.Decimali)).ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(item.Riga_Articolo.PrezzoApplicato.ToString(), item.Riga_Articolo.UVOrdinata.ToString(), item.Riga_Articolo.QxP, item.Riga_Articolo.QxcM, item.Riga_Articolo.QxcC, (item.Riga_Articolo.FlagPeso == "S" ? true : false)));
                convertView.FindViewById<TextView>(Resource.Id.txtSc11).Text = item.Riga_Articolo.ScontoP1Applicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc12).Text = item.Riga_Articolo.ScontoP2Applicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc13).Text = item.Riga_Articolo.ScontoP3Applicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc15).Text = item.Riga_Articolo.ScontoP4Applicato.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtSc16).Text = "0";
                convertView.FindViewById<TextView>(Resource.Id.txtUVOrdinata).Text = item.Riga_Articolo.UVOrdinata;
                convertView.FindViewById<TextView>(Resource.Id.txtQta1).Text = item.Riga_Articolo.QtaOrdinata.ToString();
                convertView.FindViewById<TextView>(Resource.Id.txtQta2).Text = item.Riga_Articolo.QtaOmaggio.ToString();
            }
            // txtQta2 always ends up with the gift quantity. txt_tq2 adds the Omaggiborsellino
            // gift to it, so 2 plus 1 shows "3".
            convertView.FindViewById<TextView>(Resource.Id.txtQta2).Text = item.Riga_Articolo.QtaOmaggio.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txt_tq2).Text = Convert.ToString(item.Riga_Articolo.QtaOmaggio + item.Riga_Articolo.Omaggiborsellino);
            // With contacarico on a generated delivery document, the ordered quantity turns green
            // when it is at least the gift quantity and red otherwise. For example, ordered 5 with
            // gift 2 is green, and ordered 1 with gift 2 is red.
            if (Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Cl_Applicazione.Obj_vendita.Get_tipoDoc(Cl_Applicazione.TipoDocumentoDelivery)
                && Cl_Applicazione.Attivacontacarico)
            {
                if (item.Riga_Articolo.QtaOrdinata >= item.Riga_Articolo.QtaOmaggio)
                {
                    convertView.FindViewById<TextView>(Resource.Id.txtQta1).SetTextColor(Android.Graphics.Color.DarkGreen);
                }
                else
                    convertView.FindViewById<TextView>(Resource.Id.txtQta1).SetTextColor(Android.Graphics.Color.Red);
            }

            // The row total comes from Cl_Ordine.F_calcola_Imp when Brabero is set, otherwise from
            // MyDatabase.f_tot_riga with the last argument false. Both return the figure shown as
            // ivatotale.
            double nettototale = 0;
            iva_importo = 0;
            if (Cl_Applicazione.Brabero)
                ivatotale = Cl_Ordine.F_calcola_Imp(item.Riga_Articolo, ref imponibile, ref iva_importo, ref nettototale);

            else
            {
                ivatotale = MyDatabase.f_tot_riga(item.Riga_Articolo, ref nettototale, ref iva_importo, false);
            }

            // Total always has two decimals, whatever Decimali says.
            convertView.FindViewById<TextView>(Resource.Id.txtimporto).Text = string.Format("{0:0.00}", ivatotale);
            convertView.FindViewById<TextView>(Resource.Id.txttipo_fat).Text = item.Riga_Articolo.tipo_fat.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtAccisa).Text = item.Riga_Articolo.Accisa.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtConai).Text = item.Riga_Articolo.Conai.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtContrassegno).Text = item.Riga_Articolo.Contrassegno.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtTassa).Text = item.Riga_Articolo.Tassa.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtcauzionebt).Text = item.Riga_Articolo.CauzioneBottiglia.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtcauzionecas).Text = item.Riga_Articolo.CauzioneCassa.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txt_nota).Text = item.Riga_Articolo.Nota == null ? "" : item.Riga_Articolo.Nota;
            // The consumption and borsellino fields exist only in some layouts, so each is written
            // only when found.
            if (convertView.FindViewById<TextView>(Resource.Id.txtscontokilo) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtscontokilo).Text = string.Format("{0:0.00}", items[position].Riga_Articolo.Scontoborsellino);
            if (convertView.FindViewById<TextView>(Resource.Id.txtomaggiokilo) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtomaggiokilo).Text = items[position].Riga_Articolo.Omaggiborsellino.ToString();
            if (convertView.FindViewById<TextView>(Resource.Id.txtcq_fatt) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtcq_fatt).Text = items[position].Riga_Articolo.ConsFatturato.ToString();
            if (convertView.FindViewById<TextView>(Resource.Id.txtcq_fatt_old) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtcq_fatt_old).Text = items[position].Riga_Articolo.ConsFatturato_old.ToString();
            if (convertView.FindViewById<TextView>(Resource.Id.txtcq_ome) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtcq_ome).Text = items[position].Riga_Articolo.ConsOmaggi.ToString();
            if (convertView.FindViewById<TextView>(Resource.Id.txtcq_ome_old) != null)
                convertView.FindViewById<TextView>(Resource.Id.txtcq_ome_old).Text = items[position].Riga_Articolo.ConsOmaggi_old.ToString();
            // stato_prog is derived from the unit text already on screen, so it depends on the
            // write order above. "C" and "K" are copied as they are, and anything else becomes
            // "B".
            if (convertView.FindViewById<TextView>(Resource.Id.txtUVOrdinata).Text == "C")
                convertView.FindViewById<TextView>(Resource.Id.txtstato_prog).Text = "C";
            else if (convertView.FindViewById<TextView>(Resource.Id.txtUVOrdinata).Text == "K")
                convertView.FindViewById<TextView>(Resource.Id.txtstato_prog).Text = "K";
            else
                convertView.FindViewById<TextView>(Resource.Id.txtstato_prog).Text = "B";
            if(convertView.FindViewById<TextView>(Resource.Id.txtcodicescontoage)!=null)
                convertView.FindViewById<TextView>(Resource.Id.txtcodicescontoage).Text = items[position].Riga_Articolo.codice_sconto;
            convertView.FindViewById<TextView>(Resource.Id.txtqtaminimacanvass).Text = items[position].Riga_Articolo.qtaminima_canvass.ToString();
            // The stock warning icon is hidden first, so a recycled row never keeps an old
            // warning. It is shown only for Briravan on a PRE document with TipoFat "P", when
            // ordered plus gift exceeds GiacMag. For example, 8 plus 2 against a stock of 9 shows
            // it.
            if (convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditatoGiac) != null)
            {
                convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditatoGiac).Visibility = ViewStates.Gone;
                if (Cl_Applicazione.Briravan && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.PRE)
                {
                    convertView.FindViewById<TextView>(Resource.Id.txtGiacMag).Text = items[position].Riga_Articolo.GiacMag.ToString();
                    if ((item.Riga_Articolo.QtaOrdinata + item.Riga_Articolo.QtaOmaggio) > item.Riga_Articolo.GiacMag && Cl_Ordine.TipoFat == "P")
                        convertView.FindViewById<ImageView>(Resource.Id.ImgPrezzoEditatoGiac).Visibility = ViewStates.Visible;
                }
            }
            // Gross amount adds VAT to the row total. For example, 100 with IVA 22 gives 100 +
            // 100*22/100 = 122, shown as "122.00".
            if (convertView.FindViewById<TextView>(Resource.Id.txt_importolordo) != null)
                convertView.FindViewById<TextView>(Resource.Id.txt_importolordo).Text = string.Format("{0:f" + 2 + "}", (ivatotale + (ivatotale * items[position].Riga_Articolo.IVA) / 100));
            // Clearing the local reference does not touch the list entry. The filled view is
            // returned to the list for display.
            item = null;
            return convertView;
        }

    }

}
