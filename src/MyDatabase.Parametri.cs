/*
 * Moves the application settings held in static Cl_Applicazione between memory and the PARAMETRI
 * table through the shared static connection conn and command mycommand, and adds a few helpers
 * for the order tables. Salva_Parametri writes the settings and Leggi_Parametri reads them back
 * with matching column names, so a setting added to one side has to be added to the other.
 * Prossimo_Prog_Tra hands out a cycling counter kept in PARAMETRI. update_Nota copies the current
 * order header into TEMP_Testata_Ordine. Importa_Conferme_Ordini marks stored orders from a
 * fixed-width text file and then deletes that file. The remaining methods stamp timestamps in
 * PARAMETRI. Every SQL statement is built by joining strings, and text values go through
 * EscapeSqlText first.
 */
using Mono.Data.Sqlite;
using System.Data;
using IxteNia.GestioneApplicazione;
using System.IO;
using System;
using Android.Content;
using Android.App;
using Android.Widget;
using Android.Net;
using Environment = System.Environment;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Turns a value into text that can sit inside a single-quoted SQL literal. Null becomes an
        /// empty string, and each single quote is doubled, so l'agente becomes l''agente and does
        /// not end the literal early.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Writes every setting in Cl_Applicazione to PARAMETRI, with an INSERT when the table is
        /// empty and an UPDATE otherwise. Boolean settings are turned into one-character text
        /// first, because the statement is built as a plain string.
        /// </summary>
        public static void Salva_Parametri()
        {
            Boolean Nuovo = false;

            // GetConnection is expected to set the static conn. The check below tests that field,
            // not the value returned.
            GetConnection();

            if (conn != null)
            {
                mycommand.CommandText = "select * from PARAMETRI";
                mycommand.CommandType = CommandType.Text;

                // Only whether a first row exists matters here. Nuovo is true when the read finds
                // nothing, and the reader is closed before mycommand is reused for the write.
                SqliteDataReader myreader = mycommand.ExecuteReader();
                int recordcount = 0;
                Nuovo = !(myreader.Read());
                myreader.Close();

                // The flags are not all encoded the same way. Some become "0"/"1", some become
                // "S"/"N" (RivalsaOmaggi and Sco1 to Sco4), and later ones go through f_valbool.
                // Each column must keep the encoding it was written with.
                String UseRXTX = "0";

                if (Cl_Applicazione.rxtx == true) UseRXTX = "1";

                String sRivalsaomaggi;

                // The default is "S", and any value other than true, including false, gives "N".
                sRivalsaomaggi = "S";
                if (!(Cl_Applicazione.RivalsaOmaggi == true)) sRivalsaomaggi = "N";

                String sCambio_prezzi;

                sCambio_prezzi = "0";
                if (Cl_Applicazione.CambioPrezzi == true) sCambio_prezzi = "1";

                String sOmaggi;

                sOmaggi = "0";
                if (Cl_Applicazione.AbilitaOmaggi == true) sOmaggi = "1";

                String sCambio_sconti;

                sCambio_sconti = "0";
                if (Cl_Applicazione.CambioSconti == true) sCambio_sconti = "1";

                String bSconto1;

                bSconto1 = "S";
                if (!(Cl_Applicazione.Sconto1 == true)) bSconto1 = "N";

                String bSconto2;

                bSconto2 = "S";
                if (!(Cl_Applicazione.Sconto2 == true)) bSconto2 = "N";

                String bSconto3;

                bSconto3 = "S";
                if (!(Cl_Applicazione.Sconto3 == true)) bSconto3 = "N";

                String bSconto4;

                bSconto4 = "S";
                if (!(Cl_Applicazione.Sconto4 == true)) bSconto4 = "N";

                String sCambioListinoo;

                sCambioListinoo = "0";
                if (Cl_Applicazione.CambioListino == true) sCambioListinoo = "1";

                String sModificaUV;

                sModificaUV = "0";
                if (Cl_Applicazione.ModificaUV == true) sModificaUV = "1";


                String bFatcorr;

                bFatcorr = "0";
                if (Cl_Applicazione.FatturatoCorrispettivo == true) bFatcorr = "1";


                String sAzzerascontiseomaggi;

                sAzzerascontiseomaggi = "0";

                if (Cl_Applicazione.AzzeraScontiseOmaggi == true) sAzzerascontiseomaggi = "1";


                // sVisualizza_Costo and sVisualizza_Margine are never changed from "0", so both
                // the INSERT and the UPDATE write "0" to Visualizza_Costo and Visualizza_Margine.
                String sVisualizza_Costo;

                sVisualizza_Costo = "0";
                String sVisualizza_Margine;

                sVisualizza_Margine = "0";
		
                String ssl;

                ssl = "0";
		
                if (Cl_Applicazione.UseSSL == true) ssl = "1";

                String sSposta_livello;

                sSposta_livello = "0";
                if (Cl_Applicazione.Sposta_Livello == true) sSposta_livello = "1";


                String sRecupera_Storico;
                sRecupera_Storico = "0";
                if (Cl_Applicazione.Recupera_Storico == true) sRecupera_Storico = "1";

                // The first save creates the single row. Later saves use the UPDATE branch, which
                // leaves alone the columns set only here.
                if (Nuovo)
                {
                    // Besides the settings, the INSERT writes fixed starting values: LISTINO_BASE
                    // '00', 'P' for the four TIPOSCONTO columns, a literal for PASSWORD_PARAMETRI,
                    // NumeroOrdine 1 and iprogtra 0. Decimal settings have commas replaced by
                    // dots, so a culture output of 12,5 becomes the SQL number 12.5. Tipo_Nota is
                    // stored as TipoNotaDefault minus one, so 2 is stored as 1. borsellinomerce is
                    // always written from f_valbool(true).
                    mycommand.CommandText = "INSERT INTO PARAMETRI (" +
                        "TERMINALE," +
                        "NOME_AGENTE," +
                        "AGENTE," +
                        "LISTINO_BASE ,"+
                      "TIPOSCONTO1,TIPOSCONTO2,TIPOSCONTO3,TIPOSCONTO4,PASSWORD_PARAMETRI,"+
                     "HOST_FTP," +
                     "USER_FTP," +
                     "PASSWORD_FTP," +
                    "RXTXFTP," +
                     "SOTTODIRECTORY_FTP ," +
                          "NumeroOrdine, "+
                                     "iprogtra   ,"+
                                                  "GiorniConsegna, "+
                                                       "GiorniStoricoOrdini ,"+
                                                               "GiorniStoricoIncassi ,"+
                                                                      "GiorniAperturaPartita  ,"+
                                                                        " rivalsaomaggi     , "+
                                                                         " CambioPrezzi     , "+
                                                                         " ScontiOmaggi     , "+
                                                                         " CambioSconti     , "+
                                                                         " Sco1             ,"+
                                                                         " Sco2             , "+
                                                                          "Sco3             ,"+
                                                                          "Sco4             ,"+
                                                                          "CambiaListino    ,"+
                                                                          "PercSco1         ,"+
                                                                          "PercSco2         ,"+
                                                                          "PercSco3         ,"+
                                                                           "PercSco4         ,"+
                                                                          "SbloccoFuoriFido ,"+
                                                                          "ModificaUV ,"+
                                                                          "FatturatoCorrispettivo,"+
                                                                          "Azzera_Sconti_SeOmaggi , "+
                                                                          " Tipo_Nota , " +
                                                                        "Visualizza_Costo , "+
                                                                          "Visualizza_Margine ," +

                                                                           "Sposta_Livello ," +

                                                                           "Recupera_Storico ," +
                                                                           " QtaDefault , " +
                                                                              "Host_wifi ," +
                                                                               "NoBorsellino,"+
                                                                               " Extrabudget,"+
                                                                               " fuorifidobors,"+
                                                                               "bloccabudget,"+
                                                                               "borscapoarea,"+
                                                                               "borsellinomerce,"+
                                                                               "Prezzimovimentato,"+
                                                                               "Scontimovimentato"+
                                                                               "  , ilprminimo "+
                                                                                " , Visualizza_Costo_Totale " +
                                                                                " ,Visualizza_Margine_Totale" +
                                                                                        " , USE_SSL, HOST_FTPWIFI, USER_FTPWIFI, PASSWORD_FTPWIFI" +
                                                                                        ")VALUES('" +
                        EscapeSqlText(Cl_Applicazione.Codice_terminale) + "','" +
                        EscapeSqlText(Cl_Applicazione.Nomeagente) + "','" + EscapeSqlText(Cl_Applicazione.Codicegente) + "','00','P','P','P','P','sia','" +
                        
                        EscapeSqlText(Cl_Applicazione.HostFTP) + "','" + EscapeSqlText(Cl_Applicazione.UserFTP) + "','" + EscapeSqlText(Cl_Applicazione.PasswordFTP) + "','" +
                        UseRXTX + "','" + EscapeSqlText(Cl_Applicazione.SottodirectoryFTP) + "',1,0," +
                                Cl_Applicazione.GiorniConsegna.ToString() + "," + Cl_Applicazione.GiorniStoricoOrdini.ToString() + "," +
                                Cl_Applicazione.GiorniStoricoIncassi.ToString() + "," + Cl_Applicazione.GiorniAperturaPartita.ToString() + ",'" +
                           sRivalsaomaggi + "','" + sCambio_prezzi + "','" + sOmaggi + "','" + sCambio_sconti + "' ,'" + bSconto1 + "','" +
                                bSconto2 + "','" + bSconto3 + "','" + bSconto4 + "','" + sCambioListinoo + "'," +
                                Cl_Applicazione.PercSconto1.ToString().Replace(",", ".") + " , " + Cl_Applicazione.PercSconto2.ToString().Replace(",", ".") + " , " +
                                Cl_Applicazione.PercSconto3.ToString().Replace(",", ".") + "," + Cl_Applicazione.PercSconto4.ToString().Replace(",", ".") + " ,'" +
                                Cl_Applicazione.SbloccoFuoriFido + "','" + sModificaUV + "' ,'" + bFatcorr + "' ,'" + sAzzerascontiseomaggi + "' , " +
                                (Cl_Applicazione.TipoNotaDefault - 1).ToString() + ", '" + sVisualizza_Costo + "' , '" + sVisualizza_Margine + "'   ," +
                                " '" + sSposta_livello + "'   , '" + sRecupera_Storico + "' , " + Cl_Applicazione.QtaDefault.ToString() + ",'" +
                                EscapeSqlText(Cl_Applicazione.Host_wifi) + "','" + f_valbool(Cl_Applicazione.NoBorsellino) + "' ," + Cl_Applicazione.Extrabudget.ToString().Replace(",", ".") +
                        " , '"+f_valbool( Cl_Applicazione.Fuorifidobors) + "' " +
                        " ,'"+f_valbool( Cl_Applicazione.Bloccabudget)+ "'"+
                        ",'"+f_valbool(Cl_Applicazione.Borscapoarea)+"'"+
                        ",'"+f_valbool(true)+"'"+
                        ",'"+f_valbool(Cl_Applicazione.Prezzimovimentato)+"'"+
                        ",'"+f_valbool(Cl_Applicazione.Scontimovimentato)+"'"+
                        "  , " + Cl_Applicazione.ilprminimo.ToString() +
                        ", '"+ f_valbool(Cl_Applicazione.Visualizza_Costo_Totale) + "', '"+ f_valbool(Cl_Applicazione.Visualizza_Margine_Totale) +"', '" + ssl + "', '" + EscapeSqlText(Cl_Applicazione.HostFTPWIFI) + "', '" + EscapeSqlText(Cl_Applicazione.UserFTPWIFI) + "', '" + EscapeSqlText(Cl_Applicazione.PasswordFTPWIFI) + "')";
                }
                else
                {

                    // The UPDATE has no WHERE clause and so rewrites every row of PARAMETRI. It
                    // leaves out LISTINO_BASE, TIPOSCONTO1 to 4, PASSWORD_PARAMETRI, NumeroOrdine
                    // and iprogtra, so a save never resets the counter that Prossimo_Prog_Tra
                    // advances.
                    mycommand.CommandText = "UPDATE PARAMETRI SET TERMINALE = " + "'" + EscapeSqlText(Cl_Applicazione.Codice_terminale) + "' , " +
                          "NOME_AGENTE = " + "'" + EscapeSqlText(Cl_Applicazione.Nomeagente) + "', AGENTE ='" + EscapeSqlText(Cl_Applicazione.Codicegente) + "'" +",HOST_FTP = '" + EscapeSqlText(Cl_Applicazione.HostFTP) + "'," +
        "USER_FTP = '" + EscapeSqlText(Cl_Applicazione.UserFTP) + "'," +
        "PASSWORD_FTP = '" + EscapeSqlText(Cl_Applicazione.PasswordFTP) + "'," +
        "  HOST_FTPWIFI = '" + EscapeSqlText(Cl_Applicazione.HostFTPWIFI) + "'," +
        "USER_FTPWIFI = '" + EscapeSqlText(Cl_Applicazione.UserFTPWIFI) + "'," +
        "PASSWORD_FTPWIFI = '" + EscapeSqlText(Cl_Applicazione.PasswordFTPWIFI) + "'," +

       "RXTXFTP = '" + UseRXTX + "'," +
        "SOTTODIRECTORY_FTP =" + "'" + EscapeSqlText(Cl_Applicazione.SottodirectoryFTP) + "'" +
          " , GiorniConsegna = " + Cl_Applicazione.GiorniConsegna.ToString() + ", GiorniStoricoOrdini =" +
                Cl_Applicazione.GiorniStoricoOrdini.ToString() + ", GiorniStoricoIncassi =" + Cl_Applicazione.GiorniStoricoIncassi.ToString() + ", GiorniAperturaPartita =" + Cl_Applicazione.GiorniAperturaPartita.ToString() +
                " , rivalsaomaggi ='" + sRivalsaomaggi +
                "', CambioPrezzi ='" + sCambio_prezzi + "' , ScontiOmaggi='" + sOmaggi + "' , CambioSconti ='" + sCambio_sconti + "',Sco1 ='" + bSconto1 + "',Sco2 = '" + bSconto2 + "' " +
                ", Sco3 = '" + bSconto3 + "' , Sco4 ='" + bSconto4 + "' ,CambiaListino ='" + sCambioListinoo + "' , PercSco1 =" + Cl_Applicazione.PercSconto1.ToString().Replace(",", ".") +
                ",PercSco2 =" + Cl_Applicazione.PercSconto2.ToString().Replace(",", ".") + " , PercSco3 =" + Cl_Applicazione.PercSconto3.ToString().Replace(",", ".") +
                ", PercSco4 =" + Cl_Applicazione.PercSconto4.ToString().Replace(",", ".") + ", SbloccoFuoriFido ='" + Cl_Applicazione.SbloccoFuoriFido + "', ModificaUV ='" + sModificaUV + "', FatturatoCorrispettivo='" + bFatcorr + "', Azzera_Sconti_SeOmaggi='" + sAzzerascontiseomaggi +
                "'  ,Tipo_Nota= " + (Cl_Applicazione.TipoNotaDefault - 1).ToString() + " ,  Visualizza_Costo='" + sVisualizza_Costo + "' , " +
                "Visualizza_Margine= '" + sVisualizza_Margine + "' ,  Sposta_Livello ='" + sSposta_livello + "' " +
                ",Recupera_Storico ='" + sRecupera_Storico + "', QtaDefault=" + Cl_Applicazione.QtaDefault.ToString() + ", Host_wifi='" + EscapeSqlText(Cl_Applicazione.Host_wifi) + "' " +
                ",   NoBorsellino='" + f_valbool(Cl_Applicazione.NoBorsellino) + "' , Extrabudget=" + Cl_Applicazione.Extrabudget.ToString().Replace(",", ".")
                    + ",Fuorifidobors='" + f_valbool(Cl_Applicazione.Fuorifidobors) + "' , Bloccabudget='" + f_valbool(Cl_Applicazione.Bloccabudget)+ "' , BorsCapoarea='" + 
                   f_valbool(Cl_Applicazione.Borscapoarea) + "' , borsellinomerce='" + f_valbool(true) + "' , Prezzimovimentato='" + f_valbool( Cl_Applicazione.Prezzimovimentato) + "'"
                    + ",Scontimovimentato='" + f_valbool(Cl_Applicazione.Scontimovimentato) + "'"+
                    ",ilprminimo = "+Cl_Applicazione.ilprminimo.ToString() +" , USE_SSL='"+ssl+"'" +
                    " , Visualizza_Costo_Totale='" + f_valbool(Cl_Applicazione.Visualizza_Costo_Totale) + "' , Visualizza_Margine_Totale='" + f_valbool(Cl_Applicazione.Visualizza_Margine_Totale) + "'";

                }

                // A failing INSERT or UPDATE is caught here, so the method returns without
                // raising. The caller cannot tell whether the save happened.
                try
                {
                    mycommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    String messaggio = ex.Message;
                }
            }
        }

        // legge la riga di PARAMETRI nelle impostazioni di Cl_Applicazione (il contrario di Salva_Parametri)
        public static bool Leggi_Parametri()
        {
            // Returns false when there is no connection or PARAMETRI has no row. In both cases
            // Cl_Applicazione is left as it was.
            if (GetConnection() == null)
            {
                return false;
            }
            // Only the first row is read. This matches Salva_Parametri, which keeps the table at
            // one row.
            mycommand.CommandText = "select * from PARAMETRI";
            mycommand.CommandType = CommandType.Text;
            SqliteDataReader myreader = mycommand.ExecuteReader();
            bool trovato = myreader.Read();
            if (trovato)
            {
                // Short lambdas over the open reader give typed reads by column name. They are
                // only valid until myreader is closed at the end of the method.
                Func<string, string> s = (campo) => Testo(myreader, campo);
                Func<string, bool> b = (campo) => Flag(myreader, campo);
                Func<string, double> d = (campo) => Numero(myreader, campo);

                // TERMINALE and AGENTE are trimmed, while the other text fields are taken as they
                // are.
                Cl_Applicazione.Codice_terminale = s("TERMINALE").Trim();
                Cl_Applicazione.Nomeagente = s("NOME_AGENTE");
                Cl_Applicazione.Codicegente = s("AGENTE").Trim();
                Cl_Applicazione.HostFTP = s("HOST_FTP");
                Cl_Applicazione.UserFTP = s("USER_FTP");
                Cl_Applicazione.PasswordFTP = s("PASSWORD_FTP");
                Cl_Applicazione.SottodirectoryFTP = s("SOTTODIRECTORY_FTP");
                Cl_Applicazione.rxtx = b("RXTXFTP");
                Cl_Applicazione.HostFTPWIFI = s("HOST_FTPWIFI");
                Cl_Applicazione.UserFTPWIFI = s("USER_FTPWIFI");
                Cl_Applicazione.PasswordFTPWIFI = s("PASSWORD_FTPWIFI");
                Cl_Applicazione.Host_wifi = s("Host_wifi");
                Cl_Applicazione.UseSSL = b("USE_SSL");
                // These columns are read but never written by Salva_Parametri. They come from the
                // row as another process filled it.
                Cl_Applicazione.s_webservice = s("INDIRIZZO_WEB_SERVER");
                Cl_Applicazione.WEB_APIDISPO = s("WEB_APIDISPO");
                Cl_Applicazione.Attiva_APIDISPO = b("Attiva_APIDISPO");
                Cl_Applicazione.Blocca_APIDISPO = b("Blocca_APIDISPO");
                Cl_Applicazione.Societa = s("Societa");
                Cl_Applicazione.Tipo_Azienda = s("TIPOAZIENDA");
                // Numeric columns are read as double. The day counts are cast to int, which drops
                // any fraction, so 7.9 becomes 7.
                Cl_Applicazione.GiorniConsegna = d("GiorniConsegna");
                Cl_Applicazione.GiorniStoricoOrdini = (int)d("GiorniStoricoOrdini");
                Cl_Applicazione.GiorniStoricoIncassi = (int)d("GiorniStoricoIncassi");
                Cl_Applicazione.GiorniAperturaPartita = (int)d("GiorniAperturaPartita");
                Cl_Applicazione.RivalsaOmaggi = b("rivalsaomaggi");
                Cl_Applicazione.CambioPrezzi = b("CambioPrezzi");
                Cl_Applicazione.AbilitaOmaggi = b("ScontiOmaggi");
                Cl_Applicazione.CambioSconti = b("CambioSconti");
                Cl_Applicazione.Sconto1 = b("Sco1");
                Cl_Applicazione.Sconto2 = b("Sco2");
                Cl_Applicazione.Sconto3 = b("Sco3");
                Cl_Applicazione.Sconto4 = b("Sco4");
                Cl_Applicazione.CambioListino = b("CambiaListino");
                Cl_Applicazione.PercSconto1 = d("PercSco1");
                Cl_Applicazione.PercSconto2 = d("PercSco2");
                Cl_Applicazione.PercSconto3 = d("PercSco3");
                Cl_Applicazione.PercSconto4 = d("PercSco4");
                Cl_Applicazione.SbloccoFuoriFido = s("SbloccoFuoriFido");
                Cl_Applicazione.ModificaUV = b("ModificaUV");
                Cl_Applicazione.FatturatoCorrispettivo = b("FatturatoCorrispettivo");
                Cl_Applicazione.AzzeraScontiseOmaggi = b("Azzera_Sconti_SeOmaggi");
                // This reverses the minus one applied by Salva_Parametri. A stored 1 gives
                // TipoNotaDefault 2.
                Cl_Applicazione.TipoNotaDefault = (int)d("Tipo_Nota") + 1;
                Cl_Applicazione.Sposta_Livello = b("Sposta_Livello");
                Cl_Applicazione.Recupera_Storico = b("Recupera_Storico");
                Cl_Applicazione.QtaDefault = (int)d("QtaDefault");
                // The quattrodecimali flag picks 4 decimal places when set and 2 otherwise.
                Cl_Applicazione.Decimali = b("quattrodecimali") ? 4 : 2;
                Cl_Applicazione.NoBorsellino = b("NoBorsellino");
                Cl_Applicazione.Extrabudget = d("Extrabudget");
                Cl_Applicazione.Fuorifidobors = b("fuorifidobors");
                Cl_Applicazione.Bloccabudget = b("bloccabudget");
                Cl_Applicazione.Borscapoarea = b("Borscapoarea");
                Cl_Applicazione.Prezzimovimentato = b("Prezzimovimentato");
                Cl_Applicazione.Scontimovimentato = b("Scontimovimentato");
                Cl_Applicazione.ilprminimo = (int)d("ilprminimo");
                Cl_Applicazione.Visualizza_Costo_Totale = b("Visualizza_Costo_Totale");
                Cl_Applicazione.Visualizza_Margine_Totale = b("Visualizza_Margine_Totale");
                Cl_Applicazione.Abilita_cliente_Nuovo = b("Abilita_cliente_Nuovo");
                Cl_Applicazione.Gestione_Questionari = b("GESTIONE_QUESTIONARI");
                // An empty sDataFiltro keeps the s_datafiltro value already in memory instead of
                // clearing it.
                if (s("sDataFiltro") != "")
                {
                    Cl_Applicazione.s_datafiltro = s("sDataFiltro");
                }
            }
            // The reader is closed whether or not a row was found, which frees mycommand for the
            // next statement.
            myreader.Close();
            return trovato;
        }

        /// <summary>
        /// Returns the current value of the iprogtra counter and advances the stored copy. Each
        /// call returns the value from before the increment. A stored 5 returns 5 and leaves 6, and
        /// a stored 30 returns 30 and resets the column to 0, so the returned values cycle from 0
        /// to 30.
        /// </summary>
        public static int Prossimo_Prog_Tra()
        {
            int creg = 0;

            // When Crea_Database reports failure, 0 is returned and the counter is not touched.
            if (!Crea_Database())
            {
                return 0;
            }

            // This local conn hides the static field of the same name inside this method.
            SqliteConnection conn = GetConnection();
            if (conn != null)
            {
                mycommand.CommandText = "select iprogtra  from PARAMETRI";
                mycommand.CommandType = CommandType.Text;

                try
                {

                    SqliteDataReader myreader = mycommand.ExecuteReader();
                    if (myreader.Read())
                    {
                        try
                        {
                            // A missing or non-numeric value leaves creg at 0, and the increment
                            // below still runs.
                            creg = System.Convert.ToInt32(myreader["iprogtra"].ToString());
                        }
                        catch { };
                    }
                    myreader.Close();

                    // The reset compares the value read before the update, so the column never
                    // holds more than 31 after a call.
                    if (creg >= 30)

                    {
                        mycommand.CommandText = "UPDATE PARAMETRI set iprogtra=0";
                    }
                    else
                    {
                        mycommand.CommandText = "UPDATE PARAMETRI set iprogtra=iprogtra+1";
                    }
                    mycommand.ExecuteNonQuery();
                }
                catch
                {
                    // Any failure while reading or updating makes the method return 0, whatever
                    // value was read.
                    creg = 0;
                }


            }

            return creg;
        }

        /// <summary>
        /// Copies the current customer and order header fields into TEMP_Testata_Ordine. Without a
        /// WHERE clause, every row of that table gets these values.
        /// </summary>
        public static void update_Nota()
        {
            if (!Crea_Database())
            {
                return;
            }

            SqliteConnection conn = GetConnection();
            if (conn != null)
            {
                // The note is cut to its first 254 characters in Cl_Ordine itself, so the
                // shortened text also stays in memory after the call.
                if (Cl_Ordine.Nota_Ordine.Length > 254)
                {
                    Cl_Ordine.Nota_Ordine = Cl_Ordine.Nota_Ordine.Substring(0, 254);
                }

                // Reso_Rivendibile is stored as "S" or "N". The document type text comes from
                // Obj_vendita.Descrizione_Tipo_Doc at the moment of the call.
                mycommand.CommandText = " update TEMP_Testata_Ordine set " +
                    "  Codice_Cliente='" + EscapeSqlText(Cl_Cliente.Codice) + "' " +
                    ",Nome_Cliente1='" + SafeTrim(Cl_Cliente.Nome) + "' " +
                    ", NOTA='" + SafeTrim(Cl_Ordine.Nota_Ordine) + "' " +
                    ", tiponota ='" + Cl_Ordine.Tipo_Nota.ToString() + "'" +
                    ", Tipodocumento = '" + Cl_Applicazione.Obj_vendita.Descrizione_Tipo_Doc() + "' " +
                    ", NumeroDocumento ='" + EscapeSqlText(Cl_Ordine.numerodocumento) + "' " +
                    ",  Causale_DDT ='" + EscapeSqlText(Cl_Ordine.Causale_DDT) + "' " +
                    ", Reso_Rivendibile = '" + (Cl_Ordine.Reso_Rivendibile ? "S" : "N") + "'";

                mycommand.CommandType = CommandType.Text;

                try
                {
                    mycommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    var err = ex.Message;
                }
            }
        }


        /// <summary>
        /// Reads a fixed-width text file of order confirmations. For each line it sets BankTransID
        /// to 'X' on the matching row of Testata_Ordine_Sto, then deletes the file. Lines are
        /// matched by character position, and a line too short for a field just skips that field.
        /// </summary>
        public static void Importa_Conferme_Ordini(string stx)
        {
            System.DateTime data = DateTime.Today;
            string dataoprdine = "";

            // A missing file returns at once, with no database work and no delete.
            if (!File.Exists(stx)) return;

            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string pathDatSql = Path.Combine(documentsPath, "PelvoVo2.sql");



            string stsql = "";

            GetConnection();
            stsql = "";


            StreamReader myfile = null;
            try
            {
                myfile = new StreamReader(stx);

                while (true)
                {
                    dataoprdine = "";
                    // ReadLine returns null at end of file, which is the only way out of the loop.
                    stsql = myfile.ReadLine();
                    if (stsql == null) break;

                    // A line longer than 202 characters carries an eight-digit date at position
                    // 197, read as year, month and day. " 00:00:00" is added so it can be compared
                    // with the stored order date.
                    if (stsql.Length > 202)
                    {
                        try
                        {
                            dataoprdine = stsql.Substring(197, 8) + " 00:00:00";
                        }
                        catch
                        {
                        }
                    }

                    // Lines of 193 characters or more carry a six-character order number at
                    // position 187. stsql is reused to hold that number. Lines of 193 to 202
                    // characters get only the match by number.
                    if (stsql.Length > 192)
                    {
                        stsql = stsql.Substring(187, 6);
                        // The default statement matches on order number alone. It is replaced
                        // below only when the date part checks out.
                        mycommand.CommandText = "UPDATE Testata_Ordine_Sto   SET BankTransID='X'" +
                                                " where NumeroOrdine ='" + EscapeSqlText(stsql) + "' ";
                        // 2017-05-06 00:00:00
                        try
                        {
                            // The date must give a year of 2013 or later, a month from 1 to 12 and
                            // a day from 1 to 31. If a part is not numeric, Convert throws, the
                            // catch keeps the number-only statement, and the row is still marked.
                            // A date part of 20230115 adds Data_Ordine = '2023-01-15 00:00:00'.
                            if (dataoprdine != "" && dataoprdine.Length >= 8 &&
                                Convert.ToInt32(dataoprdine.Substring(0, 4)) >= 2013 &&
                                Convert.ToInt32(dataoprdine.Substring(4, 2)) >= 1 &&
                                Convert.ToInt32(dataoprdine.Substring(4, 2)) <= 12 &&
                                Convert.ToInt32(dataoprdine.Substring(6, 2)) >= 1 &&
                                Convert.ToInt32(dataoprdine.Substring(6, 2)) <= 31)
                            {
                                mycommand.CommandText = "UPDATE Testata_Ordine_Sto   SET BankTransID='X'" +
                                                        " where NumeroOrdine ='" + EscapeSqlText(stsql) + "' " +
                                                        " AND Data_Ordine ='" + dataoprdine.Substring(0, 4) + "-" + dataoprdine.Substring(4, 2) + "-" + dataoprdine.Substring(6, 2) + " 00:00:00'";
                            }
                        }
                        catch { }

                        // A failing update for one line is ignored, and the loop goes on with the
                        // next line.
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                // The finally block closes the reader and deletes the input file even when
                // processing stops partway, so the same file is not imported twice. An error while
                // deleting is ignored.
                myfile.Close();
                myfile = null;

                try
                {
                    File.Delete(stx);
                }
                catch
                {
                }
            }
        }



        /// <summary>
        /// Stamps PARAMETRI.Data_Aggiornamento with the current local time to the minute, such as
        /// 2023-01-15 09:05. It runs its own SqliteCommand on conn, so the shared mycommand and its
        /// text are left as they were.
        /// </summary>
        public static void Aggiorna_Data_AggiornaMento()
        {
            GetConnection();
            if (conn != null)
            {
                using (SqliteCommand mycommand1 = new SqliteCommand("", conn))
                {
                    try
                    {
                        mycommand1.CommandText = "Update PARAMETRI SET Data_Aggiornamento ='" +
                                                DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "'";
                        mycommand1.ExecuteNonQuery();
                        // The in-memory date is updated only after the statement succeeds. It
                        // stores today's date without the time, while the column holds hours and
                        // minutes.
                        Cl_Applicazione.Data_Ultimo_Aggiornamento = DateTime.Today;
                    }
                    catch (Exception ex)
                    {
                        var err = ex.Message;
                    }
                }
            }
        }
        /// <summary>
        /// Formats a DateTime as yyyy-MM-dd HH:mm:ss, the text form the SQL statements compare
        /// dates against. Month, day, hour, minute and second are padded to two digits. Month 3,
        /// day 7 and time 9:05:03 become -03-07 09:05:03. The year is not padded.
        /// </summary>
        public static String SetDateSQLTime_Min(DateTime sdate)
        {
            String retdatasql;

            retdatasql = "";
            DateTime ddd = sdate;

            try
            {
                // Converting a value that is already a DateTime returns it unchanged, so this step
                // never changes ddd.
                ddd = Convert.ToDateTime(ddd);
            }
            catch
            {
            }

            // Each part is padded by hand to two digits, because ToString on an int gives "3"
            // rather than "03".
            String s1 = ddd.Month.ToString();
            if (s1.Length < 2)
            {
                s1 = "0" + s1;
            }

            String s2 = ddd.Day.ToString();
            if (s2.Length < 2)
            {
                s2 = "0" + s2;
            }

            String s3 = ddd.Hour.ToString();
            if (s3.Length < 2)
            {
                s3 = "0" + s3;
            }

            String s4 = ddd.Minute.ToString();
            if (s4.Length < 2)
            {
                s4 = "0" + s4;
            }

            String s5 = ddd.Second.ToString();
            if (s5.Length < 2)
            {
                s5 = "0" + s5;
            }

            // The parts are joined with "-" in the date, ":" in the time, and one space between
            // them. Any change here changes every timestamp written through this method.
            retdatasql = ddd.Year.ToString() + "-" + s1 + "-" + s2 + " " + s3 + ":" + s4 + ":" + s5;
            return retdatasql;
        }
        /// <summary>
        /// Stamps PARAMETRI.data_inizializza with the current time to the second, using a command
        /// of its own like Aggiorna_Data_AggiornaMento.
        /// </summary>
        public static void Aggiorna_Data_Iniz()
        {
            GetConnection();
            if (conn != null)
            {
                using (SqliteCommand mycommand1 = new SqliteCommand("", conn))
                {
                    try
                    {
                        // The timestamp uses SetDateSQLTime_Min and so includes seconds, unlike
                        // Data_Aggiornamento. Data_Ultimo_Aggiornamento in memory is also set to
                        // today after this write succeeds.
                        mycommand1.CommandText = "Update PARAMETRI SET data_inizializza ='" +
                                                SetDateSQLTime_Min(DateTime.Now) + "'";
                        mycommand1.ExecuteNonQuery();
                        Cl_Applicazione.Data_Ultimo_Aggiornamento = DateTime.Today;
                    }
                    catch (Exception ex)
                    {
                        var err = ex.Message;
                    }
                }
            }
        }
    }
}
