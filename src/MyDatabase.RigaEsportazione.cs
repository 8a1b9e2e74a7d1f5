/*
 * Turns one row of an SQLite reader, holding an order line joined with its document and customer
 * data, into a fixed-position text line for export, returned as a string. One company type, chosen
 * by Tipo_Azienda, gets a short layout that also appends a header record to a second builder.
 * Every other setup gets a long layout made of consecutive sections, many of which change width or
 * content according to Cl_Applicazione flags and substrings of the Societa name. Field positions
 * come only from the order and width of the Append calls, so adding, removing or resizing any
 * Append shifts every later field. Some fields sit inside try/catch and fall back to zeros or
 * blanks when the value can't be parsed. Others convert the value outside any try, and a bad value
 * there throws to the caller.
 */
using System;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using SQLite;
using Android.Net;
using Android.Content.Res;
using System.Security.Cryptography;
using System.Data.Common;

namespace IxteNia
{
    internal partial class MyDatabase
    {
        /// <summary>
        /// tabtesord must already be positioned on a row. miastringa is cleared and refilled on
        /// every call. stringa_testata is only appended to, so the caller must reset it between
        /// records. omabors switches the row to free-goods mode, Zalterel picks the delivery-code
        /// width and, together with scrivitestata, allows the note block. iriga is the line number
        /// written into the record.
        /// </summary>
        private static string Scrivi_riga(SqliteDataReader tabtesord, ref StringBuilder miastringa, bool omabors, bool Zalterel, bool scrivitestata, ref StringBuilder stringa_testata, int iriga) 
        {
            string miaquantita = "";
            string miapuntoaln = "";
            string miapuntoaln2 = "";
            double DecQuantita;
            double DecOmaggio;
            int Quantita;
            int Omaggio;
            string UVOrdine = "";
            string strscontocassa = "";
            string varCodiceCanvass = "";

            // Clearing the shared builder first means leftovers from the previous row never leak
            // into this one. This is needed because the same builder instance is passed by ref on
            // every call.
            miastringa.Length = 0;
            strscontocassa = "0000";
            DecQuantita = 0;
            DecOmaggio = 0;
            Quantita = 0;
            Omaggio = 0;
            // The cash discount is formatted once to width 4 and reused in both layouts, in the
            // header and in the line record.
            strscontocassa = Formattasconti(tabtesord["scontocassa"].ToString().Trim(), 4);

            decimal Ponderale;
            Ponderale = 0;

            // This starts as the application agent code. The long layout replaces it with the
            // row's agent or terminal value before writing it.
            var varCodiceGente = GestioneApplicazione.Cl_Applicazione.Codicegente;
            // Short layout. A header record goes to stringa_testata and a line record goes to
            // miastringa. Nothing below the else branch runs for this company type.
            if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
            {
                // Header fields are written in fixed order with widths 3, 6, 6, 7 and then the
                // 4-character discounts. Changing any width shifts every later header field.
                stringa_testata.Append(Formattastringa(GestioneApplicazione.Cl_Applicazione.Codice_terminale, 3)); //codice terminale
                stringa_testata.Append(Formattastringa(tabtesord["Codice_Cliente"] == null ? "" : tabtesord["Codice_Cliente"].ToString().Trim(), 6)); //codice cliente
                stringa_testata.Append(Formattastringa("", 6)); //1.CODICE AGENTE
                stringa_testata.Append(Formattanumero(tabtesord["numeroOrdine"] == null ? "" : tabtesord["numeroOrdine"].ToString().Trim(), 7)); //numero ordine
                stringa_testata.Append(strscontocassa); //% sconto cassa
                stringa_testata.Append("0000"); // sconto fine fattura
                stringa_testata.Append("0000");    // 1.sconto aggiuntivo
                stringa_testata.Append("0000");    // 2.sconto aggiuntivo
                stringa_testata.Append(Formattastringa(tabtesord["CodicePrenotazione"] == null ? "" : tabtesord["CodicePrenotazione"].ToString().Trim(), 4)); //instestazione
                stringa_testata.Append(Formattanumero(tabtesord["totrighe"] == null ? "" : tabtesord["totrighe"].ToString().Trim(), 3)); //num righe
                stringa_testata.Append(Formattanumero(tabtesord["totpezzi"] == null ? "" : tabtesord["totpezzi"].ToString().Trim(), 6));  //num quantita
                stringa_testata.Append(Formattanumero(tabtesord["totcartoni"] == null ? "" : tabtesord["totcartoni"].ToString().Trim(), 6));  //colli
                stringa_testata.Append(Formattaprezzo(tabtesord["TOTALE"] == null ? "0000000000" : tabtesord["TOTALE"].ToString().Trim(), 10));  //imponibile
                stringa_testata.Append("0000000000");   //peso
                stringa_testata.Append(" ");
                stringa_testata.Append(Formattastringa("", 100));  //localita di consegna
                // The note is first fitted to 210 characters and only then passed through f_nota.
                // The other layout does these two steps in the opposite order.
                stringa_testata.Append(f_nota(Formattastringa(tabtesord["NOTA"].ToString().Trim(), 210))); //nota
                stringa_testata.Append(FormattaDataGGMMAAAA(tabtesord["Data_Consegna"].ToString().Trim())); //data consegna
                stringa_testata.Append(FormattaDataGGMMAAAA(tabtesord["data_ordine"].ToString().Trim())); //data ordine
                // Hours and minutes of Data_Registrazione become four characters. If the value
                // does not parse as a date, the whole field becomes "0000" rather than aborting
                // the record.
                try
                {
                    stringa_testata.Append(f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Hour.ToString()) + f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Minute.ToString()));
                }
                catch
                {
                    stringa_testata.Append("0000");
                }
                // Only "P" survives as the status character; every other TIPOORDINE value is
                // exported as "N".
                stringa_testata.Append(Formattastringa(tabtesord["TIPOORDINE"] == null ? "N" : tabtesord["TIPOORDINE"].ToString() != "P" ? "N" : tabtesord["TIPOORDINE"].ToString().Trim(), 1)); //status
                stringa_testata.Append("         ");        //10_FILEANNO

