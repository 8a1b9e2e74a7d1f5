/*
 * Loads one fixed-width text file, read line by line from a StreamReader, into the local SQLite
 * database. The target table is chosen by matching the upper-cased, trimmed file name against a
 * set of names. Importa_File_ works in three passes. It first empties the target table and
 * preloads lookup rows. It then parses each line through an F_record_* or f_Update_* helper into
 * an in-memory list, usually keeping the first record per key. Finally it bulk-inserts that list
 * with sqlite-net and runs follow-up SQL. Raw SQL goes through the shared mycommand and conn,
 * which Crea_Database_ and GetConnection prepare; the promo lists are shared fields too.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System.IO;
using System.Data;
using IxteNia.Settings;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using SQLite;
using IxteNia.CaricamentoFile;
using IxteNia.SincronizzazioneFtp;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Exception = System.Exception;

namespace IxteNia
{
  partial class MyDatabase
  {
    /// <summary>
    /// Returns true whenever it reaches its end, including when Crea_Database_ fails and nothing is
    /// imported. Failures inside the many empty catch blocks are dropped, while exceptions outside
    /// them reach the caller. irec is passed by reference and reset to zero, then incremented only
    /// by some file kinds, so its count means different things per file. datastorico is read only
    /// by the document-header delete. snomefile decides everything: a name that matches none of the
    /// checks reads the whole stream and writes nothing.
    /// </summary>
    public static Boolean Importa_File_(System.IO.StreamReader sr, string snomefile, string datastorico, ref int irec, DateTime lastacces_datetime)
    {
      #region Dichiarazione variabili e overload
      // Reset first, so a caller that reuses one counter across files gets a fresh count for each
      // file.
      irec = 0;
      // Minimum line length for document lines, set to 295 or 260 in the SIADOC branch; lines not
      // longer than it are skipped.
      int contatore = 0;
      // Zero-based position of the current SIASTRA line. It is passed to F_record_SiaStra and
      // advanced after every such line, including lines whose record comes back null.
      int posstra = 0;
      // Personal folder of the app; both the database path and the rx folder checked for
      // statistics files are built from it.
      string mycartella = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      // Every sqlite-net connection opened below uses this path, next to the shared mycommand
      // working on the same file.
      string mypath = Path.Combine(mycartella, "PelvoVo2.sql");
      string mytable = "";
      // Holds the DELETE statement picked by the name checks. Once reading starts it holds each
      // line of the file, and in the partite and document follow-ups it can end up holding an
      // error message.
      string r = "";
      // One list per file kind. Only the lists for the current file are created by the name checks
      // below, the rest stay null, so any code that touches a list must sit behind the same name
      // test that created it.
      List<SOTTOREPARTI> my_listsott = null;
      List<SIAFIL> listsiafil = null;
      List<STATISTICHE> mylist_stat = null;
      List<AnagraficaClienti> my_list = null;
      List<LISTINO> my_listlist = null;
      List<ARTICOLI> my_listart = null;
      List<GIRVIS> my_listgir = null;
      List<AGENTI> my_listag = null;
      List<TABELLE> my_listtab = null;
      List<PARTITE> my_listpart = null;
      List<DefinizioneTipi.SIADES> my_listsiades = null;
      List<SIAVART> my_listsiavart = null;
      List<SIANUMORD> my_listsianumord = null;
      List<SCONTI> my_listsco = null;
      List<PARTITESTO> my_listpartsto = null;
      List<string> my_listcodarticoli = null;
      List<SIALISCAU> my_listsialiscau = null;
      List<GIRICONSEGNA> my_listgir_consegna = null;
      List<SIABORS> my_listsiabors = null;
      List<SIACLIF> my_listsiaclif = null;
      List<DefinizioneTipi.SIACLIFAT> my_listsiaclifat = null;
      List<SCONTI_KEY> my_listsco_key = null;
      SCONTI_KEY my_reco_key = null;
      GIACENZETENTATA my_rec_giacenzetentata = null;
      List<GIACENZETENTATA> my_listgiac = null;
      List<DISPONIBILITA> my_listdispo = null;
      List<SIAFILTROSCONTI> my_listsiafiltrosconti = null;
      List<SIACLIENTIGAMME> my_listsiaclientigamme = null;
      List<Testata_Documenti> my_listpt = null;
      List<Righe_Documenti> my_listrd = null;
      List<SCONTIQUANTITA> my_listscontiquantita = null;
      List<SIABORS2> my_listsiabors2 = null;
      List<CANVASSM> my_listcvsm = null;
      List<CANVASSD> my_listcvsd = null;
      List<SIASTRA> my_listsiastra = null;
      List<SIAPRETES> my_listsiapretes = null;
      List<SIAPREDET> my_listsiapredet = null;
      List<REPARTIMARGINI> my_listrepmargini = null;
      List<SIAGAMMA> my_listsiagamma = null;
      List<SIANOVITA> my_listsianovita = null;
      List<CODICIEAN> my_listsiaean = null;
      List<VuotiClienti> My_ListVuotiClienti = null;
      List<SIAMD1> my_list_siamd1 = null;
      List<SIAMD2> my_list_siamd2 = null;
      List<SIAMD3> my_list_siamd3 = null;
      List<SIAPRIG> my_listsiaprig = null;
      List<SIACVBL> my_listsiacvbl = null;

      List<SIACVWL> my_listsiacvwl = null;

      List<SIAVARART> my_listsiavarart = null;
      SIAVARART my_recsiavarart = null;
      SIACLIF my_recsiaclif = null;
      DefinizioneTipi.SIACLIFAT my_rec_siaclifat = null;
      List<SIAFTCAR> my_listsiaftcar = null;
      List<TIPIDOC> my_listtipidoc = null;
      // Set only when SIAVART rows were really inserted; it gates the removal of SOTTOREPARTI and
      // ARTICOLI rows whose macro is not listed in SIAVART.
      Boolean rittef = false;
      // Second command on the shared conn, created lazily by the branches that need it, so its
      // parameters and open readers stay apart from those of mycommand.
      SqliteCommand mycommandStorico = null;
      // sqlite-net connection kept open across the whole read loop for document and history files,
      // so each STORICO line can be looked up and inserted without reopening the database.
      SQLiteConnection conscr = null;
      STORICO my_recsto = null;
      STORICO my_rec_sto = null;
      REPARTIMARGINI my_recmargini = null;
      SIANUMORD my_recsnord = null;
      SIALISCAU my_recsiscau = null;
      CANVASSM my_reccvs;
      SIABORS my_recborso;
      SIABORS2 my_recborso2;
      TIPIDOC my_rectidoc;
      Testata_Documenti my_recsttd;
      Righe_Documenti my_recstrd;
      SCONTIQUANTITA my_recsco = null;
      SIASTRA my_recstra = null;
      SIAPRETES my_recprete = null;
      SIAPREDET my_recpredet = null;
      SIAPRIG my_recsiaprig = null;
      SIAFTCAR my_recsftcar = null;
      VuotiClienti my_rec_vuoticli = null;
      SIAFIL my_recsiafil = null;
      SIAMD1 my_recsiamd1 = null;
      SIAMD2 my_recsiamd2 = null;
      SIAMD3 my_recsiamd3 = null;
      STATISTICHE my_recsta;
      // Receives STORICO insert and lookup errors; they are kept here and otherwise ignored, so a
      // failed line does not stop the import.
      string sErr = "";
      // Passed by reference to f_Update_Parametri with flagparam2, so their values carry over from
      // one SIAPARAMETRI line to the next, starting at "1" and "0".
      string flagparam1 = "1";
      string flagparam2 = "0";
      string strquantità = "";
      AnagraficaClienti my_rec_clienti = null;
      ARTICOLI my_rec_art = null;
      LISTINO my_rec_listino = null;
      PARTITE my_rec_partite = null;
      SCONTI my_rec_sconti = null;
      SIAFILTROSCONTI my_rec_SIAFILTROSCONTI = null;
      SIACLIENTIGAMME my_rec_SIACLIENTIGAMME = null;
      CANVASSD my_rec_canvassd = null;
      #endregion
      // All work depends on Crea_Database_ succeeding; when it returns false the method still
      // returns true without reading the stream.
      if (Crea_Database_() == true)
      {
        // Must run before mycommand or conn is used, since every raw SQL statement below goes
        // through them.
        GetConnection();

        // From here each name check can overwrite r, so when several checks match, the last one
        // decides which DELETE runs. For a file named SIAEAN the first check sets DELETE FROM
        // SIAEAN, but the later else-if chain replaces it with DELETE FROM CODICIEAN, which is
        // also the table the list is written to.
        r = "";
        #region inserimento bors
        // SIABORS2 also contains SIABORS, so it is excluded here; the same substring exclusion is
        // repeated in the read loop and in the insert phase.
        if (snomefile.ToUpper().Trim().IndexOf("SIABORS") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIABORS2") < 0)
        {
          r = "DELETE FROM SIABORS";
          my_listsiabors = new List<SIABORS>();
        }
        #endregion

        if (snomefile.ToUpper().Trim().IndexOf("REPARTIMARGINI") >= 0)
        {
          r = "DELETE FROM REPARTIMARGINI";
          my_listrepmargini = new List<REPARTIMARGINI>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIADES") >= 0)
        {
          r = "DELETE FROM SIADES";
          my_listsiades = new List<DefinizioneTipi.SIADES>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("REPARTIMARGINI") >= 0)
        {
          r = "DELETE FROM REPARTIMARGINI";
          my_listrepmargini = new List<REPARTIMARGINI>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAPRIG") >= 0)
        {
          r = "DELETE FROM SIAPRIG";
          my_listsiaprig = new List<SIAPRIG>();
        }

        // SIAFTCAR is a prefix of SIAFTCARICHI. Only the plain name empties the table;
        // SIAFTCARICHI, at the next check, creates the list without a DELETE, so its rows are
        // added to those already stored.
        if (snomefile.ToUpper().Trim().IndexOf("SIAFTCAR") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIAFTCARICHI") < 0)
        {
          r = "DELETE FROM SIAFTCAR";
          my_listsiaftcar = new List<SIAFTCAR>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAFTCARICHI") >= 0)
        {
          my_listsiaftcar = new List<SIAFTCAR>();
        }

        // Compared exactly because SIAFILTROSCONTI starts with SIAFIL; the SIAFIL test further
        // down is an exact comparison as well.
        if (snomefile.ToUpper().Trim() == "SIAFILTROSCONTI")
        {
          my_listsiafiltrosconti = new List<SIAFILTROSCONTI>();
          r = "DELETE FROM SIAFILTROSCONTI";
        }

        if (snomefile.ToUpper().Trim() == "SIACLIENTIGAMME")
        {
          my_listsiaclientigamme = new List<SIACLIENTIGAMME>();
          r = "DELETE FROM SIACLIENTIGAMME";
        }

        // Files named SIASVUO feed the VuotiClienti table; the same check is repeated below with
        // the same effect.
        if (snomefile.ToUpper().Trim().IndexOf("SIASVUO") >= 0)
        {
          r = "DELETE FROM VuotiClienti";
          My_ListVuotiClienti = new List<VuotiClienti>();
        }

        // This else-if chain is separate from the preceding ifs. Within it, SIACLIFAT is kept away
        // from the SIACLIF branch by the exclusion on that branch, and SIAFIL is matched without
        // Trim.
        if (snomefile.ToUpper().Trim().IndexOf("SIAVARART") >= 0)
        {
          r = "DELETE FROM SIAVARART";
          my_listsiavarart = new List<SIAVARART>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACLIF") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") < 0)
        {
          r = "DELETE FROM SIACLIF ";
          my_listsiaclif = new List<SIACLIF>();
          my_recsiaclif = new SIACLIF();
        }
        else  if (snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") >= 0)
        {
          r = "DELETE FROM SIACLIFAT ";
          my_listsiaclifat = new List<DefinizioneTipi.SIACLIFAT>();
          my_rec_siaclifat = new DefinizioneTipi.SIACLIFAT();
        }
        else if (snomefile.ToUpper() == "SIAFIL")
        {
          r = "DELETE FROM SIAFIL ";
          listsiafil = new List<SIAFIL>();
          my_recsiafil = new SIAFIL();
        }

        else if (snomefile.ToUpper().Trim().IndexOf("SIACBL") >= 0)
        {
          r = "DELETE FROM SIACBL";
          my_listsiacvbl = new List<SIACVBL>();
        }

        // SIACVWL only empties its table here; the exact-name branch further down also reloads the
        // existing rows into a new list.
        if (snomefile.ToUpper().Trim().IndexOf("SIACVWL") >= 0)
        {
          r = "DELETE FROM SIACVWL";
          my_listsiacvwl = new List<SIACVWL>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIASVUO") >= 0)
        {
          r = "DELETE FROM VuotiClienti";
          My_ListVuotiClienti = new List<VuotiClienti>();
        }
        // Any name containing TIPIDOC rebuilds the TIPIDOC table from scratch.
        if (snomefile.ToUpper().Trim().IndexOf("TIPIDOC") >= 0)
        {
          r = "DELETE FROM TIPIDOC";
          my_listtipidoc = new List<TIPIDOC>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIABORS2") >= 0)
        {
          r = "DELETE FROM SIABORS2";
          my_listsiabors2 = new List<SIABORS2>();
        }

        // When both SIASTA1 and SIASTA2 files for this terminal are waiting in the rx folder, the
        // whole statistics table is emptied, because both halves are about to be reloaded.
        if (snomefile.ToUpper().Trim() == "SIASTA1")
        {
          if (File.Exists(Path.Combine(mycartella, "rx", "SIASTA1." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)) &&
              File.Exists(Path.Combine(mycartella, "rx", "SIASTA2." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
          {
            r = "DELETE FROM statistiche ";
          }
          else
          {
            // Otherwise only the years this file replaces are removed. With current year Y, rows
            // whose anno is Y or Y-2 are deleted and year Y-1 is left for SIASTA2. The years are
            // concatenated into the SQL text, not bound as parameters.
            r = "DELETE FROM statistiche where anno = '" + DateTime.Today.Year + "' OR ANNO ='" + (DateTime.Today.Year - 2) + "'";
          }
        }

        if (snomefile.ToUpper().Trim() == "SIASTA2")
        {
          // With current year Y, SIASTA2 removes rows whose anno is Y-1 or Y-2, the complement of
          // what SIASTA1 removes when it runs alone.
          r = "DELETE FROM statistiche where anno = '" + (DateTime.Today.Year - 1) + "' OR ANNO = '" + (DateTime.Today.Year - 2) + "'";
        }
        if (snomefile.ToUpper().Trim().IndexOf("SIAGAMMA") >= 0)
        {
          r = "DELETE FROM SIAGAMMA";
          my_listsiagamma = new List<SIAGAMMA>();
        }

        // The promo names are compared exactly, so they never fall into the SIACLI client branch.
        // Their lists are shared fields (lsListaPromoTesta and the others), which the insert phase
        // writes and then sets to null.
        if (snomefile.ToUpper().Trim().IndexOf("SIAMD1") >= 0)
        {
          r = "DELETE FROM SIAMD1";
          my_list_siamd1 = new List<SIAMD1>();
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
        {
          r = "DELETE FROM SIACLI_PROMOTESTA";
          lsListaPromoTesta = new List<PROMO_TESTA>(); ;
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
        {
          r = "DELETE FROM PROMO_LISTA_ARTICOLI";
          lsListaArticoliPromo = new List<PROMO_LISTA_ARTICOLI>(); ;
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
        {
          r = "DELETE FROM PROMO_ATTIVE_CLIENTE";
          lsListaPromoClienti = new List<PROMO_ATTIVE_CLIENTE>(); ;
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
        {
          r = "DELETE FROM PROMO_RIGHE_FILTRO";
          lsListaPromoRighe = new List<PROMO_RIGHE_FILTRO>(); ;
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAMD2") >= 0)
        {
          r = "DELETE FROM SIAMD2";
          my_list_siamd2 = new List<SIAMD2>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAMD3") >= 0)
        {
          r = "DELETE FROM SIAMD3";
          my_list_siamd3 = new List<SIAMD3>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIANOVITA") >= 0)
        {
          r = "DELETE FROM SIANOVITA";
          my_listsianovita = new List<SIANOVITA>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAPRETES") >= 0)
        {
          r = "DELETE FROM SIAPRETES";
          my_listsiapretes = new List<SIAPRETES>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAPREDET") >= 0)
        {
          r = "DELETE FROM SIAPREDET";
          my_listsiapredet = new List<SIAPREDET>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIAEAN") >= 0)
        {
          r = "DELETE FROM SIAEAN";
          my_listsiaean = new List<CODICIEAN>();
        }

        if (snomefile.ToUpper().Trim().IndexOf("SIALISCAU") >= 0)
        {
          r = "DELETE FROM SIALISCAU";
          my_listsialiscau = new List<SIALISCAU>();
        }

        // This else-if chain picks at most one file kind. Its order matters because several names
        // are substrings of others, such as SIACVD against SIACVD2, or SIALIS against SIALISCAU.
        if (snomefile.ToUpper().Trim().IndexOf("SIADISP") >= 0)
        {
          r = "DELETE FROM DISPONIBILITA";
          my_listdispo = new List<DISPONIBILITA>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVM") >= 0)
        { //svuoto la tabella
          r = "DELETE FROM CANVASSM";
          my_listcvsm = new List<CANVASSM>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVD") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIACVD2") < 0)
        {
          r = "DELETE FROM CANVASSD";
          my_listcvsd = new List<CANVASSD>();
          my_listcvsm = new List<CANVASSM>();
          my_listart = new List<ARTICOLI>();
          my_listtab = new List<TABELLE>();

          // Opened with storeDateTimeAsTicks true, matching the other preload connections; it is
          // closed before the shared command is used.
          SQLiteConnection db = new SQLiteConnection(mypath, true);
          my_listcvsm = db.Query<CANVASSM>("SELECT * FROM CANVASSM");
          my_listart = db.Query<ARTICOLI>("SELECT * FROM ARTICOLI");
          my_listtab = db.Query<TABELLE>("SELECT * FROM TABELLE");
          db.Close(); db.Dispose();


        }
        else if (
          snomefile.ToUpper().Trim() == "SIASTA1" ||
          snomefile.ToUpper().Trim() == "SIASTA2"
          )
        {
          // The statistics tables were already emptied by the SIASTA checks above; here only the
          // list and a record are prepared.
          mylist_stat = new List<STATISTICHE>();
          my_recsta = new STATISTICHE();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACV2") >= 0)
        {
          // Same preload as SIACVD, but r is reset to empty, so no table is emptied and the new
          // details are added to the CANVASSD rows already stored.
          r = "";
          my_listcvsd = new List<CANVASSD>();
          my_listcvsm = new List<CANVASSM>();
          my_listart = new List<ARTICOLI>();
          SQLiteConnection db = new SQLiteConnection(mypath, true);
          my_listcvsm = db.Query<CANVASSM>("SELECT * FROM CANVASSM");
          my_listart = db.Query<ARTICOLI>("SELECT * FROM ARTICOLI");
          my_listtab = db.Query<TABELLE>("SELECT * FROM TABELLE");
          db.Close(); db.Dispose();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("GIRVIS") >= 0)
        { //inserimento
          // GIRVIS and SIACAL files both rebuild the GIRVIS table, and each empties it before
          // loading.
          r = "DELETE FROM GIRVIS";
          my_listgir = new List<GIRVIS>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACAL") >= 0)
        { //svuoto la tabella
          r = "DELETE FROM GIRVIS";
          my_listgir = new List<GIRVIS>();
        }

        #region SvuotaTabelle
        else if (snomefile.ToUpper().Trim() == "SIACLI")
        {
          // Exact match, so SIACLIF, SIACLIFAT and the SIACLI_PROMO names never land here.
          r = "DELETE FROM AnagraficaClienti ";
          my_list = new List<AnagraficaClienti>();
          my_rec_clienti = new AnagraficaClienti();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("DISTR_CLI") >= 0)
        {
          r = "DELETE FROM AnagraficaClienti ";
          my_list = new List<AnagraficaClienti>();
          my_rec_clienti = new AnagraficaClienti();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0 || snomefile.ToUpper().Trim().IndexOf("DISTR_AGE") >= 0)
        {
          // DISTR_AGE files share this branch and the AGENTI table with SIAAGE files.
          r = "DELETE FROM AGENTI";
          my_listag = new List<AGENTI>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIATAB") >= 0)
        {
          r = "DELETE FROM TABELLE ";
          my_listtab = new List<TABELLE>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAART") >= 0 || snomefile.ToUpper().Trim().IndexOf("DISTR_ART") >= 0)
        {
          // Articles are filtered later against SIAVART macros. Under a configuration flag, the
          // current SIAVART rows are read through mycommand; otherwise the list stays empty and no
          // filter applies.
          r = "DELETE FROM ARTICOLI ";
          my_listart = new List<ARTICOLI>();
          my_listsiavart = new List<SIAVART>();
          if (GestioneApplicazione.Cl_Applicazione.Brabero)
          {
            mycommand.CommandText = "SELECT * from SIAVART";
            SqliteDataReader sqlrdart = mycommand.ExecuteReader();
            while (sqlrdart.Read())
            {
              my_listsiavart.Add(new SIAVART { Macro = sqlrdart["Macro"].ToString(), Reparto = sqlrdart["Reparto"].ToString() });
            }
            sqlrdart.Close();
          }
          my_rec_art = new ARTICOLI();
          // DISTR_ART lines carry price data as well as article data, so a LISTINO list is
          // prepared next to the article list.
          if (snomefile.ToUpper().Trim().IndexOf("DISTR_ART") >= 0)
          {

            my_listlist = new List<LISTINO>();
            my_rec_listino = new LISTINO();
          }
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAGCONS") >= 0)
        {
          r = "DELETE FROM GIRICONSEGNA ";
          my_listgir_consegna = new List<GIRICONSEGNA>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIALIS") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIALISCAU") < 0)
        {
          r = "DELETE FROM LISTINO ";
          my_listlist = new List<LISTINO>();
          my_rec_listino = new LISTINO();
          // Two configurations convert prices with article pack sizes in the loop, so ARTICOLI is
          // loaded first; this connection is left open rather than closed.
          if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
          {
            my_listart = new List<ARTICOLI>();
            SQLiteConnection conart = new SQLiteConnection(mypath, true);
            my_listart = conart.Query<ARTICOLI>("SELECT * FROM ARTICOLI");

          }
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0)
        {
          // SIAGRU files rebuild SOTTOREPARTI, with codes cut according to Sposta_Livello.
          r = "DELETE FROM SOTTOREPARTI";
          my_listsott = new List<SOTTOREPARTI>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAVART") >= 0)
        {
          // Only reached when none of the earlier branches matched, since names containing
          // SIAVARART were taken by the first chain.
          r = "DELETE FROM SIAVART";
          my_listsiavart = new List<SIAVART>();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIAEAN") >= 0)
        {
          r = "DELETE FROM CODICIEAN";
          my_listsiaean = new List<CODICIEAN>();
        }
        else if (snomefile.ToUpper().Trim() == "SIAPAR" )
        {
          // Both partite file kinds need the stored PARTITESTO rows for f_Verifica_Incassi.
          // CreateTable makes sure the table exists, so a first run gets an empty list instead of
          // a query error. Neither branch sets r, so PARTITE is emptied only after the loop.
          my_listpart = new List<PARTITE>();
          my_listpartsto = new List<PARTITESTO>();
          using (SQLiteConnection db = new SQLiteConnection(mypath, true))
          {
            db.CreateTable<PARTITESTO>();
            my_listpartsto = db.Query<PARTITESTO>("SELECT * FROM PARTITESTO");
            db.Close();
            db.Dispose();
          }

          my_rec_partite = new PARTITE();
        }
        else if (snomefile.ToUpper().Trim() == "SIAPARTITE")
        {
          my_listpart = new List<PARTITE>();
          my_listpartsto = new List<PARTITESTO>();
          using (SQLiteConnection db = new SQLiteConnection(mypath, true))
          {
            db.CreateTable<PARTITESTO>();
            my_listpartsto = db.Query<PARTITESTO>("SELECT * FROM PARTITESTO");
            db.Close();
            db.Dispose();
          }
          my_rec_partite = new PARTITE();
        }
        else if (snomefile.ToUpper().Trim() == "SIACVBL")
        {
          // Existing SIACVBL rows are loaded into the list the loop appends to, and the table is
          // not emptied here.
          my_listsiacvbl = new List<SIACVBL>();
          using (SQLiteConnection db = new SQLiteConnection(mypath, true))
          {
            db.CreateTable<SIACVBL>();
            my_listsiacvbl = db.Query<SIACVBL>("SELECT * FROM SIACVBL");
            db.Close(); db.Dispose();
          }
          my_rec_partite = new PARTITE();
        }
        else if (snomefile.ToUpper().Trim() == "SIANUMORD")
        {
          my_listsianumord = new List<SIANUMORD>();
          // Order numbers are fully replaced: the table is emptied and refilled from the file.
          r = "DELETE FROM  SIANUMORD";
          my_recsnord = new SIANUMORD();
        }
        else if (snomefile.ToUpper().Trim() == "SIACVWL")
        {
          // Existing SIACVWL rows are loaded into the list the loop appends to; my_rec_partite is
          // prepared here too, as in the SIACVBL branch.
          my_listsiacvwl = new List<SIACVWL>();
          using (SQLiteConnection db = new SQLiteConnection(mypath, true))
          {
            db.CreateTable<SIACVWL>();
            my_listsiacvwl = db.Query<SIACVWL>("SELECT * FROM SIACVWL");
            db.Close(); db.Dispose();
          }
          my_rec_partite = new PARTITE();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIA_GIACENZE") >= 0 ||
          snomefile.ToUpper().Trim().IndexOf("GIACENZETENTATA") >= 0)
        {
          // Both stock file kinds empty GIACENZETENTATA. The same two configurations that convert
          // prices also load ARTICOLI here, for unit conversion of quantities.
          r = "DELETE FROM  GIACENZETENTATA";
          if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
          {
            my_listart = new List<ARTICOLI>();
            SQLiteConnection conart = new SQLiteConnection(mypath, true);
            my_listart = conart.Query<ARTICOLI>("SELECT * FROM ARTICOLI");
          }
        }
        else if ((snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0 && !GestioneApplicazione.Cl_Applicazione.VELLAVIA) ||
          snomefile.ToUpper().Trim().IndexOf("SIACOM") >= 0)
        {
          // Document and history imports keep conscr open for the loop. CreateTable makes sure
          // STORICO and both document tables exist before lines are looked up and inserted.
          conscr = new SQLiteConnection(mypath, true);
          conscr.CreateTable<STORICO>();
          conscr.CreateTable<Testata_Documenti>();
          conscr.CreateTable<Righe_Documenti>();
          // Only document headers dated on or after datastorico are deleted, so older history
          // survives; the value is bound as a parameter just before execution.
          r = "DELETE FROM TESTATA_DOCUMENTI where Data_Documento >=@datastorico";
          my_listpt = new List<Testata_Documenti>();
          my_listrd = new List<Righe_Documenti>();
          my_recsttd = new Testata_Documenti();
          my_recstrd = new Righe_Documenti();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIASCO") >= 0)
        {
          // Discount rows and their quantity tiers are rebuilt together; SCONTIQUANTITA is emptied
          // right after SCONTI, once this DELETE has run.
          r = "DELETE FROM SCONTI ";
          my_listsco = new List<SCONTI>();
          my_listsco_key = new List<SCONTI_KEY>();
          my_reco_key = new SCONTI_KEY();
          my_rec_sconti = new SCONTI();
          my_listscontiquantita = new List<SCONTIQUANTITA>();
          my_listsco_key = new List<SCONTI_KEY>();
          my_reco_key = new SCONTI_KEY();
          my_recsco = new SCONTIQUANTITA();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("REPARTIMARGINI") >= 0)
        {
          // Reached only by names not caught by the earlier independent REPARTIMARGINI checks; it
          // also prepares a record.
          r = "DELETE FROM REPARTIMARGINI ";
          my_listrepmargini = new List<REPARTIMARGINI>();
          my_recmargini = new REPARTIMARGINI();
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIASTRA") >= 0)
        {
          r = "DELETE FROM SIASTRA ";
          my_listsiastra = new List<SIASTRA>();
          my_recstra = new SIASTRA();
        }
        else if (snomefile.ToUpper().Trim() == "SIASTA1" || snomefile.ToUpper().Trim() == "SIASTA2")
        {
          mylist_stat = new List<STATISTICHE>();
          my_recsta = new STATISTICHE();
        }
        #endregion
        // The chosen DELETE runs once through mycommand. Parameters are cleared first so values
        // from an earlier call are not reused.
        mycommand.CommandText = r;
        mycommand.Parameters.Clear();
        // Only the document-header delete carries a parameter.
        if (r.IndexOf("@datastorico") >= 0)
          mycommand.Parameters.AddWithValue("@datastorico", datastorico);
        // An empty r means nothing to empty, as for SIACV2, the partite files or names that match
        // nothing. A failing delete, for example on a missing table, is swallowed and the import
        // goes on.
        if (r != "")
          try
          {
            mycommand.ExecuteNonQuery();

          }
          catch (Exception)
          {

          }
        mycommand.Parameters.Clear();



        // Under distributor management an article import also empties LISTINO, since DISTR_ART
        // lines reload prices together with articles.
        if (r == "DELETE FROM ARTICOLI " && GestioneApplicazione.Cl_Applicazione.Gestione_Distributori)
        {
          try
          {
            mycommand.CommandText = "DELETE FROM LISTINO ";
            mycommand.ExecuteNonQuery();
          }
          catch (Exception)
          {

          }

        }
        if (r == "DELETE FROM ARTICOLI " && GestioneApplicazione.Cl_Applicazione.Gestione_Distributori)
        {
          try
          {
            mycommand.CommandText = "DELETE FROM LISTINO ";
            mycommand.ExecuteNonQuery();
          }
          catch (Exception)
          {

          }

        }

        // The tiers are derived from SCONTI lines in the loop, so they are emptied whenever SCONTI
        // is.
        if (r == "DELETE FROM SCONTI ")
        {
          try { mycommand.CommandText = "DELETE FROM SCONTIQUANTITA "; mycommand.ExecuteNonQuery(); } catch (Exception) { }
        }
        // After old headers are removed, rows in Righe_Documenti whose Data_Documento matches no
        // remaining header are deleted, so rows and headers stay in step.
        if (r.IndexOf("DELETE FROM TESTATA_DOCUMENTI where Data_Documento") >= 0)
        {
          //Cancello le righe documenti che non hanno testata
          try
          {
            mycommand.CommandText = "DELETE FROM Righe_Documenti where Data_Documento NOT IN ( SELECT Data_Documento FROM TESTATA_DOCUMENTI )";
            mycommand.ExecuteNonQuery();
          }
          catch (Exception)
          {
          }
        }
        // Reading stops at the end of the stream or at the first empty line, so anything after a
        // blank line is never imported.
        while (true)
        {
          r = sr.ReadLine();
          if (r == "" || r == null)
          {
            break;
          }

          // Parameter lines are applied one at a time by f_Update_Parametri, which also updates
          // irec; an error on one line is noted in st and the next line is read.
          if (snomefile.ToUpper().Trim().IndexOf("SIAPARAMETRI") >= 0)
          {
            try
            {
              f_Update_Parametri(r, ref flagparam1, ref flagparam2, ref irec);
            }
            catch (Exception ex)
            {
              string st = ex.Message;
            }
          }
          #region SIAPRM
          else if (snomefile.ToUpper().Trim().IndexOf("SIAPRM") >= 0)
          {
            // Each line longer than 44 characters updates PARAMETRI settings from single
            // characters at fixed offsets, and mirrors two of them into Cl_Applicazione for the
            // running app.
            if (mycommandStorico == null)
              mycommandStorico = conn.CreateCommand();
            if (r.Length > 44)
            {
              mycommandStorico.Parameters.Clear();
              if (r.Substring(43, 1).Trim() == "S")
              {
                mycommandStorico.CommandText = "UPDATE PARAMETRI SET BORSDINAMICO ='N' ";

              }
              else
              {
                mycommandStorico.CommandText = "UPDATE PARAMETRI SET BORSDINAMICO =@borsdinamico ";
                mycommandStorico.Parameters.AddWithValue("@borsdinamico", r.Substring(43, 1).Trim());

              }
              try
              {
                mycommandStorico.ExecuteNonQuery();


              }
              catch (Exception) { }
              mycommandStorico.Parameters.Clear();
              // BORSUNICO becomes 'S' only when offset 79 holds '1' and 'N' for any other
              // character there; lines of 79 characters or fewer leave it as it was.
              if (r.Length > 79)
              {
                try
                {
                  if (r.Substring(79, 1).Trim() == "1")
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET BORSUNICO ='S' ";
                  }
                  else
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET BORSUNICO ='N' ";
                  }
                  mycommandStorico.ExecuteNonQuery();
                }
                catch (Exception) { }
              }

              // The default of 5 is set before the length check, so a line too short to reach
              // offset 84 still resets the in-memory position to 5, while PARAMETRI keeps its
              // stored value.
              GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta = 5;
              if (r.Length > 84)
              {
                try
                {
                  if (r.Substring(84, 1).Trim() == "4")
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET POSISCQTA =4";
                    GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta = 4;
                  }
                  else
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET POSISCQTA =5 ";
                  }
                  mycommandStorico.ExecuteNonQuery();
                }
                catch (Exception) { }
              }
              // Reset to false first. For a line of at least 86 characters, a '4' at offset 85
              // turns four-decimal handling on both in memory and in PARAMETRI; any other
              // character writes '0'.
              GestioneApplicazione.Cl_Applicazione.Gestione4decimali = false; //azzero
              if (r.Length > 85)
              {
                try
                {
                  if (r.Substring(85, 1).Trim() == "4")
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET quattrodecimali ='1'";
                    GestioneApplicazione.Cl_Applicazione.Gestione4decimali = true;
                  }
                  else
                  {
                    mycommandStorico.CommandText = "UPDATE PARAMETRI SET quattrodecimali ='0'";
                  }
                  mycommandStorico.ExecuteNonQuery();
                }
                catch (Exception) { }
              }
              // An 'S' at offset 51 wipes history, statistics and stored documents. These deletes
              // are outside any try, so a failure here ends the import with an exception.
              if (r.Substring(51, 1).Trim() == "S")
              {
                mycommandStorico.CommandText = "DELETE FROM STORICO";
                mycommandStorico.ExecuteNonQuery();
                mycommandStorico.CommandText = "DELETE FROM STATISTICHE";
                mycommandStorico.ExecuteNonQuery();
                mycommandStorico.CommandText = "DELETE FROM SIASTA1";
                mycommandStorico.ExecuteNonQuery();
                mycommandStorico.CommandText = "DELETE FROM SIASTA2";
                mycommandStorico.ExecuteNonQuery();
                mycommandStorico.CommandText = "DELETE FROM TESTATA_DOCUMENTI";
                mycommandStorico.ExecuteNonQuery();
                mycommandStorico.CommandText = "DELETE FROM RIGHE_DOCUMENTI";
                mycommandStorico.ExecuteNonQuery();

              }
            }
          }
          #endregion
          else
          {
            #region insert per singola tabella
            #region SIAGPROM
            // GIRVIS keeps the first row per CLIENTE, GIORNO and PROGRESSIVO; later lines with the
            // same three values are dropped.
            if (snomefile.ToUpper().Trim().IndexOf("GIRVIS") >= 0)
            {
              GIRVIS my_rec_cli = F_record_GirVis(r);

              if (my_listgir.Where(ee => ee.CLIENTE == my_rec_cli.CLIENTE &&
              ee.GIORNO == my_rec_cli.GIORNO && ee.PROGRESSIVO == my_rec_cli.PROGRESSIVO).Count() == 0)
              {
                try
                {
                  my_listgir.Add(my_rec_cli);
                }
                catch { }
              }



            }

            #endregion
            else if (snomefile.ToUpper().Trim() == "SIASTA1" || snomefile.ToUpper().Trim() == "SIASTA2")
            {
              // Each statistics line counts toward irec even when F_record_SiaSta returns null and
              // nothing is kept.
              my_recsta = F_record_SiaSta(r);
              irec = irec + 1;
              if (my_recsta != null)
              {
                mylist_stat.Add(my_recsta);
              }
            }
            else if (snomefile.ToUpper().Trim() == "SIAQUESTIONARI")
            {
              // Questionnaire lines are applied directly by f_Update_Questionari; nothing is
              // collected, no table was emptied for them, and the insert phase has no branch for
              // this name.
              f_Update_Questionari(r);
              irec = irec + 1;
            }
            else  if (snomefile.ToUpper().Trim().IndexOf("SIACAL") >= 0)
            {
              // SIACAL rows go to the same GIRVIS list, but without PROGRESSIVO in the key, so a
              // second line for the same client and day is dropped.
              GIRVIS my_rec_cli = F_record_SiaCal(r);

              if (my_listgir.Where(ee => ee.CLIENTE == my_rec_cli.CLIENTE &&
              ee.GIORNO == my_rec_cli.GIORNO).Count() == 0)
              {
                try
                {
                  my_listgir.Add(my_rec_cli);
                }
                catch { }
              }



            }
            #region SIATIPIDOC
            else if (snomefile.ToUpper().Trim().IndexOf("TIPIDOC") >= 0)
            {
              TIPIDOC my_rec_tipidoc = F_record_Tipidoc(r);

              try
              {
                my_listtipidoc.Add(my_rec_tipidoc);
              }
              catch { }
            }
            #endregion

            #region SIAFILTROSCONTI
            else if (snomefile.ToUpper().Trim().IndexOf("SIAFILTROSCONTI") >= 0)
            {
              // One filter row per TIPOLOGIAVALORE; null records and later rows with the same
              // value are dropped.
              my_rec_SIAFILTROSCONTI = F_record_SIAFILTROSCONTI(r);
              if (my_rec_SIAFILTROSCONTI != null)
              {
                if (my_listsiafiltrosconti.Where(ee => ee.TIPOLOGIAVALORE == my_rec_SIAFILTROSCONTI.TIPOLOGIAVALORE).Count() <= 0)
                {
                  my_listsiafiltrosconti.Add(my_rec_SIAFILTROSCONTI);
                }

              }
            }
            #endregion

            #region SIACVBL
            else if (snomefile.ToUpper().Trim().IndexOf("SIACVBL") >= 0)
            {
              // Null records are skipped with continue; the rows are appended to the existing
              // SIACVBL rows loaded before the loop.
              SIACVBL my_rec_cvbl = F_record_siacvbl(r);
              if (my_rec_cvbl == null) continue;

              try
              {
                my_listsiacvbl.Add(my_rec_cvbl);
              }
              catch { continue; }



            }
            #endregion

            #region SIAFIL
            else if (snomefile.ToUpper().Trim() == "SIAFIL")
            {

              // Header rows are collected without a duplicate check; in the insert phase one of
              // them fills the in-memory Intestazione.
              SIAFIL mysiafil = F_record_siafil(r);
              if (mysiafil == null) continue;

              try
              {
                listsiafil.Add(mysiafil);
              }
              catch { continue; }



            }
            #endregion

            #region SIAPROMO
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
            {
              // Each promo file fills its own shared list; null records are skipped, and no
              // duplicate check is made.
              PROMO_TESTA my_recPromoTesta = F_record_PromoTesta(r);
              if (my_recPromoTesta != null)
              {
                lsListaPromoTesta.Add(my_recPromoTesta);
              }
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
            {
              PROMO_LISTA_ARTICOLI my_recPromoArticoli = F_record_PromoArticoli(r);
              if (my_recPromoArticoli != null)
              {
                lsListaArticoliPromo.Add(my_recPromoArticoli);
              }
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
            {
              PROMO_ATTIVE_CLIENTE my_recPromoClienti = F_record_PromoClienti(r);
              if (my_recPromoClienti != null)
              {
                lsListaPromoClienti.Add(my_recPromoClienti);
              }
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
            {
              PROMO_RIGHE_FILTRO my_recPromoRighe = F_record_PromoRighe(r);
              if (my_recPromoRighe != null)
              {
                lsListaPromoRighe.Add(my_recPromoRighe);
              }
            }
            #endregion
            #region SIACVWL
            else if (snomefile.ToUpper().Trim().IndexOf("SIACVWL") >= 0)
            {
              SIACVWL my_rec_cvwl = F_record_siacvwl(r);
              if (my_rec_cvwl == null) continue;

              try
              {
                my_listsiacvwl.Add(my_rec_cvwl);
              }
              catch { continue; }



            }
            #endregion

            else if (snomefile.ToUpper().Trim().IndexOf("GIACENZETENTATA") >= 0)
            {
              // The list is created on first use. Lines whose record is null or whose InizQtaUV1
              // is zero are skipped. In one configuration the first row per CodiceMagazzino,
              // CodiceProdotto and Lotto wins.
              my_rec_giacenzetentata = F_record_giacenze_tentata(r);
              if (my_listgiac == null)
                my_listgiac = new List<GIACENZETENTATA>();
              if (my_rec_giacenzetentata == null)
                continue;
              if (my_rec_giacenzetentata.InizQtaUV1 == 0)
                continue;
              if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
              {
                if (my_listgiac.Where(ee => ee.CodiceMagazzino == my_rec_giacenzetentata.CodiceMagazzino &&
                ee.CodiceProdotto == my_rec_giacenzetentata.CodiceProdotto && ee.Lotto == my_rec_giacenzetentata.Lotto).Count() == 0)
                { }
                else
                  continue;
              }
              try
              {
                // When the article's UMStandard is "C" and QxcC is above zero, the quantity is
                // divided by QxcC in this configuration (24 with QxcC 12 gives 2) and multiplied
                // by it in the next one (24 gives 288). Products missing from my_listart keep the
                // raw quantity.
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") >= 0)
                {
                  if (my_listart.Where(ee => ee.Codice == my_rec_giacenzetentata.CodiceProdotto).Count() > 0)
                  {
                    ARTICOLI my_rec_articolo = my_listart.Where(ee => ee.Codice == my_rec_giacenzetentata.CodiceProdotto ).
                      First();
                    if (my_rec_articolo.UMStandard == "C" && my_rec_articolo.QxcC > 0)
                    {
                      my_rec_giacenzetentata.InizQtaUV1 = my_rec_giacenzetentata.InizQtaUV1 / my_rec_articolo.QxcC;
                    }
                  }
                }
                else if (GestioneApplicazione.Cl_Applicazione.REGGIANA)
                {
                  if (my_listart.Where(ee => ee.Codice == my_rec_giacenzetentata.CodiceProdotto).Count() > 0)
                  {
                    ARTICOLI my_rec_articolo = my_listart.Where(ee => ee.Codice == my_rec_giacenzetentata.CodiceProdotto).
                      First();
                    if (my_rec_articolo.UMStandard == "C" && my_rec_articolo.QxcC > 0)
                    {
                      my_rec_giacenzetentata.InizQtaUV1 = my_rec_giacenzetentata.InizQtaUV1 * my_rec_articolo.QxcC;
                    }
                  }
                }
                my_listgiac.Add(my_rec_giacenzetentata);
              }
              catch
              {
                // A failure while converting or adding is counted in irec and the row is dropped,
                // so for this file irec counts errors, not lines.
                irec++;
              }
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIA_GIACENZE") >= 0)
            {
              // Each line is handled on its own by F_record_inizializza_giacenze; nothing is
              // collected, so the insert phase has no branch for this name.
              F_record_inizializza_giacenze(r);
            }
            #region SIAQTCARICHI
            else if (snomefile.ToUpper().Trim().IndexOf("SIAFTCARICHI") >= 0)
            {
              // Null records are skipped. Every row from this file gets NUMEROORDINE "**" and
              // DATAORDINE DateTime.MinValue before it is added to the rows already in SIAFTCAR.
              my_recsftcar = F_record_SiaftCar(r);
              if (my_recsftcar == null) continue;
              my_recsftcar.NUMEROORDINE = "**";
              my_recsftcar.DATAORDINE = DateTime.MinValue;
              try
              {
                my_listsiaftcar.Add(my_recsftcar);
              }
              catch { }
            }
            #endregion

            #region SIAQTCAR
            else if (snomefile.ToUpper().Trim().IndexOf("SIAFTCAR") >= 0)
            {
              // The plain SIAFTCAR file counts every line in irec and keeps each parsed record;
              // its table was emptied before the loop.
              my_recsftcar = F_record_SiaftCar(r);
              irec = irec + 1;
              try
              {
                my_listsiaftcar.Add(my_recsftcar);
              }
              catch { }
            }
            #endregion
            #region REPARTIMARGINI
            else if (snomefile.ToUpper().Trim().IndexOf("REPARTIMARGINI") >= 0)
            {
              // First row per Codicemacro wins; later lines for the same macro are skipped.
              REPARTIMARGINI my_rec_repartimargini = F_record_RepartiMargini(r);
              if (my_listrepmargini.Where(ee => ee.Codicemacro == my_rec_repartimargini.Codicemacro).Count() != 0) continue;
              try
              {
                my_listrepmargini.Add(my_rec_repartimargini);
              }
              catch { }
            }
            #endregion
            #region SIAVARART
            else if (snomefile.ToUpper().Trim().IndexOf("SIAVARART") >= 0)
            {
              // Null records are skipped; the rest are collected for a single InsertAll after the
              // loop.
              SIAVARART my_recvarart = F_record_SiaSIAVARART(r);
              if (my_recvarart == null) continue;
              try
              {
                my_listsiavarart.Add(my_recvarart);
              }
              catch { }
            }
            #endregion

            #region SIANUMORD
            else if (snomefile.ToUpper().Trim().IndexOf("SIANUMORD") >= 0)
            {
              // irec counts the line before the null check, so skipped lines are counted too.
              my_recsnord = F_record_SiaSIANUMORD(r);
              irec = irec + 1;
              if (my_recsnord == null) continue;
              try
              {
                my_listsianumord.Add(my_recsnord);
              }
              catch { }
            }
            #endregion
            #region SIAVUO
            else if (snomefile.ToUpper().Trim().IndexOf("SIASVUO") >= 0)
            {
              // First row per CODICE and ARTICOLO wins. Exceptions from the duplicate check are
              // kept in st and the line is dropped.
              my_rec_vuoticli = F_record_SiaSVuo(r);
              try
              {
                if (My_ListVuotiClienti.Where(ee => ee.CODICE == my_rec_vuoticli.CODICE && ee.ARTICOLO == my_rec_vuoticli.ARTICOLO).Count() == 0)
                {
                  try
                  {
                    My_ListVuotiClienti.Add(my_rec_vuoticli);
                  }
                  catch { }
                }
              }
              catch (Exception ex)
              {
                string st = ex.Message;
              }
            }
            #endregion

            #region SIAMD1
            else if (snomefile.ToUpper().Trim().IndexOf("SIAMD1") >= 0)
            {
              // SIAMD1, SIAMD2 and SIAMD3 each keep the first row per CLIENTE and DATA; later
              // lines for the same pair are skipped.
              my_recsiamd1 = F_record_SiaMd1(r);
              if (my_list_siamd1.Where(ee => ee.CLIENTE == my_recsiamd1.CLIENTE && ee.DATA == my_recsiamd1.DATA).Count() != 0)
                continue;

              try
              {
                my_list_siamd1.Add(my_recsiamd1);
              }
              catch { }
            }
            #endregion

            #region SIAMD2
            else if (snomefile.ToUpper().Trim().IndexOf("SIAMD2") >= 0)
            {
              my_recsiamd2 = F_record_SiaMd2(r);
              if (my_list_siamd2.Where(ee => ee.CLIENTE == my_recsiamd2.CLIENTE && ee.DATA == my_recsiamd2.DATA).Count() != 0) continue;

              try
              {
                my_list_siamd2.Add(my_recsiamd2);
              }
              catch { }
            }
            #endregion

            #region SIAMD3
            else if (snomefile.ToUpper().Trim().IndexOf("SIAMD3") >= 0)
            {

              my_recsiamd3 = F_record_SiaMd3(r);
              if (my_list_siamd3.Where(ee => ee.CLIENTE == my_recsiamd3.CLIENTE && ee.DATA == my_recsiamd3.DATA).Count() != 0) continue;

              try
              {
                my_list_siamd3.Add(my_recsiamd3);
              }
              catch { }
            }
            #endregion
            #region SIASTRA
            else if (snomefile.ToUpper().Trim().IndexOf("SIASTRA") >= 0)
            {
              // posstra is passed before being advanced, so the first SIASTRA line gets 0, the
              // second 1, and so on.
              my_recstra = F_record_SiaStra(r,posstra);
              posstra++;
              if (my_recstra == null) continue;
              try
              {
                my_listsiastra.Add(my_recstra);
              }
              catch { }
            }
            #endregion


            #region  SiaPretes
            else if (snomefile.ToUpper().Trim().IndexOf("SIAPRETES") >= 0)
            {
              // Null records are skipped; no duplicate check is made for these rows.
              my_recprete = F_record_SiaPretes(r);

              if (my_recprete == null) continue;
              try
              {
                my_listsiapretes.Add(my_recprete);
              }
              catch { }
            }
            #endregion

            #region  SIAPREDET
            else if (snomefile.ToUpper().Trim().IndexOf("SIAPREDET") >= 0)
            {
              continue;
            }
            #endregion
            #region  SFIAGAMMA
            else if (snomefile.ToUpper().Trim().IndexOf("SIAGAMMA") >= 0)
            {
              // Null records are skipped, and the first row per CodiceGamma and ARTICOLO wins.
              SIAGAMMA mysiagamma = F_record_SiaGamma(r);

              if (mysiagamma == null) continue;
              if (my_listsiagamma.Where(ee => ee.CodiceGamma == mysiagamma.CodiceGamma && ee.ARTICOLO == mysiagamma.ARTICOLO).Count() != 0)
                continue;
              try
              {
                my_listsiagamma.Add(mysiagamma);
              }
              catch { }
            }
            #endregion

            #region SIANOVITA
            else if (snomefile.ToUpper().Trim().IndexOf("SIANOVITA") >= 0)
            {
              // Null records are skipped; novelty rows are collected without a duplicate check.
              SIANOVITA my_recsianovita = F_record_SiaNovita(r);
              if (my_recsianovita == null) continue;
              try
              {
                my_listsianovita.Add(my_recsianovita);
              }
              catch { }
            }
            #endregion

            #region  SIAEAN
            else if (snomefile.ToUpper().Trim().IndexOf("SIAEAN") >= 0)
            {
              // Collected into my_listsiaean, which is written to CODICIEAN, the table emptied by
              // the last DELETE chosen for this name.
              CODICIEAN my_recean = F_record_SiaEan(r);
              if (my_recean == null) continue;
              try
              {
                my_listsiaean.Add(my_recean);
              }
              catch { }
            }
            #endregion
            #region SIACLIF
            else if (snomefile.ToUpper().Trim().IndexOf("SIACLIF") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") < 0)
            {

              // SIACLIF lines are parsed by F_record_SIAFAT; null records are dropped and the
              // first record per CODICE wins.
              SIACLIF my_rec = F_record_SIAFAT(r);
              if (my_rec != null)
              {
                if (my_listsiaclif.Where(ee => ee.CODICE == my_rec.CODICE).Count() == 0)
                {
                  my_listsiaclif.Add(my_rec);
                }
              }
            }
            #endregion
            #region SIACLIFAT
            else if (snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") >= 0)
            {

              // First record per CODICE wins; null records are dropped.
              my_rec_siaclifat = F_record_SIACLIFAT(r);
              if (my_rec_siaclifat != null)
              {
                if (my_listsiaclifat.Where(ee => ee.CODICE == my_rec_siaclifat.CODICE).Count() == 0)
                {
                  my_listsiaclifat.Add(my_rec_siaclifat);
                }
              }
            }
            #endregion

            #region inserimento SIACLI
            else if (snomefile.ToUpper().Trim() == "SIACLI")
            {
              // irec counts every line; null records are dropped and the first record per Codice
              // wins.
              my_rec_clienti = F_record_Clienti(r);
              irec = irec + 1;
              if (my_rec_clienti != null)
              {
                if (my_list.Where(ee => ee.Codice == my_rec_clienti.Codice).Count() == 0)
                {
                  try
                  {
                    my_list.Add(my_rec_clienti);
                  }
                  catch { }
                }
              }
            }
            #endregion
            else if (snomefile.ToUpper().Trim().IndexOf("SIAVARART") >= 0)
            {
              if (my_listsiavarart.Count > 0)
              {
                using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
                {
                  conn.CreateTable<SIAVARART>();

                  conn.InsertAll(my_listsiavarart, true);
                  // Commit Transaction

                  conn.Close();
                  conn.Dispose();
                  my_listsiavarart.Clear();
                  my_listsiavarart = null;
                }
              }
              my_recsiavarart = null;
            }
            else if (snomefile.ToUpper().Trim().IndexOf("DISTR_CLI") >= 0)
            {
              // When CC is not already "2", the client's rows in testata_ordine_sto decide: any
              // non-null maximum numeroordine sets CC to "2". A failed query leaves CC unchanged,
              // and the reader is closed before the command is reused.
              my_rec_clienti = F_record_Clienti_DISTR_CLI(r);
              if (mycommandStorico == null)
              {
                mycommandStorico = conn.CreateCommand();
              }
              if (my_rec_clienti.CC != "2")
              {
                mycommandStorico.CommandText = "select max(numeroordine) as max from testata_ordine_sto where cliente=@cliente";
                mycommandStorico.Parameters.Clear();
                mycommandStorico.Parameters.AddWithValue("@cliente", my_rec_clienti.Codice);
                SqliteDataReader srmax = null;
                try
                {
                  srmax = mycommandStorico.ExecuteReader();
                  if (srmax.Read())
                  {
                    if (srmax["max"] != System.DBNull.Value)
                    {
                      my_rec_clienti.CC = "2";
                    }
                  }
                }
                catch { }
                if (srmax != null)
                  srmax.Close();
                mycommandStorico.Parameters.Clear();
              }
              // List.IndexOf compares with the element type's Equals; unless AnagraficaClienti
              // overrides it, a freshly parsed record is never found, and every record is added.
              // The same holds for the other IndexOf checks below.
              if (my_list.IndexOf(my_rec_clienti) >= 0)
                continue;
              try
              {
                my_list.Add(my_rec_clienti);
              }
              catch { }
            }
            #region inserimento CANVASSM
            else if (snomefile.ToUpper().Trim().IndexOf("SIACVM") >= 0)
            { //inserimento
              // Canvass headers are collected here and written after the loop; SIACVD and SIACV2
              // imports later load them to check their details.
              my_reccvs = F_record_Testatacanvass(r);
              if (my_listcvsm.IndexOf(my_reccvs) >= 0)
                continue;
              try
              {
                my_listcvsm.Add(my_reccvs);
              }
              catch { }

            }
            #endregion
            #region inserimento CANVASSD
            else if (snomefile.ToUpper().Trim().IndexOf("SIACVD") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIACV2") < 0)
            { //inserimento
              // A line that fills CodSconto1 (offset 21, 2 characters), Fornitore (48, 10),
              // Sottolinea (58, 4) or CodPromo (62, 3) is a group rule. It is stored once as
              // parsed, then expanded into one detail per article matching the first non-blank of
              // these fields, in that order.
              if (r.Substring(21, 2).Trim() != "" || r.Substring(48, 10).Trim() != ""
                                                  || r.Substring(58, 4).Trim() != "" || r.Substring(62, 3).Trim() != "")
              {
                my_rec_canvassd = F_record_Dettagliocanvass(r, "V", my_listcvsm, my_listart, my_listtab, "");
                // The parsed row is kept only if its CODICE is among the CANVASSM headers loaded
                // before the loop.
                if (my_listcvsm.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                {
                  if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                  {
                    try
                    {
                      my_listcvsd.Add(my_rec_canvassd);
                    }
                    catch { }
                  }
                }



                if (mycommandStorico == null)
                  mycommandStorico = conn.CreateCommand();
                string valore = "";
                // If offsets 21-22 are blank but 48-57 hold a value, articles are matched on
                // Fornitore, and Sottolinea and CodPromo are ignored even when filled too.
                if (r.Substring(21, 2).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where CodSconto1=@valore";
                  valore = r.Substring(21, 2).Trim();
                }
                else if (r.Substring(48, 10).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where Fornitore=@valore";
                  valore = r.Substring(48, 10).Trim();
                }
                else if (r.Substring(58, 4).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where Sottolinea=@valore";
                  valore = r.Substring(58, 4).Trim();
                }
                else if (r.Substring(62, 3).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where CodPromo=@valore";
                  valore = r.Substring(62, 3).Trim();
                }
                mycommandStorico.Parameters.Clear();
                mycommandStorico.Parameters.AddWithValue("@valore", valore);
                try
                {
                  SqliteDataReader sqld = mycommandStorico.ExecuteReader();
                  while (sqld.Read())
                  {
                    // Each matching article gives a row built from the same line with that
                    // article's Codice. It is kept only when my_listcvsd already holds a row with
                    // the same CODICE, which the first parse of the line can supply.
                    my_rec_canvassd = F_record_Dettagliocanvass(r, "V", my_listcvsm, my_listart, my_listtab, sqld["Codice"].ToString());
                    if (my_listcvsd.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                    {
                      if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                      {
                        try
                        {
                          my_listcvsd.Add(my_rec_canvassd);
                        }
                        catch { }
                      }
                    }
                  }
                  sqld.Close();
                  mycommandStorico.Parameters.Clear();
                  // continue moves to the next line whatever happened; a query error is kept in es
                  // and the line's expansion is lost.
                  continue;
                }
                catch (Exception ex)
                {
                  string es = ex.Message;
                  mycommandStorico.Parameters.Clear();
                  continue;
                }
              }
              else
              {
                // A line without any group field is a single-article detail, kept under the same
                // CANVASSM check.
                my_rec_canvassd = F_record_Dettagliocanvass(r, "V", my_listcvsm, my_listart, my_listtab, "");
                if (my_listcvsm.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                {
                  if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                  {
                    try
                    {
                      my_listcvsd.Add(my_rec_canvassd);
                    }
                    catch { }
                  }
                }
              }
            }
            #endregion
            #region inserimento CANVASSD
            else if (snomefile.ToUpper().Trim().IndexOf("SIACV2") >= 0)
            { //inserimento
              // Lines of 50 characters or fewer are skipped. The same expansion as for SIACVD
              // follows, with fields at offsets 41, 65, 75 and 79 and F_record_DettagliocanvassOma
              // called with "O".
              if (r.Length <= 50) continue;
              if (r.Substring(41, 2).Trim() != "" || r.Substring(65, 10).Trim() != ""
                                                || r.Substring(75, 4).Trim() != "" || r.Substring(79, 3).Trim() != "")
              {
                my_rec_canvassd = F_record_DettagliocanvassOma(r, "O", my_listcvsm, my_listart, my_listtab, "");
                if (my_listcvsm.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                {
                  if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                  {
                    try
                    {
                      my_listcvsd.Add(my_rec_canvassd);
                    }
                    catch { }
                  }
                }


                if (mycommandStorico == null)
                  mycommandStorico = conn.CreateCommand();
                string valore = "";
                if (r.Substring(41, 2).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where CodSconto1=@valore";
                  valore = r.Substring(41, 2).Trim();
                }
                else if (r.Substring(65, 10).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where Fornitore=@valore";
                  valore = r.Substring(65, 10).Trim();
                }
                else if (r.Substring(75, 4).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where Sottolinea=@valore";
                  valore = r.Substring(75, 4).Trim();
                }
                else if (r.Substring(79, 3).Trim() != "")
                {
                  mycommandStorico.CommandText = "select * from articoli where CodPromo=@valore";
                  valore = r.Substring(79, 3).Trim();
                }
                mycommandStorico.Parameters.Clear();
                mycommandStorico.Parameters.AddWithValue("@valore", valore);
                try
                {
                  SqliteDataReader sqld = mycommandStorico.ExecuteReader();
                  while (sqld.Read())
                  {
                    my_rec_canvassd = F_record_DettagliocanvassOma(r, "O", my_listcvsm, my_listart, my_listtab, sqld["Codice"].ToString());
                    if (my_listcvsd.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                    {
                      if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                      {
                        try
                        {
                          my_listcvsd.Add(my_rec_canvassd);
                        }
                        catch { }
                      }
                    }
                  }
                  sqld.Close();
                  mycommandStorico.Parameters.Clear();
                  continue;
                }
                catch (Exception ex)
                {
                  string es = ex.Message;
                  mycommandStorico.Parameters.Clear();
                  continue;
                }
              }
              else
              {
                my_rec_canvassd = F_record_DettagliocanvassOma(r, "O", my_listcvsm, my_listart, my_listtab, "");
                if (my_listcvsm.Where(ee => ee.CODICE == my_rec_canvassd.CODICE).Count() > 0)
                {
                  if (my_listcvsd.IndexOf(my_rec_canvassd) < 0)
                  {
                    try
                    {
                      my_listcvsd.Add(my_rec_canvassd);
                    }
                    catch { }
                  }
                }
              }
            }
            #endregion

            #region inserimento SIAAGE
            else if (snomefile.ToUpper().Trim().IndexOf("SIAAGE3") >= 0)
            {
              // Only a line whose offset 54-56 equals this terminal's Codice_terminale updates the
              // numerators; lines for other terminals are ignored.
              if (r.Substring(54, 3) == GestioneApplicazione.Cl_Applicazione.Codice_terminale)
              {
                f_Update_Numeratori_Tentata_Vendita(r);
              }
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAAGE2") >= 0)
            {
              // Same terminal filter as SIAAGE3, but the line goes to
              // f_Update_Numeratori_Tentata_Vendita_Vellavia.
              if (r.Substring(54, 3) == GestioneApplicazione.Cl_Applicazione.Codice_terminale)
              {
                f_Update_Numeratori_Tentata_Vendita_Vellavia(r);
              }
            }
            else if (snomefile.ToUpper().Trim().IndexOf("DISTR_AGE") >= 0)
            {
              // Agents with a null CODICE are dropped.
              AGENTI my_rectale_DISTR_AGE = F_record_Agenti_DISTR_AGE(r);
              if (my_listag.IndexOf(my_rectale_DISTR_AGE) >= 0)
                continue;
              try
              {
                if (my_rectale_DISTR_AGE.CODICE != null)
                  my_listag.Add(my_rectale_DISTR_AGE);
              }
              catch { }
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0)
            { //inserimento
              // irec counts every line, including those later dropped for a null CODICE.
              AGENTI my_rectale = F_record_Agenti(r);
              irec = irec + 1;
              if (my_listag.IndexOf(my_rectale) >= 0)
                continue;


              try
              {
                if (my_rectale.CODICE != null)
                  my_listag.Add(my_rectale);
              }
              catch { }

            }

            #endregion
            #region inserimento DISPONIBILTA
            else if (snomefile.ToUpper().Trim().IndexOf("SIADISP") >= 0)
            { //inserimento
              // Rows with a null ARTICOLO are dropped.
              DISPONIBILITA my_rec_dispo = F_record_Disponibilita(r);
              if (my_listdispo.IndexOf(my_rec_dispo) >= 0)
                continue;
              try
              {
                if (my_rec_dispo.ARTICOLO != null)
                  my_listdispo.Add(my_rec_dispo);
              }
              catch { }

            }
            #endregion

            #region inserimento SIALISCAU
            else if (snomefile.ToUpper().Trim().IndexOf("SIALISCAU") >= 0)
            { //inserimento
              // Rows with a null CODICELISTINO are dropped.
              SIALISCAU my_recsialiscau = F_record_LisCau(r);
              if (my_listsialiscau.IndexOf(my_recsialiscau) >= 0)
                continue;
              try
              {
                if (my_recsialiscau.CODICELISTINO != null)
                  my_listsialiscau.Add(my_recsialiscau);
              }
              catch
              { }

            }
            #endregion
            #region inserimento SIABORS
            else if (snomefile.ToUpper().Trim().IndexOf("SIABORS") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIABORS2") < 0)
            {
              // SIABORS rows are collected here and written by the separate SIABORS block right
              // after the loop.
              my_recborso = F_record_SiaBors(r);
              if (my_listsiabors.IndexOf(my_recborso) >= 0)
                continue;
              try
              {
                my_listsiabors.Add(my_recborso);
              }
              catch { }

            }
            #endregion
            #region inserimento SIABORS2
            else if (snomefile.ToUpper().Trim().IndexOf("SIABORS2") >= 0)
            {
              my_recborso2 = F_record_SiaBors2(r);
              if (my_listsiabors2.IndexOf(my_recborso2) >= 0)
                continue;
              try
              {
                my_listsiabors2.Add(my_recborso2);
              }
              catch { }

            }
            #endregion
            #region inserimento TABELLE
            else if (snomefile.ToUpper().Trim().IndexOf("SIATAB") >= 0)
            { //inserimento
              // First row per TIPO and CODICE wins; the list is written to TABELLE after the loop.
              TABELLE my_rec_tabelle = F_record_Tabelle(r);
              if (my_listtab.Where(ee => ee.TIPO == my_rec_tabelle.TIPO && ee.CODICE == my_rec_tabelle.CODICE).Count() > 0)
                continue;
              try
              {
                my_listtab.Add(my_rec_tabelle);
              }
              catch
              { }

            }
            #endregion
            #region inserimento DESCRIZIONI
            else if (snomefile.ToUpper().Trim().IndexOf("SIADES") >= 0)
            { //inserimento
              // Descriptions are written after the loop by the REPARTIMARGINI/SIADES chain.
              DefinizioneTipi.SIADES my_rec_des = F_record_Siades(r);
              if (my_listsiades.IndexOf(my_rec_des) >= 0)
                continue;
              try
              {
                my_listsiades.Add(my_rec_des);
              }
              catch
              { }

            }
            #endregion
            #region inserimento SIACLIENTIGAMME
            else if (snomefile.ToUpper().Trim() == "SIACLIENTIGAMME")
            { //inserimento
              // Null records are skipped, and the first row per CODICECLIENTE and CODICEARTGRU
              // wins.
              my_rec_SIACLIENTIGAMME = F_record_SIACLIENTIGAMME(r);
              if (my_rec_SIACLIENTIGAMME != null)
              {
                if (my_listsiaclientigamme.Where(ee => ee.CODICECLIENTE == my_rec_SIACLIENTIGAMME.CODICECLIENTE &&
                   ee.CODICEARTGRU == my_rec_SIACLIENTIGAMME.CODICEARTGRU).Count() == 0)
                {
                  my_listsiaclientigamme.Add(my_rec_SIACLIENTIGAMME);
                }

              }
            }
            #endregion
            #region inserimento ARTICOLI
            else if (
                snomefile.ToUpper().Trim().IndexOf("SIAART") >= 0)
            { //inserimento
              // Lines whose trimmed length is 82 or less, or that have an 'S' at offset 83, are
              // skipped. The first record per Codice wins.
              if (r.Trim().Length <= 82) continue;
              if (r.Substring(83, 1) == "S")
                continue;
              my_rec_art = F_record_Articoli(r);
              if ((my_listart.Where(ee => ee.Codice == my_rec_art.Codice).Count() > 0))
                continue;

              try
              {
                // Unless PrevenditaDiretta is on, a non-empty SIAVART list acts as a whitelist on
                // the trimmed MacroReparto: with Macro values "1" and "2", an article whose
                // MacroReparto is "3" is dropped. With an empty list, or with PrevenditaDiretta,
                // every article is kept.
                if (!GestioneApplicazione.Cl_Applicazione.Obj_vendita.PrevenditaDiretta)
                {
                  if (my_listsiavart.Count() > 0)
                  {
                    if (my_listsiavart.Where(ee => ee.Macro == my_rec_art.MacroReparto.Trim()).Count() > 0)
                    {
                      my_listart.Add(my_rec_art);
                    }

                  }
                  else
                  {
                    my_listart.Add(my_rec_art);
                  }

                }
                else
                {
                  my_listart.Add(my_rec_art);
                }
              }
              catch { }

            }
            else if (snomefile.ToUpper().Trim().IndexOf("DISTR_ART") >= 0)
            {
              // Same skip rules as SIAART. Each remaining line yields both an article and a price
              // row, each added unless IndexOf finds it.
              if (r.Trim().Length <= 82) continue;
              if (r.Substring(83, 1) == "S")
                continue;
              my_rec_art = F_record_Articoli_DISTR_ART(r);
              if (my_listart.IndexOf(my_rec_art) < 0)
              {
                try
                {
                  my_listart.Add(my_rec_art);
                }
                catch { }
              }
              my_rec_listino = F_record_Articoli_DISTR_LIST(r);

              if (my_listlist.IndexOf(my_rec_listino) >= 0)
                continue;
              try
              {
                my_listlist.Add(my_rec_listino);
              }
              catch
              { }



            }
            #endregion
            #region SIAGCONS
            else if (snomefile.ToUpper().Trim().IndexOf("SIAGCONS") >= 0)
            {
              GIRICONSEGNA my_recConsegna = F_record_Giri(r);
              if (my_listgir_consegna.IndexOf(my_recConsegna) >= 0)
                continue;
              try
              {
                my_listgir_consegna.Add(my_recConsegna);
              }
              catch { }
            }

            #endregion
            #region inserimento SIALIS
            else if (snomefile.ToUpper().Trim().IndexOf("SIALIS") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIALISCAU") < 0)
            {
              try
              {
                // irec counts each line before the duplicate test, and any error on a line is kept
                // in st and ignored.
                my_rec_listino = F_record_Listini(r);


                irec = irec + 1;
                // In one configuration, an article with UMStandard "U" and QConf above 1 has its
                // price divided by QConf: Prezzo 12.00 with QConf 6 becomes 2.00. Articles not in
                // my_listart keep their price.
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") >= 0 )
                {

                  if (my_listart.Where(ee => ee.Codice == my_rec_listino.Codice).Count() > 0)
                  {
                    ARTICOLI my_rec_articolo = my_listart.Where(ee => ee.Codice == my_rec_listino.Codice).
                      First();
                    if (my_rec_articolo.QConf > 1 && my_rec_articolo.UMStandard == "U")
                    {
                      my_rec_listino.Prezzo = my_rec_listino.Prezzo / my_rec_articolo.QConf;
                    }
                  }
                }
                // A price row is kept once per TabCli, Codice, Giorno, Cliente and Valuta. After
                // more than 20000 counted lines the first duplicate stops reading, and the rows
                // collected so far are still saved.
                if (my_listlist.Where(ee => ee.TabCli == my_rec_listino.TabCli &&
                  ee.Codice == my_rec_listino.Codice &&
                  ee.Giorno == my_rec_listino.Giorno &&
                  ee.Cliente == my_rec_listino.Cliente &&
                  ee.Valuta == my_rec_listino.Valuta).Count() == 0)
                {
                  my_listlist.Add(my_rec_listino);
                }
                else
                {
                  if (irec > 20000)
                  {
                    break;
                  }
                }
              }
              catch (Exception ex)
              {
                string st = ex.Message;
              }
            }
            #endregion

            #region SIAPRIG

            else if (snomefile.ToUpper().Trim().IndexOf("SIAPRIG") >= 0)
            {
              try
              {
                // Rows are added without a duplicate check; a parse or add failure is kept in st
                // and the line is dropped.
                my_recsiaprig = F_record_Siaprig(r);
                my_listsiaprig.Add(my_recsiaprig);
              }
              catch (Exception ex)
              {
                string st = ex.Message;
              }
            }
            #endregion

            #region inserimento PARTITE
            else if (snomefile.ToUpper().Trim() == "SIAPAR" )
            {
              try
              {
                if (r.Length > 0)
                {
                  // First row per NumeroDoc, Cliente and DataDoc. Outside one configuration the
                  // record passes through f_Verifica_Incassi with the stored PARTITESTO rows. Only
                  // rows whose Importo is then non-zero are kept.
                  my_rec_partite = F_record_Partite(r);
                  if (my_listpart.Where(ee => ee.NumeroDoc == my_rec_partite.NumeroDoc &&
                          ee.Cliente == my_rec_partite.Cliente && ee.DataDoc == my_rec_partite.DataDoc).Count() <= 0)
                  {
                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
                      my_rec_partite = f_Verifica_Incassi(my_listpartsto, my_rec_partite);
                    if(my_rec_partite.Importo != 0.00)
            {
                      my_listpart.Add(my_rec_partite);
                    }
                  }
                }
              }
              catch { }
            }
            else if (snomefile.ToUpper().Trim() == "SIAPARTITE" )
            {
              try
              {
                if (r.Length > 0)
                {
                  my_rec_partite = F_record_Partite(r);
                  // Items dated before a fixed cutoff are dropped. Every remaining item passes
                  // through f_Verifica_Incassi, and only non-zero Importo values are kept.
                  DateTime dateScelta = new DateTime(2016, 01, 01);

                  if (my_listpart.IndexOf(my_rec_partite) < 0 &&
                  my_rec_partite.DataDoc >= dateScelta)
                  {
                    my_rec_partite = f_Verifica_Incassi(my_listpartsto, my_rec_partite);
                    if (my_rec_partite.Importo != 0.00)
                    {
                      my_listpart.Add(my_rec_partite);
                    }
                  }
                }
              }
              catch { }
            }
            #endregion

            #region inserimento SIAVART RELAZIONI COL PRODOTTO
            else if (snomefile.ToUpper().Trim() == "SIAVART")
            {
              try
              {
                if (r.Length > 0)
                {
                  // Only an exact SIAVART name reaches this branch, since names containing
                  // SIAVARART are taken earlier in the chain.
                  SIAVART myrec2 = F_record_SIAVART(r);
                  my_listsiavart.Add(myrec2);
                  }
                }
              catch { }
            }
            #endregion

            #region inserimento SOTTOREPARTI

            else if (snomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0)
            {


              SOTTOREPARTI my_recsottoreparti = null;
              // With Sposta_Livello, only lines with both sub-codes filled are kept, and the first
              // nine characters become the macro: "001002003" stays whole. Otherwise the same text
              // splits into macro "001", reparto "002" and sottoreparto "003". The description is
              // always characters 9 to 38.
              if (GestioneApplicazione.Cl_Applicazione.Sposta_Livello)
              {
                if (r.Substring(3, 3).Trim() != "" && r.Substring(6, 3).Trim() != "")
                {
                  my_recsottoreparti = new SOTTOREPARTI()
                  {
                    Codicemacro = r.Substring(0, 9).Trim(),
                    Codicereparto = "",
                    Codicesottoreparto = "",
                    Descrizione = r.Substring(9, 30).Trim()
                  };

                }
              }
              else
              {
                my_recsottoreparti = new SOTTOREPARTI()
                {
                  Codicemacro = r.Substring(0, 3).Trim(),
                  Codicereparto = r.Substring(3, 3).Trim(),
                  Codicesottoreparto = r.Substring(6, 3).Trim(),
                  Descrizione = r.Substring(9, 30).Trim()
                };
              }
              if (my_recsottoreparti == null) continue;

              // Rows with a blank macro are skipped. For one Tipo_Azienda value, rows whose
              // description is GENERICA are left out too.
              if (my_recsottoreparti.Codicemacro.Trim() != "")
              {
                if (my_listsott.IndexOf(my_recsottoreparti) >= 0)
                  continue;

                try
                { //Azienda
                  if ((GestioneApplicazione.Cl_Applicazione.Tipo_Azienda != "VALDATEC") ||
                      (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC" &&
                      my_recsottoreparti.Descrizione.Trim().ToUpper()  != "GENERICA"))
                  {
                    my_listsott.Add(my_recsottoreparti);
                  }
                }
                catch (Exception ex)
                {
                  string st = ex.Message;
                }
              }
            }
            #endregion

            #region inserimento STORICO
            else if (snomefile.ToUpper().Trim().IndexOf("SIACOM") >= 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
              // In this configuration each history line is inserted straight through conscr, with
              // no checks and no duplicate test.
              my_rec_sto = null;
              my_rec_sto = F_record_Storico_Siacom(r);
              conscr.Insert(my_rec_sto);
              irec = irec + 1;
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
            {

              // The required line length depends on Tipo_Azienda: lines must be longer than 295
              // characters for one value and longer than 260 otherwise.
              if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
              {
                contatore = 295;
              }
              else
              {
                contatore = 260;
              }
              if (r.Length <= 0) continue;
              if (r.Length <= contatore) continue;
              // Characters 113 to 127 must not be blank; such lines are skipped before irec is
              // counted.
              if (r.Substring(113, 15).Trim() == "") continue;

              irec = irec + 1;
              my_rec_sto = null;
              my_rec_sto = F_record_Storico(r);
              if (my_rec_sto == null) continue;
              if (my_rec_sto == null) continue;
              if (my_rec_sto.Cliente.Trim() == "") continue;
              if (my_rec_sto.Articolo.Trim() == "") continue;
              // A row needs a client, an article and some quantity: QtaVenduta 0 with Omaggi 2 is
              // kept, while 0 and 0 is skipped.
              if (my_rec_sto.QtaVenduta <= 0 && my_rec_sto.Omaggi <= 0) continue;
              try
              {
                try
                {

                  my_recsto = null;
                  // Only the first history row per Cliente and Articolo is stored. STORICO is not
                  // emptied for this file, so rows already there block later ones for the same
                  // pair.
                  my_recsto = conscr.Table<STORICO>().Where(ee => ee.Cliente == my_rec_sto.Cliente
                               && ee.Articolo == my_rec_sto.Articolo).FirstOrDefault();
                  if (my_recsto == null)
                  {
                    try
                    {
                      conscr.Insert(my_rec_sto);
                    }
                    catch (Exception ex)
                    {
                      sErr = ex.Message;
                    }
                  }
                }
                catch (Exception ex)
                {
                  sErr = ex.Message;
                }

              }
              catch (Exception ex)
              {
                sErr = ex.Message;
              }
            }

            #endregion
            #region inserimento sconti
            else if (snomefile.ToUpper().Trim() == "SIASCO")
            {
              irec = irec + 1;

              // Types 2, 3 and 4 move every tier from OmaggiQ2 to OmaggiQ7 with a positive
              // threshold into its own SCONTIQUANTITA row, then zero that tier on the discount
              // row. For example, OmaggiQ2 10 with ScontoQ2 5 gives a row with qtamin 10 and
              // SCONTO 5, and the discount row keeps 0 for both.
              my_rec_sconti = F_record_Sconti(r);
              my_reco_key = null;
              my_reco_key = new SCONTI_KEY();
              my_reco_key.Tipo = my_rec_sconti.Tipo;
              my_reco_key.Gruppo = my_rec_sconti.Tipo;
              my_reco_key.Codicearticolo = my_rec_sconti.Codicearticolo;
              my_reco_key.DataInizio = my_rec_sconti.DataInizio;
              my_reco_key.DataFine = my_rec_sconti.DataFine;
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ2 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ2;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ2;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }

                  my_rec_sconti.OmaggiQ2 = 0.00;
                  my_rec_sconti.ScontoQ2 = 0.00;
                }
              }
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ3 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ3;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ3;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }

                  my_rec_sconti.OmaggiQ3 = 0.00;
                  my_rec_sconti.ScontoQ3 = 0.00;
                }
              }
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ4 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ4;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ4;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }

                  my_rec_sconti.OmaggiQ4 = 0.00;
                  my_rec_sconti.ScontoQ4 = 0.00;
                }
              }
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ5 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ5;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ5;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }

                  my_rec_sconti.OmaggiQ5 = 0.00;
                  my_rec_sconti.ScontoQ5 = 0.00;
                }
              }
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ6 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ6;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ6;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }

                  my_rec_sconti.OmaggiQ6 = 0.00;
                  my_rec_sconti.ScontoQ6 = 0.00;
                }
              }
              if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
              {
                if (my_rec_sconti.OmaggiQ7 > 0)
                {
                  my_recsco = new SCONTIQUANTITA();
                  my_recsco.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                  my_recsco.CODICECLICAT = my_rec_sconti.Gruppo;
                  my_recsco.DATAINIZIO = my_rec_sconti.DataInizio;
                  my_recsco.DATAFINE = my_rec_sconti.DataFine;
                  my_recsco.qtamin = my_rec_sconti.OmaggiQ7;
                  my_recsco.SCONTO = my_rec_sconti.ScontoQ7;
                  if (my_listscontiquantita.IndexOf(my_recsco) < 0)
                  {
                    try
                    {
                      my_listscontiquantita.Add(my_recsco);
                    }
                    catch { }
                  }
                  my_rec_sconti.OmaggiQ7 = 0.00;
                  my_rec_sconti.ScontoQ7 = 0.00;
                }
              }




              // The discount row is kept once per Tipo, DataInizio, DataFine, Codicearticolo and
              // Gruppo, and its key is stored in my_listsco_key next to it.
              if (my_listsco_key.IndexOf(my_reco_key) < 0)
              {
                try
                {
                  if (my_listsco.Where(ee => ee.Tipo == my_rec_sconti.Tipo &&
                  ee.DataInizio == my_rec_sconti.DataInizio &&
                  ee.DataFine == my_rec_sconti.DataFine &&
                  ee.Codicearticolo == my_rec_sconti.Codicearticolo &&
                  ee.Gruppo == my_rec_sconti.Gruppo).Count() == 0)
                  {
                    my_listsco.Add(my_rec_sconti);
                    my_listsco_key.Add(my_reco_key);
                  }
                }
                catch { }
              }
            }
            #endregion
            #endregion
          }
        }
        #region insert per for

        // After the loop each file kind writes its list with sqlite-net. CreateTable makes sure
        // the table exists, and InsertAll with true runs the whole insert in one transaction. Each
        // list is then cleared and set to null.
        if (snomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0 && my_listsott.Count > 0)
        {
          using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
          {
            conn.CreateTable<SOTTOREPARTI>();
            conn.InsertAll(my_listsott, true);
            conn.Close();
            conn.Dispose();
            my_listsott.Clear();
            my_listsott = null;
          }
        }
        rittef = false;
        // SIAVART rows are written first, so the cleanup queries below see them. This block runs
        // on its own, before the chain of insert branches.
        if (snomefile.ToUpper().Trim().IndexOf("SIAVART") >= 0)
        {
          if (my_listsiavart.Count > 0)
          {
            rittef = true;
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAVART>();
              conn.InsertAll(my_listsiavart, true);
              conn.Close();
              conn.Dispose();
              my_listsiavart.Clear();
              my_listsiavart = null;
            }
            // Under a configuration flag, and when Abilita_Tentata_Vendita is on or both it and
            // PrevenditaDiretta are off, rows whose first macro character is not a SIAVART Macro
            // are deleted. With Macro values "1" and "2", an article whose MACROREPARTO is "305"
            // is removed.
            if (rittef && GestioneApplicazione.Cl_Applicazione.Brabero &&
              (GestioneApplicazione.Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita ||
              (!GestioneApplicazione.Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && !GestioneApplicazione.Cl_Applicazione.Obj_vendita.PrevenditaDiretta)))
            {
              try
              {
                mycommand.CommandText = "delete  FROM SOTTOREPARTI WHERE substr(CODICEMACRO,1,1)  not in (SELECT MACRO FROM SIAVART)";
                mycommand.ExecuteNonQuery();
                mycommand.CommandText = "delete  FROM ARTICOLI WHERE substr(MACROREPARTO,1,1)  not in (SELECT MACRO FROM SIAVART)";
                mycommand.ExecuteNonQuery();
              }
              catch { }
            }
          }
        }

        // SIABORS is written here on its own, so the SIABORS2 branch in the later chain never sees
        // a SIABORS file.
        if (snomefile.ToUpper().Trim().IndexOf("SIABORS") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIABORS2") < 0)
        {
          if (my_listsiabors.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIABORS>();

              conn.InsertAll(my_listsiabors, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiabors.Clear();
              my_listsiabors = null;
            }
          }
          my_recborso = null;
        }
        // Writes the SIAVARART rows collected in the loop; an empty file leaves the emptied table
        // empty.
        if (snomefile.ToUpper().Trim().IndexOf("SIAVARART") >= 0)
        {
          if (my_listsiavarart.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAVARART>();
              conn.InsertAll(my_listsiavarart, true);
              conn.Close();
              conn.Dispose();
              my_listsiavarart.Clear();
              my_listsiavarart = null;
            }
          }
          my_recsiavarart = null;
        }
        #region insert REPARTIMARGINI
        // From here one else-if chain writes the list for the current file kind; the SIAGRU,
        // SIAVART, SIABORS and SIAVARART blocks above run independently before it.
        if (snomefile.ToUpper().Trim().IndexOf("REPARTIMARGINI") >= 0)
        {
          if (my_listrepmargini.Count > 0)
          {

            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<REPARTIMARGINI>();
              conn.InsertAll(my_listrepmargini, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listrepmargini.Clear();
              my_listrepmargini = null;
            }
          }
        }

        #endregion
        #region insert SIADES
        else if (snomefile.ToUpper().Trim().IndexOf("SIADES") >= 0)
        {
          if (my_listsiades.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<DefinizioneTipi.SIADES>();

              conn.InsertAll(my_listsiades, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiades.Clear();
              my_listsiades = null;
            }
          }
        }
        #endregion
        #region insert SIACLIF

        else if (snomefile.ToUpper().Trim().IndexOf("SIACLIF") >= 0 && snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") < 0)
        {
          // A SIACLIF record with CODICE 999001 is always present after this import: if the file
          // lacked one, the record from f_ins_Clinew_fat is appended before the insert.
          if (my_listsiaclif.Where(ee => ee.CODICE == "999001").Count() == 0)
          {
            my_listsiaclif.Add(f_ins_Clinew_fat());
          }

          if (my_listsiaclif.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIACLIF>();

              conn.InsertAll(my_listsiaclif, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiaclif.Clear();
              my_listsiaclif = null;
            }
          }
        }
        #endregion

        #region insert SIACLIFAT

        else if (snomefile.ToUpper().Trim().IndexOf("SIACLIFAT") >= 0)
        {

          if (my_listsiaclifat.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<DefinizioneTipi.SIACLIFAT>();

              conn.InsertAll(my_listsiaclifat, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiaclifat.Clear();
              my_listsiaclifat = null;
              my_rec_siaclifat = null;
            }
          }
        }
        #endregion

        #region insert CLIENTI
        else if (snomefile.ToUpper().Trim() == "SIACLI" && snomefile.ToUpper().Trim().IndexOf("SIACLI_PROMOTESTA") < 0 &&
          snomefile.ToUpper().Trim().IndexOf("SIACLI_PROMOLISTAARTICOLIPERPROMO") < 0 &&
          snomefile.ToUpper().Trim().IndexOf("SIACLI_PROMOATTIVEPERCLIENTE") < 0 &&
          snomefile.ToUpper().Trim().IndexOf("SIACLI_PROMO_RIGHEFILTRO") < 0)
        {
          // The same rule holds for clients: if no Codice 999001 came from the file, the record
          // from f_ins_Clinew is added, so the list is never empty at this point.
          if (my_list.Where(ee => ee.Codice == "999001").Count() == 0)
          {
            my_list.Add(f_ins_Clinew());
          }
          if (my_list.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<AnagraficaClienti>();

              conn.InsertAll(my_list, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_list.Clear();
              my_list = null;
            }
          }
          my_rec_clienti = null;
        }
        #endregion
        #region insert GIACENZETENTATA
        else if (snomefile.ToUpper().Trim().IndexOf("GIACENZETENTATA") >= 0)
        {
          // my_listgiac is created only when a line arrives, so an empty file leaves it null and
          // nothing is written.
          if (my_listgiac != null && my_listgiac.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<GIACENZETENTATA>();

              conn.InsertAll(my_listgiac, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listgiac.Clear();
              my_listgiac = null;
              // Outside the configurations that converted quantities in the loop, stored
              // quantities are divided by the article's ettolitri value: 120 with ettolitri 12
              // becomes 10. A product with no matching article gets NULL.
              if (!GestioneApplicazione.Cl_Applicazione.VELLAVIA && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") < 0
                  && !GestioneApplicazione.Cl_Applicazione.REGGIANA) //gestito convertendo le unita in cartoni
              {

                mycommand.CommandText = "Update giacenzetentata set inizqtauv1 = inizqtauv1 / (select ettolitri from articoli where codice = giacenzetentata.codiceprodotto)";
                mycommand.ExecuteNonQuery();
              }
              if (my_listart != null)
                my_listart.Clear();
              my_listart = null;
            }
          }
          my_rec_giacenzetentata = null;
        }
        #endregion

        #region insert SIACLIENTIGAMME
        else if (snomefile.ToUpper().Trim() == "SIACLIENTIGAMME")
        {
          if (my_listsiaclientigamme.Count > 0)
          {
            // This connection and the promo ones pass true, so sqlite-net stores DateTime values
            // as ticks there, while most inserts here pass false and store them as text.
            using (SQLiteConnection conn = new SQLiteConnection(mypath, true))
            {
              conn.CreateTable<SIACLIENTIGAMME>();

              conn.InsertAll(my_listsiaclientigamme, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiaclientigamme.Clear();
              my_listsiaclientigamme = null;
            }
          }
          my_rec_SIACLIENTIGAMME = null;
        }
        #endregion

        #region insert DISTR_CLI
        else if (snomefile.ToUpper().Trim().IndexOf("DISTR_CLI") >= 0)
        {
          // Distributor clients are written without the 999001 record that the SIACLI branch adds.
          if (my_list.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<AnagraficaClienti>();

              conn.InsertAll(my_list, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_list.Clear();
              my_list = null;
            }
          }
          my_rec_clienti = null;
        }
        #endregion

        #region insert SIAMD1
        else if (snomefile.ToUpper().Trim().IndexOf("SIAMD1") >= 0)
        {
          if (my_list_siamd1.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAMD1>();

              conn.InsertAll(my_list_siamd1, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_list_siamd1.Clear();
              my_list_siamd1 = null;
            }
          }
          my_recsiamd1 = null;
        }
        #endregion
        #region insert SIAMD2
        else if (snomefile.ToUpper().Trim().IndexOf("SIAMD2") >= 0)
        {
          if (my_list_siamd2.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAMD2>();

              conn.InsertAll(my_list_siamd2, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_list_siamd2.Clear();
              my_list_siamd2 = null;
            }
          }
          my_recsiamd2 = null;
        }
        #endregion
        #region insert SIAMD3
        else if (snomefile.ToUpper().Trim().IndexOf("SIAMD3") >= 0)
        {
          if (my_list_siamd3.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAMD3>();

              conn.InsertAll(my_list_siamd3, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_list_siamd3.Clear();
              my_list_siamd3 = null;
            }
          }
          my_recsiamd3 = null;
        }
        #endregion

        #region insert SIANUMORD
        else if (snomefile.ToUpper().Trim().IndexOf("SIANUMORD") >= 0)
        {
          if (my_listsianumord.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIANUMORD>();

              conn.InsertAll(my_listsianumord, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsianumord.Clear();
              my_listsianumord = null;
            }
          }
          my_recsnord = null;
        }
        #endregion

        #region insert SIAVUO
        else if (snomefile.ToUpper().Trim().IndexOf("SIASVUO") >= 0)
        {
          // Writes the VuotiClienti rows; my_rec_vuoticli is cleared even when there was nothing
          // to write.
          if (My_ListVuotiClienti.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<VuotiClienti>();
              conn.InsertAll(My_ListVuotiClienti, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              My_ListVuotiClienti.Clear();
              My_ListVuotiClienti = null;
            }
          }
          my_rec_vuoticli = null;
        }
        #endregion

        #region insert PROMO
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
        {
          // The promo lists are shared fields; after the insert they are set to null, so a new
          // promo import must create them again, as the name checks above do.
          if (lsListaPromoTesta.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, true))
            {
                conn.CreateTable<PROMO_TESTA>();
              conn.InsertAll(lsListaPromoTesta, true);
              conn.Close(); conn.Dispose();
              lsListaPromoTesta.Clear(); lsListaPromoTesta = null;
            }

          }
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
        {
          if (lsListaArticoliPromo.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, true))
            {
              conn.CreateTable<PROMO_LISTA_ARTICOLI>();
              conn.InsertAll(lsListaArticoliPromo, true);
              conn.Close(); conn.Dispose();
              lsListaArticoliPromo.Clear(); lsListaArticoliPromo = null;
            }

          }
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
        {
          if (lsListaPromoClienti.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, true))
            {
              conn.CreateTable<PROMO_ATTIVE_CLIENTE>();


              conn.InsertAll(lsListaPromoClienti, true);
              conn.Close();
              conn.Dispose();
              lsListaPromoClienti.Clear();
              lsListaPromoClienti = null;
            }

          }
        }
        else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
        {
          if (lsListaPromoRighe.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, true))
            {
              conn.CreateTable<PROMO_RIGHE_FILTRO>();
              conn.InsertAll(lsListaPromoRighe, true);
              conn.Close();
              conn.Dispose();
              lsListaPromoRighe.Clear();
              lsListaPromoRighe = null;
            }

          }
        }
        #endregion

        #region insert SIAFIL
        else if (snomefile.ToUpper().Trim() == "SIAFIL")
        {
          // Before saving, the row whose CODICE equals Intestazione.Codice, which an agents import
          // sets, fills the in-memory Intestazione: NOMECLIENTE goes to Nome, INDIRIZZOCLIENTE to
          // Nome2, INTESTAZIONE3 to Indirizzo, INTESTAZIONE4 to Cap, INTESTAZIONE5 to Localita,
          // INTESTAZIONE6 to Provincia and INTESTAZIONE7 to Piva.
          if (listsiafil.Count > 0)
          {
            if (listsiafil.Where(ee => ee.CODICE == GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).Count() > 0)
            {
              if (listsiafil.Where(ee => ee.CODICE == GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First() != null)
              {
                GestioneApplicazione.Cl_Applicazione.Intestazione.Nome = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().NOMECLIENTE;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Nome2 = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INDIRIZZOCLIENTE;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Localita = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INTESTAZIONE5;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Indirizzo = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INTESTAZIONE3;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Cap = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INTESTAZIONE4;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Provincia = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INTESTAZIONE6;
                GestioneApplicazione.Cl_Applicazione.Intestazione.Piva = listsiafil.Where(ee => ee.CODICE ==
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice).First().INTESTAZIONE7;
              }
            }
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAFIL>();
              conn.InsertAll(listsiafil, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              listsiafil.Clear();
              listsiafil = null;
            }
          }
        }
        #endregion

        #region insert SIAFILTROSCONTI
        else if (snomefile.ToUpper().Trim() == "SIAFILTROSCONTI")
        {
          if (my_listsiafiltrosconti.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAFILTROSCONTI>();
              conn.InsertAll(my_listsiafiltrosconti, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiafiltrosconti.Clear();
              my_listsiafiltrosconti = null;
            }
          }
        }
        #endregion
        #region Insert_SIASCO
        else if (snomefile.ToUpper().Trim().IndexOf("SIASCO") >= 0)
        {
          // SCONTI insert failures are recorded and ignored. The tiers are written afterwards on
          // their own connection, and only when at least one discount row exists.
          if (my_listsco.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<SCONTI>();
              try
              {
                conn.InsertAll(my_listsco, true);
              }
              catch (Exception ex)
              {
                string st = ex.Message;
              }
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsco.Clear();
              my_listsco_key.Clear();
              my_rec_sconti = null;
              my_reco_key = null;
              my_listsco = null;
              my_listsco_key = null;
            }
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SCONTIQUANTITA>();
              conn.InsertAll(my_listscontiquantita, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listscontiquantita.Clear();
              my_listscontiquantita = null;
            }
          }
          my_rec_sconti = null;
        }
        #endregion

        #region insert SIATAB
        else if (snomefile.ToUpper().Trim().IndexOf("SIATAB") >= 0)
        {
          // Writes the codes kept by the TIPO and CODICE check; an empty list leaves the emptied
          // table empty.
          if (my_listtab.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<TABELLE>();
              conn.InsertAll(my_listtab, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listtab.Clear();
              my_listtab = null;
            }
          }
        }
        #endregion

        #region insert SIACVBL
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVBL") >= 0)
        {
          // Writes the loaded rows together with the new ones from the file.
          if (my_listsiacvbl.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIACVBL>();

              conn.InsertAll(my_listsiacvbl, true);
              conn.Close();
              conn.Dispose();
              my_listsiacvbl.Clear();
              my_listsiacvbl = null;
            }
          }
        }
        #endregion

        #region insert TIPIDOC
        else if (snomefile.ToUpper().Trim().IndexOf("TIPIDOC") >= 0)
        {
          // Writes the document types read from the file, replacing the table emptied before the
          // loop.
          if (my_listtipidoc.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<TIPIDOC>();
              // Begin Transaction

              conn.InsertAll(my_listtipidoc, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listtipidoc.Clear();
              my_listtipidoc = null;
            }
            my_rectidoc = null;
          }
        }
        #endregion

        #region insert SIACVWL
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVWL") >= 0)
        {
          // As for SIACVBL, the list holds the rows loaded before the loop plus the new ones.
          if (my_listsiacvwl.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIACVWL>();

              conn.InsertAll(my_listsiacvwl, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiacvwl.Clear();
              my_listsiacvwl = null;
            }
          }
        }
        #endregion

        #region SIASTA2
        else if (snomefile.ToUpper().Trim() == "SIASTA1" || snomefile.ToUpper().Trim() == "SIASTA2")
        {
          // Statistics from either half are appended to what the year-based deletes left.
          if (mylist_stat.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<STATISTICHE>();

              conn.InsertAll(mylist_stat, true);

              conn.Close();
              conn.Dispose();
              mylist_stat.Clear();
              mylist_stat = null;
            }
          }
          my_recsta = null;
        }
        #endregion SIASTA2

        #region insert SIAGCONS
        else if (snomefile.ToUpper().Trim().IndexOf("SIAGCONS") >= 0)
        {
          if (my_listgir_consegna.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<GIRICONSEGNA>();
              conn.InsertAll(my_listgir_consegna, true);

              conn.Close();
              conn.Dispose();
              my_listgir_consegna.Clear();
              my_listgir_consegna = null;
            }
          }
        }
        #endregion SIAGCONS

        #region insert CANVASSM
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVM") >= 0)
        {
          // These headers are what a later SIACVD or SIACV2 import loads to check its details.
          if (my_listcvsm.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<CANVASSM>();

              conn.InsertAll(my_listcvsm, true);

              conn.Close();
              conn.Dispose();
              my_listcvsm.Clear();
              my_listcvsm = null;
            }
          }
        }
        #endregion

        #region insert CANVASSD
        else if (snomefile.ToUpper().Trim().IndexOf("SIACVD") >= 0 || snomefile.ToUpper().Trim().IndexOf("SIACV2") >= 0)
        {
          // Also releases the CANVASSM, ARTICOLI and TABELLE lists preloaded for the detail
          // checks.
          if (my_listcvsd.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<CANVASSD>();


              conn.InsertAll(my_listcvsd, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listcvsd.Clear();
              my_listcvsd = null;
              my_listcvsm.Clear();
              my_listcvsm = null;
              my_listart.Clear();
              my_listart = null;
              if (my_listtab != null)
              {
                my_listtab.Clear();
                my_listtab = null;
              }

            }
          }
        }
        #endregion

        #region insert PARTITE
        else if (snomefile.ToUpper().Trim() == "SIAPAR" || snomefile.ToUpper().Trim()=="SIAPARTITE")
        {
          // The shared connection is set up again, because PARTITE is emptied here after the loop
          // instead of before it.
          if (Crea_Database_() == true)
          {
            GetConnection();
            // With TentataVendita, a row survives only if giorniritardo is 99, totaleincasso is 0
            // and datadoc is today or later; every other row is deleted. Without it the whole
            // table is emptied.
            if (GestioneApplicazione.Cl_Applicazione.TentataVendita)
            {
              mycommand.CommandText = " DELETE FROM PARTITE where giorniritardo <>99 or " +
               "((giorniritardo=99 and totaleincasso <>0) or datadoc < '" + DateTime.Today.ToString("yyyy-MM-dd") + "')";
            }
            else
            {
              mycommand.CommandText = " DELETE FROM PARTITE";
            }
            try
            {
              mycommand.ExecuteNonQuery();
            }
            catch { }
            // These client totals are computed before the new rows are inserted below, so they
            // read what the delete above left in PARTITE.
            if(snomefile.ToUpper().Trim()== "SIAPARTITE")
            {
              mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE AND TIPO='0'  AND DATASCADENZA < '" + DateTime.Today.ToString("yyyy-MM-dd") + "' GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)";
              mycommand.ExecuteNonQuery();
              mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE trim(CLIENTE) =trim(CODICE)  GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE trim(CLIENTE) = Trim(CODICE))";
              try
              {
                int i = mycommand.ExecuteNonQuery();
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET scadere = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE AND TIPO='0' and rischio<>'B' AND DATASCADENZA >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)";
                mycommand.ExecuteNonQuery();
                // Clients with no matching items end up with SCADUTO 0 instead of NULL, so the
                // sums that follow do not turn NULL.
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set scaduto =0 where scaduto is null";
                mycommand.ExecuteNonQuery();
                // flagscaduto is 'S' when either amount is non-zero and empty when both are 0.
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where SCADUTO <>0 or scadere <>0";
                mycommand.ExecuteNonQuery();
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where SCADUTO =0 and scadere=0";
                mycommand.ExecuteNonQuery();
              }
              catch (Exception ex)
              {
                r = ex.Message;
              }
              mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set INSCADENZA  = 0";
              mycommand.ExecuteNonQuery();
              // NUMPARTITE counts items of TIPO '0' due before today. FLAGFIDOPARTITE becomes 'F'
              // when that count is above FIDOSCOPERTI for clients whose CC is 'F'.
              mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET NUMPARTITE = ( SELECT count(*) FROM PARTITE WHERE CLIENTE =CODICE " +
                "AND TIPO='0' and (DATASCADENZA <  '" + DateTime.Today.ToString("yyyy-MM-dd 00:00:00") + "'  ) GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)";
              try
              {
                mycommand.ExecuteNonQuery();
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set FLAGFIDOPARTITE ='F' where NUMPARTITE>FIDOSCOPERTI AND CC = 'F'";
                mycommand.ExecuteNonQuery();
              }
              catch (Exception ex)
              {
                r = ex.Message;
              }
              mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADERE = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE " + "AND TIPO='0' and (DATASCADENZA >=  '" + DateTime.Today.ToString("yyyy-MM-dd 00:00:00") + "' or rischio='B') GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)";
              try
              {
                mycommand.ExecuteNonQuery();
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set SCADERE =0 where SCADERE is null";
                mycommand.ExecuteNonQuery();
                // INSCADENZA was set to 0 above, so SCADUTO 100, SCADERE 50 and RISCHIO 20 give
                // SALDO 170.
                mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set SALDO =SCADUTO+INSCADENZA+SCADERE+RISCHIO";
                mycommand.ExecuteNonQuery();
              }
              catch (Exception ex)
              {
                r = ex.Message;
              }
            }
            // With Abilita_Acconti, one PER ACCONTO item with zero amount and today's dates is
            // added per client. codicefat falls back to the client code when CodiceFatt is blank.
            // These rows bypass the non-zero filter used for file lines.
            if (GestioneApplicazione.Cl_Applicazione.Abilita_Acconti)
            {
              PARTITE my_rec_partiteAcconti = null;
              mycommand.CommandText = "select Codice , CodiceFatt from AnagraficaClienti";
              try
              {
                SqliteDataReader sqrAcconti = mycommand.ExecuteReader();
                while (sqrAcconti.Read())
                {
                  my_rec_partiteAcconti = new PARTITE();
                  my_rec_partiteAcconti.Abi1 = "";
                  my_rec_partiteAcconti.Abi2 = "";
                  my_rec_partiteAcconti.Abi3 = "";
                  my_rec_partiteAcconti.Agente
                    = GestioneApplicazione.Cl_Applicazione.Codicegente;
                  my_rec_partiteAcconti.Banca1 = "";
                  my_rec_partiteAcconti.Banca2 = "";
                  my_rec_partiteAcconti.Cab1 = "";
                  my_rec_partiteAcconti.Cab2 = "";
                  my_rec_partiteAcconti.Cab3 = "";
                  my_rec_partiteAcconti.Cliente = sqrAcconti["Codice"].ToString();
                  my_rec_partiteAcconti.codicefat = sqrAcconti["CodiceFatt"].ToString();
                  if (my_rec_partiteAcconti.codicefat.Trim() == "")
                  {
                    my_rec_partiteAcconti.codicefat = my_rec_partiteAcconti.Cliente;
                  }
                  my_rec_partiteAcconti.DataDoc = DateTime.Today;
                  my_rec_partiteAcconti.DataFattRiepilogo = DateTime.Today;
                  my_rec_partiteAcconti.DataScadenza = DateTime.Today;
                  my_rec_partiteAcconti.NumeroDoc = "PER ACCONTO";
                  my_rec_partiteAcconti.NumeroFattRiepilogo = "PER ACCONTO";
                  my_rec_partiteAcconti.Rischio = "2";
                  my_rec_partiteAcconti.Pagamento = "X";
                  my_rec_partiteAcconti.Tipo = "0";
                  my_rec_partiteAcconti.TotaleDoc = 0;
                  my_rec_partiteAcconti.Importo = 0;
                  my_listpart.Add(my_rec_partiteAcconti);
                }
                sqrAcconti.Close();
              }
              catch { }
            }
          }
          if (my_listpart.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // In one configuration PARTITE and PARTITESTO are emptied through mycommand before
              // the insert, so only the rows in my_listpart remain.
              if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
              {
                mycommand.CommandText = "DELETE FROM  PARTITE";
                try
                {
                  mycommand.ExecuteNonQuery();
                }
                catch { }
                mycommand.CommandText = "DELETE FROM  PARTITESTO";
                try
                {
                  mycommand.ExecuteNonQuery();
                }
                catch { }
              }

              // Begin Transaction
              conn.CreateTable<PARTITE>();

              conn.InsertAll(my_listpart, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listpart.Clear();
              my_listpart = null;
              my_listpartsto.Clear();
              my_listpartsto = null;
            }
          }
          my_rec_partite = null;
        }
        #endregion

        #region insert SIADOC
        else if (snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0 && !GestioneApplicazione.Cl_Applicazione.VELLAVIA)
        {
          // conscr was kept open through the loop for STORICO lookups and is closed before the
          // document lists are written.
          conscr.Close();
          conscr.Dispose();
          conscr = null;
          if (my_listpt.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<Testata_Documenti>();
              conn.InsertAll(my_listpt, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listpt.Clear();
              my_listpt = null;
            }
          }
          my_recsttd = null;
          if (my_listrd.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<Righe_Documenti>();
              conn.InsertAll(my_listrd, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listrd.Clear();
              my_listrd = null;
            }
          }
          my_recstrd = null;

          // After documents, history rows for articles missing from ARTICOLI are removed, and
          // MACROREPARTI is trimmed against ARTICOLO; any error there is swallowed.
          if (Crea_Database_() == true)
          {
            GetConnection();
            mycommand.CommandText = "DELETE FROM STORICO WHERE ARTICOLO NOT IN (SELECT CODICE AS ARTICOLO FROM ARTICOLI )";
            try
            {
              mycommand.ExecuteNonQuery();
            }
            catch { }
            try
            {
              mycommand.CommandText = "DELETE FROM MACROREPARTI WHERE CODICEMACRO not in (SELECT MACROREPARTO  AS CODICEMACRO FROM ARTICOLO)";
              mycommand.ExecuteNonQuery();
            }
            catch { }
            // An article with a non-empty articolosconto takes the CodSconto1 of the article it
            // names; if no article matches, the subquery gives NULL.
            mycommand.CommandText = "UPDATE ARTICOLI SET CodSconto1 = (SELECT A.CodSconto1 FROM ARTICOLI A WHERE A.Codice = ARTICOLI.articolosconto LIMIT 1) WHERE articolosconto <> ''";
            try
            {
              mycommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
              r = ex.Message;
            }

          }
        }
        #endregion

        #region insert SIAPRETES
        else if (snomefile.ToUpper().Trim().IndexOf("SIAPRETES") >= 0)
        {
          // Writes the SIAPRETES rows; null records were already skipped in the loop.
          if (my_listsiapretes.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {

              conn.CreateTable<SIAPRETES>();
              conn.InsertAll(my_listsiapretes, true);


              conn.Close();
              conn.Dispose();
              my_listsiapretes.Clear();
              my_listsiapretes = null;
            }
          }
          my_recprete = null;
        }
        #endregion

        #region SIAGAMMA
        else if (snomefile.ToUpper().Trim().IndexOf("SIAGAMMA") >= 0)
        {
          // Writes the gamma rows kept once per CodiceGamma and ARTICOLO.
          if (my_listsiagamma.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {

              conn.CreateTable<SIAGAMMA>();
              conn.InsertAll(my_listsiagamma, true);


              conn.Close();
              conn.Dispose();
              my_listsiagamma.Clear();
              my_listsiagamma = null;
            }
          }
          my_recpredet = null;
        }
        #endregion

        #region SIAEAN
        else if (snomefile.ToUpper().Trim().IndexOf("SIAEAN") >= 0)
        {
          // Writes to CODICIEAN, the table emptied for this name.
          if (my_listsiaean.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {

              conn.CreateTable<CODICIEAN>();
              conn.InsertAll(my_listsiaean, true);


              conn.Close();
              conn.Dispose();
              my_listsiaean.Clear();
              my_listsiaean = null;
            }
          }
          my_recpredet = null;
        }
        #endregion

        #region SIANOVITA
        else if (snomefile.ToUpper().Trim().IndexOf("SIANOVITA") >= 0)
        {
          if (my_listsianovita.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {

              conn.CreateTable<SIANOVITA>();
              conn.InsertAll(my_listsianovita, true);


              conn.Close();
              conn.Dispose();
              my_listsianovita.Clear();
              my_listsianovita = null;
            }
          }
          my_recpredet = null;
        }
        #endregion

        #region SIALISCAU
        else if (snomefile.ToUpper().Trim().IndexOf("SIALISCAU") >= 0)
        {
          // Comes before the SIALIS branch, so price-list causal files never reach the LISTINO
          // insert.
          if (my_listsialiscau.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIALISCAU>();
              conn.InsertAll(my_listsialiscau, true);
              conn.Close();
              conn.Dispose();
              my_listsialiscau.Clear();
              my_listsialiscau = null;
            }
          }
          my_recsiscau = null;
        }
        #endregion

        #region insert_SIADISP
        else if (snomefile.ToUpper().Trim().IndexOf("SIADISP") >= 0)
        {
          if (my_listdispo.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<DISPONIBILITA>();
              conn.InsertAll(my_listdispo, true);
              conn.Close();
              conn.Dispose();
              my_listdispo.Clear();
              my_listdispo = null;
            }
          }
          my_rec_clienti = null;
        }
        #endregion

        #region insert_SIAQTCARICHI
        else if (snomefile.ToUpper().Trim().IndexOf("SIAFTCARICHI") >= 0)
        {
          // Must precede the SIAFTCAR branch, because SIAFTCARICHI also contains SIAFTCAR.
          if (my_listsiaftcar.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAFTCAR>();
              conn.InsertAll(my_listsiaftcar, true);
              conn.Close();
              conn.Dispose();
              my_listsiaftcar.Clear();
              my_listsiaftcar = null;
            }
          }
          my_recsftcar = null;
        }
        #endregion

        #region insert_SIAQTCAR
        else if (snomefile.ToUpper().Trim().IndexOf("SIAFTCAR") >= 0)
        {
          if (my_listsiaftcar.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAFTCAR>();
              conn.InsertAll(my_listsiaftcar, true);
              conn.Close();
              conn.Dispose();
              my_listsiaftcar.Clear();
              my_listsiaftcar = null;
            }
          }
          my_recsftcar = null;
        }
        #endregion
        #region insert_SIASTRA
        else if (snomefile.ToUpper().Trim().IndexOf("SIASTRA") >= 0)
        {
          // Writes the SIASTRA rows in file order; their position was passed to F_record_SiaStra
          // as they were read.
          if (my_listsiastra.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              // Begin Transaction
              conn.CreateTable<SIASTRA>();
              conn.InsertAll(my_listsiastra, true);
              // Commit Transaction

              conn.Close();
              conn.Dispose();
              my_listsiastra.Clear();
              my_listsiastra = null;
            }
          }
          my_recsiscau = null;
        }
        #endregion

        #region insert SIAPRIG
        else if (snomefile.ToUpper().Trim().IndexOf("SIAPRIG") >= 0)
        {
          // Writes every parsed SIAPRIG row; no duplicate check was made.
          if (my_listsiaprig.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIAPRIG>();
              conn.InsertAll(my_listsiaprig, true);
              conn.Close();
              conn.Dispose();
              my_listsiaprig.Clear();
              my_listsiaprig = null;
            }
          }
          my_recsiaprig = null;
        }
        #endregion

        #region insert SIABORS2
        else if (snomefile.ToUpper().Trim().IndexOf("SIABORS2") >= 0)
        {
          // Writes the SIABORS2 rows; the plain SIABORS file was handled by its own block before
          // this chain.
          if (my_listsiabors2.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<SIABORS2>();
              conn.InsertAll(my_listsiabors2, true);
              conn.Close();
              conn.Dispose();
              my_listsiabors2.Clear();
              my_listsiabors2 = null;
            }
          }
          my_recborso2 = null;
        }
        #endregion

        #region insert SIALIS
        else if (snomefile.ToUpper().Trim().IndexOf("SIALIS") >= 0)
        {
          // Writes the price rows; SIALISCAU names were taken by the earlier branch, so only price
          // lists reach here.
          if (my_listlist.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<LISTINO>();
              conn.InsertAll(my_listlist, true);
              conn.Close();
              conn.Dispose();
              my_listlist.Clear();
              my_listlist = null;
              if (my_listart != null)
                my_listart.Clear();
              // In one configuration QCONF and qxcC are set to 1 for every article after the
              // prices were divided in the loop, so a later run of the conversion finds 1 and
              // leaves prices as read.
              if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI ALDO") >= 0)
              {
                mycommand.CommandText = " UPDATE ARTICOLI SET QCONF=1, qxcC=1";
                mycommand.ExecuteNonQuery();
              }
            }
          }
          my_rec_listino = null;
        }
        #endregion

        #region insert ARTICOLI
        else if (snomefile.ToUpper().Trim().IndexOf("SIAART") >= 0 || snomefile.ToUpper().Trim().IndexOf("DISTR_ART") >= 0)
        {
          // Writes the filtered articles and drops the SIAVART list loaded for the filter.
          if (my_listart.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<ARTICOLI>();
              conn.InsertAll(my_listart, true);
              conn.Close();
              conn.Dispose();
              my_listart.Clear();
              my_listart = null;
              if (my_listsiavart != null)
              {
                my_listsiavart.Clear();
                my_listsiavart = null;
              }
            }
          }
          // DISTR_ART files also write the price rows built from the same lines.
          if (snomefile.ToUpper().Trim().IndexOf("DISTR_ART") >= 0 && my_listlist.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<LISTINO>();
              conn.InsertAll(my_listlist, true);
              conn.Close();
              conn.Dispose();
              my_listlist.Clear();
              my_listlist = null;
            }
          }
          my_rec_art = null;
        }
        #endregion

        #region insert GIRVIS
        else if (snomefile.ToUpper().Trim().IndexOf("GIRVIS") >= 0)
        {
          // GIRVIS and SIACAL both write the same GIRVIS list built in the loop.
          if (my_listgir.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<GIRVIS>();
              conn.InsertAll(my_listgir, true);
              conn.Close();
              conn.Dispose();
              my_listgir.Clear();
              my_listgir = null;
            }
          }
        }
        else if (snomefile.ToUpper().Trim().IndexOf("SIACAL") >= 0)
        {
          if (my_listgir.Count > 0)
          {
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<GIRVIS>();
              conn.InsertAll(my_listgir, true);
              conn.Close();
              conn.Dispose();
              my_listgir.Clear();
              my_listgir = null;
            }
          }
        }
        #endregion

        #region insert AGENTI
        else if (snomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0 || snomefile.ToUpper().Trim().IndexOf("DISTR_AGE") >= 0)
        {
          // Sets Intestazione.Codice to the Filiale of the agent whose TERMINALE equals this
          // terminal's Codice_terminale; the SIAFIL import then uses it to pick its header row.
          if (my_listag.Count > 0)
          {
            if (my_listag.Where(ee => ee.TERMINALE == GestioneApplicazione.Cl_Applicazione.Codice_terminale).Count() > 0)
            {
              if (my_listag.Where(ee => ee.TERMINALE == GestioneApplicazione.Cl_Applicazione.Codice_terminale).First() != null)
              {
                GestioneApplicazione.Cl_Applicazione.Intestazione.Codice = my_listag.Where(ee => ee.TERMINALE ==
                GestioneApplicazione.Cl_Applicazione.Codice_terminale).First().Filiale;
              }
            }
            using (SQLiteConnection conn = new SQLiteConnection(mypath, false))
            {
              conn.CreateTable<AGENTI>();
              conn.InsertAll(my_listag, true);
              conn.Close();
              conn.Dispose();
              my_listag.Clear();
              my_listag = null;
            }
          }
        }
        #endregion
        #endregion
      }
      // Reached on every path that does not throw, whether or not anything was imported.
      return true;
    }


  }
}
