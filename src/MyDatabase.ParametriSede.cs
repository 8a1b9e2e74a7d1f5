/*
 * Applies one terminal-settings update statement at a time to the local settings tables, runs
 * caller-supplied queries for history rows, and creates the order-header scratch table.
 * f_Update_Parametri takes one statement per call and looks for the first known key in it. It then
 * either passes the statement through, rebuilds it as a fixed update on parametri or
 * terminaltentata, or drops it. It runs the result on mycommand after a final table-name rewrite.
 * The two fuori-fido ref strings carry state from one call to the next, and irec counts the
 * statements it tried to run. Query_Ricerca_Storico and Inizializza_DB instead open their own
 * sqlite-net connection on PelvoVo2.sql in the user's Personal folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using SQLite;
using Mono.Data;
using IxteNia;
using static System.Net.WebRequestMethods;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    partial class MyDatabase
    {

        /// <summary>
        /// Turns one incoming statement ss into at most one local update and runs it.
        /// sforzafuorifido and ssbloccafuorifido are shared across successive calls: a
        /// FORZAFUORIFIDO statement only records its flag, and a later SBLOCCOFUORIFIDO statement
        /// combines both flags into the single SbloccoFuoriFido column. For that reason
        /// FORZAFUORIFIDO must be sent before SBLOCCOFUORIFIDO. irec is incremented once for every
        /// statement that reaches execution, whether or not it succeeds.
        /// </summary>
        private static void f_Update_Parametri(string ss, ref string sforzafuorifido, ref string ssbloccafuorifido, ref int irec)
        {
            // Holds the new document number taken from a NUMERO_* statement; it is the text after
            // the key with "=" removed and trimmed.
            string zndocumento;
            // When true, the final statement runs exactly as built. When false, TERMINAL or
            // TERMINALTENTATA in it is rewritten to PARAMETRI before it runs.
            bool isTerminalTentata = false;

            // If Crea_Database_ returns false the method does nothing: no statement runs, and irec
            // and both ref flags keep their values.
            if (Crea_Database_())
            {
                string l_t = "";

                if (ss.ToUpper().IndexOf("CAMBIOPREZZI ") >= 0 || ss.ToUpper().IndexOf("CAMBIOSCONTI ") >= 0)
                {
                    l_t = "OK";
                }

                // Statements that mention PATHRETE or NUMERO_RESO_MAG are dropped here, before
                // GetConnection is called and before irec is touched.
                if (ss.ToUpper().IndexOf("PATHRETE") >= 0 || ss.ToUpper().IndexOf("NUMERO_RESO_MAG") >= 0)
                {
                    return;
                }

                // Must come before mycommand is used at the end of the method.
                GetConnection();



                string SPARASCONTOIL = "";

                if (ss.ToUpper().IndexOf("SCONTIMOVIMENTATO") >= 0)
                {
                    SPARASCONTOIL = "3";
                }

                // The statement that will be run. If no branch below sets it, it stays empty and
                // nothing is executed.
                string s = "";

                // Key matching is done on the upper-cased statement, so it ignores case. Only the
                // first branch that matches applies, so a key that contains another key has to be
                // tested first or be excluded by name. Value checks such as "'S'" or "'1'" search
                // the original text and are case-sensitive.
                if (ss.ToUpper().IndexOf("GIORNICONSEGNA") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("FORZAFUORIFIDO") >= 0)
                {
                    // Stores the flag only and leaves s empty, so nothing runs on this call. The
                    // result is "0" if the statement contains a '0' character anywhere, otherwise
                    // "1".
                    sforzafuorifido = "1";
                    if (ss.IndexOf("0") >= 0)
                    {
                        sforzafuorifido = "0";
                    }

                }
                else
                if (ss.ToUpper().IndexOf("SBLOCCOFUORIFIDO") >= 0)
                {
                    // The flag is "1" if the statement contains a '1' character anywhere,
                    // otherwise "0". It is then combined with the sforzafuorifido value left by an
                    // earlier call.
                    ssbloccafuorifido = "0";
                    if (ss.IndexOf("1") >= 0)
                    {
                        ssbloccafuorifido = "1";
                    }

                    // Maps the pair (forza, sblocco) to a code: (0,0) gives '0', (1,0) gives '1',
                    // (0,1) gives '2' and (0,2) gives '3'. Any other pair keeps the '0' set here.
                    // Example: forza "1" from an earlier call and sblocco "0" now gives
                    // SbloccoFuoriFido='1'.
                    s = "update parametri set SbloccoFuoriFido ='0' ";
                    if (sforzafuorifido == "0" && ssbloccafuorifido == "0")
                    {
                        s = "update parametri set SbloccoFuoriFido ='0' ";
                    }
                    else
                    {
                        if (sforzafuorifido == "1" && ssbloccafuorifido == "0")
                        {
                            s = "update parametri set SbloccoFuoriFido ='1' ";
                        }
                        else
                        {
                            if (sforzafuorifido == "0" && ssbloccafuorifido == "1")
                            {
                                s = "update parametri set SbloccoFuoriFido ='2' ";
                            }
                            else
                            {
                                if (sforzafuorifido == "0" && ssbloccafuorifido == "2")
                                {
                                    s = "update parametri set SbloccoFuoriFido ='3' ";
                                }
                            }
                        }
                    }
                }
                else
                if (ss.ToUpper().IndexOf("FLAG10 = '1'") >= 0)
                {
                    // Matches only with exactly one space on each side of "=". Text such as
                    // FLAG10='1' falls through to the later branches.
                    s = "update parametri set Azzera_Sconti_SeOmaggi = '1'";
                }
                else
                if (ss.ToUpper().IndexOf("FLAG10 = '0'") >= 0)
                {
                    s = "update parametri set Azzera_Sconti_SeOmaggi = '0'";
                }
                else
                if (ss.ToUpper().IndexOf("GIORNISTORICOORDINI") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("MAXORDINI") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("ESCLUDILISTINO") >= 0)
                {
                    // The whole statement, values included, is upper-cased here, and the key is
                    // renamed to the ESCLUDI_LISTINO column.
                    s = ss.ToUpper().Replace("ESCLUDILISTINO", "ESCLUDI_LISTINO");
                }
                else
                if (ss.ToUpper().IndexOf("QTADEFAULT") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("SPOSTA_LIVELLO") >= 0)
                {
                    s = ss;

                }
                else
                if (ss.ToUpper().IndexOf("RECUPERA_STORICO") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("GIORNISTORICOORDINI") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("ABBUONO") >= 0 && ss.ToUpper().IndexOf("MAX_PERC_ABBUONO") < 0)
                {
                    // MAX_PERC_ABBUONO is excluded from this branch. No later key matches it
                    // either, so such a statement runs nothing.
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("GIORNISTORICOINCASSI") >= 0)
                {
                    s = ss;

                }
                else
                if (ss.ToUpper().IndexOf("GIORNIAPERTURAPARTITA") >= 0)
                {
                    s = ss;

                }
                else
                if (ss.ToUpper().IndexOf("RIVALSAOMAGGI") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("CAMBIOPREZZI") >= 0)
                {
                    // Passed through unchanged. The "CAMBIOPREZZI " check near the top only sets a
                    // local value and does not affect this branch.
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("CAMBIOSCONTI") >= 0)
                {
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("SCONTIOMAGGI") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("ILPRMINIMO") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("MODPAGINTESTATA") >= 0)
                {
                    s = ss; ;
                }
                else

                if (ss.ToUpper().IndexOf("TIPOAZIENDA") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("NOBORSELLINO") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("EXTRABUDGET") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("FUORIFIDOBORS") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("BLOCCABUDGET") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("BORSCAPOAREA") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("PREZZIMOVIMENTATO") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("SCONTIMOVIMENTATO") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("BORSELLINOMERCE") >= 0)
                {
                    // The 'S' or '1' value sets BORSELLINOMERCE='1'; any other value sets '0'. The
                    // table name is fixed to parametri regardless of the incoming table.
                    s = ss;
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update parametri SET BORSELLINOMERCE ='1'";
                    }
                    else
                    {
                        s = "update parametri SET BORSELLINOMERCE ='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("SCO1") >= 0 && ss.ToUpper().IndexOf("PERCSCO1") < 0)
                {
                    // The value is inverted: an incoming 'S' stores Sco1='N' and anything else
                    // stores 'S'. PERCSCO1 is excluded because it contains SCO1, so percentage
                    // statements reach their own branch further down.
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Sco1='N'";
                    }
                    else
                    {
                        s = "update parametri set Sco1='S'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("SCO1") >= 0 && ss.ToUpper().IndexOf("PERCSCO1") < 0)
                {
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Sco1='N'";
                    }
                    else
                    {
                        s = "update parametri set Sco1='S'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("SCO2") >= 0 && ss.ToUpper().IndexOf("PERCSCO2") < 0)
                {
                    // Same inverted mapping as Sco1, applied to Sco2. The exclusion keeps PERCSCO2
                    // out of this branch.
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Sco2='N'";
                    }
                    else
                    {
                        s = "update parametri set Sco2='S'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("SCO3") >= 0 && ss.ToUpper().IndexOf("PERCSCO3") < 0)
                {
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Sco3='N'";
                    }
                    else
                    {
                        s = "update parametri set Sco3='S'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("SCO4") >= 0 && ss.ToUpper().IndexOf("PERCSCO4") < 0)
                {
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Sco4='N'";
                    }
                    else
                    {
                        s = "update parametri set Sco4='S'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("PERCSCO1") >= 0)
                {
                    // Reached only because the SCO1 to SCO4 branches above exclude their PERCSCO
                    // counterparts. The percentage statement is passed through as is.
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("PERCSCO2") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("PERCSCO3") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("PERCSCO4") >= 0)
                {
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("CAMBIALISTINO") >= 0)
                {
                    s = ss;

                }
                else

                if (ss.ToUpper().IndexOf("ABFLAG2") >= 0)
                {
                    // Inverted mapping: an incoming '0' stores FatturatoCorrispettivo='1', and any
                    // other value stores '0'.
                    if (ss.IndexOf("'0'") >= 0)
                    {
                        s = "update parametri set FatturatoCorrispettivo='1'";
                    }
                    else
                    {
                        s = "update parametri set FatturatoCorrispettivo='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("FLAG8") >= 0)
                {
                    // An incoming '1' anywhere in the statement stores ModificaUV='1'; otherwise
                    // ModificaUV='0'.
                    if (ss.IndexOf("'1'") >= 0)
                    {
                        s = "update parametri set ModificaUV='1'";
                    }
                    else
                    {
                        s = "update parametri set ModificaUV='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("DAMARGINE2") >= 0)
                {
                    // The digit checks run in order 0, 1, 2, 3, and the first one found sets
                    // Tipo_Nota. The checks for 0, 1 and 3 scan the whole statement. If no digit
                    // is found, s stays empty and nothing runs.
                    if (ss.IndexOf("0") >= 0)
                    {
                        s = "update parametri set Tipo_Nota=0";
                    }
                    else
                    {
                        if (ss.IndexOf("1") >= 0)
                        {
                            s = "update parametri set Tipo_Nota=1";
                        }
                        else
                        {
                            // The search for "2" starts 10 characters after the key, which is the
                            // length of "DAMARGINE2", so the key's own 2 is not matched. Example:
                            // "update terminal set damargine2 = 2" has no 0 or 1, finds the 2
                            // after the key, and gives Tipo_Nota=2.
                            if (ss.IndexOf("2", ss.ToUpper().IndexOf("DAMARGINE2") + 10) >= 0)
                            {
                                s = "update parametri set Tipo_Nota=2";
                            }
                            else
                            {
                                if (ss.IndexOf("3") >= 0)
                                {
                                    s = "update parametri set Tipo_Nota=3";
                                }

                            }
                        }
                    }
                }
                else

                if (ss.ToUpper().IndexOf("VISCOSTO_PREGIS") >= 0 && ss.ToUpper().IndexOf("VISCOSTO_PREGIS_RIGA") < 0)
                {
                    // VISCOSTO_PREGIS_RIGA is excluded because it contains this key. The row-level
                    // flag is handled by its own branch further down.
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Visualizza_Costo_Totale='1'";
                    }
                    else
                    {
                        s = "update parametri set Visualizza_Costo_Totale='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("GESTIONE_MARGINI") >= 0)
                {
                    // Only 'S' enables the flag here. Unlike several branches below, '1' is not
                    // accepted and gives '0'.
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set GESTIONE_MARGINI='1'";
                    }
                    else
                    {
                        s = "update parametri set GESTIONE_MARGINI='0'";
                    }
                }
                else
                if (ss.ToUpper().IndexOf("SCEGLIORDINITRASM") >= 0)
                {
                    // Starts from '0' and switches to '1' when the value is 'S' or '1'.
                    s = "update parametri set SCEGLIORDINITRASM='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update parametri set SCEGLIORDINITRASM='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("FLAG4") >= 0)
                {
                    // Inverted, and matched only on the exact upper-cased text with single spaces
                    // around "=". "UPDATE TERMINAL SET FLAG4 = '1'" or "= 'S'" stores
                    // BLOCCACLI='N'; every other FLAG4 statement stores 'S'.
                    s = "update parametri set BLOCCACLI='S'";
                    if (ss.ToUpper().IndexOf("UPDATE TERMINAL SET FLAG4 = '1'") >= 0 || ss.ToUpper().IndexOf("UPDATE TERMINAL SET FLAG4 = 'S'") >= 0)
                    {
                        s = "update parametri set BLOCCACLI='N'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("VISMARGINE_PREGIS") >= 0 && ss.ToUpper().IndexOf("VISMARGINE_PREGIS_RIGA") < 0)
                {
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Visualizza_Margine_Totale='1'";
                    }
                    else
                    {
                        s = "update parametri set Visualizza_Margine_Totale='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("VISCOSTO_PREGIS_RIGA") >= 0)
                {
                    // Reachable because the VISCOSTO_PREGIS branch above excludes the _RIGA form.
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Visualizza_Costo='1'";
                    }
                    else
                    {
                        s = "update parametri set Visualizza_Costo='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("VISMARGINE_PREGIS_RIGA") >= 0)
                {
                    if (ss.IndexOf("'S'") >= 0)
                    {
                        s = "update parametri set Visualizza_Margine='1'";
                    }
                    else
                    {
                        s = "update parametri set Visualizza_Margine='0'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("CATALOGO") >= 0)
                {
                    // Starts from '0' and becomes '1' on an 'S' or '1' value. Any statement that
                    // mentions CATALOGO anywhere and matched no earlier key ends up here.
                    s = "update parametri set AbilitaCatalogo='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update parametri set AbilitaCatalogo='1'";
                    }

                }
                else

                if (ss.ToUpper().IndexOf("DAMARGINE6") >= 0)
                {
                    // Only a '2' in the statement produces an update, setting
                    // SbloccoFuoriFido='3'. Any other value leaves s empty and nothing runs.
                    if (ss.IndexOf("2") >= 0)
                    {
                        s = "update parametri set SbloccoFuoriFido ='3' ";
                    }

                }
                else
                if (ss.ToUpper().IndexOf("ESCLUDI_SCONTOPAGAMENTO") >= 0 || ss.ToUpper().IndexOf("STAMPAORDINE") >= 0 || ss.ToUpper().IndexOf("VISUALIZZA_TRE_LIVELLI") >= 0
                    || ss.ToUpper().IndexOf("INVIA_LOGO") >= 0)
                {
                    // These keys are passed through, and the TERMINAL table name is rewritten to
                    // PARAMETRI at the end.
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("VISUALIZZA4RITIRI") >= 0 || ss.ToUpper().IndexOf("GESTIONEFIDO_PARTICOLARE") >= 0 || ss.ToUpper().IndexOf("CANCELLA_CORRISPETTIVO") >= 0 || (ss.ToUpper().IndexOf("ABILITA_RESO") >= 0 && ss.ToUpper().IndexOf("ABILITA_RESO_MAG") < 0 && ss.ToUpper().IndexOf("ABILITA_RESO_CLIENTI") < 0) || ss.ToUpper().IndexOf("CODICE_AZIENDA_TERMINALI") >= 0 || ss.ToUpper().IndexOf("GESTIONE_BLU") >= 0 || ss.ToUpper().IndexOf("SOLO_UN_LIVELLO") >= 0 || ss.ToUpper().IndexOf("BLOCCA_SOTTO_MARGINE") >= 0 || ss.ToUpper().IndexOf("AZIENDA_INTERFACCIA_GESTIONALI") >= 0 || ss.ToUpper().IndexOf("INTERFACCIA_GESTIONALI") >= 0 || ss.ToUpper().IndexOf("FTP_BACKUP_RXTX") >= 0 || ss.ToUpper().IndexOf("FTP_BACKUP_SUBDIR") >= 0 || ss.ToUpper().IndexOf("FTP_BACKUP_PASSWORD") >= 0 || ss.ToUpper().IndexOf("FTP_BACKUP_USERNAME") >= 0 || ss.ToUpper().IndexOf("FTP_BACKUP_HOST") >= 0 || ss.ToUpper().IndexOf("DATAFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("RXTXFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("SOTTODIRECTORYFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("PASSWORDFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("USERFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("HOSTFTPAZIENDALE") >= 0 || ss.ToUpper().IndexOf("WEB_APIDISPO") >= 0 || ss.ToUpper().IndexOf("BLOCCA_APIDISPO") >= 0 || ss.ToUpper().IndexOf("INDIRIZZO_WEB_SERVER") >= 0 || ss.ToUpper().IndexOf("RIVALSAOMAGGI") >= 0 || ss.ToUpper().IndexOf("CODICE_AZIENDA_TERMINALI") >= 0 || ss.ToUpper().IndexOf("GESTIONE_QUESTIONARI") >= 0 || ss.ToUpper().IndexOf("MAX_CORRISPETTIVO") >= 0 || ss.ToUpper().IndexOf("GESTIONE_LIMITI_OMACORRISPETTIVO") >= 0 || ss.ToUpper().IndexOf("GESTIONE_LIMITI_CORRISPETTIVO") >= 0 || ss.ToUpper().IndexOf("PASSWORD_PARAMETRI") >= 0 || ss.ToUpper().IndexOf("SOCIETA") >= 0 || ss.ToUpper().IndexOf("IMPORTOMINIMO") >= 0 || ss.ToUpper().IndexOf("GIORNI_TOLLERANZA_FIDO") >= 0 || ss.ToUpper().IndexOf("ATTIVA_GESTIONE_CONTROLLO_FIDI") >= 0)
                {
                    // All of these keys are passed through and later retargeted to PARAMETRI.
                    // ABILITA_RESO counts only when it is neither ABILITA_RESO_MAG nor
                    // ABILITA_RESO_CLIENTI, so those two reach their own terminaltentata branches
                    // below.
                    s = ss;
                }
                else
                if (ss.ToUpper().IndexOf("ABILITA_TENTATA_VENDITA") >= 0)
                {
                    // This and the following toggles write to terminaltentata and set
                    // isTerminalTentata, so the table name is not rewritten. 'S' or '1' stores
                    // '1'; anything else stores '0'.
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_TENTATA_VENDITA='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_TENTATA_VENDITA='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_CICLO_VENDITA") >= 0)
                {
                    s = "update terminaltentata set ABILITA_CICLO_VENDITA='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_CICLO_VENDITA='1'";
                    }
                    isTerminalTentata = true;
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_ANNULLA_DOC") >= 0)
                {
                    s = "update terminaltentata set ABILITA_ANNULLA_DOC='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_ANNULLA_DOC='1'";
                    }
                    isTerminalTentata = true;
                }
                else

                if (ss.ToUpper().IndexOf("SEZIONALE_DDT") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_FAT") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_RESO_CLIENTE") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_RESO_MAGAZZINO") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_XE") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_CAR") >= 0 || ss.ToUpper().IndexOf("SEZIONALE_FATDIFF") >= 0)
                {
                    // Numbering-sequence statements are passed through and run on their own table
                    // without renaming.
                    s = ss;
                    isTerminalTentata = true;
                }
                else


                if (ss.ToUpper().IndexOf("NUMERO_DDT") >= 0)
                {
                    // Takes the text after the 10-character key, for example " = 125" from "update
                    // terminal set NUMERO_DDT = 125", and reduces it to "125". If the key is at
                    // the end of the string, the result is empty.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_DDT") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_DDT") - 10);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    // With Interfaccia_Maestrale off, the statement runs on its own table
                    // unchanged. With it on, TERMINAL is rewritten to PARAMETRI.
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        // The added condition means the stored counter only changes when the new
                        // number is higher. Example: stored 130 with incoming 125 updates nothing,
                        // while stored 120 becomes 125.
                        s = ss + " where NUMERO_DDT < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_FAT") >= 0)
                {
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_FAT") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_FAT") - 10);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_FAT < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") >= 0)
                {
                    // The offset is 19, the length of "NUMERO_RESO_CLIENTE". The extraction and
                    // the "where" guard work as for NUMERO_DDT.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") + 19, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") - 19);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_RESO_CLIENTE < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_RESO_MAG") >= 0)
                {
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_MAG") + 19, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_MAG") - 19);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_RESO_MAG < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_RESO_MAG") >= 0)
                {
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_MAG") + 15, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_MAG") - 15);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_RESO_MAG < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_XE") >= 0)
                {
                    // The offset is 9, the length of "NUMERO_XE". The same extraction and "only if
                    // lower" guard apply.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_XE") + 9, ss.Length - ss.ToUpper().IndexOf("NUMERO_XE") - 9);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_XE < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERO_CAR") >= 0)
                {
                    // The offset is 10, the length of "NUMERO_CAR". The same extraction and "only
                    // if lower" guard apply.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERO_CAR") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_CAR") - 10);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERO_CAR < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMEROFATDIFF") >= 0)
                {
                    // The offset is 13, the length of "NUMEROFATDIFF". The whole statement is
                    // upper-cased and the key renamed to the NUMEROFATTDIFF column, in both the
                    // SET part and the "where" guard.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMEROFATDIFF") + 13, ss.Length - ss.ToUpper().IndexOf("NUMEROFATDIFF") - 13);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss.ToUpper().Replace("NUMEROFATDIFF", "NUMEROFATTDIFF") + " where NUMEROFATTDIFF < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("NUMERONC") >= 0)
                {
                    // The offset is 8, the length of "NUMERONC". The same extraction and "only if
                    // lower" guard apply.
                    zndocumento = ss.Substring(ss.ToUpper().IndexOf("NUMERONC") + 8, ss.Length - ss.ToUpper().IndexOf("NUMERONC") - 8);
                    zndocumento = zndocumento.Replace("=", "").Trim();
                    isTerminalTentata = !Cl_Applicazione.Interfaccia_Maestrale;
                    try
                    {
                        s = ss + " where NUMERONC < " + zndocumento.ToString();
                    }
                    catch { }
                }
                else

                if (ss.ToUpper().IndexOf("PASSWORD_RESO_MAG") >= 0 || ss.ToUpper().IndexOf("PASSWORD_INVENTARIO") >= 0)
                {
                    // Passed through and run on its own table without renaming.
                    isTerminalTentata = true;
                    s = ss;
                }
                else

                if (ss.ToUpper().IndexOf("BLOCCAL_LA_GIACENZA") >= 0)
                {
                    // The incoming key BLOCCAL_LA_GIACENZA is stored in the terminaltentata column
                    // BLOCCA_LA_GIACENZA.
                    isTerminalTentata = true;
                    s = "update terminaltentata set BLOCCA_LA_GIACENZA='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set BLOCCA_LA_GIACENZA='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("BLOCCAGIAC") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set BLOCCAGIAC='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set BLOCCAGIAC='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_RESO_CLIENTI") >= 0)
                {
                    // Reachable because the long pass-through list above excludes
                    // ABILITA_RESO_CLIENTI from its ABILITA_RESO test.
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_RESO_CLIENTI='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_RESO_CLIENTI='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_RESO_MAG") >= 0)
                {
                    // Reachable for the same reason: the earlier ABILITA_RESO test excludes
                    // ABILITA_RESO_MAG.
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_RESO_MAG='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_RESO_MAG='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_XE") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_XE='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_XE='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_CAR") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_CAR='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_CAR='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_LOTTI") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_LOTTI='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_LOTTI='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("ABILITA_INVENTARIO") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set ABILITA_INVENTARIO='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set ABILITA_INVENTARIO='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("RICHIEDI_KM") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set RICHIEDI_KM='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set RICHIEDI_KM='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("STAMPA_CODICE") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set STAMPA_CODICE='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set STAMPA_CODICE='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("STAMPA_SALDO_CLIENTE") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set STAMPA_SALDO_CLIENTE='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set STAMPA_SALDO_CLIENTE='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("BLOCCA_GIAC") >= 0 || ss.ToUpper().IndexOf("BLOCCAL_LA_GIACENZA") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set BLOCCA_GIAC='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set BLOCCA_GIAC='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("RICHIEDI_COLLI") >= 0)
                {
                    isTerminalTentata = true;
                    s = "update terminaltentata set RICHIEDI_COLLI='0'";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set RICHIEDI_COLLI='1'";
                    }
                }
                else

                if (ss.ToUpper().IndexOf("PREVENDITADIRETTA") >= 0)
                {
                    isTerminalTentata = true;
                    // The '0' default and the '1' value are written with different spacing; the
                    // meaning is the same.
                    s = "update terminaltentata set PREVENDITADIRETTA = '0' ";
                    if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
                    {
                        s = "update terminaltentata set PREVENDITADIRETTA ='1'";
                    }
                }
                else
                if (ss.ToUpper().IndexOf("PORTACOM") >= 0 || ss.ToUpper().IndexOf("COPIE_STAMPA_DOC") >= 0 || ss.ToUpper().IndexOf("NOME_LOGO") >= 0)
                {
                    // These printer and logo settings are passed through and kept on their own
                    // table. INVIA_LOGO, matched earlier, instead goes to PARAMETRI.
                    s = ss;
                    isTerminalTentata = true;
                }
                else

                if (ss.ToUpper().IndexOf("NOMINATIVO") >= 0)
                {
                    s = ""; //NON USATO PIU'
                }


                else

                if (ss.ToUpper().IndexOf("LISTINODEFAULT") >= 0)
                {
                    // Replace is case-sensitive, so only an upper-case LISTINODEFAULT is renamed
                    // to LISTINO_BASE. The result is passed through SafeTrim.
                    s = SafeTrim(ss.Replace("LISTINODEFAULT", "LISTINO_BASE"));
                }
                else
                if (ss.ToUpper().IndexOf("UPDATE TERMINAL SET PASSWORD =") >= 0)
                {
                    // Matches only this exact upper-cased text with single spaces. The statement
                    // is then retargeted to PARAMETRI like the other pass-throughs.
                    s = ss;
                }



                // This runs after the branch chain and overwrites s for DATAFTPAZIENDALE
                // statements. The statement already reached the chain as a pass-through.
                if (ss.ToUpper().IndexOf("DATAFTPAZIENDALE") >= 0)
                {
                    string xdata = "";
                    if (ss.IndexOf("'") >= 0)
                    {

                        // Reads the 8 characters after the first quote as 4 + 2 + 2 digits and
                        // joins them with dashes. Example: '12345678' becomes '1234-56-78'.
                        // Anything after those 8 characters is dropped and a closing quote is
                        // added. With fewer than 8 characters after the quote, Substring throws,
                        // and it is not caught here.
                        xdata = ss.Substring(ss.IndexOf("'") + 1, 4) + "-" + ss.Substring(ss.IndexOf("'") + 1 + 4, 2) + "-" + ss.Substring(ss.IndexOf("'") + 1 + 6, 2);
                        s = ss.Substring(0, ss.IndexOf("'") + 1) + xdata + "'";

                    }

                }

                // Cleared first so that an empty s leaves an empty command, and the execution step
                // below is skipped.
                mycommand.CommandText = "";
                // Statements marked for their own table run verbatim. All others are moved onto
                // the PARAMETRI table.
                if (isTerminalTentata)
                {
                    mycommand.CommandText = s;
                }
                else
                {
                    if (s.ToUpper().Trim().IndexOf("TERMINALTENTATA") >= 0)
                    {
                        // Replace is case-sensitive, so only an upper-case TERMINALTENTATA is
                        // renamed even though the test upper-cases s.
                        mycommand.CommandText = s.Replace("TERMINALTENTATA", "PARAMETRI");
                    }
                    else
                    {
                        // Only the upper-case "TERMINAL " followed by a space is rewritten.
                        // Example: "update TERMINAL set MAXORDINI = 5" becomes "update PARAMETRI
                        // set MAXORDINI = 5", while lower-case "terminal " is left as is.
                        mycommand.CommandText = s.Replace("TERMINAL ", "PARAMETRI ");
                    }

                }


                if (mycommand.CommandText != "")
                {
                    try
                    {
                        // Incremented before execution, so irec counts attempted statements,
                        // including ones that then throw.
                        irec = irec + 1;
                        // Any exception from the database is swallowed. The caller cannot tell a
                        // failed update from a successful one, and the row count is not returned.
                        int l_recs = mycommand.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Runs squery exactly as given against the local database and maps each row to a STORICO
        /// by matching column names to properties. Returns an empty list when Crea_Database_
        /// returns false.
        /// </summary>
        public static List<STORICO> Query_Ricerca_Storico(string squery)
        {

            List<STORICO> xClienti = new List<STORICO>();

            // Same path as Inizializza_DB. Both open PelvoVo2.sql in the Personal folder.
            string sdir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string sfile = Path.Combine(sdir, "PelvoVo2.sql");
            if (Crea_Database_())
            {
                // In sqlite-net the second argument is storeDateTimeAsTicks. true matches the
                // default used by Inizializza_DB, so DateTime values are read the same way they
                // were written.
                var db = new SQLiteConnection(sfile, true);
                // squery is used as literal SQL with no parameters, so any values must already be
                // embedded in the text.
                xClienti = db.Query<STORICO>(squery);
                db.Close();
                db.Dispose();
            }

            return xClienti;
        }




        /// <summary>
        /// Ensures the TEMP_Testata_Ordine table exists in the local database. Any exception from
        /// opening the file or creating the table reaches the caller.
        /// </summary>
        public static bool Inizializza_DB()
        {
            string sdir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string sfile = Path.Combine(sdir, "PelvoVo2.sql");
            SQLiteConnection iConn = null;

            // Unlike Query_Ricerca_Storico, this does not check Crea_Database_ first. The
            // sqlite-net constructor creates the file if it does not exist.
            iConn = new SQLiteConnection(sfile);
            // sqlite-net creates the table if it is missing and adds any columns the class has
            // that the table lacks. Existing rows are kept.
            iConn.CreateTable<TEMP_Testata_Ordine>();
            iConn.Close();
            iConn.Dispose();

            // Always true when the calls above complete; failures surface as exceptions rather
            // than as false.
            return true;
        }



    }
}
