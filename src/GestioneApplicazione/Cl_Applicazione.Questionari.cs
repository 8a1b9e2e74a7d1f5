/*
 * Saves a client's answers to a questionnaire in the local SQLite database, reads them back into
 * per-question rows, and lists the questionnaire headers valid today. Registra_questionario writes
 * one RISPOSTE_QUESTIONARI row per question and one RISPOSTE_MULTIPLE_Questionari row per
 * multiple-choice pick, and both share the same timestamp string. Recupera_Domande_Questionari
 * later uses that timestamp to match the picks to the newest saved answer. All methods share the
 * static commands MyDatabase.mycommand, mycommand2 and mycommand_inc, clearing their parameters
 * before and after use. A reader left open on one command is why nested queries run on a different
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxteNia.DefinizioneTipi;
using Mono.Data.Sqlite;

using System.Net.Sockets;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Util;
using Android.Locations;
using Android.Content;
using Android.Provider;
using Android.Media;
using System.Web;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {

        /// <summary>
        /// Replaces today's saved answers for this questionnaire and client, then inserts the
        /// current answers. Each list item becomes one row. Each picked option in list_rispmultiple
        /// whose question and questionnaire match that item becomes an extra row. Values that are
        /// not strings are written as SQL literals, and strings go in as parameters.
        /// </summary>
        public static void Registra_questionario(List<TableItem_RigheQuestionari> Lista_Righe_Questionari, string scodice_questionario,string scliente,double punteggio,string snomecliente,List<TableItem_Risposte_Tabellari> list_rispmultiple)
        {

            StringBuilder s = new StringBuilder(2048);
            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                // These two parameters are shared by both DELETE statements below and are cleared
                // only after the second one runs.
                MyDatabase.mycommand.Parameters.Clear();
                MyDatabase.mycommand.Parameters.AddWithValue("@codicequestionario", scodice_questionario ?? "");
                MyDatabase.mycommand.Parameters.AddWithValue("@cliente", scliente ?? "");

                // Deletes only rows saved since midnight today, comparing the "yyyy-MM-dd
                // HH:mm:ss" text of the stored timestamps. Saving twice on one day replaces that
                // day's answers, while answers from earlier days stay in the table as history.
                MyDatabase.mycommand.CommandText = "DELETE FROM RISPOSTE_QUESTIONARI where CODICEQUESTIONARIO = @codicequestionario AND cliente=@cliente AND data_registrazione >='"+ DateTime.Today.ToString("yyyy-MM-dd 00:00:00")+ "'";
                MyDatabase.mycommand.ExecuteNonQuery();

                MyDatabase.mycommand.CommandText = "DELETE FROM RISPOSTE_MULTIPLE_Questionari where CODICEQUESTIONARIO = @codicequestionario AND cliente=@cliente AND data_registrazione >='" + DateTime.Today.ToString("yyyy-MM-dd 00:00:00") + "'";
                MyDatabase.mycommand.ExecuteNonQuery();
                // Parameters are cleared before the loop because each insert rebuilds its own
                // parameter set on the same command.
                MyDatabase.mycommand.Parameters.Clear();

                string sseconda_data = ""; //esempio: mysql: 2019-02-12 20:34     posizione 0123456789012345
                
                foreach (TableItem_RigheQuestionari item in Lista_Righe_Questionari)
                {
                    // The builder and the parameters are reset for every item, because each item
                    // produces a new statement on the shared mycommand.
                    s.Length = 0;
                    MyDatabase.mycommand.Parameters.Clear();
                    s.Append("INSERT INTO RISPOSTE_QUESTIONARI (CLIENTE,DATA_REGISTRAZIONE,CODICEQUESTIONARIO,CODICERISPOSTADOMANDA, POSIZIONE,CODICETABELLARISPOSTE,TIPO,RISPOSTA_STRINGA,RISPOSTA_BOOLEAN, RISPOSTA_NUMERICA,PESO_RISPOSTA,PESO_DOMANDA,NEXTACTION,CONFERMATA ,HARISPOSTO,CODICEQUESTIONARIO_OLD,PUNTEGGIO_TESTATA,Nomecli,coord_x,coord_y) VALUES (");
                    s.Append("@cliente");
                    // The timestamp is taken per item, so items in one save can differ by a
                    // second. It is reused for this item's multiple-choice rows below, so that
                    // Recupera_Domande_Questionari can find them by exact equality on
                    // DATA_REGISTRAZIONE.
                    DateTime d_data_registrazione = DateTime.Now;
                    sseconda_data = d_data_registrazione.ToString("yyyy-MM-dd HH:mm:ss");

                    s.Append(",'" + sseconda_data + "'");
                    s.Append(",@codicequestionario");
                    s.Append(",@codicedomanda");
                    s.Append(",@posizione");
                    s.Append(",@codicerisposta");
                    s.Append(",@tipologia");
                    s.Append(",@testorisposta");
                    MyDatabase.mycommand.Parameters.AddWithValue("@cliente", scliente ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@codicequestionario", scodice_questionario ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@codicedomanda", item.CODICE_DOMANDA ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@posizione", item.POSIZIONE ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@codicerisposta", item.CODICE_RISPOSTA ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@tipologia", item.TIPOLOGIA ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@testorisposta", f_len(MyDatabase.SafeTrim(item.Testo_Risposta),100) ?? "");


                    // The boolean answer is written as the literal '1' or '0', not as a parameter.
                    if (item.Bool_Risposta == true)
                    {
                        s.Append(",'1'");
                    }
                    else
                    {
                        s.Append(",'0'");
                    }
                    // Numbers are formatted with the current culture and pasted into the SQL text,
                    // so a comma decimal separator is turned into a dot. For example, 3.5 under a
                    // comma culture becomes "3,5" and then "3.5". Without the Replace, the comma
                    // would split the value into two column values.
                    s.Append("," +item.Numero_Risposta.ToString().Replace(",", "."));
                    s.Append("," + item.peso_risposta.ToString().Replace(",", "."));
                    s.Append("," + item.peso.ToString().Replace(",", "."));


                    s.Append(",@nextaction");
                    s.Append(",@confermata");
                    MyDatabase.mycommand.Parameters.AddWithValue("@nextaction", MyDatabase.SafeTrim(item.NEXTACTION) ?? "");
                    MyDatabase.mycommand.Parameters.AddWithValue("@confermata", item.Confermata ?? "");
                    // HARISPOSTO is stored as 'S' or 'N'. Recupera_Domande_Questionari treats only
                    // "S" as answered.
                    if (item.HA_RISPOSTO )
                    {
                        s.Append(",'S'");
                    }
                    else
                    {
                        s.Append(",'N'");
                    }


                    // CODICE_QUESTIONARIO_OLD is an integer written as a bare literal.
                    s.Append("," + item.CODICE_QUESTIONARIO_OLD.ToString());
                    // The same header score punteggio is repeated on every row of this save.
                    s.Append("," + punteggio.ToString().Replace(",", "."));
                    s.Append(",@nomecli");
                    MyDatabase.mycommand.Parameters.AddWithValue("@nomecli", MyDatabase.SafeTrim(snomecliente) ?? "");

                    // Coordinates come from the current GPS fix only when a fix exists and both
                    // latitude and longitude are nonzero. Otherwise they come from
                    // Cl_Cliente.coord_x and coord_y. For example, a fix with latitude 0 falls
                    // back to the client's stored point. Latitude fills coord_x and longitude
                    // fills coord_y.
                    if (_currentLocation != null)
                    {
                        if (_currentLocation.Longitude != 0 && _currentLocation.Latitude != 0)
                        {
                            s.Append("," + _currentLocation.Latitude.ToString().Replace(",", "."));
                            s.Append("," + _currentLocation.Longitude.ToString().Replace(",", "."));
                        }
                        else
                        {
                            s.Append("," + Cl_Cliente.coord_x.ToString().Replace(",", "."));
                            s.Append("," + Cl_Cliente.coord_y.ToString().Replace(",", "."));
                        }
                        
                    }
                    else
                    {
                        s.Append("," + Cl_Cliente.coord_x.ToString().Replace(",", "."));
                        s.Append("," + Cl_Cliente.coord_y.ToString().Replace(",", "."));
                    }
                    s.Append(")");

                    MyDatabase.mycommand.CommandText = s.ToString();
                    MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.Parameters.Clear();

                    // Selects the picks that belong to this item's question and questionnaire. If
                    // there are none, no extra rows are written for this item.
                    List<TableItem_Risposte_Tabellari> r = (from ee in list_rispmultiple where ee.Codice_Domanda == item.CODICE_DOMANDA && ee.Codice_Questionario == item.CODICE_QUESTIONARIO select ee).ToList();
                    foreach (TableItem_Risposte_Tabellari ee in r)
                    {
                        s.Length = 0;
                        // The multiple-choice inserts run on mycommand2 with their own parameter
                        // set. The builder s is reused, which is safe because the main insert has
                        // already been executed.
                        MyDatabase.mycommand2.Parameters.Clear();
                        s.Append("INSERT INTO RISPOSTE_MULTIPLE_Questionari (CLIENTE,DATA_REGISTRAZIONE,CODICEQUESTIONARIO,CODICERISPOSTADOMANDA, POSIZIONE,CODICETABELLARISPOSTE,PESO_RISPOSTA ) VALUES (");
                        s.Append("@cliente");
                        s.Append(",'" + sseconda_data + "'");
                        s.Append(",@codicequestionario");
                        s.Append(",@codicedomanda");
                        s.Append(",@posizione");
                        s.Append(",@codicerisposta");

                        s.Append(",'0'");//peso risposta non utilizzato in questa fase
                        s.Append(")");

                        MyDatabase.mycommand2.Parameters.AddWithValue("@cliente", scliente ?? "");
                        // The questionnaire code here comes from the item, while the main row
                        // above uses scodice_questionario.
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", item.CODICE_QUESTIONARIO ?? "");
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicedomanda", item.CODICE_DOMANDA ?? "");
                        MyDatabase.mycommand2.Parameters.AddWithValue("@posizione", item.POSIZIONE ?? "");
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicerisposta", ee.CODICE_RISPOSTA ?? "");

                        MyDatabase.mycommand2.CommandText = s.ToString();
                        MyDatabase.mycommand2.ExecuteNonQuery();
                        MyDatabase.mycommand2.Parameters.Clear();


                    }



                }




              
            }


           

        }

        /// <summary>
        /// Fills lista_risposte with the selectable answers defined for one question of one
        /// questionnaire, in display order.
        /// </summary>
        public static void Leggi_Risposte(List<TableItem_Risposte_Tabellari> lista_risposte,string _codice_questionario, string _codice_domanda)
        {

            // The list is cleared first, so it comes back empty when there is no connection or no
            // matching rows.
            lista_risposte.Clear();



            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                MyDatabase.mycommand.Parameters.Clear();
                MyDatabase.mycommand.Parameters.AddWithValue("@codicequestionario", _codice_questionario ?? "");
                MyDatabase.mycommand.Parameters.AddWithValue("@codicedomanda", _codice_domanda ?? "");
                // Rows with POSIZIONE 0 are excluded, and the rest are ordered by POSIZIONE.
                MyDatabase.mycommand.CommandText = "select RISPOSTE_DOMANDA.*  from RISPOSTE_DOMANDA  WHERE RISPOSTE_DOMANDA.CODICEQUESTIONARIO = @codicequestionario  AND CODICERISPOSTADOMANDA= @codicedomanda  AND POSIZIONE <> 0  ORDER BY   POSIZIONE";
                SqliteDataReader dr = MyDatabase.mycommand.ExecuteReader();

                while (dr.Read())
                {
                    TableItem_Risposte_Tabellari itr = new TableItem_Risposte_Tabellari();

                    itr.Codice_Questionario =   dr["CODICEQUESTIONARIO"].ToString() ;
                    itr.Codice_Domanda  =   dr["CODICERISPOSTADOMANDA"].ToString () ;
                    // A NULL PESO becomes 0. Any other value is parsed from its string form using
                    // the current culture.
                    itr.Peso =  dr["PESO"] == DBNull.Value ? 0 : Convert.ToDouble(dr["PESO"].ToString()) ;
                    itr.Next_Action = dr["NEXTACTION"].ToString();
                    itr.Attiva_NextAction = dr["ATTIVANEXTACTION"].ToString();
                    // Convert.ToInt16 throws if POSIZIONE is NULL (its string is "") or falls
                    // outside -32768..32767.
                    itr.Posizione  =Convert.ToInt16(dr["POSIZIONE"].ToString()) ;
                    itr.Descrizione =   dr["DESCRIZIONE"].ToString() ;
                    // A NULL multiselezione becomes an empty string.
                    itr.Multiselezione = dr["multiselezione"] == DBNull.Value ? "" : dr["multiselezione"].ToString();

          

                    lista_risposte.Add(itr);

                }
                // The reader is closed so the shared mycommand can run its next statement.
                dr.Close();
                MyDatabase.mycommand.Parameters.Clear();
            }

        }

        /// <summary>
        /// Returns the top of the score scale for a questionnaire: the largest AValore in
        /// COLORE_PUNTEGGI, or 100 when that is missing or zero.
        /// </summary>
        public static float  f_Trova_Max_Questionario(string codice_questionario,string scliente)

        {
            float y_pag = 0;

            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                MyDatabase.mycommand2.Parameters.Clear();
                MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", codice_questionario ?? "");
                MyDatabase.mycommand2.CommandText = "select max(AValore) as max from COLORE_PUNTEGGI where   CODICEQUESTIONARIO=@codicequestionario"  ;
                SqliteDataReader dr = MyDatabase.mycommand2.ExecuteReader();

                if (dr.Read())
                {
                    // MAX always returns one row. With no matching rows it is NULL, which becomes
                    // 0 here.
                    y_pag = dr["max"] == DBNull.Value ? 0 : (float)Convert.ToDouble(dr["max"].ToString());
                }
                dr.Close();
                MyDatabase.mycommand2.Parameters.Clear();

            }

            // Zero becomes 100. This covers no connection, no score bands for this questionnaire,
            // and a maximum that really is 0.
            if (y_pag == 0)
            {
                y_pag = 100;
            }

            return y_pag;
        }

        /// <summary>
        /// Builds one row per question of the questionnaire, with page data, and fills each row
        /// with the client's newest saved answer when one exists. The matching multiple-choice
        /// picks are appended to Lista_Risposte_Multiple. Unanswered questions keep the defaults
        /// set below.
        /// </summary>
        public static void Recupera_Domande_Questionari(List<TableItem_RigheQuestionari> Lista_Righe_Questionari, string scodice_questionario, string scliente,List <TableItem_Risposte_Tabellari> Lista_Risposte_Multiple)
        {
            // Only the question list is cleared. Lista_Risposte_Multiple is appended to, so the
            // caller decides whether it starts empty.
            Lista_Righe_Questionari.Clear();



            MyDatabase.GetConnection();
            bool presente = false;
            // A null code is treated as empty, and an empty code skips the query, leaving the list
            // empty.
            if (scodice_questionario == null)
            {
                scodice_questionario = "";
            }

            if (MyDatabase.conn != null && scodice_questionario != "")
            {
                MyDatabase.mycommand.Parameters.Clear();
                MyDatabase.mycommand.Parameters.AddWithValue("@codicequestionario", scodice_questionario);
                // DETTAGLIO_QUESTIONARIO.DESCRIZIONE is aliased because PAGINE also has a
                // DESCRIZIONE column. The left joins keep questions that have no type or page row,
                // and those joined columns come back as DBNull. Rows are ordered by page, then by
                // position within the page.
                MyDatabase.mycommand.CommandText = "select DETTAGLIO_QUESTIONARIO.DESCRIZIONE AS DESCRIZIONE_DOMANDA, DETTAGLIO_QUESTIONARIO.* , PAGINE.CODICEPAGINA as PAG, PAGINE.DESCRIZIONE as DESCRIZIONE_PAGINA,PAGINE.*, TIPOLOGIA_DOMANDA.*  from DETTAGLIO_QUESTIONARIO   LEFT OUTER JOIN TIPOLOGIA_DOMANDA ON (DETTAGLIO_QUESTIONARIO.CODICEQUESTIONARIO = TIPOLOGIA_DOMANDA.CODICEQUESTIONARIO AND DETTAGLIO_QUESTIONARIO.CODICEDOMANDA = TIPOLOGIA_DOMANDA.CODICETIPODOMANDA  ) left outer join Pagine on (DETTAGLIO_QUESTIONARIO.CODICEPAGINA= PAGINE.CODICEPAGINA AND DETTAGLIO_QUESTIONARIO.CODICEQUESTIONARIO= PAGINE.CODICEQUESTIONARIO ) WHERE DETTAGLIO_QUESTIONARIO.CODICEQUESTIONARIO = @codicequestionario     ORDER BY CODICEPAGINA, POSIZIONE";
                SqliteDataReader dr = MyDatabase.mycommand.ExecuteReader();
                SqliteDataReader dr2 = null;
                SqliteDataReader dr2_multiple = null;


                while (dr.Read())
                {
                    TableItem_RigheQuestionari itq = new TableItem_RigheQuestionari();



                    itq.CODICE_QUESTIONARIO = dr["CODICEQUESTIONARIO"].ToString();
                    itq.CODICE_DOMANDA = dr["CODICEDOMANDA"].ToString();
                    itq.CODICE_PAGINA = dr["CODICEPAGINA"].ToString();
                    itq.POSIZIONE = dr["POSIZIONE"].ToString();
                    itq.NOTA = dr["NOTA"].ToString();
                    itq.CODICE_TIPO_DOMANDA = dr["CODICETIPODOMANDA"].ToString();
                    itq.DESCRIZIONE = dr["DESCRIZIONE_DOMANDA"].ToString();
                    itq.OBBLIGATORIA = dr["OBBLIGATORIO"].ToString();
                    itq.TIPOLOGIA = dr["TIPOLOGIA"].ToString();
                    itq.peso = dr["PESO"] == DBNull.Value ? 0 : Convert.ToDouble(dr["PESO"].ToString());

                    // These are the defaults for a question with no saved answer, and they remain
                    // if neither lookup below finds a row.
                    itq.HA_RISPOSTO = false;
                    itq.CODICE_RISPOSTA = "0";
                    itq.NEXTACTION = "";
                    itq.Numero_Risposta = 0;
                    itq.Testo_Risposta = "";
                    itq.peso_risposta = 0;
                    itq.peso_calcolato = 0;
                    itq.VISUALIZZA_NEXTACTION = false;


                    // Image, PDF and page description fields map NULL to an empty string.
                    itq.DESCRIZIONE_Pagina = dr["DESCRIZIONE_PAGINA"] == DBNull.Value ? "" : dr["DESCRIZIONE_PAGINA"].ToString();



                    itq.File_immagine1 = dr["NOMEIMMAGINE1"] == DBNull.Value ? "" : dr["NOMEIMMAGINE1"].ToString();
                    itq.File_immagine2 = dr["NOMEIMMAGINE2"] == DBNull.Value? "": dr["NOMEIMMAGINE2"].ToString();
                    itq.File_Pdf = dr["NOMEPDF"] == DBNull.Value ? "" : dr["NOMEPDF"].ToString();
                    itq.Confermata = "";
                    itq.CODICE_QUESTIONARIO_OLD = 0;


                    //LEGGI LE RISPOSTE STESSE FUORI DALL'ANAGRAFICACLIENTE ED SE INVIATE
                    string sseconda_data = "";

                    // This lookup runs on mycommand2 because the outer reader dr is still open on
                    // mycommand.
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@cliente", scliente ?? "");
                    MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", itq.CODICE_QUESTIONARIO.ToString());
                    MyDatabase.mycommand2.Parameters.AddWithValue("@codicedomanda", itq.CODICE_DOMANDA ?? "");
                    // Only the first row is read, and with DESC ordering that is the most recent
                    // save for this question.
                    MyDatabase.mycommand2.CommandText = "SELECT * FROM RISPOSTE_QUESTIONARI WHERE CLIENTE=@cliente AND CODICEQUESTIONARIO = @codicequestionario   AND CODICERISPOSTADOMANDA = @codicedomanda ORDER BY DATA_REGISTRAZIONE DESC " ;
                    dr2 = MyDatabase.mycommand2.ExecuteReader();
                    if (dr2.Read())
                    {
                        presente = true;

                        // The stored timestamp is parsed and re-formatted to the exact "yyyy-MM-dd
                        // HH:mm:ss" text that Registra_questionario writes. The multiple-choice
                        // query below matches on that text by equality.
                        sseconda_data = Convert.ToDateTime(dr2["DATA_REGISTRAZIONE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");   ;


                        // CONFERMATA counts as confirmed when it reads "TRUE" or "S" in any letter
                        // case. Any other value gives "N".
                        if (dr2["CONFERMATA"].ToString().ToUpper() == "TRUE" || dr2["CONFERMATA"].ToString().ToUpper() == "S")
                        {
                            itq.Confermata = "S";
                        }
                        else
                        {
                            itq.Confermata = "N";
                        }



                        // Which answer column is read depends on the question type. "S" reads
                        // text, "N" reads a number, "T" reads the chosen table code with its text
                        // and next action, and "B" reads a boolean.
                        if (itq.TIPOLOGIA == "S")
                        {
                            itq.Testo_Risposta = dr2["RISPOSTA_STRINGA"].ToString();
                        }
                        else if (itq.TIPOLOGIA == "N")
                        {
                            // A numeric answer that cannot be parsed leaves Numero_Risposta at 0.
                            try
                            {
                                itq.Numero_Risposta = Convert.ToDouble(dr2["RISPOSTA_NUMERICA"].ToString());
                            }
                            catch (Exception ee)
                            {
                            }
                        }
                        else if (itq.TIPOLOGIA == "T")
                        {
                            itq.Testo_Risposta = dr2["RISPOSTA_STRINGA"].ToString();
                            itq.CODICE_RISPOSTA = dr2["CODICETABELLARISPOSTE"].ToString();
                            itq.NEXTACTION = dr2["NEXTACTION"].ToString();
                        }
                        else if (itq.TIPOLOGIA == "B")
                        {
                            // Only a stored "TRUE" (in any case) sets the flag. Anything else
                            // leaves Bool_Risposta unchanged.
                            if (Convert.ToString(dr2["RISPOSTA_BOOLEAN"].ToString()).ToUpper() == "TRUE")
                                itq.Bool_Risposta = true;
                        }

                        try
                        {
                            itq.peso_risposta = Convert.ToDouble(dr2["peso_risposta"].ToString());
                        }
                        catch (Exception ee)
                        {
                            itq.peso_risposta = Convert.ToDouble(dr2["peso_risposta"].ToString());
                        }


                        itq.HA_RISPOSTO = dr2["HARISPOSTO"].ToString() == "S";
                        // For S, N and B questions the computed weight is the answer weight
                        // itself. For other types it is multiplied by the question weight, so a
                        // "T" answer with weight 2 on a question with weight 5 gives 10.
                        if (itq.HA_RISPOSTO == true)
                        {
                            if (itq.TIPOLOGIA == "S" || itq.TIPOLOGIA == "N" || itq.TIPOLOGIA == "B")
                            {
                                itq.peso_calcolato = itq.peso_risposta;
                            }
                            else
                            {
                                itq.peso_calcolato = itq.peso_risposta * itq.peso;
                            }
                        }
                        // Convert.ToInt32 throws if the stored questionnaire code is not an
                        // integer.
                        itq.CODICE_QUESTIONARIO_OLD = Convert.ToInt32(dr2["CODICEQUESTIONARIO"].ToString());



                        // A third command is needed because readers are still open on both
                        // mycommand and mycommand2.
                        MyDatabase.mycommand_inc.Parameters.Clear();
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", scliente ?? "");
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@codicequestionario", itq.CODICE_QUESTIONARIO.ToString());
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@codicedomanda", itq.CODICE_DOMANDA ?? "");
                        // Only picks saved with exactly the same timestamp as the answer row just
                        // read are loaded.
                        MyDatabase.mycommand_inc.CommandText = "SELECT * FROM RISPOSTE_MULTIPLE_Questionari WHERE CLIENTE=@cliente AND CODICEQUESTIONARIO = @codicequestionario   AND CODICERISPOSTADOMANDA = @codicedomanda and DATA_REGISTRAZIONE='" + sseconda_data + "' " ;
                        dr2_multiple = MyDatabase.mycommand_inc.ExecuteReader();
                        while (dr2_multiple.Read())
                        {
                            TableItem_Risposte_Tabellari risptab = new TableItem_Risposte_Tabellari();
                            risptab.Codice_Questionario = itq.CODICE_QUESTIONARIO;
                            risptab.Codice_Domanda = itq.CODICE_DOMANDA ;
                            risptab.CODICE_TIPO_DOMANDA = itq.CODICE_TIPO_DOMANDA  ;
                            risptab.CODICE_RISPOSTA = dr2_multiple["CODICETABELLARISPOSTE"].ToString();

                            // If the position cannot be parsed, Posizione keeps its default.
                            try { risptab.Posizione = Convert.ToInt16(itq.POSIZIONE); } catch { }

                            Lista_Risposte_Multiple.Add(risptab);
                        }
                        dr2_multiple.Close();
                        MyDatabase.mycommand_inc.Parameters.Clear();
                    }

                    // dr2 must be closed before mycommand2 runs another statement.
                    dr2.Close();
                    MyDatabase.mycommand2.Parameters.Clear();
                    // When no answer was found, this looks for the newest row with TRASMESSA='S'
                    // and maps it the same way, but does not load multiple-choice picks.
                    if (presente == false)
                    {
                        MyDatabase.mycommand2.Parameters.AddWithValue("@cliente", scliente ?? "");
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", itq.CODICE_QUESTIONARIO.ToString());
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicedomanda", itq.CODICE_DOMANDA ?? "");
                        MyDatabase.mycommand2.CommandText = "SELECT * FROM RISPOSTE_QUESTIONARI WHERE CLIENTE=@cliente AND CODICEQUESTIONARIO = @codicequestionario AND TRASMESSA='S' AND CODICERISPOSTADOMANDA = @codicedomanda ORDER BY DATA_REGISTRAZIONE DESC " ;
                        dr2 = MyDatabase.mycommand2.ExecuteReader();

                        if (dr2.Read())
                        {
                            presente = true;
                            if (dr2["CONFERMATA"].ToString().ToUpper() == "TRUE" || dr2["CONFERMATA"].ToString().ToUpper() == "S")
                            {
                                itq.Confermata = "S";
                            }
                            else
                            {
                                itq.Confermata = "N";
                            }



                            if (itq.TIPOLOGIA == "S")
                            {
                                itq.Testo_Risposta = dr2["RISPOSTA_STRINGA"].ToString();
                            }
                            else if (itq.TIPOLOGIA == "N")
                            {
                                try
                                {
                                    itq.Numero_Risposta = Convert.ToDouble(dr2["RISPOSTA_NUMERICA"].ToString());
                                }
                                catch (Exception ee)
                                {
                                }
                            }
                            else if (itq.TIPOLOGIA == "T")
                            {
                                itq.Testo_Risposta = dr2["RISPOSTA_STRINGA"].ToString();
                                itq.CODICE_RISPOSTA = dr2["CODICETABELLARISPOSTE"].ToString();
                                itq.NEXTACTION = dr2["NEXTACTION"].ToString();

                            }
                            else if (itq.TIPOLOGIA == "B")
                            {
                                if (Convert.ToString(dr2["RISPOSTA_BOOLEAN"].ToString()).ToUpper() == "TRUE")
                                    itq.Bool_Risposta = true;
                            }

                            try
                            {
                                itq.peso_risposta = Convert.ToDouble(dr2["peso_risposta"].ToString());
                            }
                            catch (Exception ee)
                            {
                                itq.peso_risposta = Convert.ToDouble(dr2["peso_risposta"].ToString());
                            }


                            itq.HA_RISPOSTO = dr2["HARISPOSTO"].ToString() == "S";
                            if (itq.HA_RISPOSTO == true)
                            {
                                if (itq.TIPOLOGIA == "S" || itq.TIPOLOGIA == "N" || itq.TIPOLOGIA == "B")
                                {
                                    itq.peso_calcolato = itq.peso_risposta;
                                }
                                else
                                {
                                    itq.peso_calcolato = itq.peso_risposta * itq.peso;
                                }
                            }

                            itq.CODICE_QUESTIONARIO_OLD = Convert.ToInt32(dr2["CODICEQUESTIONARIO"].ToString());
                        }
                        dr2.Close();
                        MyDatabase.mycommand2.Parameters.Clear();
                    }   


                    // Every question is added, whether or not an answer was found.
                    Lista_Righe_Questionari.Add(itq);

                }
                dr.Close();
                MyDatabase.mycommand.Parameters.Clear();
            }

        }

        /// <summary>
        /// Returns "S" if the client has any saved answer for this questionnaire within the last
        /// iperiod days, otherwise "".
        /// </summary>
        private static string f_ver_inserito_questionario(string codice_questionario, string scodicecli,int iperiod)
        {
            string inserito = "";
            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                MyDatabase.mycommand2.Parameters.Clear();
                MyDatabase.mycommand2.Parameters.AddWithValue("@cliente", scodicecli ?? "");
                MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", codice_questionario ?? "");
                // Stored values are "yyyy-MM-dd HH:mm:ss" and the cutoff is a bare "yyyy-MM-dd",
                // so any time on the cutoff day compares greater. With iperiod 0 this matches
                // anything saved today, and with iperiod 7 it matches today plus the 7 previous
                // days.
                MyDatabase.mycommand2.CommandText = "select * from RISPOSTE_Questionari where cliente=@cliente AND CODICEQUESTIONARIO=@codicequestionario and data_registrazione >'"+DateTime.Today.AddDays(-iperiod).ToString("yyyy-MM-dd")+"'";
                SqliteDataReader dr = MyDatabase.mycommand2.ExecuteReader();


                // Only whether a row exists matters, so a single Read decides the result.
                if (dr.Read())
                {
                    inserito = "S";
                }

                dr.Close();
                MyDatabase.mycommand2.Parameters.Clear();

            }

            return inserito;
        }

        /// <summary>
        /// Lists the questionnaire headers whose validity window includes today. Each entry is
        /// marked with whether the client answered within its period and with the date of the
        /// client's latest save.
        /// </summary>
        public static void Recupera_Questionari(List<TableItem_TestataQuestionari> Lista_Questionari,string scodice,string agente,string nuovo)
        {
            //Recupera testate questionari
            Lista_Questionari.Clear();


            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                // The validity bounds are compared as text against today's "yyyy-MM-dd", so both
                // ends of the window are inclusive of today.
                MyDatabase.mycommand.CommandText = "select * from TESTATA_QUESTIONARIO where VALIDITADAL<= '" + DateTime.Today.ToString("yyyy-MM-dd") + "'  AND VALIDITAAL >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "'";
                SqliteDataReader dr = MyDatabase.mycommand.ExecuteReader();
                SqliteDataReader dr2 = null;



                while (dr.Read())
                {
                    TableItem_TestataQuestionari itq = new TableItem_TestataQuestionari();



                    itq.CODICE = dr["CODICE"].ToString();
                    itq.DESCRIZIONE = dr["DESCRIZIONE"].ToString();
                    // The dates are reformatted to dd/MM/yyyy. Convert.ToDateTime throws if a
                    // stored value is not a readable date.
                    itq.VALIDITADAL = Convert.ToDateTime(dr["VALIDITADAL"].ToString()).ToString("dd/MM/yyyy");
                    itq.VALIDITAAL = Convert.ToDateTime(dr["VALIDITAAL"].ToString()).ToString("dd/MM/yyyy");
                    itq.ATTIVOCLIENTI = dr["ATTIVOCLIENTI"].ToString();
                    itq.OBBLIGATORIOCLIENTI = dr["OBBLIGATORIOCLIENTI"].ToString();
                    // A NULL period becomes 0, which makes the check below look at today's saves
                    // only.
                    itq.CLIENTIPERIODICITA = dr["CLIENTIPERIODICITA"]!= DBNull.Value? Convert.ToInt16(dr["CLIENTIPERIODICITA"].ToString()):0;
                    // This call reuses mycommand2 and clears its parameters, so it has to run
                    // before mycommand2 is set up for the latest-date query below.
                    itq.Raggiunto = f_ver_inserito_questionario(itq.CODICE, scodice, itq.CLIENTIPERIODICITA);
                    // Set only when RESPONSABILE, once trimmed, equals "S".
                    itq.area_manager = (dr["RESPONSABILE"] != DBNull.Value && dr["RESPONSABILE"].ToString().Trim() == "S") ? true : false;
                    itq.Agente = agente;
                    // DateTime.MinValue means the client has never saved this questionnaire.
                    itq.data_registrazione = DateTime.MinValue;
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@cliente", scodice ?? "");
                    MyDatabase.mycommand2.Parameters.AddWithValue("@codicequestionario", dr["CODICE"].ToString());
                    MyDatabase.mycommand2.CommandText = " select * from RISPOSTE_QUESTIONARI where  Cliente=@cliente AND CODICEquestionario=@codicequestionario order by DATA_REGISTRAZIONE desc";
                    dr2 = MyDatabase.mycommand2.ExecuteReader();
                    // With DESC ordering, the first row holds the most recent registration date.
                    if (dr2.Read())
                    {
                        itq.data_registrazione = Convert.ToDateTime(dr2["DATA_REGISTRAZIONE"].ToString());
                    }
                    dr2.Close();
                    MyDatabase.mycommand2.Parameters.Clear();

                    Lista_Questionari.Add(itq);
                }
                dr.Close();
                dr = null;
            }

        }

        /// <summary>
        /// Recreates the client master table, but only when quale_tabella is 5001 and the database
        /// and connection are available. Any other value does nothing.
        /// </summary>
        public static void Crea_Tabella(int quale_tabella)
        {
            if (MyDatabase.Crea_Database())
            {
                MyDatabase.GetConnection();
                if (MyDatabase.conn != null && quale_tabella == 5001)
                {
                    // The DROP has no IF EXISTS, so if the table is missing this throws and the
                    // CREATE is never reached. When the table does exist, all of its rows are
                    // lost.
                    MyDatabase.mycommand2.CommandText = "DROP TABLE AnagraficaClienti";
                    MyDatabase.mycommand2.ExecuteNonQuery();
                    MyDatabase.mycommand2.CommandText = "CREATE TABLE AnagraficaClienti (Codice varchar(10) PRIMARY KEY NOT NULL, RagioneSociale1 varchar(35), RagioneSociale2 varchar(35), " +
                    "Indirizzo varchar(30) , Citta varchar(30) , Provincia varchar(2), Cap varchar(9) ,flagscaduto varchar(1) , flagfuorifido varchar(1) ," +
                    "Partiva varchar(11),Pagamento  varchar(5)  , ScontoCassa numeric(5,2),Canale varchar(6) , CodiceListino  varchar(10) ,CodiceSconto varchar(10), " +
                    "CodiceListinoSpeciale  varchar(10) ,CodiceScontoSpeciale varchar(10) , ListinoCauzioni  varchar(8) , Chiusura varchar(3) , FlagPromo varchar(1) , " +
                    "NumeroCons  varchar(1) ,  Telefono  varchar(30)   ,  Fax  varchar(30) , FidoImporto numeric(13,4) , FidoGiorni int , FidoScoperti int , ScopertiGiorno int, " +
                    "Scaduto numeric(13,4)  , InScadenza  numeric(13,4) ,Scadere  numeric(13,4) ,Rischio  numeric(13,4) ,NumPartite int, GiorniPartite int , " +
                    "Saldo  numeric(13,4) , SaldoDoc numeric(13,4) , FlagFidoImporto   varchar(1) , FlagFidoGiorni  varchar(1) , FlagFidoPartite varchar(1) , " +
                    "FILIALE varchar(10), HMS1 varchar(5), HMS2 varchar(5)  ,   GCONSEGNA varchar(4),NUMGIRO varchar(6) , Zona varchar(3)  , Banca varchar(130), CC varchar(30)  ," +
                    "ABI varchar(5) , CAB  varchar(5) , FlagStop  varchar(1), Trasporto varchar(6) , Email varchar(50) , TipoCliente varchar(4) , CodiceFatt varchar(12) , " +
                    "Tipologia varchar(4) , ExtraFido numeric(9,4) ,CODICEZONACONS  varchar(10) , TipoDocumento  varchar(2) , ValorizzaBolla varchar(1) ," +
                    "Agente  varchar(4), Vettore   varchar(8),FlagFisica varchar(1),CodiceFiscale varchar(12) , Cellulare varchar(30) ," +
                    "CategoriaBorsellino varchar(2) , FatturatoTrimestre numeric(13,4)  , FatturatoTrimestrePrec numeric(13,4) , VariazioneFatturato numeric(5,3)  , " +
                    "FatturatoTotPrec numeric(13,4) , FatturatoTotPrecNow numeric(13,4)  ,FatturatoAnnoincorso numeric(13,4),Gamma varchar(10), Stato varchar(1), " +
                    "Stato2 varchar(1)  , TipoAnagrafica varchar(1)  , Cessato varchar(1), coord_x numeric(19,8),coord_y numeric(19,8),Coord_GPS_X numeric(19,8)," +
                    "Coord_GPS_Y numeric(19,8), Gruppo  varchar(10) , Sottogruppo varchar(10) , Causaleddt varchar(5),DDTVal varchar(1))";
                    MyDatabase.mycommand2.ExecuteNonQuery();
                    return;
                }
            }
        }




    }
}
