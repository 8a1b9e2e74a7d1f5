/*
 * Computes order totals from the in-memory order rows, counts a customer's open ledger entries in
 * SQLite, empties a temporary header table, applies cascaded discounts to a price, checks ordered
 * and gift quantities against the current canvass, and computes and checks borsellino consumption
 * for an article. Most methods read static state of this partial class: order rows, the canvass
 * lists selected by IDCanvass and ProgCanvass, myList_Borsellino and item_articolo. They also read
 * settings on Cl_Applicazione and Cl_Cliente. The database methods share MyDatabase.mycommand, so
 * each one sets its own CommandText before running it. Verifica_Borsellino calls
 * Calcola_Borsellino itself when borsellino values are not passed in dynamically.
 */
using System;
using Mono.Data.Sqlite;
using System.Linq;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {
        /// <summary>
        /// /Calcolo totali ordine
        /// </summary>
        /// <param name="Totimp">totale imponibile</param>
        /// <param name="TotIva">totale IVA</param>
        /// <param name="Totale"> Totale </param>
        /// <param name="TotCorr">Totale corrispettivo</param>
        /// <param name="TotFat">Totale Fattura</param>
        /// <param name="Totpezzi">Totale Pezzi</param>
        /// <param name="TotCau">Totale Cauzioni</param>
        /// <param name="Totcosto">Totale Costi </param>
        public static void Calcola_Totali_Ordine(ref double Totimp, ref double TotIva, ref double Totale, ref double TotCorr, ref double TotFat, ref int Totpezzi, ref double TotCau, ref double Totcosto, ref double totimp_margine,ref double totsconti)
        {
            Totimp = 0;
            TotIva = 0;
            Totale = 0;
            TotCorr = 0;
            TotFat = 0;
            Totpezzi = 0;
            TotCau = 0;
            // The gift VAT is declared outside the loop. When RivalsaOmaggi is false it stays 0
            // for every row. When it is true it is reassigned on each row, so no value carries
            // over from one row to the next.
            double qtaomaggio = 0;
            totimp_margine = 0;
            double ivaomaggio2 = 0;
            TOTSCONTI = 0;
            SCONTIPROMO = 0;
            totsconti = 0;

            if (myCollection_Righe_Ordine != null)
            {
                for (int i = 0; i <= myCollection_Righe_Ordine.Count - 1; i++)
                {
                    // Gift quantity for the row. It is forced to 0 for CAR documents, and also
                    // when consignee management is on and the document was generated, so gifts
                    // then add no VAT, pieces or cost.
                    qtaomaggio = myCollection_Righe_Ordine[i].Riga_Articolo.QtaOmaggio;

                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR || (Cl_Applicazione.Gestioneconsegnatari && Cl_Applicazione.Obj_vendita.DocumentoGenerato))
                    {
                        qtaomaggio = 0;
                    }
                    Totimp = Totimp + myCollection_Righe_Ordine[i].Imponibile;
                    // Rows whose Costo is -1 still count in Totimp but are left out of the margin
                    // base.
                    if (myCollection_Righe_Ordine[i].Riga_Articolo.Costo != -1)
                    {
                        totimp_margine = totimp_margine + myCollection_Righe_Ordine[i].Imponibile;
                    }
                    if (Cl_Applicazione.RivalsaOmaggi)
                    {
                        // VAT on gifts is the gift quantity times the applied price times the
                        // rate, divided by 100. Example: 2 gifts at 5.00 with IVA 22 gives
                        // 2*5*22/100 = 2.20, added to TotIva.
                        ivaomaggio2 = qtaomaggio * (myCollection_Righe_Ordine[i].Riga_Articolo.PrezzoApplicato * myCollection_Righe_Ordine[i].Riga_Articolo.IVA) / 100;
                    }
                    // Row VAT is Imponibile*IVA/100. Example: 100 at 22 gives 22. Totale is a
                    // running value rebuilt on every row, and it is overwritten after the loop
                    // when the fiscal regime is not "01".
                    TotIva = TotIva + ivaomaggio2 + (myCollection_Righe_Ordine[i].Imponibile * myCollection_Righe_Ordine[i].Riga_Articolo.IVA / 100);
                    Totale = Totimp + TotIva;
                    // Rows with tipo_fat "F" go to the invoice total and all others to the receipt
                    // total. VAT is included in either one only when Regimefiscale is "01";
                    // otherwise both hold net amounts.
                    if (myCollection_Righe_Ordine[i].Riga_Articolo.tipo_fat == "F")
                    {
                        TotFat = TotFat + myCollection_Righe_Ordine[i].Imponibile + myCollection_Righe_Ordine[i].Imponibile * (Cl_Cliente.Regimefiscale == "01" ? myCollection_Righe_Ordine[i].Riga_Articolo.IVA : 0) / 100;
                    }
                    else
                    {
                        TotCorr = TotCorr +
                                  myCollection_Righe_Ordine[i].Imponibile + myCollection_Righe_Ordine[i].Imponibile * (Cl_Cliente.Regimefiscale == "01" ? myCollection_Righe_Ordine[i].Riga_Articolo.IVA : 0) / 100;
                    }
                    // Pieces are (ordered + gift quantity) times the conversion factor picked by
                    // the unit code U, C or K. Any other code adds no pieces and no cost. Example:
                    // 2.5 cartons with QxcC 6 gives 15 pieces.
                    if (myCollection_Righe_Ordine[i].Riga_Articolo.UVOrdinata == "U")
                    {
                        Totpezzi = Totpezzi + Convert.ToInt32((myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcM);
                        if (myCollection_Righe_Ordine[i].Riga_Articolo.Costo > 0)
                        {
                            // Here only the quantity sum is rounded to an integer before it is
                            // multiplied by the factor and the cost. Convert.ToInt32 rounds halves
                            // to even, so 1.5 becomes 2 and 2.5 also becomes 2. Only rows with a
                            // positive cost add to Totcosto.
                            Totcosto = Totcosto + Convert.ToInt32(myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcM * myCollection_Righe_Ordine[i].Riga_Articolo.Costo;
                        }
                    }
                    else if (myCollection_Righe_Ordine[i].Riga_Articolo.UVOrdinata == "C")
                    {
                        Totpezzi = Totpezzi + Convert.ToInt32((myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcC);
                        if (myCollection_Righe_Ordine[i].Riga_Articolo.Costo > 0)
                        {
                            Totcosto = Totcosto + Convert.ToInt32(myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcC * myCollection_Righe_Ordine[i].Riga_Articolo.Costo;
                        }
                    }
                    else if (myCollection_Righe_Ordine[i].Riga_Articolo.UVOrdinata == "K")
                    {
                        Totpezzi = Totpezzi + Convert.ToInt32((myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcK);
                        if (myCollection_Righe_Ordine[i].Riga_Articolo.Costo > 0)
                        {
                            Totcosto = Totcosto + Convert.ToInt32(myCollection_Righe_Ordine[i].Riga_Articolo.QtaOrdinata + qtaomaggio) * myCollection_Righe_Ordine[i].Riga_Articolo.QxcK * myCollection_Righe_Ordine[i].Riga_Articolo.Costo;
                        }
                    }
                    // Deposits and per-row discount totals are summed for every row, whatever its
                    // unit code.
                    TotCau = TotCau + myCollection_Righe_Ordine[i].Cauzione;
                    totsconti = totsconti + myCollection_Righe_Ordine[i].Riga_Articolo.TOTSCONTI;
                }
            }
            // Outside fiscal regime "01", VAT is dropped and the total equals the taxable amount.
            if (!(Cl_Cliente.Regimefiscale == "01"))
            {
                TotIva = 0;
                Totale = Totimp;
            }
            // Class-level totals are rounded to 2 decimals, with halves rounded away from zero.
            // Totale_Cauzioni uses the default Decimal.Round, which rounds halves to even, so
            // 0.125 becomes 0.12 rather than 0.13.
            Totale_imponibile = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(Totimp), 2, MidpointRounding.AwayFromZero));
            Totale_iva = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(TotIva), 2, MidpointRounding.AwayFromZero));
            Totale_Ordine = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(Totimp + TotIva), 2, MidpointRounding.AwayFromZero));
            Totale_Cauzioni = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(TotCau), 2));
            totpezziuv1 = Totpezzi;
        }


        /// <summary>
        /// Counts the customer's entries that have a positive amount and a positive remainder after
        /// the three collections. A null customer code is sent as an empty string. Parameters are
        /// cleared before and after the query because the command object is shared.
        /// </summary>
        public static int f_totpartite(string scodicecliente)
        {
            int tot = 0;
            MyDatabase.mycommand.CommandText = "Select count(*) as tot from partite where importo >0 and (importo-incasso1-incasso2-incasso3)>0 and cliente=@cliente ";
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@cliente", scodicecliente ?? "");
            SqliteDataReader cursore = MyDatabase.mycommand.ExecuteReader();
            if (cursore.Read())
            {
                // count(*) always returns one row. A NULL value is read as 0.
                tot = cursore["tot"] == DBNull.Value ? 0 : Convert.ToInt32(cursore["tot"].ToString());
            }
            cursore.Close();
            MyDatabase.mycommand.Parameters.Clear();
            return tot;
        }

        /// <summary>
        /// Deletes every row of TEMP_Testata_Ordine, using the shared command with no parameters.
        /// </summary>
        public static void Pulisci_TMP()
        {
            MyDatabase.mycommand.CommandText = "DELETE FROM TEMP_Testata_Ordine";
            MyDatabase.mycommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Applies discounts in cascade, each one on the price already reduced. Each type flag "P"
        /// means a percentage, and anything else means an amount subtracted. Example: price 100
        /// with sc1 10% gives 90, then sc2 5% gives 85.5.
        /// </summary>
        public static double F_PrNetto(double pr, double sc1, double sc2, double sc3, double sc4, double sc5, string Tiposco5)
        {
            double prnetto = 0;
            prnetto = pr;
            if (Cl_Applicazione.Tiposco1 == "P")
            {
                prnetto = prnetto - (prnetto * sc1 / 100);
            }
            else
            {
                prnetto = prnetto - sc1;
            }

            // With Brabero set, a single formula is used: sc2 is a percentage, while sc3 and sc4
            // are added to it and divided by 100. sc5 is not applied in this branch. Example: 90
            // with sc2=10 and sc3=5 gives 90-(900+5)/100 = 80.95.
            if (Cl_Applicazione.Brabero)
            {
                prnetto = prnetto - ((prnetto * sc2 + sc3 + sc4) / 100);
            }
            else
            {

                if (Cl_Applicazione.Tiposco2 == "P")
                {
                    prnetto = prnetto - (prnetto * sc2 / 100);
                }
                else
                {
                    prnetto = prnetto - sc2;
                }
                if (Cl_Applicazione.Tiposco3 == "P")
                {
                    prnetto = prnetto - (prnetto * sc3 / 100);
                }
                else
                {
                    prnetto = prnetto - sc3;
                }
                if (Cl_Applicazione.Tiposco4 == "P")
                {
                    prnetto = prnetto - (prnetto * sc4 / 100);
                }
                else
                {
                    prnetto = prnetto - sc4;
                }
                // Unlike the other flags, sc5 is an amount when Tiposco5 is "F" and a percentage
                // for any other value.
                if (Tiposco5 == "F")
                {
                    prnetto = prnetto - sc5;
                }
                else
                {
                    prnetto = prnetto - (prnetto * sc5 / 100);
                }
            }
            return prnetto;
        }

        /// <summary>
        /// Checks the order against the current canvass header, found by IDCanvass and ProgCanvass;
        /// First() throws if no header matches. sFisse selects the mode: "N" means free quantities,
        /// while "S" and "F" require fixed multiples. The method returns whether the rules are met
        /// and sets the ordered total iqta, the gift total iqtaoma, superatioma and the message
        /// smes. verifica_omaggi turns on the exact gift checks.
        /// </summary>
        public static bool Verifica_Canvass_Raggiunto(ref double iqta, ref double iqtaoma, ref bool superatioma, string sFisse, ref string smes, bool verifica_omaggi)
        {
            iqta = 0;
            iqtaoma = 0;
            bool verifica_pass = true;
            double minimo_max_oma = 0;
            int moltiplicatore = 0;
            superatioma = false;
            smes = "";
            int soglia_oma = 1;
            bool multifunzione = false;
            int controlla_multi = 0;
            int controlla_multi_oma = 0;
            int conta_gruppo = 0;
            //VERIFICA SE LE QTA ORDINATE SUPERANO UN EVENTUALE SOGLIA
            foreach (IxteNia.DefinizioneTipi.TableArticoli_Canvass acart in lista_det_canvass)
            {
                // First pass: only real article rows are summed, to get a first multiplier from
                // the header Soglia when the mode is not "N". Example: 25 ordered with Soglia 10
                // gives 2.
                if (acart.Articolo != "")
                {
                    iqta = iqta + acart.qtaord;
                }
            }
            if (lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia > 0)
            {
                if (sFisse != "N")
                {
                    moltiplicatore = Convert.ToInt32(decimal.Truncate(Convert.ToDecimal(iqta / lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)));
                }
            }
            //FINE VERIFICA
            iqta = 0;
            // Second pass: iqta is recomputed over every row, including rows with no article.
            // multifunzione marks that some article has its own minimum.
            foreach (IxteNia.DefinizioneTipi.TableArticoli_Canvass acart in lista_det_canvass)
            {
                if (acart.qtaminima > 0 && acart.Articolo != "")
                {
                    multifunzione = true;
                }
                // Any article below its own minimum fails the check. In mode "S", each article
                // that meets its minimum overwrites the multiplier, so the last such row sets it.
                // Example: 7 ordered with a minimum of 3 gives 2.
                if (acart.qtaord < acart.qtaminima && (acart.qtaminima > 0) && (acart.Articolo != ""))
                {
                    verifica_pass = false;
                }
                else if ((acart.qtaminima > 0 && acart.Articolo != "") && sFisse == "S")
                {
                    moltiplicatore = Convert.ToInt32(decimal.Truncate(Convert.ToDecimal(acart.qtaord / acart.qtaminima)));
                }

                iqta = iqta + acart.qtaord;
                // A row with no article but with a minimum acts as an overall minimum. The last
                // such row wins.
                if (acart.Articolo == "" && acart.qtaminima > 0)
                {
                    minimo_max_oma = acart.qtaminima;
                }
            }
            // When an overall minimum exists, it replaces the per-article result entirely, so an
            // article short of its own minimum can still pass.
            if (minimo_max_oma > 0)
            {
                verifica_pass = iqta >= minimo_max_oma;
                if (verifica_pass && sFisse == "S")
                {
                    moltiplicatore = Convert.ToInt32(decimal.Truncate(Convert.ToDecimal(iqta / minimo_max_oma)));
                }

            }
            //INIZIO GESTIONE EVENTUALE SOGLIA
            if (verifica_pass)
            {
                // With a Soglia in mode "F", the total must be an exact multiple: the truncated
                // quotient must equal the real quotient. 20/10 passes and 25/10 fails.
                if (lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia > 0 && sFisse == "F")
                {
                    verifica_pass = decimal.Truncate(Convert.ToDecimal(iqta) / Convert.ToDecimal(lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)) == Convert.ToDecimal(iqta / lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia);
                }
                else if (iqta < lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)
                {
                    verifica_pass = false;
                }
                //VERIFICA CHE LA SOGLIA SIA UGUGLIANZA E CHE QQUELLE ORDINATA DEVONO ESSRE UGUALIANZA DI SOGLIA
                else if (lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia > 0)
                {
                    if (moltiplicatore > decimal.Truncate(Convert.ToDecimal(iqta / lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)) && multifunzione)
                    {
                        moltiplicatore = Convert.ToInt32(decimal.Truncate(Convert.ToDecimal(iqta / lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)));
                    }
                    if (sFisse != "N" && !multifunzione)
                    {
                        moltiplicatore = Convert.ToInt32(decimal.Truncate(Convert.ToDecimal(iqta / lista_tes_canvass.Where(ee => ee.ID == IDCanvass && ee.PROGRESSIVO == ProgCanvass).First().Soglia)));
                    }
                }
            }

            //FINE GESTIONE EVENTUALE SOGLIA

            //GESTIONE MINIMO MASSIMO OMAGGIO
            minimo_max_oma = 0;
            // A check that passes with a multiplier of 0 is raised to 1, so the gift limits below
            // allow one multiple.
            if (verifica_pass && moltiplicatore == 0)
            {
                moltiplicatore = 1;
            }
            if (verifica_pass == false)
            {
                smes = "Quantità minime non raggiunte";
            }
            // After a pass, multifunzione is reset and then set again in the gift loop, from gift
            // rows that have a Soglia_oma.
            if (verifica_pass)
            {
                multifunzione = false;
            }

            // The gift loop sums several quantities. controlla_multi covers articles that have a
            // Soglia_oma and a nonzero minimum. controlla_multi_oma covers articles with a zero
            // minimum. iqtaoma covers every row, and conta_gruppo covers grouped articles.
            // soglia_oma comes from the last article row.
            foreach (IxteNia.DefinizioneTipi.TableArticoli_Canvass adet in lista_detoma_canvass)
            {
                if (adet.Soglia_oma > 0 && adet.Articolo != "")
                {
                    multifunzione = true;
                    if (adet.qtaminima != 0)
                    {
                        controlla_multi = controlla_multi + Convert.ToInt32(adet.qtaord);
                    }
                }
                if (adet.Articolo != "")
                {
                    soglia_oma = Convert.ToInt32(adet.Soglia_oma);
                    if (adet.qtaminima == 0)
                    {
                        controlla_multi_oma = controlla_multi_oma + Convert.ToInt32(adet.qtaord);
                    }
                }
                // A gift above its minimum times the multiplier marks the gifts as exceeded.
                // Example: minimum 1 and multiplier 2 with 3 ordered is exceeded.
                if (adet.qtaord > adet.qtaminima * moltiplicatore && (adet.qtaminima > 0) && (adet.Articolo != ""))
                {
                    superatioma = true;
                    smes = "Superate quatità in omaggio";
                }
                iqtaoma = iqtaoma + adet.qtaord;
                if (adet.qtaord > adet.qtaminima * moltiplicatore && (adet.qtaminima > 0) && (adet.Articolo != ""))
                {
                    superatioma = true;
                }
                // A gift row with no article and a minimum sets a group cap.
                if (adet.qtaminima > 0 && adet.Articolo == "")
                {
                    minimo_max_oma = adet.qtaminima;

                }
                if (adet.DescrizioneGruppo.Trim() != "" && adet.Articolo.Trim() != "")
                {
                    conta_gruppo = conta_gruppo + Convert.ToInt32(adet.qtaord);
                }


            }

            // A gift threshold of 0 is treated as 1, so the product with the multiplier below is
            // never 0 because of it.
            if (soglia_oma == 0)
            {
                soglia_oma = 1;
            }

            // A group cap replaces the earlier exceeded flag with this comparison. Example: cap 2
            // and multiplier 3 with 7 grouped gifts is exceeded.
            if (minimo_max_oma > 0 & verifica_pass)
            {
                superatioma = conta_gruppo > minimo_max_oma * moltiplicatore;
            }
            // SE NO RAGGIUNTA QTA MINIMA E CANVASS NON RAGGIUNTO

            if (minimo_max_oma == 0 & verifica_pass & !multifunzione)
            {
                superatioma = iqtaoma > moltiplicatore * soglia_oma;
            }



            // SE NO RAGGIUNTA QTA MINIMA E CANVASS NON RAGGIUNTO
            if (superatioma)
            {
                verifica_pass = false;
            }

            // In the fixed modes, every ordered article must reach its minimum times the
            // multiplier. The first shortfall stops the scan.
            if (verifica_pass && sFisse != "N")
            {
                foreach (IxteNia.DefinizioneTipi.TableArticoli_Canvass acan in lista_det_canvass)
                {
                    if ((acan.qtaord < (acan.qtaminima * moltiplicatore)) && (acan.qtaminima > 0) && (acan.Articolo != ""))
                    {
                        smes = "Verificare le quantità fisse previste";
                        verifica_pass = false;
                        break;
                    }
                }
            }

            // With gift checks on, every gift article with a minimum must equal exactly its
            // minimum times the multiplier.
            if (verifica_pass & verifica_omaggi && sFisse != "N")
            {
                foreach (IxteNia.DefinizioneTipi.TableArticoli_Canvass adet in lista_detoma_canvass)
                {
                    if (adet.qtaord != adet.qtaminima * moltiplicatore && adet.qtaminima > 0 && adet.Articolo != "")
                    {
                        smes = "Verificare le quantità fisse previste";
                        verifica_pass = false;
                        break;
                    }

                }
            }
            if (verifica_omaggi)
            {
                // In mode "S", any gifts ordered must total exactly the multiplier times the gift
                // threshold. Example: multiplier 2 and threshold 3 requires 6.
                if (verifica_pass && sFisse == "S" && lista_detoma_canvass.Count > 0 && iqtaoma != moltiplicatore * soglia_oma && iqtaoma > 0)
                {
                    smes = "Verificare le quantità omaggio";
                    verifica_pass = false;
                }

                // In mode "F" with threshold gift rows, the zero-minimum gifts must equal
                // multiplier*soglia_oma minus controlla_multi. Example: 2*5-4 requires 6.
                if (verifica_pass && sFisse == "F" && multifunzione && lista_detoma_canvass.Count > 0 && controlla_multi != 0 && controlla_multi_oma != moltiplicatore * soglia_oma - controlla_multi)
                {
                    smes = "Verificare le quantità omaggio";
                    verifica_pass = false;
                }

            }

            // When the company name contains this string, the same mode "F" check runs even
            // without verifica_omaggi and even when controlla_multi is 0.
            if (Cl_Applicazione.Societa.Trim().ToUpper().IndexOf("PELROVAN") >= 0)
            {
                if (verifica_pass && sFisse == "F" && multifunzione && lista_detoma_canvass.Count > 0 && controlla_multi_oma != moltiplicatore * soglia_oma - controlla_multi)
                {
                    smes = "Verificare le quantità omaggio";
                    verifica_pass = false;
                }

            }


            return verifica_pass;
        }

        //fine metodo canvass

        /// <summary>
        /// Calcola la quantita di borsellino
        /// </summary>
        /// <param name="consfat">quantita di borsellino per fatturato</param>
        /// <param name="consoma">quantita di borsellino per omaggi</param>
        public static void Calcola_Borsellino(ref double consfat, ref double consoma, IxteNia.DefinizioneTipi.TableArticoli item_articolo)
        {
            consfat = 0;
            consoma = 0;
            double prnetto = item_articolo.PrezzoApplicato;

            if (Cl_Applicazione.Tiposco1 == "P")
            {
                prnetto = prnetto - ((prnetto * item_articolo.ScontoP1Applicato) / 100);
            }
            else
            {
                prnetto = prnetto - (item_articolo.ScontoP1Applicato);
            }

            if (Cl_Applicazione.Tiposco2 == "P")
            {
                prnetto = prnetto - ((prnetto * item_articolo.ScontoP2Applicato) / 100);
            }
            else
            {
                prnetto = prnetto - (item_articolo.ScontoP2Applicato);
            }
            if (Cl_Applicazione.Tiposco3 == "P")
            {
                prnetto = prnetto - ((prnetto * item_articolo.ScontoP3Applicato) / 100);
            }
            else
            {
                prnetto = prnetto - (item_articolo.ScontoP3Applicato);
            }
            if (Cl_Applicazione.Tiposco4 == "P")
            {
                consfat = (prnetto * item_articolo.Scontoborsellino) / 100;
            }
            else
            {
                consfat = item_articolo.ScontoP4Applicato;
            }
            // Gift consumption starts from the gross applied price, not the net one.
            consoma = item_articolo.PrezzoApplicato;
            // A QxP of 0 is set to 1 before the division, so it never divides by zero.
            if (item_articolo.QxP == 0)
            {
                item_articolo.QxP = 1;
            }

            consfat = consfat / item_articolo.QxP;
            consoma = consoma / item_articolo.QxP;

            // Excise, CONAI and stamp amounts are added per unit to the gift value only.
            consoma = consoma + item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno;

            // Unit code "U" uses QxcM. Every other code, K included, uses QxcC.
            if (item_articolo.UVOrdinata == "U")
            {
                consfat = consfat * item_articolo.QxcM;
                consoma = consoma * item_articolo.QxcM;
            }
            else
            {
                consfat = consfat * item_articolo.QxcC;
                consoma = consoma * item_articolo.QxcC;
            }

            // Discount consumption scales with the ordered quantity, and gift consumption with
            // Omaggiborsellino. Example: price 10, no discounts, 5% borsellino, QxcM 6 and 2
            // ordered gives 0.5*6*2 = 6.
            consfat = consfat * item_articolo.QtaOrdinata;
            consoma = consoma * item_articolo.Omaggiborsellino;

            //rapportare al peso
            if (item_articolo.FlagPeso == "S")
            {
                consfat = consfat * item_articolo.Pesopezzo;
                consoma = consoma * item_articolo.Pesopezzo;
            }

        }

        /// <summary>
        /// Verifica se borsellino e stato raggiunto
        /// </summary>
        /// <param name="old_fat">fatturato da recuperare perche gia inserito nel file di borsellino</param>
        /// <param name="old_oma">omaggi da recuperare perche gia inserito nel file di borsellino</param>
        /// <param name="consfat">quantita del borsellino</param>
        /// <param name="consoma">quantita del borsellino</param>
        /// <returns>messaggio se il borsellino e stato superato, altrimenti stringa vuota</returns>
        public static string Verifica_Borsellino(double old_fat, double old_oma, double consfat, double consoma)
        {
            double consfatt = 0;
            //verifica se il borsellino presente memoria
            if (myList_Borsellino.Count == 0)
            {
                return "";
            }

            //se any calcoli se no li ricalcolo
            if (!Cl_Applicazione.BorsDinamico)
            {
                consfat = 0;
                consoma = 0;
                Calcola_Borsellino(ref consfat, ref consoma, item_articolo);
            }

            if (consfat <= 0 && consoma <= 0)
            {
                return "";
            }

            // Only budgets matching both the article's and the customer's category are checked.
            // With no match the result is empty.
            if (myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).Count() > 0)
            {
                // A single budget combines discounts and gifts. It takes what was already
                // consumed, removes the amounts previously recorded (old_fat, old_oma and the _OLD
                // fields), then adds the current order spend and the new values. The result is
                // compared to FATTURATO+OMAGGI.
                if (Cl_Applicazione.Borsellinounico)
                {

                    consfatt = myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().CONSFATTURATO;
                    consfatt = consfatt - old_fat;

                    consfatt = consfatt - myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().SPESO_FAT_ORD_OLD;
                    consfatt = consfatt + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().SPESO_FAT_ORD;
                    consfatt = consfatt + consfat;

                    consfatt = consfatt + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().CONSOMAGGI;
                    consfatt = consfatt - old_oma;
                    consfatt = consfatt - myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().SPESO_OMA_ORD_OLD;
                    consfatt = consfatt + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().SPESO_OMA_ORD;
                    consfatt = consfatt + consoma;
                    if (consfatt > myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().FATTURATO + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino && ee.CATCLIENTE == Cl_Cliente.CategoriaBorsellino).First().OMAGGI)
                    {
                        return "Superato borsellino";
                    }
                }
                else
                {
                    // Here the lookups filter on the product category only, so the first row for
                    // that category is used even if its customer category differs.
                    if (consfat > 0)
                    {

                        // Example: 80-5-10+12+8 = 85 against FATTURATO 80 plus an Extrabudget of 0
                        // is exceeded. The Extrabudget margin applies to discounts only, not to
                        // gifts.
                        if (myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().CONSFATTURATO - old_fat - myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_FAT_ORD_OLD + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_FAT_ORD + consfat > myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().FATTURATO + Cl_Applicazione.Extrabudget)
                        {
                            return "Superato borsellino sconti";
                        }
                    }
                    if (consoma > 0)
                    {
                        if (myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().CONSOMAGGI - old_oma - myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_OMA_ORD_OLD + myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().SPESO_OMA_ORD + consoma > myList_Borsellino.Where(ee => ee.CATPRODOTTO == item_articolo.CategoriaBorsellino).First().OMAGGI)
                        {
                            return "Superato borsellino omaggi";
                        }
                    }
                }

            }

            return "";
        }
    }

}