                // miastringa riga
                miastringa.Append(Formattastringa(GestioneApplicazione.Cl_Applicazione.Codice_terminale, 3)); //codice terminale
                miastringa.Append(Formattanumero(tabtesord["numeroOrdine"] == null ? "" : tabtesord["numeroOrdine"].ToString().Trim(), 7)); //numero ordine
                // The row number passed in by the caller becomes a 3-character field. Rows
                // therefore have to be numbered by the caller, because nothing here counts them.
                miastringa.Append(Formattanumero(iriga.ToString().Trim(), 3));       // numero riga
                miastringa.Append(Formattastringa(tabtesord["Codice_Articolo_ordine"] == null ? "" : tabtesord["Codice_Articolo_ordine"].ToString().Trim(), 13));  //codice articolo
                // QxC_ordine is converted to an integer before formatting, so a value such as "12"
                // becomes a 4-character field followed by "00". A decimal string such as "12.5"
                // makes Convert.ToInt32 throw, because the call sits outside any try.
                miastringa.Append(Formattanumero(tabtesord["QxC_ordine"] == null ? "0000" : Convert.ToInt32(tabtesord["QxC_ordine"].ToString().Trim()).ToString(), 4) + "00"); //numero pezzi x cartone
                miastringa.Append("   ");               //peso ponderale 
                miastringa.Append("KG ");    //udm peso
                // When IDCanvass has at least ten characters, characters 6 to 9 are taken. For
                // example "ABCDEF1234" gives "1234". Shorter values give an empty string, which is
                // then formatted to width 4.
                miastringa.Append(Formattastringa(tabtesord["IDCanvass"] == null ? "    " : tabtesord["IDCanvass"].ToString().Trim().Length >= 10 ? tabtesord["IDCanvass"].ToString().Substring(6, 4) : "", 4)); //peso forfetario
                miastringa.Append("KG ");    //udm peso forfetario
                // Quantity and free quantity are written as integers of width 4. Like QxC, they
                // must be whole-number strings or the conversion throws.
                miastringa.Append(Formattanumero(tabtesord["Quantita_Ordine"] == null ? "0" : Convert.ToInt32(tabtesord["Quantita_Ordine"].ToString()).ToString(), 4)); // quantità
                miastringa.Append(Formattanumero(tabtesord["Quantita_Omaggio_ordine"] == null ? "0" : Convert.ToInt32(tabtesord["Quantita_Omaggio_ordine"].ToString()).ToString(), 4)); //omaggio
                miastringa.Append(Formattastringa(tabtesord["CodiceListino"] == null ? "" : tabtesord["CodiceListino"].ToString().Trim(), 3));  //codice listino
                miastringa.Append(strscontocassa);  //% sconto cassa
                miastringa.Append("0000"); //fine fattura
                miastringa.Append("0000"); //perequazione
                miastringa.Append("0000"); //col
                miastringa.Append(Formattasconti(tabtesord["scontoP1_ordine"] == null ? "0000" : tabtesord["scontoP1_ordine"].ToString().Trim(), 4)); //s %1
                miastringa.Append(Formattasconti(tabtesord["scontoP2_ordine"] == null ? "0000" : tabtesord["scontoP2_ordine"].ToString().Trim(), 4)); //s %2
                miastringa.Append(Formattasconti(tabtesord["scontoP3_ordine"] == null ? "0000" : tabtesord["scontoP3_ordine"].ToString().Trim(), 4)); //s %3
                miastringa.Append(Formattasconti(tabtesord["scontoP4_ordine"] == null ? "0000" : tabtesord["scontoP4_ordine"].ToString().Trim(), 4)); //s %4
                miastringa.Append("0000"); //chilo peso lordo
                miastringa.Append(Formattasconti(tabtesord["scontoP5_ordine"] == null ? "0000" : tabtesord["scontoP5_ordine"].ToString().Trim(), 4)); //s %5
                // Price, VAT and line total go through Formattaprezzo with widths 10, 5 and 13.
                miastringa.Append(Formattaprezzo(tabtesord["Prezzo_Unitario_ordine"] == null ? "0000000000" : tabtesord["Prezzo_Unitario_ordine"].ToString().Trim(), 10));  //prezzo unitario
                miastringa.Append(Formattaprezzo(tabtesord["IVA"] == null ? "00000" : tabtesord["IVA"].ToString().Trim(), 5)); //iva
                miastringa.Append(Formattaprezzo(tabtesord["Totale_Riga"] == null ? "0000000000" : tabtesord["Totale_Riga"].ToString().Trim(), 13));  //IMPORTO
                miastringa.Append(" "); //om
                miastringa.Append(FormattaDataGGMMAAAA(tabtesord["data_ordine"].ToString().Trim())); //data ordine

