/*
 * Turns a confirmed canvass into order rows and provides the price, discount and tax arithmetic
 * used for order documents. Registra_Canvass works entirely on static state of the partial class
 * (canvass id and progressive, canvass type, detail lists, search lists and the reusable
 * item_articolo), so those must be filled before it is called. It flags the canvass header, asks
 * MyDatabase to clear the canvass's order rows, writes one row per ordered line and then one per
 * gift line through Registra_Riga, and copies the results onto the matching product in
 * myCollection_Prodotti. The other methods are standalone rounding, discount and VAT helpers plus
 * an entry point that loads a document for a fixed client code.
 */
using System;
using System.Linq;

using IxteNia;
using IxteNia.DefinizioneTipi;
using Newtonsoft.Json;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {
        /// <summary>
        /// Normal lines are written before gift lines; the gift loop reads lista_det_canvass again
        /// to put the ordered quantity on rows that also carry a gift quantity.
        /// </summary>
        public static void Registra_Canvass()
        {
            double qta_ordinata = 0;

            // Only the first header matching both ID and PROGRESSIVO gets Ok = "S"; when none
            // matches, registration still goes ahead.
            if (lista_tes_canvass.Where(rr => rr.ID == IDCanvass && rr.PROGRESSIVO == ProgCanvass).Count() > 0)
			{
                lista_tes_canvass.Where(rr => rr.ID == IDCanvass && rr.PROGRESSIVO == ProgCanvass).First().Ok = "S";
            }
			// Runs before any Registra_Riga call, so the rows written below come after whatever
			// this call removes for the same ID and progressive.
			MyDatabase.pulisci_righe_Ordini_Canvass(IDCanvass, ProgCanvass);
			// Lines with qtaord zero or negative produce no row.
			foreach (TableArticoli_Canvass ee in lista_det_canvass.Where(ee => ee.qtaord > 0))
			{
				// item_articolo is a shared static reused for every line, so any field not set
				// below or by the two fill calls keeps its value from the previous article.
				if (item_articolo == null)
				{
					item_articolo = new TableArticoli();
				}
				item_articolo.Codice = ee.Articolo;
				// An article missing from the search list is skipped silently, although Codice has
				// already been overwritten.
				if (lista_ricerca_articoli_canvass.Where(rc => rc.Codice == ee.Articolo).Count() > 0)
				{
                    // Both fill calls use the first search entry with this code; later duplicates
                    // are ignored.
                    MyDatabase.fill_my_articolo_Griglia(item_articolo, lista_ricerca_articoli_canvass.Where(rc => rc.Codice == ee.Articolo).First());
                    MyDatabase.fill_articolo_Griglia_Totale(item_articolo, lista_ricerca_articoli_canvass.Where(rc => rc.Codice == ee.Articolo).First());

                    item_articolo.IDCanvassArticolo = IDCanvass;
                    item_articolo.ProgCanvassArticolo = ProgCanvass.ToString();
                    item_articolo.QtaOrdinata = ee.qtaord;
					item_articolo.QtaOmaggio = 0;
					item_articolo.IDCanvass = IDCanvass;
					item_articolo.IDCanvass_ordine = IDCanvass;
					item_articolo.canvass_appl = IDCanvass;
					qta_ordinata = ee.qtaord;

					// Pricing depends on sTipo_Canvass; any other type keeps the price and
					// discounts left by the fill calls. Example: type T, prezzo 0, prezzo_Lis
					// 12.5, sconto 10 gives PrezzoApplicato 12.5, slots 1-4 zero and slot 5 at 10.
					if (sTipo_Canvass == "T" || sTipo_Canvass == "K")
					{
						if (ee.prezzo != 0)
						{
                            item_articolo.PrezzoApplicato = ee.prezzo;
						}
						else
						{
                            item_articolo.PrezzoApplicato = ee.prezzo_Lis;
						}
                        item_articolo.ScontoP1Applicato = 0;
                        item_articolo.ScontoP2Applicato = 0;
                        item_articolo.ScontoP3Applicato = 0;
                        item_articolo.ScontoP4Applicato = 0;
                        item_articolo.ScontoP5Applicato = ee.sconto;
					}
					else if (sTipo_Canvass == "S" || sTipo_Canvass == "B" || sTipo_Canvass == "A")
					{
                        item_articolo.PrezzoApplicato = ee.prezzo_Lis;
                        item_articolo.ScontoP1Applicato = 0;
                        item_articolo.ScontoP2Applicato = 0;
						item_articolo.ScontoP3Applicato = 0;
						item_articolo.ScontoP4Applicato = 0;
						item_articolo.ScontoP5Applicato = ee.sconto;
					}
					else if (sTipo_Canvass == "P" || sTipo_Canvass == "M" || sTipo_Canvass == "R")
					{
						// P, M and R keep the list price with its four list discounts and put the
						// canvass discount in slot 5.
						item_articolo.PrezzoApplicato = ee.prezzo_Lis;
                        item_articolo.ScontoP1Applicato = ee.Sco1_Lis;
						item_articolo.ScontoP2Applicato = ee.Sco2_Lis;
						item_articolo.ScontoP3Applicato = ee.Sco3_Lis;
						item_articolo.ScontoP4Applicato = ee.Sco4_Lis;
						item_articolo.ScontoP5Applicato = ee.sconto;


                        // A FLAG_SPECIALE of "S" forces AListinoSpeciale to 1 and also skips the
                        // quantity-discount lookup below.
                        if (item_articolo.AListinoSpeciale != 1 && item_articolo.FLAG_SPECIALE == "S")
						{
							item_articolo.AListinoSpeciale = 1;
                        }

                        if (item_articolo.FLAG_SPECIALE != "S" )
						{

                            // Quantity discounts: the first pair matches the article code, the
                            // second the article's codice_sconto, each trying the client's special
                            // discount code before the ordinary one. When both pairs match, the
                            // group result overwrites the article result. PosizioneScontoQta 4
                            // puts it in slot 4, replacing list discount 4; any other value puts
                            // it in slot 5, replacing the canvass discount. ee.old_qtaven goes in
                            // as the previous quantity and QtaOrdinata as the new one.
                            if (myList_Scontiqta.Where(sq => sq.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && sq.CODICEARTGRU == item_articolo.Codice).Count() > 0)
							{
								double sconto_qta = MyDatabase.F_Imposta_QtaSCQuantita(item_articolo.codice_sconto, item_articolo.Codice, ee.old_qtaven, item_articolo.QtaOrdinata, false);
								if (Cl_Applicazione.PosizioneScontoQta == 4)
								{
									item_articolo.ScontoP4Applicato = sconto_qta;
								}
								else
								{
									item_articolo.ScontoP5Applicato = sconto_qta;
								}

							}
							else if (myList_Scontiqta.Where(sq => sq.CODICECLICAT == Cl_Cliente.CodiceSconto && sq.CODICEARTGRU == item_articolo.Codice).Count() > 0)
							{
								double sconto_qta = MyDatabase.F_Imposta_QtaSCQuantita(item_articolo.codice_sconto, item_articolo.Codice, ee.old_qtaven, item_articolo.QtaOrdinata, false);
								if (Cl_Applicazione.PosizioneScontoQta == 4)
								{
									item_articolo.ScontoP4Applicato = sconto_qta;
								}
								else
								{
									item_articolo.ScontoP5Applicato = sconto_qta;
								}
							}
                            if (myList_Scontiqta.Where(sq => sq.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && sq.CODICEARTGRU == item_articolo.codice_sconto).Count() > 0)
							{
								double sconto_qta = MyDatabase.F_Imposta_QtaSCQuantita(item_articolo.codice_sconto, item_articolo.Codice, ee.old_qtaven, item_articolo.QtaOrdinata, false);
								if (Cl_Applicazione.PosizioneScontoQta == 4)
								{
									item_articolo.ScontoP4Applicato = sconto_qta;
								}
								else
								{
									item_articolo.ScontoP5Applicato = sconto_qta;
								}
								// Only group-level matches also call F_Imposta_TUTTIQtaSCQuantita
								// with the group code and the computed discount.
								MyDatabase.F_Imposta_TUTTIQtaSCQuantita(item_articolo.codice_sconto, sconto_qta);
							}
							else if (myList_Scontiqta.Where(sq => sq.CODICECLICAT == Cl_Cliente.CodiceSconto && sq.CODICEARTGRU == item_articolo.codice_sconto).Count() > 0)
							{
								double sconto_qta = MyDatabase.F_Imposta_QtaSCQuantita(item_articolo.codice_sconto, item_articolo.Codice, ee.old_qtaven, item_articolo.QtaOrdinata, false);
								if (Cl_Applicazione.PosizioneScontoQta == 4)
								{
									item_articolo.ScontoP4Applicato = sconto_qta;
								}
								else
								{
									item_articolo.ScontoP5Applicato = sconto_qta;
								}
								MyDatabase.F_Imposta_TUTTIQtaSCQuantita(item_articolo.codice_sconto, sconto_qta);
							}
						}
					}

					item_articolo.UVOrdinata = item_articolo.UnitaDefault;
                    item_articolo.FlagTiposco = ee.FlagTiposco;
					
                    // Called only after every field above is set on item_articolo.
                    Registra_Riga("");
					// Recording the quantity just registered makes the next run pass it as the
					// previous quantity to the quantity-discount calculation.
					ee.old_qtaven = ee.qtaord;
					// Copies the registered values onto the first product with the same code;
					// nothing happens when the collection is null or has no match, and any
					// exception during the copy is caught and its message discarded.
					if (myCollection_Prodotti != null)
					{
						if (myCollection_Prodotti.Where(aa => aa.Codice == item_articolo.Codice).Count() > 0)
						{
							try
							{
								TableArticoli proddt = myCollection_Prodotti.Where(aa => aa.Codice == item_articolo.Codice).First();
                                proddt.QtaOrdinata = item_articolo.QtaOrdinata;
								proddt.QtaOmaggio = item_articolo.QtaOmaggio;
								qta_ordinata = item_articolo.QtaOrdinata;
								proddt.PrezzoApplicato = item_articolo.PrezzoApplicato;
								proddt.ScontoP1Applicato = item_articolo.ScontoP1Applicato;
								proddt.ScontoP2Applicato = item_articolo.ScontoP2Applicato;
								proddt.ScontoP3Applicato = item_articolo.ScontoP3Applicato;
								proddt.ScontoP4Applicato = item_articolo.ScontoP4Applicato;
								proddt.ScontoP5Applicato = item_articolo.ScontoP5Applicato;
								proddt.CodPromo = item_articolo.CodPromo;
								proddt.UVOrdinata = item_articolo.UVOrdinata;
								proddt.tipo_fat = item_articolo.tipo_fat;
								proddt.IDCanvass = IDCanvass;
							}
							catch (Exception ee1)
							{
								string messaggio = ee1.Message;
							}
						}
					}
                }
			}
            // Gift lines are matched against a separate search list, and the lookup happens before
            // item_articolo is touched, so unmatched gift lines leave it unchanged.
            foreach (TableArticoli_Canvass ee in lista_detoma_canvass.Where(ee => ee.qtaord > 0))
            {
                if (lista_ricerca_articoli_Omacanvass.Where(rc => rc.Codice == ee.Articolo).Count() > 0)
                {
                    if (item_articolo == null)
					{
                        item_articolo = new TableArticoli();
                    }
					MyDatabase.fill_my_articolo_Griglia(item_articolo, lista_ricerca_articoli_Omacanvass.Where(rc => rc.Codice == ee.Articolo).First());
                    MyDatabase.fill_articolo_Griglia_Totale(item_articolo, lista_ricerca_articoli_Omacanvass.Where(rc => rc.Codice == ee.Articolo).First());

                    item_articolo.IDCanvassArticolo = IDCanvass;
                    item_articolo.ProgCanvassArticolo = ProgCanvass.ToString();
                    item_articolo.IDCanvass = IDCanvass;
                    item_articolo.IDCanvass_ordine = IDCanvass;

                    // When the same article is also an ordered line, its qtaord (first match)
                    // becomes QtaOrdinata; otherwise QtaOrdinata keeps the value from the fill
                    // calls or the previous article. Example: 10 ordered and 2 free gives
                    // QtaOrdinata 10 and QtaOmaggio 2.
                    if (lista_det_canvass.Where(ee1 => ee1.Articolo == item_articolo.Codice).Count() > 0)
                    {
                        item_articolo.QtaOrdinata = lista_det_canvass.Where(ee1 => ee1.Articolo == item_articolo.Codice).First().qtaord;
                    }
                    item_articolo.QtaOmaggio = ee.qtaord;
                    // Unlike the first loop, A is priced here like T and K, and slot 5 takes
                    // sconto_canvass rather than sconto.
                    if (sTipo_Canvass == "T" || sTipo_Canvass == "K" || sTipo_Canvass == "A")
                    {
                        item_articolo.PrezzoApplicato = ee.prezzo;
						if (item_articolo.PrezzoApplicato == 0)
						{
                            item_articolo.PrezzoApplicato = ee.prezzo_Lis;
                        }
                        item_articolo.ScontoP1Applicato = 0;
                        item_articolo.ScontoP2Applicato = 0;
                        item_articolo.ScontoP3Applicato = 0;
                        item_articolo.ScontoP4Applicato = 0;
                        item_articolo.ScontoP5Applicato = ee.sconto_canvass;
                    }
                    else
                    {
                        item_articolo.ScontoP1Applicato = 0;
                        item_articolo.ScontoP2Applicato = 0;
                        item_articolo.ScontoP3Applicato = 0;
                        item_articolo.ScontoP4Applicato = 0;
                        item_articolo.PrezzoApplicato = ee.prezzo_Lis;
                        // List discounts 1-4 apply only when the article also has an ordered
                        // quantity; a gift-only type P article gets zeros in slots 1-4.
                        if (item_articolo.QtaOrdinata > 0 && sTipo_Canvass != "K" && sTipo_Canvass != "A")
                        {
                            item_articolo.ScontoP1Applicato = ee.Sco1_Lis;
                            item_articolo.ScontoP2Applicato = ee.Sco2_Lis;
                            item_articolo.ScontoP3Applicato = ee.Sco3_Lis;
                            item_articolo.ScontoP4Applicato = ee.Sco4_Lis;
                        }
                        item_articolo.ScontoP5Applicato = ee.sconto;
                    }
                    item_articolo.UVOrdinata = item_articolo.UnitaDefault;
                    Registra_Riga("");
					// This copy omits FlagTiposco, and old_qtaven is not updated for gift lines;
					// exceptions are caught and discarded as in the first loop.
					if (myCollection_Prodotti != null)
					{
						if (myCollection_Prodotti.Where(aa => aa.Codice == item_articolo.Codice).Count() >= 0)
						{
							try
							{
								TableArticoli proddt = myCollection_Prodotti.Where(aa => aa.Codice == item_articolo.Codice).First();
								proddt.QtaOrdinata = item_articolo.QtaOrdinata;
								proddt.QtaOmaggio = item_articolo.QtaOmaggio;
								proddt.IDCanvass = IDCanvass;
								proddt.PrezzoApplicato = item_articolo.PrezzoApplicato;
								proddt.ScontoP1Applicato = item_articolo.ScontoP1Applicato;
								proddt.ScontoP2Applicato = item_articolo.ScontoP2Applicato;
								proddt.ScontoP3Applicato = item_articolo.ScontoP3Applicato;
								proddt.ScontoP4Applicato = item_articolo.ScontoP4Applicato;
								proddt.ScontoP5Applicato = item_articolo.ScontoP5Applicato;
								proddt.CodPromo = item_articolo.CodPromo;
								proddt.UVOrdinata = item_articolo.UVOrdinata;
								proddt.tipo_fat = item_articolo.tipo_fat;
							}
							catch (Exception ee1)
							{
								string messaggio = ee1.Message;
							}
						}
						item_articolo.UVOrdinata = item_articolo.UnitaDefault;
					}
				}
            }
        }

        /// <summary>
        /// Rounds to two decimals by formatting with "f2" and parsing back, both in the current
        /// culture, so the separator round-trips. Example: 3.456 becomes "3.46" and then 3.46. Zero
        /// returns at once; a parse failure returns 0.
        /// </summary>
        public static double ArrotondaEuro(double valore)
        {
            double ritorno = 0;
            string mask = "#####0";
            string decimali = "";
            decimali = decimali.PadRight(2, '0');
            if (decimali != "")
            {
                mask = mask + "." + decimali;
            }

            if (valore == 0)
            {
                return 0;
            }
            try
            {
                string strvalore = string.Format("{0:f2}", valore);
                ritorno = Convert.ToDouble(strvalore);
                return ritorno;
            }
            catch
            {

            }
            return ritorno;

        }
        /// <summary>
        /// Works on the reader's current row. Discount 1 is applied first, then discounts 2, 3 and
        /// 4 are summed and applied together to what remains, not one after another. Example: price
        /// 100, sc1 10, sc2 5, sc3 and sc4 0, quantity 2 gives vallis 171, scstandard 29, scTotali
        /// 29 and impo 171.
        /// </summary>
        public static void calcola_Sconti_Brabero(Mono.Data.Sqlite.SqliteDataReader dettagli, ref double scstandard, ref double scTotali, ref double vallis, ref double impo, int quale_stampa, bool oma)
        {
            //riporta i valori scontati con sconti standard e totali, il listino scontato e l'importo della riga
            scstandard = 0;
            scTotali = 0;
            impo = 0;
            // The list value only ever gets discounts 1, 2 and 3; discount 4 never reaches it.
            vallis = Convert.ToDouble(dettagli["Prezzo_unitario_ordine"].ToString()) -
                Convert.ToDouble(dettagli["Prezzo_unitario_ordine"].ToString())* Convert.ToDouble(dettagli["scontop1_ordine"].ToString()) / 100;

            double _scstandard;
            double _scTotali;
            double _impo = Convert.ToDouble(dettagli["Prezzo_unitario_ordine"].ToString());
            impo = _impo;
            _scstandard = _impo * Convert.ToDouble(dettagli["scontop1_ordine"].ToString()) / 100;
            _scTotali = _impo * Convert.ToDouble(dettagli["scontop1_ordine"].ToString()) / 100;

            impo = _impo - _impo * Convert.ToDouble(dettagli["scontop1_ordine"].ToString()) / 100;
            // Both per-unit discount amounts start from the discount-1 amount; the standard one
            // then adds 2+3 and the total one adds 2+3+4.
            _scTotali = _scstandard;
            _scstandard += (_impo - _scstandard) * (Convert.ToDouble(dettagli["scontop2_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop3_ordine"].ToString())) / 100;
            _scTotali += (_impo - (_impo * Convert.ToDouble(dettagli["scontop1_ordine"].ToString()) / 100)) * (Convert.ToDouble(dettagli["scontop2_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop3_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop4_ordine"].ToString())) / 100;
            // Negative discount percentages can push values below zero, so scTotali, impo and
            // vallis are clamped at zero; scstandard is not.
            if (_scTotali < 0)
            {
                _scTotali = 0;
            }
            impo = impo - impo * (Convert.ToDouble(dettagli["scontop2_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop3_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop4_ordine"].ToString())) / 100;
            if (impo < 0)
            {
                impo = 0;
            }
            vallis = vallis - vallis * (Convert.ToDouble(dettagli["scontop2_ordine"].ToString()) + Convert.ToDouble(dettagli["scontop3_ordine"].ToString())) / 100;
            if (vallis < 0)
            {
                vallis = 0;
            }


            // With Interfaccia_Maestrale set and print type 1012 to 1015, discounts and list value
            // are multiplied by ordered minus gift quantity; otherwise by the full ordered
            // quantity. impo is multiplied later and does not depend on this choice.
            if (Cl_Applicazione.Interfaccia_Maestrale == true &&
                (quale_stampa == 1013 || quale_stampa == 1015 || quale_stampa == 1014 || quale_stampa == 1012))
            {
                scstandard = _scstandard * (Convert.ToDouble(dettagli["quantita_ordine"].ToString()) - Convert.ToDouble(dettagli["quantita_omaggio_ordine"].ToString()));
                scTotali = _scTotali * (Convert.ToDouble(dettagli["quantita_ordine"].ToString()) - Convert.ToDouble(dettagli["quantita_omaggio_ordine"].ToString()));
                vallis *= (Convert.ToDouble(dettagli["quantita_ordine"].ToString()) - Convert.ToDouble(dettagli["quantita_omaggio_ordine"].ToString()));
            }
            else
            {
                scstandard = _scstandard * Convert.ToDouble(dettagli["quantita_ordine"].ToString());
                scTotali = _scTotali * Convert.ToDouble(dettagli["quantita_ordine"].ToString());
                vallis *= Convert.ToDouble(dettagli["quantita_ordine"].ToString());
            }
            // A discount 4 of 99.98 or more zeroes the line amount whatever the other discounts
            // are.
            if (Convert.ToDouble(dettagli["scontop4_ordine"].ToString()) >= 99.98)
            {
                impo = 0;
            }

            // With oma the amount uses the gift quantity, otherwise the ordered quantity.
            if (oma == true)
			{
                impo *= Convert.ToDouble(Convert.ToDouble(dettagli["quantita_omaggio_ordine"].ToString()));
            }
			else
			{
                impo *= Convert.ToDouble(dettagli["quantita_ordine"].ToString());
            }

            // impo and vallis round halves away from zero, while scstandard and scTotali use
            // decimal.Round's default banker's rounding, so 0.125 gives 0.13 for the first pair
            // but 0.12 for the second.
            impo = Convert.ToDouble(decimal.Round(Convert.ToDecimal(impo),2, MidpointRounding.AwayFromZero));

            scstandard = Convert.ToDouble(decimal.Round(Convert.ToDecimal(scstandard), 2));
            scTotali = Convert.ToDouble(decimal.Round(Convert.ToDecimal(scTotali), 2));
            vallis = Convert.ToDouble(decimal.Round(Convert.ToDecimal(vallis), 2, MidpointRounding.AwayFromZero));


        }

        /// <summary>
        /// Rounds the absolute value and then restores the sign, so negative amounts round as
        /// mirrors of positive ones. A halfway case that banker's rounding sends down is pushed up
        /// by 0.01. Example: 2.125 gives valiva1 2.125 and valiva 2.12; the difference is 0.005, so
        /// the result is 2.13.
        /// </summary>
        public static double arrotondaiva(double valore)
        {
            bool negativo = false;
            if (valore < 0)
            {
                negativo = true;
            }
            decimal valiva = Math.Abs(Convert.ToDecimal(valore));
            decimal valiva1 = decimal.Round(valiva, 3);
            valiva = decimal.Round(valiva, 2);
            if ((valiva1 - valiva) >= Convert.ToDecimal(0.005))
            {
                valiva = decimal.Round(valiva, 2) + Convert.ToDecimal(0.01);
            }
            else
            {
                valiva = decimal.Round(valiva, 2);
            }
            if (negativo == true)
            {
                return -Convert.ToDouble(valiva);
            }
            else
            {
                return Convert.ToDouble(valiva);
            }
        }

        /// <summary>
        /// The rivalsa amount is added before rounding, so tax and rivalsa are rounded once
        /// together. Example: perc 22, imponibile 100, rivalsa 1 gives 23.
        /// </summary>
        public static double f_iva(double perc, double imponibile, double rivalsa)
        {
            double restituito = arrotondaiva((imponibile * perc / 100) + rivalsa);
            return restituito;
        }

        /// <summary>
        /// Overwrites the shared client code with a fixed value before loading, so any client
        /// selected earlier is replaced; stipo is passed through with zero and false for the other
        /// arguments.
        /// </summary>
        public static void Gestione_Documenti_Tentata(string stipo)
        {
            Cl_Cliente.Codice = "999001";
            Recupera_Ordine(Cl_Cliente.Codice, 0, false, false, stipo);
        }



    }

}
