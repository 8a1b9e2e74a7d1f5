/*
 * Exports pending questionnaire answers and new or changed customer records from the local SQLite
 * database into text files named after the terminal code, and reports whether certain order
 * documents exist. It also builds the current-year, previous-year and percent-difference rows in
 * list_statistiche for one customer and product group. Every database method reuses the single
 * shared MyDatabase.mycommand and overwrites its CommandText, so each reader is closed before the
 * next statement runs and these methods must not interleave. Both export methods flag the exported
 * rows after writing, so a later export skips them.
 */
using Android.Database;
using System;
using System.Collections.Generic;
using System.Text;
using IxteNia;
using System.IO;
using static Android.Provider.UserDictionary;
using Newtonsoft.Json;
using Mono.Data.Sqlite;
using IxteNia.DefinizioneTipi;
using Rebex;
using Rebex.Net;


namespace IxteNia.GestioneApplicazione
{
    internal partial class Cl_Applicazione
    {

     






        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL string literal in
        /// the generated INSERT text; null becomes an empty string. Example: ab'c becomes ab''c.
        /// </summary>
        private static string Testo_Sql(string valore)
        {
            return (valore ?? "").Replace("'", "''");
        }



        /// <summary>
        /// Writes one INSERT statement per untransmitted questionnaire answer to
        /// Risposte_Questionari.&lt;terminal code&gt; in the extraction folder. It then marks those
        /// answers as transmitted, but only when reading succeeded.
        /// </summary>
        static public void Esporta_Questionari(string spath_estrazione)
        {
            // Declared outside the try so the finally block can reach it.
            StreamWriter strwrt_extest = null;
            StringBuilder myriga = new StringBuilder(1024);

            try
            {
                // Opens in append mode, so repeated exports add to the same file. Encoding.ASCII
                // writes any non-ASCII character as '?'.
                strwrt_extest = new StreamWriter(Path.Combine(spath_estrazione, "Risposte_Questionari." + Codice_terminale), true, Encoding.ASCII);
                SqliteDataReader mydatatest = null;
                // The left outer joins keep answers that have no customer or no multiple-answer
                // row, and the missing columns come back as DBNull. The multiple-answer row must
                // match on all five keys: customer, registration date, questionnaire, answer code
                // and position. When several such rows match, the answer appears once for each of
                // them. The WHERE clause selects rows whose TRASMESSA is null or anything other
                // than 'S'.
                MyDatabase.mycommand.CommandText = "select RISPOSTE_Questionari.* ,RISPOSTE_MULTIPLE_Questionari.CLIENTE as CLIENTE_MULTIPLO,RISPOSTE_MULTIPLE_Questionari.data_registrazione as data_registrazione_multiplo , RISPOSTE_MULTIPLE_Questionari.codicequestionario as codicequestionario_multiplo, RISPOSTE_MULTIPLE_Questionari.Codicerispostadomanda as codicerispostadomanda_multiplo, RISPOSTE_MULTIPLE_Questionari.posizione as posizione_multiplo, RISPOSTE_MULTIPLE_Questionari.codicetabellarisposte as codicetabellarisposte_multiplo, RISPOSTE_MULTIPLE_Questionari.peso_risposta as peso_risposta_multiplo , Anagraficaclienti.codice , anagraficaclienti.ragionesociale1, anagraficaclienti.ragionesociale2 from  RISPOSTE_Questionari left outer join anagraficaclienti on ( anagraficaclienti.codice = RISPOSTE_Questionari.cliente )   left outer join RISPOSTE_MULTIPLE_Questionari on (RISPOSTE_MULTIPLE_Questionari.CLIENTE = RISPOSTE_Questionari.CLIENTE and RISPOSTE_MULTIPLE_Questionari.data_registrazione = RISPOSTE_Questionari.data_registrazione  and  RISPOSTE_MULTIPLE_Questionari.CODICEQUESTIONARIO =RISPOSTE_Questionari.CODICEQUESTIONARIO AND RISPOSTE_MULTIPLE_Questionari.CODICERISPOSTADOMANDA =RISPOSTE_Questionari.CODICERISPOSTADOMANDA AND RISPOSTE_MULTIPLE_Questionari.POSIZIONE = RISPOSTE_Questionari.POSIZIONE ) where  RISPOSTE_Questionari.TRASMESSA<>'S' or RISPOSTE_Questionari.TRASMESSA is null  ";

                // Statements are collected in memory first, so a failure while reading leaves the
                // file untouched.
                List<string> righe = new List<string>();
                try
                {
                    // The reader stays open on the shared command until it is closed after the
                    // loop or in the catch.
                    mydatatest = MyDatabase.mycommand.ExecuteReader();
                    while (mydatatest.Read())
                    {
                        // Resets the reused builder so each row starts from an empty statement.
                        myriga.Length = 0;

                        myriga.Append("INSERT INTO Q_RISPOSTE_QUESTIONARI (");
                        myriga.Append("TERMINALE,AGENTE,CLIENTE,DATA_REGISTRAZIONE,CODICEQUESTIONARIO,CODICERISPOSTADOMANDA,POSIZIONE,CODICETABELLARISPOSTE,TIPO,RISPOSTA_STRINGA,RISPOSTA_BOOLEAN,RISPOSTA_NUMERICA,PESO_RISPOSTA,PESO_DOMANDA,NEXT_ACTION ,Punteggio_Questionario , Nome_cliente) ");

                        myriga.Append("VALUES (");

                        // Terminal and agent codes come from class state and are the same for
                        // every row of one export.
                        myriga.Append("'" + Testo_Sql(Codice_terminale) + "'");
                        myriga.Append(",'" + Testo_Sql(Codicegente) + "'");
                        // campo cliente
                        myriga.Append(",'" + Testo_Sql(mydatatest["CLIENTE"].ToString()) + "'");
                        //campo data risposta
                        myriga.Append(",'" + Convert.ToDateTime(mydatatest["DATA_REGISTRAZIONE"].ToString()).ToString("yyyyMMdd HH:mm:ss") + "'");
                        //campo codicequestionarop
                        myriga.Append("," + mydatatest["CODICEQUESTIONARIO"].ToString() + "");
                        //campo rispostadomanda
                        myriga.Append("," + mydatatest["CODICERISPOSTADOMANDA"].ToString() + "");
                        // campo posizione
                        myriga.Append("," + mydatatest["POSIZIONE"].ToString() + "");
                        // canpo codicetabellarisposte
                        if ((mydatatest["TIPO"].ToString() == "T") && (mydatatest["CLIENTE_MULTIPLO"] != DBNull.Value) && (mydatatest["codicetabellarisposte_multiplo"] != DBNull.Value))
                        {

                            // For answers of type 'T' that have a matching multiple-answer row
                            // with a table code, the table code comes from that row rather than
                            // from the main answer row.
                            myriga.Append(",'" + Testo_Sql(mydatatest["codicetabellarisposte_multiplo"].ToString()) + "'");

                        }
                        else
                        {
                            // Otherwise the main answer row supplies the table code, which may be
                            // empty when the column is null.
                            myriga.Append(",'" + Testo_Sql(mydatatest["CODICETABELLARISPOSTE"].ToString()) + "'");
                        }
                        //campo tipo risposta
                        myriga.Append(",'" + Testo_Sql(mydatatest["TIPO"].ToString()) + "'");
                        // The free-text answer is trimmed through SafeTrim before it is quoted.
                        myriga.Append(",'" + Testo_Sql(MyDatabase.SafeTrim(mydatatest["RISPOSTA_STRINGA"].ToString())) + "'");

                        // Only the text TRUE, in any letter case, gives '1'. Null (empty text) and
                        // every other value give '0'.
                        if (mydatatest["RISPOSTA_BOOLEAN"].ToString().ToUpper() == "TRUE")
                        {
                            myriga.Append(",'1'");
                        }
                        else
                        {
                            myriga.Append(",'0'");
                        }
                        // Numeric columns are written unquoted, with a decimal comma replaced by a
                        // dot. Example: a value rendered as 12,5 becomes the SQL number 12.5.
                        myriga.Append("," + mydatatest["RISPOSTA_NUMERICA"].ToString().Replace(",", ".") + "");
                        myriga.Append("," + mydatatest["PESO_RISPOSTA"].ToString().Replace(",", ".") + "");
                        myriga.Append("," + mydatatest["PESO_DOMANDA"].ToString().Replace(",", ".") + "");
                        // The source column NEXTACTION fills the target column NEXT_ACTION.
                        myriga.Append(",'" + Testo_Sql(mydatatest["NEXTACTION"].ToString()) + "'");
                        // PUNTEGGIO_TESTATA fills the target column Punteggio_Questionario.
                        myriga.Append("," + mydatatest["PUNTEGGIO_TESTATA"].ToString().Replace(",", ".") + "");
                        // campo nome cliente
                        if (mydatatest["RAGIONESOCIALE1"] == DBNull.Value)
                        {
                            // No matching customer from the left join gives an empty name.
                            myriga.Append(",''");
                        }
                        else
                        {
                            // The two name parts are joined with a space and trimmed, so an empty
                            // second part leaves no trailing space. Example: ABC plus empty gives
                            // ABC.
                            myriga.Append(",'" + Testo_Sql(MyDatabase.SafeTrim(mydatatest["RAGIONESOCIALE1"].ToString() + " " + mydatatest["RAGIONESOCIALE2"].ToString())) + "'");

                        }
                        // Closes the VALUES list. The statement has no terminating semicolon.
                        myriga.Append(")");

                        // A carriage return is appended here, and WriteLine then adds the writer's
                        // own line terminator after it.
                        righe.Add(myriga.ToString() + Convert.ToChar(13).ToString());

                    }
                }
                catch (Exception)
                {
                    // A null check is needed because ExecuteReader itself may be what threw.
                    if (mydatatest != null)
                    {
                        mydatatest.Close();
                    }
                    // Leaves before anything is written and before the UPDATE, so the answers stay
                    // untransmitted and are picked up by the next export. The finally block still
                    // closes the file.
                    return;
                }
                // The reader must be closed before the shared command runs the UPDATE below.
                mydatatest.Close();
                // Writing happens only after all rows were read without error.
                foreach (string riga in righe)
                {
                    strwrt_extest.WriteLine(riga);
                }
            }
            finally
            {
                // Runs on both the normal path and the early return.
                strwrt_extest.Close();

            }
            // The WHERE clause mirrors the SELECT filter, so every answer just exported is flagged
            // 'S' and excluded from later exports.
            MyDatabase.mycommand.CommandText = "UPDATE  RISPOSTE_Questionari set TRASMESSA='S'  where trasmessa is null or trasmessa <>'S'  ";
            MyDatabase.mycommand.ExecuteNonQuery();

        }


