/*
 * Gathers the terminal's pending work from the local SQLite database, packs it into one DataSet
 * and sends it to a web service, then hands the reply to a background thread. Trasmetti first
 * reads the stored download filter from the parametri table, then builds a parameter table plus
 * tables for order headers, order rows, optional lot allocations, collections, new or modified
 * clients and several empty tables. Header rows come from one reader while a second command reads
 * each order's rows and a third, per article, reads its lots. The result is stored in
 * Ds_Comunication and sent with DownloadOrdini. The reply is either unpacked into the rx folder
 * through ReadFileFromServer and processed by P_AcquisisciDataSet, or processed directly by
 * P_AcquisisciEsito; both run on new threads after this method has set fields such as dt_ret and
 * singolo_Ordine.
 */
using System;
using Mono.Data.Sqlite;
using System.Data;
using Android.Content;
using System.Collections.Generic;
using IxteNia;
using System.IO;
using System.Threading;
using Android.Net;
using System.Linq;
using Android.OS;
using PelvoVo.n62_171_169_254;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// The parameters select what is sent and how: snumord other than -1 marks a single-order
        /// send, which silences every progress message to the menu form; invia_incassi enables
        /// collections; ricevi_agg and Inizializza both force the Inizializzazione flag to "S";
        /// sweb_service holds one or two service URLs separated by ';', the second chosen when
        /// _wifi is true.
        /// </summary>
        public void Trasmetti(string sweb_service, string sterm, DateTime Data_Ultimo_Aggiornamento, string sversioneIpad, bool Inizializza, string DataFiltro, bool ricevi_agg, bool invia_incassi, int snumord, string scodicecliente, List<ARTICOLI> lsartdispo, bool _wifi)
        {
            // Collections are never sent at the start of a round (InizioGiro), even when the
            // caller asks for them; the same InizioGiro test is repeated where the collection
            // query is gated further down.
            Trasmetti_incassi = invia_incassi && !IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro;
            string sfiltrag = "";

            // Kept in a field, so the available-articles list stays reachable after this method
            // returns, for example by the work started on the background threads.
            lsArtdisp = lsartdispo;
            string sfiltrag1 = "";
            if (snumord != -1)
            {
                sfiltrag1 = " AND (Cliente = '" + scodicecliente + "')";
            }
            // singolo_Ordine is read by every progress and error message below: with a single
            // order no text is written to the menu form and Stop_Imp is not called.
            singolo_Ordine = (snumord == -1) ? false : true;
            if (wl != null)
            {
                // The wake lock is taken before any database or network work; on the error
                // branches further down it is released again, each behind the same null check.
                wl.Acquire();
            }

            // Nothing is done when Crea_Database returns false: no table is built, nothing is sent
            // and the method simply returns.
            DateTime data_esecuzione = DateTime.MinValue;
            if (MyDatabase.Crea_Database())
            {
                SqliteDataReader mysqlite;
                DateTime myagg = DateTime.Today;
                // Default filter date: January 1 of the previous year at midnight, e.g. a run in
                // year N gives N-1, month 01, day 01, formatted yyyyMMddHHmmss so the time part is
                // six zeros.
                myagg = new DateTime(myagg.Year - 1, 1, 1);

                // The default is stored before reading the table, so it survives when parametri
                // has no row or when reading sDataFiltro throws inside the try below.
                IxteNia.GestioneApplicazione.Cl_Applicazione.s_datafiltro = myagg.ToString("yyyyMMddHHmmss");
                // Reads the filter timestamp and the last initialisation date from the single-row
                // parametri table; only the first row is used.
                MyDatabase.mycommand.CommandText = "Select  sDataFiltro, data_inizializza from parametri";
                // leggo i dati Dowloand
                mysqlite = MyDatabase.mycommand.ExecuteReader();
                if (mysqlite.Read())
                {
                    // testo date
                    try
                    {
                        IxteNia.GestioneApplicazione.Cl_Applicazione.s_datafiltro = mysqlite["sDataFiltro"].ToString();
                        // A null data_inizializza becomes DateTime.MinValue; a value that fails to
                        // convert throws into the empty catch, leaving s_datafiltro as just read
                        // and data_inizializza as it was before.
                        IxteNia.GestioneApplicazione.Cl_Applicazione.data_inizializza = mysqlite["data_inizializza"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(mysqlite["data_inizializza"].ToString());
                    }
                    catch
                    {

                    }
                }
                // The reader must be closed before the shared mycommand is reused for the next
                // queries.
                mysqlite.Close();
                // A stored filter equal to the fourteen-zero string is replaced by the same
                // previous-year default computed above, so IdModify below never carries that
                // value.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.s_datafiltro == "00000000000000")
                {
                    myagg = DateTime.Today;
                    myagg = new DateTime(myagg.Year - 1, 1, 1);
                    IxteNia.GestioneApplicazione.Cl_Applicazione.s_datafiltro = myagg.ToString("yyyyMMddHHmmss");
                }


                // Stored in a field so that the processing started after the reply can see whether
                // updates were requested.
                Ricevi_Aggiornamenti = ricevi_agg;

                MyDatabase.GetConnection();
                // Everything that builds and sends the DataSet depends on MyDatabase.conn; when
                // GetConnection leaves it null the method ends without sending.
                if (MyDatabase.conn != null)
                {
                    DateTime wrx = DateTime.Now;
                    // Tabella Parametri Download
                    DataSet mydataset = new DataSet();
                    // ParDownLoad carries one row of request parameters and is the first table
                    // added to the DataSet, ahead of the data tables.
                    DataTable myparametridow = new DataTable("ParDownLoad");
                    myparametridow.Columns.Add("CodAge", typeof(string));
                    myparametridow.Columns.Add("IdModify", typeof(string));
                    myparametridow.Columns.Add("VersioneIpad", typeof(string));
                    myparametridow.Columns.Add("Inizializzazione", typeof(string));
                    myparametridow.Columns.Add("DataFiltro", typeof(string));
                    myparametridow.Columns.Add("ricevi_agg", typeof(string));
                    myparametridow.Columns.Add("ricevi_TV", typeof(string));
                    myparametridow.Rows.Clear();
                    DataRow myrigapar = myparametridow.NewRow();
                    // DataRow lookup by name falls back to a case-insensitive match, so "Codage"
                    // fills the CodAge column; the same holds for other differently cased names
                    // used below such as totrighe or Vettore.
                    myrigapar["Codage"] = sterm; // codice agente da recuperare
                    // IdModify carries the timestamp read from parametri (or its previous-year
                    // default), formatted yyyyMMddHHmmss.
                    myrigapar["IdModify"] = IxteNia.GestioneApplicazione.Cl_Applicazione.s_datafiltro;
                    myrigapar["VersioneIpad"] = sversioneIpad;
                    myrigapar["Inizializzazione"] = "N";
                    myrigapar["DataFiltro"] = DataFiltro;
                    // Either a requested update or an explicit initialisation marks the request as
                    // an initialisation; otherwise the "N" set just above stays.
                    if (ricevi_agg || Inizializza)
                    {
                        myrigapar["Inizializzazione"] = "S";
                    }
                    // Kept in a field for the processing of the reply; only Inizializza counts
                    // here, not ricevi_agg.
                    Inizializzazione_Storico = Inizializza;
                    // Both receive flags are always sent as "N", whatever the caller passed in
                    // ricevi_agg.
                    myrigapar["ricevi_agg"] = "N";
                    myrigapar["ricevi_TV"] = "N";

                    myparametridow.Rows.Add(myrigapar);
                    mydataset.Tables.Add(myparametridow);

                    // Order header table sent to the service; one row is added per Testata_Ordine
                    // row returned by the header query built further down.
                    DataTable myTestord = new DataTable("SIA_Testata_Ordini");
                    myTestord.Columns.Add("Agente", typeof(string));
                    myTestord.Columns.Add("NumeroOrdine", typeof(int));
                    myTestord.Columns.Add("Data_Ordine", typeof(DateTime));
                    myTestord.Columns.Add("Data_Consegna", typeof(DateTime));
                    myTestord.Columns.Add("Data_Registrazione", typeof(DateTime));
                    myTestord.Columns.Add("Codice_Terminale", typeof(string));
                    myTestord.Columns.Add("Codice_Cliente", typeof(string));
                    myTestord.Columns.Add("Nome_Cliente1", typeof(string));
                    myTestord.Columns.Add("Codice_Pagamento", typeof(string));
                    myTestord.Columns.Add("Indirizzo", typeof(string));
                    myTestord.Columns.Add("Localita", typeof(string));
                    myTestord.Columns.Add("Cap", typeof(string));
                    myTestord.Columns.Add("Provincia", typeof(string));
                    myTestord.Columns.Add("Numero_Consegna", typeof(string));
                    myTestord.Columns.Add("IVA", typeof(Double));
                    myTestord.Columns.Add("TOTALE", typeof(Double));
                    myTestord.Columns.Add("Stato", typeof(string));
                    myTestord.Columns.Add("Nota", typeof(string));
                    myTestord.Columns.Add("Tiponota", typeof(string));
                    myTestord.Columns.Add("zona", typeof(string));
                    myTestord.Columns.Add("vettore", typeof(string));
                    myTestord.Columns.Add("mionumcons", typeof(string));
                    myTestord.Columns.Add("miazonacons", typeof(string));
                    myTestord.Columns.Add("Totcauzioni", typeof(Double));
                    myTestord.Columns.Add("BankTransID", typeof(string));
                    myTestord.Columns.Add("TipoOrdine", typeof(string));
                    myTestord.Columns.Add("CodicePrenotazione", typeof(string));
                    myTestord.Columns.Add("DescrizionePrenotazione", typeof(string));
                    myTestord.Columns.Add("TotRighe", typeof(Double));
                    myTestord.Columns.Add("TotPezzi", typeof(Double));
                    myTestord.Columns.Add("TotCartoni", typeof(Double));
                    myTestord.Columns.Add("scontocassa", typeof(Double));
                    myTestord.Columns.Add("coord_x", typeof(decimal));
                    myTestord.Columns.Add("coord_y", typeof(decimal));
                    myTestord.Columns.Add("Nota_Ordine_Interna", typeof(string));
                    myTestord.Columns.Add("Codice_Destinazione", typeof(string));
                    myTestord.Columns.Add("Nome_Destinazione", typeof(string));
                    myTestord.Columns.Add("Indirizzo_Destinazione", typeof(string));
                    myTestord.Columns.Add("Localita_Destinazione", typeof(string));
                    myTestord.Columns.Add("Cap_Destinazione", typeof(string));
                    myTestord.Columns.Add("Prov_Destinazione", typeof(string));
                    myTestord.Columns.Add("Abbuono", typeof(Double));
                    myTestord.Columns.Add("Ispettore", typeof(string));
                    myTestord.Columns.Add("Tipo_Documento", typeof(string));
                    myTestord.Columns.Add("Codicefatt", typeof(string));
                    myTestord.Columns.Add("ClienteFatt", typeof(string));
                    myTestord.Columns.Add("TimeStamp", typeof(DateTime));
                    // These columns exist only under the listed interface flags, and the per-order
                    // code writes them under the same flags; writing a column name that isn't in
                    // the table throws, so the two sets of conditions must stay in step.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale || IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                    {
                        myTestord.Columns.Add("CODICEDESTINAZIONE", typeof(string));
                        myTestord.Columns.Add("Scontrino", typeof(string));
                        myTestord.Columns.Add("Incassato", typeof(Double));
                    }
                    // CodiceListino and scontofinanziario are filled only in the InterfacciaM2
                    // branch of the header loop.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                    {
                        myTestord.Columns.Add("CodiceListino", typeof(string));
                        myTestord.Columns.Add("scontofinanziario", typeof(Double));
                    }
                    myTestord.Columns.Add("CIVA1", typeof(string));
                    myTestord.Columns.Add("CIVA2", typeof(string));
                    myTestord.Columns.Add("CIVA3", typeof(string));
                    myTestord.Columns.Add("CIVA4", typeof(string));
                    myTestord.Columns.Add("CIVA5", typeof(string));
                    myTestord.Columns.Add("IVAIMPONIBILE1", typeof(Double));
                    myTestord.Columns.Add("IVAIMPONIBILE2", typeof(Double));
                    myTestord.Columns.Add("IVAIMPONIBILE3", typeof(Double));
                    myTestord.Columns.Add("IVAIMPONIBILE4", typeof(Double));
                    myTestord.Columns.Add("IVAIMPONIBILE5", typeof(Double));
                    myTestord.Columns.Add("IVAIMPOSTA1", typeof(Double));
                    myTestord.Columns.Add("IVAIMPOSTA2", typeof(Double));
                    myTestord.Columns.Add("IVAIMPOSTA3", typeof(Double));
                    myTestord.Columns.Add("IVAIMPOSTA4", typeof(Double));
                    myTestord.Columns.Add("IVAIMPOSTA5", typeof(Double));
                    myTestord.Columns.Add("IVADESCRI1", typeof(string));
                    myTestord.Columns.Add("IVADESCRI2", typeof(string));
                    myTestord.Columns.Add("IVADESCRI3", typeof(string));
                    myTestord.Columns.Add("IVADESCRI4", typeof(string));
                    myTestord.Columns.Add("IVADESCRI5", typeof(string));
                    myTestord.Columns.Add("TOTOMAGGIO", typeof(Double));
                    myTestord.Columns.Add("Sc1", typeof(Double));
                    myTestord.Columns.Add("Sc2", typeof(Double));
                    myTestord.Columns.Add("Sc3", typeof(Double));
                    myTestord.Columns.Add("Sc4", typeof(Double));
                    myTestord.Columns.Add("Tipodocumento", typeof(string));
                    myTestord.Columns.Add("Numerodocumento", typeof(string));
                    myTestord.Rows.Clear();

                    // *************  RIGHE  *****************

                    DataTable myRigord = new DataTable("SIA_Righe_Ordini");
                    myRigord.Columns.Add("Agente", typeof(string));
                    myRigord.Columns.Add("NumeroOrdine", typeof(string));
                    myRigord.Columns.Add("Data_Ordine", typeof(DateTime));
                    myRigord.Columns.Add("Numeroriga", typeof(int));
                    myRigord.Columns.Add("Codice_Articolo_Ordine", typeof(string));
                    myRigord.Columns.Add("Descrizione_Articolo_Ordine", typeof(string));
                    myRigord.Columns.Add("Quantita_Ordine", typeof(Double));
                    myRigord.Columns.Add("Qxc_Ordine", typeof(int));
                    myRigord.Columns.Add("UV_Ordine", typeof(string));
                    myRigord.Columns.Add("Prezzo_unitario_ordine", typeof(Double));
                    myRigord.Columns.Add("Totale_Riga", typeof(Double));
                    myRigord.Columns.Add("Quantita_Omaggio_Ordine", typeof(Double));
                    myRigord.Columns.Add("IVA", typeof(Double));
                    myRigord.Columns.Add("ScontoP1_ordine", typeof(Double));
                    myRigord.Columns.Add("ScontoP2_ordine", typeof(Double));
                    myRigord.Columns.Add("ScontoP3_ordine", typeof(Double));
                    myRigord.Columns.Add("ScontoP4_ordine", typeof(Double));
                    myRigord.Columns.Add("ScontoP5_ordine", typeof(Double));
                    myRigord.Columns.Add("codicesconto", typeof(string));
                    myRigord.Columns.Add("IDCanvass", typeof(string));
                    myRigord.Columns.Add("ProgCanvass", typeof(string));
                    myRigord.Columns.Add("PrezzoListino", typeof(Double));
                    myRigord.Columns.Add("ScontoListino1", typeof(Double));
                    myRigord.Columns.Add("ScontoListino2", typeof(Double));
                    myRigord.Columns.Add("ScontoListino3", typeof(Double));
                    myRigord.Columns.Add("ScontoListino4", typeof(Double));
                    myRigord.Columns.Add("AListinoSpeciale", typeof(bool));
                    myRigord.Columns.Add("TotCauzioni", typeof(Double));
                    myRigord.Columns.Add("Codiva", typeof(string));
                    myRigord.Columns.Add("Nota", typeof(string));
                    myRigord.Columns.Add("CodiceCauzione", typeof(string));
                    myRigord.Columns.Add("CodiceSconto", typeof(int));
                    myRigord.Columns.Add("Cons_Borsellino", typeof(Double));
                    myRigord.Columns.Add("ConsOmaggiBorsellino", typeof(Double));
                    myRigord.Columns.Add("CatBors", typeof(string));
                    myRigord.Columns.Add("FlagTiposco_Ordine", typeof(string));
                    myRigord.Columns.Add("CausaleReso", typeof(string));
                    myRigord.Columns.Add("DescrizioneReso", typeof(string));
                    myRigord.Columns.Add("Tipo_sconto1", typeof(string));
                    myRigord.Columns.Add("Tipo_sconto2", typeof(string));
                    myRigord.Columns.Add("Tipo_sconto3", typeof(string));
                    myRigord.Columns.Add("Tipo_sconto4", typeof(string));
                    myRigord.Columns.Add("Provvigione", typeof(Double));
                    myRigord.Columns.Add("CodiceListino", typeof(string));
                    myRigord.Columns.Add("Ispettore", typeof(string));
                    myRigord.Columns.Add("Causaleriga", typeof(string));
                    myRigord.Columns.Add("Stato", typeof(string));
                    myRigord.Columns.Add("Maggiorazione", typeof(string));
                    myRigord.Columns.Add("Formato", typeof(string));
                    myRigord.Columns.Add("OmaggioBorsellino", typeof(Double));
                    myRigord.Columns.Add("TimeStamp", typeof(DateTime));
                    myRigord.Columns.Add("FLAG_SOTTO_GIACENZA", typeof(string));
                    myRigord.Columns.Add("DATA_PROSSIMA", typeof(DateTime));
                    // With Watt_Desktop the rows gain two extra columns, which the row builder can
                    // then fill.
                    if (Cl_Applicazione.Watt_Desktop)
                    {
                        myRigord.Columns.Add("codicegusto", typeof(string));
                        myRigord.Columns.Add("scontrino", typeof(string));
                    }
                    myRigord.Rows.Clear();
                    // Stays null unless lot management is on and one of the two interface flags is
                    // set; it is added to the DataSet only in that same case.
                    DataTable mygestlotti = null;
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                    {
                        if (Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.InterfacciaM2)
                        {
                            mygestlotti = new DataTable("SIA_Righe_Ordini_Lotti");
                            mygestlotti.Columns.Add("Codice_Terminale", typeof(string));
                            mygestlotti.Columns.Add("Agente", typeof(string));
                            mygestlotti.Columns.Add("NumeroOrdine", typeof(int));
                            mygestlotti.Columns.Add("Data_Ordine", typeof(DateTime));
                            mygestlotti.Columns.Add("Numeroriga", typeof(int));
                            mygestlotti.Columns.Add("Codice_Articolo_Ordine", typeof(string));
                            mygestlotti.Columns.Add("Lotto", typeof(string));
                            mygestlotti.Columns.Add("Scadenza", typeof(DateTime));
                            mygestlotti.Columns.Add("Quantita_Lotto", typeof(Double));
                            mygestlotti.Columns.Add("TimeStamp", typeof(DateTime));
                            // The extra registration column exists only when both
                            // Interfaccia_Maestrale and Gestioneconsegnatari are set.
                            if (Cl_Applicazione.Interfaccia_Maestrale && Cl_Applicazione.Gestioneconsegnatari)
                            {
                                mygestlotti.Columns.Add("NUMEROREG_ALI", typeof(string));
                            }

                            mygestlotti.Rows.Clear();
                        }
                    }

                    // myabuono is reset to zero for each order before it is passed into every row
                    // built for that order.
                    double myabuono = 0;
                    int npriux = 0;

                    // Base join of rows, headers, clients and articles for headers in state 'S',
                    // marked Trasmetti='S' and not blocked; replaced below when TentataVendita is
                    // set.
                    string stmp = " SELECT B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord,B.totpezzi, B.Codice_Pagamento as codpagord, A.*, B.*,"
                    + "C.*, D.* from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D where A.NumeroOrdine = B.NumeroOrdine AND "
                    + "B.Codice_Cliente=C.Codice AND A.Codice_Articolo_ordine=D.Codice and B.stato='S' and B.Trasmetti='S' and B.Bloccato <>'X' "
                    + "order by numeroordine,flagprovvigione1_ordine,NumeroRiga  ";
                    string stmpor = "";
                    // stmpor widens only the non-InizioGiro TentataVendita query, adding document
                    // type 'C' to its list.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale && IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                    {
                        stmpor = " OR B.Tipodocumento='C'";
                    }
                    string filtro_annullato = "";
                    // With Watt_Desktop every header and row query below excludes cancelled
                    // documents (Annullato='S').
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                    {
                        filtro_annullato = " AND Annullato <>'S' ";
                    }
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                    {

                        // At the start of a round only document types C, P and O are selected;
                        // otherwise the wider list of types is used.
                        if(IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro)
                        {
                            stmp = " SELECT B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord,B.totpezzi, B.Codice_Pagamento as codpagord, C.gruppo as Grup_Uni , A.*, B.IVA as IVA_TOT, "
                            + " B.*,C.*, C.Gruppo as Unil,D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D where A.NumeroOrdine = B.NumeroOrdine AND "
                            + " B.Codice_Cliente=C.Codice AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='C' OR B.TipoDocumento='P'  OR B.TipoDocumento='O' ) "
                            + " and B.Bloccato <>'X' and B.stato='S' " + filtro_annullato + "  order by numeroordine,flagprovvigione1_ordine,NumeroRiga";

                        }
                        else
                        {
                            stmp = " SELECT B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord,B.totpezzi, B.Codice_Pagamento as codpagord, C.gruppo as Grup_Uni , A.*, B.IVA as IVA_TOT,  B.*,C.*, C.Gruppo as Unil,D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D where A.NumeroOrdine = B.NumeroOrdine AND "
                                + " B.Codice_Cliente=C.Codice AND A.Codice_Articolo_ordine=D.Codice "
                                + " and (B.TipoDocumento='C' OR B.TipoDocumento='P' OR B.TipoDocumento='F' or "
                                + " B.TipoDocumento='N' or B.TipoDocumento='D' OR B.TipoDocumento='E' OR B.TipoDocumento='O' OR B.TipoDocumento='T' "
                                + stmpor + ") and B.Bloccato <>'X'  and B.stato='S' "
                                + filtro_annullato + " order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                        }
                    }
                    MyDatabase.mycommand.CommandText = stmp;
                    /*elenco ordini di kit da  correggere*/
                    List<string> ls_kit = new List<string>();
                    // This pass only counts the joined rows into npriux; the header and row tables
                    // are filled from the separate queries further down.
                    SqliteDataReader mysqliteart1 = MyDatabase.mycommand.ExecuteReader();
                    while (mysqliteart1.Read())
                    {
                        DateTime wsdata = Convert.ToDateTime(mysqliteart1["Data_Consegna"].ToString());
                        npriux++;
                    }
                    mysqliteart1.Close();
                    if (ls_kit != null && ls_kit.Count > 0)
                    {
                        foreach (string snum in ls_kit)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE TESTATA_ORDINE SET TRASMETTI='N' where NumeroOrdine = " + snum;
                            MyDatabase.mycommand_inc.ExecuteNonQuery();

                        }
                    }

                    string filtro = "";

                    // filtro adds document type 'C' to the header query; the Watt_Desktop
                    // assignment sets the same text, so either flag or both give the same filter.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale && IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                    {
                        filtro = " OR Testata_Ordine.Tipodocumento='C'";
                    }
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                    {
                        filtro = " OR Testata_Ordine.Tipodocumento='C'";
                    }
                    // Default header query: P and O documents, not blocked, joined left outer to
                    // the client so a header whose client is missing still comes back with null
                    // client columns.
                    MyDatabase.mycommand.CommandText = "Select Testata_Ordine.*, AnagraficaClienti.Codice, AnagraficaClienti.Tipodocumento, AnagraficaClienti.TipoAnagrafica " +
                    ",AnagraficaClienti.CodiceFatt ,AnagraficaClienti.scontocassa, AnagraficaClienti.CodiceListino as LisCli, AnagraficaClienti.AGENTE AS AGENTE_ORDINE  ,AnagraficaClienti.Codicezonacons from Testata_Ordine left outer join AnagraficaClienti on " +
                    "( Testata_Ordine.Codice_Cliente = AnagraficaClienti.Codice) where  ( TipoDocumento='P'   OR  TipoDocumento='O'  " + filtro + ")  and  Bloccato <>'X'   "
                   + filtro_annullato + sfiltrag + " order by numeroordine";

                    // In tentata vendita mode the header query drops the Bloccato test; at the
                    // start of a round it takes P and O (plus filtro), otherwise a wider list of
                    // document types including R and S.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                    {
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro)
                        {
                            MyDatabase.mycommand.CommandText = "Select Testata_Ordine.*, AnagraficaClienti.Codice, AnagraficaClienti.Tipodocumento, AnagraficaClienti.scontocassa,AnagraficaClienti.CodiceListino as LisCli  " +
                            ", AnagraficaClienti.TipoAnagrafica ,AnagraficaClienti.CodiceFatt , AnagraficaClienti.AGENTE AS AGENTE_ORDINE  ,AnagraficaClienti.Codicezonacons  from Testata_Ordine left outer join AnagraficaClienti on " +
                            "( Testata_Ordine.Codice_Cliente = AnagraficaClienti.Codice) where ( Testata_Ordine.TipoDocumento='P' OR Testata_Ordine.Tipodocumento='O'  " + filtro + ") "
                            + filtro_annullato + sfiltrag;
                        }
                        else
                        {
                            MyDatabase.mycommand.CommandText = "Select Testata_Ordine.*, AnagraficaClienti.Codice, AnagraficaClienti.Tipodocumento,AnagraficaClienti.scontocassa, AnagraficaClienti.CodiceListino as LisCli  " +
                         ",AnagraficaClienti.TipoAnagrafica ,AnagraficaClienti.CodiceFatt , AnagraficaClienti.AGENTE AS AGENTE_ORDINE  ,AnagraficaClienti.Codicezonacons  from Testata_Ordine left outer join AnagraficaClienti on " +
                         "( Testata_Ordine.Codice_Cliente = AnagraficaClienti.Codice) where (Testata_Ordine.TipoDocumento='P' OR " +
                         " Testata_Ordine.TipoDocumento='S'  OR " +
                         " Testata_Ordine.TipoDocumento='F' or " +
                         " Testata_Ordine.TipoDocumento='N' or " +
                         " Testata_Ordine.TipoDocumento='D' OR " +
                         " Testata_Ordine.TipoDocumento='C'  OR " +
                         " Testata_Ordine.TipoDocumento='E' OR " +
                         " Testata_Ordine.TipoDocumento='O' OR " +
                         " Testata_Ordine.TipoDocumento='T' OR " +
                         " Testata_Ordine.TipoDocumento='R'  " + filtro + ")" + filtro_annullato + sfiltrag;
                        }
                    }

                    // Header loop: each returned header becomes one SIA_Testata_Ordini row, after
                    // which its rows and lots are read with separate commands while this reader
                    // stays open.
                    mysqliteart1 = MyDatabase.mycommand.ExecuteReader();
                    while (mysqliteart1.Read())
                    {
                        DataRow my_R = myTestord.NewRow();
                        // Agente is always the terminal's own agent code, not the agent stored on
                        // the order or client.
                        my_R["Agente"] = IxteNia.GestioneApplicazione.Cl_Applicazione.Codicegente;
                        my_R["NumeroOrdine"] = mysqliteart1["NumeroOrdine"];
                        my_R["Data_Ordine"] = mysqliteart1["Data_Ordine"];
                        my_R["Data_Consegna"] = mysqliteart1["Data_Consegna"];
                        my_R["Data_Registrazione"] = mysqliteart1["Data_Registrazione"];
                        my_R["Codice_Terminale"] = mysqliteart1["Codice_Terminale"];
                        // Codice_Cliente carries the client's billing code from the joined
                        // CodiceFatt, while the order's own client code goes to
                        // Codice_Destinazione below.
                        my_R["Codice_Cliente"] = mysqliteart1["CodiceFatt"];
                        my_R["Nome_Cliente1"] = mysqliteart1["Nome_Cliente1"];
                        my_R["Codice_Pagamento"] = mysqliteart1["Codice_Pagamento"];
                        my_R["Indirizzo"] = mysqliteart1["Indirizzo"];
                        my_R["Localita"] = mysqliteart1["Localita"];
                        my_R["Cap"] = mysqliteart1["Cap"];
                        my_R["Provincia"] = mysqliteart1["Provincia"];
                        my_R["Numero_Consegna"] = mysqliteart1["Numero_Consegna"];
                        my_R["IVA"] = mysqliteart1["IVA"];
                        my_R["TOTALE"] = mysqliteart1["TOTALE"];
                        my_R["Stato"] = mysqliteart1["Stato"];
                        my_R["Nota"] = mysqliteart1["Nota"];
                        my_R["Tiponota"] = mysqliteart1["Tiponota"];
                        my_R["zona"] = mysqliteart1["zona"];
                        my_R["Vettore"] = mysqliteart1["Vettore"];
                        my_R["mionumcons"] = mysqliteart1["mionumcons"];
                        my_R["miazonacons"] = mysqliteart1["miazonacons"];
                        my_R["Totcauzioni"] = mysqliteart1["Totcauzioni"];
                        my_R["BankTransID"] = mysqliteart1["BankTransID"];
                        my_R["TipoOrdine"] = mysqliteart1["TipoOrdine"];
                        my_R["CodicePrenotazione"] = mysqliteart1["CodicePrenotazione"];
                        my_R["DescrizionePrenotazione"] = mysqliteart1["DescrizionePrenotazione"];
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                        {
                            // With Watt_Desktop the prenotation description column is overwritten
                            // with the header's piece total.
                            my_R["DescrizionePrenotazione"] = mysqliteart1["totpezzi"];
                        }
                        // The lower-case names resolve to TotRighe, TotPezzi and TotCartoni
                        // through the case-insensitive column match.
                        my_R["totrighe"] = mysqliteart1["totrighe"];
                        my_R["totpezzi"] = mysqliteart1["totpezzi"];
                        my_R["totcartoni"] = mysqliteart1["totcartoni"];
                        my_R["coord_x"] = mysqliteart1["coord_x"];
                        my_R["coord_y"] = mysqliteart1["coord_y"];

                        // bkit is true when the header has a non-blank CodicePrenotazione; it is
                        // passed to every row built for this order.
                        bool bkit = false;
                        if (my_R["CodicePrenotazione"].ToString().Trim() != "")
                        {
                            bkit = true;
                        }

                        my_R["Codice_Destinazione"] = mysqliteart1["Codice_Cliente"];

                        // For Watt_Desktop documents of type P both client and destination are
                        // replaced with the agent's branch code.
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop && mysqliteart1["Tipodocumento"].ToString() == "P")
                        {
                            my_R["Codice_Destinazione"] = IxteNia.GestioneApplicazione.Cl_Applicazione.Filiale_Agente;
                            my_R["Codice_Cliente"] = IxteNia.GestioneApplicazione.Cl_Applicazione.Filiale_Agente;
                        }

                        // The outgoing state is always blank, whatever Stato the header had
                        // locally.
                        my_R["Stato"] = "";

                        double my_totrig = 0;
                        myabuono = 0;
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Bontal || IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale || IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                        {
                            if (IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                            {
                                // Document type mapping in tentata vendita: a cancelled D or S
                                // becomes "1", a cancelled F becomes "2", a T becomes "R" under
                                // Interfaccia_Maestrale, anything else is copied as is.
                                if (mysqliteart1["Annullato"].ToString() == "S" && (mysqliteart1["Tipodocumento"].ToString() == "D" || mysqliteart1["Tipodocumento"].ToString() == "S"))
                                {
                                    my_R["Tipodocumento"] = "1";
                                }
                                else if (mysqliteart1["Annullato"].ToString() == "S" && mysqliteart1["Tipodocumento"].ToString() == "F")
                                {
                                    my_R["Tipodocumento"] = "2";
                                }
                                else
                                {
                                    my_R["Tipodocumento"] = (Cl_Applicazione.Interfaccia_Maestrale && mysqliteart1["Tipodocumento"].ToString() == "T") ? "R" : mysqliteart1["Tipodocumento"];
                                }
                                my_R["Numerodocumento"] = mysqliteart1["Numerodocumento"];
                                if (Cl_Applicazione.Interfaccia_Maestrale)
                                {
                                    my_R["CODICEDESTINAZIONE"] = mysqliteart1["codicezonacons"];
                                }
                            }
                        }
                        if (Cl_Applicazione.Interfaccia_Maestrale)
                        {
                            // Scontrino is "S" when the header's Reso_Rivendibile is "N", and
                            // empty for any other value including null.
                            my_R["Scontrino"] = (mysqliteart1["Reso_Rivendibile"].ToString() == "N") ? "S" : "";
                            my_R["Incassato"] = mysqliteart1["Incassato"];
                        }
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                        {
                            // Under InterfacciaM2 the raw document type is written again, so it
                            // replaces the mapped value set in the tentata vendita block above.
                            my_R["Tipodocumento"] = mysqliteart1["Tipodocumento"];
                            my_R["scontofinanziario"] = mysqliteart1["scontocassa"];
                            if(Cl_Applicazione.Watt_Desktop)
                            {
                                // With Watt_Desktop the financial discount comes from SCONTIPROMO
                                // instead of the client's scontocassa.
                                my_R["scontofinanziario"] = mysqliteart1["SCONTIPROMO"];
                            }
                            my_R["CodiceListino"] = mysqliteart1["LisCli"];

                            if (Cl_Applicazione.Watt_Desktop)
                            {
                                // Document numbers get a suffix after "/": the return sezionale
                                // for Watt_Desktop and for type R, otherwise the terminal code;
                                // e.g. number 15 on terminal T1 becomes "15/T1".
                                my_R["Numerodocumento"] = mysqliteart1["Numerodocumento"].ToString() + "/" + IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente;
                                my_R["TipoOrdine"] = mysqliteart1["tipodocumento"];
                                my_R["scontrino"] = mysqliteart1["NumeroOrdRif"];
                            }
                            else if (mysqliteart1["Tipodocumento"].ToString() == "R")
                            {
                                my_R["Numerodocumento"] = mysqliteart1["Numerodocumento"].ToString() + "/" + IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente;
                            }
                            else
                            {
                                my_R["Numerodocumento"] = mysqliteart1["Numerodocumento"].ToString()
                                     + "/" + IxteNia.GestioneApplicazione.Cl_Applicazione.Codice_terminale;
                            }
                        }
                        my_R["TimeStamp"] = DateTime.Now;
                        // The header row is added before its rows are read, so the header appears
                        // even when no rows are found for it.
                        myTestord.Rows.Add(my_R);
                        // id_ag is the same terminal agent code written into the header, passed to
                        // every row of this order.
                        string id_ag = IxteNia.GestioneApplicazione.Cl_Applicazione.Codicegente;
                        // mycommand2 is a separate command because mycommand's header reader is
                        // still open; its parameters are cleared before each order so @NumOrd is
                        // added only once.
                        MyDatabase.mycommand2.Parameters.Clear();
                        if(IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro)
                        {
                            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                            {
                                // Each row query restricts the order number to the same document
                                // types as the header query of the same mode, with the same
                                // cancellation and client filters.
                                MyDatabase.mycommand2.CommandText = "select righe_ordini.*  , Articoli.Codice  ,Articoli.Descrizione as DesArt ,Articoli.Codsconto2 , Articoli.Sottolinea,Articoli.QConf as QxPArt ,Articoli.Accisa  , Articoli.Ettolitri as qxcDivC ,Articoli.QxcM as qxcDivM, Articoli.UM ,Articoli.DesMin as UVPZ " +
                                " from righe_ordini left outer join Articoli on ( Articoli.Codice = righe_ordini.Codice_Articolo_Ordine) " +
                                " where numeroordine=@NumOrd  and " +
                                " numeroordine in (select numeroordine from Testata_Ordine where (Testata_Ordine.TipoDocumento='P' OR Testata_Ordine.Tipodocumento='O' OR " +
                                " Testata_Ordine.TipoDocumento='C')" + filtro_annullato + sfiltrag + " )";

                            }
                            else
                            {
                                MyDatabase.mycommand2.CommandText = "select righe_ordini.*  , Articoli.Codice  ,Articoli.Descrizione as DesArt ,Articoli.Codsconto2 , Articoli.Sottolinea,Articoli.QConf as QxPArt ,Articoli.Accisa  , Articoli.Ettolitri as qxcDivC ,Articoli.QxcM as qxcDivM, Articoli.UM ,Articoli.DesMin as UVPZ " +
                                " from righe_ordini left outer join Articoli on ( Articoli.Codice = righe_ordini.Codice_Articolo_Ordine) " +
                                " where numeroordine=@NumOrd  and " +
                                " numeroordine in (select numeroordine from Testata_Ordine where (Testata_Ordine.TipoDocumento='P' OR Testata_Ordine.Tipodocumento='O')" + filtro_annullato + sfiltrag + " )";
                            }
                        }
                        else
                        {
                            MyDatabase.mycommand2.CommandText = "select righe_ordini.*  , Articoli.Codice ,Articoli.Descrizione as DesArt  ,Articoli.Codsconto2   , Articoli.Sottolinea,Articoli.QConf as QxPArt ,Articoli.Accisa  , Articoli.Ettolitri as qxcDivC ,Articoli.QxcM as qxcDivM, Articoli.UM ,Articoli.DesMin as UVPZ " +
                                                " from righe_ordini left outer join Articoli on ( Articoli.Codice = righe_ordini.Codice_Articolo_Ordine) " +
                                                " where numeroordine=@NumOrd  and " +
                                                " numeroordine in (select numeroordine from Testata_Ordine where (Testata_Ordine.TipoDocumento='P' OR " +
                                                " Testata_Ordine.TipoDocumento='C' OR Testata_Ordine.TipoDocumento='F' or " +
                                                " Testata_Ordine.TipoDocumento='S'or " +
                                                " Testata_Ordine.TipoDocumento='N' or Testata_Ordine.TipoDocumento='D' OR " +
                                                " Testata_Ordine.TipoDocumento='E' OR Testata_Ordine.TipoDocumento='O' OR " +
                                                " Testata_Ordine.TipoDocumento='T' OR Testata_Ordine.TipoDocumento='R'  " + filtro + ")" + filtro_annullato + sfiltrag + " )";
                        }
                        // The order number is bound as a parameter, so the row query text stays
                        // the same for every order.
                        MyDatabase.mycommand2.Parameters.AddWithValue("@NumOrd", mysqliteart1["NumeroOrdine"].ToString());
                        SqliteDataReader mysqliteart = MyDatabase.mycommand2.ExecuteReader();
                        // iriga numbers rows per order starting at 1 and grows by one for each
                        // sale or gift row produced, e.g. article 1 with sale and gift gives rows
                        // 1 and 2, article 2 with sale only gives row 3.
                        int iriga = 1;
                        double tot_riga = 0;
                        DateTime data_consegna = Convert.ToDateTime(mysqliteart1["Data_Consegna"].ToString());
                        while (mysqliteart.Read())
                        {
                            int index_riga = -1;
                            int index_o_riga = -1;
                            double qtaord = Convert.ToDouble(mysqliteart["Quantita_Ordine"]);
                            double omaggio = Convert.ToDouble(mysqliteart["Quantita_Omaggio_Ordine"]);
                            double omaggioborsellino = Convert.ToDouble(mysqliteart["Omaggiborsellino"]);
                            double qtatotomaggio = omaggio + omaggioborsellino;
                            // A sale row is built for zero or positive quantities; a negative
                            // quantity produces no sale row and leaves index_riga at -1, so no lot
                            // is allocated to it.
                            if (qtaord >= 0)
                            {
                                DataRow my_R1 = myRigord.NewRow();

                                // Builds the sale row (type "A") from the current row reader with
                                // the header's order and registration dates, the ordered and gift
                                // quantities, bkit and the running totals.
                                f_Nuova_Riga_Ordine(mysqliteart, id_ag, Convert.ToDateTime

                                    (mysqliteart1["Data_Ordine"].ToString()), "", ref my_R1, "A", iriga, Convert.ToDateTime

                                    (mysqliteart1["Data_Registrazione"].ToString()), "", Convert.ToDouble

                                    (mysqliteart["Quantita_Ordine"].ToString()), "", tot_riga, bkit, myabuono, Convert.ToDouble

                                    (mysqliteart["Quantita_Omaggio_Ordine"].ToString()), false);

                                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                                {
                                    // With Watt_Desktop the row's VAT code is taken from the
                                    // article's Codsconto2 when it is not null.
                                    if (mysqliteart["codsconto2"] != DBNull.Value)
                                    {
                                        my_R1["codiva"] = mysqliteart["codsconto2"];
                                    }
                                }
                                my_R1["Nota"] = my_R["nota"];
                                myRigord.Rows.Add(my_R1);
                                // The row number assigned by the builder is kept so lot
                                // allocations can point to this sale row.
                                index_riga = Convert.ToInt32(my_R1["NumeroRiga"]);
                                iriga++;
                            }
                            // A gift row (type "O") is added whenever the summed gift quantity is
                            // nonzero, with zero ordered quantity and the normal gift quantity.
                            if (qtatotomaggio != 0)
                            {
                                DataRow my_R2 = myRigord.NewRow();
                                f_Nuova_Riga_Ordine(mysqliteart, id_ag, Convert.ToDateTime(mysqliteart1["Data_Ordine"].ToString()), "", ref my_R2, "O", iriga, Convert.ToDateTime(mysqliteart1["Data_Registrazione"].ToString()), "", 0, "", tot_riga, bkit, myabuono, Convert.ToDouble(mysqliteart["Quantita_Omaggio_Ordine"].ToString()), false);
                                myRigord.Rows.Add(my_R2);
                                index_o_riga = Convert.ToInt32(my_R2["NumeroRiga"]);
                                iriga++;
                            }

                            // resto and resto_o track how much of the sale and gift quantities
                            // still need lots; they only shrink as lots are consumed.
                            double resto = qtaord;
                            double resto_o = qtatotomaggio;
                            // Lots are allocated only for the document types listed here; other
                            // types send rows without lot detail.
                            if (mysqliteart1["TipoDocumento"].ToString() == "D" || mysqliteart1["TipoDocumento"].ToString() == "S" ||
                            mysqliteart1["TipoDocumento"].ToString() == "C" || mysqliteart1["TipoDocumento"].ToString() == "V" ||
                            mysqliteart1["TipoDocumento"].ToString() == "F" || mysqliteart1["TipoDocumento"].ToString() == "T")
                            {

                                // A fresh command on the class's conn is used per article and
                                // disposed with its reader by the using blocks, so it doesn't
                                // disturb the two readers already open.
                                using (SqliteCommand lotticmd = new SqliteCommand())
                                {
                                    lotticmd.Connection = conn;
                                    // Lots with nonzero quantity for this order and article,
                                    // earliest Scadenza first and then by lot code, so the oldest
                                    // expiry is consumed first.
                                    lotticmd.CommandText = @"
									select rol.*
									from righe_ordini_lotti rol
									where rol.quantita <> 0
									  and rol.NumeroOrdine = @Num
									  and rol.Codice_Articolo_Ordine = @Cod
									order by rol.Scadenza, rol.Lotto";
                                    lotticmd.Parameters.AddWithValue("@Num",
                                    Convert.ToInt32(mysqliteart["NumeroOrdine"]));
                                    lotticmd.Parameters.AddWithValue("@Cod",
                                    mysqliteart["Codice_Articolo_Ordine"].ToString());

                                    using (SqliteDataReader rd = lotticmd.ExecuteReader())
                                    {
                                        while (rd.Read())
                                        {
                                            // Each lot first serves the sale row, then whatever
                                            // remains of it serves the gift row; e.g. sale 10,
                                            // gift 2, lots of 6 and 8: lot 1 gives 6 to sale, lot
                                            // 2 gives 4 to sale and 2 to gift.
                                            double right_qta = Convert.ToDouble(rd["Quantita"]); // disponibile su THIS lotto
                                            // The index test skips allocation when no sale row was
                                            // built, and the quantity tests stop it once the sale
                                            // is covered or the lot is empty.
                                            if (index_riga > 0 && resto > 0 && right_qta > 0)
                                            {
                                                double alloc = Math.Min(right_qta, resto);
                                                resto -= alloc;
                                                right_qta -= alloc;
                                                if (alloc != 0)
                                                    AggiungiRigaLotto(mygestlotti, rd,
                                                    index_riga, alloc,
                                                    my_R["Nota"].ToString(),
                                                    Convert.ToDateTime(my_R["Data_Ordine"].ToString()));
                                            }
                                            // Runs after the sale allocation on the same lot,
                                            // using only what the sale left in right_qta.
                                            if (index_o_riga > 0 && resto_o > 0 && right_qta > 0)
                                            {
                                                double alloc = Math.Min(right_qta, resto_o);
                                                resto_o -= alloc;
                                                right_qta -= alloc;
                                                if (alloc != 0)
                                                    AggiungiRigaLotto(mygestlotti, rd,
                                                    index_o_riga, alloc,
                                                    my_R["Nota"].ToString(),
                                                    Convert.ToDateTime(my_R["Data_Ordine"].ToString()));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The row reader is closed before the next header so mycommand2 can run
                        // again for the following order.
                        mysqliteart.Close();
                        MyDatabase.mycommand2.Parameters.Clear();
                    }

                    mysqliteart1.Close();

                    // Collection table; it is always added to the DataSet, but rows are added only
                    // when collections are enabled and not at the start of a round.
                    DataTable mydtincassi = new DataTable("SIA_IncassiAgenti");

                    mydtincassi.Columns.Add("Agente", typeof(string));
                    mydtincassi.Columns.Add("Cliente", typeof(string));
                    mydtincassi.Columns.Add("Tipo", typeof(string));
                    mydtincassi.Columns.Add("Datascadenza", typeof(DateTime));
                    mydtincassi.Columns.Add("Progressivo", typeof(int));
                    mydtincassi.Columns.Add("NumeroFattura", typeof(string));
                    mydtincassi.Columns.Add("DataFattura", typeof(DateTime));
                    mydtincassi.Columns.Add("Incassato", typeof(Double));
                    mydtincassi.Columns.Add("DataIncasso", typeof(DateTime));
                    mydtincassi.Columns.Add("TipoIncasso", typeof(string));
                    mydtincassi.Columns.Add("ScadenzaIncasso", typeof(DateTime));
                    mydtincassi.Columns.Add("Abi1", typeof(string));
                    mydtincassi.Columns.Add("Cab1", typeof(string));
                    mydtincassi.Columns.Add("NAssegno", typeof(string));
                    mydtincassi.Columns.Add("Abbuono", typeof(Double));
                    mydtincassi.Columns.Add("Ispettore", typeof(string));
                    mydtincassi.Columns.Add("CodiceFatturazione", typeof(string));
                    mydtincassi.Columns.Add("Stato", typeof(string));
                    mydtincassi.Columns.Add("Seriale", typeof(string));
                    mydtincassi.Columns.Add("RegiIva", typeof(int));
                    mydtincassi.Columns.Add("NumeroRata", typeof(int));
                    mydtincassi.Columns.Add("TotaleDoc", typeof(double));
                    mydtincassi.Columns.Add("TimeStamp", typeof(DateTime));
                    mydtincassi.Columns.Add("Abbbuono", typeof(Double));

                    mydtincassi.Rows.Clear();
                    bool mypagfatt = false;
                    // For companies whose Societa contains one of the two strings tested, and
                    // under Interfaccia_Maestrale, open items are matched to clients by billing
                    // code instead of client code.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("AGROS") >= 0 || IxteNia.GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("GIOIA") >= 0 || Cl_Applicazione.Interfaccia_Maestrale)
                    {
                        mypagfatt = true;
                    }

                    string stmp1 = " (Anagraficaclienti.Codice = Partitesto.cliente) ";
                    if (mypagfatt)
                    {
                        stmp1 = " (Anagraficaclienti.Codicefatt = Partitesto.cliente) ";
                    }

                    if (Trasmetti_incassi && !IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro)
                    {
                        // Takes items with any nonzero collection from partitesto (excluding tipo
                        // 'S') and from partite, with the join column swapped to the Partite table
                        // by Replace; UNION drops rows that are identical across both parts.
                        MyDatabase.mycommand.CommandText = "Select distinct  partitesto.* , Anagraficaclienti.Codice ,Anagraficaclienti.Agente as AGENTE_ORDINE    from partitesto " +
                        " inner join Anagraficaclienti on   " + stmp1 + "  where ( tipo<>'S'  ) and (incasso1<>0 OR incasso2<>0 OR incasso3<>0)" +
                        "UNION Select distinct  partite.* , Anagraficaclienti.Codice ,Anagraficaclienti.Agente as AGENTE_ORDINE    from partite " +
                        " inner join Anagraficaclienti on   " + stmp1.Replace("Partitesto", "Partite") +
                        "  where  ((incasso1<>0  and incasso1 is not null)  OR (incasso2<>0  and incasso2 is not null) OR   (incasso3<>0  and incasso3 is not null) )";
                        MyDatabase.mycommand.ExecuteNonQuery();
                        // pr is a running progressive across all collection rows of this send,
                        // e.g. an item with collections 1 and 2 gets 1 and 2, the next item's
                        // collection 1 gets 3.
                        int pr = 1;
                        mysqliteart1 = MyDatabase.mycommand.ExecuteReader();
                        while (mysqliteart1.Read())
                        {
                            // Each item yields up to three rows, one for every nonzero collection
                            // slot, each filled from that slot's own date, type, bank and cheque
                            // columns.
                            if (mysqliteart1["Incasso1"] != DBNull.Value && Convert.ToDouble(mysqliteart1["Incasso1"].ToString()) != 0)
                            {
                                DataRow rinc = mydtincassi.NewRow();
                                rinc["Agente"] = Cl_Applicazione.Codicegente;
                                rinc["Cliente"] = mysqliteart1["Cliente"];
                                rinc["Tipo"] = "0";
                                rinc["Datascadenza"] = mysqliteart1["Datascadenza"];
                                rinc["Progressivo"] = pr;
                                if (IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                                {
                                    // Under InterfacciaM2 the item's own Prog is used when
                                    // present, falling back to the running counter.
                                    rinc["Progressivo"] = mysqliteart1["Prog"] == DBNull.Value ? pr : mysqliteart1["Prog"];
                                }
                                rinc["NumeroFattura"] = mysqliteart1["NumeroDoc"];
                                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Bontal)
                                {
                                    // Document numbers containing a "FATA\" or "DDT\" marker are
                                    // rebuilt as the last two digits of the current year, the
                                    // agent code, "-", the number's first character and the value
                                    // from f_numdoc.
                                    if (rinc["NumeroFattura"].ToString().IndexOf("FATA\\") >= 0 || rinc["NumeroFattura"].ToString().IndexOf("DDT\\") >= 0)
                                    {
                                        rinc["NumeroFattura"] = DateTime.Today.Year.ToString().Substring(2, 2) + Cl_Applicazione.Codicegente + "-" + rinc["NumeroFattura"].ToString().Substring(0, 1) + f_numdoc(rinc["NumeroFattura"].ToString());
                                    }
                                }
                                if (IxteNia.GestioneApplicazione.Cl_Applicazione.InterfacciaM2)
                                {
                                    if (rinc["NumeroFattura"].ToString().IndexOf("FATA\\") >= 0 || rinc["NumeroFattura"].ToString().IndexOf("DDT\\") >= 0)
                                    {
                                        // Under InterfacciaM2 marked document numbers become
                                        // f_numdoc2's result followed by "/" and the terminal
                                        // code.
                                        rinc["NumeroFattura"] = f_numdoc2(rinc["NumeroFattura"].ToString()) + "/" + IxteNia.GestioneApplicazione.Cl_Applicazione.Codice_terminale;
                                    }
                                }
                                rinc["DataFattura"] = mysqliteart1["DataDoc"];

                                rinc["Incassato"] = mysqliteart1["Incasso1"];

                                rinc["Abbuono"] =  mysqliteart1["Abbuono"] == DBNull.Value ? 0 : mysqliteart1["Abbuono"];

                                rinc["DataIncasso"] = mysqliteart1["DataIncasso1"];
                                rinc["TipoIncasso"] = mysqliteart1["TipoIncasso1"];
                                rinc["ScadenzaIncasso"] = mysqliteart1["ScadenzaIncasso1"];
                                rinc["Abi1"] = mysqliteart1["Abi1"];
                                rinc["Cab1"] = mysqliteart1["Cab1"];
                                rinc["NAssegno"] = mysqliteart1["NAssegno1"];
                                rinc["Abbuono"] = mysqliteart1["Abbuono"];

                                rinc["Ispettore"] = "";
                                // CodiceFatturazione comes from Banca2 with the client code as
                                // fallback; Seriale comes from Banca1, empty when null.
                                rinc["CodiceFatturazione"] = mysqliteart1["Banca2"] == DBNull.Value ? mysqliteart1["Cliente"] : mysqliteart1["Banca2"];
                                rinc["Seriale"] = mysqliteart1["Banca1"] == DBNull.Value ? "" : mysqliteart1["Banca1"];
                                // RegiIva carries GiorniRitardo, NumeroRata and TotaleDoc carry
                                // their own columns, each defaulting to 0 when null.
                                rinc["RegiIva"] = mysqliteart1["GiorniRitardo"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["GiorniRitardo"].ToString());
                                rinc["NumeroRata"] = mysqliteart1["NumeroRata"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["NumeroRata"].ToString());
                                rinc["TotaleDoc"] = mysqliteart1["TotaleDoc"] == DBNull.Value ? 0 : Convert.ToDouble(mysqliteart1["TotaleDoc"].ToString());

                                rinc["TimeStamp"] = DateTime.Now;
                                pr = pr + 1;
                                mydtincassi.Rows.Add(rinc);
                            }
                            // Second slot: same layout as the first, but using the columns
                            // suffixed 2 and Abbuono2.
                            if (mysqliteart1["Incasso2"] != DBNull.Value && Convert.ToDouble(mysqliteart1["Incasso2"].ToString()) != 0)
                            {
                                DataRow rinc = mydtincassi.NewRow();
                                rinc["Agente"] = Cl_Applicazione.Codicegente;
                                rinc["Cliente"] = mysqliteart1["Cliente"];
                                rinc["Tipo"] = "0";
                                rinc["Datascadenza"] = mysqliteart1["Datascadenza"];
                                rinc["Progressivo"] = pr;
                                rinc["NumeroFattura"] = mysqliteart1["NumeroDoc"];
                                rinc["DataFattura"] = mysqliteart1["DataDoc"];
                                rinc["Incassato"] = mysqliteart1["Incasso2"];
                                rinc["Abbuono"] = mysqliteart1["Abbuono2"] == DBNull.Value ? 0 : mysqliteart1["Abbuono2"];
                                rinc["DataIncasso"] = mysqliteart1["DataIncasso2"];
                                rinc["TipoIncasso"] = mysqliteart1["TipoIncasso2"];
                                rinc["ScadenzaIncasso"] = mysqliteart1["ScadenzaIncasso2"];
                                rinc["Abi1"] = mysqliteart1["Abi2"];
                                rinc["Cab1"] = mysqliteart1["Cab2"];
                                rinc["NAssegno"] = mysqliteart1["NAssegno2"];
                                rinc["Ispettore"] = "";
                                rinc["CodiceFatturazione"] = mysqliteart1["Banca2"] == DBNull.Value ? mysqliteart1["Cliente"] : mysqliteart1["Banca2"];
                                rinc["RegiIva"] = mysqliteart1["GiorniRitardo"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["GiorniRitardo"].ToString());
                                rinc["NumeroRata"] = mysqliteart1["NumeroRata"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["NumeroRata"].ToString());
                                rinc["TotaleDoc"] = mysqliteart1["TotaleDoc"] == DBNull.Value ? 0 : Convert.ToDouble(mysqliteart1["TotaleDoc"].ToString());

                                rinc["TimeStamp"] = DateTime.Now;
                                pr = pr + 1;
                                mydtincassi.Rows.Add(rinc);

                            }
                            // Third slot: same layout using the columns suffixed 3 and Abbuono3.
                            if (mysqliteart1["Incasso3"] != DBNull.Value && Convert.ToDouble(mysqliteart1["Incasso3"].ToString()) != 0)
                            {
                                DataRow rinc = mydtincassi.NewRow();
                                rinc["Agente"] = Cl_Applicazione.Codicegente;
                                rinc["Agente"] = mysqliteart1["AGENTE_ORDINE"];
                                rinc["Cliente"] = mysqliteart1["Cliente"];
                                rinc["Tipo"] = "0";
                                rinc["Datascadenza"] = mysqliteart1["Datascadenza"];
                                rinc["Progressivo"] = pr;
                                rinc["NumeroFattura"] = mysqliteart1["NumeroDoc"];
                                rinc["DataFattura"] = mysqliteart1["DataDoc"];
                                rinc["Incassato"] = mysqliteart1["Incasso3"];
                                    rinc["DataIncasso"] = mysqliteart1["DataIncasso3"];
                                    rinc["TipoIncasso"] = mysqliteart1["TipoIncasso3"];
                                    rinc["ScadenzaIncasso"] = mysqliteart1["ScadenzaIncasso3"];
                                    rinc["Abi1"] = mysqliteart1["Abi3"];
                                    rinc["Cab1"] = mysqliteart1["Cab3"];
                                    rinc["NAssegno"] = mysqliteart1["NAssegno3"];                                   
                                    rinc["Abbuono"] =  mysqliteart1["Abbuono3"] == DBNull.Value ? 0 : mysqliteart1["Abbuono3"];
                                rinc["Ispettore"] = "";
                                rinc["CodiceFatturazione"] = mysqliteart1["Banca2"] == DBNull.Value ? mysqliteart1["Cliente"] : mysqliteart1["Banca2"];
                                rinc["RegiIva"] = mysqliteart1["GiorniRitardo"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["GiorniRitardo"].ToString());
                                rinc["NumeroRata"] = mysqliteart1["NumeroRata"] == DBNull.Value ? 0 : Convert.ToInt32(mysqliteart1["NumeroRata"].ToString());
                                rinc["TotaleDoc"] = mysqliteart1["TotaleDoc"] == DBNull.Value ? 0 : Convert.ToDouble(mysqliteart1["TotaleDoc"].ToString());

                                rinc["TimeStamp"] = DateTime.Now;
                                pr = pr + 1;
                                mydtincassi.Rows.Add(rinc);
                            }
                        }
                        mysqliteart1.Close();
                    }

                    // Sent with no rows, as are the negative visits, client orders and deletion
                    // tables below.
                    DataTable mycancelli1 = new DataTable("Testata_Ordini_Web_Del");
                    mycancelli1.Columns.Add("NumeroOrd", typeof(string));
                    mycancelli1.Rows.Clear();

                    // Client table filled from every local client in state 'M' and then every
                    // client in state 'N', each row built by F_Insert_Cliente.
                    DataTable myclienti = new DataTable("SIA_CLIENTINUOVI_MOD");
                    myclienti.Columns.Add("Agente", typeof(string));
                    myclienti.Columns.Add("Codice", typeof(string));
                    myclienti.Columns.Add("RagioneSociale1", typeof(string));
                    myclienti.Columns.Add("RagioneSociale2", typeof(string));
                    myclienti.Columns.Add("Indirizzo", typeof(string));
                    myclienti.Columns.Add("Citta", typeof(string));
                    myclienti.Columns.Add("Provincia", typeof(string));
                    myclienti.Columns.Add("Cap", typeof(string));
                    myclienti.Columns.Add("Partiva", typeof(string));
                    myclienti.Columns.Add("Pagamento", typeof(string));

                    myclienti.Columns.Add("Scontocassa", typeof(Double));
                    myclienti.Columns.Add("ScontoFinanziario", typeof(Double));

                    myclienti.Columns.Add("Sconto1", typeof(Double));
                    myclienti.Columns.Add("Sconto2", typeof(Double));
                    myclienti.Columns.Add("Canale", typeof(string));
                    myclienti.Columns.Add("Vettore", typeof(string));
                    myclienti.Columns.Add("CodiceListino", typeof(string));
                    myclienti.Columns.Add("NumeroCons", typeof(string));
                    myclienti.Columns.Add("Telefono", typeof(string));
                    myclienti.Columns.Add("Fax", typeof(string));
                    myclienti.Columns.Add("Abi", typeof(string));
                    myclienti.Columns.Add("Cab", typeof(string));
                    myclienti.Columns.Add("Email", typeof(string));
                    myclienti.Columns.Add("TipoCliente", typeof(string));
                    myclienti.Columns.Add("CodiceFatt", typeof(string));
                    myclienti.Columns.Add("Gruppo", typeof(string));
                    myclienti.Columns.Add("FlagFisica", typeof(string));
                    myclienti.Columns.Add("CodiceFiscale", typeof(string));
                    myclienti.Columns.Add("Cellulare", typeof(string));
                    myclienti.Columns.Add("longitudine", typeof(double));
                    myclienti.Columns.Add("latitudine", typeof(double));
                    myclienti.Columns.Add("CodiceMetratura", typeof(string));
                    myclienti.Columns.Add("CodiceRicevimMerce", typeof(string));
                    myclienti.Columns.Add("NoteFattura", typeof(string));
                    myclienti.Columns.Add("NotaCodifica", typeof(string));
                    myclienti.Columns.Add("Tipovisita", typeof(string));
                    myclienti.Columns.Add("GiornoVisita", typeof(int));
                    myclienti.Columns.Add("Oravisita", typeof(string));
                    myclienti.Columns.Add("GGVisita", typeof(string));
                    myclienti.Columns.Add("GGChiusura", typeof(string));
                    myclienti.Columns.Add("TipoAnagrafica", typeof(string));
                    myclienti.Columns.Add("Ispettore", typeof(string));
                    myclienti.Columns.Add("Stato", typeof(string));
                    myclienti.Columns.Add("ISO", typeof(string));
                    myclienti.Columns.Add("TimeStamp", typeof(DateTime));
                    myclienti.Columns.Add("EMAIL_PEC", typeof(string));
                    myclienti.Rows.Clear();
                    // Modified clients are added first; their rows precede the new clients in the
                    // table.
                    MyDatabase.mycommand.CommandText = "Select * from Anagraficaclienti where stato='M' ";
                    MyDatabase.mycommand.ExecuteNonQuery();
                    mysqliteart1 = MyDatabase.mycommand.ExecuteReader();
                    SqliteDataReader mysqlitelin = null;
                    while (mysqliteart1.Read())
                    {
                        DataRow my_R1 = F_Insert_Cliente(myclienti, mysqliteart1);
                        myclienti.Rows.Add(my_R1);
                    }

                    mysqliteart1.Close();

                    // New clients follow, read with the same shared command once the previous
                    // reader is closed.
                    MyDatabase.mycommand.CommandText = "SELECT * FROM ANAGRAFICACLIENTI WHERE STATO='N'   ";
                    MyDatabase.mycommand.ExecuteNonQuery();

                    mysqliteart1 = MyDatabase.mycommand.ExecuteReader();
                    while (mysqliteart1.Read())
                    {
                        DataRow my_R1 = F_Insert_Cliente(myclienti, mysqliteart1);
                        myclienti.Rows.Add(my_R1);
                    }
                    mysqliteart1.Close();

                    DataTable myNegatives = new DataTable("SIA_VISITE_NEGATIVE");
                    myNegatives.Columns.Add("Agente", typeof(string));
                    myNegatives.Columns.Add("Cliente", typeof(string));
                    myNegatives.Columns.Add("Data_Visita", typeof(string));
                    myNegatives.Columns.Add("Causale", typeof(string));
                    myNegatives.Columns.Add("Nota", typeof(string));
                    myNegatives.Columns.Add("Ispettore", typeof(string));
                    myNegatives.Columns.Add("Codice_Destinazione", typeof(string));
                    myNegatives.Columns.Add("Stato", typeof(string));
                    myNegatives.Columns.Add("TimeStamp", typeof(DateTime));
                    myNegatives.Rows.Clear();


                    DataTable myordcli = new DataTable("SIA_CLIORDINI");
                    myordcli.Columns.Add("Agente", typeof(string));
                    myordcli.Columns.Add("NumeroOrdine", typeof(int));
                    myordcli.Columns.Add("DATAORDINE", typeof(DateTime));
                    myordcli.Columns.Add("CodiceCliente", typeof(string));
                    myordcli.Columns.Add("CodiceDestinazione", typeof(string));
                    myordcli.Columns.Add("Stato", typeof(string));
                    myordcli.Columns.Add("TimeStamp", typeof(DateTime));
                    myordcli.Rows.Clear();


                    DataTable mytermagenti = new DataTable("SIA_TERMINALIAGENTI");
                    mytermagenti.Columns.Add("Codice", typeof(string));
                    mytermagenti.Rows.Clear();

                    // Tables are added after ParDownLoad in this order; the lots table goes last
                    // and only when it was created.
                    mydataset.Tables.Add(myTestord);
                    mydataset.Tables.Add(myRigord);
                    mydataset.Tables.Add(mydtincassi);
                    mydataset.Tables.Add(myclienti);
                    mydataset.Tables.Add(myNegatives);
                    mydataset.Tables.Add(myordcli);
                    mydataset.Tables.Add(mycancelli1);
                    if (mygestlotti != null && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                    {
                        if (Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.InterfacciaM2)
                        {
                            mydataset.Tables.Add(mygestlotti);
                        }
                    }

                    // Marks every row as Unchanged so the DataSet carries no pending-change state
                    // when it is sent.
                    mydataset.AcceptChanges();
                    // The built DataSet is kept in a field as well as being passed to the service
                    // below.
                    Ds_Comunication = mydataset;

                    DataSet mydsrit = null;
                    // For companies whose Societa contains the string tested here, every header
                    // being sent is marked KIT_NOTA='S' before the service call, so the mark is
                    // set even if the call fails.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0)
                    {
                        foreach (DataRow drx in myTestord.Rows)
                        {
                            MyDatabase.mycommand.CommandText = "UPDATE Testata_Ordine set KIT_NOTA='S' where NumeroOrdine = " + drx["NumeroOrdine"].ToString();
                            MyDatabase.mycommand.ExecuteNonQuery();
                        }
                    }



                    // Split always returns at least one element, so www[0] exists; a second URL,
                    // when present, replaces the first only for Wi-Fi sends.
                    string[] www = sweb_service.Split(';');

                    if (www.Count() > 0)
                    {
                        myobj_service.Url = www[0];
                        if (_wifi)
                        {
                            if (www.Count() > 1)
                            {
                                myobj_service.Url = www[1];
                            }

                        }
                    }


                    string str_res = "";
                    try
                    {
                        // Timeout is in milliseconds: 3600000 is one hour, covering both the hello
                        // and the upload calls.
                        myobj_service.Timeout = 3600000;

                        // HelloWorld acts as a reachability check; if the service can't be reached
                        // it throws into the outer catch before any data is sent.
                        str_res = myobj_service.HelloWorld();
                        if (!singolo_Ordine)
                        {
                            (frmmenu as MainMenu).Apdate_Dati("Connesso...\n", false);
                            (frmmenu as MainMenu).Apdate_Dati("Trasmissione dati in corso...\n", false);
                            (frmmenu as MainMenu).Apdate_Dati("Trasmessi dati ...\n", true);
                        }

                        // Uploads the whole DataSet and receives the reply DataSet; a null reply
                        // leads to the "cannot receive" branch below.
                        mydsrit = myobj_service.DownloadOrdini(mydataset);
                        if (!singolo_Ordine)
                        {
                            (frmmenu as MainMenu).Apdate_Dati("Sincronizzazione dati in corso...\n", false);
                        }
                        if (mydsrit != null)
                        {
                            // The rx folder under the application path is created if missing
                            // before any file is written to it.
                            if (!System.IO.Directory.Exists(System.IO.Path.Combine(IxteNia.GestioneApplicazione.Cl_Applicazione.spath_application, "rx")))
                            {
                                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(IxteNia.GestioneApplicazione.Cl_Applicazione.spath_application, "rx"));
                            }

                            // A FileTransfer table in the reply means data comes back as files to
                            // rebuild; otherwise the reply itself is the outcome to process.
                            if (mydsrit.Tables["FileTransfer"] != null)
                            {
                                if (!singolo_Ordine)
                                {
                                    (frmmenu as MainMenu).Apdate_Dati("Ricezione dati in corso...\n", false);
                                }
                                try
                                {
                                    // Rebuilds the reply from the transferred files into rx; a
                                    // null result means nothing usable arrived.
                                    dt_ret = ReadFileFromServer(mydsrit, Path.Combine(IxteNia.GestioneApplicazione.Cl_Applicazione.spath_application, "rx"));
                                    if (dt_ret != null)
                                    {
                                        if (!singolo_Ordine)
                                        {
                                            (frmmenu as MainMenu).Apdate_Dati("Elaborazione in corso...\n", false);
                                        }

                                        // Processing runs on a new thread; this method returns
                                        // without waiting for it, and the wake lock is not
                                        // released on this path.
                                        Thread thr = new Thread(P_AcquisisciDataSet);
                                        thr.Start();
                                    }
                                    else
                                    {
                                        if (!singolo_Ordine)
                                        {
                                            (frmmenu as MainMenu).Apdate_Dati("Impossibile ricevere dati...\n", true);
                                        }
                                        // On a failed receive the wake lock is released here, then
                                        // the menu's import is stopped unless a single order was
                                        // sent.
                                        if (wl != null)
                                        {
                                            wl.Release();
                                        }
                                        if (!singolo_Ordine)
                                        {
                                            (frmmenu as MainMenu).Stop_Imp();
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    if (!singolo_Ordine)
                                    {
                                        (frmmenu as MainMenu).Apdate_Dati("Errore..." + ex.Message + "\n", true);
                                    }
                                    // Any exception while reading or starting processing releases
                                    // the lock and stops the import the same way.
                                    if (wl != null)
                                    {
                                        wl.Release();
                                    }
                                    if (!singolo_Ordine)
                                    {
                                        (frmmenu as MainMenu).Stop_Imp();
                                    }
                                }
                            }
                            else
                            {
                                // The reply is stored in dt_ret, the same field the file branch
                                // fills, before P_AcquisisciEsito starts on its own thread.
                                dt_ret = mydsrit;
                                if (!singolo_Ordine)
                                {
                                    (frmmenu as MainMenu).Apdate_Dati("Elaborazione in corso...\n", false);
                                }

                                Thread thr = new Thread(P_AcquisisciEsito);
                                thr.Start();
                            }

                        }
                        else
                        {
                            // With a null reply only the menu is told and stopped; the wake lock
                            // is not released on this branch.
                            if (!singolo_Ordine)
                            {
                                (frmmenu as MainMenu).Apdate_Dati("Impossibile ricevere dati...\n", true);
                                (frmmenu as MainMenu).Stop_Imp();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Catches failures of the hello, upload or reply handling; a message
                        // containing "NETWORK IS UNREACHABLE" gets the Internet connection text,
                        // any other the generic error text.
                        if (!singolo_Ordine)
                        {
                            if (ex.Message.ToUpper().IndexOf("NETWORK IS UNREACHABLE") >= 0)
                            {
                                (frmmenu as MainMenu).Apdate_Dati("Errore di connessione ad Internet" + ex.Message + "\n", true);
                            }
                            else
                            {
                                (frmmenu as MainMenu).Apdate_Dati("Errore..." + ex.Message + "\n", true);
                            }
                        }
                        // The wake lock is released on this catch path whether or not a single
                        // order was being sent.
                        if (wl != null)
                        {
                            wl.Release();
                        }
                        if (!singolo_Ordine)
                        {
                            (frmmenu as MainMenu).Stop_Imp();
                        }

                    }
                }
            }
        }
    }
}
