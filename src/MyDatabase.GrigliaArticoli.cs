/*
 * Populates one TableArticoli record in place from a QUERY_RICERCA_PRODOTTI row, then reworks its
 * prices and discounts through a fixed series of stages. First it copies plain fields and picks
 * one of two price families: the PrezzoSpeciale fields or the PrezzoRiferimento fields. Next come
 * the first matching GRUPPO_1..GRUPPO_6 discount set, optional per-configuration discount
 * adjustments, display icons and a second group pass. For two company configurations it then
 * queries SQLite promo tables through a class-level command to mark up, discount or reprice the
 * record. The stages read static Cl_Applicazione, Cl_Cliente and Cl_Ordine state, and later stages
 * overwrite what earlier ones wrote, so the order of the blocks decides the final values.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using static Java.Util.Jar.Attributes;
using SQLite;

namespace IxteNia
{
    partial class MyDatabase
    {
    /// <summary>
    /// Mutates myrec and returns nothing; myrec_ricerca is only read, and both must be non-null.
    /// Fields that no branch assigns keep whatever value myrec arrived with. For example,
    /// PrezzoSpeciale is set only when the row carries a special price, and InOfferta and
    /// Foto_Prodotto are never cleared. A caller that reuses a record therefore carries those old
    /// values into the decisions below.
    /// </summary>
    public static void fill_articolo_Griglia_Totale(TableArticoli myrec,QUERY_RICERCA_PRODOTTI myrec_ricerca)
            {
                // Holds nothing useful until the catalogue-file step, where it receives the public
                // DCIM directory path.
                string stringa = "";
                // Defaults are set before any branch runs. Nothing later in this method sets
                // escludi_sc_qta, so it is false on return. AListinoSpeciale starts at 0 so that
                // only the special-price branch and the icon step can raise it.
                myrec.escludi_sc_qta = false;
                myrec.AListinoSpeciale = 0;
                // IDCanvass_ordine is taken raw here, then normalized to empty a few lines below
                // and again near the end, so on return it is never null.
                myrec.IDCanvass_ordine = myrec_ricerca.IDCanvass_ordine;
                myrec.ProgCanvass_ordine = myrec_ricerca.ProgCanvass_ordine;
                // Null strings from the search row are turned into empty strings field by field.
                // This lets later code compare these fields with literals such as "S" or ""
                // without a null check. Fields assigned without the ?: guard, such as Descrizione,
                // can still be null.
                myrec.CodSconto2 = myrec_ricerca.CODICEVUOTO==null ? "" : myrec_ricerca.CODICEVUOTO;  
                // UnitaDefault takes UMStandard as it is, with no null normalization.
                myrec.UnitaDefault = myrec_ricerca.UMStandard;
                // canvass_appl receives the same normalized value that IDCanvass_ordine gets on
                // the next lines.
                myrec.canvass_appl = myrec_ricerca.IDCanvass_ordine == null ? "" : myrec_ricerca.IDCanvass_ordine;
                myrec.codice_sconto = myrec_ricerca.CodSconto1 == null ? "" : myrec_ricerca.CodSconto1;
                myrec.IDCanvass_ordine = myrec_ricerca.IDCanvass_ordine == null ? "" : myrec_ricerca.IDCanvass_ordine;
                myrec.Disponibilita = myrec_ricerca.ettolitri;
                myrec.FlagTiposco = myrec_ricerca.FlagTiposco==null ? "" : myrec_ricerca.FlagTiposco;
                myrec.CategoriaBorsellino = myrec_ricerca.CategoriaBorsellino;
                myrec.ArticoloPrenotazione = myrec_ricerca.ArticoloPrenotazione==null ? "" : myrec_ricerca.ArticoloPrenotazione;
            myrec.CodiceMacro = myrec_ricerca.Macroreparto == null ? "" : myrec_ricerca.Macroreparto;
            // Costo and Descrizione are copied as they are; no later step in this method changes
            // them.
            myrec.Costo = myrec_ricerca.costo;
                myrec.Descrizione = myrec_ricerca.Descrizione;
                myrec.FlagPubbl = myrec_ricerca.FlagPubbl==null ? "" : myrec_ricerca.FlagPubbl;
                // Giacenza is copied only when TentataVendita is set; otherwise the record keeps
                // its incoming stock value untouched.
                if (Cl_Applicazione.TentataVendita)
                {
                    myrec.Giacenza = myrec_ricerca.Giacenza;
                }

                // FLAG_SPECIALE starts empty. Only the special-price branch and the _BA branch
                // below copy it from the search row, and some company-specific steps force it to
                // "S". Its value decides whether the group stage considers all six groups or only
                // GRUPPO_6, and whether the second group pass runs at all.
                myrec.FLAG_SPECIALE = "";
                myrec.OmaggioOk = myrec_ricerca.OmaggioOk == null ? "" :myrec_ricerca.OmaggioOk;
                // Price family selection. A nonzero special price wins. Otherwise a zero
                // PREZZORIFERIMENTO_RICERCA falls back to the _BA columns, and a nonzero one uses
                // the _RICERCA reference columns. For example, special 0 with reference 0 takes
                // the _BA branch, while special 0 with reference 12.5 takes the last branch.
                if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
            {
                    // Only this branch writes PrezzoSpeciale, and it leaves the PrezzoRiferimento
                    // fields untouched. Every later PrezzoSpeciale != 0 test therefore treats the
                    // record as special-priced from here on.
                    myrec.PrezzoSpeciale = myrec_ricerca.PREZZOSPECIALE_RICERCA;
                    myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1SPECIALE_RICERCA;
                    myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2SPECIALE_RICERCA;
                    myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3SPECIALE_RICERCA;
                    myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4SPECIALE_RICERCA;
                    // QtaVenSpeciale is filled from the OmaggiQ column and QtaOmaSpeciale from the
                    // OmaggiV column. The group blocks below use a similar pairing: QtaVen comes
                    // from OMAGGIQ1_n and QtaOma from SCONTOQ1_n.
                    myrec.QtaVenSpeciale = myrec_ricerca.OmaggiQSPECIALE_RICERCA;
                    myrec.QtaOmaSpeciale = myrec_ricerca.OmaggiVSPECIALE_RICERCA;
                    // Set to 1 as a marker. The icon step later replaces it with a drawable id
                    // whenever PrezzoSpeciale is nonzero, and the second group pass only tests it
                    // for nonzero.
                    myrec.AListinoSpeciale = 1;
                    myrec.Flagscontomerce = myrec_ricerca.Flagscontomerce;
                    myrec.PREZZOMINIMO = myrec_ricerca.PRMINIMOSPECIALE;
                    myrec.FLAG_SPECIALE = myrec_ricerca.FLAG_SPECIALE;
                    // For one company tag found in Cl_Applicazione.Societa, a positive first
                    // special discount forces FLAG_SPECIALE to "S". The match is a substring test
                    // on the upper-cased name. The "S" sends the group stage to its GRUPPO_6-only
                    // branch and also skips the second group pass.
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0)
                    {
                        if (myrec.ScontoP1Speciale > 0)
                        {
                            myrec.FLAG_SPECIALE = "S";
                        }
                    }
                    // FLAG_SPECIALE_RIF is copied in the special and _BA branches but not in the
                    // _RICERCA branch, where it keeps the record's incoming value.
                    myrec.FLAG_SPECIALE_RIF = myrec_ricerca.FLAG_SPECIALE_RIF;
                }
                else if (myrec_ricerca.PREZZORIFERIMENTO_RICERCA==0)
                {
                    // The _BA columns supply the price, discounts 1 to 4, the two quantities,
                    // Flagscontomerce and PREZZOMINIMO. Flagscontomerce is copied raw here,
                    // without the "1"/"2" to "S" mapping that the group stage applies.
                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_BA;
                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_BA;
                    myrec.ScontoP2Riferimento = 0;
                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2RIFERIMENTO_BA;
                    myrec.ScontoP3Riferimento = 0;
                    myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3RIFERIMENTO_BA;
                    myrec.ScontoP4Riferimento = 0;
                    myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4RIFERIMENTO_BA;
                    myrec.QtaVenRiferimento = myrec_ricerca.OmaggiQRIFERIMENTO_BA;
                    myrec.QtaOmaRiferimento = myrec_ricerca.OmaggiVRIFERIMENTO_BA;
                    myrec.Flagscontomerce = myrec_ricerca.FlagscontomerceRIFERIMENTO_BA;
                    // PREZZOMINIMO is read from the column that matches the chosen family:
                    // PRMINIMOSPECIALE, PRMINIMOBASE or PRMINIMORIFERIMENTO.
                    myrec.PREZZOMINIMO = myrec_ricerca.PRMINIMOBASE;
                    myrec.FLAG_SPECIALE = myrec_ricerca.FLAG_SPECIALE;
                    myrec.FLAG_SPECIALE_RIF = myrec_ricerca.FLAG_SPECIALE_RIF;
                }
                else
                {
                    // Reference branch, taken only when PREZZORIFERIMENTO_RICERCA is nonzero.
                    // Unlike the _BA branch it leaves FLAG_SPECIALE empty, so for these records
                    // the full six-group chain below always runs.
                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_RICERCA;
                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_RICERCA;
                    myrec.ScontoP2Riferimento = 0;
                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2RIFERIMENTO_RICERCA;
                    myrec.ScontoP3Riferimento = 0;
                    myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA;
                    myrec.ScontoP4Riferimento = 0;
                    myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA;
                    myrec.QtaVenRiferimento = myrec_ricerca.OmaggiQRIFERIMENTO_RICERCA;
                    myrec.QtaOmaRiferimento = myrec_ricerca.OmaggiVRIFERIMENTO_RICERCA;
                    // Flagscontomerce here comes raw from FlagscontomerceRIFERIMENTO_RICERCA. It
                    // is normalized only if a group applies further down.
                    myrec.Flagscontomerce = myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA;
                    myrec.PREZZOMINIMO = myrec_ricerca.PRMINIMORIFERIMENTO;
                    // With InterfacciaM2 set, the client-level Cl_Cliente.Sconto1 fills the first
                    // reference discount only when the search row gave none. For example, Sconto1
                    // 5 with ScontoP1Riferimento 0 yields 5, while a row value of 3 stays 3.
                    if (Cl_Applicazione.InterfacciaM2)
                    {
                        if (Cl_Cliente.Sconto1>0 && myrec.ScontoP1Riferimento==0)
                        {
                            myrec.ScontoP1Riferimento = Cl_Cliente.Sconto1;
                        }
                    }
                }
                // Group discount stage. When FLAG_SPECIALE is not "S", the first non-null of
                // GRUPPO_1 through GRUPPO_6 supplies its SCONTOP1..4, OMAGGIQ1, SCONTOQ1 and
                // FlagScontoMerce columns. Lower-numbered groups take precedence and the rest are
                // ignored. Within a group, PrezzoSpeciale decides whether the values go into the
                // Speciale or the Riferimento fields.
                if (myrec.FLAG_SPECIALE != "S")
                {
                    // Any exception raised while mapping the group columns is caught and
                    // discarded. Fields assigned before the exception keep their new values, and
                    // the method continues with the next stage.
                    try
                    {
                    if (myrec_ricerca.GRUPPO_1!=null)
                    {
                            // Group 1 on a special-priced record also sets FLAG_SPECIALE to "S".
                            // That makes the second group pass further down skip this record.
                            if (myrec.PrezzoSpeciale != 0)
                            {
                               
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_1;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_1;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_1;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_1;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_1;
                                myrec.FLAG_SPECIALE = "S";
                            }
                            else
                            {
                                // Reference counterpart of group 1: the same columns land in the
                                // Riferimento fields when the record has no special price.
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                                string r = myrec.ScontoP1Riferimento.ToString();
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_1;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_1;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_1;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_1;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_1;
                                // For one company tag, applying group 1 to the reference fields
                                // still marks the record with FLAG_SPECIALE "S". The same rule
                                // appears in groups 2 and 3.
                                if (Cl_Applicazione.Societa.ToUpper().IndexOf("BADI") >= 0)
                                {
                                    myrec.FLAG_SPECIALE = "S";
                                }
                                // For another company tag, when GRUPPO_4 is also present, the
                                // first reference discount comes from group 4 while discounts 2 to
                                // 4 stay from group 1.
                                if (myrec_ricerca.GRUPPO_4 != null && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA")>=0)
                                {
                                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                                }
                            }
                            // A null FlagScontoMerce_1 becomes "N", and the codes "1" and "2" are
                            // both collapsed to "S". Any other value, for example "0", is kept as
                            // it is. Every group in both branches repeats this mapping with its
                            // own column.
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_1 == null ? "N" : myrec_ricerca.FlagScontoMerce_1;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                        else 
                            if (myrec_ricerca.GRUPPO_2 != null)
                        {
                            // Reached only when GRUPPO_1 is null. Each later group in the chain is
                            // likewise reached only when every lower-numbered group is null.
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                // Like group 1, group 2 on a special-priced record sets
                                // FLAG_SPECIALE to "S"; the assignment with the group-2 column is
                                // the one that remains in ScontoP1Speciale.
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_2;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_2;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_2;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_2;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_2;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_2;
                                myrec.FLAG_SPECIALE = "S";
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_2;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_2;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_2;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_2;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_2;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_2;
                                // The same company-tag marking as in group 1 is applied here, only
                                // on the reference side.
                                if (Cl_Applicazione.Societa.ToUpper().IndexOf("BADI") >= 0)
                                {
                                    myrec.FLAG_SPECIALE = "S";
                                }
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_2 == null ? "N" : myrec_ricerca.FlagScontoMerce_2;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                        else if (myrec_ricerca.GRUPPO_3 != null)
                        {
                            // Groups 3 to 6 on special-priced records leave FLAG_SPECIALE as it
                            // was. Apart from the company-tag case in group 3, such records
                            // therefore stay eligible for the second group pass, which can rewrite
                            // the same fields.
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_3;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_3;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_3;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_3;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_3;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_3;
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3;
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3;
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_3;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_3;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_3;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_3;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_3;
                            }
                            // In group 3 the company-tag rule sits outside the price-family
                            // choice, so it marks FLAG_SPECIALE "S" for special and reference
                            // records alike.
                            if (Cl_Applicazione.Societa.ToUpper().IndexOf("BADI") >= 0)
                            {
                                myrec.FLAG_SPECIALE = "S";
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_3 == null ? "N" : myrec_ricerca.FlagScontoMerce_3;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                        else if (myrec_ricerca.GRUPPO_4 != null)
                        {
                            // Group 4 maps its _4 columns the same way: special discounts when
                            // PrezzoSpeciale is nonzero, reference discounts otherwise.
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_4;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_4;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_4;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_4;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_4;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_4;
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_4;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_4;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_4;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_4;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_4;
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_4 == null ? "N" : myrec_ricerca.FlagScontoMerce_4;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                        else if (myrec_ricerca.GRUPPO_5 != null)
                        {
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_5;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_5;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_5;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_5;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_5;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_5;
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_5;
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_5;
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_5;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_5;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_5;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_5;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_5;
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_5 == null ? "N" : myrec_ricerca.FlagScontoMerce_5;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                        else if (myrec_ricerca.GRUPPO_6 != null)
                        {
                            // Group 6 is the last candidate. If all six GRUPPO fields are null, no
                            // group columns are copied and the values from the price-family step
                            // remain.
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_6;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_6;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_6;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_6;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_6;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_6;
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6;
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6;
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_6;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_6;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_6;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_6;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_6;
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_6 == null ? "N" : myrec_ricerca.FlagScontoMerce_6;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                    }
                    catch { } 
                }
                else
                {
                        // When FLAG_SPECIALE is already "S", only GRUPPO_6 is consulted and groups
                        // 1 to 5 are ignored even if present. This branch has no try block, so an
                        // exception raised here propagates to the caller.
                        if (myrec_ricerca.GRUPPO_6 != null)
                        {
                            if (myrec.PrezzoSpeciale != 0)
                            {
                                // The column mapping for GRUPPO_6 is the same as in the six-group
                                // chain; only FLAG_SPECIALE is left unchanged here.
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_6;
                                myrec.ScontoP2Speciale = 0;
                                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_6;
                                myrec.ScontoP3Speciale = 0;
                                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_6;
                                myrec.ScontoP4Speciale = 0;
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_6;
                                myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_6;
                                myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_6;
                            }
                            else
                            {
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6;
                                myrec.ScontoP2Riferimento = 0;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_6;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_6;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_6;
                                myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_6;
                                myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_6;
                            }
                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_6 == null ? "N" : myrec_ricerca.FlagScontoMerce_6;
                            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                            {
                                myrec.Flagscontomerce = "S";
                            }
                        }
                }



            // Configuration-specific discount adjustment, applied only when the current sale
            // document Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc is one of the seven types listed.
            // Other document types leave the discounts as the group stage set them.
            if (Cl_Applicazione.Brabero)
                {
                    if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO 
                        || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DIFF 
                        || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.NC 
                        || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ORD))
                    {

                        // scl1..scl3 carry the first three discounts of the active family into the
                        // by-reference lookup below and bring the adjusted values back. The fourth
                        // discount is not part of this exchange and is never touched by this
                        // block.
                        double scl1 = 0;
                        double scl2 = 0;
                        double scl3 = 0;
                        if (myrec.PrezzoSpeciale != 0)
                        {
                            // Nonzero Ge_Sconto values override. Ge_Sconto_1 goes into the second
                            // discount and Ge_Sconto_2 into the third. Ge_Sconto_3 also goes into
                            // the third, but only when the first discount is zero, and then it
                            // wins over Ge_Sconto_2. Example: P1 0 with Ge 2/3/4 gives P2 2 and P3
                            // 4; with P1 10 it gives P2 2 and P3 3.
                            if (myrec_ricerca.Ge_Sconto_1 != 0)
                            {
                                myrec.ScontoP2Speciale = myrec_ricerca.Ge_Sconto_1;
                            }
                            if (myrec_ricerca.Ge_Sconto_2 != 0)
                            {
                                myrec.ScontoP3Speciale = myrec_ricerca.Ge_Sconto_2;
                            }
                            // The zero test reads ScontoP1Speciale as the group stage left it,
                            // before the lookup below can change it.
                            if (myrec.ScontoP1Speciale==0 && myrec_ricerca.Ge_Sconto_3 != 0)
                            {
                                myrec.ScontoP3Speciale = myrec_ricerca.Ge_Sconto_3;
                            }
                        // The scl values are read after the overrides, so the lookup starts from
                        // the Ge_Sconto-adjusted discounts.
                        scl1 = myrec.ScontoP1Speciale; //listino speciale
                        scl2 = myrec.ScontoP2Speciale;
                            scl3 = myrec.ScontoP3Speciale;
                        }
                        else
                        {
                            // The same overrides are applied to the reference fields when the
                            // record has no special price.
                            if (myrec_ricerca.Ge_Sconto_1 != 0)
                            {
                                myrec.ScontoP2Riferimento = myrec_ricerca.Ge_Sconto_1;
                            }
                            if (myrec_ricerca.Ge_Sconto_2 != 0)
                            {
                                myrec.ScontoP3Riferimento = myrec_ricerca.Ge_Sconto_2;
                            }
                            if (myrec.ScontoP1Riferimento == 0 && myrec_ricerca.Ge_Sconto_3 != 0)
                            {
                                myrec.ScontoP3Riferimento = myrec_ricerca.Ge_Sconto_3;
                            }
                        scl1 = myrec.ScontoP1Riferimento; //listino base
                        scl2 = myrec.ScontoP2Riferimento;
                            scl3 = myrec.ScontoP3Riferimento;
                        }

                    // The Cl_Applicazione routine receives the three discounts by reference. It
                    // also gets the client's ClienteFatturazione, Gruppo and Sottogruppo and the
                    // row's Categoria, LineaStat, SottolineaStat and Codice. Whatever it leaves in
                    // scl1..scl3 is written back unconditionally.
                    Cl_Applicazione.Ritorna_Sconti_Brabero(ref scl1, ref scl2, ref scl3, Cl_Cliente.ClienteFatturazione,
                                            Cl_Cliente.Gruppo, Cl_Cliente.Sottogruppo, myrec_ricerca.Categoria,
                                            myrec_ricerca.LineaStat, myrec_ricerca.SottolineaStat, myrec_ricerca.Codice);
                    // The family is re-tested with the same PrezzoSpeciale condition as above, so
                    // the results return to the fields they were read from.
                    if (myrec.PrezzoSpeciale != 0)
                    {
                        myrec.ScontoP1Speciale = scl1;
                        myrec.ScontoP2Speciale = scl2;
                        myrec.ScontoP3Speciale = scl3;
                    }
                    else
                    {
                        myrec.ScontoP1Riferimento = scl1;
                        myrec.ScontoP2Riferimento = scl2;
                        myrec.ScontoP3Riferimento = scl3;
                    }


                }
                }


                // Four parallel sets of fields (no suffix, then suffixes 2, 3 and 4) are copied
                // one-to-one from the search row. In each set, only UnitaVendita and UvOma are
                // null-normalized.
                myrec.DataAcquisto = myrec_ricerca.DataAcquisto;
            myrec.QtaVenduta = myrec_ricerca.QtaVenduta;
                myrec.UnitaVendita = myrec_ricerca.UnitaVendita==null ? "" : myrec_ricerca.UnitaVendita;
            myrec.Prezzo = myrec_ricerca.Prezzo;
                myrec.ScontoP1 =  myrec_ricerca.ScontoP1;
                myrec.ScontoP2 = myrec_ricerca.ScontoP2;
                myrec.ScontoP3 = myrec_ricerca.ScontoP3;
                myrec.ScontoP4 = myrec_ricerca.ScontoP4;
                myrec.ScontoP5 = myrec_ricerca.ScontoP5;
                myrec.Omaggi = myrec_ricerca.Omaggi;
                myrec.UvOma = myrec_ricerca.UvOma==null ? "" : myrec_ricerca.UvOma;
            myrec.DataAcquisto2 = myrec_ricerca.DataAcquisto2;
            myrec.QtaVenduta2 = myrec_ricerca.QtaVenduta2;
                myrec.UnitaVendita2 = myrec_ricerca.UnitaVendita2 == null ? "" : myrec_ricerca.UnitaVendita2;
            myrec.Prezzo2 = myrec_ricerca.Prezzo2;
                myrec.ScontoP12 = myrec_ricerca.ScontoP12;
                myrec.ScontoP22 = myrec_ricerca.ScontoP22;
                myrec.ScontoP32 = myrec_ricerca.ScontoP32;
                myrec.ScontoP42 = myrec_ricerca.ScontoP42;
                myrec.ScontoP52 = myrec_ricerca.ScontoP52;
                myrec.Omaggi2 = myrec_ricerca.Omaggi2;
                myrec.UvOma2 = myrec_ricerca.UvOma2 == null ? "" : myrec_ricerca.UvOma2;   
            myrec.DataAcquisto3 = myrec_ricerca.DataAcquisto3;
            myrec.QtaVenduta3 = myrec_ricerca.QtaVenduta3;
                myrec.UnitaVendita3 = myrec_ricerca.UnitaVendita3 == null ? "" : myrec_ricerca.UnitaVendita3;
            myrec.Prezzo3 = myrec_ricerca.Prezzo3;
                myrec.ScontoP13 = myrec_ricerca.ScontoP13;
                myrec.ScontoP23 = myrec_ricerca.ScontoP23;
                myrec.ScontoP33 = myrec_ricerca.ScontoP33;
                myrec.ScontoP43 = myrec_ricerca.ScontoP43;
                myrec.ScontoP53 = myrec_ricerca.ScontoP53;
                myrec.Omaggi3 = myrec_ricerca.Omaggi3;
                myrec.UvOma3 = myrec_ricerca.UvOma3 == null ? "" : myrec_ricerca.UvOma3;   
                myrec.DataAcquisto4 = myrec_ricerca.DataAcquisto4;
            myrec.QtaVenduta4 = myrec_ricerca.QtaVenduta4;
                myrec.UnitaVendita4 = myrec_ricerca.UnitaVendita4 == null ? "" : myrec_ricerca.UnitaVendita4;
            myrec.Prezzo4 = myrec_ricerca.Prezzo4;
                myrec.ScontoP14 = myrec_ricerca.ScontoP14;
                myrec.ScontoP24 = myrec_ricerca.ScontoP24;
                myrec.ScontoP34 = myrec_ricerca.ScontoP34;
                myrec.ScontoP44 = myrec_ricerca.ScontoP44;
                myrec.ScontoP54 = myrec_ricerca.ScontoP54;
                myrec.Omaggi4 = myrec_ricerca.Omaggi4;
                myrec.UvOma4 = myrec_ricerca.UvOma4 == null ? "" : myrec_ricerca.UvOma4;
                // soglia_oma is set only when a Cl_Ordine.myList_Prodotti_OmaCanvass entry has the
                // same Codice and matches the client. Because && binds tighter than ||, an entry
                // matches in any of these cases: its Canale_tes equals the client's CodiceCanale;
                // it has no channel and names the client; it has no client and names
                // Listino_Speciale; it names Listino_Riferimento; or its Listino_tes is empty. The
                // first match in list order wins, and otherwise soglia_oma keeps its incoming
                // value.
                if (Cl_Ordine.myList_Prodotti_OmaCanvass.Count > 0 && Cl_Ordine.myList_Prodotti_OmaCanvass.Where(ee => (ee.Codice == myrec.Codice) &&
                     ((ee.Canale_tes == Cl_Cliente.CodiceCanale) || ((ee.Canale_tes == "") && (ee.Cliente_tes == Cl_Cliente.Codice))
                  || ((ee.Cliente_tes == "") && (ee.Listino_tes == Cl_Cliente.Listino_Speciale) || (ee.Listino_tes == Cl_Cliente.Listino_Riferimento) || ee.Listino_tes == ""))).Count() > 0)
                {
                    // The Count() > 0 test above guarantees that this First() finds an entry, so
                    // the null comparison always holds and the assignment below runs.
                    if (Cl_Ordine.myList_Prodotti_OmaCanvass.Where(ee => (ee.Codice == myrec.Codice) &&
                        ((ee.Canale_tes == Cl_Cliente.CodiceCanale) || ((ee.Canale_tes == "") && (ee.Cliente_tes == Cl_Cliente.Codice))
                     || ((ee.Cliente_tes == "") && (ee.Listino_tes == Cl_Cliente.Listino_Speciale) || (ee.Listino_tes == Cl_Cliente.Listino_Riferimento) || ee.Listino_tes == ""))).First() != null)
                    {
                        myrec.soglia_oma = Cl_Ordine.myList_Prodotti_OmaCanvass.Where(ee => (ee.Codice == myrec.Codice) &&
                        ((ee.Canale_tes == Cl_Cliente.CodiceCanale) || ((ee.Canale_tes == "") && (ee.Cliente_tes == Cl_Cliente.Codice))
                     || ((ee.Cliente_tes == "") && (ee.Listino_tes == Cl_Cliente.Listino_Speciale) || (ee.Listino_tes == Cl_Cliente.Listino_Riferimento) || ee.Listino_tes == ""))).First().soglia_oma;
                    }
                }

                // CategoriaBorsellino is copied again from the same column as at the start, so its
                // value does not change here.
                myrec.CategoriaBorsellino = myrec_ricerca.CategoriaBorsellino;
                myrec.Scontoborsellino = myrec_ricerca.Scontoborsellino;
                myrec.Omaggiborsellino = myrec_ricerca.Omaggiborsellino;
                myrec.ConsFatturato = myrec_ricerca.ConsFatturato;
                myrec.ConsOmaggi = myrec_ricerca.ConsOmaggi;
                myrec.ConsFatturato_old = myrec_ricerca.ConsFatturato_old;
                myrec.ConsOmaggi_old = myrec_ricerca.ConsOmaggi_old;
                // IDCanvass_ordine is normalized once more from the same source, so its value does
                // not change either.
                myrec.IDCanvass_ordine = myrec_ricerca.IDCanvass_ordine == null ? "" : myrec_ricerca.IDCanvass_ordine;
                // The icon fields hold Android drawable resource ids. InOfferta gets the offer
                // icon only when QtaVenRiferimento is nonzero and is never cleared here.
                if (myrec.QtaVenRiferimento != 0)
                {
                    myrec.InOfferta = Resource.Drawable.offerta_card;
                }
                // AListinoSpeciale switches from its 0/1 marker to the drawable id whenever
                // PrezzoSpeciale is nonzero. That includes a special price the record carried in
                // rather than one taken from this row. The second group pass below tests this
                // field, not PrezzoSpeciale.
                if (myrec.PrezzoSpeciale != 0)
                {
                    myrec.AListinoSpeciale = Resource.Drawable.prezzo_speciale;
                }
                // The catalogue file is looked up under the public DCIM directory, in the
                // Cl_Applicazione.spath_catalogo subfolder, named after the article code with one
                // or two .pdf extensions. For code A12 it checks A12.pdf and A12.pdf.pdf.
                stringa = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();
                if (File.Exists(System.IO.Path.Combine(stringa, Cl_Applicazione.spath_catalogo, myrec.Codice + ".pdf")) || File.Exists(System.IO.Path.Combine(stringa, Cl_Applicazione.spath_catalogo, myrec.Codice + ".pdf" + ".pdf")))
                {
                    // Foto_Prodotto is set only when one of the two files exists; a missing file
                    // leaves the incoming value in place.
                    myrec.Foto_Prodotto = Resource.Drawable.foto_prodotto;
                }
                // IDCanvass is normalized to empty like the other string fields; qtaminima_canvass
                // is copied as it is.
                myrec.IDCanvass= myrec_ricerca.IDCanvass == null? "":  myrec_ricerca.IDCanvass;
                myrec.qtaminima_canvass = myrec_ricerca.qtaminima_canvass;
                // For the three configurations tested here the second group pass is skipped
                // entirely; every other configuration runs it.
                if (Cl_Applicazione.Zalterel || Cl_Applicazione.Tipo_Azienda == "VALDATEC" || Cl_Applicazione.Zenletra)
                {

                }
                else
                {

                    // Second group pass. It runs after the configuration-specific adjustment above
                    // and overwrites discounts 1 to 4 and the QtaVen/QtaOma values of the records
                    // it touches. It picks the family by AListinoSpeciale, not by PrezzoSpeciale,
                    // and leaves Flagscontomerce and FLAG_SPECIALE alone. Records already marked
                    // "S" are skipped, including those from groups 1 and 2 on special prices and
                    // the company-tag cases.
                    if (myrec.FLAG_SPECIALE != "S")
                    {
                            // As in the first pass, any exception while mapping the group columns
                            // is discarded, and the fields assigned so far keep their values.
                            try
                            {
                                if (myrec_ricerca.GRUPPO_1 != null)
                                {
                                    // AListinoSpeciale is nonzero here when the special-price
                                    // branch set it to 1 or the icon step replaced it with the
                                    // drawable id.
                                    if (myrec.AListinoSpeciale != 0)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_1;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_1;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_1;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_1;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_1;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_1;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_1;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_1;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_1;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_1;
                                        // This is the same group-4 override of the first reference
                                        // discount, for the same company tag, as in the first
                                        // pass.
                                        if (myrec_ricerca.GRUPPO_4 != null && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA")>=0)
                                        {
                                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                                        }
                                }
                                }
                                else
                                    if (myrec_ricerca.GRUPPO_2 != null)
                                {
                                    // Unlike the first pass, no group in this pass applies a
                                    // company-tag rule or changes FLAG_SPECIALE.
                                    if (myrec.AListinoSpeciale != 0)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_2;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_2;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_2;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_2;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_2;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_2;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_2;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_2;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_2;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_2;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_2;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_2;
                                    }
                                }
                                else if (myrec_ricerca.GRUPPO_3 != null)
                                {
                                    if (myrec.AListinoSpeciale != 0)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_3;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_3;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_3;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_3;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_3;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_3;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_3;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_3;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_3;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_3;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_3;
                                    }
                                }
                                else if (myrec_ricerca.GRUPPO_4 != null)
                                {
                                    if (myrec.AListinoSpeciale != 0)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_4;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_4;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_4;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_4;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_4;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_4;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_4;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_4;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_4;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_4;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_4;
                                    }
                                }
                                else if (myrec_ricerca.GRUPPO_5 != null)
                                {
                                    if (myrec.AListinoSpeciale != 0)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_5;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_5;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_5;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_5;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_5;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_5;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_5;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_5;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_5;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_5;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_5;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_5;
                                    }
                                }
                                else if (myrec_ricerca.GRUPPO_6 != null)
                                {
                                    // Group 6 tests the marker the other way round but maps the
                                    // same columns: zero selects the reference fields and nonzero
                                    // the special fields.
                                    if (myrec.AListinoSpeciale == 0)
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_6;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_6;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_6;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_6;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_6;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_6;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_6;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_6;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_6;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_6;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_6;
                                    }
                                }
                            }
                            catch { }
                    }
                }
                // Promo stage, run only for two company tags in Societa. Up to four queries join
                // PROMO_LISTA_ARTICOLI with PROMO_TESTA through the class-level mycommand2, and
                // each reads only its first row. The first pair looks for MAGGIORAZIONE promos and
                // the second pair for any other promo type. In each pair, the wildcard query runs
                // only when the client-specific query found nothing.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR")>=0)
                {
                  // trovato records whether the current pair's first query found a row, and it
                  // decides whether that pair's wildcard fallback runs.
                  SqliteDataReader myreadertmp;
                bool trovato = false;
                // Parameters are cleared first because mycommand2 is a class-level command whose
                // bindings may remain from an earlier use. They are bound once here and reused by
                // all four queries.
                mycommand2.Parameters.Clear();
                mycommand2.Parameters.AddWithValue("@codice", myrec.Codice);
                mycommand2.Parameters.AddWithValue("@cliente_fatt", Cl_Cliente.ClienteFatturazione.Trim());
                // The three client parameters differ in trimming. For a billing client " C1 " they
                // are "C1", "C1" and " C1 ". For a billing client of "  ", @cliente_fatt is empty
                // and @cliente_testa falls back to Cl_Cliente.Codice. @cliente_attivo stays "  ",
                // because it compares the untrimmed value with "".
                mycommand2.Parameters.AddWithValue("@cliente_testa", Cl_Cliente.ClienteFatturazione.Trim() != "" ? Cl_Cliente.ClienteFatturazione.Trim() : Cl_Cliente.Codice);
                mycommand2.Parameters.AddWithValue("@cliente_attivo", Cl_Cliente.ClienteFatturazione != "" ? Cl_Cliente.ClienteFatturazione : Cl_Cliente.Codice);
                // First query: MAGGIORAZIONE promos that list this article and whose code appears
                // among the promos active for the trimmed billing client in Promo_Attive_Cliente.
                mycommand2.CommandText = "SELECT PROMO_LISTA_ARTICOLI.*,PROMO_TESTA.* FROM  PROMO_LISTA_ARTICOLI inner join PROMO_TESTA on (PROMO_LISTA_ARTICOLI.CodicePromo=PROMO_TESTA.CODICEPROMO ) " +
                    "where TIPOPROMO='MAGGIORAZIONE' " +
                    " and Codicearticolo=@codice and " +
                    " PROMO_LISTA_ARTICOLI.[CodicePromo]  in " +
                    " (select codicepromo from Promo_Attive_Cliente where trim(CodiceCliente) =@cliente_fatt  )";
                myreadertmp = mycommand2.ExecuteReader();
                // A row found sets trovato and IDCanvassArticolo even when nothing else is applied
                // afterwards. When several rows match, only the first one returned is used.
                if (myreadertmp.Read())
                {
                    myrec.IDCanvassArticolo = myreadertmp["CODICEPROMO"] == DBNull.Value ? "": myreadertmp["CODICEPROMO"].ToString();
                    trovato = true;
                    if (myreadertmp["TRATTAMENTO"] != DBNull.Value)
                    {
                        if (myreadertmp["TRATTAMENTO"].ToString() != "")
                        {
                            // A positive PERCMAGGIORAZIONE clears IDCanvassArticolo again and
                            // raises the price by that percentage, reference price first. For
                            // example, 10.00 with 5 becomes 10 + 10 * 5 / 100 = 10.50.
                            // PrezzoSpeciale is raised only when PrezzoRiferimento is zero.
                            if (Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) > 0)
                            {
                                myrec.IDCanvassArticolo = "";
                                if (myrec.PrezzoRiferimento != 0)
                                {
                                    myrec.PrezzoRiferimento = myrec.PrezzoRiferimento + ((myrec.PrezzoRiferimento * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                }
                                else
                                    if (myrec.PrezzoSpeciale != 0)
                                {
                                    myrec.PrezzoSpeciale = myrec.PrezzoSpeciale + ((myrec.PrezzoSpeciale * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                }
                            }
                            
                        }
                    }
                }
                myreadertmp.Close();
                if (!trovato) { 
                    // Wildcard fallback: the same MAGGIORAZIONE lookup for this article,
                    // restricted to ClienteCodice '*', without checking the client's active
                    // promos. It reuses the @codice binding from above.
                    mycommand2.CommandText = "SELECT PROMO_LISTA_ARTICOLI.*,PROMO_TESTA.* FROM  PROMO_LISTA_ARTICOLI inner join PROMO_TESTA on (PROMO_LISTA_ARTICOLI.CodicePromo=PROMO_TESTA.CODICEPROMO ) where TIPOPROMO='MAGGIORAZIONE' " +
                        " and Codicearticolo=@codice and ClienteCodice='*' ";
                    myreadertmp = mycommand2.ExecuteReader();
                    if (myreadertmp.Read())
                    {
                        myrec.IDCanvassArticolo = myreadertmp["CODICEPROMO"] == DBNull.Value ? "" : myreadertmp["CODICEPROMO"].ToString();
                        trovato = true;
                        if (myreadertmp["TRATTAMENTO"] != DBNull.Value)
                        {
                            if (myreadertmp["TRATTAMENTO"].ToString() != "")
                            {
                                if (Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) > 0)
                                {
                                    myrec.IDCanvassArticolo = "";
                                    if (myrec.PrezzoRiferimento != 0)
                                    {
                                        myrec.PrezzoRiferimento = myrec.PrezzoRiferimento + ((myrec.PrezzoRiferimento * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                    }
                                    else
                                        if (myrec.PrezzoSpeciale != 0)
                                    {
                                        myrec.PrezzoSpeciale = myrec.PrezzoSpeciale + ((myrec.PrezzoSpeciale * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                    }
                                }
                                
                            }
                        }
                    }
                }
                myreadertmp.Close();
                    // trovato is reset so the second pair of queries does not depend on whether a
                    // MAGGIORAZIONE promo was found. A markup from above and a discount or price
                    // from below can therefore both apply to the same record.
                    trovato = false;
                    // Third query: promos of any type other than MAGGIORAZIONE for this article
                    // whose PROMO_TESTA ClienteCodice, trimmed, equals @cliente_testa. There is no
                    // check against Promo_Attive_Cliente.
                    mycommand2.CommandText = "SELECT PROMO_LISTA_ARTICOLI.*,PROMO_TESTA.* FROM  PROMO_LISTA_ARTICOLI inner join PROMO_TESTA on (PROMO_LISTA_ARTICOLI.CodicePromo=PROMO_TESTA.CODICEPROMO ) where TIPOPROMO<>'MAGGIORAZIONE' " +
                    " and  Codicearticolo=@codice and " +
                    "     trim(PROMO_TESTA.ClienteCodice) =@cliente_testa   ";
                    myreadertmp = mycommand2.ExecuteReader();
                if (myreadertmp.Read())
                {
                    myrec.IDCanvassArticolo = myreadertmp["CODICEPROMO"] == DBNull.Value ? "" : myreadertmp["CODICEPROMO"].ToString();
                    trovato = true;
                    if (myreadertmp["TRATTAMENTO"] != DBNull.Value)
                    {
                        if (myreadertmp["TRATTAMENTO"].ToString() != "")
                        {
                            // In these promos a positive PERCMAGGIORAZIONE still takes precedence:
                            // it applies the same markup as above and skips the SCONTO and PREZZO
                            // handling.
                            if (Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) > 0)
                            {
                                myrec.IDCanvassArticolo = "";
                                if (myrec.PrezzoRiferimento != 0)
                                {
                                    myrec.PrezzoRiferimento = myrec.PrezzoRiferimento + ((myrec.PrezzoRiferimento * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                }
                                else
                                    if (myrec.PrezzoSpeciale != 0)
                                {
                                    myrec.PrezzoSpeciale = myrec.PrezzoSpeciale + ((myrec.PrezzoSpeciale * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                }
                            }
                            else
                            {
                                // For SCONTO promos, TRATTAMENTO SOSTITUISCI replaces the first
                                // three discounts of the active family with PERCSCONTO,
                                // PERCSCONTO2 and PERCSCONTO3. AGGIUNGI keeps the first discount
                                // and writes only the second and third. Any other TRATTAMENTO
                                // value changes nothing.
                                if (myreadertmp["TIPOPromo"].ToString() == "SCONTO")
                                {
                                    if (myreadertmp["PROMOASCELTA"].ToString() != "S")
                                    {
                                        if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                        {
                                            if (myrec.PrezzoRiferimento != 0)
                                            {
                                                myrec.ScontoP1Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());

                                            }
                                            else if (myrec.PrezzoSpeciale != 0)
                                            {
                                                myrec.ScontoP1Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());
                                            }
                                        }
                                        else if (myreadertmp["TRATTAMENTO"].ToString() == "AGGIUNGI")
                                        {
                                            if (myrec.PrezzoRiferimento != 0)
                                            {
                                                myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());

                                            }
                                            else if (myrec.PrezzoSpeciale != 0)
                                            {
                                                myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());
                                            }
                                        }
                                       
                                    }
                                    else
                                    {
                                        // With PROMOASCELTA "S", SOSTITUISCI behaves exactly as in
                                        // the non-"S" case.
                                        if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                        {
                                            if (myrec.PrezzoRiferimento != 0)
                                            {
                                                myrec.ScontoP1Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());

                                            }
                                            else if (myrec.PrezzoSpeciale != 0)
                                            {
                                                myrec.ScontoP1Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());
                                            }
                                        }
                                        else if (myreadertmp["TRATTAMENTO"].ToString() == "AGGIUNGI")
                                        {
                                            // With PROMOASCELTA "S", AGGIUNGI takes discounts 2
                                            // and 3 from PERCSCONTO and PERCSCONTO2, one column
                                            // earlier than the non-"S" case. For example,
                                            // PERCSCONTO 5 and PERCSCONTO2 3 give a second
                                            // discount of 5 and a third of 3.
                                            if (myrec.PrezzoRiferimento != 0)
                                            {
                                                myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());

                                            }
                                            else if (myrec.PrezzoSpeciale != 0)
                                            {
                                                myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                            }
                                        }
                                        
                                    }
                                }
                                else if (myreadertmp["TIPOPromo"].ToString() == "PREZZO")
                                {
                                    // PREZZO promos set the active price to PREZZOPROMO only when
                                    // PROMOASCELTA is not "S". With SOSTITUISCI, discounts 1 to 3
                                    // of that family are also zeroed while the fourth is left as
                                    // it is. With PROMOASCELTA "S", a PREZZO promo in this query
                                    // changes nothing.
                                    if (myreadertmp["PROMOASCELTA"].ToString() != "S")
                                    {
                                        if (myrec.PrezzoRiferimento != 0)
                                        {
                                            // The price is replaced outright, not adjusted: a
                                            // reference price raised to 10.50 by a markup becomes
                                            // 9 under a PREZZOPROMO of 9.
                                            myrec.PrezzoRiferimento = Convert.ToDouble(myreadertmp["PREZZOPROMO"].ToString());

                                            if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                            {
                                                myrec.ScontoP1Riferimento = 0;
                                                myrec.ScontoP2Riferimento = 0;
                                                myrec.ScontoP3Riferimento = 0;
                                            }
                                        }
                                        else if (myrec.PrezzoSpeciale != 0)
                                        {
                                            myrec.PrezzoSpeciale = Convert.ToDouble(myreadertmp["PREZZOPROMO"].ToString());
                                            if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                            {
                                                myrec.ScontoP1Speciale = 0;
                                                myrec.ScontoP2Speciale = 0;
                                                myrec.ScontoP3Speciale = 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                            
                    }
                }
                myreadertmp.Close();
                // Fourth query, run only when the third found nothing: promos other than
                // MAGGIORAZIONE with ClienteCodice '*'. Each must either be active for
                // @cliente_attivo or not appear in Promo_Attive_Cliente at all.
                if (!trovato)
                    {
                    mycommand2.CommandText = "SELECT PROMO_LISTA_ARTICOLI.*,PROMO_TESTA.* FROM  PROMO_LISTA_ARTICOLI inner join PROMO_TESTA on (PROMO_LISTA_ARTICOLI.CodicePromo=PROMO_TESTA.CODICEPROMO ) where TIPOPROMO<>'MAGGIORAZIONE' " +
                    " and Codicearticolo=@codice and ClienteCodice='*'  " +
                    " and  " +
                    " (PROMO_LISTA_ARTICOLI.CodicePromo   in ( " +
                    " select codicepromo from Promo_Attive_Cliente  where codicecliente = @cliente_attivo or codicecliente =@cliente_attivo) " +
                    " or ( PROMO_LISTA_ARTICOLI.CodicePromo   not in (select codicepromo from Promo_Attive_Cliente)) )";
                        myreadertmp = mycommand2.ExecuteReader();
                        if (myreadertmp.Read())
                        {
                            // This query also requires the record's QtaOrdinata to reach
                            // Quantitaminima. QtaOrdinata 10 against Quantitaminima 12 skips the
                            // row, leaving trovato false and IDCanvassArticolo untouched, while 12
                            // or more applies it.
                            if (myrec.QtaOrdinata >= Convert.ToDouble(myreadertmp["Quantitaminima"].ToString()))
                            {
                                myrec.IDCanvassArticolo = myreadertmp["CODICEPROMO"] == DBNull.Value ? "" : myreadertmp["CODICEPROMO"].ToString();
                                trovato = true;
                                if (myreadertmp["TRATTAMENTO"] != DBNull.Value)
                                {
                                    if (myreadertmp["TRATTAMENTO"].ToString() != "")
                                    {
                                        if (Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) > 0)
                                        {
                                            myrec.IDCanvassArticolo = "";
                                            if (myrec.PrezzoRiferimento != 0)
                                            {
                                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento + ((myrec.PrezzoRiferimento * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                            }
                                            else
                                                if (myrec.PrezzoSpeciale != 0)
                                            {
                                                myrec.PrezzoSpeciale = myrec.PrezzoSpeciale + ((myrec.PrezzoSpeciale * Convert.ToDouble(myreadertmp["PERCMAGGIORAZIONE"].ToString()) / 100));
                                            }
                                        }
                                        else
                                        {
                                            // SCONTO handling here differs from the third query in
                                            // two ways. In the non-"S" case, AGGIUNGI reads
                                            // PERCSCONTO and PERCSCONTO2. When PROMOASCELTA is
                                            // "S", only SOSTITUISCI has an effect.
                                            if (myreadertmp["TIPOPromo"].ToString() == "SCONTO")
                                            {
                                                if (myreadertmp["PROMOASCELTA"].ToString() != "S")
                                                {
                                                    if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                                    {
                                                        if (myrec.PrezzoRiferimento != 0)
                                                        {
                                                            myrec.ScontoP1Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                            myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());

                                                        }
                                                        else if (myrec.PrezzoSpeciale != 0)
                                                        {
                                                            myrec.ScontoP1Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                            myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());
                                                        }
                                                    }
                                                    if (myreadertmp["TRATTAMENTO"].ToString() == "AGGIUNGI")
                                                    {
                                                        if (myrec.PrezzoRiferimento != 0)
                                                        {
                                                            myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());

                                                        }
                                                        else if (myrec.PrezzoSpeciale != 0)
                                                        {
                                                            myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                                    {
                                                        if (myrec.PrezzoRiferimento != 0)
                                                        {
                                                            myrec.ScontoP1Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP2Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                            myrec.ScontoP3Riferimento = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());

                                                        }
                                                        else if (myrec.PrezzoSpeciale != 0)
                                                        {
                                                            myrec.ScontoP1Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO"].ToString());
                                                            myrec.ScontoP2Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO2"].ToString());
                                                            myrec.ScontoP3Speciale = Convert.ToDouble(myreadertmp["PERCSCONTO3"].ToString());
                                                        }
                                                    }
                                                }
                                            }
                                            else if (myreadertmp["TIPOPromo"].ToString() == "PREZZO")
                                            {
                                                // For PREZZO promos, IDCanvassArticolo is
                                                // overwritten with the TIPOPromo text itself,
                                                // replacing the promo code stored above.
                                                myrec.IDCanvassArticolo = myreadertmp["TIPOPromo"].ToString();
                                                if (myreadertmp["PROMOASCELTA"].ToString() != "S")
                                                {
                                                    if (myrec.PrezzoRiferimento != 0)
                                                    {
                                                        myrec.PrezzoRiferimento = Convert.ToDouble(myreadertmp["PREZZOPROMO"].ToString());
                                                    }
                                                    else if (myrec.PrezzoSpeciale != 0)
                                                    {
                                                        myrec.PrezzoSpeciale = Convert.ToDouble(myreadertmp["PREZZOPROMO"].ToString());
                                                    }
                                                // The SOSTITUISCI reset sits inside the PROMOASCELTA
                                                // check. The family is re-tested after the price
                                                // change, so a PREZZOPROMO of 0 makes
                                                // PrezzoRiferimento 0. In that case, when
                                                // PrezzoSpeciale is nonzero, the Speciale discounts
                                                // are the ones zeroed.
                                                if (myreadertmp["TRATTAMENTO"].ToString() == "SOSTITUISCI")
                                                {
                                                    if (myrec.PrezzoRiferimento != 0)
                                                    {
                                                        myrec.ScontoP1Riferimento = 0;
                                                        myrec.ScontoP2Riferimento = 0;
                                                        myrec.ScontoP3Riferimento = 0;
                                                    }
                                                    else if (myrec.PrezzoSpeciale != 0)
                                                    {
                                                        myrec.ScontoP1Speciale = 0;
                                                        myrec.ScontoP2Speciale = 0;
                                                        myrec.ScontoP3Speciale = 0;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                // Closes the reader from the last query executed, then clears the bindings so the
                // next use of mycommand2 starts with none.
                myreadertmp.Close();
                mycommand2.Parameters.Clear();
            }
        // With Prezzimovimentato set, a nonzero Prezzo copied from the search row replaces the
        // active price. This runs after the promo stage, so it overrides any markup or
        // PREZZOPROMO. A zero Prezzo leaves prices as they are.
        if (Cl_Applicazione.Prezzimovimentato && myrec.Prezzo != 0)
        {
            if (myrec.PrezzoSpeciale != 0)
            {
                // Example: a row Prezzo of 8.20 on a record with PrezzoSpeciale 7.90 sets
                // PrezzoSpeciale to 8.20 and leaves PrezzoRiferimento alone.
                myrec.PrezzoSpeciale = myrec.Prezzo;
            }
            else
            {
                myrec.PrezzoRiferimento = myrec.Prezzo;
            }
        }
        // When this configuration flag is set, Sottolinea is filled from CodSconto2. The article
        // is then looked up in the client's Listino_Riferimento through the class-level mycommand,
        // reading only the first row.
        if (Cl_Applicazione.Watt_Desktop )
                {
                myrec.Sottolinea = myrec_ricerca.CodSconto2 == null ? "" :  myrec_ricerca.CodSconto2;
                    // mycommand is a separate command from the promo stage's one. Its parameters
                    // are cleared before and after this lookup so no binding carries over between
                    // uses.
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@listino", Cl_Cliente.Listino_Riferimento);
                    mycommand.Parameters.AddWithValue("@codice", myrec.Codice);
                    mycommand.CommandText = "select * from listino where codice= @listino  and codicearticolo=@codice";
                    SqliteDataReader myreader2 = mycommand.ExecuteReader();
                    // Without a matching listino row, the reference price stays as computed so
                    // far.
                    if (myreader2.Read())
                    {
                        if (myreader2["Flagnetto"].ToString() == "S")
                        {
                            // A Flagnetto of "S" divides PrezzoRiferimento by (100 + IVA) / 100 in
                            // decimal arithmetic, rounded to 5 places with Math.Round's default
                            // midpoint-to-even rule. For example, 122 with IVA 22 becomes 100 *
                            // 122 / 122 = 100. PrezzoSpeciale is never converted here.
                            myrec.PrezzoRiferimento = Convert.ToDouble(Math.Round(100 * Convert.ToDecimal(myrec.PrezzoRiferimento) / (100 + Convert.ToDecimal(myrec.IVA)), 5));
                        }
                    }
                    myreader2.Close();
                    mycommand.Parameters.Clear();
                 }
            // With Scontimovimentato set, discounts from the search row replace the first three of
            // the active family, but only when ScontoP1 is nonzero. A row with ScontoP1 0 and
            // ScontoP2 5 copies nothing. This step runs last, so it overrides group, configuration
            // and promo discounts.
            if (Cl_Applicazione.Scontimovimentato) {
                if (myrec_ricerca.ScontoP1 != 0)
                {
                    // The family is chosen by PrezzoSpeciale as it stands now, after the promo and
                    // Prezzimovimentato steps may have changed it.
                    if (myrec.PrezzoSpeciale!=0)
                    {
                        myrec.ScontoP1Speciale = myrec_ricerca.ScontoP1;
                        myrec.ScontoP2Speciale = myrec_ricerca.ScontoP2;
                        myrec.ScontoP3Speciale = myrec_ricerca.ScontoP3;
                    }
                    else
                    {
                        myrec.ScontoP1Riferimento = myrec_ricerca.ScontoP1;
                        myrec.ScontoP2Riferimento = myrec_ricerca.ScontoP2;
                        myrec.ScontoP3Riferimento = myrec_ricerca.ScontoP3;
                    }
                }
            }
        }
    }
}