                // This is the same time fallback as in the header: an unparseable registration
                // date yields "0000".
                try
                {
                    miastringa.Append(f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Hour.ToString()) + f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Minute.ToString()));
                }
                catch
                {
                    miastringa.Append("0000");
                }
            }
            else
            {
                // Long layout. Every record opens with the fixed "010" prefix and then the
                // 3-character terminal code.
                miastringa.Append("010");       //srl riga
                miastringa.Append(Formattastringa(GestioneApplicazione.Cl_Applicazione.Codice_terminale, 3)); //codice terminale
                // miaquantita is reused here only as a scratch string for the formatted delivery
                // date. It is fitted to 6 characters so the following client field stays in place.
                miaquantita = FormattaDataGGMMAA(tabtesord["Data_Consegna"].ToString().Trim()); //data consegna
                miaquantita = Formattastringa(miaquantita, 6);
                miastringa.Append(miaquantita);

                //aggiungo il codice cliente per poter inserire in fatturazione eventuali elementi lasciati su DEsktop "Differite"
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA || GestioneApplicazione.Cl_Applicazione.TALBELIO)
                {
                    //verifico se è cliente attuale
                    if (tabtesord["Codice_Cliente"].ToString() == "999001")
                    {
                        miastringa.Append(Formattastringa("", 10)); //codice cliente a vuoto
                    }
                    else
                    {
                        miastringa.Append(Formattastringa(tabtesord["Codice_Cliente"] == null ? "" : tabtesord["Codice_Cliente"].ToString().Trim(), 10));
                    }
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord["Codice_Cliente"] == null ? "" : tabtesord["Codice_Cliente"].ToString().Trim(), 10));
                }

                miastringa.Append(Formattastringa(tabtesord["Codice_Articolo_ordine"] == null ? "" : tabtesord["Codice_Articolo_ordine"].ToString().Trim(), 15)); //codice articolo
                // Prezzo_Unitario_ordine must parse as a number: the conversion is outside any
                // try, so an empty or null value throws to the caller.
                double mprezzo = Convert.ToDouble(tabtesord["Prezzo_Unitario_ordine"].ToString());
                // For one Societa match, or the REGGIANA flag, a price whose standard unit is "U"
                // is scaled by the article's hectolitres. For example 2.00 with EttolitriArt 0.33
                // becomes 0.66. A DBNull hectolitre value leaves the price unchanged.
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                {
                    //aggiusto il prezzo a ettolitri
                    if (tabtesord["UMStandard"].ToString() == "U")
                    {
                        mprezzo = tabtesord["EttolitriArt"] == DBNull.Value ? mprezzo : mprezzo * Convert.ToDouble(tabtesord["EttolitriArt"].ToString());
                    }
                }
                // The adjusted price mprezzo, not the raw column, is written into the 6-character
                // price field.
                miastringa.Append(Formattaprezzo(tabtesord["Prezzo_Unitario_ordine"] == null ? "000000" : mprezzo.ToString().Trim(), 6)); //prezzo unitario
                miastringa.Append(Formattasconti(tabtesord["scontoP1_ordine"] == null ? "0000" : tabtesord["scontoP1_ordine"].ToString().Trim(), 4)); //s %1
                // The second discount uses the two-decimal formatter at width 2, unlike the
                // 4-character first discount before it.
                miastringa.Append(Formattasconti2dec(tabtesord["scontoP2_ordine"] == null ? "00" : tabtesord["scontoP2_ordine"].ToString().Trim(), 2)); //s %2
                miastringa.Append(Formattaprezzo("0", 5)); //perequazione
                DecQuantita = 0;

                // In free-goods mode the sold quantity is forced to 0, so only the free quantity
                // from OmaggiBorsellino carries goods for this row.
                if (!omabors)
                {
                    DecQuantita = tabtesord["Quantita_Ordine"] == null ? 0 : Convert.ToDouble(tabtesord["Quantita_Ordine"].ToString());
                }

                // Convert.ToInt32 on a double rounds to the nearest integer, with halves going to
                // the even neighbour: 2.5 gives 2 and 3.5 gives 4. This rounded value is used
                // later for the signed piece count.
                Quantita = Convert.ToInt32(DecQuantita);

                try
                {
                    // A negative quantity is written as "-" followed by its absolute value at
                    // width 7. For example -3 gives ToString "-3", and Substring(1) leaves "3".
                    // Positive values use width 8, so both cases fill 8 characters in the
                    // Formattaquantita path.
                    if (Convert.ToDecimal(DecQuantita) < 0)
                    {
                        miastringa.Append("-");

                        // For this Societa match the quantity is instead cast to int, which
                        // truncates toward zero, and written at width 4. This changes the record
                        // length for that company.
                        if (GestioneApplicazione.Cl_Applicazione.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                        {
                            miastringa.Append(formatta_num((int)DecQuantita, 4));
                        }
                        else
                        {
                            miastringa.Append(Formattaquantita(DecQuantita.ToString().Substring(1, DecQuantita.ToString().Length - 1), 7));
                        }
                    }
                    else
                    {
                        if (GestioneApplicazione.Cl_Applicazione.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                        {
                            miastringa.Append(formatta_num((int)DecQuantita, 4));
                        }
                        else
                        {
                            miastringa.Append(Formattaquantita(DecQuantita.ToString(), 8));
                        }
                    }
                }
                catch
                {
                    // Any failure while formatting the quantity writes eight zeros, matching the
                    // width of the Formattaquantita path.
                    miastringa.Append("00000000");
                }
                DecOmaggio = 0;

                // The free quantity comes from Quantita_Omaggio_ordine normally and from
                // OmaggiBorsellino in free-goods mode. A parse failure is swallowed and leaves 0.
                try
                {
                    if (!omabors)
                    {
                        DecOmaggio = Convert.ToDouble(tabtesord["Quantita_Omaggio_ordine"].ToString());
                    }
                    else
                    {
                        DecOmaggio = Convert.ToDouble(tabtesord["OmaggiBorsellino"].ToString());
                    }
                }
                catch
                {
                }
                Omaggio = Convert.ToInt32(DecOmaggio);

                try
                {
                    // This uses the same sign handling as the quantity, with widths 6 and 7, so
                    // the field fills 7 characters. For example -2 becomes "-" followed by "2"
                    // formatted to width 6.
                    if (Convert.ToDouble(DecOmaggio) < 0)
                    {
                        miastringa.Append("-");
                        if (GestioneApplicazione.Cl_Applicazione.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                        {
                            miastringa.Append(formatta_num((int)DecOmaggio, 3));
                        }
                        else
                        {
                            miastringa.Append(Formattaquantita(DecOmaggio.ToString().Substring(1, DecOmaggio.ToString().Length - 1), 6));
                        }
                    }
                    else
                    {
                        if (GestioneApplicazione.Cl_Applicazione.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                        {
                            miastringa.Append(formatta_num((int)DecOmaggio, 3));
                        }
                        else
                        {
                            miastringa.Append(Formattaquantita(DecOmaggio.ToString(), 7));
                        }
                    }
                }
                catch
                {
                    miastringa.Append("0000000");
                }

                try
                {
                    // Only one character of Numero_Consegna is kept. "1" is used only when reading
                    // or formatting throws, not when the value is simply empty.
                    miastringa.Append(Formattastringa(tabtesord["Numero_Consegna"].ToString().Trim(), 1));
                }
                catch
                {
                    miastringa.Append("1");
                }
                // For one Societa match or REGGIANA, the unit comes from UMStandard instead of
                // UV_ordine. Only the first character is kept in both cases.
                UVOrdine = tabtesord["UV_ordine"].ToString().Trim();
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                {
                    UVOrdine = tabtesord["UMStandard"].ToString().Trim();
                }
                if (UVOrdine.Length > 1)
                {
                    UVOrdine = UVOrdine.Substring(0, 1);
                }
                try
                {
                    // Carton units ("C" or "2") write a blank unit and turn the integer quantities
                    // into pieces by multiplying by QxcC. For example 3 cartons × 12 gives 36. The
                    // quantity fields already written above keep the original count; only the
                    // later signed piece count sees the product.
                    if (UVOrdine == "C" || UVOrdine == "2")
                    {
                        miastringa.Append(" ");  //unita di misura cartone

                        Quantita *= Convert.ToInt32(tabtesord["QxcC"].ToString());
                        Omaggio *= Convert.ToInt32(tabtesord["QxcC"].ToString());
                    }
                    else
                    {
                        if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                        {
                            miastringa.Append(" ");  //unita di misura pezzo
                        }
                        else
                        {
                            // Piece units are marked "B", except under the VELLAVIA flag, where a
                            // blank is used.
                            miastringa.Append("B"); //unita di misura pezzo
                        }
                    }
                }
                catch
                {
                    miastringa.Append(" ");
                }
                miastringa.Append(" ");  //trasmesso
                miapuntoaln = "  ";
                // This mapping from tipodocumento to a 2-character code applies only to the ALGIDA
                // flag without VELLAVIA, REGGIANA or the price-adjusting Societa match. The value
                // is trimmed before comparing, and an empty type counts as "01".
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA && GestioneApplicazione.Cl_Applicazione.VELLAVIA == false && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA == false)
                {
                    if (tabtesord["tipodocumento"].ToString().Trim() == "")
                    {
                        miapuntoaln = "01";
                    }
                    else if (tabtesord["tipodocumento"].ToString().Trim() == "P")
                    {
                        // For type "P", two Societa matches give "D9" and every other company gets
                        // "02".
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                        {
                            miapuntoaln = "D9";
                        }
                        else
                        {
                            miapuntoaln = "02";
                        }
                    }
                    else if (tabtesord["tipodocumento"].ToString().Trim() == "F")
                    {
                        miapuntoaln = "D6";
                    }
                    else if (tabtesord["tipodocumento"].ToString().Trim() == "D")
                    {
						// For type "D", a DBNull Unil gives "D5". A non-blank Unil or causaleDDT
						// gives "D7", except for one Societa match, which stays "D5".
						if (tabtesord["Unil"] == DBNull.Value)
						{
							miapuntoaln = "D5";
						}
						else
						{
							if (tabtesord["Unil"].ToString().Trim() != "" || (tabtesord["causaleDDT"] != DBNull.Value && tabtesord["causaleDDT"].ToString().Trim() != ""))
							{
								if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
								{
									miapuntoaln = "D7";
								}
								else
								{
									miapuntoaln = "D5";
								}
							}
							else
							{
								miapuntoaln = "D5";
							}
						}
					}
                    else if (tabtesord["tipodocumento"].ToString().Trim() == "T" || tabtesord["tipodocumento"].ToString().Trim() == "R")
                    {
                        miapuntoaln = "D3";
                    }
                    else if (tabtesord["tipodocumento"].ToString().Trim() == "C")              //s.d.c.
                    {
                        // For type "C" the code depends on NumeroOrdRif: "M" gives "D1", "U" gives
                        // "D2" and "A" gives "D4". Any other value keeps the initial two blanks.
                        if (tabtesord["NumeroOrdRif"].ToString() == "M")
                        {
                            miapuntoaln = "D1";
                        }
                        else if (tabtesord["NumeroOrdRif"].ToString() == "U")
                        {
                            miapuntoaln = "D2";
                        }
                        else if (tabtesord["NumeroOrdRif"].ToString() == "A")
                        {
                            miapuntoaln = "D4";
                        }
                    }
                    else
                    {
                        miapuntoaln = "01";
                    }
                }
                else
                {
                    // All other setups map the untrimmed type to a letter plus a space. Cancelled
                    // invoices and delivery notes (Annullato "S") become "2 " and "1 ". Unknown
                    // types stay blank.
                    if (tabtesord["tipodocumento"].ToString() == "F")
                    {
                        if (tabtesord["Annullato"].ToString() == "S")
                        {
                            miapuntoaln = "2 ";
                        }
                        else
                        {
                            miapuntoaln = "F ";
                        }
                    }
                    else if (tabtesord["tipodocumento"].ToString() == "D" || tabtesord["tipodocumento"].ToString() == "V")
                    {
                        if (tabtesord["Annullato"].ToString() == "S")
                        {
                            miapuntoaln = "1 ";
                        }
                        else
                        {
                            miapuntoaln = "D ";
                        }
                    }
                    else if (tabtesord["tipodocumento"].ToString() == "P")
                    {
                        miapuntoaln = "O ";
                    }
                    else if (tabtesord["tipodocumento"].ToString() == "N")
                    {
                        miapuntoaln = "S ";
                    }
                    else if (tabtesord["tipodocumento"].ToString() == "E")
                    {
                        miapuntoaln = "E ";
                    }
                    else if (tabtesord["tipodocumento"].ToString() == "T")
                    {
                        miapuntoaln = "T ";
                    }
                    else
                    {
                        miapuntoaln = "  ";
                    }
                }

                if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                {
                    // Under VELLAVIA the code is trimmed, so "D " shrinks to one character and a
                    // blank code to none. This shortens the record for that flag only.
                    miastringa.Append(miapuntoaln.Trim());
                }
                else
                {
                    miastringa.Append(miapuntoaln);
                }
                // The document number is zero-filled on the left in one setup and blank-filled on
                // the right elsewhere. For example "123" gives "0000123" or "123    ". Neither
                // padding truncates values longer than 7 characters.
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                {
                    miastringa.Append(tabtesord["numerodocumento"].ToString().PadLeft(7, '0'));
                }
                else
                {
                    miastringa.Append(tabtesord["numerodocumento"].ToString().PadRight(7, ' '));
                }

                miastringa.Append(strscontocassa);
                miastringa.Append("  ");

                // Here f_nota is applied before fitting to 40 characters, the reverse of the order
                // used in the short layout.
                miastringa.Append(Formattastringa(f_nota(tabtesord["NOTA"].ToString().Trim()), 40));
                // The time is written as HH:MM, five characters. An unparseable registration date
                // gives "00:00".
                try
                {
                    miastringa.Append(f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Hour.ToString()) + ":" + f_2(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString().Trim()).Minute.ToString()));
                }
                catch
                {
                    miastringa.Append("00:00");
                }
                miaquantita = FormattaDataGGMMAA(tabtesord["data_ordine"].ToString().Trim()); //data ordine
                miaquantita = Formattastringa(miaquantita, 6);
                miastringa.Append(miaquantita);

                // VELLAVIA skips this whole block of delivery and zone fields. The block's width
                // also differs between the price-adjusting companies (blanks) and the rest (the "
                // 301299" literal plus the delivery date).
                if (GestioneApplicazione.Cl_Applicazione.VELLAVIA == false)
                {
                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                    {
                        miastringa.Append("           ");
                    }
                    else
                    {
                        miastringa.Append(" 301299");
                        miastringa.Append("        ");
                    }
                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                    {
                        miastringa.Append("      ");
                    }
                    else
                    {
                        miaquantita = FormattaDataGGMMAA(tabtesord["Data_Consegna"].ToString().Trim()); //data consegna
                        miaquantita = Formattastringa(miaquantita, 6);
                        miastringa.Append(miaquantita);
                    }

                    //aggiungo il codice cliente per poter inserire in fatturazione eventuali elementi lasciati su DEsktop "Differite"
                    if (GestioneApplicazione.Cl_Applicazione.ALGIDA || GestioneApplicazione.Cl_Applicazione.TALBELIO)
                    {
                        //verifico se è cliente attuale
                        if (tabtesord["Codice_Cliente"].ToString() == "999001")
                        {
                            miastringa.Append(Formattastringa("", 10)); //codice cliente a vuoto
                        }
                        else
                        {
                            miastringa.Append(Formattastringa(tabtesord["CODICEZONACONS"] == null ? "" : tabtesord["CODICEZONACONS"].ToString().Trim(), 10));
                        }
                    }
                    else
                    {
                        miastringa.Append(Formattastringa(tabtesord["CODICEZONACONS"] == null ? "" : tabtesord["CODICEZONACONS"].ToString().Trim(), 10));
                    }

                    miastringa.Append(Formattastringa(tabtesord["Vettore"] == null ? "" : tabtesord["Vettore"].ToString().Trim(), 8));
                    miastringa.Append("   ");
                    miastringa.Append(Formattastringa(tabtesord["miazonacons"] == null ? "" : tabtesord["miazonacons"].ToString().Trim(), 4));
                    // Only the price-adjusting companies get an extra 4-character field, filled
                    // with "1".
                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
                    {
                        miastringa.Append(Formattastringa("1", 4));
                    }
                }
                miastringa.Append(Formattastringa(tabtesord["tipoordine"] == null ? "" : tabtesord["tipoordine"].ToString().Trim(), 3));

                if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                {
                    miastringa.Append(Formattastringa("", 42));
                }

                if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                {
                    // The order number is right-padded with blanks under VELLAVIA. Elsewhere it is
                    // zero-filled on the left to 6 characters inside an 8-character field, so "42"
                    // becomes "000042".
                    miastringa.Append(Formattastringa(tabtesord["numeroOrdine"] == null ? "" : tabtesord["numeroOrdine"].ToString().Trim().PadRight(8, ' '), 8));
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord["numeroOrdine"] == null ? "" : tabtesord["numeroOrdine"].ToString().Trim().PadLeft(6, '0'), 8));
                }
                // The line number is written again, this time at width 4, as the caller's iriga.
                miastringa.Append(Formattanumero(iriga.ToString().Trim(), 4));
                miastringa.Append(Formattastringa(tabtesord["codpagord"] == null ? "" : tabtesord["codpagord"].ToString().Trim(), 3));
                miastringa.Append(Formattasconti(tabtesord["scontoP2_ordine"] == null ? "0000" : tabtesord["scontoP2_ordine"].ToString().Trim(), 4));
                miastringa.Append(Formattasconti(tabtesord["scontoP3_ordine"] == null ? "0000" : tabtesord["scontoP3_ordine"].ToString().Trim(), 4));
                // A non-zero scontoborsellino takes the slot normally used by the fourth discount.
                // It must parse as a number, because the conversion is outside any try.
                if (Convert.ToDouble(tabtesord["scontoborsellino"].ToString()) != 0)
                {
                    miastringa.Append(Formattasconti(tabtesord["scontoborsellino"].ToString().Trim(), 4));
                }
                else
                {
                    miastringa.Append(Formattasconti(tabtesord["scontoP4_ordine"] == null ? "0000" : tabtesord["scontoP4_ordine"].ToString().Trim(), 4));
                }
                miastringa.Append(Formattasconti(tabtesord["scontoP5_ordine"] == null ? "0000" : tabtesord["scontoP5_ordine"].ToString().Trim(), 4));

                // VELLAVIA ends the record here with collected-amount fields and the credit flag,
                // then returns. None of the sections below are written for that flag.
                if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                {
                    miastringa.Append("          ");
                    miastringa.Append("0000000000000000000");
                    miastringa.Append(Formattaincasso(tabtesord["INCASSATO"].ToString().Trim(), 9));
                    miastringa.Append("000000000000+");
                    miastringa.Append("           ");
                    miastringa.Append("0" + Formattaincasso(tabtesord["INCASSATO"].ToString().Trim(), 9));
                    miastringa.Append(Formattastringa(tabtesord["Flag_Fido_Ordine"].ToString(), 1));
                    return miastringa.ToString();
                }
                else
                {
                    miastringa.Append("      0   ");

                    miastringa.Append("0000000000000000000");

                }
                // totale ordine
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA || GestioneApplicazione.Cl_Applicazione.TALBELIO)
                {
                    miastringa.Append(Formattaincasso(tabtesord["INCASSATO"].ToString().Trim(), 9));
                }
                else
                {
                    miastringa.Append("000000000");
                }

                // After fixed literals comes an export timestamp taken from the device clock, not
                // from the row: day, month, short year, then HH:MM.
                miastringa.Append("08002000Mer" + Formattastringa(" ", 1) + "0000" + "+        " + f_2(DateTime.Now.Day.ToString()) + f_2(DateTime.Now.Month.ToString()) + f_anno(DateTime.Now.Year.ToString(), 2) + f_2(DateTime.Now.Hour.ToString()) + ":" + f_2(DateTime.Now.Minute.ToString()));

                miastringa.Append(Formattastringa(tabtesord["codpagord"] == null ? "" : tabtesord["codpagord"].ToString().Trim(), 5));
                miastringa.Append("000000000");

                // ProgCanvass is written only when the row has a non-empty IdCanvass. Otherwise a
                // single blank keeps the width.
                varCodiceCanvass = tabtesord["IdCanvass"] == null ? "" : tabtesord["IdCanvass"].ToString().Trim();
                miastringa.Append(Formattastringa(tabtesord["IdCanvass"] == null ? "" : tabtesord["IdCanvass"].ToString().Trim(), 10));
                if (varCodiceCanvass != "")
                {
                    miastringa.Append(Formattastringa(tabtesord["ProgCanvass"] == null ? "" : tabtesord["ProgCanvass"].ToString().Trim(), 1));
                }
                else
                {
                    miastringa.Append(Formattastringa(" ", 1));
                }

                miastringa.Append("N"); //SPUNTA RIGA COMPOSIZIONE

                // Free-goods rows are flagged "S" here; normal rows get a blank.
                if (omabors)
                {
                    miastringa.Append("S");
                }
                else
                {
                    miastringa.Append(" ");
                }

                // These are fixed fillers and placeholder fields. Their literal widths must be
                // kept so the following sections stay aligned.
                miastringa.Append(Formattastringa("", 16)); //descrizione articolo
                miastringa.Append(Formattaquantita("", 8)); //aliquota iva con due decimali
                miastringa.Append(" "); //flag no pack

                //quantità pack
                miastringa.Append(Formattaquantita("0", 8));
                miastringa.Append("000");
                miastringa.Append(Formattastringa("", 30));
                miastringa.Append(Formattastringa("", 30));
                miastringa.Append("00000000000+");
                miastringa.Append("00000000000+");
                miastringa.Append(" ");

                // The discount-type flag becomes "F" when FlagTipoSco_Ordine is "S" or "F"
                // (case-insensitive). Other values and read errors give a blank.
                try
                {
                    if (tabtesord["FlagTipoSco_Ordine"].ToString().Trim().ToUpper() == "S" || tabtesord["FlagTipoSco_Ordine"].ToString().Trim().ToUpper() == "F")
                    {
                        miastringa.Append("F");
                    }
                    else
                    {
                        miastringa.Append(" ");
                    }
                }
                catch
                {
                    miastringa.Append(" ");
                }

                // This uses the piece count after any carton multiplication. The sign goes after
                // the magnitude: -36 becomes "36" formatted to width 11 followed by "-", and 36
                // gets "+".
                try
                {
                    miaquantita = "";
                    if (Convert.ToDecimal(Quantita) < 0)
                    {
                        miaquantita = Convert.ToString(-(Convert.ToDecimal(Quantita)));
                        miastringa.Append(Formattaquantita(miaquantita, 11) + "-");
                    }
                    else
                    {
                        miaquantita = Convert.ToString(Quantita);
                        miastringa.Append(Formattaquantita(miaquantita, 11) + "+");
                    }
                }
                catch
                {
                    miastringa.Append("00000000000+");
                }

                // TALBELIO always exports "B" as the unit. An empty unit is replaced by one blank
                // so the field never disappears.
                if (GestioneApplicazione.Cl_Applicazione.TALBELIO)
                {
                    UVOrdine = "B";
                }
                if (UVOrdine == "")
                {
                    UVOrdine = " ";
                }
                miastringa.Append(UVOrdine);

                miastringa.Append(" "); //uso interno
                miapuntoaln2 = "000000000";

                // TALBELIO writes the VAT, 15 blanks and the registration time as HHmmss. The time
                // is outside any try, so an unparseable date throws. The sign comes from the
                // unrounded quantity, and zero gets "+".
                if (GestioneApplicazione.Cl_Applicazione.TALBELIO)
                {
                    miastringa.Append(formattaiva(tabtesord["iva"].ToString().Trim()));
                    miastringa.Append("               ");
                    miastringa.Append(Convert.ToDateTime(tabtesord["Data_Registrazione"].ToString()).ToString("HHmmss"));
                    if (DecQuantita >= 0)
                    {
                        miastringa.Append("+");
                    }
                    else
                    {
                        miastringa.Append("-");
                    }
                }
                else
                {
                    // With GPS enabled, the name (14), two blank fillers (29 and 6) and two
                    // coordinates replace the address. The 21-character zero literal for a
                    // coordinate makes the GPS layout total 91 characters, the same as the address
                    // layout (30+30+5+24+2).
                    if (GestioneApplicazione.Cl_Applicazione.Attiva_GPS_Ordini)
                    {
                        miastringa.Append(Formattastringa(tabtesord["RagioneSociale1"] == null ? "" : tabtesord["RagioneSociale1"].ToString().Trim(), 14));
                        miastringa.Append(Formattastringa("", 29));
                        miastringa.Append(Formattastringa("", 6));
                        miastringa.Append(tabtesord["coord_x"] == null ? "00000000000000000000+" : f_formatta_GPS(Convert.ToDouble(tabtesord["coord_x"].ToString())));
                        miastringa.Append(tabtesord["coord_y"] == null ? "00000000000000000000+" : f_formatta_GPS(Convert.ToDouble(tabtesord["coord_y"].ToString())));
                    }
                    else
                    {
                        miastringa.Append(Formattastringa(tabtesord["RagioneSociale1"] == null ? "" : tabtesord["RagioneSociale1"].ToString().Trim(), 30));
                        miastringa.Append(Formattastringa(tabtesord["Indirizzo"] == null ? "" : tabtesord["Indirizzo"].ToString().Trim(), 30));
                        miastringa.Append(Formattastringa(tabtesord["Cap"] == null ? "" : tabtesord["Cap"].ToString().Trim(), 5));
                        miastringa.Append(Formattastringa(tabtesord["Localita"] == null ? "" : tabtesord["Localita"].ToString().Trim(), 24));
                        miastringa.Append(Formattastringa(tabtesord["Provincia"] == null ? "" : tabtesord["Provincia"].ToString().Trim(), 2));
                    }

                    // The billing code gets the "999001" blanking for the ALGIDA/TALBELIO pair,
                    // but the comparison is made after Trim.
                    if (GestioneApplicazione.Cl_Applicazione.TALBELIO || GestioneApplicazione.Cl_Applicazione.ALGIDA)
                    {
                        //verifico se è cliente attuale
                        if (tabtesord["CodiceFatt"].ToString().Trim() == "999001")
                        {
                            miastringa.Append(Formattastringa("", 12));
                        }
                        else
                        {
                            miastringa.Append(Formattastringa(tabtesord["CodiceFatt"].ToString().Trim(), 12));
                        }
                    }
                    else
                    {
                        miastringa.Append(Formattastringa(tabtesord["CodiceFatt"].ToString().Trim(), 12));
                    }


                    miastringa.Append(Formattastringa("", 10)); // metodo di pagamento 
                    // The agent code is the trimmed AGENTE value. When that is empty, the terminal
                    // code from the row is used instead.
                    varCodiceGente = tabtesord["AGENTE"] == null ? tabtesord["Codice_Terminale"].ToString() : tabtesord["AGENTE"].ToString().Trim();
                    if (varCodiceGente == "")
                    {
                        varCodiceGente = tabtesord["Codice_Terminale"].ToString();
                    }

                    miastringa.Append(Formattastringa(varCodiceGente, 4));
                    miastringa.Append("0000000000000"); //pallets
                    miastringa.Append("0000" + "+");    //percentuale anticipo  
                    miastringa.Append("000000000"); //valore consegna max
                    // Zalterel chooses a 4-character delivery code instead of an 8-character agent
                    // zone, which shortens every later field by four positions.
                    if (Zalterel)
                    {
                        miastringa.Append("0000");  //codice consegna
                    }
                    else
                    {
                        miastringa.Append("00000000"); //zona consegna agente
                    }

                    //ai 14 caratteri sulla riga dell'ordine
                    miapuntoaln2 = "00000000000000";

                    // The unit price is written through f_len14. If the price does not parse, the
                    // 14 zeros set just before stay in place.
                    try
                    {
                        miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["PREZZO_UNITARIO_ORDINE"].ToString().Trim()));
                    }
                    catch
                    {
                    }
                    miastringa.Append(miapuntoaln2);
                }
                // The MDGF flag inserts an 11-character VAT number before the trailing sections.
                if (GestioneApplicazione.Cl_Applicazione.MDGF)
                {
                    miastringa.Append(Formattastringa(tabtesord["Partiva"].ToString(), 11));
                }

                if (GestioneApplicazione.Cl_Applicazione.Brabero == false)
                {
                    //scrivo la nota totfat
                    if (scrivitestata & Zalterel)
                    {
                        miastringa.Append("    "); //totfat
                        miastringa.Append(Formattastringa(f_nota(tabtesord["Nota_ord"].ToString()), 156)); //nota
                        miastringa.Append(Formattastringa(tabtesord["Tiponota"].ToString(), 1)); //tipo nota

                        scrivitestata = false;
                    }

                    // For ALGIDA, outside the price-adjusting companies, booking code, totals, VAT
                    // figures and agent code are appended. TOTALE fills both the goods amount and
                    // the invoice total.
                    if (GestioneApplicazione.Cl_Applicazione.ALGIDA && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA == false)
                    {
                        miastringa.Append(Formattastringa(tabtesord["DescrizionePrenotazione"].ToString().Trim(), 3)); //codice prenotazione
                        miastringa.Append(Formattaincasso(tabtesord["TOTALE"].ToString().Trim(), 11)); //importo merce
                        miastringa.Append(Formattaincasso(tabtesord["IVA"].ToString().Trim(), 11)); //totale iva
                        miastringa.Append(Formattaincasso(tabtesord["TOTALE"].ToString().Trim(), 11)); //totale fattura
                        miastringa.Append(Formattaincasso(tabtesord["IVA_TOT"].ToString().Trim(), 11)); // iva totale
                        miastringa.Append(Formattastringa(tabtesord["Codice_agente"].ToString().Trim(), 10)); //codice agente

                    }
                    else if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA == false)
                    {
                        // Two 1-character block fields follow. The first carries Bloccato only
                        // when credit control is on with positive tolerance days, otherwise it is
                        // blank. The second always carries Bloccato.
                        if ((GestioneApplicazione.Cl_Applicazione.Gestione_Controllo_Fido && GestioneApplicazione.Cl_Applicazione.Giorni_Tolleranza_Fido > 0))
                        {
                            miastringa.Append(Formattastringa(tabtesord["Bloccato"].ToString().Trim(), 1));
                        }
                        else
                        {
                            miastringa.Append(" ");
                        }
                        miastringa.Append(Formattastringa(tabtesord["Bloccato"].ToString().Trim(), 1));

                    }
                    // Resalable-return flag, a 20-character client code and the cancelled flag are
                    // added, except for VELLAVIA, REGGIANA and several Societa matches.
                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("FERRI LUCA") < 0 && GestioneApplicazione.Cl_Applicazione.VELLAVIA == false && GestioneApplicazione.Cl_Applicazione.REGGIANA == false && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") < 0)
                    {
                        miastringa.Append(Formattastringa(tabtesord["Reso_Rivendibile"].ToString().Trim(), 1)); //rigadec->Reso_rivendibile 
                        //verifico se è cliente attuale
                        if (GestioneApplicazione.Cl_Applicazione.ALGIDA || GestioneApplicazione.Cl_Applicazione.TALBELIO)
                        {
                            if (tabtesord["Codice_Cliente"].ToString() == "999001")
                            {
                                miastringa.Append(Formattastringa("", 20)); //codice cliente a vuoto
                            }
                            else
                            {
                                miastringa.Append(Formattastringa(tabtesord["Codice_Cliente"] == null ? "" : tabtesord["Codice_Cliente"].ToString().Trim(), 20));
                            }
                        }
                        else
                        {
                            miastringa.Append(Formattastringa(tabtesord["Codice_Cliente"] == null ? "" : tabtesord["Codice_Cliente"].ToString().Trim(), 20));
                        }
                        miastringa.Append(Formattastringa(tabtesord["Annullato"].ToString().Trim(), 1));
                    }
                }

                //Spedizione file BRABERO
                if (GestioneApplicazione.Cl_Applicazione.Brabero)
                {
                    // The billing client code is exported only for types F, D, E and O; other
                    // types get ten blanks.
                    if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "F" || tabtesord["TIPODOCUMENTO"].ToString().Trim() == "D" || tabtesord["TIPODOCUMENTO"].ToString().Trim() == "E" || tabtesord["TIPODOCUMENTO"].ToString().Trim() == "O")
                    {
                        miastringa.Append(Formattastringa(tabtesord["CLIENTE_FATTURA"].ToString().Trim(), 10)); //codice cliente
                    }
                    else
                    {
                        miastringa.Append(Formattastringa("", 10)); //codice cliente
                    }

                    // Each document type maps to a 19-character literal of code plus description,
                    // and unknown types get blanks. The following fields therefore start at the
                    // same position whatever the type.
                    if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "P")
                    {
                        miastringa.Append("OORDOrdine di Caric");  //documento
                    }
                    else if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "F")
                    {
                        miastringa.Append("FFATFattura Accompa");  //documento
                    }
                    else if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "N")
                    {
                        miastringa.Append("SN.CNota di accredi");  //documento
                    }
                    else if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "D")
                    {
                        miastringa.Append("DDDTDDT            ");  //documento
                    }
                    else if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "E")
                    {
                        miastringa.Append("EFATFattura Differi");  //documento
                    }
                    else if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "T")
                    {
                        miastringa.Append("TRESReso  magazzino");  //documento
                    }
                    else
                    {
                        miastringa.Append("                   ");  //documento
                    }

                    // Each of the four VAT brackets writes taxable amount via f_len14, a
                    // 15-character filler and the rate × 100 padded to 4: a rate of 22 gives
                    // "2200" and 4 gives "0400". None of these conversions are guarded.
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["IMPONIBILE1"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2);
                    miastringa.Append(Formattastringa("", 15));
                    miastringa.Append((Convert.ToDouble(tabtesord["PERCIVA1"].ToString()) * 100).ToString().PadLeft(4, '0'));

                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["IMPONIBILE2"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2);
                    miastringa.Append(Formattastringa("", 15));
                    miastringa.Append((Convert.ToDouble(tabtesord["PERCIVA2"].ToString()) * 100).ToString().PadLeft(4, '0'));

                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["IMPONIBILE3"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2);
                    miastringa.Append(Formattastringa("", 15));
                    miastringa.Append((Convert.ToDouble(tabtesord["PERCIVA3"].ToString()) * 100).ToString().PadLeft(4, '0'));

                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["IMPONIBILE4"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2);
                    miastringa.Append(Formattastringa("", 15));
                    miastringa.Append((Convert.ToDouble(tabtesord["PERCIVA4"].ToString()) * 100).ToString().PadLeft(4, '0'));

                    //incassatocassa
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["INCASSATO"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2);
                    miastringa.Append(Formattastringa(tabtesord["Tipo_incasso"].ToString().Trim(), 1));

                    miastringa.Append(Formattastringa(GestioneApplicazione.Cl_Applicazione.Codice_terminale, 10)); //codice terminale 
                    miastringa.Append(Formattastringa(tabtesord["NUMERODOCUMENTO"].ToString().Trim(), 10)); //numero documento
                    // The document date field is the export day from the device clock, not a
                    // column of the row.
                    miastringa.Append(DateTime.Today.ToString("ddMMyyyy")); //data documento
                    miastringa.Append(Formattastringa(tabtesord["NUMASSEGNO"].ToString().Trim(), 20)); //Numero assegno
                    miastringa.Append(Formattastringa(tabtesord["ABIASSEGNO"].ToString().Trim(), 5)); //abi assegno
                    miastringa.Append(Formattastringa(tabtesord["CABASSEGNO"].ToString().Trim(), 5)); //cab assegno
                    if (tabtesord["TIPODOCUMENTO"].ToString().Trim() == "P")
                    {
                        miastringa.Append(Formattastringa("Prenotazione carico", 40)); //intestatario assegno
                    }
                    else
                    {
                        miastringa.Append(Formattastringa(tabtesord["Nome_Cliente1"].ToString().Trim(), 40)); //intestatario assegno
                    }
                    miastringa.Append(Formattastringa(tabtesord["Nome_Cliente2"].ToString().Trim(), 40)); //intestatario assegno
                    miastringa.Append(Formattastringa(tabtesord["Annullato"].ToString().Trim(), 1)); //Stato
                    miastringa.Append(Formattastringa("", 50)); //Consegna Ragiosoc consegna
                    miastringa.Append(Formattastringa(tabtesord["Nome_FATTURAZIONE"].ToString().Trim(), 40)); //fattura Ragiosoc consegna
                    miastringa.Append(Formattastringa(tabtesord["Nome_FATTURAZIONE2"].ToString().Trim(), 40)); //fattura Ragioso consegna2
                    miastringa.Append(Formattastringa(tabtesord["Indirizzo_FATTURAZIONE"].ToString().Trim(), 40)); //fattura Indirizzo consegna
                    miastringa.Append(Formattastringa(tabtesord["Localita_FATTURAZIONE"].ToString().Trim(), 40)); //fattura Localita consegna
                    miastringa.Append(Formattastringa(tabtesord["Cap_FATTURAZIONE"].ToString().Trim(), 5)); //fattura Cap consegna
                    miastringa.Append(Formattastringa(tabtesord["Provincia_FATTURAZIONE"].ToString().Trim(), 2)); //fattura Provincia consegna
                    miastringa.Append(Formattastringa(tabtesord["PIVA_FATTURAZIONE"].ToString().Trim(), 11)); //fattura Iva
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["TOTSCONTI"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2); //Totale sconti riga
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["SCONTIPROMO"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2); ; //Totale sconti commerciali
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["TOTSCONTI"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2); ; //Totale sconti riga 2
                    miastringa.Append(GestioneApplicazione.Cl_Applicazione.Filiale_Agente.PadRight(6, ' ')); //Filiale
                    // The reference order date is parsed only when the text is non-empty, thanks
                    // to short-circuit &&. The DateTime.MinValue check then turns a minimum date
                    // into eight blanks as well.
                    if (tabtesord["DATAORDRIF"].ToString().Trim() != "" && Convert.ToDateTime(tabtesord["DATAORDRIF"].ToString()) != DateTime.MinValue)
                    {
                        miastringa.Append(Convert.ToDateTime(tabtesord["DATAORDRIF"].ToString()).ToString("ddMMyyyy"));
                    }
                    else
                    {
                        miastringa.Append(Formattastringa("", 8));
                    }
                    miastringa.Append(Formattastringa("", 10)); //Sospeso
                    miastringa.Append(Formattastringa("", 10)); //Data Sospeso
                    // The line VAT rate uses the same × 100 and left zero-fill as the brackets: 10
                    // gives "1000".
                    miastringa.Append((Convert.ToDouble(tabtesord["iva_ordine"].ToString()) * 100).ToString().PadLeft(4, '0')); //Aliquota iva
                    if (GestioneApplicazione.Cl_Applicazione.Brabero)
                    {
                        miastringa.Append(Formattastringa(tabtesord["CODICEMACRO"].ToString().Trim(), 9));
                    }
                    else
                    {
                        miastringa.Append(Formattastringa("", 3)); ; //bsti complementari
                        miastringa.Append(Formattastringa("", 3)); ; //bsti ceduti
                        miastringa.Append(Formattastringa("", 3)); ; //bsti obsoleti
                    }

                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["TOTSCONTI"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2); //Totale sconti pertinenti
                    miapuntoaln2 = f_len14(Convert.ToDecimal(tabtesord["SCONTIPROMO"].ToString().Trim()));
                    miastringa.Append(miapuntoaln2); //Totale sconti commerciali
                    // Net unit price: the first discount applies to the list price, then discounts
                    // 2, 3 and 4 are summed and applied to that result. Price 10 with discount 1
                    // at 10 gives 9; with 5 + 0 + 5 it becomes 9 − 0.9 = 8.1. A parse error keeps
                    // whatever value was reached.
                    Ponderale = 0;
                    try
                    {
                        Ponderale = Convert.ToDecimal(tabtesord["PREZZO_UNITARIO_ORDINE"].ToString());
                        Ponderale = Ponderale - ((Ponderale * Convert.ToDecimal(tabtesord["SCONTOP1_ORDINE"].ToString()) / 100));
                        Ponderale = Ponderale - ((Convert.ToDecimal(tabtesord["SCONTOP2_ORDINE"].ToString()) + Convert.ToDecimal(tabtesord["SCONTOP3_ORDINE"].ToString()) + Convert.ToDecimal(tabtesord["SCONTOP4_ORDINE"].ToString())) * Ponderale / 100);
                    }
                    catch
                    {
                    }
                    miastringa.Append(f_len14(Ponderale)); //Prezzo netto riga
                    // The net line amount is the net price times the quantity, for example 8.1 × 4
                    // = 32.4. This conversion is outside the try, so a non-numeric quantita_ordine
                    // throws.
                    Ponderale = Ponderale * Convert.ToDecimal(tabtesord["quantita_ordine"].ToString());
                    miastringa.Append(f_len14(Ponderale)); //Importo netto lordo riga
                    miastringa.Append(Formattastringa(tabtesord["DesArt_Ige"] == DBNull.Value ? "" : tabtesord["DesArt_Ige"].ToString().Trim(), 40)); //Desc articolo
                    // The last 5-character field is "10000" when the fourth discount is 99.98 or
                    // more, and "00000" otherwise.
                    if (Convert.ToDouble(tabtesord["SCONTOP4_ORDINE"].ToString()) >= 99.98)
                    {
                        miastringa.Append("10000"); //Unità di vendita
                    }
                    else
                    {
                        miastringa.Append("00000");
                    }
                }
            }
            // Returns the finished line for every path except VELLAVIA, which returned earlier.
            // The builder passed by ref holds the same text.
            return miastringa.ToString();
        }
    }
}
