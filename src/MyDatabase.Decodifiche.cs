/*
 * Reads customer, payment-term, channel, category, article and budget data from the local SQLite
 * database into static lists and settings, and checks a customer's open items against its credit
 * limits. Each method calls GetConnection and then runs its query through one of the shared static
 * commands, mycommand or mycommand2, replacing that command's text. The Leggi_* loaders fill
 * parallel code and description lists in the same loop, so position N in a description list
 * matches position N in its code list. The f_decodifica_* helpers rely on that alignment to turn a
 * position back into a code. Read errors are swallowed, so callers see whatever was gathered
 * before the failure.
 */
using System;
using Android.OS;
using Mono.Data.Sqlite;
using Android.Database;
using Android.Provider;
using IxteNia.DefinizioneTipi;
using System.Collections.Generic;
using Android.Net.Wifi;
using IxteNia.GestioneApplicazione;
using static IxteNia.GestioneApplicazione.Cl_Applicazione;
using System.Linq;
using Android.Graphics;
using Android.Util;

namespace IxteNia
{
    // Classe per il DB
    internal partial class MyDatabase
    {
        /// <summary>
        /// Chooses the query from tipo_ricerca: 20 matches the exact customer code, 21 a name
        /// containing the text, 22 a visit day in GIRVIS, 23 the exact city, and 24 a name starting
        /// with the text. Any other value leaves the list empty. The search type and raw text are
        /// stored before querying.
        /// </summary>
        public static void Ricerca_Cliente(List<TableItem_Cliente> lista_clienti, int tipo_ricerca,  string strricerca, bool ord, bool noord, bool tutti)
        {
            Cl_Applicazione.Tipo_Ricerca_Cliente = tipo_ricerca;
            _stringa_ricerca= strricerca;
            // Doubling single quotes keeps the text inside its SQL literal: O'Neil becomes
            // O''Neil. A null search text is treated as empty.
            string strricerca_sql = (strricerca ?? "").Replace("'", "''");
            string sql_condizioni_agente = "";
            // The per-agent filter applies only when not searching all customers, and only under
            // this combination of application flags and company name, which must contain neither
            // of the two substrings tested.
            if (!tutti && Cl_Applicazione.ALGIDA && (!Cl_Applicazione.Bontal && Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0) && !Cl_Applicazione.REGGIANA)
            {
                sql_condizioni_agente = " AND Agente  ='" + Cl_Applicazione.Codice_terminale + "'";
            }
            // With consignee handling on, this replaces any agent filter set above: searching all
            // customers limits results to customers that appear in SIA_TestataORDINI_CONTA,
            // otherwise no filter is applied.
            if (Cl_Applicazione.Gestioneconsegnatari)
            {
                sql_condizioni_agente = tutti ? " AND AnagraficaClienti.codice in (select codice_cliente from SIA_TestataORDINI_CONTA)" : "";
            }
            // Cleared before the type check, so an unknown search type still empties the caller's
            // list.
            lista_clienti.Clear();

            if (tipo_ricerca == 20)
            {
                Ricerca_Cli_Generale("select AnagraficaClienti.*,  AnagraficaClienti.Coord_GPS_X, AnagraficaClienti.Coord_GPS_Y, SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione  from AnagraficaClienti  left outer join SIACLIF on (SIACLIF.Codice=Anagraficaclienti.CodiceFatt) where Anagraficaclienti.codice = '" + strricerca_sql + "'   " + sql_condizioni_agente + " order by RagioneSociale1 ASC", lista_clienti);
                return;
            }
            if (tipo_ricerca == 21)
            {
                Ricerca_Cli_Generale("select AnagraficaClienti.* , AnagraficaClienti.Coord_GPS_X, AnagraficaClienti.Coord_GPS_Y , SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione   from AnagraficaClienti left outer join SIACLIF on (SIACLIF.Codice=Anagraficaclienti.CodiceFatt)  where ragionesociale1 like '%" + strricerca_sql + "%' " + sql_condizioni_agente + " order by RagioneSociale1 ASC", lista_clienti);
                return;
            }
            if (tipo_ricerca == 22)
            {
                long giorno;
                // A numeric day goes into the query unquoted, so " 3" becomes B.GIORNO = 3; any
                // other text is compared as a quoted string. Results follow the visit order in
                // PROGRESSIVO, then the name.
                string giorno_sql = long.TryParse(strricerca, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out giorno)
                    ? giorno.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : "'" + strricerca_sql + "'";
                Ricerca_Cli_Generale("select A.* , B.* , SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione   from AnagraficaClienti A  , GIRVIS B  left outer join SIACLIF on (SIACLIF.Codice=A.CodiceFatt)   where A.Codice = B.CLIENTE and B.GIORNO = " + giorno_sql + " " + sql_condizioni_agente + " ORDER BY B.PROGRESSIVO, A.RagioneSociale1 ASC", lista_clienti);
                return;
            }
            if (tipo_ricerca == 23)
            {
                Ricerca_Cli_Generale("select AnagraficaClienti.*, AnagraficaClienti.Coord_GPS_X, AnagraficaClienti.Coord_GPS_Y , SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione  from AnagraficaClienti  left outer join SIACLIF on (SIACLIF.Codice=Anagraficaclienti.CodiceFatt)   where citta = '" + strricerca_sql + "'  " + sql_condizioni_agente + "  order by RagioneSociale1 ASC", lista_clienti);
                return;
            }
            if (tipo_ricerca == 24)
            {
                Ricerca_Cli_Generale("select AnagraficaClienti.*,  AnagraficaClienti.Coord_GPS_X, AnagraficaClienti.Coord_GPS_Y , SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione  from AnagraficaClienti left outer join SIACLIF on (SIACLIF.Codice=Anagraficaclienti.CodiceFatt)    where ragionesociale1  like '" + strricerca_sql + "%' " + sql_condizioni_agente + "  order by RagioneSociale1 ASC", lista_clienti);
                return;
            }
        }
        /// <summary>
        /// Looks up one Tabelle row by TIPO and codice, returns its description and passes its
        /// numeric value back through valore. Returns an empty string when nothing matches.
        /// </summary>
        public static string F_DesPag(string scodice, string stipo, ref double valore)
        {
            string descrizioneTabella = "";

            SqliteConnection connection = GetConnection();

            SqliteDataReader reader = null;

            // When no connection is available, valore is left exactly as the caller passed it.
            if (connection == null) { return ""; }

            try
            {
                // Reset before querying, so a missing row or a failed read yields 0 together with
                // an empty description.
                valore = 0;
                mycommand2.CommandText = "SELECT  *  FROM  Tabelle  where TIPO='" + (stipo ?? "").Replace("'", "''") + "' AND codice = '" + (scodice ?? "").Replace("'", "''") + "'";
                try
                {
                    reader = mycommand2.ExecuteReader();


                    if (reader.Read())
                    {
                        descrizioneTabella = reader["descrizione"].ToString();
                        // A NULL valore becomes 0; any other value is converted from its text
                        // form.
                        valore = reader["valore"] == DBNull.Value ? 0 : Convert.ToDouble(reader["valore"].ToString());
                    }
                }
                catch
                {
                }
                // Runs after the inner catch, so the reader is closed even when Read or a
                // conversion threw.
                if (reader != null) { reader.Close(); }
            }
            catch
            {
            }

            return descrizioneTabella;
        }
        /// <summary>
        /// Returns true when the customer's open items, of TIPO '0', stay within the credit limits
        /// held in Cl_Cliente (count of open items, total exposure, days overdue), and false as
        /// soon as one is exceeded. It also sets Cl_Ordine.fuorifido_tolleranza when an item is
        /// overdue beyond the tolerance days.
        /// </summary>
        public static bool Verifica_Sblocco_Fido(string scliente)
        {
            Boolean sritorno = true;

            // The connection check below reads the shared conn field and not the value returned
            // here.
            GetConnection();

            double sommaimporto = 0;

            double importopartita = 0;
            double sommimportipartita = 0;

            double incassoCalcolo1 = 0;
            double incassoCalcolo2 = 0;
            double incassoCalcolo3 = 0;
            double incasso_totale = 0;
            int contatore_partite_rischio = 0;
            if (conn == null)
            {
                return false;
            }
            // Cleared on every call so that the tolerance flag only reflects this customer's
            // items.
            Cl_Ordine.fuorifido_tolleranza = false;
            // Under the VELLAVIA setting, only items with Rischio '3' are considered.
            mycommand.CommandText = "SELECT  * FROM Partite where Cliente = '" + (scliente ?? "").Replace("'", "''") + "' AND TIPO='0' ";
            if (Cl_Applicazione.VELLAVIA)
            {
                mycommand.CommandText = "SELECT  * FROM Partite where Cliente = '" + (scliente ?? "").Replace("'", "''") + "' AND TIPO='0'  AND Rischio ='3'";
            }

            try
            {
                SqliteDataReader reader = mycommand.ExecuteReader();

                while (reader.Read())
                {
                    // The three collection amounts are reset per row, so a failed conversion
                    // counts that collection as 0 for this row only.
                    incassoCalcolo1 = 0;
                    incassoCalcolo2 = 0;
                    incassoCalcolo3 = 0;
                    try
                    {
                        // The amount is rounded to two decimals through decimal before being added
                        // to the running total.
                        importopartita = Convert.ToDouble(Math.Round(Convert.ToDecimal(reader["Importo"].ToString()), 2));

                        sommaimporto = sommaimporto + importopartita;
                    }
                    catch { }
                    try
                    {
                        // Collections of type "T" are not counted as paid, so they leave the
                        // item's residual unchanged.
                        if (reader["Tipoincasso1"].ToString() != "T")
                        {
                            incassoCalcolo1 = Convert.ToDouble(reader["Incasso1"].ToString());
                        }
                    }
                    catch { }
                    try
                    {
                        if (reader["Tipoincasso2"].ToString() != "T")
                        {
                            incassoCalcolo2 = Convert.ToDouble(reader["Incasso2"].ToString());
                        }
                    }
                    catch { }
                    try
                    {
                        if (reader["Tipoincasso3"].ToString() != "T")
                        {
                            incassoCalcolo3 = Convert.ToDouble(reader["Incasso3"].ToString());
                        }
                    }
                    catch { }
                    incasso_totale = incasso_totale + incassoCalcolo1 + incassoCalcolo2 + incassoCalcolo3;

                    // An item with a positive amount still partly unpaid counts as open: 100 with
                    // collections of 60 leaves 40, so it counts.
                    if (importopartita > 0)
                    {
                        if (importopartita - incassoCalcolo1 - incassoCalcolo2 - incassoCalcolo3 > 0)
                        {
                            contatore_partite_rischio = contatore_partite_rischio + 1;
                        }
                    }
                    // Checked with the running count, so the limit is breached on the row that
                    // pushes the count past it: with fidopartite 2, the third open item returns
                    // false.
                    if (Cl_Cliente.fidopartite > 0)
                    {
                        if (contatore_partite_rischio > Cl_Cliente.fidopartite)
                        {
                            sritorno = false;
                            break;
                        }
                    }
                    if (Cl_Cliente.fidovalore > 0)
                    {
                        // Exposure is total amounts minus total collections plus the customer's
                        // existing risk: items of 100 and 200, collections of 50 and risk 30 give
                        // 280, above a fidovalore of 250.
                        if (sommaimporto - incasso_totale + Cl_Cliente.rischio > Cl_Cliente.fidovalore)
                        {
                            sritorno = false;
                            // With tolerance handling on and tolerance days above zero, the loop
                            // keeps going after a breach so that later rows can still set the
                            // tolerance flag.
                            if (!Cl_Applicazione.Gestione_Controllo_Fido || Cl_Applicazione.Giorni_Tolleranza_Fido == 0)
                            {
                                break;
                            }
                        }
                    }

                    if (importopartita > 0)
                    {
                        if (Cl_Cliente.fidogiorni > 0)
                        {
                            if (Cl_Applicazione.Gestione_Controllo_Fido)
                            {
                                if (Cl_Applicazione.Giorni_Tolleranza_Fido > 0)
                                {
                                    try
                                    {
                                        // Set for any positive-amount item whose due date plus
                                        // credit days plus tolerance days is before today, whether
                                        // or not it is still unpaid. With a 1 March due date, 30
                                        // credit days and 10 tolerance days, the flag is set from
                                        // 11 April.
                                        if (Convert.ToDateTime(reader["DataScadenza"].ToString()).AddDays(Cl_Cliente.fidogiorni + Cl_Applicazione.Giorni_Tolleranza_Fido) < DateTime.Today)
                                        {
                                            Cl_Ordine.fuorifido_tolleranza = true;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            // The overdue check applies only to items with an unpaid residual. In
                            // the same example it fails from 1 April, because 1 March plus 30 days
                            // is 31 March.
                            if (importopartita - incassoCalcolo1 - incassoCalcolo2 - incassoCalcolo3 > 0)
                            {
                                try
                                {
                                    if (Convert.ToDateTime(reader["DataScadenza"].ToString()).AddDays(Cl_Cliente.fidogiorni) < DateTime.Today)
                                    {
                                        sritorno = false;
                                        if (!Cl_Applicazione.Gestione_Controllo_Fido || Cl_Applicazione.Giorni_Tolleranza_Fido == 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                reader.Close();
            }
            catch
            {
            }
            // If the query itself fails before any row is read, the result stays true.
            return sritorno;
        }
        /// <summary>
        /// Maps a position in the payment description list back to its code. Negative or
        /// out-of-range positions return an empty string.
        /// </summary>
        public static string f_decodifica_Pag(int pos)
        {
            string sRitorno = "";
            if (pos >= 0 && LsCodici_Pag.Count > pos)     {sRitorno = LsCodici_Pag[pos];   }
            return sRitorno;
        }
        /// <summary>
        /// Same position-to-code lookup for the channel list, which holds whichever table
        /// Leggi_Canali loaded.
        /// </summary>
        public static string f_decodifica_Can(int pos)
        {
            string sRitorno = "";
            if (pos >= 0 &&  LsCodici_Can.Count > pos) { sRitorno = LsCodici_Can[pos];}
            return sRitorno;
        }

        /// <summary>
        /// Same lookup for customer types, read from LsCodici_Tpo, which Leggi_Tipocli fills.
        /// </summary>
        public static string f_decodifica_Tcl(int pos)
        {
            string sRitorno = "";
            if (pos >= 0 &&  LsCodici_Tpo.Count > pos){   sRitorno = LsCodici_Tpo[pos]; }
            return sRitorno;
        }
        /// <summary>
        /// Same lookup for the closing-day codes loaded by Leggi_Giornichiusura.
        /// </summary>
        public static string f_decodifica_Gio(int pos)
        {
            string sRitorno = "";
            if (pos >= 0 &&  LsCodici_Gio.Count > pos) {  sRitorno = LsCodici_Gio[pos];}
            return sRitorno;
        }
        /// <summary>
        /// Same lookup for the category codes loaded by Leggi_Categorie.
        /// </summary>
        public static string f_decodifica_Cat(int pos)
        {
            string sRitorno = "";
            if (pos >= 0 && LsCodici_Cat.Count > pos) { sRitorno = LsCodici_Cat[pos]; }
            return sRitorno;
        }
       
        /// <summary>
        /// Replaces the contents of Cl_Applicazione.lsSiacvbl with every SIACVBL row, keeping each
        /// field as text.
        /// </summary>
        public static void Leggi_SiacvBl()
        {
            SqliteConnection connection = GetConnection();
            Cl_Applicazione.lsSiacvbl.Clear();
            Cl_Applicazione.lsSiacvbl.Clear();
            mycommand2.CommandText = "SELECT *   FROM SIACVBL  ";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    SIACVBL record = new SIACVBL();
                    record.IDCANVASS = reader["IDCANVASS"].ToString();
                    record.PROGRESSIVO = reader["PROGRESSIVO"].ToString();
                    record.CLIENTE = reader["CLIENTE"].ToString();
                    Cl_Applicazione.lsSiacvbl.Add(record);
                }
                reader.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reloads the payment-term codes and descriptions from TABELLE, type PAG, ordered by code,
        /// into parallel lists.
        /// </summary>
        public static void Leggi_Pagamenti()
        {
            SqliteConnection connection = GetConnection();
            mylist_Pag.Clear();
            LsCodici_Pag.Clear();
            mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'PAG' ORDEr BY CODICE";
            // Under the Watt_Desktop setting, only payment terms with FLAG '1' are loaded.
            if (Cl_Applicazione.Watt_Desktop)
            {
                mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'PAG' and FLAG='1' ORDEr BY CODICE";
            }
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Pag.Add(reader["CODICE"].ToString());
                    mylist_Pag.Add(reader["DESCRIZIONE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a new list with each SIAARTICOLIBOX row, with the article codes trimmed. A
        /// NumeroPezziperBox value that is not numeric ends the read, and the rows gathered before
        /// it are returned.
        /// </summary>
        public static List<SIAARTICOLIBOX> Leggi_SiaarticoliBox()
        {
            SqliteConnection connection = GetConnection();
            List<SIAARTICOLIBOX> lsRitorno = new List<SIAARTICOLIBOX>();
            mycommand2.CommandText = "SELECT *   FROM SIAARTICOLIBOX  ";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {

                    lsRitorno.Add(new SIAARTICOLIBOX()
                    {
                        CodiceArticoloBox = reader["CodiceArticoloBox"].ToString().Trim(),
                        CodiceArticoloPezzo = reader["CodiceArticoloPezzo"].ToString().Trim(),
                        NumeroPezziperBox = Convert.ToDouble(reader["NumeroPezziperBox"].ToString()),
                    });
                }
                reader.Close();
            }
            catch
            {
            }
            return lsRitorno;
        }
        /// <summary>
        /// Returns a new list with each SIA_ARTICOLICF row. Both article codes are trimmed; the
        /// customer code is kept as stored.
        /// </summary>
        public static List<SIA_ARTICOLICF> Leggi_SIAARTCF()
        {
            SqliteConnection connection = GetConnection();
            List<SIA_ARTICOLICF> lsRitorno = new List<SIA_ARTICOLICF>();
            mycommand2.CommandText = "SELECT *   FROM SIA_ARTICOLICF  ";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {

                    lsRitorno.Add(new SIA_ARTICOLICF()
                    {
                        Codice_Articolo = reader["Codice_Articolo"].ToString().Trim(),
                        Codice_ArticoloCF = reader["Codice_ArticoloCF"].ToString().Trim(),
                        Cliente = reader["Cliente"].ToString(),
                    });
                }
                reader.Close();
            }
            catch
            {
            }
            return lsRitorno;
        }
        /// <summary>
        /// Reloads the channel lists from TABELLE, type CAN, ordered by code.
        /// </summary>
        public static void Leggi_Canali()
        {
            SqliteConnection connection = GetConnection();
            mylist_Can.Clear();
            LsCodici_Can.Clear();
            mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'CAN' ORDEr BY CODICE";
            // Under the Watt_Desktop setting, the same channel lists are filled with type VET
            // rows, so f_decodifica_Can returns those codes instead.
            if (Cl_Applicazione.Watt_Desktop)
            {
                mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'VET'  ORDEr BY CODICE";
            }
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Can.Add(reader["CODICE"].ToString());
                    mylist_Can.Add(reader["DESCRIZIONE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reloads the customer-type lists from TABELLE, limited to type TCL rows with FLAG '1',
        /// ordered by code.
        /// </summary>
        public static void Leggi_Tipocli()
        {
            SqliteConnection connection = GetConnection();
            mylist_Tpo.Clear();
            LsCodici_Tpo.Clear();
            mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'TCL' AND FLAG='1' ORDEr BY CODICE";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Tpo.Add(reader["CODICE"].ToString());
                    mylist_Tpo.Add(reader["DESCRIZIONE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reloads the closing-day lists from TABELLE, type GIO, ordered by code.
        /// </summary>
        public static void Leggi_Giornichiusura()
        {
            SqliteConnection connection = GetConnection();
            mylist_Gio.Clear();
            LsCodici_Gio.Clear();
            mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'GIO' ORDEr BY CODICE";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Gio.Add(reader["CODICE"].ToString());
                    mylist_Gio.Add(reader["DESCRIZIONE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reloads the category lists from TABELLE, type CAT, ordered by code.
        /// </summary>
        public static void Leggi_Categorie()
        {
            SqliteConnection connection = GetConnection();
            mylist_Cat.Clear();
            LsCodici_Cat.Clear();
            mycommand2.CommandText = "SELECT *   FROM TABELLE where TIPO = 'CAT' ORDEr BY CODICE";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Cat.Add(reader["CODICE"].ToString());
                    mylist_Cat.Add(reader["DESCRIZIONE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills LsCodici_Lis with each distinct price-list code in LISTINO. No description list is
        /// kept for these codes.
        /// </summary>
        public static void Leggi_Listini()
        {
            SqliteConnection connection = GetConnection();
            LsCodici_Lis.Clear();
            mycommand2.CommandText = "SELECT distinct(codice)  FROM LISTINO  ";
            try
            {
                SqliteDataReader reader = mycommand2.ExecuteReader();
                while (reader.Read())
                {
                    LsCodici_Lis.Add(reader["CODICE"].ToString());
                }
                reader.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads the customer category's budget rows in SIABORS for the current year and month into
        /// Cl_Ordine.myList_Borsellino.
        /// </summary>
        public static void Leggi_Borsellino()
        {
            GetConnection();
            string anno = DateTime.Today.Year.ToString();
            string mese = DateTime.Today.Month.ToString();
            if (anno.Length < 4) { anno = "20" + anno; }
            // The month is padded to two digits to match the stored MESE text: July becomes "07".
            if (mese.Length < 2) { mese = "0" + mese; }
            // Returning here, before the list is cleared, keeps any previously loaded budget rows
            // when there is no connection.
            if (conn == null)
            {
                return;
            }
            Cl_Ordine.myList_Borsellino.Clear();
            mycommand.CommandText = "SELECT *   FROM SIABORS where CATCLIENTE = '" + (Cl_Cliente.CategoriaBorsellino ?? "").Replace("'", "''") + "' AND ANNO='" + anno + "' AND MESE='" + mese + "'  ";

            SqliteDataReader reader;

            try
            {
                reader = mycommand.ExecuteReader();
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        GEST_BORS rec = new GEST_BORS();

                        rec.ANNO = reader["ANNO"].ToString().Trim();
                        rec.MESE = reader["MESE"].ToString().Trim();
                        rec.CATCLIENTE = reader["CATCLIENTE"].ToString().Trim();
                        rec.CATPRODOTTO = reader["CATPRODOTTO"].ToString().Trim();
                        // Each amount is converted on its own, so one non-numeric column only
                        // leaves that field unset and does not drop the row.
                        try
                        {
                            rec.BUDGETFATTURATO = Convert.ToDouble(reader["BUDGETFATTURATO"].ToString());
                        }
                        catch { }
                        try
                        {
                            rec.FATTURATO = Convert.ToDouble(reader["FATTURATO"].ToString());
                        }
                        catch { }
                        try
                        {
                            rec.OMAGGI = Convert.ToDouble(reader["OMAGGI"].ToString());
                        }
                        catch { }
                        try
                        {
                            rec.CONSFATTURATO = Convert.ToDouble(reader["CONSFATTURATO"].ToString());
                        }
                        catch { }
                        try
                        {
                            rec.CONSOMAGGI = Convert.ToDouble(reader["CONSOMAGGI"].ToString());
                        }
                        catch { }
                        // Spending accumulated against the budget starts at zero for every loaded
                        // row.
                        rec.SPESO_FAT_ORD = 0;
                        rec.SPESO_FAT_ORD_OLD = 0;
                        rec.SPESO_OMA_ORD = 0;
                        rec.SPESO_OMA_ORD_OLD = 0;
                        rec.ABILITA_OMA = reader["ABILITA_OMA"].ToString();
                        rec.ABILITA_SC = reader["ABILITA_SC"].ToString();
                        Cl_Ordine.myList_Borsellino.Add(rec);
                    }
                    reader.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
