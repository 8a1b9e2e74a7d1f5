/*
 * Recomputes the totals shown on the order-line screen from the values typed in its fields and
 * from the selected article in GestioneApplicazione.Cl_Ordine.item_articolo. Calcola_Totali may
 * first rewrite the quantity-discount field. It then runs the discount chain on the typed unit
 * price to build the per-unit and per-pack line values. A second pass starts again from the typed
 * price to get the net unit price, the IVA, the row totals and the margins. Along the way it sets
 * shared fields of the activity (TOTSCONTI, SCONTISTANDARD, omabors, scontobors, Consuntivo_Fat,
 * Consuntivo_Oma, totale_netto, marggru) and writes SCONTISTANDARD and TOTSCONTI back onto the
 * article. Most field reads sit in empty try/catch blocks, so an unparsable field leaves the
 * running value as it was and the calculation goes on.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;
using System.Data;
using Java.Net;
using Mono.Data.Sqlite;
using System.Data.Common;
using Newtonsoft;
using Newtonsoft.Json;

namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {

        /// <summary>
        /// Runs top to bottom with no early return. It writes into discount fields: the
        /// quantity-discount field, and with Brabero a capped fourth discount. Later steps of the
        /// same call then read the rewritten text. The running price variable is shared by both
        /// passes, so its value at any step depends on every step above it.
        /// </summary>
        private void Calcola_Totali()
        {
            // Running unit price: it starts from the typed sale price and each discount step
            // reduces it. The second pass reloads it from the same field.
            double PrezzounitarioIVANETTOSCCasscauzFIN = 0;
            // Baseline price on which the borsellino percentage and the dynamic consuntivo are
            // measured. The Brabero branch never sets it, so there it stays 0.
            double prezzoscontatoscostamento = 0;
            // Reset on each call so that the non-Brabero branch, which does not recompute them,
            // leaves them at zero rather than at a previous call's value.
            TOTSCONTI = 0;
            SCONTISTANDARD = 0;

            double QTA = 0;

            double QUANTITAVEN;
            double IVACALCOLATA;
            double PrezzorigaTOTSENZAIVA;
            double accalc_conai_contra_tasse;
            double PrezzounitarioIVANETTOSCCasscauz;
            double Costoreale;
            int coefficiente;

            try
            {
                QTA = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text);
            }
            catch
            {
            }
            // Field that receives the automatic quantity discount. The null check in the region
            // below skips that region when FindViewById finds no such view.
            TextView tv_scontoriga;           
            //Controllo impostazioni
            if (GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta == 4)
            {
                // With PosizioneScontoQta 4 the quantity discount lives in the fourth discount
                // field. Otherwise it goes into the goods-discount field, which the closing
                // "Imposta" steps apply to the price.
                tv_scontoriga = FindViewById<EditText>(Resource.Id.edtsconto4_venduto);
                tv_scontoriga.TextChanged -= null;
            }
            else
            {
                tv_scontoriga = FindViewById<EditText>(Resource.Id.edtscontomerce_venduto);
            }
            //Fine controllo

            #region Aggiornamento dello sconto quantità al cambio della quantità

            if ((GestioneApplicazione.Cl_Ordine.myList_Scontiqta.Count() > 0) && (tv_scontoriga != null))
            {
                // The quantity discount is refreshed only when the article has no canvass ID, or
                // when f_no_canvass returns true for its canvass ID and canvass item number.
                // Otherwise the discount field keeps whatever value it already holds.
                if ((GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine == "") || (MyDatabase.f_no_canvass(GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine, GestioneApplicazione.Cl_Ordine.item_articolo.ProgCanvassArticolo) == true))
                {
                    // Articles flagged FLAG_SPECIALE "S" get no automatic quantity discount here.
                    if (GestioneApplicazione.Cl_Ordine.item_articolo.FLAG_SPECIALE != "S")
                    {
                        double new_qta = 0;
                        try { new_qta = QTA; } catch { }
                        // No_CalcolaTotali is held true while this block may write to the discount
                        // field and is set back to false when the block ends.
                        No_CalcolaTotali = true;
                        // The field is rewritten only when the quantity differs from old_qtaven
                        // and is positive. A zero or unchanged quantity leaves the current
                        // discount untouched.
                        if (old_qtaven != new_qta && new_qta > 0)
                        {
                            // Cleared to 0.00 first, so if none of the four lookups below match,
                            // the line ends with no quantity discount.
                            tv_scontoriga.Text = string.Format("{0:f2}", 0);
                            // The first chain looks for a discount row keyed by the article's own
                            // Codice. It tries the customer's special discount code before its
                            // standard one, and the else-if lets at most one of the two fire.
                            if (GestioneApplicazione.Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == GestioneApplicazione.Cl_Ordine.item_articolo.Codice).Count() > 0)
                            {

                                // All four branches make the same F_Imposta_QtaSCQuantita call
                                // with the same arguments, passing old and new quantity. The
                                // chains differ only in which discount row must exist for the call
                                // to happen. Each branch makes the special-discount icon visible,
                                // and nothing in this method hides it again.
                                double scontoquan = MyDatabase.F_Imposta_QtaSCQuantita(GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto, GestioneApplicazione.Cl_Ordine.item_articolo.Codice, old_qtaven, new_qta, false);
                                tv_scontoriga.Text = string.Format("{0:f2}", scontoquan);
                                FindViewById<ImageView>(Resource.Id.imageview_icona_scontospeciale).Visibility = ViewStates.Visible;


                            }
                            else if (GestioneApplicazione.Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == GestioneApplicazione.Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == GestioneApplicazione.Cl_Ordine.item_articolo.Codice).Count() > 0)
                            {

                                double scontoquan = MyDatabase.F_Imposta_QtaSCQuantita(GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto, GestioneApplicazione.Cl_Ordine.item_articolo.Codice, old_qtaven, new_qta, false);
                                tv_scontoriga.Text = string.Format("{0:f2}", scontoquan);
                                FindViewById<ImageView>(Resource.Id.imageview_icona_scontospeciale).Visibility = ViewStates.Visible;
                            }

                            //CONTROLLO SCONTI NORMALI

                            if (GestioneApplicazione.Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto).Count() > 0)
                            {

                                // The second chain matches on the article's codice_sconto instead
                                // of its Codice and runs independently of the first. When both
                                // chains match, this write replaces the one above with the same
                                // value.
                                double scontoquan = MyDatabase.F_Imposta_QtaSCQuantita(GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto, GestioneApplicazione.Cl_Ordine.item_articolo.Codice, old_qtaven, new_qta, false);
                                tv_scontoriga.Text = string.Format("{0:f2}", scontoquan);
                                FindViewById<ImageView>(Resource.Id.imageview_icona_scontospeciale).Visibility = ViewStates.Visible;

                            }
                            else if (GestioneApplicazione.Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == GestioneApplicazione.Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto).Count() > 0)
                            {

                                double scontoquan = MyDatabase.F_Imposta_QtaSCQuantita(GestioneApplicazione.Cl_Ordine.item_articolo.codice_sconto, GestioneApplicazione.Cl_Ordine.item_articolo.Codice, old_qtaven, new_qta, false);
                                tv_scontoriga.Text = string.Format("{0:f2}", scontoquan);
                                FindViewById<ImageView>(Resource.Id.imageview_icona_scontospeciale).Visibility = ViewStates.Visible;
                            }
                        }
                        // Cleared here, after the last possible write to the discount field.
                        No_CalcolaTotali = false;
                    }
                }
            }
            #endregion

            #region Prezzo di origine

            try
            {
                // Starting unit price. An unparsable field leaves it at 0, which zeroes every
                // price-based figure of the first pass.
                PrezzounitarioIVANETTOSCCasscauzFIN = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text);
            }
            catch
            {
            }

            #endregion

            #region TOTALI CON COSTI

            // Reset on each call. Consuntivo_Fat is recomputed only in the non-Brabero branch or
            // under BorsDinamico, so otherwise it ends at 0.
            omabors = 0;
            Consuntivo_Fat = 0;
            Consuntivo_Oma = 0;

            try
            {
                // Borsellino free quantity. If the field cannot be parsed it stays 0.
                omabors = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtOmaggioBorsellino_applicato).Text);
            }
            catch
            {
            }

            // Value of the borsellino free quantity at the undiscounted price, e.g. 2 free at
            // 10.00 gives 20.00. It is replaced under BorsDinamico and zeroed for canvass lines.
            Consuntivo_Oma = omabors * PrezzounitarioIVANETTOSCCasscauzFIN;

            #region applico gli sconti standard se impostato!
            // With Brabero the first discount is a percentage, and the second, third and fourth
            // are summed and applied as a single percentage. This ignores the Tiposco settings and
            // skips the borsellino percentage. Without Brabero each of the first three may be an
            // amount or a cascaded percentage.
            if (GestioneApplicazione.Cl_Applicazione.Brabero)
            {
                #region Calcolo qui i TOTSCONTI e SCONTISTANDARD

                try
                {
                    // A failing parse of any of the four discount fields in this inner block skips
                    // the rest of it, including the cap below. SCONTISTANDARD and TOTSCONTI then
                    // keep whatever was set before the failure.
                    try
                    {
                        // Per-unit amount of the first discount, taken on the typed price: 10.00
                        // with 10 gives 1.00.
                        SCONTISTANDARD = (PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text))) / 100;
                        TOTSCONTI = SCONTISTANDARD;

                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text))) / 100);


                        // Caps the sum of the second to fourth discounts at 100 by rewriting the
                        // fourth field. With 50, 40 and 20 the field becomes 10, and the next
                        // block reads the new text.
                        if ((Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text) + Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text) + Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text)) > 100)
                        {
                            FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text = (100 - Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text) - Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text)).ToString();
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }

                try
                {
                    // The second and third discounts count as standard discounts, and the fourth
                    // counts only in TOTSCONTI. All are taken on the price already reduced by the
                    // first discount.
                    SCONTISTANDARD = SCONTISTANDARD + ((Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text) * PrezzounitarioIVANETTOSCCasscauzFIN) + (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text) * PrezzounitarioIVANETTOSCCasscauzFIN)) / 100;
                    TOTSCONTI = TOTSCONTI + ((Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text) * PrezzounitarioIVANETTOSCCasscauzFIN) + (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text) * PrezzounitarioIVANETTOSCCasscauzFIN) + (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text) * PrezzounitarioIVANETTOSCCasscauzFIN)) / 100;
                    double totalesconto = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text) + Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text) + Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text);
                    // Applied as one summed percentage, not cascaded, so 10 and 10 take 20% off
                    // rather than 19%. Trace: price 10.00 with discounts 10, 5, 5, 0 gives 9.00
                    // after the first, SCONTISTANDARD 1.00 + 0.90 = 1.90, and a price of 8.10.
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * totalesconto / 100);

                    // SCONTISTANDARD is rounded per unit and then multiplied by QTA, while
                    // TOTSCONTI is multiplied first and rounded after. The two can therefore
                    // differ in the last cent for the same discounts. With 1.90 and QTA 3 both
                    // give 5.70.
                    SCONTISTANDARD = Convert.ToDouble(decimal.Round((decimal)SCONTISTANDARD, 2));
                    SCONTISTANDARD = SCONTISTANDARD * QTA;
                    TOTSCONTI = TOTSCONTI * QTA;
                    TOTSCONTI = Convert.ToDouble(decimal.Round((decimal)TOTSCONTI, 2));
                    // Written onto the article only when every parse in this block succeeds. A
                    // failure leaves the article's previous values.
                    GestioneApplicazione.Cl_Ordine.item_articolo.SCONTISTANDARD = SCONTISTANDARD;
                    GestioneApplicazione.Cl_Ordine.item_articolo.TOTSCONTI = TOTSCONTI;

                    //Controllo a software delle cifre inserite
                    if (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text) >= 99.98)
                    {
                        // A fourth discount of 99.98 or more forces the unit price to exactly 0
                        // and is treated as a full discount.
                        PrezzounitarioIVANETTOSCCasscauzFIN = 0;
                    }
                }
                catch
                {
                }

                #endregion
            }
            else
            {
                //1^ Sconto
                try
                {
                    // Tiposco1 "P" treats the field as a percentage of the current price. Any
                    // other value subtracts it as an amount, so 10.00 with 10 gives 9.00 as a
                    // percentage and 0.00 as an amount.
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco1 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text));
                    }
                }
                catch
                {
                }

                //2^ Sconto
                try
                {
                    // Same rule for the second discount, applied to the price left by the first.
                    // Each discount has its own try, so a bad field skips only that discount.
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco2 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text));
                    }
                }
                catch
                {
                }

                //3^ Sconto
                try
                {
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco3 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text));
                    }
                }
                catch
                {
                }

                //1 Scostamento
                prezzoscontatoscostamento = PrezzounitarioIVANETTOSCCasscauzFIN;

                //5^ Sconto
                try
                {
                    // The fourth discount is always a percentage in this branch. Tiposco4 is
                    // consulted only in the second pass.
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text) / 100);
                }
                catch
                {
                }


                // solo se non modifichiamo la promo dallo scostamento

                if (GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta != 4)
                {
                    // With PosizioneScontoQta 4 the fourth field carries the quantity discount,
                    // and the baseline stays at the price before it. Otherwise the baseline
                    // includes the fourth discount.
                    prezzoscontatoscostamento = PrezzounitarioIVANETTOSCCasscauzFIN;
                }


                //2 Scostamento

                try
                {
                    // Consuntivo_Fat is the per-unit value of the borsellino percentage on the
                    // baseline, not multiplied by QTA. A baseline of 7.65 with 2 gives 0.153.
                    Consuntivo_Fat = (prezzoscontatoscostamento * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Text) / 100);
                }
                catch
                {
                }



                //6^ Sconto
                try
                {
                    // The same percentage is then taken off the running price, so 7.65 with 2
                    // becomes 7.497.
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Text)) / 100);
                }
                catch
                {
                }

            }
            #endregion
            //7^ Imposta

            try
            {
                // FlagTiposco "F" subtracts the goods-discount field as an amount, and anything
                // else applies it as a percentage. When PosizioneScontoQta is not 4 this field
                // holds the quantity discount, so this is where that discount reaches the price.
                if (GestioneApplicazione.Cl_Ordine.item_articolo.FlagTiposco == "F")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text));
                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text)) / 100);
                }
            }
            catch
            {
            }

            if ((GestioneApplicazione.Cl_Ordine.item_articolo.FlagPeso == "S") && (GestioneApplicazione.Cl_Ordine.item_articolo.Pesopezzo != 0))
            {
                // Weighted articles multiply the unit price by Pesopezzo. A zero Pesopezzo leaves
                // the price as it is.
                PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN * GestioneApplicazione.Cl_Ordine.item_articolo.Pesopezzo;

            }

            // Starts as the fully discounted unit price and becomes the figure shown in the
            // unit/pack columns and in texteditor_c1o.
            PrezzorigaTOTSENZAIVA = PrezzounitarioIVANETTOSCCasscauzFIN;
            QUANTITAVEN = 0;
            accalc_conai_contra_tasse = 0;

            try
            {
                // Read from the free-goods quantity field. If the parse fails, the charges line is
                // skipped too, so both values stay 0.
                QUANTITAVEN = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text);

                // Accisa, Conai, Contrassegno and Tassa are charged on the free pieces as well.
                accalc_conai_contra_tasse = (GestioneApplicazione.Cl_Ordine.item_articolo.Accisa + GestioneApplicazione.Cl_Ordine.item_articolo.Conai + GestioneApplicazione.Cl_Ordine.item_articolo.Contrassegno + GestioneApplicazione.Cl_Ordine.item_articolo.Tassa) * QUANTITAVEN;
            }
            catch
            {
            }
            #region sconto extra

            double SCONTIEXTRACQUAN = 0;

            // Free quantity granted by the article's rules. With Flagscontomerce "S" it is the
            // typed free quantity; otherwise it is whole multiples of a reference sale quantity
            // times its free quantity. It is used only for Consuntivo_Oma under BorsDinamico.
            if (GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S")
            {
                SCONTIEXTRACQUAN = QUANTITAVEN;
            }
            else
            {
                if ((GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenRiferimento != 0) && (GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaRiferimento != 0))
                {
                    // Truncated to whole multiples, so QTA 25 with reference 10 sold / 1 free
                    // gives 2 × 1 = 2. Either reference value at 0 skips the rule.
                    SCONTIEXTRACQUAN = Convert.ToDouble(decimal.Truncate((decimal)(QTA / GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenRiferimento))) * GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaRiferimento;
                }
                if ((GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenSpeciale != 0) && (GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaSpeciale != 0))
                {
                    // The special pair, when both of its values are non-zero, overrides the
                    // reference pair.
                    SCONTIEXTRACQUAN = Convert.ToDouble(decimal.Truncate((decimal)(QTA / GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenSpeciale))) * GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaSpeciale;
                }
            }
            if ((GestioneApplicazione.Cl_Ordine.item_articolo != null) && ((QUANTITAVEN + omabors + QTA) != 0))
            {
                // Spreads the discounted price over paid and free pieces, so the result equals
                // price × QTA / (QTA + QUANTITAVEN + omabors). Price 10, QTA 8 and 2 free give 10
                // − 2 × 10/10 = 8. The guard avoids dividing by zero when all three quantities are
                // 0.
                PrezzorigaTOTSENZAIVA = PrezzorigaTOTSENZAIVA - ((QUANTITAVEN + omabors) * (PrezzounitarioIVANETTOSCCasscauzFIN / (QUANTITAVEN + omabors + QTA)));
            }
            #endregion

            // IVA is taken on the diluted price before the charges are added, so the charges carry
            // no IVA in these figures.
            IVACALCOLATA = PrezzorigaTOTSENZAIVA * GestioneApplicazione.Cl_Ordine.item_articolo.IVA / 100;

            // The charges now cover QTA plus QUANTITAVEN pieces and are added on top of the
            // per-unit figure.
            accalc_conai_contra_tasse = accalc_conai_contra_tasse + QTA * (GestioneApplicazione.Cl_Ordine.item_articolo.Accisa + GestioneApplicazione.Cl_Ordine.item_articolo.Conai + GestioneApplicazione.Cl_Ordine.item_articolo.Contrassegno + GestioneApplicazione.Cl_Ordine.item_articolo.Tassa);

            PrezzorigaTOTSENZAIVA = PrezzorigaTOTSENZAIVA + accalc_conai_contra_tasse;

            #region Se l'articolo ha più U.M.
            // With UnitaDefault "U" the unit column shows the values as they are, and the pack
            // column multiplies them by QxcC. Other units divide by QXC and multiply by QxcM for
            // the unit column, and show the values as they are in the pack column.
            if (GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "U")
            {
                FindViewById<TextView>(Resource.Id.texteditor_c5u).Text = string.Format("{0:f4}", PrezzorigaTOTSENZAIVA);
                FindViewById<TextView>(Resource.Id.texteditor_c5u2).Text = string.Format("{0:f4}", IVACALCOLATA);
                FindViewById<TextView>(Resource.Id.texteditor_c5u3).Text = string.Format("{0:f4}", PrezzorigaTOTSENZAIVA + IVACALCOLATA);
                FindViewById<TextView>(Resource.Id.texteditor_c5c).Text = string.Format("{0:f4}", PrezzorigaTOTSENZAIVA * GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);
                FindViewById<TextView>(Resource.Id.texteditor_c5c2).Text = string.Format("{0:f4}", IVACALCOLATA * GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);
                FindViewById<TextView>(Resource.Id.texteditor_c5c3).Text = string.Format("{0:f4}", (PrezzorigaTOTSENZAIVA + IVACALCOLATA) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);
            }
            else
            {
                // A zero QxcC, or under ALGIDA a zero qxc_alg, is replaced by 1 so the division
                // below cannot be by zero.
                double QXC = GestioneApplicazione.Cl_Ordine.item_articolo.QxcC == 0 ? 1 : GestioneApplicazione.Cl_Ordine.item_articolo.QxcC;

                if (GestioneApplicazione.Cl_Applicazione.ALGIDA)
                {
                    QXC = GestioneApplicazione.Cl_Ordine.item_articolo.qxc_alg == 0 ? 1 : GestioneApplicazione.Cl_Ordine.item_articolo.qxc_alg;
                }

                // Example: a value of 12.00 with QXC 6 and QxcM 1 shows 2.0000 in the unit column.
                FindViewById<TextView>(Resource.Id.texteditor_c5u).Text = string.Format("{0:f4}", (PrezzorigaTOTSENZAIVA / QXC) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
                FindViewById<TextView>(Resource.Id.texteditor_c5u2).Text = string.Format("{0:f4}", (IVACALCOLATA / QXC) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
                FindViewById<TextView>(Resource.Id.texteditor_c5u3).Text = string.Format("{0:f4}", ((PrezzorigaTOTSENZAIVA + IVACALCOLATA) / QXC) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
                FindViewById<TextView>(Resource.Id.texteditor_c5c).Text = string.Format("{0:f4}", PrezzorigaTOTSENZAIVA);
                FindViewById<TextView>(Resource.Id.texteditor_c5c2).Text = string.Format("{0:f4}", IVACALCOLATA);
                FindViewById<TextView>(Resource.Id.texteditor_c5c3).Text = string.Format("{0:f4}", (PrezzorigaTOTSENZAIVA + IVACALCOLATA));
            }
            #endregion

            #endregion

            #region SCONTO PREMIO

            //Rifare il prezzo scontato
            #region Prezzo di origine

            try
            {
                // The second pass starts again from the typed price. If this parse fails, the
                // variable keeps the fully discounted first-pass price, and the discounts below
                // are taken a second time on it.
                PrezzounitarioIVANETTOSCCasscauzFIN = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text);
            }
            catch
            {

            }

            #endregion

            #region 1^ Sconto
            try
            {

                // Unlike the first pass, this chain ignores Brabero and PosizioneScontoQta and
                // cascades all four discounts, each following its own Tiposco setting.
                if (GestioneApplicazione.Cl_Applicazione.Tiposco1 == "P")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text)) / 100);
                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text));
                }
            }
            catch
            {
            }
            #endregion

            #region 2^ Sconto

            try
            {
                if (GestioneApplicazione.Cl_Applicazione.Tiposco2 == "P")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text)) / 100);
                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text));
                }
            }
            catch
            {
            }
            #endregion

            #region 3^ Sconto

            try
            {
                if (GestioneApplicazione.Cl_Applicazione.Tiposco3 == "P")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text)) / 100);

                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text));
                }

            }
            catch
            {
            }

            #endregion

            #region 4^ Sconto

            try
            {
                // Here the fourth discount follows Tiposco4, so it may be an amount, unlike in the
                // first pass.
                if (GestioneApplicazione.Cl_Applicazione.Tiposco4 == "P")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - ((PrezzounitarioIVANETTOSCCasscauzFIN * Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text)) / 100);
                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text));
                }
            }
            catch
            {
            }
            #endregion

            #region Scostamento

            try
            {
                // Stored for use elsewhere. An unparsable field leaves scontobors as a previous
                // call set it, since it is not reset here.
                scontobors = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Text);
            }
            catch
            {
            }

            try
            {
                // Borsellino percentage, cascaded on the price after all four discounts.
                PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Text)) / 100);
            }
            catch
            {
            }

            #endregion

            try
            {
                // The 99.98 rule is applied after the borsellino step, so a near-full fourth
                // discount still yields exactly 0.
                if (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text) >= 99.98)
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = 0;
                }
            }
            catch
            {
            }

            #region Consuntivo con il prezzo dinamico

            // Dynamic price. It stays 0 unless BorsDinamico is on.
            PrezzounitarioIVANETTOSCCasscauz = 0;

            if (GestioneApplicazione.Cl_Applicazione.BorsDinamico == true)
            {
                #region Calcolo il prezzo unitario con il QXP

                // CalcolaPrezzo_UV_AlQXP derives a unit price from the text of texteditor_c11u
                // together with the article's UnitaDefault, QxP, QxcM and QxcC.
                PrezzounitarioIVANETTOSCCasscauz = GestioneApplicazione.Cl_Ordine.CalcolaPrezzo_UV_AlQXP(FindViewById<TextView>(Resource.Id.texteditor_c11u).Text, GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault, GestioneApplicazione.Cl_Ordine.item_articolo.QxP, GestioneApplicazione.Cl_Ordine.item_articolo.QxcM, GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);

                #endregion

                // Consuntivo_Oma becomes the dynamic price times the free pieces beyond what the
                // article's rules grant: 8.00 × (2 + 1 − 2) = 8.00.
                Consuntivo_Oma = PrezzounitarioIVANETTOSCCasscauz * (QUANTITAVEN + omabors - SCONTIEXTRACQUAN);

                //1^ Sconto
                try
                {
                    // The dynamic price is discounted with the texteditor_c8 fields rather than
                    // the edtsconto fields, still following Tiposco1 to Tiposco3.
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco1 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - ((PrezzounitarioIVANETTOSCCasscauz * Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8sD1).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8sD1).Text));
                    }
                }
                catch
                {
                }

                //2^ Sconto
                try
                {
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco2 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - ((PrezzounitarioIVANETTOSCCasscauz * Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8D2).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8D2).Text));
                    }
                }
                catch
                {
                }
                //3^ Sconto

                try
                {
                    if (GestioneApplicazione.Cl_Applicazione.Tiposco3 == "P")
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - ((PrezzounitarioIVANETTOSCCasscauz * Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8D3).Text)) / 100);
                    }
                    else
                    {
                        PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c8D3).Text));
                    }
                }
                catch
                {
                }
                //4^ Sconto
                try
                {
                    // The fourth discount is skipped when PosizioneScontoQta is 4, as the
                    // non-Brabero baseline also excludes it in that case.
                    if (GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta != 4)
                    {
                        if (GestioneApplicazione.Cl_Applicazione.Tiposco4 == "P")
                        {
                            PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - ((PrezzounitarioIVANETTOSCCasscauz * Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c5sconto).Text)) / 100);
                        }
                        else
                        {
                            PrezzounitarioIVANETTOSCCasscauz = PrezzounitarioIVANETTOSCCasscauz - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.texteditor_c5sconto).Text));
                        }
                    }
                }
                catch
                {
                }

                // Gap between the dynamic price and the baseline, both rounded to cents, times
                // QTA: (8.00 − 7.65) × 3 = 1.05. This replaces the per-unit value set in the first
                // pass. Under Brabero the baseline is 0, so the result is the whole dynamic price
                // times QTA.
                Consuntivo_Fat = (Convert.ToDouble(decimal.Round((decimal)PrezzounitarioIVANETTOSCCasscauz, 2)) - Convert.ToDouble(decimal.Round((decimal)prezzoscontatoscostamento, 2))) * QTA;
            }

            #endregion

            #region Imposta
            try
            {
                // The goods-discount field is applied to the second-pass price by the same
                // amount-or-percentage rule as in the first pass.
                if (GestioneApplicazione.Cl_Ordine.item_articolo.FlagTiposco == "F")
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text));
                }
                else
                {
                    PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN - (PrezzounitarioIVANETTOSCCasscauzFIN * (Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text)) / 100);
                }
            }
            catch
            {
            }
            #endregion


            #endregion


            if ((GestioneApplicazione.Cl_Ordine.item_articolo.FlagPeso == "S") && (GestioneApplicazione.Cl_Ordine.item_articolo.Pesopezzo != 0))
            {

                PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN * GestioneApplicazione.Cl_Ordine.item_articolo.Pesopezzo;
            }

            // Net price before unit conversion and charges. This is the value the minimum-price
            // check compares.
            totale_netto = PrezzounitarioIVANETTOSCCasscauzFIN;

            // Deposits count all pieces, paid and free. texteditor_c5cas1 is bottles times QxcM.
            // texteditor_c5ca1 is bottles times QxcC plus one CauzioneCassa per piece.
            FindViewById<TextView>(Resource.Id.texteditor_c5cas1).Text = string.Format("{0:f4}", ((QTA + QUANTITAVEN + omabors) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneBottiglia) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
            FindViewById<TextView>(Resource.Id.texteditor_c5ca1).Text = string.Format("{0:f4}", ((QTA + QUANTITAVEN + omabors) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneBottiglia) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcC + ((QTA + QUANTITAVEN + omabors) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneCassa));


            // Cost used by the margins. It may be zeroed below when the group margin reports no
            // cost.
            Costoreale = GestioneApplicazione.Cl_Ordine.item_articolo.Costo;

            // Decimali is capped at 4, so 6 gives the format {0:f4} and 2 gives {0:f2}.
            FindViewById<TextView>(Resource.Id.texteditor_c1o).Text = string.Format("{0:f" + (GestioneApplicazione.Cl_Applicazione.Decimali <= 4 ? GestioneApplicazione.Cl_Applicazione.Decimali : 4) + "}", PrezzorigaTOTSENZAIVA);

            // Brings the price to a single unit: divided by QxcC for "C" and by QxcM for "U", with
            // a zero count taken as 1. Any other UnitaDefault leaves the price unchanged.
            if (GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "C")
            {
                PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN / (GestioneApplicazione.Cl_Ordine.item_articolo.QxcC == 0 ? 1 : GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);
            }
            else if (GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "U")
            {
                PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN / (GestioneApplicazione.Cl_Ordine.item_articolo.QxcM == 0 ? 1 : GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
            }

            // The per-unit charges are added after the conversion, so they are never divided.
            PrezzounitarioIVANETTOSCCasscauzFIN = PrezzounitarioIVANETTOSCCasscauzFIN + (GestioneApplicazione.Cl_Ordine.item_articolo.Accisa + GestioneApplicazione.Cl_Ordine.item_articolo.Conai + GestioneApplicazione.Cl_Ordine.item_articolo.Contrassegno + GestioneApplicazione.Cl_Ordine.item_articolo.Tassa);

            // decimal.Round with no mode rounds midpoints to even, so 2.345 becomes 2.34 and 2.355
            // becomes 2.36. Everything below uses this rounded price.
            PrezzounitarioIVANETTOSCCasscauzFIN = Convert.ToDouble(decimal.Round((decimal)(PrezzounitarioIVANETTOSCCasscauzFIN), 2));

            // IVA per unit on the rounded price, charges included.
            IVACALCOLATA = PrezzounitarioIVANETTOSCCasscauzFIN * GestioneApplicazione.Cl_Ordine.item_articolo.IVA / 100;

            coefficiente = 1;

            // A checked btnCart scales the totals by QxcC, otherwise by QxcM. Neither count is
            // guarded here, so a zero count gives zero totals. Trace: net 2.10, IVA 22, QTA 5 and
            // QxcC 6 give 63.0000, 13.8600 and 76.8600.
            if (FindViewById<ToggleButton>(Resource.Id.btnCart).Checked)
            {
                coefficiente = GestioneApplicazione.Cl_Ordine.item_articolo.QxcC;
                FindViewById<TextView>(Resource.Id.textView_TOTALE_RIGA_SCONTATA).Text = string.Format("{0:f4}", (QTA * PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente));
                FindViewById<TextView>(Resource.Id.textViewimporto_iva).Text = string.Format("{0:f4}", (QTA * IVACALCOLATA * coefficiente));
                FindViewById<TextView>(Resource.Id.textViewimporto_tot).Text = string.Format("{0:f4}", (QTA * (PrezzounitarioIVANETTOSCCasscauzFIN + IVACALCOLATA) * coefficiente));
                // The deposit for this row counts QTA plus QUANTITAVEN but not omabors. The case
                // deposit is added only in cart mode.
                FindViewById<TextView>(Resource.Id.texteditor_c5cas2).Text = string.Format("{0:f4}", ((QTA + QUANTITAVEN) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneBottiglia) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcC + ((QTA + QUANTITAVEN) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneCassa));
            }
            else
            {
                coefficiente = GestioneApplicazione.Cl_Ordine.item_articolo.QxcM;
                FindViewById<TextView>(Resource.Id.textView_TOTALE_RIGA_SCONTATA).Text = string.Format("{0:f4}", (QTA * PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente));
                FindViewById<TextView>(Resource.Id.textViewimporto_iva).Text = string.Format("{0:f4}", (QTA * IVACALCOLATA * coefficiente));
                FindViewById<TextView>(Resource.Id.textViewimporto_tot).Text = string.Format("{0:f4}", (QTA * (PrezzounitarioIVANETTOSCCasscauzFIN + IVACALCOLATA) * coefficiente));
                FindViewById<TextView>(Resource.Id.texteditor_c5cas2).Text = string.Format("{0:f4}", ((QTA + QUANTITAVEN) * GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneBottiglia) * GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
            }

            #region Margini

            if (GestioneApplicazione.Cl_Applicazione.GESTIONE_MARGINI)
            {
                bool margine_visibile = false;
                bool senza_costo = false;
                // Revenue is price × coefficiente × QTA, and cost also counts the free QUANTITAVEN
                // pieces. F_CalcolaMargineGruppo returns the group margin and sets margmax,
                // margine_visibile and senza_costo through its ref arguments.
                marggru = GestioneApplicazione.Cl_Ordine.F_CalcolaMargineGruppo(GestioneApplicazione.Cl_Ordine.item_articolo.CodiceMacro, GestioneApplicazione.Cl_Ordine.item_articolo.Codice, PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente * QTA, Costoreale * (QTA + QUANTITAVEN) * coefficiente, ref margmax, ref margine_visibile, ref senza_costo);
                FindViewById<TextView>(Resource.Id.textview_margine_gruppo).Text = string.Format("{0:f2}", marggru) + " %";
                // A group margin below margmax is shown in red, anything else in black.
                if (marggru < margmax)
                {
                    FindViewById<TextView>(Resource.Id.textview_margine_gruppo).SetTextColor(Color.Red);
                }
                else
                {
                    FindViewById<TextView>(Resource.Id.textview_margine_gruppo).SetTextColor(Color.Black);
                }
                FindViewById<TextView>(Resource.Id.textview_margine_gruppo).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.textview_costo).Visibility = GestioneApplicazione.Cl_Applicazione.Visualizza_Costo ? ViewStates.Visible : ViewStates.Invisible;
                FindViewById<TextView>(Resource.Id.textview_margine).Visibility = GestioneApplicazione.Cl_Applicazione.Visualizza_Margine ? ViewStates.Visible : ViewStates.Invisible;
                // When the group margin is not to be shown, all three views are hidden whatever
                // the Visualizza_Costo and Visualizza_Margine settings say.
                if (!margine_visibile)
                {
                    FindViewById<TextView>(Resource.Id.textview_margine_gruppo).Visibility = ViewStates.Invisible;
                    FindViewById<TextView>(Resource.Id.textview_margine).Visibility = ViewStates.Invisible;
                    FindViewById<TextView>(Resource.Id.textview_costo).Visibility = ViewStates.Invisible;
                }
                if (senza_costo)
                {
                    // With no cost, the article's Costo is set to -1 and Costoreale to 0, so the
                    // line margin below becomes 100% whenever revenue is non-zero.
                    GestioneApplicazione.Cl_Ordine.item_articolo.Costo = -1;
                    Costoreale = 0;
                }
            }

            double margine = 0;
            // The line margin is computed whether or not GESTIONE_MARGINI is on. Revenue 63 and
            // cost 1.50 × 6 × 6 = 54 give 14.29%. Zero revenue leaves it at 0 instead of dividing
            // by zero.
            if (PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente * QTA != 0)
            {
                margine = (PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente * QTA - Costoreale * (QTA + QUANTITAVEN) * coefficiente) / (PrezzounitarioIVANETTOSCCasscauzFIN * coefficiente * QTA) * 100;
            }
            FindViewById<TextView>(Resource.Id.textview_margine).Text = string.Format("{0:f2}", margine) + " %";

            #endregion

            FindViewById<TextView>(Resource.Id.texteditor_c1o).SetTextColor(Color.Black);
            // The row total turns red when a positive PREZZOMINIMO is undercut by more than 0.001.
            // With a minimum of 5, a net of 4.9995 stays black and 4.998 turns red.
            if ((GestioneApplicazione.Cl_Ordine.item_articolo.PREZZOMINIMO > 0) && (totale_netto < GestioneApplicazione.Cl_Ordine.item_articolo.PREZZOMINIMO - 0.001))
            {
                FindViewById<TextView>(Resource.Id.texteditor_c1o).SetTextColor(Color.Red);
            }

            // Canvass lines end with both consuntivo values at 0, whatever the steps above
            // computed. A null ID also differs from "" and is zeroed too.
            if (GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine != "")
            {
                Consuntivo_Fat = 0;
                Consuntivo_Oma = 0;
            }

            // Shows the rounded unit price, charges included, with IVA added, at two decimals.
            FindViewById<TextView>(Resource.Id.texteditor_c4ivato).Text = string.Format("{0:f2}", PrezzounitarioIVANETTOSCCasscauzFIN + PrezzounitarioIVANETTOSCCasscauzFIN * GestioneApplicazione.Cl_Ordine.item_articolo.IVA / 100);
        }
    }
}