        /// <summary>
        /// Writes customers whose stato is 'N' or 'M' as fixed-position records to
        /// anavar.&lt;terminal code&gt;. It then clears their stato, and with distributor handling
        /// it also deletes customers flagged FlagFisica 'S'.
        /// </summary>
        static public void Esporta_Anavar(string spath_estrazione)
        {
            StringBuilder myriga = new StringBuilder(3000);
            StringBuilder myriga1 = new StringBuilder(3000);
            string campo_previsto = "";
            StreamWriter strwrt_extcli = null;

            // Nothing is written when no connection is available.
            MyDatabase.GetConnection();
            SqliteDataReader mydataCli = null;

            if (MyDatabase.conn == null) { return; }
            int lunghezza_max_anagrafica = 10;
            if ((Tipo_Azienda == "ELLELIX") || (Tipo_Azienda == "ELLELIX2"))
            {
                lunghezza_max_anagrafica = 6;
            }
            // The 'N' and 'M' states select the customers to be exported. They are cleared after
            // writing.
            MyDatabase.mycommand.CommandText = " SELECT  * from AnagraficaClienti where stato='N' or stato='M'";

            try
            {
                mydataCli = MyDatabase.mycommand.ExecuteReader();

                // Appends with ASCII encoding, as the questionnaire export does.
                strwrt_extcli = new StreamWriter(Path.Combine(spath_estrazione, "anavar." + Codice_terminale), true, Encoding.ASCII);
                if ((mydataCli != null) && (strwrt_extcli != null))
                {
                    while (mydataCli.Read())
                    {
                        myriga.Length = 0;
                        // Each record starts with the fixed prefix 010, then the terminal code at
                        // width 3. After that comes today's date, passed to FormattaDataGGMMAA as
                        // the current culture's short date string.
                        myriga.Append("010");
                        myriga.Append(MyDatabase.Formattastringa(Codice_terminale, 3));
                        myriga.Append(MyDatabase.FormattaDataGGMMAA(DateTime.Today.ToShortDateString()));
                        // For ELLELIX2 the customer code is zero-padded to six characters instead
                        // of being formatted at width 10.
                        if (Tipo_Azienda == "ELLELIX2")
                        {
                            if (mydataCli["stato"].ToString() == "N")
                            {
                                // For state 'N' the first character of the trimmed code is dropped
                                // before padding. Example: X123 becomes 123 and then 000123.
                                // PadLeft does not shorten longer codes.
                                myriga.Append((mydataCli["codice"] == null) ? "000000" : mydataCli["codice"].ToString().Trim().Substring(1, mydataCli["codice"].ToString().Trim().Length - 1).PadLeft(6, '0'));
                            }
                            else
                            {
                                // For state 'M' the whole trimmed code is padded. Example: 4567
                                // becomes 004567.
                                myriga.Append((mydataCli["codice"] == null) ? "000000" : mydataCli["codice"].ToString().Trim().PadLeft(6, '0'));
                            }
                        }
                        else
                        {
                            // For every other company type, the code goes through Formattastringa
                            // with width 10.
                            myriga.Append(MyDatabase.Formattastringa(mydataCli["codice"].ToString(), 10));
                        }
                        // *DENOMINAZIONE DESTINATARIO FATTURA* - Alfanumerico - 35
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["ragionesociale1"].ToString(), 35));
                        // The second argument of each call is the field width in the record, as
                        // the inline field comments state for the documented fields.
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["ragionesociale2"].ToString(), 35));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["indirizzo"].ToString(), 30));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["citta"].ToString(), 23));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["provincia"].ToString(), 2));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["partiva"].ToString(), 11));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["pagamento"].ToString(), 2));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["canale"].ToString(), 2));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["codicelistino"].ToString(), 1));
                        // Three positions with no source column, formatted from an empty string.
                        myriga.Append(MyDatabase.Formattastringa("", 3));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["chiusura"].ToString(), 3));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["numerocons"].ToString(), 3));
                        // A constant value 01 fills this two-position field in every record.
                        myriga.Append(MyDatabase.Formattastringa("01", 2));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["numgiro"].ToString(), 1));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["telefono"].ToString(), 20));
                        // FAX del soggetto indicato al campo 3 - Alfanumerico - 20 [5]
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["fax"].ToString(), 20));
                        // CAP del domicilio o residenza fiscale indicata al campo 5 - Alfanumerico - 5
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["cap"].ToString(), 5));
                        // Bank name at width 30, placed before the IBAN, ABI and CAB fields.
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["banca"].ToString(), 30));
                        // CODICE IBAN DEL SOGGETTO INDICATO AL CAMPO 3 - Alfanumerico - 12
                        myriga.Append(MyDatabase.Formattastringa("", 12));
                        // CODICE ABI DEL SOGGETTO INDICATO AL CAMPO 3 - Alfanumerico - 5 
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["abi"].ToString(), 5));
                        // CODICE CAB DEL SOGGETTO INDICATO AL CAMPO 3 - Alfanumerico - 5
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["cab"].ToString(), 5));
                        // QUESTO CAMPO IDENTIFICA UN TRASPORTATORE - Alfanumerico - 3
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["trasporto"].ToString(), 3));
                        // INDIRIZZO DI POSTA ELETTRONICA - Alfanumerico - 30
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["email"].ToString(), 30));
                        // One position left empty between the email and the customer type.
                        myriga.Append(MyDatabase.Formattastringa("", 1));
                        // TIPO CLIENTE - Alfanumerico - 3
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["tipocliente"].ToString(), 3));
                        // CODICE AGENTE - Alfanumerico - 4
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["agente"].ToString(), 4));
                        // Writes the current stato ('N' or 'M'). This column is cleared after the
                        // export.
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["stato"].ToString(), 1));
                        // The flag position depends on the mode. With distributor handling,
                        // FlagFisica 'S' writes E and anything else writes a blank. Otherwise 'S'
                        // writes P and anything else writes G.
                        if (Gestione_Distributori)
                        {
                            if (mydataCli["flagfisica"].ToString() == "S")
                            {
                                myriga.Append("E");
                            }
                            else
                            {
                                myriga.Append(" ");
                            }
                        }
                        else
                        {
                            if (mydataCli["flagfisica"].ToString() == "S")
                            {
                                myriga.Append("P");
                            }
                            else
                            {
                                myriga.Append("G");
                            }
                        }
                        // CODICE FISCALE - Alfanumerico - 16
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["codicefiscale"].ToString(), 16));
                        // codicelistino appears a second time here at width 4, after its
                        // one-position occurrence earlier in the record.
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["codicelistino"].ToString(), 4));
                        // Four literal spaces follow the second price-list field.
                        myriga.Append("    ");
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["cellulare"].ToString(), 20));
                        // Sixteen positions left empty before the customer type code.
                        myriga.Append(MyDatabase.Formattastringa("", 16));
                        myriga.Append(MyDatabase.Formattastringa(mydataCli["tipologia"].ToString(), 3));
                        // ELLELIX2 records get an extra 50-position email field, so they are 50
                        // characters longer than the others.
                        if (Tipo_Azienda == "ELLELIX2")
                        {
                            myriga.Append(MyDatabase.Formattastringa(mydataCli["email"].ToString(), 50));
                        }
                        // A carriage return plus the writer's line terminator, the same as in the
                        // questionnaire file.
                        strwrt_extcli.WriteLine(myriga.ToString() + Convert.ToChar(13).ToString());
                    }
                }
                // Closed before the shared command is reused for the UPDATE.
                mydataCli.Close();
                // Clearing stato stops these customers from being exported again. Errors from this
                // statement are swallowed, so when it fails the same customers are written again
                // by the next export.
                MyDatabase.mycommand.CommandText = "update AnagraficaClienti set stato='' where stato='N' or stato='M' ";
                try
                {
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
                catch { }
                // Customers flagged FlagFisica 'S' are removed only in distributor mode and only
                // after they have been written. Errors are ignored here too.
                if (Gestione_Distributori)
                {
                    MyDatabase.mycommand.CommandText = "delete from AnagraficaClienti where FlagFisica ='S' ";
                    try
                    {
                        MyDatabase.mycommand.ExecuteNonQuery();
                    }
                    catch { }

                }
            }
            finally
            {
                // Also runs when an exception occurred before the normal Close call.
                if (mydataCli != null)
                {
                    mydataCli.Close();
                }

                // Null-checked because the writer is created after the reader and may never have
                // been opened.
                if (strwrt_extcli != null)
                {
                    strwrt_extcli.Close();
                    strwrt_extcli.Dispose();
                    strwrt_extcli = null;
                }
            }
        }

        /// <summary>
        /// Creates the tx and rx folders under the Personal folder and deletes sede&lt;terminal
        /// code&gt;.000 from rx if present. It then enumerates the files in rx whose extension is
        /// the terminal code; the loop body performs no work.
        /// </summary>
        static public void Comprimi_Files()
        {
            string path;
            // The Personal special folder is the base for both the tx and rx folders.
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); ;

            // CreateDirectory does nothing when the folder already exists, so these calls are safe
            // to repeat.
            Directory.CreateDirectory(Path.Combine(path, "tx"));
            Directory.CreateDirectory(Path.Combine(path, "rx"));

            if (File.Exists(Path.Combine(path, "rx", "sede" + Codice_terminale + ".000"))) { File.Delete(Path.Combine(path, "rx", "sede" + Codice_terminale + ".000")); }
            byte[] buffer = new byte[4096];

            DirectoryInfo dir = new DirectoryInfo(Path.Combine(path, "rx"));

            foreach (FileInfo fileSent in dir.GetFiles("*." + Codice_terminale))
            {
                if (File.Exists(Path.Combine(path, "rx", fileSent.Name)))
                {

                }
            }



            return;
        }

        /// <summary>
        /// Returns true when at least one order header has tipodocumento 'C'. Only the first row is
        /// read.
        /// </summary>
        static public bool VerificaDocConte()
        {
            bool verifica = false;

            MyDatabase.mycommand.CommandText = " SELECT  * from testata_ordine where tipodocumento='C'";
            SqliteDataReader mydata = MyDatabase.mycommand.ExecuteReader();
            if (mydata.Read())
            {
                verifica = true;
            }
            mydata.Close();

            return verifica;

        }

        /// <summary>
        /// Returns true when at least one order header has Provvisorio 'X'. It follows the same
        /// first-row check as VerificaDocConte.
        /// </summary>
        static public bool CisonoDocBloccati()
        {
            bool verifica = false;

            MyDatabase.mycommand.CommandText = " SELECT  * from testata_ordine where Provvisorio='X'";
            SqliteDataReader mydata = MyDatabase.mycommand.ExecuteReader();
            if (mydata.Read())
            {
                verifica = true;
            }
            mydata.Close();

            return verifica;

        }



        /// <summary>
        /// Returns immediately and ignores both arguments.
        /// </summary>
        static public void Decomprimi_Files(string snome_file, string spath)
        {
            return;

        }


        /// <summary>
        /// Appends three rows to list_statistiche for one customer and group: the current year, the
        /// previous year, and the percent difference. It also adds this group's monthly values into
        /// the caller's running total arrays. Every array must hold at least 12 elements, indexes 0
        /// to 11. dt is read only for RagioneSociale1, so it must be positioned on a row that has
        /// that column.
        /// </summary>
        static public void f_totale_stat_riga_gru(string scli, string sgruppo, string sdesgruppo, ref double[] tot_mese,
                    ref double[] tot_mese_ett, ref double[] tot_mese_qta, ref double[] totale, ref double[] totale_qta, ref double[] totale_ettolitri, ref double[] tot_mese_prec, ref double[] tot_mese_qta_prec,
                 ref double[] tot_mese_ett_prec, int quale_val, ref double[] totale_prec,
                 ref double[] totale_qta_prec, ref double[] totale_ettolitri_prec, SqliteDataReader dt)
        {


            // Scivo il record che servirà per la stampa dei risultati
            list_statistiche.Add(new Statistiche
            {
                Tipo_record = "2",
                Anno = System.DateTime.Today.Year.ToString(),
                CodiceAgente = Codicegente,
                CodiceCliente = scli,
                CodiceGruppo = sgruppo,
                Totale_Venduto_01 = tot_mese[0],
                Totale_Venduto_02 = tot_mese[1],
                Totale_Venduto_03 = tot_mese[2],
                Totale_Venduto_04 = tot_mese[3],
                Totale_Venduto_05 = tot_mese[4],
                Totale_Venduto_06 = tot_mese[5],
                Totale_Venduto_07 = tot_mese[6],
                Totale_Venduto_08 = tot_mese[7],
                Totale_Venduto_09 = tot_mese[8],
                Totale_Venduto_10 = tot_mese[9],
                Totale_Venduto_11 = tot_mese[10],
                Totale_Venduto_12 = tot_mese[11],
                Totale_Quantita_01 = tot_mese_qta[0],
                Totale_Quantita_02 = tot_mese_qta[1],
                Totale_Quantita_03 = tot_mese_qta[2],
                Totale_Quantita_04 = tot_mese_qta[3],
                Totale_Quantita_05 = tot_mese_qta[4],
                Totale_Quantita_06 = tot_mese_qta[5],
                Totale_Quantita_07 = tot_mese_qta[6],
                Totale_Quantita_08 = tot_mese_qta[7],
                Totale_Quantita_09 = tot_mese_qta[8],
                Totale_Quantita_10 = tot_mese_qta[9],
                Totale_Quantita_11 = tot_mese_qta[10],
                Totale_Quantita_12 = tot_mese_qta[11],
                Totale_Ettolitri_01 = tot_mese_ett[0],
                Totale_Ettolitri_02 = tot_mese_ett[1],
                Totale_Ettolitri_03 = tot_mese_ett[2],
                Totale_Ettolitri_04 = tot_mese_ett[3],
                Totale_Ettolitri_05 = tot_mese_ett[4],
                Totale_Ettolitri_06 = tot_mese_ett[5],
                Totale_Ettolitri_07 = tot_mese_ett[6],
                Totale_Ettolitri_08 = tot_mese_ett[7],
                Totale_Ettolitri_09 = tot_mese_ett[8],
                Totale_Ettolitri_10 = tot_mese_ett[9],
                Totale_Ettolitri_11 = tot_mese_ett[10],
                Totale_Ettolitri_12 = tot_mese_ett[11],
            });

            // Adds each month into the new row's yearly totals and into the caller's totals, which
            // keep growing across calls for successive groups.
            for (int i = 0; i <= 11; i++)
            {
                list_statistiche[list_statistiche.Count - 1].Totale_Venduto_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Venduto_Anno + tot_mese[i];
                list_statistiche[list_statistiche.Count - 1].Totale_Ettolitri_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Ettolitri_Anno + tot_mese_ett[i];
                list_statistiche[list_statistiche.Count - 1].Totale_Quantita_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Quantita_Anno + tot_mese_qta[i];
                totale[i] = totale[i] + tot_mese[i];
                totale_qta[i] = totale_qta[i] + tot_mese_qta[i];
                totale_ettolitri[i] = totale_ettolitri[i] + tot_mese_ett[i];
            }
            // Only the current-year row carries the header flag and the group description.
            list_statistiche[list_statistiche.Count - 1].Visible = "S";
            list_statistiche[list_statistiche.Count - 1].Intestazione = "S";
            list_statistiche[list_statistiche.Count - 1].NomeAgente = Nomeagente;
            // A null name gives an empty NomeCliente.
            list_statistiche[list_statistiche.Count - 1].NomeCliente = (dt["RagioneSociale1"] == DBNull.Value) ? "" : dt["RagioneSociale1"].ToString();
            list_statistiche[list_statistiche.Count - 1].DescrizioneGruppo = sdesgruppo;
            list_statistiche[list_statistiche.Count - 1].SubTotale = "";
            // Stores quale_val as text, unchanged.
            list_statistiche[list_statistiche.Count - 1].Tipo_Valore = quale_val.ToString();
            // SCRIVO MESE CON VALORI ANNO PRECEDENTI

            // Scivo il record che servirà per la stampa dei risultati
            list_statistiche.Add(new Statistiche
            {
                Tipo_record = "2",
                Anno = (System.DateTime.Today.Year - 1).ToString(),
                CodiceAgente = Codicegente,
                CodiceCliente = scli,
                CodiceGruppo = sgruppo,
                Totale_Venduto_01 = tot_mese_prec[0],
                Totale_Venduto_02 = tot_mese_prec[1],
                Totale_Venduto_03 = tot_mese_prec[2],
                Totale_Venduto_04 = tot_mese_prec[3],
                Totale_Venduto_05 = tot_mese_prec[4],
                Totale_Venduto_06 = tot_mese_prec[5],
                Totale_Venduto_07 = tot_mese_prec[6],
                Totale_Venduto_08 = tot_mese_prec[7],
                Totale_Venduto_09 = tot_mese_prec[8],
                Totale_Venduto_10 = tot_mese_prec[9],
                Totale_Venduto_11 = tot_mese_prec[10],
                Totale_Venduto_12 = tot_mese_prec[11],
                Totale_Quantita_01 = tot_mese_qta_prec[0],
                Totale_Quantita_02 = tot_mese_qta_prec[1],
                Totale_Quantita_03 = tot_mese_qta_prec[2],
                Totale_Quantita_04 = tot_mese_qta_prec[3],
                Totale_Quantita_05 = tot_mese_qta_prec[4],
                Totale_Quantita_06 = tot_mese_qta_prec[5],
                Totale_Quantita_07 = tot_mese_qta_prec[6],
                Totale_Quantita_08 = tot_mese_qta_prec[7],
                Totale_Quantita_09 = tot_mese_qta_prec[8],
                Totale_Quantita_10 = tot_mese_qta_prec[9],
                Totale_Quantita_11 = tot_mese_qta_prec[10],
                Totale_Quantita_12 = tot_mese_qta_prec[11],
                Totale_Ettolitri_01 = tot_mese_ett_prec[0],
                Totale_Ettolitri_02 = tot_mese_ett_prec[1],
                Totale_Ettolitri_03 = tot_mese_ett_prec[2],
                Totale_Ettolitri_04 = tot_mese_ett_prec[3],
                Totale_Ettolitri_05 = tot_mese_ett_prec[4],
                Totale_Ettolitri_06 = tot_mese_ett_prec[5],
                Totale_Ettolitri_07 = tot_mese_ett_prec[6],
                Totale_Ettolitri_08 = tot_mese_ett_prec[7],
                Totale_Ettolitri_09 = tot_mese_ett_prec[8],
                Totale_Ettolitri_10 = tot_mese_ett_prec[9],
                Totale_Ettolitri_11 = tot_mese_ett_prec[10],
                Totale_Ettolitri_12 = tot_mese_ett_prec[11],
            });
            // The same accumulation for the previous year, into the separate _prec total arrays.
            for (int i = 0; i <= 11; i++)
            {
                list_statistiche[list_statistiche.Count - 1].Totale_Venduto_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Venduto_Anno + tot_mese_prec[i];
                list_statistiche[list_statistiche.Count - 1].Totale_Ettolitri_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Ettolitri_Anno + tot_mese_ett_prec[i];
                list_statistiche[list_statistiche.Count - 1].Totale_Quantita_Anno = list_statistiche[list_statistiche.Count - 1].Totale_Quantita_Anno + tot_mese_qta_prec[i];
                totale_prec[i] = totale_prec[i] + tot_mese_prec[i];
                totale_qta_prec[i] = totale_qta_prec[i] + tot_mese_qta_prec[i];
                totale_ettolitri_prec[i] = totale_ettolitri_prec[i] + tot_mese_ett_prec[i];
            }
            list_statistiche[list_statistiche.Count - 1].Visible = "S";
            // The previous-year row has no header flag and an empty group description.
            list_statistiche[list_statistiche.Count - 1].Intestazione = "";
            list_statistiche[list_statistiche.Count - 1].NomeAgente = Nomeagente;
            list_statistiche[list_statistiche.Count - 1].NomeCliente = (dt["RagioneSociale1"] == DBNull.Value) ? "" : dt["RagioneSociale1"].ToString();
            list_statistiche[list_statistiche.Count - 1].DescrizioneGruppo = "";
            list_statistiche[list_statistiche.Count - 1].SubTotale = "";
            list_statistiche[list_statistiche.Count - 1].Tipo_Valore = quale_val.ToString();
            // Scivo il record che Scriverà i % Dis
            list_statistiche.Add(new Statistiche
            {
                Tipo_record = "2",
                Anno = "Dis %",
                CodiceAgente = Codicegente,
                CodiceCliente = scli,
                CodiceGruppo = sgruppo,
            });
            // Monthly percent change is (current − previous) / previous × 100, computed only when
            // both months are non-zero. Example: 120 against 100 gives 20, and 80 against 100
            // gives −20. A month where either value is zero keeps the field's default value. Only
            // sales get a difference; quantity and liters do not.
            if ((tot_mese_prec[0] != 0) && (tot_mese[0] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_01 = (tot_mese[0] - tot_mese_prec[0]) / tot_mese_prec[0] * 100;
            }
            if ((tot_mese_prec[1] != 0) && (tot_mese[1] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_02 = (tot_mese[1] - tot_mese_prec[1]) / tot_mese_prec[1] * 100;
            }
            if ((tot_mese_prec[2] != 0) && (tot_mese[2] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_03 = (tot_mese[2] - tot_mese_prec[2]) / tot_mese_prec[2] * 100;
            }
            if ((tot_mese_prec[3] != 0) && (tot_mese[3] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_04 = (tot_mese[3] - tot_mese_prec[3]) / tot_mese_prec[3] * 100;
            }
            if ((tot_mese_prec[4] != 0) && (tot_mese[4] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_05 = (tot_mese[4] - tot_mese_prec[4]) / tot_mese_prec[4] * 100;
            }
            if ((tot_mese_prec[5] != 0) && (tot_mese[5] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_06 = (tot_mese[5] - tot_mese_prec[5]) / tot_mese_prec[5] * 100;
            }
            if ((tot_mese_prec[6] != 0) && (tot_mese[6] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_07 = (tot_mese[6] - tot_mese_prec[6]) / tot_mese_prec[6] * 100;
            }
            if ((tot_mese_prec[7] != 0) && (tot_mese[7] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_08 = (tot_mese[7] - tot_mese_prec[7]) / tot_mese_prec[7] * 100;
            }
            if ((tot_mese_prec[8] != 0) && (tot_mese[8] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_09 = (tot_mese[8] - tot_mese_prec[8]) / tot_mese_prec[8] * 100;
            }
            if ((tot_mese_prec[9] != 0) && (tot_mese[9] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_10 = (tot_mese[9] - tot_mese_prec[9]) / tot_mese_prec[9] * 100;
            }
            if ((tot_mese_prec[10] != 0) && (tot_mese[10] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_11 = (tot_mese[10] - tot_mese_prec[10]) / tot_mese_prec[10] * 100;
            }
            if ((tot_mese_prec[11] != 0) && (tot_mese[11] != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_12 = (tot_mese[11] - tot_mese_prec[11]) / tot_mese_prec[11] * 100;
            }

            // Relies on the two rows just appended. Count−3 is the current-year row and Count−2 is
            // the previous-year row. Example: 1500 against 1200 gives 25.
            if ((list_statistiche[list_statistiche.Count - 3].Totale_Venduto_Anno != 0) && (list_statistiche[list_statistiche.Count - 2].Totale_Venduto_Anno != 0))
            {
                list_statistiche[list_statistiche.Count - 1].Dis_Venduto_Anno = (list_statistiche[list_statistiche.Count - 3].Totale_Venduto_Anno - list_statistiche[list_statistiche.Count - 2].Totale_Venduto_Anno) / list_statistiche[list_statistiche.Count - 2].Totale_Venduto_Anno * 100;
            }
            list_statistiche[list_statistiche.Count - 1].Visible = "S";
            list_statistiche[list_statistiche.Count - 1].Intestazione = "";
            list_statistiche[list_statistiche.Count - 1].NomeAgente = Nomeagente;
            list_statistiche[list_statistiche.Count - 1].NomeCliente = (dt["RagioneSociale1"] == DBNull.Value) ? "" : dt["RagioneSociale1"].ToString();
            list_statistiche[list_statistiche.Count - 1].DescrizioneGruppo = "";
            list_statistiche[list_statistiche.Count - 1].Tipo_Valore = quale_val.ToString();
            // SubTotale 'D' marks this row as the difference row, while the two year rows keep an
            // empty SubTotale.
            list_statistiche[list_statistiche.Count - 1].SubTotale = "D";

        }
    }
}
