/*
 * Fills one catalog row view from a TableArticoli record by writing article fields into TextViews
 * and a thumbnail bitmap into an ImageView. Setta_View_Catalogo picks one of three sets of view
 * ids from quale: plain ids for 0, ids ending in "_1" for 1, and ids ending in "_2" for any other
 * value. Each branch runs nearly the same sequence on its own ids. Several labels are written more
 * than once, so the last write wins, and the order of blocks decides the applied price, ordered
 * unit and ordered quantity shown. The unit description and the row background are then derived by
 * reading back labels written earlier in the same call.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using System;
using static IxteNia.GestioneApplicazione.Cl_Applicazione;


namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {

        /// <summary>
        /// Writes the article into the views of my_view chosen by quale and returns nothing; the
        /// result is the text, images and background left on the view. Views that a given path does
        /// not assign keep what they held before the call, so when the same view is filled again
        /// for another article, lblSpec, the imgSpeciale badge and, outside quale 0, the thumbnail
        /// can still carry the earlier article's content. my_view and it_articolo are used without
        /// null checks, and most label writes are unguarded, so a missing id throws out of the
        /// method.
        /// </summary>
        public static void Setta_View_Catalogo(View my_view, TableArticoli it_articolo, int quale)
        {

            // quale 0 uses the plain ids and is the only branch that sets a placeholder thumbnail
            // and shows the special-list badge. quale 1 uses the "_1" ids. Every other value,
            // including 2, negative numbers and larger numbers, falls through to the "_2" branch.
            if (quale == 0)
            {
                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr)).Text = it_articolo.Descrizione;
                ((TextView)my_view.FindViewById(Resource.Id.lblscontomerce)).Text = it_articolo.Flagscontomerce;
                ((TextView)my_view.FindViewById(Resource.Id.lblPRE)).Text = it_articolo.ArticoloPrenotazione;
                ((TextView)my_view.FindViewById(Resource.Id.lblTipoSC)).Text = it_articolo.FlagTiposco;
                ((TextView)my_view.FindViewById(Resource.Id.lblApplicaSpec)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblCosto)).Text = it_articolo.Costo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblFiera)).Text = it_articolo.CodiceMacro is null ? "" : it_articolo.CodiceMacro;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine1)).Text = it_articolo.Foto1;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine2)).Text = it_articolo.Foto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblColore)).Text = it_articolo.Col.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIO)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoMinimo)).Text = it_articolo.PREZZOMINIMO.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblCanvass_ID)).Text = it_articolo.IDCanvassArticolo is null ? "" : it_articolo.IDCanvassArticolo;
                ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine)).Text = it_articolo.IDCanvass_ordine is null ? "" : it_articolo.IDCanvass_ordine;
                var canvas_ok_principale = ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine)).Text;

                ((TextView)my_view.FindViewById(Resource.Id.lblCodSconto2)).Text = it_articolo.CodSconto2 is null ? "" : it_articolo.CodSconto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblNota)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;


                //miniatura
                if (it_articolo.Foto2 != "")
                {
                    // The thumbnail is loaded only when Foto2 is not the empty string; the second
                    // test checks the same value again.
                    string strFile = it_articolo.Foto2;
                    if (strFile != "")
                    {

                        // The full path joins Path_Dcim, spath_catalogo and the file name in that
                        // order; for example "a", "b" and "x.jpg" give "a/b/x.jpg" on Android.
                        // Path.Combine drops the earlier parts when Foto2 is itself an absolute
                        // path.
                        strFile = System.IO.Path.Combine(Path_Dcim, spath_catalogo, it_articolo.Foto2);
                        //immagine di default
                        ((ImageView)my_view.FindViewById(Resource.Id.imgview3)).SetImageResource(Resource.Drawable.fotonondisponibile);
                        // The fotonondisponibile placeholder is set just before decoding, so the
                        // image view shows it until SetImageBitmap replaces it with the decoded
                        // result. The Java file object is built only to pass its absolute path to
                        // the decoder.
                        Java.IO.File file = new Java.IO.File(strFile);
                        // DecodeFile is called without options, so the whole image is read and
                        // decoded at full size on the calling thread. Android returns null when
                        // the file is missing or cannot be decoded, and that result goes straight
                        // to SetImageBitmap.
                        Bitmap miniaturabitmap = BitmapFactory.DecodeFile(file.AbsolutePath);


                        ((ImageView)my_view.FindViewById(Resource.Id.imgview3)).SetImageBitmap(miniaturabitmap);
                    }

                }


                ((TextView)my_view.FindViewById(Resource.Id.lblCategoriaBorsellino)).Text = it_articolo.CategoriaBorsellino.ToString();

                //RIFERIMENTO
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoRIFERIMENTO)).Text = it_articolo.PrezzoRiferimento.ToString(); } catch { }

                // Each reference-list field sits in its own try with an empty catch. When the
                // layout lacks an id, FindViewById returns null and setting Text throws, but only
                // that one field is skipped and the following writes still run.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1RIFERIMENTO)).Text = it_articolo.ScontoP1Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2RIFERIMENTO)).Text = it_articolo.ScontoP2Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3RIFERIMENTO)).Text = it_articolo.ScontoP3Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4RIFERIMENTO)).Text = it_articolo.ScontoP4Riferimento.ToString(); } catch { }
                // The reference sold and free quantities go to their own labels here. The col
                // quantity labels further down receive these same values only when PrezzoSpeciale
                // is zero.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATARIFERIMENTO)).Text = it_articolo.QtaVenRiferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIORIFERIMENTO)).Text = it_articolo.QtaOmaRiferimento.ToString(); } catch { }



                //SPECIALE
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoLISTINOSPECIALE)).Text = it_articolo.PrezzoSpeciale.ToString(); } catch { }
                // The special-list fields use the same one-field-per-try guard as the reference
                // block, so a label absent from the layout does not stop the rest of the method.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1SPECIALE)).Text = it_articolo.ScontoP1Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2SPECIALE)).Text = it_articolo.ScontoP2Speciale.ToString(); } catch { }

                // lblScontoQta is first cleared and then set to "S" only when escludi_sc_qta is
                // true. Clearing it first means a view that showed "S" for an earlier article goes
                // blank for an article without the flag.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta)).Text = ""; if (it_articolo.escludi_sc_qta) { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta)).Text = "S"; } } catch { }

                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3SPECIALE)).Text = it_articolo.ScontoP3Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4SPECIALE)).Text = it_articolo.ScontoP4Speciale.ToString(); } catch { }
                // The special sold and free quantities shown here are separate from the col
                // quantities, which take them only when the special price is non-zero.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATASPECIALE)).Text = it_articolo.QtaVenSpeciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIOSPECIALE)).Text = it_articolo.QtaOmaSpeciale.ToString(); } catch { }
                // AListinoSpeciale is used directly as a drawable resource id, and zero means no
                // badge. The badge is only ever made visible here, never hidden, so a view that
                // once showed it keeps it for a later article whose value is zero.
                if (it_articolo.AListinoSpeciale != 0)
                {
                    ((ImageView)my_view.FindViewById(Resource.Id.imgSpeciale)).SetImageResource(it_articolo.AListinoSpeciale);
                    ((ImageView)my_view.FindViewById(Resource.Id.imgSpeciale)).Visibility = ViewStates.Visible;
                }


                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr)).Text = it_articolo.Descrizione + " Giac: " + it_articolo.Disponibilita.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA)).Text = it_articolo.QtaOrdinata.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO)).Text = it_articolo.UVOrdinata.ToString();
                // Picks the discount set for lblscp1/2 and the four col labels. If any of the four
                // special discounts is non-zero, all of them come from the special list and
                // lblApplicaSpec becomes "1". For example, special discounts 0, 5, 0, 0 select the
                // special set, and the first shown discount is then 0, not the reference value.
                // Only when all four are exactly 0 are the reference discounts used.
                if (it_articolo.ScontoP1Speciale != 0d || it_articolo.ScontoP2Speciale != 0d || it_articolo.ScontoP3Speciale != 0d || it_articolo.ScontoP4Speciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2)).Text = it_articolo.ScontoP2Speciale.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col)).Text = it_articolo.ScontoP2Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col)).Text = it_articolo.ScontoP3Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col)).Text = it_articolo.ScontoP4Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2)).Text = it_articolo.ScontoP2Riferimento.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col)).Text = it_articolo.ScontoP2Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col)).Text = it_articolo.ScontoP3Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col)).Text = it_articolo.ScontoP4Riferimento.ToString();
                }
                // A second, independent choice, made on the price. A non-zero PrezzoSpeciale fills
                // the applied price and the col quantities from the special list and also sets
                // lblApplicaSpec to "1". The flag therefore ends at "1" when either the special
                // discounts or the special price are non-zero, and stays "0" only when all five
                // are zero. The applied price is CalcolaPrezzo_UV_Default4 given the price text,
                // the default unit, QxP, QxcM, QxcC and a weight flag that is true only for
                // FlagPeso "S". The result is formatted with Decimali decimals: Decimali 2 builds
                // "{0:f2}", so 3.456 shows as 3.46 in the current culture.
                if (it_articolo.PrezzoSpeciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoSpeciale.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol)).Text = string.Format("{0:0.00}", it_articolo.PrezzoSpeciale);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL)).Text = it_articolo.QtaVenSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL)).Text = it_articolo.QtaOmaSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoRiferimento.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol)).Text = string.Format("{0:f" + Decimali.ToString() + "}", it_articolo.PrezzoRiferimento);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL)).Text = it_articolo.QtaVenRiferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL)).Text = it_articolo.QtaOmaRiferimento.ToString();
                }


                ((TextView)my_view.FindViewById(Resource.Id.lblFlagPeso)).Text = it_articolo.FlagPeso;
                ((TextView)my_view.FindViewById(Resource.Id.lblPesoPezzo)).Text = it_articolo.Pesopezzo.ToString();
                // lblSpec is written only when FLAG_SPECIALE is exactly "S", so it then always
                // receives "S". For any other value, including null, the label keeps its previous
                // text.
                if (it_articolo.FLAG_SPECIALE == "S")
                {

                    ((TextView)my_view.FindViewById(Resource.Id.lblSpec)).Text = it_articolo.FLAG_SPECIALE is null ? "" : it_articolo.FLAG_SPECIALE;
                }

                ((TextView)my_view.FindViewById(Resource.Id.lblQxP)).Text = it_articolo.QxP.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxC)).Text = it_articolo.QxcC.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxM)).Text = it_articolo.QxcM.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMDefault)).Text = it_articolo.UnitaDefault.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisura)).Text = it_articolo.DesPezzo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisuraCartone)).Text = it_articolo.DesCart.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblIVA)).Text = it_articolo.IVA.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzo_Applicato)).Text = it_articolo.PrezzoApplicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS1)).Text = it_articolo.ScontoP1Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS2)).Text = it_articolo.ScontoP2Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS3)).Text = it_articolo.ScontoP3Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS4)).Text = it_articolo.ScontoP4Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS5)).Text = it_articolo.ScontoP5Applicato.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO)).Text = it_articolo.UnitaDefault;
                // A non-zero PrezzoApplicato overrides the earlier choice. lblPrezzoApplicato is
                // recomputed from the applied price with the ordered unit UVOrdinata instead of
                // UnitaDefault, lblUMORDINATO is set back to UVOrdinata, lblscp1/2 take the
                // applied discounts, and the ordered and free quantities are rewritten. The col
                // labels and lblApplicaSpec keep the special-or-reference values. With
                // PrezzoApplicato 0, lblUMORDINATO keeps the UnitaDefault written just above, and
                // lblQxOMAGGIO keeps the "0" written at the start.
                if (it_articolo.PrezzoApplicato != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoApplicato.ToString(), it_articolo.UVOrdinata.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1)).Text = it_articolo.ScontoP1Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2)).Text = it_articolo.ScontoP2Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA)).Text = it_articolo.QtaOrdinata.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIO)).Text = it_articolo.QtaOmaggio.ToString();
                }
                // The unit description is chosen by reading back lblUMORDINATO, so this step must
                // stay after the override above. Text "U" shows DesPezzo; any other text,
                // including empty, shows DesCart. For example, UnitaDefault "C" with no applied
                // price gives DesCart, while UVOrdinata "U" with a non-zero applied price gives
                // DesPezzo.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO)).Text == "U")
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato)).Text = it_articolo.DesPezzo.ToString();
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato)).Text = it_articolo.DesCart.ToString();
                }

                // The background is reset to white on every call, before the check below. Without
                // this reset, a view that was grey for an ordered article would stay grey for one
                // without an order.
                my_view.SetBackgroundColor(Color.White);
                // The grey highlight reads lblQxORDINATA after all the writes above; in every path
                // its text ends up as QtaOrdinata.ToString(). Any trimmed text other than "" or
                // "0" turns the row grey, so 3 gives "3" and grey. Only a value that prints
                // exactly as "0" keeps the row white.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA)).Text.Trim() != "" && (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA)).Text.Trim() != "0")
                {
                    my_view.SetBackgroundColor(Color.LightGray);
                }


                (my_view.FindViewById<TextView>(Resource.Id.lblAccisa)).Text = it_articolo.Accisa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblConai)).Text = it_articolo.Conai.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblContrassegno)).Text = it_articolo.Contrassegno.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblTassa)).Text = it_articolo.Tassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneBottiglia)).Text = it_articolo.CauzioneBottiglia.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneCassa)).Text = it_articolo.CauzioneCassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblNota)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;

                (my_view.FindViewById<TextView>(Resource.Id.lblDisponibilitaArticolo)).Text = it_articolo.Disponibilita.ToString();
                // These consumption and discount labels exist only in some layouts. Each one is
                // looked up first and written only when found, unlike the unguarded writes above,
                // which throw when their id is absent. Scontoborsellino always gets two decimals:
                // 7.5 shows as "7.50".
                if (my_view.FindViewById<TextView>(Resource.Id.lblScontoborsellino) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblScontoborsellino)).Text = string.Format("{0:0.00}", it_articolo.Scontoborsellino);
                }
                // Omaggiborsellino is written with its default ToString, without the fixed two
                // decimals used for Scontoborsellino.
                if (my_view.FindViewById<TextView>(Resource.Id.lblOmaggioborsellino) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblOmaggioborsellino)).Text = it_articolo.Omaggiborsellino.ToString();
                }
                // ConsFatturato and ConsFatturato_old go to two separate optional labels, each
                // written only if the layout defines it.
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons)).Text = it_articolo.ConsFatturato.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons_old) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons_old)).Text = it_articolo.ConsFatturato_old.ToString();
                }
                // ConsOmaggi and ConsOmaggi_old follow the same optional pattern as the invoiced
                // consumption pair.
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio)).Text = it_articolo.ConsOmaggi.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio_old) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio_old)).Text = it_articolo.ConsOmaggi_old.ToString();
                }
                // Unlike CodSconto2, Nota and the other strings above, codice_sconto is assigned
                // as is, without swapping null for an empty string.
                if (my_view.FindViewById<TextView>(Resource.Id.lblagentecod) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblagentecod)).Text = it_articolo.codice_sconto;
                }
            }
            else if (quale == 1)
            {
                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2_1)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr_1)).Text = it_articolo.Descrizione;
                ((TextView)my_view.FindViewById(Resource.Id.lblscontomerce_1)).Text = it_articolo.Flagscontomerce;
                ((TextView)my_view.FindViewById(Resource.Id.lblPRE_1)).Text = it_articolo.ArticoloPrenotazione;
                ((TextView)my_view.FindViewById(Resource.Id.lblTipoSC_1)).Text = it_articolo.FlagTiposco;
                ((TextView)my_view.FindViewById(Resource.Id.lblApplicaSpec_1)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblCosto_1)).Text = it_articolo.Costo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblFiera_1)).Text = it_articolo.CodiceMacro is null ? "" : it_articolo.CodiceMacro;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine1_1)).Text = it_articolo.Foto1;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine2_1)).Text = it_articolo.Foto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblColore_1)).Text = it_articolo.Col.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA_1)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIO_1)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoMinimo_1)).Text = it_articolo.PREZZOMINIMO.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblCanvass_ID_1)).Text = it_articolo.IDCanvassArticolo is null ? "" : it_articolo.IDCanvassArticolo;
                ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine_1)).Text = it_articolo.IDCanvass_ordine is null ? "" : it_articolo.IDCanvass_ordine;
                var canvas_ok_principale = ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine_1)).Text;

                ((TextView)my_view.FindViewById(Resource.Id.lblCodSconto2_1)).Text = it_articolo.CodSconto2 is null ? "" : it_articolo.CodSconto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblNota_1)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;


                //miniatura
                if (it_articolo.Foto2 != "")
                {
                    // Loads the thumbnail into imgview4 with the same path rules as the quale 0
                    // branch, but sets no placeholder first. When Foto2 is empty, the image view
                    // keeps whatever image it already had.
                    string strFile = it_articolo.Foto2;
                    if (strFile != "")
                    {

                        strFile = System.IO.Path.Combine(Path_Dcim, spath_catalogo, it_articolo.Foto2);
                        Java.IO.File file = new Java.IO.File(strFile);
                        // As in the first branch, the file is decoded at full size on the calling
                        // thread, and a file that cannot be decoded yields null, which is passed
                        // on to the image view.
                        Bitmap miniaturabitmap = BitmapFactory.DecodeFile(file.AbsolutePath);

                        ((ImageView)my_view.FindViewById(Resource.Id.imgview4)).SetImageBitmap(miniaturabitmap);
                    }

                }


                ((TextView)my_view.FindViewById(Resource.Id.lblCategoriaBorsellino_1)).Text = it_articolo.CategoriaBorsellino.ToString();

                //RIFERIMENTO
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoRIFERIMENTO_1)).Text = it_articolo.PrezzoRiferimento.ToString(); } catch { }

                // The reference fields each have their own try, so a "_1" label missing from the
                // layout skips only that field.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1RIFERIMENTO_1)).Text = it_articolo.ScontoP1Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2RIFERIMENTO_1)).Text = it_articolo.ScontoP2Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3RIFERIMENTO_1)).Text = it_articolo.ScontoP3Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4RIFERIMENTO_1)).Text = it_articolo.ScontoP4Riferimento.ToString(); } catch { }
                // These reference quantities go to their own labels; lblQxORDINATACOL_1 and
                // lblQxOMAGGIOCOL_1 take them only when the special price is zero.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATARIFERIMENTO_1)).Text = it_articolo.QtaVenRiferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIORIFERIMENTO_1)).Text = it_articolo.QtaOmaRiferimento.ToString(); } catch { }

                //SPECIALE
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoLISTINOSPECIALE_1)).Text = it_articolo.PrezzoSpeciale.ToString(); } catch { }
                // The special-list discounts are guarded one by one like the reference block.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1SPECIALE_1)).Text = it_articolo.ScontoP1Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2SPECIALE_1)).Text = it_articolo.ScontoP2Speciale.ToString(); } catch { }
                // lblScontoQta_1 is cleared before the flag test, so it shows "S" only for
                // articles with escludi_sc_qta set and is empty otherwise.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta_1)).Text = ""; if (it_articolo.escludi_sc_qta) { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta_1)).Text = "S"; } } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3SPECIALE_1)).Text = it_articolo.ScontoP3Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4SPECIALE_1)).Text = it_articolo.ScontoP4Speciale.ToString(); } catch { }

                // The special quantities are written here unconditionally. This branch has no
                // special-list badge step, so AListinoSpeciale is not shown for quale 1.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATASPECIALE_1)).Text = it_articolo.QtaVenSpeciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIOSPECIALE_1)).Text = it_articolo.QtaOmaSpeciale.ToString(); } catch { }


                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2_1)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr_1)).Text = it_articolo.Descrizione + " Giac: " + it_articolo.Disponibilita.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA_1)).Text = it_articolo.QtaOrdinata.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO_1)).Text = it_articolo.UVOrdinata.ToString();
                // Same rule as the quale 0 branch: any one non-zero special discount switches all
                // the discount labels to the special list and sets lblApplicaSpec_1 to "1". Only
                // four zeros fall back to the reference discounts.
                if (it_articolo.ScontoP1Speciale != 0d || it_articolo.ScontoP2Speciale != 0d || it_articolo.ScontoP3Speciale != 0d || it_articolo.ScontoP4Speciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_1)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_1)).Text = it_articolo.ScontoP2Speciale.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col_1)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col_1)).Text = it_articolo.ScontoP2Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col_1)).Text = it_articolo.ScontoP3Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col_1)).Text = it_articolo.ScontoP4Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec_1)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_1)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_1)).Text = it_articolo.ScontoP2Riferimento.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col_1)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col_1)).Text = it_articolo.ScontoP2Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col_1)).Text = it_articolo.ScontoP3Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col_1)).Text = it_articolo.ScontoP4Riferimento.ToString();
                }
                // A non-zero PrezzoSpeciale sets the applied price, col quantities and
                // lblApplicaSpec_1 from the special list. The col price uses two fixed decimals
                // here and Decimali decimals in the else branch, so with Decimali 3 a special
                // price of 4.5 shows "4.50", while a reference price of 4.5 shows "4.500".
                if (it_articolo.PrezzoSpeciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_1)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoSpeciale.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol_1)).Text = string.Format("{0:0.00}", it_articolo.PrezzoSpeciale);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL_1)).Text = it_articolo.QtaVenSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL_1)).Text = it_articolo.QtaOmaSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec_1)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_1)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoRiferimento.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol_1)).Text = string.Format("{0:f" + Decimali.ToString() + "}", it_articolo.PrezzoRiferimento);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL_1)).Text = it_articolo.QtaVenRiferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL_1)).Text = it_articolo.QtaOmaRiferimento.ToString();
                }

                ((TextView)my_view.FindViewById(Resource.Id.lblFlagPeso_1)).Text = it_articolo.FlagPeso;
                ((TextView)my_view.FindViewById(Resource.Id.lblPesoPezzo_1)).Text = it_articolo.Pesopezzo.ToString();
                // lblSpec_1 changes only for FLAG_SPECIALE "S"; other values leave the previous
                // text in place.
                if (it_articolo.FLAG_SPECIALE == "S")
                {

                    ((TextView)my_view.FindViewById(Resource.Id.lblSpec_1)).Text = it_articolo.FLAG_SPECIALE is null ? "" : it_articolo.FLAG_SPECIALE;
                }

                ((TextView)my_view.FindViewById(Resource.Id.lblQxP_1)).Text = it_articolo.QxP.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxC_1)).Text = it_articolo.QxcC.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxM_1)).Text = it_articolo.QxcM.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMDefault_1)).Text = it_articolo.UnitaDefault.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisura_1)).Text = it_articolo.DesPezzo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisuraCartone_1)).Text = it_articolo.DesCart.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblIVA_1)).Text = it_articolo.IVA.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzo_Applicato_1)).Text = it_articolo.PrezzoApplicato.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblS1_1)).Text = it_articolo.ScontoP1Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS2_1)).Text = it_articolo.ScontoP2Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS3_1)).Text = it_articolo.ScontoP3Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS4_1)).Text = it_articolo.ScontoP4Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS5_1)).Text = it_articolo.ScontoP5Applicato.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO_1)).Text = it_articolo.UnitaDefault;
                // A non-zero applied price replaces the price, unit, first two discounts and
                // quantities chosen above. It uses UVOrdinata as the unit passed to
                // CalcolaPrezzo_UV_Default4, whereas the earlier calls pass UnitaDefault.
                if (it_articolo.PrezzoApplicato != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_1)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoApplicato.ToString(), it_articolo.UVOrdinata.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_1)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_1)).Text = it_articolo.ScontoP1Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_1)).Text = it_articolo.ScontoP2Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_1)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_1)).Text = it_articolo.QtaOrdinata.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIO_1)).Text = it_articolo.QtaOmaggio.ToString();
                }
                // Reads back lblUMORDINATO_1, which at this point holds UVOrdinata when an applied
                // price exists and UnitaDefault otherwise, to choose between DesPezzo for "U" and
                // DesCart for anything else.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_1)).Text == "U")
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato_1)).Text = it_articolo.DesPezzo.ToString();
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato_1)).Text = it_articolo.DesCart.ToString();
                }

                // The background starts white on every call, so only the test below can make the
                // row grey.
                my_view.SetBackgroundColor(Color.White);
                // Grey when the trimmed ordered quantity text is neither empty nor "0". For
                // example, QtaOrdinata 12 gives "12", so the row turns grey.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_1)).Text.Trim() != "" && (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_1)).Text.Trim() != "0")
                {
                    my_view.SetBackgroundColor(Color.LightGray);
                }


                (my_view.FindViewById<TextView>(Resource.Id.lblAccisa_1)).Text = it_articolo.Accisa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblConai_1)).Text = it_articolo.Conai.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblContrassegno_1)).Text = it_articolo.Contrassegno.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblTassa_1)).Text = it_articolo.Tassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneBottiglia_1)).Text = it_articolo.CauzioneBottiglia.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneCassa_1)).Text = it_articolo.CauzioneCassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblNota_1)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;

                (my_view.FindViewById<TextView>(Resource.Id.lblDisponibilitaArticolo_1)).Text = it_articolo.Disponibilita.ToString();
                // From here on, each label is optional: the "_1" layout may or may not contain it,
                // and a lookup that finds nothing skips the write.
                if (my_view.FindViewById<TextView>(Resource.Id.lblScontoborsellino_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblScontoborsellino_1)).Text = string.Format("{0:0.00}", it_articolo.Scontoborsellino);
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblOmaggioborsellino_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblOmaggioborsellino_1)).Text = it_articolo.Omaggiborsellino.ToString();
                }
                // Current and _old invoiced consumption go to separate labels, each guarded by its
                // own lookup.
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons_1)).Text = it_articolo.ConsFatturato.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons_old_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons_old_1)).Text = it_articolo.ConsFatturato_old.ToString();
                }
                // Current and _old free-goods consumption follow the same guarded pattern.
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio_1)).Text = it_articolo.ConsOmaggi.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio_old_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio_old_1)).Text = it_articolo.ConsOmaggi_old.ToString();
                }
                // codice_sconto is assigned without the null-to-empty replacement used for other
                // text fields.
                if (my_view.FindViewById<TextView>(Resource.Id.lblagentecod_1) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblagentecod_1)).Text = it_articolo.codice_sconto;
                }
            }
            else
            {
                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2_2)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr_2)).Text = it_articolo.Descrizione;
                ((TextView)my_view.FindViewById(Resource.Id.lblscontomerce_2)).Text = it_articolo.Flagscontomerce;
                ((TextView)my_view.FindViewById(Resource.Id.lblPRE_2)).Text = it_articolo.ArticoloPrenotazione;
                ((TextView)my_view.FindViewById(Resource.Id.lblTipoSC_2)).Text = it_articolo.FlagTiposco;
                ((TextView)my_view.FindViewById(Resource.Id.lblApplicaSpec_2)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblCosto_2)).Text = it_articolo.Costo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblFiera_2)).Text = it_articolo.CodiceMacro is null ? "" : it_articolo.CodiceMacro;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine1_2)).Text = it_articolo.Foto1;
                ((TextView)my_view.FindViewById(Resource.Id.lblImmagine2_2)).Text = it_articolo.Foto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblColore_2)).Text = it_articolo.Col.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA_2)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIO_2)).Text = "0";
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoMinimo_2)).Text = it_articolo.PREZZOMINIMO.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblCanvass_ID_2)).Text = it_articolo.IDCanvassArticolo is null ? "" : it_articolo.IDCanvassArticolo;
                ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine_2)).Text = it_articolo.IDCanvass_ordine is null ? "" : it_articolo.IDCanvass_ordine;
                var canvas_ok_principale = ((TextView)my_view.FindViewById(Resource.Id.lblAbilitaIDCanvassOrdine_2)).Text;

                ((TextView)my_view.FindViewById(Resource.Id.lblCodSconto2_2)).Text = it_articolo.CodSconto2 is null ? "" : it_articolo.CodSconto2;
                ((TextView)my_view.FindViewById(Resource.Id.lblNota_2)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;


                //miniatura
                if (it_articolo.Foto2 != "")
                {
                    // Loads the thumbnail into imgview5 only when Foto2 is not empty. As in the
                    // "_1" branch there is no placeholder, so an article without a photo leaves
                    // the previous image in place.
                    string strFile = it_articolo.Foto2;
                    if (strFile != "")
                    {

                        // The path is built from Path_Dcim, spath_catalogo and Foto2 in that
                        // order, the same as in the other branches.
                        strFile = System.IO.Path.Combine(Path_Dcim, spath_catalogo, it_articolo.Foto2);
                        Java.IO.File file = new Java.IO.File(strFile);
                        // DecodeFile works synchronously and at full size, and returns null for a
                        // file it cannot decode. That result is handed to SetImageBitmap
                        // unchanged.
                        Bitmap miniaturabitmap = BitmapFactory.DecodeFile(file.AbsolutePath);

                        ((ImageView)my_view.FindViewById(Resource.Id.imgview5)).SetImageBitmap(miniaturabitmap);
                    }

                }


                ((TextView)my_view.FindViewById(Resource.Id.lblCategoriaBorsellino_2)).Text = it_articolo.CategoriaBorsellino.ToString();

                //RIFERIMENTO
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoRIFERIMENTO_2)).Text = it_articolo.PrezzoRiferimento.ToString(); } catch { }

                // Each "_2" reference field is guarded on its own, so a layout without one of
                // these labels loses only that value.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1RIFERIMENTO_2)).Text = it_articolo.ScontoP1Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2RIFERIMENTO_2)).Text = it_articolo.ScontoP2Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3RIFERIMENTO_2)).Text = it_articolo.ScontoP3Riferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4RIFERIMENTO_2)).Text = it_articolo.ScontoP4Riferimento.ToString(); } catch { }
                // These reference quantities are copied to the col quantity labels later only when
                // PrezzoSpeciale is zero.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATARIFERIMENTO_2)).Text = it_articolo.QtaVenRiferimento.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIORIFERIMENTO_2)).Text = it_articolo.QtaOmaRiferimento.ToString(); } catch { }


                //SPECIALE
                try { ((TextView)my_view.FindViewById(Resource.Id.lblPrezzoLISTINOSPECIALE_2)).Text = it_articolo.PrezzoSpeciale.ToString(); } catch { }
                // The special-list discounts use the same per-field guard as the reference block.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS1SPECIALE_2)).Text = it_articolo.ScontoP1Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS2SPECIALE_2)).Text = it_articolo.ScontoP2Speciale.ToString(); } catch { }

                // lblScontoQta_2 is reset to empty and becomes "S" only for articles flagged
                // escludi_sc_qta.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta_2)).Text = ""; if (it_articolo.escludi_sc_qta) { ((TextView)my_view.FindViewById(Resource.Id.lblScontoQta_2)).Text = "S"; } } catch { }

                try { ((TextView)my_view.FindViewById(Resource.Id.lblS3SPECIALE_2)).Text = it_articolo.ScontoP3Speciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblS4SPECIALE_2)).Text = it_articolo.ScontoP4Speciale.ToString(); } catch { }
                // Like the "_1" branch, this branch writes the special quantities but has no
                // AListinoSpeciale badge handling.
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATASPECIALE_2)).Text = it_articolo.QtaVenSpeciale.ToString(); } catch { }
                try { ((TextView)my_view.FindViewById(Resource.Id.lblQxOMAGGIOSPECIALE_2)).Text = it_articolo.QtaOmaSpeciale.ToString(); } catch { }


                ((TextView)my_view.FindViewById(Resource.Id.lblCodice2_2)).Text = it_articolo.Codice;
                ((TextView)my_view.FindViewById(Resource.Id.lblDescr_2)).Text = it_articolo.Descrizione + " Giac: " + it_articolo.Disponibilita.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblQxORDINATA_2)).Text = it_articolo.QtaOrdinata.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO_2)).Text = it_articolo.UVOrdinata.ToString();
                // Any single non-zero special discount selects the special list for all the
                // discount labels and sets lblApplicaSpec_2 to "1". With all four at 0, the
                // reference discounts are shown and the flag stays "0" unless the special price
                // below sets it.
                if (it_articolo.ScontoP1Speciale != 0d || it_articolo.ScontoP2Speciale != 0d || it_articolo.ScontoP3Speciale != 0d || it_articolo.ScontoP4Speciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_2)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_2)).Text = it_articolo.ScontoP2Speciale.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col_2)).Text = it_articolo.ScontoP1Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col_2)).Text = it_articolo.ScontoP2Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col_2)).Text = it_articolo.ScontoP3Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col_2)).Text = it_articolo.ScontoP4Speciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec_2)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_2)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_2)).Text = it_articolo.ScontoP2Riferimento.ToString();

                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1col_2)).Text = it_articolo.ScontoP1Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2col_2)).Text = it_articolo.ScontoP2Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp3col_2)).Text = it_articolo.ScontoP3Riferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp4col_2)).Text = it_articolo.ScontoP4Riferimento.ToString();
                }
                // The special price takes precedence over the reference price when it is non-zero.
                // A special price of exactly 0 is treated as absent, so the reference price, its
                // quantities and Decimali formatting are used.
                if (it_articolo.PrezzoSpeciale != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_2)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoSpeciale.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol_2)).Text = string.Format("{0:0.00}", it_articolo.PrezzoSpeciale);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL_2)).Text = it_articolo.QtaVenSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL_2)).Text = it_articolo.QtaOmaSpeciale.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblApplicaSpec_2)).Text = "1";
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_2)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoRiferimento.ToString(), it_articolo.UnitaDefault.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicatoCol_2)).Text = string.Format("{0:f" + Decimali.ToString() + "}", it_articolo.PrezzoRiferimento);
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATACOL_2)).Text = it_articolo.QtaVenRiferimento.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIOCOL_2)).Text = it_articolo.QtaOmaRiferimento.ToString();
                }

                ((TextView)my_view.FindViewById(Resource.Id.lblFlagPeso_2)).Text = it_articolo.FlagPeso;
                ((TextView)my_view.FindViewById(Resource.Id.lblPesoPezzo_2)).Text = it_articolo.Pesopezzo.ToString();
                // lblSpec_2 receives "S" only when FLAG_SPECIALE is "S"; otherwise it is left
                // untouched.
                if (it_articolo.FLAG_SPECIALE == "S")
                {

                    ((TextView)my_view.FindViewById(Resource.Id.lblSpec_2)).Text = it_articolo.FLAG_SPECIALE is null ? "" : it_articolo.FLAG_SPECIALE;
                }

                ((TextView)my_view.FindViewById(Resource.Id.lblQxP_2)).Text = it_articolo.QxP.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxC_2)).Text = it_articolo.QxcC.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblQxM_2)).Text = it_articolo.QxcM.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMDefault_2)).Text = it_articolo.UnitaDefault.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisura_2)).Text = it_articolo.DesPezzo.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.cUnitaDiMisuraCartone_2)).Text = it_articolo.DesCart.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblIVA_2)).Text = it_articolo.IVA.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblPrezzo_Applicato_2)).Text = it_articolo.PrezzoApplicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS1_2)).Text = it_articolo.ScontoP1Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS2_2)).Text = it_articolo.ScontoP2Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS3_2)).Text = it_articolo.ScontoP3Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS4_2)).Text = it_articolo.ScontoP4Applicato.ToString();
                ((TextView)my_view.FindViewById(Resource.Id.lblS5_2)).Text = it_articolo.ScontoP5Applicato.ToString();

                ((TextView)my_view.FindViewById(Resource.Id.lblUMORDINATO_2)).Text = it_articolo.UnitaDefault;
                // With a non-zero applied price, the values computed from the special or reference
                // list are overwritten, and the ordered unit becomes UVOrdinata. lblApplicaSpec_2
                // and the col labels keep the earlier choice.
                if (it_articolo.PrezzoApplicato != 0d)
                {
                    (my_view.FindViewById<TextView>(Resource.Id.lblPrezzoApplicato_2)).Text = string.Format("{0:f" + Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(it_articolo.PrezzoApplicato.ToString(), it_articolo.UVOrdinata.ToString(), it_articolo.QxP, it_articolo.QxcM, it_articolo.QxcC, it_articolo.FlagPeso == "S"));
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_2)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp1_2)).Text = it_articolo.ScontoP1Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblscp2_2)).Text = it_articolo.ScontoP2Applicato.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_2)).Text = it_articolo.UVOrdinata;
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_2)).Text = it_articolo.QtaOrdinata.ToString();
                    (my_view.FindViewById<TextView>(Resource.Id.lblQxOMAGGIO_2)).Text = it_articolo.QtaOmaggio.ToString();
                }
                // This test depends on the final value of lblUMORDINATO_2, so it must stay after
                // the applied-price block: "U" shows DesPezzo, and anything else shows DesCart.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblUMORDINATO_2)).Text == "U")
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato_2)).Text = it_articolo.DesPezzo.ToString();
                }
                else
                {
                    (my_view.FindViewById<TextView>(Resource.Id.cUnitaDiMisuraOrdinato_2)).Text = it_articolo.DesCart.ToString();
                }

                // Resets the background to white on every call, before the ordered-quantity test.
                my_view.SetBackgroundColor(Color.White);
                // The row turns grey when the trimmed ordered quantity text is non-empty and not
                // "0"; the free quantity plays no part in this.
                if ((my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_2)).Text.Trim() != "" && (my_view.FindViewById<TextView>(Resource.Id.lblQxORDINATA_2)).Text.Trim() != "0")
                {
                    my_view.SetBackgroundColor(Color.LightGray);
                }


                (my_view.FindViewById<TextView>(Resource.Id.lblAccisa_2)).Text = it_articolo.Accisa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblConai_2)).Text = it_articolo.Conai.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblContrassegno_2)).Text = it_articolo.Contrassegno.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblTassa_2)).Text = it_articolo.Tassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneBottiglia_2)).Text = it_articolo.CauzioneBottiglia.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblCauzioneCassa_2)).Text = it_articolo.CauzioneCassa.ToString();
                (my_view.FindViewById<TextView>(Resource.Id.lblNota_2)).Text = it_articolo.Nota is null ? "" : it_articolo.Nota;

                (my_view.FindViewById<TextView>(Resource.Id.lblDisponibilitaArticolo_2)).Text = it_articolo.Disponibilita.ToString();
                // The remaining labels are optional in the "_2" layout. Each is written only when
                // FindViewById finds it, and Scontoborsellino is fixed to two decimals, so 7.5
                // shows as "7.50".
                if (my_view.FindViewById<TextView>(Resource.Id.lblScontoborsellino_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblScontoborsellino_2)).Text = string.Format("{0:0.00}", it_articolo.Scontoborsellino);
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblOmaggioborsellino_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblOmaggioborsellino_2)).Text = it_articolo.Omaggiborsellino.ToString();
                }
                // The current and _old invoiced consumption go to separate labels, each written
                // only if present.
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons_2)).Text = it_articolo.ConsFatturato.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblCons_old_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblCons_old_2)).Text = it_articolo.ConsFatturato_old.ToString();
                }
                // The current and _old free-goods consumption follow the same optional pattern.
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio_2)).Text = it_articolo.ConsOmaggi.ToString();
                }
                if (my_view.FindViewById<TextView>(Resource.Id.lblConsOmaggio_old_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblConsOmaggio_old_2)).Text = it_articolo.ConsOmaggi_old.ToString();
                }
                // codice_sconto is written as is, without replacing null with an empty string as
                // is done for CodSconto2 and Nota.
                if (my_view.FindViewById<TextView>(Resource.Id.lblagentecod_2) != null)
                {
                    ((TextView)my_view.FindViewById(Resource.Id.lblagentecod_2)).Text = it_articolo.codice_sconto;
                }
            }
        }
    }
}
