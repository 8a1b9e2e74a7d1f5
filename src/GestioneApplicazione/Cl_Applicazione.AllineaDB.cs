/*
 * Upgrades the local SQLite database in place. It reads the schema level stored in
 * PARAMETRI.VERSIONEDB, then walks a fixed ladder of upgrade blocks in ascending order, running
 * each block whose threshold is above the level read at the start. Every statement goes through
 * the one shared mycommand object, so each step overwrites CommandText before it executes. Blocks
 * add columns with ALTER TABLE or create tables, and most end by writing their own level back to
 * VERSIONEDB so that a later call skips them. Errors from columns or tables that already exist are
 * caught and swallowed, so the climb continues.
 */
using System;
using Android.Content;
using Android.Hardware.Camera2;
using Android.OS;
using Mono.Data.Sqlite;
using static IxteNia.DefinizioneTipi.Costanti;
using static IxteNia.GestioneApplicazione.Cl_Applicazione;
using static IxteNia.MyDatabase;
using static IxteNia.MyFunzioni;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {
        /// <summary>
        /// Runs the whole upgrade and returns nothing, so the only visible result is the schema
        /// left behind and the value now in VERSIONEDB. Nothing runs unless Crea_Database() returns
        /// true and a connection is available. Most statements sit inside try/catch blocks that
        /// ignore the exception. Many level writes from the level-20 block onward sit outside any
        /// try, so an exception there leaves this method and the remaining blocks wait for the next
        /// call.
        /// </summary>
        static public void Allinea_DB()
        {
            //tengo versione DB
            int VersioneDB = 0;

            //inserisco nuovo campo versioneDB nella tabella parametri 
            string strVersioneDB = "";

            //POSSO CREARE IL DB SOLO SE NON ESISTE UN'ATTIVITà GIà IN CORSO
            if (Crea_Database())
            {
                // GetConnection() is expected to fill the shared conn. If conn is still null
                // afterwards, the whole upgrade is skipped and the stored level is left as it was.
                // The statements below run through mycommand rather than conn, so they depend on
                // that command being usable once this call has returned.
                GetConnection();
                if (conn != null)
                {
                    // The query has no WHERE clause and only the first row is read, so PARAMETRI
                    // is treated as a one-row settings table. Every UPDATE PARAMETRI below also
                    // lacks a WHERE clause and changes all rows, which keeps any extra rows in
                    // step with the first.
                    mycommand.CommandText = "SELECT VERSIONEDB from parametri";

                    // Starts as null so that the null-conditional Close further down does nothing
                    // when ExecuteReader throws before a reader is assigned.
                    SqliteDataReader mydataread = null;

                    try
                    {
                        // On a database created before VERSIONEDB existed, the SELECT fails
                        // because the column is unknown. The catch absorbs this, strVersioneDB
                        // stays empty and the level is taken as 0, which sends control into the
                        // baseline block. If PARAMETRI has no rows, Read() returns false and the
                        // result is the same.
                        mydataread = mycommand.ExecuteReader();
                        if (mydataread.Read())
                        {
                            // A NULL stored level comes back as DBNull.Value, and its ToString()
                            // gives an empty string. It is then handled exactly like a missing
                            // row: the level is 0 and the baseline block runs.
                            strVersioneDB = mydataread["VERSIONEDB"].ToString();
                        }
                    }
                    catch (Exception pr)
                    {
                        string TESTO = pr.Message;
                    }

                    // Closes the reader before any ALTER or CREATE is issued. This leaves no
                    // SELECT pending on the shared connection while the schema changes run. The
                    // call does nothing if the reader was never created.
                    mydataread?.Close();

                    if (strVersioneDB != "" && strVersioneDB != null)
                    {
                        // Turns the text level into the snapshot that every block condition
                        // compares against. For example, "45" becomes 45. The snapshot is never
                        // updated afterwards, so one call runs every block above the starting
                        // level: a stored 45 runs the blocks for 46, 50, 51 and so on up to 80.
                        // This conversion is outside any try, so a non-numeric value throws
                        // FormatException and a value above 32767 throws OverflowException,
                        // leaving the method before any block runs.
                        VersioneDB = Convert.ToInt16(strVersioneDB);
                    }
                    // Baseline block for a database with no usable level. It creates the
                    // VERSIONEDB column itself, adds a list of settings columns and writes their
                    // starting values, then records level 1. The snapshot is still 0 afterwards,
                    // so every later block also runs in the same call. A fresh database therefore
                    // climbs from nothing to 80 in a single pass.
                    if (VersioneDB <= 0)
                    {
                        // SQLite does not enforce declared lengths, so this nvarchar(1) column can
                        // later hold two-digit levels such as '80' without truncation. If the
                        // column already exists the ALTER throws and the empty catch ignores the
                        // error.
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD versionedb nvarchar(1) default '0' ";
                        try { mycommand.ExecuteNonQuery(); } catch { }
                        // Each definition is appended verbatim after ADD, keeping its type and
                        // default text. Each one runs in its own try, so a column that already
                        // exists skips only itself and the rest of the list is still applied. The
                        // VERSIONEDB entry names the column added just above: SQLite column names
                        // are case-insensitive, so that ALTER throws and is ignored.
                        foreach (string colonna in new string[] { "ABBUONO nvarchar(1) default 'N'",
                            "SCEGLIORDINITRASM bit default '0'",
                            "DISTINTAOBBL bit default '0'",
                            "VERSIONEDB nvarchar(1)",
                            "POSISCQTA numeric(3,0) default 5", "giorni_sblocco numeric(3,0) default 0",
                            "visualizzareparto bit default '1'",
                            "CODICE_AZIENDA nvarchar(14) default ''",
                            "ESCLUDI_SCONTOPAGAMENTO bit default '0'",
                            "VISUALIZZA_TRE_LIVELLI bit default '0'",
                            "VISUALIZZA4RITIRI bit default '0'",
                            "CANCELLA_CORRISPETTIVO bit default '0'",
                            "ABILITA_RESO bit default '0'",
                            "CODICE_AZIENDA_TERMINALI nchar(30) default ''",
                            "INVIA_LOGO bit default '0'",
                            "GestioneFido_Particolare bit default '0'",
                            "GESTIONE_BLU bit default '0'" })
                        {
                            // SQLite's ALTER TABLE ADD takes a single column per statement. That
                            // is why the list is looped over, one command per column, instead of
                            // being sent as one statement.
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD " + colonna;
                            try { mycommand.ExecuteNonQuery(); } catch { }
                        }
                        // Writes starting values into every PARAMETRI row, overwriting whatever
                        // those rows already held, and sets VERSIONEDB to '1' as well. The
                        // statement only succeeds if every named column exists. If any of them is
                        // missing, this UPDATE throws, the exception is ignored, and none of these
                        // values are written.
                        mycommand.CommandText = "UPDATE PARAMETRI " +
                            " SET ABBUONO = 'N'," +
                            " SCEGLIORDINITRASM = '0'," +
                            " DISTINTAOBBL = '0'," +
                            " VERSIONEDB ='1'," +
                            " POSISCQTA = 5 ,giorni_sblocco = 0" +
                            ", visualizzareparto ='1'," +
                            " CODICE_AZIENDA = ''," +
                            "ESCLUDI_SCONTOPAGAMENTO ='0'," +
                            " VISUALIZZA_TRE_LIVELLI = '0'," +
                            " VISUALIZZA4RITIRI = '0'," +
                            "CANCELLA_CORRISPETTIVO = '0'," +
                            "ABILITA_RESO = '0'," +
                            " CODICE_AZIENDA_TERMINALI = ''," +
                            " INVIA_LOGO = '0'," +
                            "GestioneFido_Particolare = '0', " +
                            "GESTIONE_BLU = '0'";
                        try { mycommand.ExecuteNonQuery(); } catch { }
                        // Records level 1 on its own, so the level is written even when the
                        // combined UPDATE above failed because of a missing column.
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='1'";

                        try { mycommand.ExecuteNonQuery(); }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                    }
                    // Shows the shape most blocks follow: a schema change wrapped in a try, then
                    // the level write. Here the two are in separate tries, so level 2 is recorded
                    // even when IMPORTOMINIMO already exists and its ALTER throws.
                    if (VersioneDB < 2)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD IMPORTOMINIMO numeric(11,3) default 0 ";
                        try { mycommand.ExecuteNonQuery(); } catch { }
                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='2'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Same shape as the level-2 block. USE_SSL has its own try, so a column that
                    // is already present does not stop level 3 from being written.
                    if (VersioneDB < 3)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD USE_SSL bit default '0' ";
                        try { mycommand.ExecuteNonQuery(); } catch { }
                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='3'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Here the ALTER and the level write share one try. If
                    // Data_Aggiornamento_Catalogo already exists, the ALTER throws and 4 is not
                    // written by this block. Any later block that succeeds writes its own higher
                    // level, though, so the stored value still moves past 4.
                    if (VersioneDB < 4)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD Data_Aggiornamento_Catalogo date ";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='4'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Uses the same combined try as the level-4 block. AbilitaCatalogo is declared
                    // without a default, so existing PARAMETRI rows read NULL in it until
                    // something writes a value.
                    if (VersioneDB < 5)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD AbilitaCatalogo bit ";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='5'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Creates the margin table with one row per Codicemacro, which is the primary
                    // key. In SQLite, CREATE TABLE on a table that already exists throws, so when
                    // the table is already present the level write in the same try is skipped.
                    if (VersioneDB < 6)
                    {
                        mycommand.CommandText = "CREATE TABLE REPARTIMARGINI (Codicemacro  varchar(6), " +
                                                "                             margine_minimo numeric(8,4)   ,PRIMARY KEY (Codicemacro) )";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='6'";
                            mycommand.ExecuteNonQuery();
                        }
                        // tabella gia esistente
                        catch { }
                    }
                    // No block exists for level 7, so a database stored at 6 or 7 enters here.
                    // CodiceMacro is added to the live, _Sto and TEMP_ order-line tables, keeping
                    // the three variants column-compatible. Solo_un_Livello has no default and
                    // reads NULL on existing rows.
                    if (VersioneDB < 8)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD Solo_un_Livello bit ";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        // Each ALTER has its own try, so a column already present in one table
                        // does not stop it from being added to the other two.
                        mycommand.CommandText = " ALTER TABLE Righe_Ordini ADD  CodiceMacro varchar(3)";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = " ALTER TABLE Righe_Ordini_Sto ADD  CodiceMacro varchar(3)";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = " ALTER TABLE TEMP_Righe_Ordini ADD  CodiceMacro varchar(3)";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        // CodiceMacro was added without a default, so rows that existed before
                        // hold NULL. These UPDATEs set it to an empty string on every row of each
                        // table, so old lines no longer hold NULL.
                        mycommand.CommandText = " UPDATE  Righe_Ordini set  CodiceMacro =''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = " UPDATE  Righe_Ordini_Sto set  CodiceMacro =''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        // Level 8 is written only if the TEMP_ UPDATE succeeds, because both
                        // statements share this try.
                        mycommand.CommandText = " UPDATE  TEMP_Righe_Ordini set  CodiceMacro =''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='8'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // No block exists for level 9. The two margin settings are added in separate
                    // tries. GESTIONE_MARGINI is then reset to '0' on every row, and level 10 is
                    // recorded in the same try as that reset.
                    if (VersioneDB < 10)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD GESTIONE_MARGINI bit default '0'";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD Blocca_sotto_margine nchar(1) default ''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE  PARAMETRI set  GESTIONE_MARGINI ='0'";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='10'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Adds one flag that defaults to '0'. The column add and the level write share
                    // a try, so level 11 is recorded only when the column is new.
                    if (VersioneDB < 11)
                    {
                        mycommand.CommandText = "ALTER TABLE PARAMETRI ADD Abilita_cliente_Nuovo bit default '0'";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='11'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Adds two one-character status columns to the customer master. Only the
                    // second ALTER shares its try with the level write, so recording level 12
                    // depends on Stato2 being new and not on Stato.
                    if (VersioneDB < 12)
                    {
                        mycommand.CommandText = "ALTER TABLE Anagraficaclienti ADD Stato varchar(1) default ''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "ALTER TABLE Anagraficaclienti ADD Stato2 varchar(1) default ''";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='12'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Existing rows get 0 in ProgressivoCliente through the column default. The
                    // level write again depends on the column being newly added.
                    if (VersioneDB < 13)
                    {
                        mycommand.CommandText = "ALTER TABLE Parametri ADD ProgressivoCliente int  default 0";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='13'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // RepartiMargini is the table created as REPARTIMARGINI in the level-6 block;
                    // SQLite table names are case-insensitive, so both spellings refer to it. Both
                    // exclusion flags default to 'N'. Level 14 depends only on the second ALTER
                    // succeeding.
                    if (VersioneDB < 14)
                    {
                        mycommand.CommandText = "ALTER TABLE RepartiMargini ADD ESCLUDI_VISUALIZZAZIONE_RIGA nchar(1)  default 'N'";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "ALTER TABLE RepartiMargini ADD ESCLUDI_CALCOLO nchar(1)  default 'N'";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='14'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Sets both exclusion flags to 'N' on every margin row, then records level 15.
                    // Every step shares one try, so if either column is missing, the first failing
                    // UPDATE skips everything after it, including the level write.
                    if (VersioneDB < 15)
                    {

                        try
                        {
                            mycommand.CommandText = "UPDATE RepartiMargini SET  ESCLUDI_VISUALIZZAZIONE_RIGA = 'N'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE RepartiMargini SET  ESCLUDI_CALCOLO = 'N'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='15'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='15'";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                    }
                    // BLOCCACLI is declared without a default, so existing rows hold NULL in it
                    // after this block. The level write shares the try and is skipped when the
                    // column already exists.
                    if (VersioneDB < 16)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD BLOCCACLI nchar(1)   ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='16'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Every statement shares one try. The first one that throws skips all the
                    // rest, including the level-17 write, and the next block that succeeds raises
                    // the stored level past 17.
                    if (VersioneDB < 17)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD CONTROLLAIMPORTOMINIMO bit default '0'   ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD IMPORTOMINIMO nueric(9,4) default 0  ";
                            mycommand.ExecuteNonQuery(); mycommand.CommandText = "UPDATE PARAMETRI set IMPORTOMINIMO =0,  CONTROLLAIMPORTOMINIMO ='0'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='17'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Each statement has its own try. Columns that already exist are tolerated,
                    // and level 18 is written whatever happened to the ALTERs, provided that the
                    // final UPDATE itself succeeds.
                    if (VersioneDB < 18)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD GIORNI_TOLLERANZA_FIDO numeric(5,0) default 0   ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD ATTIVA_GESTIONE_CONTROLLO_FIDI bit default 0  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            // Both settings are reset by a single UPDATE. If either column is
                            // missing, the whole statement fails and neither value is reset.
                            mycommand.CommandText = "UPDATE PARAMETRI set GIORNI_TOLLERANZA_FIDO =0,  ATTIVA_GESTIONE_CONTROLLO_FIDI ='0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='18'";
                            mycommand.ExecuteNonQuery();
                        }
                        // gia eseguito
                        catch { }
                    }
                    // Adds the Bloccato flag to the order header in its live, _Sto and TEMP_
                    // variants, then blanks it on existing rows. Every statement has its own try,
                    // so the level-19 write is reached even when some tables already have the
                    // column.
                    if (VersioneDB < 19)
                    {

                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine ADD Bloccato nvarchar(1) default ''  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_sto ADD Bloccato nvarchar(1) default ''  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine ADD Bloccato nvarchar(1) default ''  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }

                        // The '' default already covers rows that existed when the column was
                        // added. These UPDATEs also blank any non-empty Bloccato value already
                        // present, on every row of each header table.
                        try
                        {
                            mycommand.CommandText = "UPDATE Testata_Ordine set Bloccato  =''";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        try
                        {
                            mycommand.CommandText = "UPDATE Testata_Ordine_sto set Bloccato  =''";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        try
                        {
                            mycommand.CommandText = "UPDATE TEMP_Testata_Ordine set Bloccato  =''";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        // The level write is wrapped as well, so a failure here is swallowed. The
                        // block is then tried again on the next call, because the stored level
                        // stays below 19.
                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='19'";
                            mycommand.ExecuteNonQuery();
                        }
                        // gia eseguito
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                    }
                    // ATTIVA_GESTIONE_CONTROLLO_FIDI is also added in the level-18 block. When it
                    // already exists, the ALTER throws inside its own try and the reset UPDATE
                    // that follows still runs. This level write is one of many from here on that
                    // sit outside any try.
                    if (VersioneDB < 20)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD ATTIVA_GESTIONE_CONTROLLO_FIDI bit default 0  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }

                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI set ATTIVA_GESTIONE_CONTROLLO_FIDI ='0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        // Unprotected level write. If this UPDATE throws, the exception propagates
                        // out of Allinea_DB and the remaining blocks are skipped until the next
                        // call.
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='20'";
                        mycommand.ExecuteNonQuery();
                    }
                    // StampaOrdine is added with default 0 and then zeroed on every row, each step
                    // in its own try. The level-21 write below is reached either way.
                    if (VersioneDB < 21)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add StampaOrdine numeric(3,0) default 0";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }

                        try
                        {
                            mycommand.CommandText = "UPDATE PARAMETRI SET StampaOrdine =0  ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='21'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Creates the photo table, keyed by an article code of up to 15 characters and
                    // holding two path columns of up to 500 characters. If the table exists, the
                    // CREATE throws and is ignored, and level 22 is still written outside the try.
                    if (VersioneDB < 22)
                    {
                        try
                        {
                            mycommand.CommandText = "CREATE TABLE FOTO_ARTICOLI (Codice  varchar(15) PRIMARY KEY NOT NULL , Foto1 varchar(500)   ,  Foto2 varchar(500)  )";
                            mycommand.ExecuteNonQuery();
                        }
                        // tabella gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='22'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds a display flag that defaults to '0'. The level is recorded outside the
                    // try, so it advances even when the column already exists.
                    if (VersioneDB < 23)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Visualizzasottoreparto bit default '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='23'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Societa holds up to 300 characters and defaults to an empty string on
                    // existing rows; level 24 is written regardless of the ALTER outcome.
                    if (VersioneDB < 24)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Societa varchar(300) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='24'";
                        mycommand.ExecuteNonQuery();
                    }
                    // The ALTER and UPDATE share one try. When the column already exists, the
                    // UPDATE is skipped, so existing Borsellinomerce values are kept instead of
                    // being reset to '0'.
                    if (VersioneDB < 25)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Borsellinomerce bit default '0'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI set Borsellinomerce = '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='25'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Three limit settings, each in its own try that holds its ALTER and its reset
                    // UPDATE. Each pair succeeds or is skipped independently, and level 26 is
                    // written afterwards outside the tries.
                    if (VersioneDB < 26)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Max_Corrispettivo numeric(11,4) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI set Max_Corrispettivo = 0";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Gestione_Limiti_OmaCorrispettivo bit default '0'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI set Gestione_Limiti_OmaCorrispettivo = '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Gestione_Limiti_Corrispettivo bit default '0'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI set Gestione_Limiti_Corrispettivo = '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }


                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='26'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds a customer-name column of up to 150 characters to STATISTICHE and
                    // blanks it on every row. The level write shares the try, so level 27 is
                    // recorded only when the column was new.
                    if (VersioneDB < 27)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE STATISTICHE Add Nome_Cliente varchar(150) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE STATISTICHE SET Nome_Cliente=''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='27'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }   
                    }
                    // Creates the questionnaire schema: header, question detail, pages, question
                    // types, answer options and client coordinates. Every CREATE shares one try
                    // with the level-28 write, so the first table that already exists stops all
                    // later CREATEs and the level write.
                    if (VersioneDB < 28)
                    {
                        try
                        {
                            // Keyed by CODICE alone, so each code identifies exactly one header
                            // row. DESCRIZIONE is NOT NULL, so inserts must supply it.
                            mycommand.CommandText = " CREATE TABLE TESTATA_QUESTIONARIO" +
                                "(CODICE INT NOT NULL, " +
                                " DESCRIZIONE varchar(100) NOT NULL  " +
                                ",  VALIDITADAL  date" +
                                ",  VALIDITAAL date" +
                                ", ATTIVOCLIENTI varchar(1) " +
                                ",ATTIVOPROSPECT varchar(1)" +
                                ", OBBLIGATORIOCLIENTI varchar(1) " +
                                ", OBBLIGATORIOPROSPECT  varchar(1)  " +
                                ", RESPONSABILE varchar(100) " +
                                ", CLIENTIPERIODICITA int ," +
                                "  PROSPECTPERIODICITA int," +
                                " GEOREFERENZIAZIONE  varchar(1) ," +
                                " PRIMARY KEY (CODICE ))";
                            mycommand.ExecuteNonQuery();

                            // Questions are keyed by questionnaire plus question code, so a
                            // question code only needs to be unique within its questionnaire.
                            // DESCRIZIONE is required, and NOTA allows up to 512 characters.
                            mycommand.CommandText = " CREATE TABLE DETTAGLIO_QUESTIONARIO" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICEDOMANDA INT NOT NULL " +
                                                    ", CODICEPAGINA INT " +
                                                    ", POSIZIONE INT" +
                                                    ",CODICETIPODOMANDA varchar(10) " +
                                                    ", OBBLIGATORIO varchar(1) " +
                                                    ",  DESCRIZIONE varchar(100) NOT NULL     " +
                                                    ",    NOTA varchar(512) " +
                                                    ",SALTA_A_DOMANDA INT    " +
                                                    ", PRIMARY KEY (CODICEQUESTIONARIO ,CODICEDOMANDA))";
                            mycommand.ExecuteNonQuery();

                            // Pages are keyed per questionnaire in the same way, by
                            // CODICEQUESTIONARIO plus CODICEPAGINA.
                            mycommand.CommandText = " CREATE TABLE PAGINE" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    " CODICEPAGINA INT NOT NULL ," +
                                                    "   DESCRIZIONE varchar(100)   " +
                                                    ",  PRIMARY KEY (CODICEQUESTIONARIO ,CODICEPAGINA))";

                            mycommand.ExecuteNonQuery();

                            // Question types are keyed by questionnaire plus a text code of up to
                            // 10 characters. The file-name columns hold up to 100 characters each.
                            mycommand.CommandText = " CREATE TABLE TIPOLOGIA_DOMANDA" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICETIPODOMANDA varchar(10) not null, " +
                                                    "TIPOLOGIA varchar(1) , " +
                                                    "CODICETABELLARISPOSTE varchar(10)  , " +
                                                    "PESO numeric(5,3)," +
                                                    "NOMEPDF varchar(100) , " +
                                                    "  NOMEIMMAGINE1 varchar(100)   " +
                                                    ",   NOMEIMMAGINE2 varchar(100)" +
                                                    ",  NOMEFILMATO varchar(100)    " +
                                                    " , PRIMARY KEY (CODICEQUESTIONARIO " +
                                                    " , CODICETIPODOMANDA ))";
                            mycommand.ExecuteNonQuery();

                            // Answer options use a three-part key, so one CODICERISPOSTADOMANDA
                            // within a questionnaire can list several entries that differ only in
                            // POSIZIONE.
                            mycommand.CommandText = " CREATE TABLE RISPOSTE_DOMANDA" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICERISPOSTADOMANDA varchar(10) not null, " +
                                                    "POSIZIONE INT NOT NULL  , " +
                                                    "PESO numeric(5,3)," +
                                                    "MULTISELEZIONE varchar(1) , " +
                                                    "  DESCRIZIONE varchar(100)   " +
                                                    ",   NEXTACTION varchar(100)" +
                                                    ",  ATTIVANEXTACTION varchar(1)" +
                                                    ", ULTIMARILEVAZIONE varchar(1)    " +
                                                    " , PRIMARY KEY (CODICEQUESTIONARIO   " +
                                                    " , CODICERISPOSTADOMANDA " +
                                                    " , POSIZIONE ))";
                            mycommand.ExecuteNonQuery();

                            // Keyed by Cliente alone, so the table holds at most one row, and
                            // therefore one coordinate pair, per client.
                            mycommand.CommandText = "CREATE TABLE GEOREFERENZIA ( " +
                                                    "Cliente varchar(10), " +
                                                    "coord_x numeric(19,8)," +
                                                    " coord_y numeric(19,8)" +
                                                    ", Flagtipo nchar(1)" +
                                                    ", data_registrazione date , " +
                                                    "  PRIMARY KEY (  Cliente   )   )";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='28'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Creates the table of recorded answers, then issues CREATE statements for
                    // questionnaire tables that the level-28 block also creates. All of these
                    // share one try with the level-29 write, so the first CREATE that throws stops
                    // the rest.
                    if (VersioneDB < 29)
                    {
                        try
                        {

                            // Each answer row is keyed by client, registration date,
                            // questionnaire, answer code and position. A client's answers to one
                            // questionnaire are therefore kept separately for each registration
                            // date. Nomecli defaults to an empty string.
                            mycommand.CommandText = " CREATE TABLE RISPOSTE_Questionari" +
                                                    "(CLIENTE varchar(10) NOT NULL, " +
                                                    "data_registrazione date NOT NULL " +
                                                    ",CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICERISPOSTADOMANDA varchar(10) not null, " +
                                                    "POSIZIONE INT NOT NULL , " +
                                                    "CODICETABELLARISPOSTE varchar(10)  , " +
                                                    "TIPO varchar(1), " +
                                                    "RISPOSTA_STRINGA VARCHAR(100)," +
                                                    "RISPOSTA_BOOLEAN BIT," +
                                                    "RISPOSTA_NUMERICA numeric(8,4)," +
                                                    "PESO_RISPOSTA numeric(8,4), " +
                                                    "PESO_DOMANDA numeric(8,4) ," +
                                                    "HARISPOSTO varchar(1) , " +
                                                    "confermata bit  " +
                                                    ",NEXTACTION varchar(256) " +
                                                    ",TRASMESSA varchar(1), " +
                                                    "CODICEQUESTIONARIO_OLD INT, " +
                                                    "PUNTEGGIO_TESTATA numeric(7,3), " +
                                                    "Nomecli varchar(100) default '', " +
                                                    " PRIMARY KEY (CLIENTE, Data_Registrazione " +
                                                    ",CODICEQUESTIONARIO    " +
                                                    ", CODICERISPOSTADOMANDA  , POSIZIONE ))";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = " CREATE TABLE DETTAGLIO_QUESTIONARIO" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICEDOMANDA INT NOT NULL " +
                                                    ", CODICEPAGINA INT " +
                                                    ", POSIZIONE INT" +
                                                    ",CODICETIPODOMANDA varchar(10) " +
                                                    ", OBBLIGATORIO varchar(1) " +
                                                    ",  DESCRIZIONE varchar(100) NOT NULL     " +
                                                    ",    NOTA varchar(512) " +
                                                    ",SALTA_A_DOMANDA INT    " +
                                                    ", PRIMARY KEY (CODICEQUESTIONARIO ,CODICEDOMANDA))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " CREATE TABLE PAGINE" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    " CODICEPAGINA INT NOT NULL ," +
                                                    "   DESCRIZIONE varchar(100)   " +
                                                    ",  PRIMARY KEY (CODICEQUESTIONARIO ,CODICEPAGINA))";

                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " CREATE TABLE TIPOLOGIA_DOMANDA" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICETIPODOMANDA varchar(10) not null, " +
                                                    "TIPOLOGIA varchar(1) , " +
                                                    "CODICETABELLARISPOSTE varchar(10)  , " +
                                                    "PESO numeric(5,3)," +
                                                    "NOMEPDF varchar(100) , " +
                                                    "  NOMEIMMAGINE1 varchar(100)   " +
                                                    ",   NOMEIMMAGINE2 varchar(100)" +
                                                    ",  NOMEFILMATO varchar(100)    " +
                                                    " , PRIMARY KEY (CODICEQUESTIONARIO " +
                                                    " , CODICETIPODOMANDA ))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " CREATE TABLE RISPOSTE_DOMANDA" +
                                                    "(CODICEQUESTIONARIO INT NOT NULL, " +
                                                    "CODICERISPOSTADOMANDA varchar(10) not null, " +
                                                    "POSIZIONE INT NOT NULL  , " +
                                                    "PESO numeric(5,3)," +
                                                    "MULTISELEZIONE varchar(1) , " +
                                                    "  DESCRIZIONE varchar(100)   " +
                                                    ",   NEXTACTION varchar(100)" +
                                                    ",  ATTIVANEXTACTION varchar(1)" +
                                                    ", ULTIMARILEVAZIONE varchar(1)    " +
                                                    " , PRIMARY KEY (CODICEQUESTIONARIO   " +
                                                    " , CODICERISPOSTADOMANDA " +
                                                    " , POSIZIONE ))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "CREATE TABLE GEOREFERENZIA ( " +
                                                    "Cliente varchar(10), " +
                                                    "coord_x numeric(19,8)," +
                                                    " coord_y numeric(19,8)" +
                                                    ", Flagtipo nchar(1)," +
                                                    " data_registrazione date , " +
                                                    "  PRIMARY KEY (  Cliente   )   )";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='29'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Creates the score-colour bands and the two customer classification tables.
                    // All three share one try with the level-30 write.
                    if (VersioneDB < 30)
                    {
                        try
                        {

                            // Each band is keyed by questionnaire plus CodiceColoreValore.
                            // DaValore and AValore hold numeric(7,3) values, and CodiceColore is
                            // an integer outside the key.
                            mycommand.CommandText = " CREATE TABLE COLORE_PUNTEGGI" +
                                                    "(CODICEQUESTIONARIO int NOT NULL, " +
                                                    "CodiceColoreValore int NOT NULL " +
                                                    ",CodiceColore INT " +
                                                    ", DaValore numeric(7,3)  " +
                                                    ", AValore numeric(7,3)    " +
                                                    ", PRIMARY KEY (CODICEQUESTIONARIO, " +
                                                    "CodiceColoreValore    ))";
                            mycommand.ExecuteNonQuery();

                            //CLASSIFICAZIONI 

                            mycommand.CommandText = " CREATE TABLE Classificazioniclienti" +
                                                    "(Codice_classificazione  varchar(4) PRIMARY KEY NOT NULL,"
                                                    + "Descrizione varchar(100) default '' " +
                                                    ", Obbligatorio varchar(1) default '1' "
                                                    + ")";


                            mycommand.ExecuteNonQuery();

                            // Link table keyed by client plus classification code, so a client can
                            // carry several classifications but each one only once. TIPO defaults
                            // to an empty string.
                            mycommand.CommandText = " CREATE TABLE ClientiClassificazione" +
                                                    "(Codice_cliente varchar(10)," +
                                                    "Codice_classificazione  varchar(4) ," +
                                                    "TIPO varchar(1) default '', " +
                                                    "PRIMARY KEY (Codice_cliente,Codice_classificazione  " +
                                                    " )  )";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='30'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Adds TipoAnagrafica and Cessato to the customer master. The four statements
                    // and the level write share one try, so an existing TipoAnagrafica column
                    // skips everything else in the block.
                    if (VersioneDB < 31)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add TipoAnagrafica varchar(1) default 'D'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "Update AnagraficaClienti  set TipoAnagrafica='D'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add Cessato varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "Update AnagraficaClienti  set TipoAnagrafica=''";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='31'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }
                    }
                    // Adds coordinate columns defaulting to 0 to the live, TEMP_ and _Sto order
                    // headers, and zeroes them. Everything shares one try, so if the live table
                    // already has coord_x, the TEMP_ and _Sto tables are not touched by this block
                    // and level 32 is not written here.
                    if (VersioneDB < 32)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add coord_x numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add coord_y numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE Testata_Ordine SET coord_x=0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE Testata_Ordine SET coord_y=0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add coord_x numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add coord_y numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE TEMP_Testata_Ordine SET coord_x=0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE TEMP_Testata_Ordine SET coord_y=0";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add coord_x numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add coord_y numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE Testata_Ordine_Sto SET coord_x=0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE Testata_Ordine_Sto SET coord_y=0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='32'";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonna gia esistente
                        catch { }

                    }
                    // No block exists for level 33. Two coordinate pairs are added to the customer
                    // master, each pair in its own try, so an existing first pair does not block
                    // the second. The level-34 write sits outside both tries.
                    if (VersioneDB < 34)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add coord_x numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add coord_y numeric(19,8)  default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE AnagraficaClienti SET coord_x=0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE AnagraficaClienti SET coord_y=0";
                            mycommand.ExecuteNonQuery();


                        }
                        // colonna gia esistente
                        catch { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add Coord_GPS_X numeric(19,8) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add Coord_GPS_Y numeric(19,8)  default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "UPDATE AnagraficaClienti SET Coord_GPS_X=0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE AnagraficaClienti SET Coord_GPS_Y=0";
                            mycommand.ExecuteNonQuery();


                        }
                        // colonna gia esistente
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='34'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Creates the terminal table, seeds its first row and creates the stock table,
                    // all within one try. A failure at any point skips what follows it, but level
                    // 35 is still written outside the try.
                    if (VersioneDB < 35)
                    {
                        try
                        {
                            // Keyed by a three-character CODICE, so each terminal code has one
                            // row. The row holds series codes (Sezionale_*), counters (Numero_*,
                            // Ultimo*), enable flags (Abilita_*), dates, and text settings such as
                            // PortaCOM and Nome_Logo.
                            mycommand.CommandText = " CREATE TABLE TERMINALTENTATA (CODICE  varchar(3) PRIMARY KEY NOT NULL  , STATO VARCHAR(1),DATA_INIZIO Datetime, DATA_FINE Datetime, KM_INIZ int, KM_FIN int, Abilita_Tentata_Vendita bit, Abilita_Ciclo_Vendita bit, Abilita_Annulla_Doc bit , Sezionale_DDT nvarchar(10) , Sezionale_FAT nvarchar(10) , Sezionale_Reso_Cliente nvarchar(10) , Sezionale_Reso_Magazzino nvarchar(10) , Sezionale_XE nvarchar(10) , Sezionale_CAR nvarchar(10) , Sezionale_FATDiff nvarchar(10) , Sezionale_NC nvarchar(10) ,Numero_DDT int , Numero_FAT int, Numero_Reso_Cliente int, Numero_Reso_Mag int , Numero_XE int, Numero_CAR int, NumeroFattDiff int , NumeroNC int, Blocca_La_Giacenza bit , Abilita_Reso_Clienti bit, Abilita_Reso_Mag bit , Abilita_XE bit ,Abilita_CAR bit, Abilita_Lotti bit, Abilita_Inventario bit, Password_Reso_Mag nvarchar(40), Password_Inventario nvarchar(40), Richiedi_KM bit, PortaCOM nvarchar(10), Copie_Stampa_Doc int, Stampa_Codice bit, Stampa_Saldo_Cliente bit, Richiedi_Colli bit, Nome_Logo nvarchar(30), BloccaGiac bit, Data_Ciclo_Inizio date,Data_Ciclo_Fine date,PrevenditaDiretta bit, Orainizio date, Orafine date,Anno nvarchar(4) , Sezionale_COR varchar(3), UltimoCorrisp int, Sezionale_CAR_U varchar(3) , UltimoCar_U int , Sezionale_CARICO_CAMION varchar(3) , UltimoCar_Camion int , Sezionale_TPGIRO3 varchar(3) ,UltimoGIRO3 int)";
                            mycommand.ExecuteNonQuery();

                            // Clears the shared command's parameter list before binding, so that
                            // only the two parameters added here go with the INSERT.
                            mycommand.Parameters.Clear();
                            mycommand.Parameters.AddWithValue("@Terminale", Codice_terminale);
                            // DateTime.MinValue formatted with "dd/MM/yyyy HH:mm" gives 01/01/0001
                            // 00:00 under a culture whose date separator is '/'. The value is
                            // bound as a string for both DATA_INIZIO and DATA_FINE.
                            mycommand.Parameters.AddWithValue("@DataMin", DateTime.MinValue.ToString("dd/MM/yyyy HH:mm"));
                            // The 26 listed columns match 26 values. @Terminale fills CODICE and
                            // the seven series codes; '0' fills the seven counters and STATO;
                            // @DataMin fills both dates; and the last eight values alternate
                            // @Terminale and 0 for the later series codes and their counters. The
                            // row is inserted only when the CREATE above succeeded, so a table
                            // that already exists is never seeded again.
                            mycommand.CommandText = "INSERT INTO TERMINALTENTATA (CODICE,SEZIONALE_DDT,SEZIONALE_FAT,SEZIONALE_RESO_CLIENTE,SEZIONALE_RESO_Magazzino,Sezionale_XE,Sezionale_CAR,Sezionale_NC,Numero_DDT,Numero_FAT,Numero_Reso_Cliente,Numero_Reso_Mag,Numero_XE,Numero_CAR,NumeroNC,STATO,DATA_INIZIO,DATA_FINE " +
                                                    ",  Sezionale_COR " +
                                                    "  , UltimoCorrisp " +
                                                    "  , Sezionale_CAR_U " +
                                                    "  , UltimoCar_U " +
                                                    "  , Sezionale_CARICO_CAMION " +
                                                    "  , UltimoCar_Camion " +
                                                    "  , Sezionale_TPGIRO3 " +
                                                    "  ,UltimoGIRO3 " +
                                                    ") VALUES(" +
                                "@Terminale ,@Terminale ,@Terminale,@Terminale, @Terminale,@Terminale , @Terminale , @Terminale , '0', '0','0','0','0','0','0','0' , @DataMin , @DataMin" +
                                " , @Terminale  " +
                                ",0 " +
                                " ,@Terminale  " +
                                " , 0 " +
                                " , @Terminale   " +
                                " , 0  " +
                                " , @Terminale "
                                + ",0)";

                            // The finally clears the parameters whether or not the INSERT
                            // succeeds, so later statements on the shared command never carry
                            // @Terminale or @DataMin. An INSERT failure still propagates to the
                            // outer catch, which skips the stock-table CREATE.
                            try
                            {
                                mycommand.ExecuteNonQuery();
                            }
                            finally
                            {
                                mycommand.Parameters.Clear();
                            }

                            // Stock rows are keyed by product, lot and expiry, so each lot and
                            // expiry pair of a product has one row. The row holds several groups
                            // of quantity, description and one-character code columns.
                            mycommand.CommandText = " CREATE TABLE GIACENZETENTATA (CODICEPRODOTTO nvarchar(30), LOTTO nvarchar(60),SCADENZA Datetime, InizQtaUV1 numeric(11,4), InizDesUv1 nvarchar(4), InizUV1 nvarchar(1),InizQtaUV2 numeric(11,4), InizDesUv2 nvarchar(4), InizUV2 nvarchar(1), CarQtaUV1 numeric(11,4) , CarDesUV1 nvarchar(4) , CarUV1 nvarchar(1) , CarQtaUV2 numeric(11,4) , CarDesUV2 nvarchar(4), CarUV2 nvarchar(1), VendutoQTAUV1 numeri(11,4) , VendutoDesUV1 nvarchar(4),VendutoUV1 nvarchar(1),  VendutoQTAUV2 numeri(11,4) , VendutoDesUV2 nvarchar(4),VendutoUV2 nvarchar(1) , ResoCliRQTAUV1 numeri(11,4) , ResoCliRDesUV1 nvarchar(4),ResoCliRUV1 nvarchar(1), ResoCliRQTAUV2 numeri(11,4) , ResoCliRDesUV2 nvarchar(4),ResoCliRUV2 nvarchar(1), ResoCliQtaUV1 numeric(11,4), ResoCliDesUV1 nvarchar(4), ResoCliUV1 nvarchar(1),ResoCliQtaUV2 numeric(11,4), ResoCliDesUV2 nvarchar(4), ResoCliUV2 nvarchar(1) , ResoMagQtaUV1 numeric(11,4), ResoMagDesUV1 nvarchar(4), ResoMagUV1 nvarchar(1) ,ResoMagQtaUV2 numeric(11,4), ResoMagDesUV2 nvarchar(4), ResoMagUV2 nvarchar(1), PRIMARY KEY (CODICEPRODOTTO, LOTTO,SCADENZA))";
                            mycommand.ExecuteNonQuery();
                        }
                        // tabelle gia esistenti
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='35'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds NumeroDocumento, Incassato and five Imponibile/Perciva/Iva triples to
                    // the three order-header variants. The whole body runs in one outer try, so
                    // the first ALTER that throws, for example because the live table already has
                    // NumeroDocumento, skips every ALTER after it in this block.
                    if (VersioneDB < 36)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  NumeroDocumento nvarchar (100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Incassato numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Imponibile1 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Perciva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Iva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Imponibile2 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Perciva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Iva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Imponibile3 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Perciva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Iva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Imponibile4 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Perciva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Iva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Imponibile5 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Perciva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  Iva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();


                            // se tabella temporanea
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  NumeroDocumento nvarchar (100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Incassato numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile1 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile2 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile3 numeric (9,4) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile4 numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile5 numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            // The inner try re-issues the TEMP_Testata_Ordine additions under its
                            // own catch. An ALTER that throws there because the column exists is
                            // absorbed without leaving the outer try, so the _Sto additions that
                            // follow still run.
                            try
                            {
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  NumeroDocumento nvarchar (100) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Incassato numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile1 numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile2 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile3 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile4 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Imponibile5 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Perciva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  Iva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            }
                            // colonne gia esistenti
                            catch { }

                            // se tabella storico
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  NumeroDocumento nvarchar (100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Incassato numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Imponibile1 numeric (9,4) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Perciva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Iva1 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Imponibile2 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Perciva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Iva2 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();


                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Imponibile3 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Perciva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Iva3 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Imponibile4 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Perciva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Iva4 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Imponibile5 numeric (9,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Perciva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  Iva5 numeric (5,2) default 0 ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonne gia esistenti
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        // Written outside the try, so the level advances to 36 even when some of
                        // the columns above were not added during this call.
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='36'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds the one-character TipoDocumento to the live, TEMP_ and _Sto headers, in
                    // that order, inside one try. If the live table already has the column, the
                    // other two are not altered here, although level 37 is still written.
                    if (VersioneDB < 37)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add  TipoDocumento nvarchar (1) default '' ";
                            mycommand.ExecuteNonQuery();
                            // se tabella temporanea
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add  TipoDocumento nvarchar (1) default '' ";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add  TipoDocumento nvarchar (1) default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        // colonne gia esistenti
                        catch (Exception pr)
                        {
                            string TESTO = pr.Message;
                        }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='37'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Lot detail tables for order lines, in TEMP_, live and _Sto variants. Each is
                    // keyed by order, line, lot and expiry, so one order line can carry several
                    // lots, and one lot can appear with several expiries.
                    if (VersioneDB < 38)
                    {
                        try
                        {
                            mycommand.CommandText = "CREATE TABLE TEMP_Righe_Ordini_LOTTI  (NumeroOrdine  int," +
                                                        "NumeroRiga int, " +
                                                        "Codice_Articolo_ordine varchar (15), " +
                                                        "LOTTO nvarchar (100)," +
                                                        "Scadenza DateTime," +
                                                        "Quantita numeric (11, 4), " +
                                                        "PRIMARY KEY (NumeroOrdine, NumeroRiga, Lotto, Scadenza))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "CREATE TABLE Righe_Ordini_LOTTI  (NumeroOrdine  int," +
                                                        "NumeroRiga int, " +
                                                        "Codice_Articolo_ordine varchar (15), " +
                                                        "LOTTO nvarchar (100)," +
                                                        "Scadenza DateTime," +
                                                        "Quantita numeric (11, 4), " +
                                                        "PRIMARY KEY (NumeroOrdine, NumeroRiga, Lotto, Scadenza))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "CREATE TABLE Righe_Ordini_LOTTI_Sto  (NumeroOrdine  int," +
                                                        "NumeroRiga int, " +
                                                        "Codice_Articolo_ordine varchar (15), " +
                                                        "LOTTO nvarchar (100)," +
                                                        "Scadenza DateTime," +
                                                        "Quantita numeric (11, 4), " +
                                                        "PRIMARY KEY (NumeroOrdine, NumeroRiga, Lotto, Scadenza))";
                            mycommand.ExecuteNonQuery();
                        }
                        //tabelle gia esistenti
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='38'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Discount table whose key spans all ten columns from Tipo to Data_Fine. Two
                    // rows with the same key but a different Sconto cannot coexist.
                    if (VersioneDB < 39)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIAPRIG" +
                                                        "(Tipo varchar(1)," +
                                                        " Cliente varchar(30)" +
                                                        ",Gruppo varchar(10)" +
                                                        ",Sottogruppo varchar(10)" +
                                                        ",Articolo varchar(15)" +
                                                        ",Categoria1  varchar(10) " +
                                                        ",Categoria2  varchar(10)" +
                                                        ",Categoria3  varchar(10)" +
                                                        ",Data_Inizio DateTime" +
                                                        ",Data_Fine DateTime" +
                                                        ",Sconto numeric(6,3)," +
                                                        "PRIMARY KEY ( Tipo  , Cliente  ,Gruppo  ,Sottogruppo  ,Articolo  ,Categoria1    ,Categoria2   , Categoria3   , Data_Inizio  , Data_Fine ))";
                            mycommand.ExecuteNonQuery();
                        }
                        //tabelle gia esistenti
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='39'";
                        mycommand.ExecuteNonQuery();
                    }

                    // No block exists for level 40. Adds three text codes to ARTICOLI and four to
                    // the customer master, all in one try, so the first column that already exists
                    // stops the rest. Level 41 is written outside the try.
                    if (VersioneDB < 41)
                    {
                        //abilito nuova procedura 
                        try
                        {
                            //ora analizzo campi in articoli
                            mycommand.CommandText = "ALTER TABLE ARTICOLI Add  Categoria varchar(4) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE ARTICOLI Add  LineaStat varchar(4) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE ARTICOLI Add  SottolineaStat varchar(4) default ''";
                            mycommand.ExecuteNonQuery();
                            //ora analizzo campi in anagrafica clienti

                            mycommand.CommandText = "ALTER TABLE Anagraficaclienti Add  Gruppo varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Anagraficaclienti Add  Sottogruppo varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Anagraficaclienti Add  Causaleddt varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Anagraficaclienti Add  DDTVal varchar(10) default ''";
                            mycommand.ExecuteNonQuery();

                        }
                        //tabelle gia esistenti
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='41'";
                        mycommand.ExecuteNonQuery();
                    }

                    // The SIAFTCAR key covers every column except ScadenzaLotto, New and
                    // QtaScalata, so only those three can change without changing the row's
                    // identity. SIAFATOLD is keyed by invoice number and date without TERMINALE,
                    // so the same invoice cannot be stored for two terminals.
                    if (VersioneDB < 42)
                    {
                        //abilito nuova procedura 
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIAFTCAR" +
                                                    "(TERMINALE varchar(3), " +
                                                    "ANNO varchar(4)" +
                                                    ",NUMEROORDINE varchar(10) " +
                                                    ",DATAORDINE Datetime" +
                                                    ",NUMEROFATTURA varchar(15)" +
                                                    ",DATAFATTURA  Datetime " +
                                                    ",DATACONSEGNA  Datetime, " +
                                                    "NRiga  int, " +
                                                    "CODICEARTICOLO varchar(30), " +
                                                    "QUANTITATOTALE numeric(11,4)," +
                                                    "Lotto varchar(60), " +
                                                    "QtaLotto numeric(11,4)," +
                                                    "ScadenzaLotto DateTime , " +
                                                    "New varchar(1)," +
                                                    "QtaScalata numeric(11,4), " +
                                                    "PRIMARY KEY ( TERMINALE  , ANNO" +
                                                    "  ,NUMEROORDINE  ,DATAORDINE" +
                                                    "  ,NUMEROFATTURA " +
                                                    ",DATAFATTURA   " +
                                                    ",DATACONSEGNA  " +
                                                    ", NRiga   ," +
                                                    " CODICEARTICOLO  , QUANTITATOTALE  " +
                                                    ",Lotto  , QtaLotto  ))";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " CREATE TABLE SIAFATOLD" +
                                                    "(TERMINALE varchar(3), " +
                                                    "NUMEROFATTURA varchar(15)" +
                                                    ",DATAFATTURA  Datetime " +
                                                    ",PRIMARY KEY (NUMEROFATTURA " +
                                                    ",DATAFATTURA ))";
                            mycommand.ExecuteNonQuery();
                        }
                        //tabelle gia esistenti
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='42'";
                        mycommand.ExecuteNonQuery();
                    }
                    // The key spans all six columns and the table has no other columns, so each
                    // distinct combination of filiale, prenotazione and order values is stored
                    // once.
                    if (VersioneDB < 43)
                    {
                        //abilito nuova procedura 
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIANUMORD" +
                                                    "(FILIALE  varchar(40), " +
                                                    " DataPrenotazione DateTime " +
                                                    ", NumeroPrenotazione varchar(8)" +
                                                    ",Terminale varchar(3)" +
                                                    ",DataOrdine DateTime" +
                                                    ", NumeroOrdine varchar(8)" +
                                                    ",PRIMARY KEY (FILIALE   " +
                                                    ",  DataPrenotazione   " +
                                                    ", NumeroPrenotazione  " +
                                                    ",Terminale  " +
                                                    ",DataOrdine  " +
                                                    ", NumeroOrdine ))";
                            mycommand.ExecuteNonQuery();




                        }
                        //tabelle gia esistenti
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='43'";
                        mycommand.ExecuteNonQuery();
                    }

                    // Adds two totals to the three order-line variants and a long list of columns
                    // to the three header variants, then creates TIPIDOC. Everything is in one
                    // try, so the first ALTER that throws stops every statement after it, TIPIDOC
                    // included. The level-44 write runs outside the try.
                    if (VersioneDB < 44)
                    {
                        //abilito nuova procedura 
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Righe_Ordini Add TOTSCONTI numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Righe_Ordini Add SCONTISTANDARD numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Righe_Ordini_Sto Add TOTSCONTI numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Righe_Ordini_Sto Add SCONTISTANDARD numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE TEMP_Righe_Ordini Add TOTSCONTI numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Righe_Ordini Add SCONTISTANDARD numeric (11,4) default 0";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Tipo_Incasso varchar (1)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add NumAssegno varchar (40)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add AbiAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add CabAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Nome_Cliente2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Cliente_PIVA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Cliente_CF varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Causale_DDT varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add CLIENTE_FATTURA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add NOME_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add NOME_FATTURAZIONE2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add INDIRIZZO_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add LOCALITA_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add CAP_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add PROVINCIA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add PIVA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add CF_FATTURAZIONE varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add SCONTIPROMO numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Rivalsaiva1 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Rivalsaiva2 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Rivalsaiva3 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Rivalsaiva4 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Caricato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();
                            // se tabella temporanea
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Tipo_Incasso varchar (1)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add NumAssegno varchar (40)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add AbiAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add CabAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Nome_Cliente2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Cliente_PIVA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Cliente_CF varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Causale_DDT varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add CLIENTE_FATTURA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add NOME_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add NOME_FATTURAZIONE2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add INDIRIZZO_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add LOCALITA_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add CAP_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add PROVINCIA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add PIVA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add CF_FATTURAZIONE varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add SCONTIPROMO numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Rivalsaiva1 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Rivalsaiva2 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Rivalsaiva3 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Rivalsaiva4 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Caricato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();
                            // se tabella storico
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Tipo_Incasso varchar (1)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add NumAssegno varchar (40)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add AbiAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add CabAssegno varchar (5)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Nome_Cliente2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Cliente_PIVA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Cliente_CF varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Causale_DDT varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add CLIENTE_FATTURA varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add NOME_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add NOME_FATTURAZIONE2 varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add INDIRIZZO_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add LOCALITA_FATTURAZIONE varchar (100)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add CAP_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add PROVINCIA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add PIVA_FATTURAZIONE varchar (10)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add CF_FATTURAZIONE varchar (20)  default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add SCONTIPROMO numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Rivalsaiva1 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Rivalsaiva2 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Rivalsaiva3 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Rivalsaiva4 numeric (11,4)  default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Caricato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();

                            // Lookup keyed by a three-character TIPO, with a description of up to
                            // 100 characters and a short SIGLA.
                            mycommand.CommandText = " CREATE TABLE TIPIDOC (TIPO  varchar(3) " +
                                                    "  , DESCRIZIONE varchar(100)" +
                                                    ", SIGLA varchar(10)," +
                                                    "  PRIMARY KEY(TIPO ))";
                            mycommand.ExecuteNonQuery();

                        }
                        //colonna gia esistente
                        catch (Exception TESTO)
                        {

                        }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='44'";
                        mycommand.ExecuteNonQuery();
                    }


                    // Adds Annullato, NumeroOrdRif and DataOrdRif to the three header variants,
                    // blanks Annullato on every row, then creates two lookup tables. One try
                    // covers all of it, so an early column that already exists also skips the
                    // table creation.
                    if (VersioneDB < 45)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add Annullato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();
                            // se tabella temporanea
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add Annullato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add Annullato varchar (1) default ''";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add NumeroOrdRif varchar (10) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add NumeroOrdRif varchar (10) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add NumeroOrdRif varchar (10) default ''";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " ALTER TABLE Testata_Ordine Add DataOrdRif DateTime  ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine Add DataOrdRif DateTime";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto Add DataOrdRif DateTime";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = " UPDATE Testata_Ordine set Annullato = ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " UPDATE TEMP_Testata_Ordine set Annullato = ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " UPDATE Testata_Ordine_Sto set Annullato = ''";
                            mycommand.ExecuteNonQuery();

                            // Keyed by a ten-character CODICE, with name, address and VAT columns
                            // of fixed short lengths.
                            mycommand.CommandText = " CREATE TABLE SIACLIF (CODICE varchar(10) " +
                                                     ",NOME varchar(40), " +
                                                     "NOME2 varchar(40), " +
                                                     " INDIRIZZO varchar(40), " +
                                                     "LOCALITA varchar(40) ,  " +
                                                     "CAP varchar(5) ,  " +
                                                     "PROV varchar(2)  , " +
                                                     "PIVA varchar(16), PRIMARY KEY (  CODICE))";
                            mycommand.ExecuteNonQuery();

                            // The \t escapes put tab characters into the SQL text, and SQLite
                            // treats them as ordinary whitespace. The table is keyed by CODICE.
                            mycommand.CommandText = " CREATE TABLE SIAFIL (CODICE varchar(10) " +
                                                     ",DESCRIZIONE  varchar(60) " +
                                                     ", CLIENTE  varchar(10)  " +
                                                     ",\t\tNOMECLIENTE  varchar(60)  " +
                                                     ",INDIRIZZOCLIENTE  varchar(60) " +
                                                     ", TERMINALEORDINI varchar(3) " +
                                                     ", INTESTAZIONE3 varchar(40) " +
                                                     ",INTESTAZIONE4 varchar(40) " +
                                                     ",INTESTAZIONE5 varchar(40)," +
                                                     "INTESTAZIONE6 varchar(40)," +
                                                     "INTESTAZIONE7 varchar(40) , PRIMARY KEY (  CODICE))";
                            mycommand.ExecuteNonQuery();



                        }
                        catch (Exception TESTO)
                        {

                        }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='45'";
                        mycommand.ExecuteNonQuery();
                    }

                    // Creates the Macro/Reparto pair table and adds TOTSCONTI to the three header
                    // variants, TEMP_ first, all in one try. An existing SIAVART table therefore
                    // skips the column additions.
                    if (VersioneDB < 46)
                    {
                        //abilito nuova procedura 
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIAVART (Macro varchar(3)   , Reparto varchar(3) , PRIMARY KEY(Macro, Reparto))";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine  Add TOTSCONTI numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine  Add TOTSCONTI numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto  Add TOTSCONTI numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                        }
                        //colonne gia esistenti
                        catch { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='46'";
                        mycommand.ExecuteNonQuery();
                    }
                    // No blocks exist for levels 47 to 49, so a database stored at 46 goes
                    // straight to 50. TOTMONETE is keyed by tipo and valore together.
                    if (VersioneDB < 50)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE TOTMONETE (tipo varchar (25), valore numeric (11, 3), PRIMARY KEY (Tipo, valore))";
                            mycommand.ExecuteNonQuery();
                        }
                        catch
                        {
                            //tabelle gia esistenti
                        }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='50'";
                        mycommand.ExecuteNonQuery();
                    }
                    // The same column is added to each header variant in its own try, so each
                    // table receives it independently of the others.
                    if (VersioneDB < 51)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine   Add CAP_FATTURAZIONEFATTURAZIONE varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine   Add CAP_FATTURAZIONEFATTURAZIONE varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto   Add CAP_FATTURAZIONEFATTURAZIONE varchar(10) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='51'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Keyed by DES_CLI plus DES_DES, so one client code can have several DES_DES
                    // rows.
                    if (VersioneDB < 52)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIADES (DES_CLI varchar(10) " +
                                                                       ", DES_DES varchar(10) " +
                                                                       ", DES_DES1 varchar(80) " +
                                                                       ", DES_DES2 varchar(40) " +
                                                                       ", DES_DES3 varchar(40) " +
                                                                       ", DES_DES4 varchar(40) " +
                                                                       ", DES_DES5 varchar(40) " +
                                                                       " ,PRIMARY KEY(DES_CLI, DES_DES))";
                            mycommand.ExecuteNonQuery();

                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='52'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Three customer columns with empty defaults, added in one try. The level
                    // write sits outside it.
                    if (VersioneDB < 53)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE AnagraficaClienti   Add Regimefiscale varchar(2) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE AnagraficaClienti   Add FLAGGESTISCEFIDO varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE AnagraficaClienti   Add FLAGTIPOFIDO varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='53'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds Flag_Fido_Ordine to the three header variants, live table first, in one
                    // try.
                    if (VersioneDB < 54)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine   Add Flag_Fido_Ordine varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE TEMP_Testata_Ordine   Add Flag_Fido_Ordine varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto   Add Flag_Fido_Ordine varchar(1) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='54'";
                        mycommand.ExecuteNonQuery();
                    }

                    // Three text settings that default to empty strings. They share one try, so if
                    // the first column already exists, the other two are skipped.
                    if (VersioneDB < 55)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Parametri   Add HOST_FTPWIFI varchar(100) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Parametri   Add USER_FTPWIFI varchar(100) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Parametri   Add PASSWORD_FTPWIFI varchar(100) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='55'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Three more settings. data_inizializza has no default, so it reads NULL on
                    // existing rows.
                    if (VersioneDB < 56)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Parametri   Add INDIRIZZO_WEB_SERVER varchar(200) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Parametri   Add sDataFiltro varchar(14) default '00000000000000'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Parametri   Add data_inizializza datetime  ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='56'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds Magazzino to AGENTI with an empty default. Level 57 is written even if
                    // the column already exists.
                    if (VersioneDB < 57)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE AGENTI   Add Magazzino varchar(10) default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='57'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds giacenza to the _Sto and TEMP_ line tables. The live righe_ordini table
                    // receives it in the level-67 block.
                    if (VersioneDB < 58)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Righe_Ordini_Sto Add giacenza numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Righe_Ordini Add giacenza numeric(11,4) default 0";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='58'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds two numeric columns on customers and FlagBlocco on articles, all in one
                    // try, so an existing Sconto1 skips the other two.
                    if (VersioneDB < 59)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add Sconto1 numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE AnagraficaClienti Add Sconto2 numeric(11,4) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Articoli Add FlagBlocco bit default '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='59'";
                        mycommand.ExecuteNonQuery();
                    }

                    // Three settings: the two bit columns default to '0' and WEB_APIDISPO defaults
                    // to an empty string.
                    if (VersioneDB < 60)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Blocca_APIDISPO bit default '0' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add Attiva_APIDISPO bit default '0'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add WEB_APIDISPO varchar(300) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='60'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Creates four promotion tables in one try. The first table that already
                    // exists stops the ones after it, and level 61 is written regardless.
                    if (VersioneDB < 61)
                    {
                        //CREO TABELLE PER PROMO
                        try
                        {
                            // Keyed by promotion plus client code, so one promotion can have a
                            // separate header row for each client.
                            mycommand.CommandText = " CREATE TABLE PROMO_TESTA( CodicePromo varchar(30) not null ,ClienteCodice nvarchar(20), DescrizionePromo nvarchar(100),PromoDal Datetime,PromoAl Datetime,TipoPromo varchar(13),Trattamento varchar(11),PromoAScelta varchar(1), QuantitaMinima numeric(11,4), PRIMARY KEY(CodicePromo,ClienteCodice) )";
                            mycommand.ExecuteNonQuery();
                            // Keyed by promotion plus article, so each article appears once per
                            // promotion, with a price and several percentage columns.
                            mycommand.CommandText = " CREATE TABLE PROMO_LISTA_ARTICOLI(CodicePromo varchar(30) not null ,CodiceArticolo nvarchar(20),  DescrizioneArticolo nvarchar(100),   PrezzoPromo numeric(11,4) , PercSconto numeric(11,4), PercSconto2 numeric(11,4),  PercSconto3 numeric(11,4),  PercMaggiorazione numeric(11,4) , PRIMARY KEY(CodicePromo,CodiceArticolo) )";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " CREATE TABLE PROMO_ATTIVE_CLIENTE (CodicePromo varchar(30) , CodiceCliente nvarchar(20)    , PRIMARY KEY( CodicePromo  ,CodiceCliente  ) )";
                            mycommand.ExecuteNonQuery();
                            // All six key columns are NOT NULL, so every filter row must supply a
                            // value, possibly empty, for CodiceArticolo, CodiceGruppo,
                            // CodiceFamiglia, CodiceTipo and CodiceLinea.
                            mycommand.CommandText = " CREATE TABLE PROMO_RIGHE_FILTRO (CodicePromo varchar(30) not null , CodiceArticolo nvarchar(20) not null,  CodiceGruppo nvarchar(30) not null, CodiceFamiglia nvarchar(30) not null,CodiceTipo nvarchar(30) not null,CodiceLinea nvarchar(30) not null,   PrezzoPromo numeric(11,4) , PercSconto numeric(11,4), PercMaggiorazione numeric(11,4) , PRIMARY KEY(CodicePromo,CodiceArticolo,CodiceGruppo,CodiceFamiglia,CodiceTipo,CodiceLinea) )";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='61'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Reso_Rivendibile defaults to 'S' and FilePDF to an empty string on all three
                    // header variants, live table first, in one try.
                    if (VersioneDB < 62)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add Reso_Rivendibile varchar(1) default 'S'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add FilePDF varchar(1000) default ''";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add Reso_Rivendibile varchar(1) default 'S'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add FilePDF varchar(1000) default ''";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add Reso_Rivendibile varchar(1) default 'S'";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add FilePDF varchar(1000) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='62'";
                        mycommand.ExecuteNonQuery();
                    }
                    // The key column is declared as codice and referenced as Codice. SQLite names
                    // are case-insensitive, so both spellings refer to the same column.
                    if (VersioneDB < 63)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIACLIFAT (codice varchar(10)," +
                                                    "Ragionesociale varchar(100), " +
                                                    "Indirizzo varchar(100)," +
                                                    "Cap varchar(10)," +
                                                    "Citta varchar(100), " +
                                                    "Provincia varchar(10), " +
                                                    "Piva varchar(100)," +
                                                    "CodiceFiscale varchar(100), " +
                                                    "PRIMARY KEY (Codice))";

                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='63'";
                        mycommand.ExecuteNonQuery();
                    }

                    // INDIRIZZO_WEB_SERVER is also added in the level-56 block. When it already
                    // exists, the ALTER throws inside the try and level 64 is still written.
                    if (VersioneDB < 64)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Parametri   Add INDIRIZZO_WEB_SERVER varchar(200) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='64'";
                        mycommand.ExecuteNonQuery();
                    }
                    // sDataFiltro and data_inizializza also appear in the level-56 block. An
                    // existing first column skips the second ALTER, and level 65 is written
                    // regardless.
                    if (VersioneDB < 65)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Parametri   Add sDataFiltro varchar(30) default ''";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Parametri   Add data_inizializza datetime ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='65'";
                        mycommand.ExecuteNonQuery();
                    }
                    // Two link tables, each in its own try and each keyed on its two NOT NULL
                    // columns, so one existing table does not block the other.
                    if (VersioneDB < 66)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIAFILTROSCONTI " +
                                                                    "( ARTICOLO varchar(30) NOT NULL " +
                                                                    ", GRUPPOSCONTO varchar(30) not null," +
                                                                    "PRIMARY KEY (ARTICOLO " +
                                                                    ", GRUPPOSCONTO" +
                                                                    " )" +
                                                                    " )";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIACLIENTIGAMME " +
                                                                    "( CLIENTE varchar(30) NOT NULL " +
                                                                    ", GAMMA varchar(30) not null," +
                                                                    "PRIMARY KEY (CLIENTE " +
                                                                    ", GAMMA" +
                                                                    " )" +
                                                                    " )";

                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='66'";
                        mycommand.ExecuteNonQuery();
                    }
                    // FilePDF on the _Sto headers is also part of level 62. The inner try lets
                    // that ALTER fail without skipping the giacenza column on righe_ordini. The
                    // level-67 write shares the outer try, so it is skipped if SCONTOMAX or
                    // giacenza already exists.
                    if (VersioneDB < 67)
                    {
                        try
                        {
                            mycommand.CommandText = " ALTER TABLE Articoli Add SCONTOMAX numeric(11,4) default 0";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = " ALTER TABLE Testata_Ordine_Sto  Add FilePDF varchar(1000) default ''";
                            try { mycommand.ExecuteNonQuery(); } catch { }
                            mycommand.CommandText = " ALTER TABLE righe_ordini  Add giacenza numeric(11,4)";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB='67'";
                            mycommand.ExecuteNonQuery();
                        }
                        catch { }
                    }
                    // Backup settings added in one try, so the first ALTER that throws stops the
                    // rest. Level 68 is written outside the try.
                    if (VersioneDB < 68)
                    {

                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  FTP_BACKUP_HOST varch(100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  FTP_BACKUP_USERNAME varch(100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  FTP_BACKUP_PASSWORD varch(100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  FTP_BACKUP_SUBDIR varch(100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  FTP_BACKUP_RXTX bit default '0' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  data_attivazioneFTPSecondario datetime ";

                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '68'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Each setting has its own try, so an existing column does not stop the others
                    // from being added.
                    if (VersioneDB < 69)
                    {
                        //UTENZE PER FTP DITTA TERMINALI DA BOLLINO

                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  HostFTPAziendale varchar (100) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  UserFTPAziendale varchar (100) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  PasswordFTPAziendale varchar (100) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  SottodirectoryFTPAziendale varchar (100) default ''";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  rxtxFTPAziendale bit default '0'";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        try
                        {
                            // DateTime.MaxValue formatted as yyyy-MM-dd gives 9999-12-31 under a
                            // Gregorian calendar. That text is spliced into the DDL as the
                            // column's default literal.
                            mycommand.CommandText = "ALTER TABLE PARAMETRI ADD  dataFTPAziendale datetime default '" + DateTime.MaxValue.ToString("yyyy-MM-dd") + "'";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '69'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds three Abbuono columns to PARTITE and PARTITESTO, alternating between
                    // the tables, in one try, so the first column that already exists stops the
                    // remaining ones. None has a default, so existing rows read NULL.
                    if (VersioneDB < 70)
                    {
                        try
                        {
                            //INSERIRE CAMPI ABBUONO
                            mycommand.CommandText = "ALTER TABLE PARTITE Add Abbuono numeric(11,3)";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARTITESTO Add Abbuono numeric(11,3)";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE PARTITE Add Abbuono2 numeric(11,3)";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARTITESTO Add Abbuono2 numeric(11,3)";
                            mycommand.ExecuteNonQuery();

                            mycommand.CommandText = "ALTER TABLE PARTITE Add Abbuono3 numeric(11,3)";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARTITESTO Add Abbuono3 numeric(11,3)";
                            //colonga gia esistente
                            mycommand.ExecuteNonQuery();

                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '70'  ";
                        mycommand.ExecuteNonQuery();
                    }

                    // INTEGER PRIMARY KEY AUTOINCREMENT makes PROGRESSIVO the rowid and never
                    // reuses the number of a deleted row, so log entries keep their insertion
                    // order.
                    if (VersioneDB < 71)
                    {
                        try
                        {
                            mycommand.CommandText = "CREATE TABLE LOG_PROCEDURA (PROGRESSIVO INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,TESTO TEXT,DATAORA DATETIME)";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '71'  ";
                        mycommand.ExecuteNonQuery();
                    }

                    // Square brackets quote identifiers, which SQLite accepts. The key is the
                    // box-article and piece-article pair.
                    if (VersioneDB < 72)
                    {
                        try
                        {
                            mycommand.CommandText = "CREATE TABLE SIAARTICOLIBOX ([CodiceArticoloBox] varchar(20),[CodiceArticoloPezzo] varchar(20) " +
                                ", [NumeroPezziperBox] int, PRIMARY KEY ([CodiceArticoloBox] ,[CodiceArticoloPezzo] ))";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '72'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Provvisorio has no default, so existing headers read NULL. The _Sto table is
                    // altered first here, and an existing column there skips the other two.
                    if (VersioneDB < 73)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add Provvisorio varchar(1) ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add Provvisorio  varchar(1) ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add Provvisorio  varchar(1) ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '73'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Creates header, line and lot-line tables keyed by year, document number,
                    // date and registration number, with numeroriga added for both line tables.
                    // All three share one try.
                    if (VersioneDB < 74)
                    {
                        try
                        {
                            mycommand.CommandText = "CREATE TABLE SIA_TestataORDINI_CONTA (ANNO  int  NOT NULL " +
                                                                                        ",NumeroDocumento varchar(20) NOT NULL" +
                                                                                        ", Data_Documento date NOT NULL " +
                                                                                        " , Data_Consegna date " +
                                                                                        ", Codice_Cliente varchar(20) " +
                                                                                        " , Codice_Pagamento varchar(5)" +
                                                                                        ", IMPONIBILE numeric(18,4)" +
                                                                                        ", IVA numeric(18,4)" +
                                                                                        ",TOTALE numeric(18,4)" +
                                                                                        ",NOTA varchar(200)" +
                                                                                        ",TotcauzioniE numeric(18,4)" +
                                                                                        ", TotCauzioniU numeric(18,4)" +
                                                                                        ",TipoDocumento varchar(1)" +
                                                                                        ", NUMEROREGISTRAZIONE varchar(50)" +
                                                                                        ",GENERATO varchar(1)" +
                                                                                        ", PRIMARY KEY (ANNO, NumeroDocumento " +
                                                                                        ",Data_Documento" +
                                                                                        ",NUMEROREGISTRAZIONE)) ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "CREATE TABLE SIA_RigheORDINI_CONTA (ANNO   int NOT NULL  " +
                                                                                        ",NumeroDocumento varchar(20) NOT NULL" +
                                                                                        ", Data_Documento date NOT NULL " +
                                                                                        "  , NumeroRiga int NOT NULL " +
                                                                                        ", Codice_Articolo varchar(25) " +
                                                                                        ", Quantita  numeric(13, 4) " +
                                                                                        " ,QxC int" +
                                                                                        ", UV varchar(3)" +
                                                               ", PREZZO numeric(18,4)" +
                                                               ", IVA numeric(18,4) " +
                                                               ", TOTALE numeric(18,4) " +
                                                               ", TRASMESSO varchar(1)" +
                                                               ", NUMEROREGISTRAZIONE varchar(50) NOT NULL" +
                                                               ", PRIMARY KEY (ANNO, NumeroDocumento " +
                                                               ",Data_Documento" +
                                                                        ",NUMEROREGISTRAZIONE,numeroriga)) ";
                            mycommand.ExecuteNonQuery();
                            // The lot-line key contains no LOTTO or SCADENZA, so each document
                            // line can hold only one lot row.
                            mycommand.CommandText = "CREATE TABLE SIA_RigheORDINI_LOTTI_CONTA (ANNO   int NOT NULL  " +
                                                                                        ",NumeroDocumento varchar(30) NOT NULL" +
                                                                                        ", Data_Documento date NOT NULL " +
                                                                                        "  , NumeroRiga int NOT NULL " +
                                                                                        ", Codice_Articolo varchar(25) " +
                                                                                        ", Quantita  numeric(13, 4) " +
                                                                                        " ,QxC int" +
                                                                                        ", LOTTO varchar(100)" +
                                                               ", SCADENZA datetime, " +

                                                               " TRASMESSO varchar(1)" +
                                                               ", NUMEROREGISTRAZIONE varchar(50) NOT NULL" +
                                                               ", PRIMARY KEY (ANNO, NumeroDocumento " +
                                                               ",Data_Documento" +
                                                                        ",NUMEROREGISTRAZIONE,numeroriga)) ";
                            //colonna gia esistente
                            mycommand.ExecuteNonQuery();

                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '74'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Two text settings with empty defaults, in one try; level 75 is written
                    // outside it.
                    if (VersioneDB < 75)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add AZIENDA_INTERFACCIA_GESTIONALI varchar(100) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE PARAMETRI Add INTERFACCIA_GESTIONALI  varchar(100)  default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '75'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds a one-character FLAG with an empty default to TABELLE.
                    if (VersioneDB < 76)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE TABELLE Add FLAG varchar(1) default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '76'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds an Iban column of up to 100 characters to the customer master, empty by
                    // default.
                    if (VersioneDB < 77)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Anagraficaclienti Add Iban varchar(100) default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '77'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Table keyed by all three of its columns, so each customer-code, article and
                    // client combination appears once.
                    if (VersioneDB < 78)
                    {
                        try
                        {
                            mycommand.CommandText = " CREATE TABLE SIA_ARTICOLICF (Codice_ArticoloCF varchar(25)," +
                                "Codice_Articolo varchar(25), Cliente varchar(20)," +
                                "  PRIMARY KEY (Codice_ArticoloCF,Codice_Articolo,Cliente))";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '78'  ";
                        mycommand.ExecuteNonQuery();
                    }
                    // Adds NumeroDocumentoERP to all three header variants, live table first, in
                    // one try.
                    if (VersioneDB < 79)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine Add NumeroDocumentoERP varchar(50) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE Testata_Ordine_Sto Add NumeroDocumentoERP varchar(50) default '' ";
                            mycommand.ExecuteNonQuery();
                            mycommand.CommandText = "ALTER TABLE TEMP_Testata_Ordine Add NumeroDocumentoERP varchar(50) default '' ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }

                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '79'  ";
                        mycommand.ExecuteNonQuery();
                    }

                    // Highest level handled. A database at 80 or above skips every block after the
                    // level is read. Blocks must stay in ascending order, because each one can
                    // rely on tables and columns created by the blocks before it.
                    if (VersioneDB < 80)
                    {
                        try
                        {
                            mycommand.CommandText = "ALTER TABLE SIA_RigheORDINI_CONTA Add QuantitaPeso   QuantitaPeso numeric(11,4) default 0 ";
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception TESTO) { }
                        mycommand.CommandText = "UPDATE PARAMETRI SET VERSIONEDB = '80'  ";
                        mycommand.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
