/*
 * Reads and fills a local SQLite database for an agent's handheld. It builds the list of a
 * customer's returnable containers with their deposit value, and it imports fixed-width text files
 * into tables: each file first clears its target table, then adds one row per line inside a single
 * transaction. When the customer table is empty it seeds the database from bundled asset files. It
 * also turns a caller-supplied customer query into display items with status icons and
 * questionnaire flags. The methods share the class-level commands (mycommand, mycommand2,
 * mycommand_inc) and connection set up by GetConnection, so each method clears parameters or sets
 * CommandText before reusing a shared command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;


using C1.C1Zip;
using Rebex;
using Rebex.IO;
using Rebex.Net;




namespace IxteNia
{
    partial class MyDatabase
    {

        /// <summary>
        /// Replaces the contents of lista with one ClientiVuoti per VuotiClienti row of the current
        /// customer, left-joined to the SIALISCAU deposit prices. Nothing changes if Crea_Database
        /// returns false or the class-level conn is null. If ExecuteReader throws, the list keeps
        /// its previous contents, because the Clear call comes after the query has run.
        /// </summary>
        public static void Recupera_Vuoti(List<ClientiVuoti> lista)
        {

            Boolean risultato = false;
            if (Crea_Database())
            {
                GetConnection();
                #region   connessione
                if (conn != null)
                {
                    // mycommand is shared with other methods, so parameters left from an earlier
                    // query must go before binding new ones.
                    mycommand.Parameters.Clear();
                    // With a deposit price list set, the join also matches CODICELISTINO, so each
                    // container picks up only that list's prices. Without one, the join takes any
                    // list, and a container priced in several lists comes back once per list.
                    if (GestioneApplicazione.Cl_Cliente.ListinoCauzioni != "")
                    {
                        mycommand.CommandText = "SELECT VuotiClienti.* , SIALISCAU.* FROM VuotiClienti  left outer join  SIALISCAU  on ( SIALISCAU.Codicevuoto = VuotiClienti.CODICE_VUOTO AND  " +
                        " SIALISCAU.CODICELISTINO= @listino ) where VuotiClienti.Cliente=@cliente";
                        mycommand.Parameters.AddWithValue("@listino", GestioneApplicazione.Cl_Cliente.ListinoCauzioni);


                    }
                    else
                    {
                        mycommand.CommandText = "SELECT VuotiClienti.* , SIALISCAU.* FROM VuotiClienti  left outer join  SIALISCAU  on ( SIALISCAU.Codicevuoto = VuotiClienti.CODICE_VUOTO )" +
                        " where VuotiClienti.Cliente=@cliente";


                    }
                    // @cliente is bound in both branches after the list-specific parameter, so
                    // both query texts find all their placeholders.
                    mycommand.Parameters.AddWithValue("@cliente", GestioneApplicazione.Cl_Cliente.Codice);



                    #region

                    try
                    {
                        SqliteDataReader reader;
                        reader = mycommand.ExecuteReader();
                        // The list is cleared only once the reader exists, so a failed query
                        // leaves the old contents in place.
                        lista.Clear();
                        while (reader.Read() == true)
                        {
                            ClientiVuoti vuoto = new ClientiVuoti();

                            vuoto.Cliente = GestioneApplicazione.Cl_Cliente.Codice;
                            vuoto.Codice_vuoto = reader["Codice_vuoto"].ToString();
                            vuoto.Descrizione_vuoto = reader["DESCRIZIONE"].ToString();

                            // A NULL column becomes 0; for the deposit columns this happens when
                            // the left join found no price row. Values go through their text form
                            // and Convert.
                            vuoto.Saldocasse = (reader["Saldocasse"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Saldocasse"].ToString()));
                            vuoto.Saldobottiglie = (reader["Saldobottiglie"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Saldobottiglie"].ToString()));
                            vuoto.Cauzionicasse = (reader["CAUZIONECASSA"] == DBNull.Value ? 0 : Convert.ToDouble(reader["CAUZIONECASSA"].ToString()));
                            vuoto.Cauzionibottiglie = (reader["CAUZIONEBOTTIGLIA"] == DBNull.Value ? 0 : Convert.ToDouble(reader["CAUZIONEBOTTIGLIA"].ToString()));


                            // Worked example: 3 crates at a 2.5 deposit plus 12 bottles at 0.1
                            // gives 7.5 + 1.2 = 8.7.
                            vuoto.Totale = vuoto.Saldocasse * vuoto.Cauzionicasse + vuoto.Saldobottiglie * vuoto.Cauzionibottiglie;

                            lista.Add(vuoto);
                        }
                        reader.Close();
                    }
                    catch (Exception ex)
                    {
                        // Any error while reading ends the loop; rows already added stay in lista
                        // and no exception reaches the caller.
                        string messaggio = ex.Message;
                    }





                    #endregion
                }
                #endregion


            }
        }


        /// <summary>
        /// Imports one text file read through sr. The file name (matched as an upper-cased
        /// substring) selects the table to empty. Each line then becomes an INSERT built by
        /// f_stringa_importazione, or built inline for PARTITE, or is passed to f_Update_Parametri
        /// for SIAPARAMETRI files. The method returns true in every path that reaches the end,
        /// whatever happened to individual lines.
        /// </summary>
        public static Boolean LeggiFile(StreamReader sr, string snomefile, SqliteConnection conn)
        {
            SqliteCommand mycommand3 = null;
            Int64 conta = 0;
            StringBuilder mysql = new StringBuilder(4048);
            mysql.Length = 0;
            // These three values are passed by ref to f_Update_Parametri on every line, so
            // whatever state it keeps in them carries from one line of the file to the next.
            string flagparam1 = "1", flagparam2 = "0";
            int irec = 0;


            // The first matching substring wins, so order matters. A name matching no branch, such
            // as one containing SIAPARAMETRI, leaves the statement empty and no table is cleared.
            if (snomefile.ToUpper().Trim().IndexOf("GIRVIS") >= 0)
            {
                mysql.Append("DELETE FROM GIRVIS ");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIACLI") >= 0)
            {
                mysql.Append("DELETE FROM AnagraficaClienti ");
            }
            else if ((snomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0) || (snomefile.ToUpper().Trim().IndexOf("DISTR_AGE") >= 0))
            {
                mysql.Append("DELETE FROM AGENTI");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIATAB") >= 0)
            {
                mysql.Append("DELETE FROM TABELLE");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAART") >= 0)
            {

                mysql.Append("DELETE FROM ARTICOLI");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIALIS") >= 0)
            {
                mysql.Append("DELETE FROM LISTINO");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0)
            {
                mysql.Append("DELETE FROM SOTTOREPARTI");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAPAR") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIAPARAMETRI") < 0)
            {
                mysql.Append("DELETE FROM  PARTITE");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0)
            {
                mysql.Append("DELETE FROM SOTTOREPARTI");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0)
            {
                mysql.Append("DELETE FROM STORICO");
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIASCO") >= 0)
            {
                mysql.Append("DELETE FROM SCONTI");
            }


            // The delete runs on the shared mycommand before BEGIN, so it is not part of the
            // import transaction opened below.
            GetConnection();
            mycommand.CommandText = mysql.ToString();
            try
            {
                mycommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string messaggio = ex.Message;
            }



            // BEGIN IMMEDIATE makes SQLite take the write lock now rather than at the first write.
            // The COMMIT after the loop closes this transaction.
            mycommand.CommandText = "BEGIN IMMEDIATE TRANSACTION";
            mycommand.ExecuteNonQuery();



            while (true)
            {
                mycommand3 = null;
                // A fresh command for each line keeps the parameters added for the agent update
                // below from piling up across lines.
                mycommand3 = conn.CreateCommand();
                mysql.Length = 0;

                string rigafile = "";
                try
                {
                    rigafile = sr.ReadLine(); conta++;
                    int ind = 0;

                    // End of stream ends the import.
                    if (rigafile == null)
                    {
                        break;
                    }


                    // An empty line also ends the import, so any lines after a blank line are
                    // never read.
                    if (rigafile.Length == 0)
                    {
                        break;
                    }




                    // Parameter lines update settings directly and leave mysql empty, so the
                    // execute block below is skipped for them.
                    if (snomefile.ToUpper().Trim().IndexOf("SIAPARAMETRI") >= 0)
                    {
                        //parametri della sede: una riga alla volta (come Importa_File_)
                        try { f_Update_Parametri(rigafile, ref flagparam1, ref flagparam2, ref irec); } catch (Exception ex) { string messaggio = ex.Message; }
                    }
                    else if (snomefile.ToUpper().Trim().IndexOf("SIAPAR") < 0)
                    {
                        // Every other file, except PARTITE lines, gets its SQL text from
                        // f_stringa_importazione, which receives the line, the file name and the
                        // connection.
                        mysql.Append(f_stringa_importazione(rigafile, snomefile, conn));

                    }
                    else
                    {

                        // The PARTITE row is built positionally: the values below follow this
                        // 44-column list in order. Fields are read from the line at a running
                        // offset ind. Each field has its own try, so a line too short for a field
                        // gets '' or 0 there, and the row is still complete.
                        mysql.Append("INSERT INTO PARTITE ( Cliente , Tipo , DataScadenza , NumeroDoc ,  Prog , Rischio , Pagamento , Importo ,  DataDoc , TotaleDoc ,NumeroRata , NumeroEffetto ,  Banca1 ,Banca2 ,DataFattRiepilogo ,  NumeroFattRiepilogo ,Agente ,  GiorniRitardo , Interessi ,  DataInteressi ,DataScadRed ,TotaleIncasso ,  Incasso1 ,DataIncasso1 , Tipoincasso1 , Scadenzaincasso1 ,Abi1 ,   Cab1 , Nassegno1 , Incasso2 ,DataIncasso2 , Tipoincasso2 , Scadenzaincasso2 ,Abi2 ,  Cab2 , Nassegno2 ,  Incasso3 ,DataIncasso3 , Tipoincasso3 , Scadenzaincasso3 ,Abi3 ,  Cab3 , Nassegno3 ,codicefat )  values (");

                        ind = 0;
                        try { 
                            // Cliente is chars 0–9. Single quotes are doubled so that a value
                            // containing an apostrophe stays a valid SQL string literal.
                            mysql.Append("'" + rigafile.Substring(ind, 10).Trim().Replace("'", "''") + "'"); } catch (Exception ex) { mysql.Append("''"); 
                        
                        }

                        ind = ind+10;
                        // Tipo is the single char at offset 10.
                        try { mysql.Append(",'" + rigafile.Substring(ind, 1).Trim().Replace("'", "''") + "'"); } catch {mysql.Append(",''"); }

                        ind= ind +1;
                        // DataScadenza is the 6 chars at offset 11, converted by GetDateValue.
                        try { mysql.Append(", '" + GetDateValue(rigafile.Substring(ind, 6).Trim(),false) + "'"); } catch { mysql.Append(",''"); }
                       
                        ind+=6;
                        // NumeroDoc is 14 chars at offset 17.
                        try { mysql.Append(", '" + rigafile.Substring(ind, 14).Trim().Replace("'", "''") + "'"); } catch { mysql.Append(",''"); }
                        
                        ind+=14;
                        // Prog is always 1 and consumes no input, so ind does not move here.
                        mysql.Append(", 1");

                        // Rischio is at offset 31 and Pagamento at offset 32, one char each.
                        try { mysql.Append(", '" + rigafile.Substring(ind, 1).Trim().Replace("'", "''") + "'"); } catch { mysql.Append(",''"); }
                        ind += 1;
                        try { mysql.Append(", '" + rigafile.Substring(ind, 1).Trim().Replace("'", "''") + "'"); } catch { mysql.Append(",''"); }
                        ind += 1;


                        double totdoc = 0;
                        int inizio = ind;
                        try {
                            // The amount is 13 digits in hundredths, followed by a sign char.
                            // Example: "0000000012345" followed by "-" gives -123.45.
                            totdoc = Convert.ToDouble(rigafile.Substring(ind, 13)) / 100;
                            ind += 13;
                            if (rigafile.Substring(ind, 1) == "-")
                            {
                                totdoc = -totdoc;
                            };
                            ind += 1;
                            // ToString follows the current culture; replacing the comma turns
                            // "123,45" into the SQL number 123.45.
                            mysql.Append("," + totdoc.ToString().Replace(",", "."));
                        }
                        catch 
                        {
                            totdoc = 0;
                            // On a parse failure the offset still advances by the full 14 chars
                            // (13 digits plus sign), so the later fields are read from their fixed
                            // positions.
                            ind = inizio + 14;
                            mysql.Append(",0");
                        };

                        // DataDoc is the 6 chars at offset 47. The second amount starts at 53 and
                        // goes into TotaleDoc.
                        try { mysql.Append(", '" + GetDateValue(rigafile.Substring(ind, 6).Trim(), false) + "'"); } catch { mysql.Append(",''"); }
                      
                        ind += 6;
                        double resto = 0;
                        inizio = ind;
                        try
                        {
                            // Same 13-digit hundredths format as above, with its sign char at
                            // offset 66. ind ends at 67, or is forced to 67 by the catch.
                            resto = Convert.ToDouble(rigafile.Substring(ind, 13)) / 100;
                            ind += 13;
                            if (rigafile.Substring(ind, 1) == "-")
                            {
                                resto = -resto;
                            };
                            ind += 1;
                            mysql.Append("," + resto.ToString().Replace(",", "."));
                        }
                        catch 
                        {
                            resto = 0;
                            ind = inizio + 14;
                            mysql.Append(",0");
                        }




                        // NumeroRata, NumeroEffetto, Banca1 and Banca2 get empty strings. The 71
                        // input chars from offset 67 are skipped, so the next field starts at 138.
                        mysql.Append(",'','','',''");
                        ind += 71;

                        // DataFattRiepilogo is the date at 138, NumeroFattRiepilogo is 8 chars at
                        // 144, and Agente is 4 chars at 152.
                        try { mysql.Append(", '" + GetDateValue(rigafile.Substring(ind, 6).Trim(), false) + "'"); } catch { mysql.Append(",''"); }
                        ind += 6;
                        try { mysql.Append(", '" + rigafile.Substring(ind, 8).Trim().Replace("'", "''") + "'"); } catch { mysql.Append(",''"); }
                        ind+=8;
                        try { mysql.Append(", '" + rigafile.Substring(ind, 4).Trim().Replace("'", "''") + "'"); } catch { mysql.Append(",''"); }
                        ind += 4; 

                        // GiorniRitardo through TotaleIncasso, the three incasso groups of seven
                        // columns, and codicefat are filled with constants, not read from the
                        // line.
                        mysql.Append(",0,0,'','',0");
                        mysql.Append(",0,'','','','','',''");
                        mysql.Append(",0,'','','','','',''");
                        mysql.Append(",0,'','','','','',''");
                        mysql.Append(",'')");
                    }


                    // The length test skips parameter lines and any line for which
                    // f_stringa_importazione returned fewer than two characters.
                    if ((mysql.Length > 1) && rigafile != null)
                    {

                        mycommand3.CommandText = mysql.ToString();
                        mycommand3.CommandType = CommandType.Text;
                        try
                        {
                            // A failed insert skips only this line. The loop carries on within the
                            // same open transaction.
                            int okaaa  = (mycommand3.ExecuteNonQuery());
                            okaaa = 1;
                        }
                        catch (Exception ex)
                        {
                            int intermedia = 1;
                        }


                        // For an agent file whose line carries this terminal's code at chars
                        // 54–56, the agent name (4–53, untrimmed), the agent code (0–3), the base
                        // price list (109–116) and four discount-type flags (120–123) are written
                        // into every PARAMETRI row, since there is no WHERE clause. A line shorter
                        // than 124 chars throws ArgumentOutOfRangeException, which the outer catch
                        // absorbs, so this line's update is skipped.
                        if (snomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0)
                        {
                            if (rigafile.Substring(54, 3) == GestioneApplicazione.Cl_Applicazione.Codice_terminale)
                            {
                                mycommand3.CommandText = "UPDATE PARAMETRI set NOME_AGENTE = @nome_agente , AGENTE = @agente, LISTINO_BASE = @listino_base , TIPOSCONTO1 = @tiposconto1 , TIPOSCONTO2 = @tiposconto2 , TIPOSCONTO3 = @tiposconto3, TIPOSCONTO4 = @tiposconto4";
                                mycommand3.Parameters.AddWithValue("@nome_agente", rigafile.Substring(4, 50));
                                mycommand3.Parameters.AddWithValue("@agente", rigafile.Substring(0, 4));
                                mycommand3.Parameters.AddWithValue("@listino_base", rigafile.Substring(109, 8));
                                mycommand3.Parameters.AddWithValue("@tiposconto1", rigafile.Substring(120, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto2", rigafile.Substring(121, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto3", rigafile.Substring(122, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto4", rigafile.Substring(123, 1));
                                
                                
                                
                                try { mycommand3.ExecuteNonQuery(); } catch (Exception ex) { int intermedia = 1; }
                                
                                // Only SIAAGE files set the header code, from chars 124–126. A
                                // line shorter than 127 chars throws here, after the PARAMETRI
                                // update has already run.
                                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice = rigafile.Substring(124, 3).Trim();
                            }



                        }

                        // DISTR_AGE files get the same PARAMETRI update as SIAAGE but leave the
                        // header code unchanged.
                        if (snomefile.ToUpper().Trim().IndexOf("DISTR_AGE") >= 0)
                        {
                            if (rigafile.Substring(54, 3) == GestioneApplicazione.Cl_Applicazione.Codice_terminale)
                            {
                                mycommand3.CommandText = "UPDATE PARAMETRI set NOME_AGENTE = @nome_agente , AGENTE = @agente, LISTINO_BASE = @listino_base , TIPOSCONTO1 = @tiposconto1 , TIPOSCONTO2 = @tiposconto2 , TIPOSCONTO3 = @tiposconto3, TIPOSCONTO4 = @tiposconto4";
                                mycommand3.Parameters.AddWithValue("@nome_agente", rigafile.Substring(4, 50));
                                mycommand3.Parameters.AddWithValue("@agente", rigafile.Substring(0, 4));
                                mycommand3.Parameters.AddWithValue("@listino_base", rigafile.Substring(109, 8));
                                mycommand3.Parameters.AddWithValue("@tiposconto1", rigafile.Substring(120, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto2", rigafile.Substring(121, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto3", rigafile.Substring(122, 1));
                                mycommand3.Parameters.AddWithValue("@tiposconto4", rigafile.Substring(123, 1));
                                
                                
                                
                                try { mycommand3.ExecuteNonQuery(); } catch (Exception ex) { int intermedia = 1; }

                                


                            }

                        }

                    }
                }
                catch (SqliteException ex) { string messaggio = ex.Message; }
                catch (ArgumentOutOfRangeException ex) { string messaggio = ex.Message; }
            }



            // The loop ends only on end of stream or an empty line. Per-line SqliteException and
            // ArgumentOutOfRangeException are absorbed by the catches above, so those lines are
            // skipped and the commit still runs.
            SqliteCommand newcomm = conn.CreateCommand();
            newcomm.CommandText = "COMMIT TRANSACTION";
            newcomm.ExecuteNonQuery();

            return (true);
        }
        /// <summary>
        /// Seeds an empty database. If AnagraficaClienti has no rows, or the count cannot be read,
        /// the bundled asset files are passed to Importa_File in a fixed order. Each file is
        /// imported only if it exists at its path relative to the working directory.
        /// </summary>
        public static void Verifica_Inizializzazione()
        {
            Boolean importa = false;


            if (Crea_Database())
            {
                #region   connessione
                SqliteConnection conn = GetConnection();
                if (conn != null)
                {

                    SqliteCommand ins_comm = conn.CreateCommand();
                    ins_comm.CommandText = "SELECT count(codice) as tot FROM AnagraficaClienti";
                    ins_comm.CommandType = CommandType.Text;


                    // The connection from GetConnection is opened here if it arrives closed, and
                    // the finally block closes it again before any import starts.
                    if (conn.State != ConnectionState.Open) conn.Open();

                    try
                    {
                        SqliteDataReader reader = null;

                        reader = ins_comm.ExecuteReader();
                        if (reader != null)
                        {
                            int conta = 0;
                            while (reader.Read() == true)
                            {
                                try
                                {
                                    string elemento = reader["tot"].ToString();
                                    // A positive count means the database is already populated.
                                    // Zero, or a parse error, leaves importa false, which starts
                                    // the seeding.
                                    importa = (Convert.ToInt64(elemento) > 0 ? true : false);
                                }
                                catch (Exception ex)
                                {
                                    string messaggio = ex.Message;

                                }
                            };
                            reader.Close();

                        };

                    }
                    catch (Exception ex)
                    {
                        string messaggio = ex.Message;
                    }
                    finally
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                    #endregion
                }

                // The import order is SIAGRU, SIALIS, SIAART, GIRVIS, SIAAGE, SIATAB, SIAPAR,
                // SIACLI, SIADOC. Only the SIAGRU and SIAPAR imports are wrapped in a try; an
                // exception from any other import leaves the method, and the files after it are
                // not imported.
                if (importa == false && conn != null)
                {
                    if (File.Exists("./Assets/SIAGRU.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIAGRU.029");
                        try
                        {
                            // The name passed here, not the file name on disk, is what
                            // Importa_File receives.
                            Importa_File(sr, "SIAGRU");
                            
                            sr.Close(); sr = null;
                        }
                        catch { }
                    }

                    if (File.Exists("./Assets/SIALIS.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIALIS.029");
                        Importa_File(sr, "SIALIS");

                        sr.Close(); sr = null;
                    }

                    if (File.Exists("./Assets/SIAART.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIAART.029");
                        Importa_File(sr, "SIAART");
                        sr.Close(); sr = null;
                    }

                    if (File.Exists("./Assets/GIRVIS.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/GIRVIS.029");
                        Importa_File(sr, "GIRVIS");
                        sr.Close(); sr = null;
                    }

                    if (File.Exists("./Assets/SIAAGE.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIAAGE.029");
                        Importa_File(sr, "SIAAGE");
                        sr.Close(); sr = null;
                    }
                    if (File.Exists("./Assets/SIATAB.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIATAB.029");
                        Importa_File(sr, "SIATAB");
                        sr.Close(); sr = null;
                    }
                    try
                    {
                        if (File.Exists("./Assets/SIAPAR.029"))
                        {
                            StreamReader sr = new StreamReader("./Assets/SIAPAR.029");
                            Importa_File(sr, "SIAPAR");
                            sr.Close(); sr = null;

                        }
                    }
                    catch { }
                    if (File.Exists("./Assets/SIACLI.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIACLI.029");
                        Importa_File(sr, "SIACLI");
                        sr.Close(); sr = null;
                    }
                    // This asset file is imported under the plain name SIADOC.
                    if (File.Exists("./Assets/SIADOC_20092012.029"))
                    {
                        StreamReader sr = new StreamReader("./Assets/SIADOC_20092012.029");
                        Importa_File(sr, "SIADOC");
                        sr.Close(); sr = null;
                    }



                }
            }
        }

        /// <summary>
        /// Runs the caller's SQL on the shared mycommand and appends one TableItem_Cliente per row
        /// to lista_clienti, without clearing it first. The query must return every column read
        /// below (Codice, RagioneSociale1/2, Indirizzo, citta, Provincia, Agente, Stato,
        /// CodiceFatt, Nome_Fatturazione, FLAGFISICA, Scaduto, scadere, flagscaduto, flagfuorifido,
        /// Coord_GPS_X/Y, CC). A missing column raises an exception, which the outer catch absorbs,
        /// and the list stays as filled so far.
        /// </summary>
        public static void Ricerca_Cli_Generale(string sql, List<DefinizioneTipi.TableItem_Cliente> lista_clienti)
        {
            double scad = 0;

            #region   connessione
            SqliteConnection conn = GetConnection();
            if (conn == null)
            {
                return;
            }
            #endregion

            #region

            SqliteDataReader reader;
            try
            {
                mycommand.CommandText = sql;
            }
            catch (Exception ex)
            {
                string messaggio = ex.Message;
            }
            try
            {
                Double scadere = 0;
                reader = mycommand.ExecuteReader();

                if (reader != null)
                {
                    int conta = 0;


                    while (reader.Read() == true)
                    {
                        DefinizioneTipi.TableItem_Cliente elemento = new DefinizioneTipi.TableItem_Cliente();

                        elemento.CodiceCliente = reader["Codice"].ToString();
                        elemento.RagioneSociale1 = reader["RagioneSociale1"].ToString();
                        elemento.RagioneSociale2 = (reader["RagioneSociale2"] == DBNull.Value ? "" : reader["RagioneSociale2"].ToString());
                        // The summary text joins address, city and province with single spaces;
                        // the province is not trimmed.
                        elemento.AltriDatiClienti = reader["Indirizzo"].ToString().Trim() + " " + reader["citta"].ToString().Trim() + " " + reader["Provincia"].ToString();
                        elemento.Indirizzo = reader["Indirizzo"].ToString().Trim();
                        elemento.Localita = reader["citta"].ToString().Trim();
                        elemento.Agente = (reader["Agente"] == DBNull.Value ? "" : reader["Agente"].ToString().Trim());
                        // Both status icons start as "off" and are switched on below only when
                        // their condition holds.
                        elemento.Icon_scaduto_Res = Resource.Drawable.radio_off;
                        elemento.Icon_fuorifido_Res = Resource.Drawable.radio_off;
                        elemento.Icon_Questionario_Obbl = Resource.Drawable.questionario;
                        elemento.Icon_Questionario_ok = Resource.Drawable.questionario_ok;
                        elemento.Stato = (reader["Stato"] == DBNull.Value ? "" : reader["Stato"].ToString().Trim());
                        elemento.CodiceFatturazione = reader["CodiceFatt"].ToString();

                        elemento.Fatturazione = (reader["Nome_Fatturazione"] == DBNull.Value ? "" : reader["Nome_Fatturazione"].ToString());
                        elemento.FLAGSCONTRINO = (reader["FLAGFISICA"] == DBNull.Value ? "" : reader["FLAGFISICA"].ToString());


                        // A NULL or non-numeric Scaduto makes the conversion throw, and the value
                        // stays 0.
                        scad = 0; try { scad = Convert.ToDouble(reader["Scaduto"].ToString()); } catch { }
                        scadere = 0; try { scadere = (reader["scadere"] == DBNull.Value ? 0 : Convert.ToDouble(reader["scadere"].ToString())); } catch { }


                        // Example: scadere 0 and Scaduto 150 gives the overdue icon. So does a row
                        // with both amounts 0 but flagscaduto "F".
                        if ((scadere != 0 || scad != 0) || (reader["flagscaduto"].ToString() == "F"))
                        {
                            elemento.Icon_scaduto_Res = Resource.Drawable.radio_clir;
                        }
                        // The over-credit-limit icon is shown for flag "F" or "S".
                        if (reader["flagfuorifido"].ToString() == "F" || reader["flagfuorifido"].ToString() == "S")
                        {
                            elemento.Icon_fuorifido_Res = Resource.Drawable.radio_claron;
                        }

                        try
                        {
                            // NULL coordinates become 0. A parse error on X leaves both
                            // coordinates at their defaults, because Y is then never reached.
                            elemento.coord_x = (reader["Coord_GPS_X"] == DBNull.Value ? 0 : Convert.ToDouble(reader["Coord_GPS_X"].ToString()));
                            elemento.coord_y = (reader["Coord_GPS_Y"] == DBNull.Value ? 0 : Convert.ToDouble(reader["Coord_GPS_Y"].ToString()));

                        }
                        catch { }

                        elemento.Ord_distr = (reader["CC"] == DBNull.Value ? "" : reader["CC"].ToString());


                        elemento.Questionario_Obbl = "";
                        elemento.Questionario_ok = "";
                        elemento.ireport = 0;
                        string Questionario_ok = "";
                        string Questionario_Obbl = "";
                        SqliteDataReader myreader2 = null;
                        elemento.NDOC = 0;
                        // With consignee management on, NDOC counts every SIA_TESTATAORDINI_CONTA
                        // row for the customer, and NDOCDONE counts those whose generato is "S".
                        if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari == true)
                        {

                            SqliteDataReader myreader3 = null;

                            // mycommand2 is shared, so earlier parameters are removed before
                            // @cliente is bound.
                            mycommand2.Parameters.Clear();
                            mycommand2.CommandText = "SELECT * from SIA_TESTATAORDINI_CONTA where Codice_Cliente= @cliente";
                            mycommand2.Parameters.AddWithValue("@cliente", elemento.CodiceCliente);
                            try
                            {
                                myreader2 = mycommand2.ExecuteReader();
                                while (myreader2.Read() == true)
                                {
                                    if (myreader2["generato"] != DBNull.Value && myreader2["generato"].ToString() == "S")
                                    {
                                        elemento.NDOCDONE++;
                                    }
                                    elemento.NDOC++;

                                }

                            }
                            catch (Exception ex)
                            {
                                string messaggio = ex.Message;
                            }

                            if (myreader2 != null)
                            {
                                myreader2.Close();
                            }





                        }


                        // Questionario_Obbl becomes "S" when an active, mandatory questionnaire
                        // valid today has no answer from this customer, or when its last answer
                        // plus CLIENTIPERIODICITA days falls before today. The loop stops at the
                        // first such case. Example: last answer on day 10 with periodicity 30
                        // gives day 40, so the flag is set from day 41 on.
                        if (GestioneApplicazione.Cl_Applicazione.Gestione_Questionari == true)
                        {
                            int ireport = 0;
                            SqliteDataReader myreader3 = null;

                            mycommand2.Parameters.Clear();
                            mycommand2.CommandText = "SELECT TESTATA_QUESTIONARIO.CODICE, TESTATA_QUESTIONARIO.ATTIVOCLIENTI, TESTATA_QUESTIONARIO.CLIENTIPERIODICITA, TESTATA_QUESTIONARIO.OBBLIGATORIOCLIENTI , RISPOSTE_QUESTIONARI.CODICEQUESTIONARIO, max(RISPOSTE_QUESTIONARI.DATA_REGISTRAZIONE) as REGISTRAZIONE  ,RISPOSTE_QUESTIONARI.cliente   FROM TESTATA_QUESTIONARIO   " +
                          "left outer join  RISPOSTE_QUESTIONARI  on ( TESTATA_QUESTIONARIO.CODICE=RISPOSTE_QUESTIONARI.CODICEQUESTIONARIO and RISPOSTE_QUESTIONARI.cliente =@cliente" +
                        ") where   TESTATA_QUESTIONARIO.ATTIVOCLIENTI='S'  AND TESTATA_QUESTIONARIO.OBBLIGATORIOCLIENTI='S'  AND VALIDITADAL <= '" +
                             DateTime.Today.ToString("yyyy-MM-dd") + "' AND  VALIDITAAL >='" + DateTime.Today.ToString("yyyy-MM-dd") + "' order by DATA_REGISTRAZIONE desc";
                            // Today is written as yyyy-MM-dd, so the text comparisons against
                            // VALIDITADAL and VALIDITAAL follow date order for columns stored in
                            // that same format.
                            mycommand2.Parameters.AddWithValue("@cliente", reader["codice"].ToString());
                            try
                            {
                                myreader2 = mycommand2.ExecuteReader();
                                while (myreader2.Read() == true)
                                {

                                    if (myreader2["REGISTRAZIONE"] == DBNull.Value)
                                    {
                                        Questionario_Obbl = "S";

                                    }
                                    else if ((Convert.ToDateTime(myreader2["REGISTRAZIONE"].ToString()).AddDays(Convert.ToInt32(myreader2["CLIENTIPERIODICITA"].ToString())) < DateTime.Today))
                                    {
                                        Questionario_Obbl = "S";

                                    }

                                    if (Questionario_Obbl == "S")
                                    {
                                        break;
                                    }
                                }



                            }
                            catch (Exception ex)
                            {
                                string messaggio = ex.Message;
                            }

                            if (myreader2 != null)
                            {
                                myreader2.Close();
                            }

                            myreader2 = null;
                            myreader3 = null;




                            // This second pass covers every questionnaire valid today, not only
                            // the active mandatory ones, and counts in ireport those that are
                            // unanswered or overdue for this customer.
                            mycommand2.CommandText = "select TESTATA_QUESTIONARIO.CODICE,TESTATA_QUESTIONARIO.VALIDITADAL,CLIENTIPERIODICITA, TESTATA_QUESTIONARIO.VALIDITAAL  from TESTATA_QUESTIONARIO where   TESTATA_QUESTIONARIO.VALIDITADAL <= '" +
                              DateTime.Today.ToString("yyyy-MM-dd") + "' AND  TESTATA_QUESTIONARIO.VALIDITAAL >='" + DateTime.Today.ToString("yyyy-MM-dd") + "'";

                            ireport = 0;

                            try
                            {
                                myreader2 = mycommand2.ExecuteReader();
                                while (myreader2.Read() == true)
                                {


                                    mycommand_inc.Parameters.Clear();
                                    mycommand_inc.CommandText = " select MAX(DATA_REGISTRAZIONE) as REGISTRAZIONE from RISPOSTE_QUESTIONARI where  Cliente=@cliente AND CODICEquestionario=@questionario";
                                    mycommand_inc.Parameters.AddWithValue("@cliente", reader["Codice"].ToString());
                                    mycommand_inc.Parameters.AddWithValue("@questionario", myreader2["CODICE"]);
                                    // MAX with no GROUP BY always yields one row, so the single
                                    // Read is enough. REGISTRAZIONE is NULL when the customer
                                    // never answered this questionnaire.
                                    myreader3 = mycommand_inc.ExecuteReader();
                                    myreader3.Read();
                                    if (myreader3["REGISTRAZIONE"] == DBNull.Value)
                                    {
                                        ireport++;

                                    }

                                    else if ((Convert.ToDateTime(myreader3["REGISTRAZIONE"].ToString()).AddDays(Convert.ToInt32(myreader2["CLIENTIPERIODICITA"].ToString())) < DateTime.Today))
                                    {
                                        ireport++;

                                    }
                                    myreader3.Close(); myreader3 = null;

                                }

                            }
                            catch (Exception ex)
                            {
                                string messaggio = ex.Message;
                            }

                            if (myreader2 != null)
                            {
                                myreader2.Close();
                            }

                            if (myreader3 != null)
                            {
                                myreader3.Close();
                            }




                            // The mandatory flag picks the icon: an empty flag gives the "not
                            // mandatory" image, and "S" gives the "mandatory" image.
                            elemento.ireport = ireport;
                            elemento.Questionario_Obbl = Questionario_Obbl;
                            elemento.Questionario_ok = Questionario_ok;
                            if (elemento.Questionario_Obbl == "")
                            {
                                elemento.Icon_Questionario_Obbl = Resource.Drawable.questionario_nonobbl;
                            }
                            else
                            {
                               elemento.Icon_Questionario_Obbl = Resource.Drawable.questionario_obbl;
                            }



                        }


                        // When the company name contains "MARCHI", customer code 999001 is left
                        // out of the list; every other row is added.
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 && elemento.CodiceCliente == "999001")
                        {
                        }

                        else
                        {
                            lista_clienti.Add(elemento); 
                        }



                        conta++;
                    }

                    // The reader is closed only when the loop ends normally. After an exception
                    // the method returns with lista_clienti holding the rows added so far.
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
            }


            #endregion
        }
    }
}
