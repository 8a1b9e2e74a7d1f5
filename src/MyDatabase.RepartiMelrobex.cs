/*
 * Reads lookup data from the local SQLite database and turns fixed-width text lines into
 * promotion, sub-department, delivery-round and sales-history records. It also resets document
 * counters at year change, archives orders and reverses collected payments. Each database method
 * goes through the shared static mycommand, overwriting its CommandText; parameterised methods
 * clear Parameters before binding and again when done, so calls must not interleave. The list
 * readers fill a list owned by the caller and return the first code read, so the caller can
 * preselect it. The record parsers move a pos cursor by field widths, sometimes jumping to
 * absolute offsets, and use GetDateValue to turn six- or eight-digit dates into "yyyy-MM-dd
 * 00:00:00" strings for Convert.ToDateTime.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;
using IxteNia.GestioneApplicazione;
using System.Web;
using IxteNia.DefinizioneTipi;

namespace IxteNia
{
    partial class MyDatabase
    {

        /// <summary>
        /// Ritorna Vero se esiste almeno 1 Gamma associata a clienti
        /// </summary>
        /// <returns></returns>
        public static bool ExistsGammeCli()
        {
            // n stays 0 when the database or connection is not available, so the method then
            // returns false instead of failing.
            int n = 0;
            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();

                if (myconnection != null)
                {
                    // The dedicated customer-range table is checked first; the customer master is
                    // only queried when this count is zero or the query fails.
                    mycommand.CommandText = "select count(*) as tot from SIACLIENTIGAMME";
                    try
                    {
                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        if (sqlite_datareader2.Read())
                        {
                            // A NULL count is read as 0; the value comes back as an object, so it
                            // goes through ToString before Convert.ToInt32.
                            n = (sqlite_datareader2["tot"]) == System.DBNull.Value ? 0 : Convert.ToInt32(sqlite_datareader2["tot"].ToString());
                        }
                        sqlite_datareader2.Close();
                    }
                    catch { }

                    // Fallback: counts customers whose gamma column is neither NULL nor empty. For
                    // example, 0 rows in SIACLIENTIGAMME and 3 such customers gives n = 3 and a
                    // true result.
                    if (n == 0)
                    {
                        mycommand.CommandText = "select count(*) as tot from Anagraficaclienti where gamma is not null and gamma <>''";
                        try
                        {
                            SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                            if (sqlite_datareader2.Read())
                            {
                                n = (sqlite_datareader2["tot"]) == System.DBNull.Value ? 0 : Convert.ToInt32(sqlite_datareader2["tot"].ToString());
                            }
                            sqlite_datareader2.Close();
                        }
                        catch { }
                    }
                }

            }

            return n > 0;
        }


        /// <summary>
        /// Carica l'elenco dei sottoreparti di appartenenza degli articoli
        /// </summary>
        /// <param name="smacro"></param> Macroreparto
        /// <param name="sreparto"></param> Reparto
        /// <param name="MyListReparti"></param> Elenco dei reparti
        /// <returns></returns>
        public static string Leggi_SottoReparti(string smacro, string sreparto, List<DefinizioneTipi.TableItem_Macroreparti> MyListReparti)
        {
            // Returns the first sub-department code read, or "" when there are no rows, the
            // database is unavailable or the query fails.
            string quale = "";
            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();
                if (myconnection != null)
                {

                    // The trim condition drops rows with a blank sub-department code, which are
                    // the rows that describe the macro department or the department itself rather
                    // than a sub-department.
                    mycommand.CommandText = "select * from Sottoreparti where Codicemacro  =@Codicemacro AND Codicereparto =@Codicereparto AND  trim(codicesottoreparto) <>''  order by Codicesottoreparto  ASC";
                    // Parameters are cleared before binding because mycommand is shared and may
                    // still hold values from an earlier call.
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@Codicemacro", smacro);
                    mycommand.Parameters.AddWithValue("@Codicereparto", sreparto);

                    try
                    {

                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        while (sqlite_datareader2.Read())
                        {
                            DefinizioneTipi.TableItem_Macroreparti re = new DefinizioneTipi.TableItem_Macroreparti();
                            re.Descrizione = sqlite_datareader2["Descrizione"].ToString();
                            re.Codicemacro = sqlite_datareader2["Codicemacro"].ToString().Trim();
                            re.Codicereparto = sqlite_datareader2["Codicereparto"].ToString().Trim();
                            re.Codicesottoreparto = sqlite_datareader2["Codicesottoreparto"].ToString().Trim();
                            // Rows arrive in ascending code order, so quale ends up as the lowest
                            // sub-department code of the department.
                            if (quale.Trim() == "") { quale = re.Codicesottoreparto; }
                            MyListReparti.Add(re);
                        }
                        sqlite_datareader2.Close();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Clearing in finally leaves the shared command without these parameters
                        // for the next query, even when reading fails.
                        mycommand.Parameters.Clear();
                    }
                }

            }
            return quale;

        }

        /// <summary>
        /// Carica l'elenco dei reparti (ed eventuale sottoreparto x single click) cui sono associati gli articoli
        /// </summary>
        /// <param name="smacro"></param> Macroreparto a filtro
        /// <param name="check_ed"></param> True = elenco eldett, False = elenco assortimento 
        /// <param name="MyListReparti"></param> elenco dei reparti
        /// <returns></returns>
        public static string Leggi_Reparti(string smacro, bool check_ed, List<DefinizioneTipi.TableItem_Macroreparti> MyListReparti)
        {
            bool first = true;
            string quale = "";
            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();
                if (myconnection != null)
                {
                    // With check_ed, only department rows of exactly this macro are read (blank
                    // sub-department, non-blank department). Without it, every macro whose code
                    // compares at or above smacro is read, including its header row with a blank
                    // department code.
                    if (check_ed)
                    {

                        mycommand.CommandText = "select * from Sottoreparti where Codicemacro  =@Codicemacro AND Codicesottoreparto ='' AND Codicereparto <>''  order by Codicereparto  ASC";
                    }
                    else
                    {

                        // Rows are ordered by macro and then department. A header row with an
                        // empty Codicereparto sorts first within its macro, so in this branch
                        // quale can come back empty.
                        mycommand.CommandText = "select * from Sottoreparti where Codicemacro  >=@Codicemacro AND Codicesottoreparto ='' order by Codicemacro,Codicereparto  ASC";
                    }
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@Codicemacro", smacro);

                    try
                    {

                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        int n = 0;
                        while (sqlite_datareader2.Read())
                        {
                            if (first)
                            {
                                // Only the first row sets quale; the first flag is cleared at the
                                // end of each pass, so later rows leave it unchanged.
                                quale = sqlite_datareader2["Codicereparto"].ToString().Trim();
                            }
                            DefinizioneTipi.TableItem_Macroreparti re = new DefinizioneTipi.TableItem_Macroreparti();
                            re.Descrizione = sqlite_datareader2["Descrizione"].ToString();
                            re.Codicemacro = sqlite_datareader2["Codicemacro"].ToString().Trim();
                            re.Codicereparto = sqlite_datareader2["Codicereparto"].ToString().Trim();
                            re.Codicesottoreparto = sqlite_datareader2["Codicesottoreparto"].ToString().Trim();
                            MyListReparti.Add(re);
                            first = false;
                            n++;
                        }
                        sqlite_datareader2.Close();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        mycommand.Parameters.Clear();
                    }
                }

            }
            return quale;

        }


        /// <summary>
        /// Carica l'elenco dei macroreparti cui sono associati gli articoli
        /// </summary>
        /// <param name="MyListMacroReparti"></param> 
        /// <returns></returns>
        public static string Leggi_Macroeparti(List<DefinizioneTipi.TableItem_Macroreparti> MyListMacroReparti)
        {
            string quale = "";
            bool first = true;
            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();
                if (myconnection != null)
                {
                    // Application settings decide the query. This branch lists only macro header
                    // rows, sorted by description.
                    if (Cl_Applicazione.DORVATIX || Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 ||
                        Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 ||
                        Cl_Applicazione.Briravan)
                    {
                        mycommand.CommandText = "select * from Sottoreparti where Codicereparto  ='' AND Codicesottoreparto ='' order by Descrizione  ASC";
                    }
                    else
                    if (Cl_Applicazione.VELLAVIA)
                    {
                        // This branch reads every row of the table, so macros, departments and
                        // sub-departments all appear, sorted by macro code, and the indentation
                        // below makes the levels visible.
                        mycommand.CommandText = "select * from Sottoreparti  order by Codicemacro  ASC";
                    }
                    else
                    {
                        // Default branch: only macro header rows, sorted by macro code.
                        mycommand.CommandText = "select * from Sottoreparti where Codicereparto  ='' AND Codicesottoreparto ='' order by Codicemacro  ASC";
                    }


                    try
                    {

                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        int n = 0;
                        while (sqlite_datareader2.Read())
                        {
                            // quale takes the macro code of the first row in the chosen sort
                            // order, which is the first entry the caller's list will show.
                            if (first) { quale = sqlite_datareader2["Codicemacro"].ToString().Trim(); }
                            first = false;
                            DefinizioneTipi.TableItem_Macroreparti re = new DefinizioneTipi.TableItem_Macroreparti();
                            // Descriptions are indented by level: ten spaces for a sub-department
                            // row, five for a department row, none for a macro row. For example, a
                            // department "Bevande" is shown as "     Bevande".
                            if (sqlite_datareader2["Codicereparto"].ToString().Trim() != "")
                            {
                                if (sqlite_datareader2["Codicesottoreparto"].ToString().Trim() != "")
                                {
                                    re.Descrizione = "          " + sqlite_datareader2["Descrizione"].ToString();
                                }
                                else
                                {
                                    re.Descrizione = "     " + sqlite_datareader2["Descrizione"].ToString();
                                }
                            }
                            else
                            {
                                re.Descrizione = sqlite_datareader2["Descrizione"].ToString();
                            }
                            re.Codicemacro = sqlite_datareader2["Codicemacro"].ToString().Trim();
                            re.Codicereparto = sqlite_datareader2["Codicereparto"].ToString().Trim();
                            re.Codicesottoreparto = sqlite_datareader2["Codicesottoreparto"].ToString();
                            MyListMacroReparti.Add(re);
                            n++;
                        }
                        sqlite_datareader2.Close();
                    }
                    catch
                    {
                    }
                }

            }
            return quale;

        }

        /// <summary>
        /// Fills the caller's list with the distinct customer cities in ascending order. A NULL
        /// city becomes an empty entry, because DBNull converts to "", and any query error is
        /// swallowed, leaving the list as filled so far.
        /// </summary>
        public static void LeggiLocalita(List<string> lista_localita)
        {

            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();

                if (myconnection != null)
                {
                    mycommand.CommandText = "select distinct Citta from AnagraficaClienti order by Citta ASC";
                    try
                    {
                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        int n = 0;
                        while (sqlite_datareader2.Read())
                        {
                            lista_localita.Add(sqlite_datareader2["Citta"].ToString());
                            n++;
                        }
                        sqlite_datareader2.Close();
                    }
                    catch
                    {
                    }
                }

            }

        }


        /// <summary>
        /// Formats a fixed-width number with d implied decimals and an optional trailing sign.
        /// Example: v = "001234-", d = 2, segno = true: l becomes 6, the integer part "0012" gives
        /// 12, v[6] is '-', and the result is "-12.34".
        /// </summary>
        public static string GetDecimalValue(string v, int d, bool segno)
        {
            // A ulong drops the leading zeros of the integer part, so "0012" becomes 12.
            ulong ipart = 0;

            // v.Length is read outside the try, so a null v throws and is not turned into "0".
            int l = v.Length;

            System.Text.StringBuilder res = new System.Text.StringBuilder(l + 2);

            try
            {
                if (segno)
                {
                    // With segno the last character holds the sign, so it is left out of the digit
                    // width, and v[l] then points at it.
                    l--;
                }
                // la parte intera sappiamo che non ha segno, le cifre letto stanno a sinistra e gli spazi a destra
                ipart = System.Convert.ToUInt64(v.Substring(0, l - d).Trim());

                // The sign is only checked when segno is set, and anything other than '-' counts
                // as positive.
                if (segno && v[l] == '-')
                {
                    res.Append("-");
                }

                res.Append(System.Convert.ToString(ipart));
                if (d > 0)
                {
                    // Decimal digits are copied as text after trimming, so leading zeros are kept:
                    // "05" gives ".05".
                    res.Append("." + v.Substring(l - d, d).Trim());
                }

            }
            catch
            {
                // A blank integer part, non-digit characters or a v too short for d decimals all
                // end up here and give "0".
                return "0";
            }

            return res.ToString();
        }


        /// <summary>
        /// Reads the first eight characters as year (4), month (2) and day (2), and builds
        /// "yyyy-MM-dd 00:00:00".
        /// </summary>
        public static string GetDateRevValue(string v, bool reverse)
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder(12);
            uint year = 0, month = 0, day = 0;
            int l = v.Length;
            // Parse errors are swallowed; the components then stay 0 and the check below returns
            // an empty string.
            try
            {
                year = System.Convert.ToUInt16(v.Substring(0, 4));
                month = System.Convert.ToUInt16(v.Substring(4, 2));
                day = System.Convert.ToUInt16(v.Substring(6, 2));
                if (l < 8)
                {
                    if (year > 79)
                    {
                        year += 1900;
                    }
                    else
                    {
                        year += 2000;
                    }
                }
            }
            catch
            {
            }

            // A zero year, month or day, such as an all-zero field, gives "" rather than a date
            // string.
            if (year > 0 && month > 0 && day > 0)
            {
                string sday = day.ToString();
                // Day and month are padded to two digits so the result keeps the fixed
                // "yyyy-MM-dd" layout that Converti_Data reads back by offset.
                if (sday.Length == 1)
                {
                    sday = "0" + sday;
                }
                string smonth = month.ToString();
                if (smonth.Length == 1)
                {
                    smonth = "0" + smonth;
                }

                res.Append(year.ToString() + "-" + smonth + "-" + sday + " 00:00:00");
            }
            return res.ToString();
        }

        /// <summary>
        /// Ricava una stringa data formato standard a partire da una in formato americano
        /// </summary>
        /// <param name="v"></param> Dato in ingresso
        /// <param name="reverse"></param> False=  ddmmyy  True = mmddyy
        /// <returns></returns>
        public static string GetDateValue(string v, bool reverse)
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder(12);
            uint year = 0, month = 0, day = 0;
            int l = v.Length;
            try
            {
                // The year starts at offset 4 and is four digits long when the input is longer
                // than six characters, otherwise two. reverse picks ddMMyy or MMddyy for the first
                // four characters.
                year = System.Convert.ToUInt16(v.Substring(4, l > 6 ? 4 : 2));
                month = System.Convert.ToUInt16(v.Substring(reverse ? 0 : 2, 2));
                day = System.Convert.ToUInt16(v.Substring(reverse ? 2 : 0, 2));
                // Two-digit years are expanded around a pivot: above 79 gives 19xx and 79 or less
                // gives 20xx, so 85 becomes 1985 and 12 becomes 2012.
                if (l < 8)
                {
                    if (year > 79)
                    {
                        year += 1900;
                    }
                    else
                    {
                        year += 2000;
                    }
                }
            }
            catch
            {
            }

            // An all-zero date such as "000000" gives ""; callers that pass this to
            // Convert.ToDateTime get a FormatException, which is why the history parser checks for
            // "000000" first.
            if (year > 0 && month > 0 && day > 0)
            {
                string sday = day.ToString();
                if (sday.Length == 1)
                {
                    sday = "0" + sday;
                }
                string smonth = month.ToString();
                if (smonth.Length == 1)
                {
                    smonth = "0" + smonth;
                }

                res.Append(year.ToString() + "-" + smonth + "-" + sday + " 00:00:00");

            }
            return res.ToString();
        }

        /// <summary>
        /// Ricava una data a patire da una data formato standard in formnato americano
        /// </summary>
        /// <param name="sdata"></param>
        /// <returns></returns>
        public static DateTime GetDateValue2(string sdata)
        {
            DateTime r_Data = new DateTime(
             (Int16)Convert.ToInt16(sdata.Substring(4, 4)),
             (Int16)Convert.ToInt16(sdata.Substring(2, 2)),
            (Int16)Convert.ToInt16(sdata.Substring(0, 2)));
            return r_Data;
        }
        /// <summary>
        /// Dato un formato data di input ridaresti un formato data di output
        /// </summary>
        public static DateTime Converti_Data(string sdata)
        {
            DateTime r_Data = new DateTime(
            (Int16)Convert.ToInt16(sdata.Substring(0, 4)),
            (Int16)Convert.ToInt16(sdata.Substring(5, 2)),
            (Int16)Convert.ToInt16(sdata.Substring(8, 2)));
            return r_Data;
        }
        /// <summary>
        /// Parses a promotion header line: customer 10, promo code 6, description 100, start 8, end
        /// 8, type 13, treatment 11, choice flag 1, which ends at offset 157, then an optional
        /// minimum quantity.
        /// </summary>
        private static PROMO_TESTA F_record_PromoTesta(string ss)
        {
            PROMO_TESTA rc = new PROMO_TESTA();
            int pos = 0;
            // Lines under 10 characters give null so the caller can skip them; any longer line
            // must hold every field up to the flag, or Substring throws.
            if (ss.Length < 10)
            {
                return null;
            }
            // A blank customer code is stored as "*" instead of an empty string.
            rc.ClienteCodice = ss.Substring(pos, 10).Trim() != "" ? ss.Substring(pos, 10).Trim() : "*";
            pos += 10;
            rc.CodicePromo = ss.Substring(pos, 6).Trim();
            pos += 6;
            rc.DescrizionePromo = SafeTrim(ss.Substring(pos, 100).Trim());
            pos += 100;
            // The eight-character dates go through GetDateValue as ddMMyyyy; an all-zero date
            // gives "" and makes Convert.ToDateTime throw.
            rc.PromoDal = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 8).Trim(), false));
            pos += 8;
            rc.PromoAl = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 8).Trim(), false));
            pos += 8;
            rc.TipoPromo = SafeTrim(ss.Substring(pos, 13).Trim());
            pos += 13;
            rc.Trattamento = SafeTrim(ss.Substring(pos, 11).Trim());
            pos += 11;
            rc.PromoAScelta = SafeTrim(ss.Substring(pos, 1).Trim());
            pos += 1;
            rc.QuantitaMinima = 0;
            if (ss.Length > 163)
            {
                // The quantity has four implied decimals: "000025000" gives 2.5.
                rc.QuantitaMinima = Convert.ToDouble(ss.Substring(pos, 9).Trim()) / 10000;
            }
            return rc;
        }

        /// <summary>
        /// Parses a promotion article line: promo 6, article 15, price 6, discount 5 and surcharge
        /// 5 at offsets 0 to 36, then optional fields at fixed offsets 87, 92 and 97.
        /// </summary>
        private static PROMO_LISTA_ARTICOLI F_record_PromoArticoli(string ss)
        {
            PROMO_LISTA_ARTICOLI rc = new PROMO_LISTA_ARTICOLI();
            int pos = 0;
            if (ss.Length < 10)
            {
                return null;
            }
            rc.CodicePromo = ss.Substring(pos, 6).Trim();
            pos += 6;
            rc.CodiceArticolo = ss.Substring(pos, 15).Trim();
            pos += 15;
            // Amounts carry two implied decimals: a price of "001250" gives 12.5 and a discount of
            // "01000" gives 10.
            rc.PrezzoPromo = Convert.ToDouble(ss.Substring(pos, 6)) / 100;
            pos += 6;
            rc.PercSconto = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            pos += 5;
            rc.PercMaggiorazione = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            pos += 5;

            // The cursor jumps to absolute offset 87; characters 37 to 86 are not read.
            pos = 87;
            if (ss.Length > pos)
            {
                rc.PercSconto2 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            }
            pos += 5;

            if (ss.Length > pos)
            {
                rc.PercSconto3 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            }
            // Lines longer than 100 characters carry a second price at offset 97 with three
            // decimals, which replaces the one read above: "012345" gives 12.345.
            if (ss.Length > 100)
            {
                rc.PrezzoPromo = Convert.ToDouble(ss.Substring(97, 6)) / 1000;
            }

            return rc;
        }

        /// <summary>
        /// Parses a promotion-to-customer link: customer code 10, where blank becomes "*" as in the
        /// header parser, then promo code 6.
        /// </summary>
        private static PROMO_ATTIVE_CLIENTE F_record_PromoClienti(string ss)
        {
            PROMO_ATTIVE_CLIENTE rc = new PROMO_ATTIVE_CLIENTE();
            int pos = 0;
            if (ss.Length < 10)
            {
                return null;
            }
            rc.CodiceCliente = ss.Substring(pos, 10).Trim() != "" ? ss.Substring(pos, 10).Trim() : "*";
            pos += 10;
            rc.CodicePromo = ss.Substring(pos, 6).Trim();
            pos += 6;

            return rc;
        }

        /// <summary>
        /// Parses a promotion filter line: promo 6, article 15, then four 30-character codes for
        /// group, family, type and line, then price, discount and surcharge with two implied
        /// decimals, so a full line needs 157 characters.
        /// </summary>
        private static PROMO_RIGHE_FILTRO F_record_PromoRighe(string ss)
        {
            PROMO_RIGHE_FILTRO rc = new PROMO_RIGHE_FILTRO();
            int pos = 0;
            if (ss.Length < 10)
            {
                return null;
            }
            rc.CodicePromo = ss.Substring(pos, 6).Trim();
            pos += 6;
            rc.CodiceArticolo = ss.Substring(pos, 15).Trim();
            pos += 15;
            rc.CodiceGruppo = ss.Substring(pos, 30).Trim();
            pos += 30;
            rc.CodiceFamiglia = ss.Substring(pos, 30).Trim();
            pos += 30;
            rc.CodiceTipo = ss.Substring(pos, 30).Trim();
            pos += 30;
            rc.CodiceLinea = ss.Substring(pos, 30).Trim();
            pos += 30;
            rc.PrezzoPromo = Convert.ToDouble(ss.Substring(pos, 6)) / 100;
            pos += 6;
            rc.PercSconto = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            pos += 5;
            rc.PercMaggiorazione = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            pos += 5;

            return rc;
        }

        /// <summary>
        /// Keeps the document counters of TERMINALTENTATA in step with the calendar year. Nothing
        /// here catches exceptions, so a failing query or a non-numeric ANNO reaches the caller.
        /// </summary>
        public static void Verifica_Numeratori()
        {

            bool azzera_terminale = false;
            SqliteConnection myconnection = GetConnection();
            if (myconnection != null)
            {
                mycommand.CommandText = "select ANNO FROM TERMINALTENTATA";
                SqliteDataReader verifica_terminale = mycommand.ExecuteReader();
                // Only the first row is checked; a NULL year is first set to a fixed year so that
                // the numeric comparison below can parse it.
                if (verifica_terminale.Read() && verifica_terminale["ANNO"] == System.DBNull.Value)
                {
                    azzera_terminale = true;
                }
                verifica_terminale.Close();
            }
            if (azzera_terminale)
            {
                // The UPDATE has no WHERE clause, so it sets the year on every row of the table.
                mycommand.CommandText = "UPDATE TERMINALTENTATA SET ANNO = '2019'";
                mycommand.ExecuteNonQuery();
            }

            azzera_terminale = false;
            mycommand.CommandText = "select ANNO FROM TERMINALTENTATA";
            SqliteDataReader verifica_anno = mycommand.ExecuteReader();
            if (verifica_anno.Read())
            {
                // A stored year below the current one triggers the reset; the stored year is
                // parsed with Convert.ToInt32.
                if (Convert.ToInt32(verifica_anno["ANNO"].ToString()) < DateTime.Today.Year) azzera_terminale = true;
            }
            verifica_anno.Close();
            if (azzera_terminale)
            {
                // Zeroes every numbering counter (delivery notes, invoices, returns, credit notes
                // and others) and stores the current year, so numbering restarts once per year.
                mycommand.CommandText = "UPDATE TERMINALTENTATA SET NUMERO_DDT=0, NUMERO_FAT=0, Numero_Reso_Cliente=0,Numero_Reso_Mag=0,Numero_XE=0,Numero_CAR=0,NumeroFattDiff=0, NumeroNC=0, UltimoCorrisp =0, ANNO = '" + DateTime.Today.ToString("yyyy") + "'";
                mycommand.ExecuteNonQuery();
            }
        }

        // quale 1 = listini 2= sconti
        public static void Verifica_Clienti(int quale)
        {

            if (Crea_Database())
            {
                SqliteConnection myconnection = GetConnection();

                if (myconnection != null)
                {
                    int r_count = 0;

                    if (quale == 1)
                    {
                        mycommand.CommandText = "select count(*) as tot  from  listino ";
                    }
                    else
                    {
                        mycommand.CommandText = "select count(*) as tot from  sconti ";
                    }

                    // Unlike the readers above, this method opens the connection itself before
                    // running the count.
                    myconnection.Open();
                    try
                    {
                        SqliteDataReader sqlite_datareader2 = mycommand.ExecuteReader();
                        if (sqlite_datareader2.Read())
                        {
                            string v = sqlite_datareader2["tot"].ToString();
                            r_count += 1;
                        }

                        sqlite_datareader2.Close();
                    }
                    catch (Exception e)
                    {

                        string v = e.Message;

                    }
                }


            }
        }




        #region FILE MELROBEX

        /// <summary>
        /// Splits a sub-department line: macro 3, department 3, sub-department 3, description 30,
        /// so it needs at least 39 characters. Blank codes trim to "", which is what the readers
        /// above compare against.
        /// </summary>
        private static SOTTOREPARTI f_Record_sottoreparti(string ss)
        {
            SOTTOREPARTI rs = new SOTTOREPARTI();
            rs.Codicemacro = ss.Substring(0, 3).Trim();
            rs.Codicereparto = ss.Substring(3, 3).Trim();
            rs.Codicesottoreparto = ss.Substring(6, 3).Trim();
            rs.Descrizione = ss.Substring(9, 30).Trim();
            return rs;

        }

        /// <summary>
        /// Splits a delivery-round line: customer 10, delivery day 1 (blank gives 0), consignee 4
        /// at offset 11, round number 2 at offset 15 and sequence 3 at offset 18. Character 17 is
        /// not read, so a line needs at least 21 characters.
        /// </summary>
        private static GIRICONSEGNA F_record_Giri(string ss)
        {
            int pos = 0;
            GIRICONSEGNA riga = new GIRICONSEGNA();
            riga.Cliente = ss.Substring(pos, 10).Trim();
            pos += 10;
            riga.Giorno = ss.Substring(pos, 1).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(pos, 1).Trim());
            pos += 1;
            riga.Consegnatario = ss.Substring(pos, 4).Trim();
            riga.NumeroGiro = ss.Substring(15, 2).Trim();
            riga.NumSeq = ss.Substring(18, 3).Trim();
            return riga;
        }
        /// <summary>
        /// Annulla gli incassi registrati sulle partite del documento indicato
        /// </summary>
        public static void Storicizza_Incassi(WebIncassiG7tResponse it_inca)
        {
            // A null argument does nothing; otherwise both updates below run with the same three
            // bound parameters.
            if (it_inca != null)
            {
                string scorpo;
                string wdata = it_inca.DataScadenza.ToString("yyyy-MM-dd");
                string v_nrDoc = it_inca.NumeroDoc;
                mycommand.Parameters.Clear();
                mycommand.Parameters.AddWithValue("@Cliente", it_inca.Cliente);
                // The due date is matched with LIKE and surrounding wildcards, so a stored value
                // that also has a time part still matches its yyyy-MM-dd.
                mycommand.Parameters.AddWithValue("@DataScadenza", "%" + wdata + "%");
                mycommand.Parameters.AddWithValue("@NumeroDoc", v_nrDoc);
                // scorpo opens a parenthesis that each branch below closes, so the OR only widens
                // the document-number test and not the customer or date tests.
                scorpo = " and (NumeroDoc = @NumeroDoc  " + "";
                if (v_nrDoc.StartsWith("DDT "))
                {
                    // For "DDT " numbers the stored form may replace the space with the terminal
                    // code between backslashes; for example "DDT 123" with terminal T1 also
                    // matches "DDT\T1\123".
                    mycommand.Parameters.AddWithValue("@NumeroDocTerminale", v_nrDoc.Replace(" ", @"\" + Cl_Applicazione.Codice_terminale + @"\"));
                    scorpo += " OR NumeroDoc = @NumeroDocTerminale)";
                }
                else
                {
                    scorpo += ")";
                }

                try
                {
                    // Subtracts the collected total from the amount and blanks all three payment
                    // slots, but only on rows where something was collected, so rows without a
                    // collection keep their amount.
                    mycommand.CommandText = "update partite set Importo=Importo- TotaleIncasso  ," +
                                  "Incasso1=0,Incasso2=0,Incasso3=0, " +
                                  "Tipoincasso1='',Tipoincasso2='',Tipoincasso3='' ," +
                                  "Nassegno1='',Nassegno2='',Nassegno3='' , " +
                                 "Abi1='',Abi2='',Abi3='' , " +
                                 "Cab1='', Cab2='',Cab3='', " +
                                 "Scadenzaincasso1='',Scadenzaincasso2='',Scadenzaincasso3='' , " +
                                 "DataIncasso1=''   where   ( totaleincasso <>0 OR Incasso1 <>0 ) and " +
                                 "Cliente=@Cliente and  DataScadenza like @DataScadenza  " + scorpo;


                    int n = mycommand.ExecuteNonQuery();

                    // Must run after the first update: it zeroes TotaleIncasso, and running it
                    // first would make the subtraction above remove nothing.
                    mycommand.CommandText = "update partite set  " +
                                                     "TotaleIncasso =0, giorniritardo=0 where  " +
                                                    "Cliente=@Cliente and DataScadenza like @DataScadenza  " + scorpo;

                    int k = mycommand.ExecuteNonQuery();
                }
                finally
                {
                    // Errors are not caught here and reach the caller; finally still clears the
                    // shared parameters.
                    mycommand.Parameters.Clear();
                }
            }
        }
        /// <summary>
        /// Storicizza ord inseriti
        /// </summary>
        public static void Storicizza_Ord(string sumord)
        {
            mycommand.Parameters.Clear();
            // A numeric order number is bound as a long and anything else as text, so the value
            // can be compared against an order number stored either way.
            mycommand.Parameters.AddWithValue("@NumeroOrdine", long.TryParse(sumord, out long numord) ? (object)numord : sumord);
            try
            {
                // Headers of this order, and every header of type 'X', are copied to the history
                // table. The _Sto tables must have the same columns, because of select *.
                mycommand.CommandText = "insert into Testata_Ordine_Sto select * from  Testata_Ordine where NumeroOrdine =@NumeroOrdine OR tipodocumento='X'";
                mycommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                string v = e.Message;
                mycommand.Parameters.Clear();
                // If the copy fails the method stops before deleting anything, so no header is
                // removed without its history copy.
                return;
            }

            try
            {
                // The headers are deleted before the rows are handled, so the row steps below can
                // find this order's rows through "not in Testata_Ordine".
                mycommand.CommandText = "delete from  Testata_Ordine where Numeroordine =@NumeroOrdine OR tipodocumento='X'";
                mycommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                string v = e.Message;
            }
            try
            {
                // Copies the rows of this order together with any rows whose header is gone;
                // because the headers were just deleted, this includes rows of the 'X' documents.
                mycommand.CommandText = "insert into Righe_Ordini_Sto select * from  Righe_Ordini where NumeroOrdine =@NumeroOrdine OR NumeroOrdine not in (select NumeroOrdine from Testata_Ordine)";
                mycommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                string v = e.Message;
            }
            // The remaining statement has no parameters, so they are cleared before it runs.
            mycommand.Parameters.Clear();

            // Removes every row left without a header. Failures in this and the two steps above
            // are only caught, so the method can finish with some rows not archived or not
            // deleted.
            mycommand.CommandText = "delete from  Righe_Ordini where NumeroOrdine not in (select NumeroOrdine from Testata_Ordine) "; try
            {
                mycommand.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                string v = e.Message;

            }

        }
        /// <summary>
        /// Parses a sales-history line holding up to four purchases. Every field starts at zero, ""
        /// or DateTime.MinValue, so empty purchase blocks keep those values.
        /// </summary>
        private static STORICO F_record_Storico_Melrobex(string ss)
        {
            STORICO r_storico = new STORICO();
            r_storico.QtaVenduta = 0;
            r_storico.UnitaVendita = "";
            r_storico.Omaggi = 0;
            r_storico.UvOma = "";
            r_storico.Cliente = "";
            r_storico.DataAcquisto = DateTime.MinValue;
            r_storico.DataAcquisto2 = DateTime.MinValue;
            r_storico.DataAcquisto3 = DateTime.MinValue;
            r_storico.DataAcquisto4 = DateTime.MinValue;

            r_storico.Prezzo = 0;
            r_storico.Prezzo2 = 0;
            r_storico.Prezzo3 = 0;
            r_storico.Prezzo4 = 0;
            r_storico.ScontoP1 = 0;
            r_storico.ScontoP2 = 0;
            r_storico.ScontoP3 = 0;
            r_storico.ScontoP4 = 0;
            r_storico.ScontoP5 = 0;
            r_storico.ScontoP12 = 0;
            r_storico.ScontoP13 = 0;
            r_storico.ScontoP14 = 0;
            r_storico.ScontoP22 = 0;
            r_storico.ScontoP23 = 0;
            r_storico.ScontoP24 = 0;
            r_storico.ScontoP52 = 0;
            r_storico.ScontoP32 = 0;
            r_storico.ScontoP33 = 0;
            r_storico.ScontoP34 = 0;
            r_storico.ScontoP53 = 0;
            r_storico.ScontoP42 = 0;
            r_storico.ScontoP43 = 0;
            r_storico.ScontoP44 = 0;
            r_storico.ScontoP54 = 0;


            int pos = 0;

            // The customer code is 6 characters, followed by a 3-character category that is
            // skipped.
            r_storico.Cliente = ss.Substring(pos, 6).Trim();
            pos += 6;
            pos += 3;  // L__STO_CODICECATEGORIA CHAR(3)

            r_storico.Articolo = ss.Substring(pos, 15).Trim();
            pos += 15;

            // The first date is ddMMyy at offset 24; the fields up to offset 48 are later replaced
            // by the fixed-offset block that starts at 85.
            r_storico.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));
            pos += 6;


            // Quantities have no implied decimals, while prices are divided by 100: "001250" gives
            // 12.5.
            r_storico.QtaVenduta = Convert.ToDouble(ss.Substring(pos, 6));
            pos += 6;
            pos += 6; //Storico.LastSalesDate  STO_DDTULTIMAVENDITA

            r_storico.UnitaVendita = "C";

            r_storico.Prezzo = 0;
            r_storico.Prezzo = Convert.ToDouble(ss.Substring(pos, 6)) / 100;
            pos += 6;

            // Uso le posizioni
            pos = 49;


            r_storico.ScontoP1 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;

            r_storico.ScontoP2 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;

            r_storico.ScontoP3 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;
            r_storico.ScontoP4 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;
            r_storico.ScontoP5 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;

            // Skips 16 characters (5 + 3 + 6 + 2), bringing pos to 85.
            pos += 5; //store sicumera

            pos += 3; //codice iva
            pos += 6; //sconto iva
            pos += 2; // Causale magazzino


            // The date at 85 is read without a zero check, so it must be a real date or
            // Convert.ToDateTime throws.
            r_storico.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));
            pos += 6;

            // The date at 91, when it is not zero, replaces the one just read; the "000000" check
            // keeps the "" that GetDateValue returns for zero dates away from Convert.ToDateTime.
            if (ss.Substring(pos, 6).Trim() != "000000")
            {

                r_storico.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));
            }
            pos += 6;

            // Quantity at 97, free goods at 103 and price at 106 replace the values read from the
            // first part of the line.
            r_storico.QtaVenduta = Convert.ToDouble(ss.Substring(pos, 6));
            pos += 6;

            r_storico.Omaggi = Convert.ToDouble(ss.Substring(pos, 3));
            pos += 3;


            r_storico.Prezzo = 0;
            r_storico.Prezzo = Convert.ToDouble(ss.Substring(pos, 6)) / 100;
            // The discounts of the first purchase are read again at 113 to 129; skipping four more
            // characters brings pos to 137.
            pos = 113;

            r_storico.ScontoP1 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;

            r_storico.ScontoP2 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;

            r_storico.ScontoP3 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;
            r_storico.ScontoP4 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
            pos += 4;
            r_storico.ScontoP5 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
            pos += 4;

            pos += 4; //StoreNumberEcr

            // The unit flag at 137 maps "B" to "U"; any other character gives "C".
            if (ss.Substring(pos, 1) == "B")
            {
                r_storico.UnitaVendita = "U";
            }
            else
            {
                r_storico.UnitaVendita = "C";
            }
            pos += 1;
            // Each further purchase fills a 47-character block starting at 138, 185 and 232: date,
            // quantity 6, free goods 3, price 6, then discounts from block start + 22 and the unit
            // flag at block start + 46.
            pos = 138;
            // A block whose date is "000000" is skipped, leaving its defaults and avoiding a
            // conversion error.
            if (ss.Substring(pos, 6).Trim() != "000000")
            {
                r_storico.DataAcquisto2 = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));

                pos += 6;


                r_storico.QtaVenduta2 = Convert.ToDouble(ss.Substring(pos, 6));
                pos += 6;

                r_storico.Omaggi2 = Convert.ToDouble(ss.Substring(pos, 3));
                pos += 3;


                r_storico.Prezzo2 = 0;
                r_storico.Prezzo2 = Convert.ToDouble(ss.Substring(pos, 6)) / 100;

                // 160 is the block start 138 + 22; the same distance gives 207 and 254 for the
                // next blocks.
                pos = 160;
                r_storico.ScontoP12 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;

                r_storico.ScontoP22 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;

                r_storico.ScontoP32 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP42 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP52 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
                pos += 4;

                pos += 4; //store sicumera
                if (ss.Substring(pos, 1) == "B")
                {
                    r_storico.UnitaVendita2 = "U";
                }
                else
                {
                    r_storico.UnitaVendita2 = "C";
                }
                pos += 1;
            }

            // The third purchase block starts at 185; its discounts are read from 207.
            pos = 185;
            if (ss.Substring(pos, 6).Trim() != "000000")
            {
                r_storico.DataAcquisto3 = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));

                pos += 6;

                r_storico.QtaVenduta3 = Convert.ToDouble(ss.Substring(pos, 6));
                pos += 6;

                r_storico.Omaggi3 = Convert.ToDouble(ss.Substring(pos, 3));
                pos += 3;


                r_storico.Prezzo3 = 0;
                r_storico.Prezzo3 = Convert.ToDouble(ss.Substring(pos, 6)) / 100;

                pos = 207;

                r_storico.ScontoP13 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP23 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;

                r_storico.ScontoP33 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP43 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP53 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
                pos += 4;

                pos += 4; //stare
                if (ss.Substring(pos, 1) == "B")
                {
                    r_storico.UnitaVendita3 = "U";
                }
                else
                {
                    r_storico.UnitaVendita3 = "C";
                }
                pos += 1;
            }
            // The fourth block starts at 232. The line needs at least 238 characters for this date
            // check, and 279 when the block is filled, because its unit flag is at 278.
            pos = 232;
            if (ss.Substring(pos, 6).Trim() != "000000")
            {
                r_storico.DataAcquisto4 = Convert.ToDateTime(GetDateValue(ss.Substring(pos, 6).Trim(), false));
                pos += 6;

                r_storico.QtaVenduta4 = Convert.ToDouble(ss.Substring(pos, 6));
                pos += 6;

                r_storico.Omaggi4 = Convert.ToDouble(ss.Substring(pos, 3));
                pos += 3;


                r_storico.Prezzo4 = 0;
                r_storico.Prezzo4 = Convert.ToDouble(ss.Substring(pos, 6)) / 100;
                pos += 6;

                pos = 254;

                r_storico.ScontoP14 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;

                r_storico.ScontoP24 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;

                r_storico.ScontoP34 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP44 = Convert.ToDouble(ss.Substring(pos, 4)) / 100;
                pos += 4;
                r_storico.ScontoP54 = Convert.ToDouble(ss.Substring(pos, 5)) / 100;
                pos += 4;

                pos += 4; //store inno
                if (ss.Substring(pos, 1) == "B")
                {
                    r_storico.UnitaVendita4 = "U";
                }
                else
                {
                    r_storico.UnitaVendita4 = "C";
                }
                pos += 1;

            }
            return r_storico;
        }

        #endregion
    }
}
